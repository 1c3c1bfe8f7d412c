#!/usr/bin/env bash
# Builds everything, starts the stand-ins, runs the tests and stops the stand-ins again.
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build -c Release src/RaltaRo.csproj || exit 1
bash stubs/start.sh || { bash stubs/stop.sh; exit 1; }
dotnet test tests/RaltaRo.Tests
r=$?
bash stubs/stop.sh
exit $r
