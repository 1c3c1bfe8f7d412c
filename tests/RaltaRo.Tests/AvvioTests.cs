/*
 * Checks two start-up cases through Programma.Mono: an ODBC source that cannot open gives an ER|
 * reply and a failed-connection line in today's log file, and an unknown job code gives an empty
 * reply and exit code 0.
 */
namespace RaltaRo.Tests;

public class AvvioTests
{
    [Fact]
    public void RichiestaConOdbcChiusoRispondeErrore()
    {
        string risposta = Programma.Mono("RUL", "0001", "DSN=nessuno");
        Assert.StartsWith("ER|", risposta);
        string log = Path.Combine(Programma.Uscita, "net48", "Log", "BrireRa_Log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
        Assert.Contains("Connessione Fallita", File.ReadAllText(log));
    }

    [Fact]
    public void CodiceSconosciutoRispondeVuoto()
    {
        Assert.Equal("", Programma.Mono("Q", "0001", "DSN=nessuno"));
        Assert.Equal(0, Programma.CodiceUscita);
    }
}
