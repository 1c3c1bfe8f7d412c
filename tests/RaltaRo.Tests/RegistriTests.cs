/*
 * Runs the register commands the way a user would, mostly as a child process through
 * Programma.Mono, or Programma.Dotnet for the ones that sign XML. Each test checks the "OK|…" or
 * "ER|…" reply and then the rows the command left, read back through Valore. Tests that need their
 * own movements add them with Movimenti or Esegui, each under its own year, and pass that year to
 * RIM, so their rows never mix with the 2025 movements other tests read. Checks that only the
 * registry can answer go through Registro, which builds the register class in-process for a given
 * company.
 */
using BrireRa;
using SolteTra;

namespace RaltaRo.Tests;

/// <summary>The register jobs, through the program as a user starts it.</summary>
public class RegistriTests
{
    /// <summary>
    /// Every command takes this connection string as its third argument, after the command code and
    /// the company code.
    /// </summary>
    const string Odbc = DatabaseTests.Odbc;
    /// <summary>
    /// Replies that name a written file point into this folder, under one subfolder per company
    /// ("0001", "0002"); RgpScriveIlPdfDelRegistro puts company 0001's PDF path back to it at the
    /// end.
    /// </summary>
    static readonly string CartellaPdf = Path.Combine(Programma.Radice, "stubs", "run", "pdf");

    /// <summary>
    /// Counts read through here are passed to Convert.ToInt64, so the assertions do not depend on
    /// which integer type the driver returns.
    /// </summary>
    static object Valore(string sql) => DatabaseTests.Scalare(sql);

    /// <summary>
    /// Asserting "OK" here makes a failed seed statement stop the test at the seed, not at a later
    /// and less clear assertion.
    /// </summary>
    static void Esegui(string sql) => Assert.Equal("OK", new Connessione(Odbc).ExecuteNonQuerySecco(sql));

    // Production movements of company 0001, series 1, numbered by numero, with extra columns or a row source.
    static void Movimenti(int anno, string numero, string colonne = "", string valori = "", string righe = "") =>
        Esegui("INSERT INTO RIF_MOVIM0001 (RIF_ANNO, RIFSERIE, RIFNUMMOV, RE_PROGRES, RIFDATAMOV, DATA_CRE, RIFCAUREN, RIFCODCER, RIFDESCER, RIFSTATOFIS, RIFUNMIS, RIFQTAMOV, RIF_PERI, MOV_NOTE, RE_UMRES, RE_TIPO, RIF_CARICO, RIFPRODUT, P_DENO, P_COFI, P_INDI, P_ISTATPROV, P_ISTATCOM" + colonne + ") " +
               $"SELECT {anno}, 1, {numero}, {numero}, '{anno}-05-01', '{anno}-05-01 08:00:00', 'NP', '150101', '', 1, 'K', 10, '', '', '', '', '', 1, 'Demo Rifiuti Srl', '12345678901', 'Via Roma 1', 15, 146" + valori + righe);

    // The register classes in-process on .NET, with the company's certificate where the program looks for it.
    static RegistroCaricoScarico Registro(string ditta)
    {
        // The copy overwrites, so calling Registro several times in one run is harmless.
        Programma.CertificatiInCartella();
        var registro = new RegistroCaricoScarico();
        // InizializzaDLL replies with an empty string on success; any other text is an error
        // message, which this assertion then shows.
        Assert.Equal("", registro.InizializzaDLL(ditta, Odbc));
        return registro;
    }

    [Fact]
    public void RsrSalvaIRegistriDelSito()
    {
        // The arguments after the connection string are the site's registration number, and the
        // check finds the saved register by its RE_IDREG.
        Assert.Equal("OK", Programma.Mono("RSR", "0001", Odbc, "OP0000000001-MI0002"));
        Assert.Equal("Registro recupero Monza", Valore("select RIF_REGDESC from RIFI_REGISTRINUMER0001 where RE_IDREG = 'RDEMO000004'"));
    }

    [Fact]
    public void RirApreIlRegistro()
    {
        Assert.Equal("OK", Programma.Mono("RIR", "0001", Odbc, "2"));
        // The id is "R" followed by ten uppercase letters or digits; for example, "RDEMO000004"
        // fits, since "DEMO000004" is ten characters.
        Assert.Matches("^R[0-9A-Z]{10}$", (string)Valore("select RE_IDREG from RIFI_REGISTRINUMER0001 where RIF_REGSERIE = 2"));
        Assert.Equal("Attivo", Valore("select RE_STATO from RIFI_REGISTRINUMER0001 where RIF_REGSERIE = 2"));
    }

