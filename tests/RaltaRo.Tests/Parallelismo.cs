// The tests share the stand-ins' data, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
