namespace RaltaRo.Tests;

/// <summary>The register jobs, through the program as a user starts it.</summary>
public class RegistriTests
{
    const string Odbc = DatabaseTests.Odbc;
    static readonly string CartellaPdf = Path.Combine(Programma.Radice, "stubs", "run", "pdf", "0001");

    [Fact]
    public void RgpScriveIlPdfDelRegistro()
    {
        string risposta = Programma.Mono("RGP", "0001", Odbc, "2025", "1", "1", "3");
        Assert.StartsWith("OK|" + CartellaPdf, risposta);
        string pdf = File.ReadAllText(risposta.Substring(3));
        Assert.StartsWith("%PDF-", pdf);
        Assert.Contains("Movimento 2025/3", pdf);
        Assert.Contains("codice_eer: 150102", pdf);
    }

    [Fact]
    public void StampaSenzaMovimentiRispondeErrore()
    {
        Assert.Equal("ER|Non esistono movimenti alle date indicate e con il criterio indicato",
            Programma.Mono("RPP", "0001", Odbc, "2025", "1", "RIFDATAMOV", "01-06-2025", "30-06-2025"));
    }
}
