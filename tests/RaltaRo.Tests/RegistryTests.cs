/*
 * Runs RUL, which saves a company's local units, under Mono for two companies. Company 0001 saves
 * its units into RE_UNILOC0001. Company 0009 is inserted by the test with a certificate file that
 * does not match its subject, and gets the registry's 401 refusal.
 */
using SolteTra;

namespace RaltaRo.Tests;

/// <summary>The local units and the registry's authentication, through the program as a user starts it.</summary>
public class RegistryTests
{
    const string Odbc = DatabaseTests.Odbc;

    [Fact]
    public void RulSalvaLeUnitaLocali()
    {
        Assert.Equal("OK", Programma.Mono("RUL", "0001", Odbc));
        Assert.Equal(2L, Convert.ToInt64(DatabaseTests.Scalare("select count(*) from RE_UNILOC0001 where N_ISCRI like 'OP0000000001-%'")));
        Assert.Equal("146", DatabaseTests.Scalare("select ID_COMU from RE_UNILOC0001 where N_ISCRI = 'OP0000000001-MI0001'"));
    }

    [Fact]
    public void CertificatoDiUnAltroSoggettoRifiutato()
    {
        // Company 0009's certificate file is named after a VAT number its subject does not carry.
        var db = new Connessione(Odbc);
        db.ExecuteNonQuerySecco("INSERT INTO Ditta (CODDIT, RAGDIT, INDIRIZZO, CAP, CITTA, PROVI, CONS_EDOK_API, CONS_EDOK_AUTH, CONS_EDOK_USER, CONS_EDOK_PWD, CONS_EDOK_CUSTOMER_ID, CONS_EDOK_COMPANY_ID) VALUES ('0009', 'Altra', '', '', '', '', '', '', '', '', '', '')");
        db.ExecuteNonQuerySecco("INSERT INTO DITTA_RIFI (CODDIT, RENTRI_NUM_ISCR, RENTRI_PATH_PDF, RENTRI_PASSWORD, RENTRI_PATH_P12, RENTRI_DEMO, RENTRI_API_VER) VALUES ('0009', 'OP0000000001', '/tmp/', 'demo0001', '11111111111.P12', 'S', 'v1.0')");
        string net48 = Path.Combine(Programma.Uscita, "net48");
        // The copy puts company 0001's certificate, taken from the net48 output folder, under the
        // file name that 0009's row gives in RENTRI_PATH_P12.
        File.Copy(Path.Combine(net48, "12345678901.P12"), Path.Combine(net48, "11111111111.P12"), true);

        string risposta = Programma.Mono("RUL", "0009", Odbc);
        Assert.StartsWith("ER|", risposta);
        Assert.Contains("Autorizzazione negata. Verificare la validità del certificato RENTRI (401)", risposta);
    }

}