    [Fact]
    public void RcrChiudeIlRegistro()
    {
        // RCR replies with a message after the pipe, and the row must show the closure both in
        // RE_STATO and in the RE_CHIUSO flag.
        Assert.Equal("OK|registro chiuso con successo", Programma.Mono("RCR", "0001", Odbc, "3"));
        Assert.Equal("Chiuso", Valore("select RE_STATO from RIFI_REGISTRINUMER0001 where RIF_REGSERIE = 3"));
        Assert.Equal("S", Valore("select RE_CHIUSO from RIFI_REGISTRINUMER0001 where RIF_REGSERIE = 3"));
    }

    [Fact]
    public void RxvScaricaLaVidimazione()
    {
        string risposta = Programma.Mono("RXV", "0001", Odbc, "1");
        Assert.Equal("OK|" + Path.Combine(CartellaPdf, "0001", "Vidimazione_RDEMO000001.xml"), risposta);
        // Substring(3) drops the three characters "OK|" and leaves the path of the downloaded XML,
        // which must carry a signature digest.
        Assert.Contains("<ds:DigestValue>", File.ReadAllText(risposta.Substring(3)));
    }

    [Fact]
    public void RimPoiRgtRegistraIMovimenti()
    {
        string risposta = Programma.Mono("RIM", "0001", Odbc, "1", "2025", "1", "3");
        Assert.StartsWith("OK|", risposta);
        // The reply is "OK|" followed by the transaction id that RGT later takes.
        string transazione = risposta.Substring(3);
        // Before each RGT, the test itself records the transaction in RE_TRASNS with type MOV, the
        // year and the series.
        Esegui($"INSERT INTO RE_TRASNS (GUID, TIPO, ANNO, SERIE) VALUES ('{transazione}', 'MOV', 2025, 1)");

        Assert.Equal("OK", Programma.Mono("RGT", "0001", Odbc, transazione, "utente", "GeSp"));
        // All three 2025 movements of series 1 must be marked as sent and have a registry movement
        // id beginning with "M", with one log row each.
        Assert.Equal(3L, Convert.ToInt64(Valore("select count(*) from RIF_MOVIM0001 where RIF_ANNO = 2025 and RIFSERIE = 1 and RE_INVIATO = 'S' and RE_MOVIMENTO like 'M%'")));
        Assert.Equal(3L, Convert.ToInt64(Valore("select count(*) from RIF_LOGMOV0001 where RIF_ANNO = 2025")));

        // The registry holds the movement of the site abroad with its country ("Recupera" of the tools window).
        string movimento = (string)Valore("select RE_MOVIMENTO from RIF_MOVIM0001 where RIF_ANNO = 2025 and RIFSERIE = 1 and RIFNUMMOV = 3");
        // RE_MOVIMENTO is trimmed before the registry is asked, so any padding the column returns
        // does not reach the id.
        Assert.Contains("\"nazione_id\":\"FR\"", Registro("0001").VariazioniMovimento("RDEMO000001", movimento.Trim()));
    }

    [Fact]
    public void RimInBlocchiDiMilleRendeOgniTransazione()
    {
        // With numero "seq" and the row source seq_1_to_1001, the INSERT writes 1001 movements
        // whose RIFNUMMOV and RE_PROGRES both run from 1 to 1001.
        Movimenti(2019, "seq", righe: " FROM seq_1_to_1001");
        string risposta = Programma.Mono("RIM", "0001", Odbc, "1", "2019", "1", "1001");
        // 1001 movements are sent as two transactions, the first with 1000 and the second with 1,
        // so the reply holds two 36-character ids separated by pipes.
        Assert.Matches("^OK\\|[0-9a-f-]{36}\\|[0-9a-f-]{36}$", risposta);

        // The registry has registered the first block under its transaction.
        string esito = Registro("0001").EsitoTransazione(risposta.Split('|')[1]);
        Assert.Contains("\"progressivo\":1000,", esito);
        // Progressive 1000 closes the first block, and 1001 belongs to the second transaction.
        Assert.DoesNotContain("\"progressivo\":1001,", esito);
    }

    [Fact]
    public void RgtSegnalaIlMovimentoNonTrovato()
    {
        Movimenti(2020, "1");
        string transazione = Programma.Mono("RIM", "0001", Odbc, "1", "2020", "1", "1").Substring(3);
        // After RIM has sent the movement with RE_PROGRES 1, this moves it to 99, so RGT finds no
        // local movement for the registry's progressive 1.
        Esegui("UPDATE RIF_MOVIM0001 SET RE_PROGRES = 99 WHERE RIF_ANNO = 2020");
        Esegui($"INSERT INTO RE_TRASNS (GUID, TIPO, ANNO, SERIE) VALUES ('{transazione}', 'MOV', 2020, 1)");
        // The error names the registry's progressive (1), the year (2020) and the register (1).
        Assert.Contains("movimento con progressivo rentri 1 - 2020 non trovato nel registro 1", Programma.Mono("RGT", "0001", Odbc, transazione, "utente", "GeSp"));
    }

