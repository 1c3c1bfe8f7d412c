/*
 * Wraps the credential, signature and device endpoints of a ca-rentri REST service through a
 * shared Rentri instance. Each public call builds a URL from rentri.EndPointRoot, the path
 * ca-rentri/ and rentri.DittaRifi.RENTRI_API_VER, sends it through rentri.Interroga, and returns
 * either the raw response prefixed with OK| or an error text prefixed with ER|. InizializzaDLL
 * hands ditta and connection string to that instance, whose endpoint and version every other call
 * then reads. AutorizzaCredenziali and FirmaHash post a single hash with the credential id,
 * FirmaHash adding a SAD, while LogFirmaRemota looks up signature logs by the same space-free form
 * number that AutorizzaCredenziali sends as description. CreaCredenziali chains
 * InformazioniBoarding into a credential-creation POST.
 */
using System;
using System.Data.Odbc;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using BrireRa;
using BrireRa.Classi.Common;
using RaltaRo.Classi.Rentri.ModelliAPI.XFIR;
using Newtonsoft.Json;
namespace BrireRa
{
    public class CA_Rentri
    {
       
        /// <summary>
        /// Public and shared by every call; the endpoint root and API version used in every URL
        /// come from it.
        /// </summary>
        public Rentri rentri = new Rentri();
       

        private string I_StringaConnessione = "";
        private string I_Ditta = "";

        OdbcConnection cn = new OdbcConnection();
        OdbcCommand cm = new OdbcCommand();
        OdbcDataAdapter da = new OdbcDataAdapter();

        public CA_Rentri()
        {
            
        }
     
        /// <summary>
        /// Forwards to rentri first, then stores the values; it returns Rentri.InizializzaDLL's
        /// result unchanged.
        /// </summary>
        public string InizializzaDLL(string Ditta, string StringaConnessione)
        {
            string ret = "";

            ret = rentri.InizializzaDLL(Ditta, StringaConnessione);
            I_Ditta = Ditta;
            I_StringaConnessione = StringaConnessione;

            return ret;
        }


        #region Firma

        // Calcola l'hash SHA-256 del documento XML e lo restituisce come una stringa base64
        private static string CalcolaHashSha256(string filePath)
        {


            // StreamReader decodes the file, detecting any byte order mark, and the text is
            // re-encoded as UTF-8 before hashing, so a UTF-8 file with a BOM hashes as if it had
            // none.
            using (StreamReader sr = new StreamReader(filePath))
            {
                using (SHA256 sha256 = SHA256.Create())
                {

                    string fileContent = sr.ReadToEnd();
                    byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(fileContent));

                    // The 32 hash bytes become a 44-character Base64 string.
                    fileContent = System.Convert.ToBase64String(hash);

                    return fileContent;
                }
            }
        }

        private static string CalcolaBase64(string filePath)
        {


            string ret = "";
            // The same decode-then-UTF-8 round trip as CalcolaHashSha256, so a file in another
            // BOM-marked encoding is converted to UTF-8 before it is Base64-encoded.
            using (StreamReader sr = new StreamReader(filePath))
            {

                string fileContent = sr.ReadToEnd();

                // Cattura il contenuto del file XML
                byte[] fileContentBytes = System.Text.Encoding.UTF8.GetBytes(fileContent);

                // Converte il contenuto in una stringa base64
                ret = System.Convert.ToBase64String(fileContentBytes);

            }

            return ret;
        }

        #endregion

        public string InformazioniCredenziali(string credentials_id)
        {
            string ret = "";

            try
            {
                // Only the empty string is rejected; a null id passes this check and concatenates
                // as nothing, giving an empty query value.
                if (credentials_id != "")
                {
                    // For the id abc the URL ends in
                    // ca-rentri/<version>/credentials/info?credentials_id=abc.
                    string url = rentri.EndPointRoot + "ca-rentri/" + rentri.DittaRifi.RENTRI_API_VER + "/credentials/info?credentials_id=" + credentials_id;
                    Funzioni.ScriviLog("Interroga(" + url + ")", "S");
                    // The body is returned as is after OK|; an exception from Interroga is caught
                    // below and returned as ER| followed by a newline and the message.
                    ret = "OK|" + rentri.Interroga(url, "GET", null);
                }
                else
                {
                    Funzioni.ScriviLog("Credenziali non specificate", "S");
                    ret = "ER|Credenziali non specificate";
                }
            }
            catch (Exception ex)
            {
                Funzioni.ScriviLog(ex.Message, "S");
                ret = "ER|" + Environment.NewLine + ex.Message;
            }

            return ret;
        }

