using System.Net.Http.Headers;
using SolteTra;

namespace RaltaRo.Tests;

/// <summary>The signed register XML sent to the document-preservation service (RXM with preservation "S").</summary>
public class ConservazioneTests
{
    [Fact]
    public void RxmMandaIlRegistroInConservazione()
    {
        // Not a final export ("D"), so the movements stay exportable for the other RXM test.
        Assert.StartsWith("OK|", Programma.Dotnet("RXM", "0002", DatabaseTests.Odbc, "1", "2025", "2025-12-31", "P", "S"));
        const string nuovo = " from RENTRI_RIF_DOC0002 where num_invio = (select max(num_invio) from RENTRI_RIF_DOC0002)";
        Assert.Equal("S", DatabaseTests.Scalare("select InConservazione" + nuovo));
        string nomeFile = ((string)DatabaseTests.Scalare("select NomeFile" + nuovo)).Trim();

        // The service holds it under the file's name.
        unitDitta ditta = new Connessione(DatabaseTests.Odbc).CercaDitta("0002");
        var client = new HttpClient();
        string token = Newtonsoft.Json.Linq.JObject.Parse(client.PostAsync(ditta.CONS_EDOK_AUTH, new StringContent("{\"username\":\"demo\",\"password\":\"demo-edok\"}")).Result.Content.ReadAsStringAsync().Result)["value"].ToString();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        string documenti = client.GetStringAsync(ditta.CONS_EDOK_API + "/customers/C0001/companies/0002/documents?externalCode=" + nomeFile).Result;
        Assert.Contains("\"externalCode\":\"" + nomeFile + "\"", documenti);
    }
}
