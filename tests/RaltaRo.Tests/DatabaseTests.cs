/*
 * Tests the data layer directly against the ERP database through the ODBC source in Odbc, without
 * running a job. ConservazioneTests and FirTests also use Odbc and Scalare to read back what their
 * jobs wrote. Each test writes to company 0002's tables, or creates an empty one for 0008, and
 * then checks the result with a fresh query.
 */
using System.Data.Odbc;
using BrireRa;
using SolteTra;

namespace RaltaRo.Tests;

/// <summary>
/// The program's own data layer (Rentri.InizializzaDLL, Connessione) on the ERP database that the jobs rest on.
/// </summary>
public class DatabaseTests
{
    public const string Odbc = "DSN=GECOEVOLUTION;UID=sa;PWD=<password>;TRUSTED_CONNECTION=no";

    /// <summary>
    /// Opens a new connection for each call and returns ExecuteScalar's value: the first column of
    /// the first row, or null when the query yields no rows. Callers convert counts with
    /// Convert.ToInt64, so a count check passes whether the driver returns a 32-bit or a 64-bit
    /// integer.
    /// </summary>
    public static object Scalare(string sql)
    {
        using var cn = new OdbcConnection(Odbc);
        cn.Open();
        return new OdbcCommand(sql, cn).ExecuteScalar();
    }

    [Fact]
    public void InizializzaDLLLeggeDittaERifi()
    {
        var rentri = new Rentri();
        Assert.Equal("", rentri.InizializzaDLL("0001", Odbc));
        Assert.Equal("Demo Rifiuti Srl", rentri.Ditta.RAGDIT);
        Assert.Equal("12345678901", rentri.Ditta.PIVA);
        Assert.Equal("v1.0", rentri.DittaRifi.RENTRI_API_VER);

        // An unknown company code comes back as an ERR| string rather than as an exception.
        Assert.Equal("ERR|Codice ditta non trovato", new Rentri().InizializzaDLL("9999", Odbc));
    }

    [Fact]
    public void SalvaInserisceEPoiAggiorna()
    {
        var db = new Connessione(Odbc);
        // Both calls carry the key DITTA 0002 and N_ISCRI UL-TEST. The second call must update the
        // first row, so the name reads Secondo and the count stays 1.
        Assert.Equal("OK", db.Salva(new RE_UNILOC { DITTA = "0002", N_ISCRI = "UL-TEST", NOME = "Primo" }));
        Assert.Equal("OK", db.Salva(new RE_UNILOC { DITTA = "0002", N_ISCRI = "UL-TEST", NOME = "Secondo" }));
        Assert.Equal("Secondo", db.CercaUnitàLocale("0002", "UL-TEST").NOME);
        Assert.Equal(1L, Convert.ToInt64(Scalare("select count(*) from RE_UNILOC0002 where N_ISCRI = 'UL-TEST'")));
    }

    [Fact]
    public void MassimoPiuUnoEIntero()
    {
        var db = new Connessione(Odbc);
        db.ExecuteNonQuerySecco("INSERT INTO RIFI_REGISTRINUMER0002 (RIF_REGSERIE, RIF_REGDESC) VALUES (41, 'test')");
        // With serie 41 present and no higher serie in the table, max + 1 gives 42.
        Assert.Equal(42, db.NumeroMassimoRegistroPiùUno("0002"));

        // A company with no register yet starts from 1.
        db.ExecuteNonQuerySecco("CREATE TABLE IF NOT EXISTS RIFI_REGISTRINUMER0008 LIKE RIFI_REGISTRINUMER0001");
        // The table is created with 0001's structure but no rows, so the max is taken over an
        // empty table.
        Assert.Equal(1, db.NumeroMassimoRegistroPiùUno("0008"));
    }

    [Fact]
    public void AggiornaMovimentoTieneReTransFalso()
    {
        var db = new Connessione(Odbc);
        // RE_TRANS is inserted as 0. Updating only MOV_NOTE must leave it false, and setting it to
        // true must then be stored.
        db.ExecuteNonQuerySecco("INSERT INTO RIF_MOVIM0002 (RIF_ANNO, RIFSERIE, RIFNUMMOV, RE_PROGRES, RE_TRANS, MOV_NOTE) VALUES (2024, 9, 1, 77, 0, 'x')");
        RIF_MOVIM mov = db.CercaMovimentoByChiaveGeSp("0002", 2024, 9, 1);
        Assert.False(mov.RE_TRANS);
        mov.MOV_NOTE = "aggiornato";
        Assert.Equal("OK", db.Aggiorna(mov));
        mov = db.CercaMovimentoByChiaveGeSp("0002", 2024, 9, 1);
        Assert.Equal("aggiornato", mov.MOV_NOTE);
        Assert.False(mov.RE_TRANS);
        mov.RE_TRANS = true;
        db.Aggiorna(mov);
        Assert.True(db.CercaMovimentoByChiaveGeSp("0002", 2024, 9, 1).RE_TRANS);
    }
}
