using System.Diagnostics;

namespace RaltaRo.Tests;

/// <summary>
/// Starts the built program as a child process, the way the README does, and returns its reply.
/// </summary>
public static class Programma
{
    public static readonly string Radice = TrovaRadice();
    public static readonly string Uscita = Path.Combine(Radice, "src", "bin", "Release");

    static string TrovaRadice()
    {
        string cartella = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(cartella, "src", "RaltaRo.csproj")))
            cartella = Path.GetDirectoryName(cartella);
        return cartella;
    }

    /// <summary>The companies' certificates where the program's classes, called in-process, look for them.</summary>
    public static void CertificatiInCartella()
    {
        foreach (string p12 in Directory.GetFiles(Path.Combine(Radice, "stubs", "run", "cert"), "*.P12"))
            File.Copy(p12, Path.Combine(AppContext.BaseDirectory, Path.GetFileName(p12)), true);
    }

    /// <summary>The exit status of the last request.</summary>
    public static int CodiceUscita { get; private set; }

    /// <summary>Console request under Mono (net48).</summary>
    public static string Mono(params string[] args) =>
        Avvia("mono", [Path.Combine(Uscita, "net48", "RaltaRo.exe"), .. args]);

    /// <summary>Console request under .NET (net10.0), for the requests that sign XML.</summary>
    public static string Dotnet(params string[] args) =>
        Avvia("dotnet", [Path.Combine(Uscita, "net10.0", "RaltaRo.dll"), .. args]);

    static string Avvia(string programma, string[] args)
    {
        var info = new ProcessStartInfo(programma) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
        foreach (string a in args) info.ArgumentList.Add(a);
        info.Environment["MONO_IOMAP"] = "all";
        using var p = Process.Start(info);
        string uscita = p.StandardOutput.ReadToEndAsync().Result;
        if (!p.WaitForExit(180_000)) { p.Kill(true); throw new TimeoutException(string.Join(" ", args)); }
        CodiceUscita = p.ExitCode;
        return uscita;
    }
}