        public string DettaglioCredenziali(string credentials_id)
        {
            string ret = "";

            try
            {
                if (credentials_id != "")
                {
                    // Same checks as InformazioniCredenziali, but here the id is a path segment
                    // rather than a query parameter.
                    string url = rentri.EndPointRoot + "ca-rentri/" + rentri.DittaRifi.RENTRI_API_VER + "/credentials/" + credentials_id;
                    Funzioni.ScriviLog("Interroga(" + url + ")", "S");
                    ret = "OK|" + rentri.Interroga(url, "GET", null);
                }
                else
                {
                    Funzioni.ScriviLog("Credenziali non specificate", "S");
                    ret = "ER|Credenziali non specificate";
                }
            }
            catch (Exception ex)
            {
                Funzioni.ScriviLog(ex.Message, "S");
                ret = "ER|" + Environment.NewLine + ex.Message;
            }

            return ret;
        }

        public string AutorizzaCredenziali(string credentials_id, string NumeroXFIR ,string TipoFirma, string codificaHash)
        {
            string ret = "";

            CARentriAuthorizeRequest req = new CARentriAuthorizeRequest();
            // Spaces are stripped, so AB 123 becomes AB123, matching the form LogFirmaRemota
            // queries; this runs before the try, so a null NumeroXFIR throws to the caller instead
            // of becoming ER|.
            NumeroXFIR = NumeroXFIR.Replace(" ", "");
            req.credentials_id = credentials_id;
            req.num_signatures = 0;
            req.hash_algo = "2.16.840.1.101.3.4.2.1";
            // The form number, without spaces, is the document reference of the signature logs.
            req.description = NumeroXFIR;
            // auth_data and client_data set to null are dropped from the JSON by the
            // NullValueHandling.Ignore setting below.
            req.auth_data = null;
            req.client_data = null;
            // Exactly one hash is sent per authorisation.
            req.hashes.Add(codificaHash);

            try
            {
                string url = rentri.EndPointRoot + "ca-rentri/" + rentri.DittaRifi.RENTRI_API_VER + "/credentials/authorize";
                string jsonString = JsonConvert.SerializeObject(req, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                Funzioni.ScriviLog("Interroga(" + url + ")", "S");
                ret = rentri.Interroga(url, "POST", jsonString);

                // Deserialising only checks that the body maps to an object; the text returned
                // after OK| is the raw body. An empty or literal null body yields null and gives
                // ER|, while a non-JSON body throws and is caught.
                CARentriAuthorizeResponse ris = JsonConvert.DeserializeObject<CARentriAuthorizeResponse>(ret);
                if (ris != null)
                {
                    Funzioni.ScriviLog("SAD ricevuto", "S");
                    ret = "OK|" + ret;
                }
                else
                {
                    Funzioni.ScriviLog("Impossibile recuperare la risposta dal RENTRI", "S");
                    ret = "ER|Impossibile recuperare la risposta dal RENTRI";
                }
            }
            catch (Exception ex)
            {
                Funzioni.ScriviLog(ex.Message, "S");
                ret = "ER|" + Environment.NewLine + ex.Message;
            }

            return ret;
        }

        public string VerificaAutorizzazioneCredenziali(string handle)
        {
            string ret = "";

            try
            {
                if (handle != "")
                {
                    // The handle becomes the last path segment after authorize-check/, for example
                    // ca-rentri/<version>/credentials/authorize-check/h1; an empty handle is
                    // rejected before any request is made.
                    string url = rentri.EndPointRoot + "ca-rentri/" + rentri.DittaRifi.RENTRI_API_VER + "/credentials/authorize-check/" + handle;
                    Funzioni.ScriviLog("Interroga(" + url + ")", "S");
                    ret = "OK|" + rentri.Interroga(url, "GET", null);
                }
                else
                {
                    Funzioni.ScriviLog("Handle non specificato", "S");
                    ret = "ER|Handle non specificato";
                }
            }
            catch (Exception ex)
            {
                Funzioni.ScriviLog(ex.Message, "S");
                ret = "ER|" + Environment.NewLine + ex.Message;
            }

            return ret;
        }

        public string FirmaHash(string credentials_id, string sad, string codificaHash)
        {
            string ret = "";

            CARentriFirmaHashRequest req = new CARentriFirmaHashRequest();
            req.credentials_id = credentials_id;
            req.sad = sad;
            // Uses the same hash_algo value that AutorizzaCredenziali sends, plus a sign_algo, and
            // carries the SAD alongside the credential id.
            req.hash_algo = "2.16.840.1.101.3.4.2.1";
            req.sign_algo = "1.2.840.10045.4.3.2";
            // One hash per call, passed through exactly as the caller gives it.
            req.hashes.Add(codificaHash);

            try
            {
                string url = rentri.EndPointRoot + "ca-rentri/" + rentri.DittaRifi.RENTRI_API_VER + "/signatures/sign-hash";
                string jsonString = JsonConvert.SerializeObject(req, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                Funzioni.ScriviLog("Interroga(" + url + ")", "S");
                ret = rentri.Interroga(url, "POST", jsonString);

                CARentriFirmaHashResponse ris = JsonConvert.DeserializeObject<CARentriFirmaHashResponse>(ret);
                if (ris != null)
                {
                    // Unlike AutorizzaCredenziali, the full response body is logged here.
                    Funzioni.ScriviLog(ret, "S");
                    ret = "OK|" + ret;
                }
                else
                {
                    Funzioni.ScriviLog("Impossibile recuperare la risposta dal RENTRI", "S");
                    ret = "ER|Impossibile recuperare la risposta dal RENTRI";
                }
            }
            catch (Exception ex)
            {
                Funzioni.ScriviLog(ex.Message, "S");
                ret = "ER|" + Environment.NewLine + ex.Message;
            }

            return ret;
        }

        public string LogFirmaRemota(string credentials_id, string NumeroXFIR)
        {
            string ret = "";

            try
            {
                if (credentials_id != "")
                {
                    // NumeroXFIR loses its spaces as in AutorizzaCredenziali; here the Replace is
                    // inside the try, so a null value ends up as ER|.
                    string url = rentri.EndPointRoot + "ca-rentri/" + rentri.DittaRifi.RENTRI_API_VER + "/credentials/" + credentials_id + "/signature-logs?document_reference=" + NumeroXFIR.Replace(" ", "");
                    Funzioni.ScriviLog("Interroga(" + url + ")", "S");
                    ret = "OK|" + rentri.Interroga(url, "GET", null);
                }
                else
                {
                    Funzioni.ScriviLog("Credenziali non specificate", "S");
                    ret = "ER|Credenziali non specificate";
                }
            }
            catch (Exception ex)
            {
                Funzioni.ScriviLog(ex.Message, "S");
                ret = "ER|" + Environment.NewLine + ex.Message;
            }

            return ret;
        }

        public string DettaglioDispositivo(string device_id, string IdentificativoSoggetto)
        {
            string ret = "";

            try
            {
                // Both identifiers must be non-empty, and each becomes its own path segment,
                // device first, then subject.
                if (device_id != "" && IdentificativoSoggetto != "")
                {
                    string url = rentri.EndPointRoot + "ca-rentri/" + rentri.DittaRifi.RENTRI_API_VER + "/devices/" + device_id + "/" + IdentificativoSoggetto;
                    Funzioni.ScriviLog("Interroga(" + url + ")", "S");
                    ret = "OK|" + rentri.Interroga(url, "GET", null);
                }
                else
                {
                    Funzioni.ScriviLog("Credenziali non specificate", "S");
                    ret = "ER|Credenziali non specificate";
                }
            }
            catch (Exception ex)
            {
                Funzioni.ScriviLog(ex.Message, "S");
                ret = "ER|" + Environment.NewLine + ex.Message;
            }

            return ret;
        }

        public string ElencoDispositivi(string IdentificativoSoggetto)
        {
            string ret = "";

            try
            {
                // There is no empty check here: an empty subject still calls the service with an
                // empty identificativo_soggetto value.
                string url = rentri.EndPointRoot + "ca-rentri/" + rentri.DittaRifi.RENTRI_API_VER + "/devices?identificativo_soggetto=" + IdentificativoSoggetto;
                Funzioni.ScriviLog("Interroga(" + url + ")", "S");
                ret = "OK|" + rentri.Interroga(url, "GET", null);
            }
            catch (Exception ex)
            {
                Funzioni.ScriviLog(ex.Message, "S");
                ret = "ER|" + Environment.NewLine + ex.Message;
            }

            return ret;
        }

        public string InformazioniBoarding(string qrcodeToken, string pin)
        {
            string ret = "";

            try
            {
                // The QR-code token goes into the path and the pin into the query string.
                string url = rentri.EndPointRoot + "ca-rentri/" + rentri.DittaRifi.RENTRI_API_VER + "/credentials/boarding/" + qrcodeToken + "?pin=" + pin;
                // The pin is masked only in the logged URL; the request itself still carries it.
                Funzioni.ScriviLog("Interroga(" + url.Replace("?pin=" + pin, "?pin=***") + ")", "S");
                ret = "OK|" + rentri.Interroga(url, "GET", null);
            }
            catch (Exception ex)
            {
                Funzioni.ScriviLog(ex.Message, "S");
                ret = "ER|" + Environment.NewLine + ex.Message;
            }

            return ret;
        }

        public string CreaCredenziali(string JSON_Credenziali)
        {
            string ret = "";

            string qrcodeToken = "<QRCODE_TOKEN>";
            string pin = "<PIN>";

            try
            {                
                // Boarding information is fetched first because its token becomes boarding_token
                // of the creation request; only a response starting with OK lets the flow
                // continue.
                string Response = InformazioniBoarding(qrcodeToken, pin);
                if (Response != null && Response.StartsWith("OK"))
                {
                    // Removing OK| leaves the JSON body; Replace would also remove any later OK|
                    // occurring inside the body.
                    Response = Response.Replace("OK|","");
                    CARentriInformazioniBoardingResponse risposta = JsonConvert.DeserializeObject<CARentriInformazioniBoardingResponse>(Response);
                 
                    // JSON_Credenziali must be Base64 of UTF-8 JSON; invalid Base64 throws
                    // FormatException and is returned as ER|.
                    byte[] JSONparameters = Convert.FromBase64String(JSON_Credenziali);                    
                    JSON_Credenziali = Encoding.UTF8.GetString(JSONparameters);

                    string url = rentri.EndPointRoot + "ca-rentri/" + rentri.DittaRifi.RENTRI_API_VER + "/credentials";                    
                    CARentriCreaCredenzialiRequest req = JsonConvert.DeserializeObject<CARentriCreaCredenzialiRequest>(JSON_Credenziali);                    
                    // If either the boarding response or the decoded request deserialises to null,
                    // this line throws and the caller gets ER| with the message.
                    req.boarding_token = risposta.token;                    
                    string jsonString = JsonConvert.SerializeObject(req, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    Funzioni.ScriviLog("Interroga(" + url + ")", "S");
                    ret = rentri.Interroga(url, "POST", jsonString);

                    // The creation response is parsed with the authorise response type only to
                    // confirm it is non-null JSON; the raw body is what follows OK|.
                    CARentriAuthorizeResponse ris = JsonConvert.DeserializeObject<CARentriAuthorizeResponse>(ret);
                    if (ris != null)
                    {
                        Funzioni.ScriviLog("SAD ricevuto", "S");
                        ret = "OK|" + ret;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare la risposta dal RENTRI", "S");
                        ret = "ER|Impossibile recuperare la risposta dal RENTRI";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Impossibile recuperare le informazioni di boarding dal RENTRI", "S");
                    ret = "ER|Impossibile recuperare le informazioni di boarding dal RENTRI";
                }

            }
            catch (Exception ex)
            {
                Funzioni.ScriviLog(ex.Message, "S");

                ret = "ER|" + Environment.NewLine + ex.Message;
            }



            return ret;
        }


    }
}
