/*
 * Drives the digital-form and transmission commands of company 0001 through X, which inserts the
 * company code and the connection string after the command code. JSON requests are sent
 * Base64-encoded through B64. Ok asserts the "OK|" prefix and returns the rest, so the steps
 * chain: NuovoFormulario creates a form and returns its number, and later calls read it back with
 * XD (through Dettaglio) or with XV for its state. The remote-signing and boarding tests also call
 * CA_Rentri in-process after copying the companies' certificates.
 */
using System.Text;
using BrireRa;
using Newtonsoft.Json.Linq;

namespace RaltaRo.Tests;

/// <summary>The digital-form (xFIR) and remote-signing jobs of company 0001, through the program as a user starts it.</summary>
public class XfirTests
{
    const string Odbc = DatabaseTests.Odbc;
    /// <summary>
    /// The site registration number used by the transmission commands XTD, XDT, XET and XTX.
    /// </summary>
    const string Sito = "OP0000000001-MI0001";
    /// <summary>
    /// AggiungeDatiAlFormulario edits this text with Replace, so it must keep "codice_eer":"150101"
    /// written exactly that way.
    /// </summary>
    const string Modulo = """
        {"num_iscr_sito":"OP0000000001-MI0001","dati_partenza":{
         "produttore":{"denominazione":"Demo Rifiuti Srl","codice_fiscale":"12345678901","indirizzo":{"citta":{"comune_id":"015146"},"indirizzo":"Via Roma","civico":"1"}},
         "destinatario":{"denominazione":"Impianto Recupero Spa","codice_fiscale":"55566677788","indirizzo":{"citta":{"comune_id":"108033"},"indirizzo":"Via Lecco"},"autorizzazione":{"numero":"AUT-2024-15","tipo":"AIA"},"attivita":"R13"},
         "trasportatori":[{"denominazione":"Trasporti Veloci Srl","codice_fiscale":"11122233344","tipo_trasporto":"Terrestre","numero_iscrizione_albo":"MI/123456"}],
         "rifiuto":{"codice_eer":"150101","provenienza":"S","stato_fisico":"S","quantita":{"valore":120,"unita_misura":"kg"}}}}
        """;

    /// <summary>
    /// For example, X("XV", numero) runs Mono("XV", "0001", Odbc, numero); with only a command
    /// code, argomenti[1..] is empty and nothing follows the connection string.
    /// </summary>
    static string X(params string[] argomenti) => Programma.Mono([argomenti[0], "0001", Odbc, .. argomenti[1..]]);

