using SolteTra;

namespace RaltaRo.Tests;

/// <summary>The paper-form (FIR) jobs of company 0001, through the program as a user starts it.</summary>
public class FirTests
{
    const string Odbc = DatabaseTests.Odbc;
    static readonly string CartellaPdf = Path.Combine(Programma.Radice, "stubs", "run", "pdf", "0001");
    // Producer 2 row 1, carrier 1, CER, destination 1 row 1, truck 1, employee 1, date, physical state 1,
    // bulk, checked, not holder, -, intermediaries 1 and 2, R13, kg, special waste, copy options.
    const string Record = "2,1|1|150101|1,1|1|1|20/01/2025|1|S|S|N||1,2|R13|K|S|SN";

    static object Valore(string sql) => DatabaseTests.Scalare(sql);

    /// <summary>
    /// Puts the FG job, company 0001 and the shared DSN first; the caller's arguments follow in the
    /// same order.
    /// </summary>
    static string Fg(params string[] argomenti) => Programma.Mono(["FG", "0001", Odbc, .. argomenti]);

    // The FIR number of a reply "OK|PDF generato|<number>", whose PDF the stand-in wrote.
    static string Numero(string risposta)
    {
        // The number is the block code, a six-digit zero-padded progressive and two letters,
        // separated by spaces. For example, block BCDFG's third number reads BCDFG 000003 followed
        // by its two check letters.
        Assert.Matches(@"^OK\|PDF generato\|[A-Z]{5} \d{6} [A-Z]{2}$", risposta);
        string numero = risposta.Split('|')[2];
        Assert.StartsWith("%PDF-", File.ReadAllText(Path.Combine(CartellaPdf, numero.Replace(" ", "_") + ".pdf")));
        return numero;
    }

    [Fact]
    public void FbSalvaIBlocchi()
    {
        Assert.Equal("OK", Programma.Mono("FB", "0001", Odbc));
        Assert.Equal("OP0000000001-MI0002", Valore("select IscrizioneSito from RENTRI_BLOCCHI0001 where Blocco = 'HJKLM'"));
        Assert.Equal(3L, Convert.ToInt64(Valore("select count(*) from RENTRI_BLOCCHI0001")));
    }

    [Fact]
    public void FgDaChiamataRiusaIlNumeroGiaChiesto()
    {
        string numero = Numero(Fg("BCDFG", "2025", "1", "1", "C", "NULL"));
        Assert.Equal(1L, Convert.ToInt64(Valore($"select count(*) from RENTRIFIR_GENERATI0001 where Seriale = '{numero}' and AnnoChiamata = 2025 and NumeroChiamata = 1 and Riga = 1 and IDDip = 1 and IDMezzo = 1")));
        Assert.Contains("Officina Bianchi Snc", File.ReadAllText(Path.Combine(CartellaPdf, numero.Replace(" ", "_") + ".pdf")));

        // A second FG for the same call must return the saved number instead of taking a new one,
        // and must add no row for that call.
        Assert.Equal(numero, Numero(Fg("BCDFG", "2025", "1", "1", "C", "NULL")));
        Assert.Equal(1L, Convert.ToInt64(Valore("select count(*) from RENTRIFIR_GENERATI0001 where AnnoChiamata = 2025 and NumeroChiamata = 1")));
    }

    [Fact]
    public void FgDaIntervento()
    {
        string numero = Numero(Fg("BCDFG", "2025", "1", "1", "I", "NULL"));
        // The intervention's employee is 2, where the call case stored 1. Assert.Equal compares
        // the boxed int 2 with the value read, so the column must also come back as a 32-bit
        // integer.
        Assert.Equal(2, Valore($"select IDDip from RENTRIFIR_GENERATI0001 where Seriale = '{numero}' and AnnoIntervento = 2025 and NumeroIntervento = 1"));
    }

