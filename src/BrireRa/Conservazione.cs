/*
 * Uploads one file to a document-preservation service with two POSTs through Invia. First the
 * account's username and password go to the auth URL. The token value from that reply then
 * authorizes, as a Bearer header, a document that carries the file in Base64, its SHA-256, the
 * given type code and a description metadata entry. An error string from either call is returned
 * at once, and any exception is logged and turned into an error string.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using BrireRa.Classi.Common;
using Newtonsoft.Json;
using RaltaRo.Classi.Rentri;
using SolteTra;

namespace BrireRa;

/// <summary>
/// Client of the document-preservation service named in Ditta (CONS_EDOK_*): it takes a token
/// with the company's account, then uploads one document. Replies "OK|guid" or "ER|message".
/// </summary>
public class Conservazione
{
    private unitDitta Ditta;

    /// <summary>
    /// A single client per instance, reused by the token request and the upload.
    /// </summary>
    private HttpClient client = new HttpClient();

    public Conservazione(unitDitta ditta)
    {
        Ditta = ditta;
    }

    public async Task<string> UploadDocumento(string cartella, string nomeFile, string descrizione, string tipo)
    {
        try
        {
            // The file is read before any request, so a missing file ends in the catch without
            // contacting the service.
            byte[] contenuto = File.ReadAllBytes(Path.Combine(cartella, nomeFile));

            //token
            string risposta = await Invia(Ditta.CONS_EDOK_AUTH.Trim(), JsonConvert.SerializeObject(new { username = Ditta.CONS_EDOK_USER.Trim(), password = Ditta.CONS_EDOK_PWD.Trim() }), "").ConfigureAwait(false);
            if (risposta.StartsWith("ER")) return risposta;
            TokenResponse token = JsonConvert.DeserializeObject<TokenResponse>(risposta);

            //documento
            Documents documento = new Documents() { externalCode = nomeFile };
            // The period is the current calendar year by the local clock at upload time, not a
            // year taken from the file.
            documento.period.periodType = "Y";
            documento.period.periodYear = DateTime.Now.Year;
            // fileHash is the SHA-256 as 64 lowercase hex digits: BitConverter gives "AB-12-…",
            // then the dashes are removed and the text is lowered.
            documento.files.Add(new RequestFile()
            {
                typeCode = tipo,
                fileName = nomeFile,
                encodedContent = Convert.ToBase64String(contenuto),
                fileHash = BitConverter.ToString(SHA256.Create().ComputeHash(contenuto)).Replace("-", "").ToLower()
            });
            documento.metadata.Add(new Metadata() { code = "descrizione", value = descrizione });

            // Trimming the base and dropping its trailing slash keep a single separator, so a base
            // ending in "/api/" gives
            // ".../api/customers/{customer}/companies/{company}/documents".
            string url = Ditta.CONS_EDOK_API.Trim().TrimEnd('/') + "/customers/" + Ditta.CONS_EDOK_CUSTOMER_ID.Trim() + "/companies/" + Ditta.CONS_EDOK_COMPANY_ID.Trim() + "/documents";
            risposta = await Invia(url, JsonConvert.SerializeObject(documento), token.value).ConfigureAwait(false);
            if (risposta.StartsWith("ER")) return risposta;
            return "OK|" + JsonConvert.DeserializeObject<DocumentsResponse>(risposta).guid;
        }
        catch (Exception ex)
        {
            Funzioni.ScriviLog("Conservazione: " + ex.Message, "S");
            return "ER|" + ex.Message;
        }
    }

    private async Task<string> Invia(string url, string json, string token)
    {
        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
        // The token request passes an empty token, so it is sent without an Authorization header.
        if (token != "") request.Headers.Add("Authorization", "Bearer " + token);
        request.Content = new StringContent(json, Encoding.UTF8, "application/json");
        HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
        string testo = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        if (response.IsSuccessStatusCode) return testo;
        DocumentsError errore = null;
        try { errore = JsonConvert.DeserializeObject<DocumentsError>(testo); } catch { }
        // The body may not be JSON, in which case errore stays null. The text is the error's
        // message, else its failureMessage, else the raw body, so a 401 with {"message":"x"} gives
        // "ER|401 x".
        return "ER|" + (int)response.StatusCode + " " + (errore?.message ?? errore?.failureMessage ?? testo);
    }
}