    [Fact]
    public void RimAccettaIlTrasportatoreEstero()
    {
        // The extra columns make the carrier foreign (T_ESTERO 'S') with country 'FR' and a tax
        // code beginning with "FR".
        Movimenti(2021, "1", ", RIFTRASPORT, T_DENO, T_COFI, T_ESTERO, T_ISOEST", ", 9, 'Transports Lyon SA', 'FR12345678901', 'S', 'FR'");
        Assert.StartsWith("OK|", Programma.Mono("RIM", "0001", Odbc, "1", "2021", "1", "1"));
    }

    [Fact]
    public void TransazioneRifiutataAzzeraIMovimenti()
    {
        // A waste code the registry refuses; the ERP marks the sent movement with the transaction.
        Esegui("INSERT INTO RIF_MOVIM0001 (RIF_ANNO, RIFSERIE, RIFNUMMOV, RE_PROGRES, RIFDATAMOV, DATA_CRE, RIFCAUREN, RIFCODCER, RIFDESCER, RIFSTATOFIS, RIFUNMIS, RIFQTAMOV, RIF_PERI, MOV_NOTE, RE_UMRES, RE_TIPO, RIF_CARICO, RIFPRODUT, P_DENO, P_COFI, P_INDI, P_ISTATPROV, P_ISTATCOM, RE_INVIATO) " +
               "VALUES (2024, 1, 1, 1, '2024-05-01', '2024-05-01 08:00:00', 'NP', '1501', '', 1, 'K', 10, '', '', '', '', '', 1, 'Demo Rifiuti Srl', '12345678901', 'Via Roma 1', 15, 146, 'N')");
        // The waste code '1501' has four digits, against the six used by every other movement
        // here.
        string transazione = Programma.Mono("RIM", "0001", Odbc, "1", "2024", "1", "1").Substring(3);
        Esegui($"UPDATE RIF_MOVIM0001 SET RE_GUID = '{transazione}', RE_INVIATO = 'S' WHERE RIF_ANNO = 2024 AND RIFSERIE = 1 AND RIFNUMMOV = 1");
        Esegui($"INSERT INTO RE_TRASNS (GUID, TIPO, ANNO, SERIE) VALUES ('{transazione}', 'MOV', 2024, 1)");

        // RGT still answers "OK", because the refusal is stored against the transaction and the
        // movement, not returned as an error.
        Assert.Equal("OK", Programma.Mono("RGT", "0001", Odbc, transazione, "utente", "GeSp"));
        // The refused movement is put back unsent, with RE_PROGRES 0 and RE_INVIATO 'N', and
        // RE_TRASNS.STATO keeps the registry's reason.
        Assert.Equal(0L, Convert.ToInt64(Valore("select RE_PROGRES from RIF_MOVIM0001 where RIF_ANNO = 2024 and RIFNUMMOV = 1")));
        Assert.Equal("N", Valore("select RE_INVIATO from RIF_MOVIM0001 where RIF_ANNO = 2024 and RIFNUMMOV = 1"));
        Assert.Contains("codice EER non valido", (string)Valore($"select STATO from RE_TRASNS where GUID = '{transazione}'"));
    }

    [Fact]
    public void MovimentoNonValidoFermaRim()
    {
        Esegui("INSERT INTO RIF_MOVIM0001 (RIF_ANNO, RIFSERIE, RIFNUMMOV, RE_PROGRES, RIFDATAMOV, DATA_CRE, RIFCAUREN, RIFCODCER, RIFDESCER, RIFSTATOFIS, RIFUNMIS, RIFQTAMOV, RIF_PERI, MOV_NOTE, RE_UMRES, RE_TIPO, RIF_CARICO, RIFPRODUT, P_DENO, P_COFI, P_INDI, P_ISTATPROV, P_ISTATCOM) " +
               "VALUES (2023, 1, 7, 1, '2023-05-01', '2023-05-01 08:00:00', 'NP', '150101', '', 1, 'K', 0, '', '', '', '', '', 1, 'Demo Rifiuti Srl', '12345678901', 'Via Roma 1', 15, 146)");
        // The row differs from a valid one by its quantity of 0, and the error names it by its
        // RIFNUMMOV, 7.
        string risposta = Programma.Mono("RIM", "0001", Odbc, "1", "2023", "1", "1");
        Assert.StartsWith("ER|", risposta);
        Assert.Contains("movimento 7 con quantità a 0", risposta);
    }