    /// <summary>
    /// The JSON is encoded as UTF-8 before Base64, so accented text reaches the program unchanged.
    /// </summary>
    static string B64(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json));

    static string Ok(string risposta)
    {
        Assert.StartsWith("OK|", risposta);
        return risposta.Substring(3);
    }

    // XG, then XE with NUMERO_FIR: a new form on block BCDFG.
    static string NuovoFormulario() => Ok(X("XE", Ok(X("XG", "BCDFG", B64(Modulo))), "NUMERO_FIR"));

    /// <summary>
    /// Parses the XD reply, the form's full JSON, after Ok has checked and removed "OK|".
    /// </summary>
    static JObject Dettaglio(string numero) => JObject.Parse(Ok(X("XD", numero)));

    [Fact]
    public void CreaELeggeIlFormulario()
    {
        string numero = NuovoFormulario();
        // A form number reads like "BCDFG 000123 AB": the block code, six digits and two uppercase
        // letters, separated by spaces.
        Assert.Matches(@"^BCDFG \d{6} [A-Z]{2}$", numero);
        Assert.Equal("OK|Inserito", X("XV", numero));
        Assert.Equal("Impianto Recupero Spa", (string)Dettaglio(numero)["dati_partenza"]["destinatario"]["denominazione"]);
        Assert.Contains(numero, Ok(X("XL", B64("{\"codice_blocco\":\"BCDFG\",\"identificativo_soggetto\":\"12345678901\"}"))));
        Assert.Contains("\"codice\":\"Firmato\"", Ok(X("XC", "stati-formulario")));
        // The content field is Base64; Latin1 maps each byte to one character, so the "%PDF-"
        // header is compared byte for byte.
        Assert.StartsWith("%PDF-", Encoding.Latin1.GetString(Convert.FromBase64String((string)JObject.Parse(Ok(X("XP", numero)))["content"])));

        // XS answers with JSON whose nome_file names the file written in company 0001's PDF
        // folder, and that file must contain the form number.
        var xfir = JObject.Parse(Ok(X("XS", numero)));
        string file = Path.Combine(Programma.Radice, "stubs", "run", "pdf", "0001", (string)xfir["nome_file"]);
        Assert.Contains(numero, File.ReadAllText(file));
    }

    [Fact]
    public void AggiungeDatiAlFormulario()
    {
        string numero = NuovoFormulario();
        // XM sends the whole starting data again with only the waste code changed, which the
        // detail later shows as 150102.
        Ok(X("XM", numero, B64(Modulo.Replace("\"codice_eer\":\"150101\"", "\"codice_eer\":\"150102\""))));
        Ok(X("XQ", numero, B64("{\"quantita\":{\"valore\":130,\"unita_misura\":\"kg\"},\"verificato_in_partenza\":true}")));
        Ok(X("XT", numero, B64("{\"conducente\":{\"nome\":\"Mario\",\"cognome\":\"Rossi\"},\"targa_automezzo\":\"AB123CD\",\"data_ora_inizio_trasporto\":\"2025-03-01T08:00:00\"}")));
        Ok(X("XA", numero, B64("{\"annotazione\":\"Consegna al mattino\",\"identificativo_soggetto\":\"12345678901\"}")));
        Ok(X("XTP", numero, B64("{\"numero_fir\":\"HJKLM 000009 AA\",\"quantita_residua\":{\"valore\":50,\"unita_misura\":\"kg\"},\"causale\":\"Guasto\"}")));
        Ok(X("XTT", numero, B64("{\"trasportatore\":{\"denominazione\":\"Trasporti Lenti Srl\",\"codice_fiscale\":\"44455566677\"}}")));
        Ok(X("XST", numero, B64("{\"luogo_stazionamento\":\"Deposito Lodi\",\"data_ora_sospensione\":\"2025-03-01T12:00:00\"}")));
        Ok(X("XSD", numero, B64("{\"denominazione\":\"Altro Impianto Srl\",\"codice_fiscale\":\"66677788899\"}")));
        Ok(X("XN", numero, B64("{\"note\":\"Errore di compilazione\"}")));

        // Each step above lands in its own part of the detail: the arrays hold their first entry
        // at index 0, while the total transfer and the cancellation notes are single objects.
        var f = Dettaglio(numero);
        Assert.Equal("150102", (string)f["dati_partenza"]["rifiuto"]["codice_eer"]);
        Assert.Equal(130, (int)f["dati_partenza"]["rifiuto"]["quantita"]["valore"]);
        Assert.Equal("AB123CD", (string)f["dati_trasporto"][0]["targa_automezzo"]);
        Assert.Equal("Consegna al mattino", (string)f["dati_annotazioni"][0]["annotazione"]);
        Assert.Equal("Guasto", (string)f["dati_trasbordi_parziali"][0]["causale"]);
        Assert.Equal("Trasporti Lenti Srl", (string)f["dati_trasbordo_totale"]["trasportatore"]["denominazione"]);
        Assert.Equal("Deposito Lodi", (string)f["dati_soste_tecniche"][0]["luogo_stazionamento"]);
        Assert.Equal("Altro Impianto Srl", (string)f["dati_destinazioni_successive"][0]["denominazione"]);
        Assert.Equal("Errore di compilazione", (string)f["note_annullamento"]["note"]);

        Ok(X("XX", numero));
        // XX cancels the form, and its state then reads Annullato.
        Assert.Equal("OK|Annullato", X("XV", numero));
    }

    [Fact]
    public void FirmaIlFormularioConLaFirmaRemota()
    {
        string numero = NuovoFormulario();
        Assert.Contains("\"credentials_id\":\"CRED00001\"", Ok(X("XI", "CRED00001")));

        // A credential of another subject is refused; one whose user never approves ends when the authorisation expires.
        Assert.StartsWith("ER|", X("XF", numero, "CRED00002", "Trasportatore"));
        // CRED00003 stands for a user who never approves, so the request waits until the
        // authorisation expires and returns this exact error.
        Assert.Equal("ER|Autorizzazione non concessa o limite di tempo scaduto", X("XF", numero, "CRED00003", "Trasportatore"));

        // The reply uses "OK!" rather than "OK|", so it is compared as a whole and not passed
        // through Ok.
        Assert.Equal("OK!XFIR firmato (DEMO)", X("XF", numero, "CRED00001", "Trasportatore"));
        Assert.Equal("OK|Firmato", X("XV", numero));
        Assert.Equal("Trasportatore", (string)Dettaglio(numero)["firme"][0]["tipo_firma"]);

        // The signature log of the credential, by the form's number (the tools window's Log).
        Programma.CertificatiInCartella();
        var credenziali = new CA_Rentri();
        credenziali.InizializzaDLL("0001", Odbc);
        // The log shows the form number without spaces, so "BCDFG 000123 AB" is searched as
        // "BCDFG000123AB".
        Assert.Contains("\"document_reference\":\"" + numero.Replace(" ", "") + "\"", Ok(credenziali.LogFirmaRemota("CRED00001", numero)));
    }

    [Fact]
    public void CreaCredenzialiDalBoarding()
    {
        // The tools window's Dispositivi, Boarding and Credenziali, with the inputs that frmTools.cs and CA_Rentri.cs fix.
        Programma.CertificatiInCartella();
        var credenziali = new CA_Rentri();
        credenziali.InizializzaDLL("0001", Odbc);
        Assert.Contains("\"model\":\"SM-G525F\"", credenziali.ElencoDispositivi("01234567890"));
        Assert.Contains("\"name\":\"Galaxy XCover 5\"", Ok(credenziali.DettaglioDispositivo("0000000000000000", "01234567890")));
        Assert.Contains("\"num_iscr_sito\":\"OP0000000001-MI0001\"", credenziali.InformazioniBoarding("00000000-0000-0000-0000-000000000000", "000000"));
        // The new credential's id is "C" followed by eight uppercase letters or digits, and the
        // PIN has six digits.
        Assert.Matches("^OK\\|\\{\"credentials_id\":\"C[0-9A-Z]{8}\",\"pin\":\"\\d{6}\"\\}$",
            credenziali.CreaCredenziali(B64("{\"identificativo_soggetto\":\"01234567890\",\"num_iscr_sito\":\"OP0000XXX000000-XX0000\"}")));
    }

    [Fact]
    public void TrasmetteLeggeEAnnullaITrasmissioni()
    {
        string trasmissione = Ok(X("XTD", Sito, B64("""
            {"dati_partenza":{"numero_fir":"PQRST 000001 AB","destinatario":{"denominazione":"Impianto Recupero Spa","codice_fiscale":"55566677788"},
             "trasportatori":[{"denominazione":"Trasporti Veloci Srl","codice_fiscale":"11122233344"}],"rifiuto":{"codice_eer":"150101","stato_fisico":"S"}}}
            """), "*", "O"));
        // XDT reads the transmission by the id XTD returned, and its state is Trasmessa before the
        // cancellation.
        Assert.Contains("\"stato\":\"Trasmessa\"", Ok(X("XDT", Sito, trasmissione, "O")));
        Assert.Contains(trasmissione, Ok(X("XET", Sito, B64("{\"numero_fir\":\"PQRST 000001 AB\"}"), "O")));
        // The XTX reply is not passed through Ok, so only the state it reports is checked, and XDT
        // then confirms it.
        Assert.Contains("\"stato\":\"Annullata\"", X("XTX", Sito, trasmissione, "O"));
        Assert.Contains("\"stato\":\"Annullata\"", Ok(X("XDT", Sito, trasmissione, "O")));
    }

    [Fact]
    public void RichiesteNonValideRispondonoErrore()
    {
        // A payload that is not valid Base64 gives an "ER|" reply rather than ending the program.
        Assert.StartsWith("ER|", X("XG", "BCDFG", "non base64!"));
        // An all-zero transaction id cannot be validated, and the reply names that id.
        Assert.Equal("ER|Errore nella richiesta di validazione della transazione 00000000-0000-0000-0000-000000000000", X("XE", "00000000-0000-0000-0000-000000000000", "NUMERO_FIR"));
    }
}
