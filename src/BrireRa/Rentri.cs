/*
 * Wraps the RENTRI REST API for one company. InizializzaDLL loads the company and its waste
 * settings through Connessione, chooses the endpoint root and audience, and builds the
 * Autenticazione from the certificate path and password. InizializzaDLLSenzaDB sets only the
 * authentication. Every request goes through InterrogaResponseMessage, which adds the bearer and
 * signature headers and turns the listed error statuses into HttpRequestException. The public
 * query methods build URIs from EndPointRoot and DittaRifi, turn the JSON into model lists, and
 * can save local units through Connessione, so one of the initializers must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using BrireRa.Classi.Common;
using BrireRa.Classi.Rentri.ModelliAPI;
using SolteTra;
using Newtonsoft.Json;

namespace BrireRa;

public class Rentri
{
	/// <summary>
	/// Set only by InizializzaDLL; SalvaUnitàLocale and RiceviESalvaUnitàLocali depend on it.
	/// </summary>
	internal Connessione Connessione;
	public unitDitta Ditta { get; set; }

	public unitDittaRifi DittaRifi { get; set; }

	public string StringaConnessioneSQL;

	public string EndPointRoot { get; set; }

    public string Audience { get; set; }

    private HttpClient client = new HttpClient();

    private Autenticazione? RentriAuth = new  Autenticazione();

    private string I_RentriLog = RaltaRo.Properties.Settings.Default.RentriLog;

    public Rentri()
    {
	    Ditta = new unitDitta();
	    DittaRifi = new unitDittaRifi();
	    EndPointRoot = "";
	    Audience = "";
        StringaConnessioneSQL = "";
    }


    public string InizializzaDLL(string CodDitta, string StringaConnessione)
    {
	    var errore = "";
	    var PIVA = "";
	    var P12 = "";
	    var PWD = "";
	    
	    try
	    {
		    Connessione = new Connessione(StringaConnessione);
            StringaConnessioneSQL = StringaConnessione;
            Ditta = Connessione.CercaDitta(CodDitta);
		    if (Ditta != null)
		    {
			    DittaRifi = Connessione.CercaDittaRifi(CodDitta);
			    // All three settings are required; if one is missing, the method returns the
			    // message without the ERR| prefix and the authentication is not rebuilt.
			    if (string.IsNullOrEmpty(DittaRifi.RENTRI_PASSWORD) || string.IsNullOrEmpty(DittaRifi.RENTRI_PATH_P12) || string.IsNullOrEmpty(DittaRifi.RENTRI_PATH_PDF))
			    {
				    errore = "Configurazione RENTRI incompleta in Ditta > Rifiuti";
				    Funzioni.ScriviLog(errore, "S");
                }
			    else
			    {
                    P12 = DittaRifi.RENTRI_PATH_P12.Trim(); 
			        PWD = DittaRifi.RENTRI_PASSWORD.Trim(); 
			        // The tax code is taken from the certificate file name: after the last
			        // backslash, without the last four characters. For example, "C:\cert\ABC.p12"
			        // gives "ABC.p12" and then "ABC". With no backslash, LastIndexOf gives -1, so
			        // the whole path is kept. A name shorter than four characters throws, and the
			        // catch handles it.
			        PIVA = P12.Substring(P12.LastIndexOf('\\') + 1, P12.Length - (P12.LastIndexOf('\\') + 1));
			        PIVA = PIVA.Substring(0, PIVA.Length - 4);
			        
			        // Only the value "N" selects production; any other value, including empty,
			        // selects the demo service.
			        if (DittaRifi.RENTRI_DEMO == "N")
			        {
					    EndPointRoot = "https://api.rentri.gov.it/";
						Audience = "rentrigov.api";
					}
			        else
			        {
						EndPointRoot = "https://demoapi.rentri.gov.it/";
						Audience = "rentrigov.demo.api" ;
 			        }
			        // A non-empty setting overrides only the root, so Audience still follows the
			        // demo flag.
			        if (RaltaRo.Properties.Settings.Default.RentriEndPoint != "")
			        	EndPointRoot = RaltaRo.Properties.Settings.Default.RentriEndPoint;
				    RentriAuth = new Autenticazione(P12, PWD, PIVA, Audience, "", "");
				    
				    Ditta.PIVA = PIVA;
				    Funzioni.ScriviLog("Ditta: " + PIVA, "S");
                }
		    }
		    else
		    {
			    errore = "Specificare la PARTITA IVA in anagrafica Ditta";
		        Funzioni.ScriviLog(errore, "S");
		    }
		    
	    }
	    catch (Exception ex)
	    {
		    errore = "ERR|" + ex.Message;
	        Funzioni.ScriviLog(ex.Message, "S");
	    }

	    // Returns an empty string on success, a plain message for configuration problems, and ERR|
	    // plus the exception text for exceptions.
	    return errore;
    }

    /// <summary>
    /// Only the authentication is replaced. Connessione, Ditta, DittaRifi and EndPointRoot keep
    /// their previous values, so URI building and saving need them set some other way.
    /// </summary>
    public void InizializzaDLLSenzaDB(Autenticazione a)
    {
	    RentriAuth = a;
    }

	/// <summary>
	/// An unknown verb falls back to GET. The paging headers ask only for page 1 with at most 100
	/// items, so longer lists are cut off.
	/// </summary>
	private async Task<HttpResponseMessage> InterrogaResponseMessage(string endPoint, string verbo = "GET", string? content = null)
	{
		HttpClient client = new HttpClient();
		var request = new HttpRequestMessage();
		Funzioni.ScriviLog(">> InterrogaResponseMessage()", I_RentriLog);

		switch (verbo)
		{
			case "GET":
				request.Method = HttpMethod.Get;
				break;
			case "POST":
				request.Method = HttpMethod.Post;
				break;
			case "PUT":
				request.Method = HttpMethod.Put;
				break;
			case "DELETE":
				request.Method = HttpMethod.Delete;
				break;
			default:
				request.Method = HttpMethod.Get;
				break;
		}

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

		request.RequestUri = new Uri(endPoint);
		request.Headers.Add("Paging-Page", "1");
		request.Headers.Add("Paging-PageSize", "100");
		request.Headers.Add("Accept", "application/json, application/problem+json");

		var BearerToken = RentriAuth.TokenJWTAutBearer();

		// The token goes on the default headers of the HttpClient created for this call, so it
		// applies only to this request.
		client.DefaultRequestHeaders.Add("Authorization", "Bearer " + BearerToken);
	
		// Digest and Agid-JWT-Signature are computed from the same string that becomes the UTF-8
		// body, so the body must not change after this point.
		if (content != null)
		{
			request.Content = new StringContent(content, Encoding.UTF8, "application/json");
			client.DefaultRequestHeaders.Add("Digest", RentriAuth.TokenDigest(content));
			client.DefaultRequestHeaders.Add("Agid-JWT-Signature", RentriAuth.TokenIntegrity(content));
		}

        Funzioni.ScriviLog("Esecuzione client.SendAsync", I_RentriLog);
		Funzioni.ScriviLog("Request: " + request.ToString(), I_RentriLog);
		// The Authorization header is left out so the bearer token is not written to the log.
		Funzioni.ScriviLog("Client: " + string.Join("; ", client.DefaultRequestHeaders
			.Where(h => !string.Equals(h.Key, "Authorization", StringComparison.OrdinalIgnoreCase))
			.Select(h => h.Key + ": " + string.Join(", ", h.Value))), I_RentriLog);

		var response = await client.SendAsync(request).ConfigureAwait(false);
		var responsestring = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
		Funzioni.ScriviLog("Response: " + response?.ToString(), I_RentriLog);

		// Each listed status throws with the response body after "~". Any other status, including
		// other failures, returns the response unchanged.
		switch (response.StatusCode)
		{
			case HttpStatusCode.Unauthorized:
				throw new HttpRequestException("Autorizzazione negata. Verificare la validità del certificato RENTRI (401) ~ " + responsestring);
			case HttpStatusCode.BadRequest:
				throw new HttpRequestException("Errori di validazione sul modello dati (400) ~ " + responsestring);
			case HttpStatusCode.Forbidden:
				throw new HttpRequestException("Operazione non consentita su questo elemento (403) ~ " + responsestring);
			case HttpStatusCode.NotFound:
				throw new HttpRequestException("Elemento non trovato sul database RENTRI (404) ~ " + responsestring);
			case (HttpStatusCode)429:
				throw new HttpRequestException("Troppe richieste. Questa risposta viene restituita quando vengono rilevate più di 100 richieste in 5s, in caso occorre attendere 10s per effettuare una nuova richiesta. (429) ~ " + responsestring);
			case HttpStatusCode.InternalServerError:
				throw new HttpRequestException("Errore interno nel sistema RENTRI. Contattare l'assistenza tecnica del RENTRI (500) ~ " + responsestring);
			case HttpStatusCode.UnsupportedMediaType:
				throw new HttpRequestException("Errore - formato dati non supportato dal RENTRI (415) ~ " + responsestring);
		}
		Funzioni.ScriviLog("<< InterrogaResponseMessage()", I_RentriLog);
		return response;
	}

	/// <summary>
	/// Throws for any non-success status that got past the earlier checks. The response is disposed
	/// after its body is read.
	/// </summary>
	private async Task<string> ElaboraResponse(HttpResponseMessage response)
	{
		var res = "";
		Funzioni.ScriviLog(">> ElaboraResponse()", I_RentriLog);
		response.EnsureSuccessStatusCode();

		Funzioni.ScriviLog("Esecuzione response.Content.ReadAsStringAsync()", I_RentriLog);

		res = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
		response.Dispose();
		Funzioni.ScriviLog("<< ElaboraResponse()", I_RentriLog);
		return res;
	}

    public string Interroga(string endPoint, string verbo = "GET", string? content = null)
    {
	    var res = "";
	    Funzioni.ScriviLog(">> Interroga()", I_RentriLog);
	    Funzioni.ScriviLog(verbo + " " + endPoint, I_RentriLog);

	    // Blocks on the task; exceptions from the request come out wrapped in an
	    // AggregateException.
	    var response = InterrogaResponseMessage(endPoint, verbo, content).Result; 
	    if (response != null)
	    {
		    res = ElaboraResponse(response).Result;
	    }
	    else
	    {
		    res = "ERR|Nessuna risposta";
	    }
	    
	    Funzioni.ScriviLog("<< Interroga()", I_RentriLog);
        return res;
    }
    
    /// <summary>
    /// Does no success check, so the caller must inspect the status and dispose the response.
    /// </summary>
    public HttpResponseMessage InterrogaWithResponse(string endPoint, string verbo = "GET", string? content = null)
    {
	    Funzioni.ScriviLog(">> InterrogaWithResponse()", I_RentriLog);
	    Funzioni.ScriviLog(verbo + " " + endPoint, I_RentriLog);

	    var response = InterrogaResponseMessage(endPoint, verbo, content).Result; 
	    Funzioni.ScriviLog("<< Interroga()", I_RentriLog);
        return response;
    }

	public string ElencoUnitaLocali()
	{
		var res = "";
		// The URI is the root, then anagrafiche/{API version}/operatore/{registration
		// number}/siti, all from DittaRifi.
		var requestUri = $"{EndPointRoot}anagrafiche/{DittaRifi.RENTRI_API_VER}/operatore/{DittaRifi.RENTRI_NUM_ISCR}/siti";
		
		res = Interroga(requestUri);
		return res;
	}

	public List<UnitaLocale> ElencoUnitaLocaliList()
	{
		var json = ElencoUnitaLocali();
        
		// A "null" JSON body gives an empty list instead of null.
		var unitalocaliList = JsonConvert.DeserializeObject<List<UnitaLocale>>(json) ?? new List<UnitaLocale>();
		return unitalocaliList;
	}

	public string SalvaUnitàLocale(UnitaLocale unitàLocale)
	{
		// Tags the unit with the company code before it is saved.
		var ul = unitàLocale.ConvertiInClasseDB(Ditta.CODDIT);
		return Connessione.Salva(ul);
	}

	public string RiceviESalvaUnitàLocali()
	{
		Funzioni.ScriviLog(">> RiceviESalvaUnitàLocali", I_RentriLog);
		var esito = string.Empty;
		try
		{
			var unitàLocali = ElencoUnitaLocaliList();
			foreach (var ul in unitàLocali)
			{
				var res = SalvaUnitàLocale(ul);
				// A unit whose save result is not "OK" does not stop the loop; its message is
				// added, followed by a space.
				if (res != "OK") esito += res + " ";
			}
		}
		catch (Exception e)
		{
			// An exception replaces any messages already collected with ER| plus the outer and
			// inner messages.
			esito = "ER|" + e.Message + e.InnerException?.Message;
		}

		// An empty result is reported as "OK", both in the log and in the return value.
		Funzioni.ScriviLog(esito == String.Empty ? "OK" : esito, "S");
		Funzioni.ScriviLog("<< RiceviESalvaUnitàLocali", I_RentriLog);
		return (esito == string.Empty ? "OK" : esito);
	}

	public string ElencoSoggettiDelegati()
	{
		var res = "";
		var requestUri = EndPointRoot + "anagrafiche/" + DittaRifi.RENTRI_API_VER + "/soggetto-delegato";

		res = Interroga( requestUri);
		return res;
	}

	public List<SoggettoDelegato> ElencoSoggettiDelegatiList()
	{
		var res = "";

		List<SoggettoDelegato> soggDeleList = new List<SoggettoDelegato>();
		try
		{
			res = ElencoSoggettiDelegati( );
			// A "null" JSON body returns null. On failure an exception with the error text is
			// thrown, so callers can tell an error from no delegates.
			soggDeleList = JsonConvert.DeserializeObject<List<SoggettoDelegato>>(res);
		}
		catch (Exception e)
		{
			res = "ER|" + e.Message + e.InnerException?.Message;
			throw new Exception(res);
		}
		return soggDeleList;
	}

	/// <summary>
	/// Signing is handed to the current Autenticazione, so the certificate comes from whichever
	/// initializer ran.
	/// </summary>
	public string FirmaXML(XmlDocument xmlDaFirmare)
	{
	     return RentriAuth.FirmaXML(xmlDaFirmare);
	}
}
