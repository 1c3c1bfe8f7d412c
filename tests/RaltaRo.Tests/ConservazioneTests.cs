using System.Net.Http.Headers;
using BrireRa;
using SolteTra;

namespace RaltaRo.Tests;

/// <summary>The client of the document-preservation service, against its stand-in.</summary>
public class ConservazioneTests
{
    [Fact]
    public void CaricaIlDocumentoOppureRispondeErrore()
    {
        unitDitta ditta = new Connessione(DatabaseTests.Odbc).CercaDitta("0002");
        var conservazione = new Conservazione(ditta);
        string cartella = Path.Combine(Programma.Radice, "stubs", "run", "pdf", "0002");
        File.WriteAllText(Path.Combine(cartella, "documento_prova.xml"), "<registro>prova</registro>");

        string esito = conservazione.UploadDocumento(cartella, "documento_prova.xml", "documento di prova", "REGISTRO RENTRI").Result;
        Assert.Matches("^OK\\|[0-9a-f-]{36}$", esito);

        // The service holds it under the file's name.
        var client = new HttpClient();
        string token = Newtonsoft.Json.Linq.JObject.Parse(client.PostAsync(ditta.CONS_EDOK_AUTH, new StringContent("{\"username\":\"demo\",\"password\":\"demo-edok\"}")).Result.Content.ReadAsStringAsync().Result)["value"].ToString();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        string documenti = client.GetStringAsync(ditta.CONS_EDOK_API + "/customers/C0001/companies/0002/documents?externalCode=documento_prova.xml").Result;
        Assert.Contains(esito.Substring(3), documenti);

        Assert.StartsWith("ER|", conservazione.UploadDocumento(cartella, "mancante.xml", "manca", "REGISTRO RENTRI").Result);
    }
}