    [Fact]
    public void FgDaMovimentoConQuattroIntermediari()
    {
        string numero = Numero(Fg("BCDFG", "2025", "2", "1", "M", "NULL"));
        Assert.Equal(1L, Convert.ToInt64(Valore($"select count(*) from RENTRIFIR_GENERATI0001 where Seriale = '{numero}' and AnnoMovimento = 2025 and NumeroMovimento = 2 and SerieMovimento = 1")));
        // The four intermediaries are looked for in the JSON model written next to the PDF as
        // Fir_<number>.JSON, not in the PDF itself.
        string modulo = File.ReadAllText(Path.Combine(CartellaPdf, "Fir_" + numero.Replace(" ", "_") + ".JSON"));
        foreach (string intermediario in new[] { "Intermedia Uno Srl", "Intermedia Due Srl", "Intermedia Tre Srl", "Intermedia Quattro Srl" })
            Assert.Contains(intermediario, modulo);
    }

    [Fact]
    public void FgDaRecordEMultiplo()
    {
        Numero(Fg("BCDFG", "NULL", "NULL", "NULL", Record, "NULL"));

        // With 2 where single runs pass NULL, the job takes two numbers from HJKLM and writes one
        // PDF, named by the tmp_ field of the reply. Expecting 000001 and 000002 relies on no
        // number having been taken from HJKLM before.
        string risposta = Fg("HJKLM", "NULL", "NULL", "2", Record, "NULL");
        Assert.StartsWith("OK|Generazione completata|tmp_", risposta);
        string pdf = File.ReadAllText(Path.Combine(CartellaPdf, risposta.Split('|')[2] + ".pdf"));
        Assert.Contains("FIR HJKLM 000001", pdf);
        Assert.Contains("FIR HJKLM 000002", pdf);
    }

    [Fact]
    public void FgConNumeroEsistenteLoRilegge()
    {
        // A number vidimated elsewhere: the registry has it, the company's table does not.
        string numero = Numero(Fg("BCDFG", "NULL", "NULL", "NULL", Record, "NULL"));
        var db = new Connessione(Odbc);
        // Deleting the local row leaves the number known only to the registry. The intervention
        // 2025/9 inserted next gives FG a document to attach the number to.
        db.ExecuteNonQuerySecco($"DELETE FROM RENTRIFIR_GENERATI0001 WHERE Seriale = '{numero}'");
        db.ExecuteNonQuerySecco("INSERT INTO INTERVENTI0001 (ANNO, NPREV, CPROWNUM, SOGGPRO, INDICLI, CAPCLI, CITTACLI, PROVCLI, RAGSOCLI, CFISCLI, RIF_DEST, RIF_UBI, SOGGINTER, RIFDESTINA, RIF_RECU, RIF_SMAL, RIF_CER, RIFSTATOFIS, RIF_PERI, RENTRI_PROV, IDCamion) " +
                                "VALUES (2025, 9, 1, 0, 'Via Po 9', '20100', 'Milano', 'MI', 'Condominio Aurora', '80000000001', 1, 1, 0, 'R', 'R13', '', '150101', 1, '', 'S', 1)");

        // Passing the number as the last argument makes FG reuse it: the reply carries the same
        // number, and the new row for intervention 9 gets DenominazioneSoggetto filled in.
        Assert.Equal(numero, Numero(Fg("BCDFG", "2025", "9", "1", "I", numero)));
        Assert.Equal("Demo Rifiuti Srl", Valore($"select DenominazioneSoggetto from RENTRIFIR_GENERATI0001 where Seriale = '{numero}' and NumeroIntervento = 9"));
    }

    [Fact]
    public void BloccoSconosciutoRispondeErrore()
    {
        string risposta = Fg("ZZZZZ", "NULL", "NULL", "NULL", Record, "NULL");
        Assert.StartsWith("ERR|", risposta);
        Assert.Contains("(404)", risposta);
    }

    [Fact]
    public void FcCaricaLaCopiaCartaceaEFxAnnulla()
    {
        Assert.Matches("^\\{\"transazione_id\":\"[0-9a-f-]{36}\"\\}$", Programma.Mono("FC", "0001", Odbc, "PQRST 000001 AB"));

        Assert.Equal("OK", Programma.Mono("FX", "0001", Odbc, "PQRST 000001 AB"));
        Assert.Equal("S", Valore("select Annullato from RENTRIFIR_GENERATI0001 where Seriale = 'PQRST 000001 AB'"));
        Assert.Contains("formulario gi\\u00E0 annullato", Programma.Mono("FX", "0001", Odbc, "PQRST 000001 AB"));
    }
}