    [Fact]
    public void RxmFirmaIlRegistroEVerificaLaFirma()
    {
        string risposta = Programma.Dotnet("RXM", "0002", Odbc, "1", "2025", "2025-12-31", "D", "N");
        // The XML file name is taken from the newest document row, the one with the highest
        // num_invio, and trimmed before it is compared.
        string xml = (string)Valore("select NomeFile from RENTRI_RIF_DOC0002 where num_invio = (select max(num_invio) from RENTRI_RIF_DOC0002)");
        Assert.Equal("OK|" + Path.Combine(CartellaPdf, "0002", xml.Trim()), risposta);
        // Two movements of company 0002 must be marked as written to the XML.
        Assert.Equal(2L, Convert.ToInt64(Valore("select count(*) from RIF_MOVIM0002 where RE_XML = 'S'")));

        // The registry validates the signature against the company's certificate.
        var registro = Registro("0002");
        // VerificaXML takes the RXM reply unchanged, "OK|" and path together, and answers with
        // JSON holding the registry's transazione_id.
        string transazione = Newtonsoft.Json.Linq.JObject.Parse(registro.VerificaXML(risposta))["transazione_id"].ToString();
        Assert.Contains("\"errore\":false", registro.EsitoTransazione(transazione));
    }

    [Fact]
    public void CreaXMLNewScriveIlRegistroFirmato()
    {
        // The signed copy holds the signature, and the registry validates it.
        var registro = Registro("0002");
        string esito = registro.CreaXML_new(1, 2025);
        Assert.StartsWith("OK|xml salvato qui: ", esito);
        // CreaXML_new puts "OK|xml salvato qui: " before the path; changing that prefix to "OK|"
        // gives VerificaXML the same shape as the RXM reply.
        string transazione = Newtonsoft.Json.Linq.JObject.Parse(registro.VerificaXML(esito.Replace("OK|xml salvato qui: ", "OK|")))["transazione_id"].ToString();
        Assert.Contains("\"errore\":false", registro.EsitoTransazione(transazione));
    }

    [Fact]
    public void RprEsportaIlCicloEneLegge()
    {
        string risposta = Programma.Dotnet("RPR", "0002", Odbc);
        Assert.Contains("\"errore\":false", risposta);
        Assert.Contains("\"identificativo_registro\":\"RDEMO000003\"", risposta);
        // The cycle row must hold a non-empty vidimation digest; the "as string" cast turns a
        // value that is not a string into null, which fails the check.
        Assert.False(string.IsNullOrEmpty(Valore("select digest_vidim from RENTRI_CICLI0002") as string));
        Assert.NotEmpty(Directory.GetFiles(Path.Combine(CartellaPdf, "0002"), "jsonEsitoTransazione*.json"));
    }

    [Fact]
    public void RgpScriveIlPdfDelRegistro()
    {
        string risposta = Programma.Mono("RGP", "0001", Odbc, "2025", "1", "1", "3");
        Assert.StartsWith("OK|" + Path.Combine(CartellaPdf, "0001"), risposta);
        // The PDF is read as text, so the checks below need these strings to appear literally in
        // the file.
        string pdf = File.ReadAllText(risposta.Substring(3));
        Assert.StartsWith("%PDF-", pdf);
        Assert.Contains("Movimento 2025/3", pdf);
        Assert.Contains("codice_eer: 150102", pdf);

        // A PDF folder whose name holds a space.
        string cartella = Path.Combine(CartellaPdf, "0001 con spazio") + "/";
        Directory.CreateDirectory(cartella);
        Esegui($"UPDATE DITTA_RIFI SET RENTRI_PATH_PDF = '{cartella}' WHERE CODDIT = '0001'");
        try
        {
            risposta = Programma.Mono("RGP", "0001", Odbc, "2025", "1", "1", "3");
            Assert.StartsWith("OK|" + cartella, risposta);
            Assert.Contains("Demo Rifiuti Srl", File.ReadAllText(risposta.Substring(3)));
        }
        finally
        {
            // This puts company 0001's PDF folder back even when an assertion fails, so later
            // tests find their files under CartellaPdf/0001.
            Esegui($"UPDATE DITTA_RIFI SET RENTRI_PATH_PDF = '{Path.Combine(CartellaPdf, "0001")}/' WHERE CODDIT = '0001'");
        }
    }

    [Fact]
    public void StampaSenzaMovimentiRispondeErrore()
    {
        // The dates are given as dd-MM-yyyy; June 2025 has no movements for this selection, so the
        // reply is this exact error.
        Assert.Equal("ER|Non esistono movimenti alle date indicate e con il criterio indicato",
            Programma.Mono("RPP", "0001", Odbc, "2025", "1", "RIFDATAMOV", "01-06-2025", "30-06-2025"));
    }
}
