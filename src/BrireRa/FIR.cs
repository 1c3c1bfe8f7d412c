/*
 * Manages FIR forms through the REST endpoints under rentri.EndPointRoot and a company's ODBC
 * tables: it lists blocks and validated forms, creates a form through a validation transaction,
 * cancels it, uploads a scanned paper copy and produces the PDF. GeneraFIRDaGESP passes each
 * request to GeneraFIRDaGeSpExec, which reads the source call, intervention or movement and either
 * reuses the latest active form or gets a new number from GeneraFIR. GeneraFIR does a POST
 * validation, then a GET of the transaction result, then inserts a RENTRIFIR_GENERATI row.
 * GeneraFIRDaGeSpExec then fills a ModuloFIR, writes two JSON files and starts an external PDF
 * tool. InizializzaDLL is meant to run right after construction; the ODBC fields cn, cm and da are
 * shared, are rebuilt by each GeneraFIRDaGeSpExec call and take positional values through
 * ImpostaParametri. Results travel as strings, and a failure is text beginning "ERR|" that callers
 * detect with Contains("ERR") or a three-character prefix test.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Net;

#pragma warning disable CS0168
namespace BrireRa
{
    /// <summary>
    /// Every method returns plain strings or model objects rather than throwing for remote
    /// failures, but several database and parsing steps can still throw out of the public methods;
    /// those cases are noted where they occur.
    /// </summary>
    public class FIR
    {

        /// <summary>
        /// Client used by every remote call here. Its EndPointRoot and DittaRifi.RENTRI_API_VER
        /// form each URL, Ditta supplies the VAT number and company code, DittaRifi supplies the
        /// PDF folder and carrier code, and Interroga performs the HTTP request and returns the
        /// response text.
        /// </summary>
        public Rentri rentri = new Rentri();

        /// <summary>
        /// Set by InizializzaDLL and overwritten by each GeneraFIRDaGeSpExec call with
        /// rentri.StringaConnessioneSQL. The SolteTra.Connessione objects built in
        /// LeggiElencoBlocchiVirtualiDaGeSp, AnnullaFIRDaGESP and CaricaCartaceoDaGESP use
        /// whichever value is current at the time of the call.
        /// </summary>
        private string I_StringaConnessione = "";
        /// <summary>
        /// Company code appended to every per-company table name, so code 01 reads CHIAMATE01, and
        /// written to the DITTA column of saved rows. GeneraFIRDaGeSpExec replaces it with
        /// rentri.Ditta.CODDIT.
        /// </summary>
        private string I_Ditta = "";
        /// <summary>
        /// PDF folder, set only inside GeneraFIRDaGeSpExec. While it is empty, that method skips
        /// the PDF stage and returns an ERR text.
        /// </summary>
        private string I_PathPDF = "";
        /// <summary>
        /// The ODBC connection, command and adapter are shared by GeneraFIRDaGeSpExec and
        /// ImpostaParametri. Each GeneraFIRDaGeSpExec call replaces all three and, in its finally
        /// block, disposes the command and adapter and closes the connection, so they are usable
        /// only during that call.
        /// </summary>
        private OdbcConnection cn = new OdbcConnection();
        private OdbcCommand cm = new OdbcCommand();
        private OdbcDataAdapter da = new OdbcDataAdapter();


        /// <summary>
        /// Elenco dei blocchi associati a una ditta
        /// </summary>
        /// <param name="identificativo">Codice ditta</param>
        /// <param name="anche_disdetti"></param>
        /// <param name="codice_blocco"></param>
        /// <param name="num_iscr_sito"></param>
        /// <returns></returns>
        private string ElencoBlocchi(string identificativo, string anche_disdetti, string codice_blocco, string num_iscr_sito)
        {
            // Holds either the raw response text from Interroga or "ERR|" followed by the
            // exception message; the method does not parse the response.
            string esito = "";
            // Base URL is root + "vidimazione-formulari/" + API version; the query string is
            // appended to it further down.
            string EndPoint = rentri.EndPointRoot + "vidimazione-formulari/" + rentri.DittaRifi.RENTRI_API_VER;

            try
            {
                // An empty identifier falls back to the trimmed VAT number of the current company,
                // so by default the call lists that company's blocks.
                if (identificativo == "")
                {
                    identificativo = rentri.Ditta.PIVA.Trim();
                }
                // identificativo always comes first and opens the query with '?', which lets every
                // later filter start with '&'. Values are concatenated as given, with no URL
                // encoding.
                string queryString = "?identificativo=" + identificativo;
                // Only the exact value "S" adds anche_disdetti=true; any other value leaves the
                // parameter out rather than sending false.
                if (anche_disdetti == "S")
                {
                    queryString = queryString + "&anche_disdetti=true";
                }
                // An empty string means no filter. For example, block ABC with an empty site gives
                // "?identificativo=<id>&codice_blocco=ABC".
                if (codice_blocco != "")
                {
                    queryString = queryString + "&codice_blocco=" + codice_blocco;
                }
                if (num_iscr_sito != "")
                {
                    queryString = queryString + "&num_iscr_sito=" + num_iscr_sito;
                }
                EndPoint = EndPoint + queryString;
                // Plain GET with no body; the caller receives the response text unchanged.
                esito = rentri.Interroga(EndPoint, "GET", null);
            }
            catch (Exception ex)
            {
                esito = "ERR|" + ex.Message;
            }

            return esito;
        }

        /// <summary>
        /// Elenco dei blocchi associati a una ditta
        /// </summary>
        /// <param name="identificativo">Codice ditta</param>
        /// <param name="anche_disdetti"></param>
        /// <param name="codice_blocco"></param>
        /// <param name="num_iscr_sito"></param>
        /// <returns></returns>
        private List<Classi.Rentri.ModelliAPI.Blocco> ElencoBlocchiList(string identificativo, string anche_disdetti, string codice_blocco, string num_iscr_sito)
        {
            string esito = "";
            string EndPoint = rentri.EndPointRoot + "vidimazione-formulari/" + rentri.DittaRifi.RENTRI_API_VER;
            // Starting from an empty list, together with the null checks below, makes the method
            // return a non-null list on every path.
            List<Classi.Rentri.ModelliAPI.Blocco> blocchi = new List<Classi.Rentri.ModelliAPI.Blocco>();

            // Each log call passes "S" as its second argument, as all the logging in this class
            // does.
            Classi.Common.Funzioni.ScriviLog(">> ElencoBlocchiList()", "S");
            Classi.Common.Funzioni.ScriviLog("endPoint: " + EndPoint, "S");

            try
            {
                if (identificativo == "")
                {
                    identificativo = rentri.Ditta.PIVA.Trim();
                }

                Classi.Common.Funzioni.ScriviLog("identificativo:" + identificativo, "S");

                string queryString = "?identificativo=" + identificativo;

                if (anche_disdetti == "S")
                {
                    queryString = queryString + "&anche_disdetti=true";
                }
                if (codice_blocco != "")
                {
                    queryString = queryString + "&codice_blocco=" + codice_blocco;
                }
                if (num_iscr_sito != "")
                {
                    queryString = queryString + "&num_iscr_sito=" + num_iscr_sito;
                }
                EndPoint = EndPoint + queryString;

                Classi.Common.Funzioni.ScriviLog("QueryString: " + queryString, "S");
                esito = rentri.Interroga(EndPoint, "GET", null);
                Classi.Common.Funzioni.ScriviLog(esito, "S");
                // A response that starts with "ERR" counts as a failure and is only logged; any
                // other text is parsed as a JSON array of Blocco.
                if (esito != null && esito.Substring(0, 3) != "ERR")
                {
                    // A JSON null body deserializes to null; the branch below replaces it with an
                    // empty list.
                    blocchi = JsonConvert.DeserializeObject<List<Classi.Rentri.ModelliAPI.Blocco>>(esito);

                    if (blocchi != null)
                    {
                        Classi.Common.Funzioni.ScriviLog("Blocchi: " + blocchi.Count.ToString(), "S");
                    }
                    else
                    {
                        blocchi = new List<Classi.Rentri.ModelliAPI.Blocco>();
                    }
                }
                else
                {
                    Classi.Common.Funzioni.ScriviLog(Classi.Common.Funzioni.NullToEmpty(esito), "S");
                }

            }
            catch (Exception ex)
            {
                // After an exception the method still returns the list, which is empty when the
                // failure happened before deserialization. Callers therefore see a failure only as
                // an empty list.
                esito = "ERR|" + EndPoint + Environment.NewLine + ex.Message;
            }

            Classi.Common.Funzioni.ScriviLog("<< ElencoBlocchiList()", "S");

            // Final guard so callers such as LeggiElencoBlocchiVirtualiDaGeSp can enumerate the
            // result without a null check.
            if (blocchi == null)
            {
                blocchi = new List<Classi.Rentri.ModelliAPI.Blocco>();
            }

            return blocchi;
        }


        /// <summary>
        /// Elenco dei FIR VIDIMATI associa a un blocco e al suo intervallo di progressivi
        /// </summary>
        /// <param name="codice_blocco"></param>
        /// <param name="progressivo_iniziale"></param>
        /// <param name="progressivo_finale"></param>
        /// <returns></returns>
        private string ElencoFIRVidimati(string codice_blocco, int progressivo_iniziale, int progressivo_finale)
        {
            // Raw response text, "ERR|Codice blocco non specificato" for an empty block, or "ERR|"
            // plus the exception message.
            string esito = "";
            // The block code is a path segment, so block ABC gives
            // ".../vidimazione-formulari/<ver>/ABC". The URL is built before the empty-block
            // check, but it is only used when the block is set.
            string EndPoint = rentri.EndPointRoot + "vidimazione-formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + codice_blocco;

            try
            {
                if (codice_blocco != "")
                {
                    string queryString = "";
                    // A progressive of 0 means no bound and is omitted. For example, (ABC, 3, 5)
                    // gives "?progressivo_iniziale=3&progressivo_finale=5" and (ABC, 0, 5) gives
                    // "?progressivo_finale=5".
                    if (progressivo_iniziale != 0)
                    {
                        queryString = queryString + "?progressivo_iniziale=" + progressivo_iniziale.ToString();
                    }
                    // When only the final bound is set, it must open the query with '?' itself,
                    // which is why the separator depends on whether queryString is still empty.
                    if (progressivo_finale != 0)
                    {
                        if (queryString == "")
                        {
                            queryString = queryString + "?progressivo_finale=" + progressivo_finale.ToString();
                        }
                        else
                        {
                            queryString = queryString + "&progressivo_finale=" + progressivo_finale.ToString();
                        }
                    }
                    EndPoint = EndPoint + queryString;
                    esito = rentri.Interroga(EndPoint, "GET", null);
                }
                else
                {
                    esito = "ERR|Codice blocco non specificato";
                }
            }
            catch (Exception ex)
            {
                esito = "ERR|" + ex.Message;
            }

            return esito;
        }

        /// <summary>
        /// Elenco dei FIR VIDIMATI associa a un blocco e al suo intervallo di progressivi
        /// </summary>
        /// <param name="codice_blocco"></param>
        /// <param name="progressivo_iniziale"></param>
        /// <param name="progressivo_finale"></param>
        /// <returns></returns>
        private List<Classi.Rentri.ModelliAPI.FirVidimato> ElencoFIRVidimatiList(string codice_blocco, int progressivo_iniziale, int progressivo_finale)
        {
            string esito = "";
            string EndPoint = rentri.EndPointRoot + "vidimazione-formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + codice_blocco;
            // Starts empty so that an empty block code, an error response or an exception all
            // return an empty list.
            List<Classi.Rentri.ModelliAPI.FirVidimato> fir = new List<Classi.Rentri.ModelliAPI.FirVidimato>();

            // Logs the arguments, including zero bounds, before any validation.
            Classi.Common.Funzioni.ScriviLog("ElencoFIRVidimatiList(" + codice_blocco + "," + progressivo_iniziale.ToString() + "," + progressivo_finale.ToString() + ");", "S");

            try
            {
                if (codice_blocco != "")
                {
                    string queryString = "";
                    if (progressivo_iniziale != 0)
                    {
                        queryString = queryString + "?progressivo_iniziale=" + progressivo_iniziale.ToString();
                    }
                    if (progressivo_finale != 0)
                    {
                        if (queryString == "")
                        {
                            queryString = queryString + "?progressivo_finale=" + progressivo_finale.ToString();
                        }
                        else
                        {
                            queryString = queryString + "&progressivo_finale=" + progressivo_finale.ToString();
                        }
                    }
                    EndPoint = EndPoint + queryString;
                    esito = rentri.Interroga(EndPoint, "GET", null);

                    // Only a response not starting with "ERR" is parsed, as a JSON array of
                    // FirVidimato; an error response leaves the list empty.
                    if (esito != null && esito.Substring(0, 3) != "ERR")
                    {
                        // A JSON null body produces null, which is replaced by an empty list
                        // before returning.
                        fir = JsonConvert.DeserializeObject<List<Classi.Rentri.ModelliAPI.FirVidimato>>(esito);
                    }
                }
                else
                {
                    esito = "ERR|Codice blocco non specificato";
                }
            }
            catch (Exception ex)
            {
                esito = "ERR|" + ex.Message;
            }

            // Ensures LeggiFIR and other callers always get a list; they see only an empty list on
            // failure, never the error text.
            if (fir == null)
            {
                fir = new List<Classi.Rentri.ModelliAPI.FirVidimato>();
            }

            return fir;
        }


        /// <summary>
        /// Annullamento FIR
        /// </summary>
        /// <param name="codice_blocco"></param>
        /// <param name="progressivo"></param>
        /// <returns></returns>
        private string AnnullaFIR(string codice_blocco, int progressivo)
        {
            string esito = "";
            // PUT on ".../<block>/<progressivo>/annulla" with no body. For example, (ABC, 12)
            // targets ".../ABC/12/annulla".
            string EndPoint = rentri.EndPointRoot + "vidimazione-formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + codice_blocco + "/" + progressivo.ToString() + "/annulla";
            try
            {
                // Both parts are required; a zero progressive is rejected without contacting the
                // server.
                if (codice_blocco != "" && progressivo != 0)
                {
                    // The response is returned as is. AnnullaFIRDaGESP decides success only by
                    // whether the text contains "ERR".
                    esito = rentri.Interroga(EndPoint, "PUT", null);
                }
                else
                {
                    esito = "ERR|Codice blocco e/o Progressivo non specificato/i";
                }
            }
            catch (Exception ex)
            {
                esito = "ERR|" + ex.Message;
            }
            return esito;
        }


        /// <summary>
        /// Recupero file pdf da API Rentri del FIR specificato
        /// Il PDF viene salvato nella cartella dei PDF della ditta
        /// e viene ritornato il nome del file
        /// </summary>
        /// <param name="codice_blocco"></param>
        /// <param name="progressivo"></param>
        /// <returns></returns>
        private string ModelloFIR(string codice_blocco, int progressivo)
        {
            string esito = "";
            // Same path as the cancellation but ending in "/pdf": a GET that returns JSON with a
            // base64 content field and a nome_file field.
            string EndPoint = rentri.EndPointRoot + "vidimazione-formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + codice_blocco + "/" + progressivo.ToString() + "/pdf";
            Classi.Rentri.ModelliAPI.ModelloFIR modello = new Classi.Rentri.ModelliAPI.ModelloFIR();
            try
            {
                if (codice_blocco != "" && progressivo != 0)
                {
                    esito = rentri.Interroga(EndPoint, "GET", null);
                    // A response starting with "ERR" is replaced by a generic communication error,
                    // so the server's own message is lost here.
                    if (esito != null && esito.Substring(0, 3) != "ERR")
                    {
                        // The JSON is mapped onto ModelloFIR; a JSON null body yields null and the
                        // "Modello FIR null" error below.
                        modello = JsonConvert.DeserializeObject<Classi.Rentri.ModelliAPI.ModelloFIR>(esito);
                        if (modello != null)
                        {
                            // content must be valid base64. Invalid text makes FromBase64String
                            // throw FormatException, which the catch turns into ERR text with the
                            // endpoint.
                            byte[] data = Convert.FromBase64String(modello.content);

                            // The trimmed folder setting is concatenated directly with the file
                            // name, so it must end with a path separator. Spaces in the name
                            // become underscores, so "ABC 12.pdf" is written as "ABC_12.pdf".
                            File.WriteAllBytes(rentri.DittaRifi.RENTRI_PATH_PDF.Trim() + modello.nome_file.Replace(" ", "_"), data);

                            // Returns the name as received from the server, still containing
                            // spaces, not the underscored name used on disk.
                            esito = modello.nome_file;
                        }
                        else
                        {
                            esito = "ERR|Modello FIR null";
                        }
                    }
                    else
                    {
                        // Any ERR reply ends up as this fixed message.
                        esito = "ERR|Errore durante la comunicazione con l'endpoint";
                    }
                }
                else
                {
                    esito = "ERR|Codice blocco e/o Progressivo non specificato/i";
                }
            }
            catch (Exception ex)
            {
                esito = "ERR|" + EndPoint + Environment.NewLine + ex.Message;
            }
            return esito;
        }


        /// <summary>
        /// Restituisce l'oggetto dettaglio FIR da EndPoint Rentri
        /// </summary>
        /// <param name="codice_blocco"></param>
        /// <param name="progressivo"></param>
        /// <returns></returns>
        private Classi.Rentri.ModelliAPI.ModelloFIR ModelloFIRObj(string codice_blocco, int progressivo)
        {
            string esito = "";
            string EndPoint = rentri.EndPointRoot + "vidimazione-formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + codice_blocco + "/" + progressivo.ToString() + "/pdf";
            // Starts from a default object. When the server answers with an "ERR" text, this
            // default object is what the method returns.
            Classi.Rentri.ModelliAPI.ModelloFIR modello = new Classi.Rentri.ModelliAPI.ModelloFIR();
            try
            {
                if (codice_blocco != "" && progressivo != 0)
                {
                    esito = rentri.Interroga(EndPoint, "GET", null);
                    // Same call as ModelloFIR, but it returns the parsed object and writes no
                    // file, leaving the caller to decide what to do with content.
                    if (esito != null && esito.Substring(0, 3) != "ERR")
                    {
                        modello = JsonConvert.DeserializeObject<Classi.Rentri.ModelliAPI.ModelloFIR>(esito);

                    }
                }
                else
                {
                    // An empty block or a zero progressive sets null here, and the guard below
                    // turns it back into a default object.
                    modello =  null;
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged with the endpoint and message; the return value shows
                // them as an object without content.
                Classi.Common.Funzioni.ScriviLog("ERR|" + EndPoint + Environment.NewLine + ex.Message, "S");
                modello = null;
            }

            // A null from the else branch, from the catch or from a JSON null body is replaced
            // here by a new default ModelloFIR.
            if (modello == null)
            {
                modello = new Classi.Rentri.ModelliAPI.ModelloFIR();
            }

            return modello;
        }


        /// <summary>
        /// GET on ".../verifica/&lt;numero_fir&gt;". The number text goes into the path unencoded,
        /// so any space it contains is sent as is.
        /// </summary>
        private string VerificaNumeroFIR(string numero_fir)
        {
            string esito = "";
            string EndPoint = rentri.EndPointRoot + "vidimazione-formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/verifica/" + numero_fir;

            try
            {
                if (numero_fir != "")
                {
                    esito = rentri.Interroga(EndPoint, "GET", null);
                }
                else
                {
                    esito = "ERR|Numero FIR non specificato";
                }
            }
            catch (Exception ex)
            {
                esito = "ERR|" + EndPoint + Environment.NewLine + ex.Message;
            }

            return esito;
        }

        /// <summary>
        /// Starts validation of a new form on block "blocco" with a bodiless POST. It returns the
        /// transaction id, not the form number, which EsitoTransazione has to fetch afterwards.
        /// </summary>
        private string VidimazioneNuovoFIR(string blocco)
        {
            string esito = "";
            string EndPoint = rentri.EndPointRoot + "vidimazione-formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + blocco;

            Classi.Common.Funzioni.ScriviLog(EndPoint, "S");

            try
            {
                if (blocco != "")
                {
                    // POST with a null body; Interroga returns the response text, or an ERR text
                    // that the parsing step below cannot read as JSON.
                    esito = rentri.Interroga(EndPoint, "POST", null);

                    // An "ERR|" reply or a null reply makes DeserializeObject throw, so those
                    // cases end in the catch as "ERR|" followed by a newline and the message.
                    var rispostaJson = JsonConvert.DeserializeObject<Classi.Rentri.ModelliAPI.VidimazioneFIRResponse>(esito);
                    if (rispostaJson != null)
                    {
                        // leggo il Transazione_id
                        esito = rispostaJson.transazione_id;
                    }
                    else
                    {
                        esito = "ERR|Impossibile recuperare l'ID della transazione";
                    }

                }
                else
                {
                    esito = "ERR|Numero FIR non specificato";
                }
            }
            catch (Exception ex)
            {
                // The message follows a newline right after "ERR|", so the second '|' field that
                // other methods carry is absent here.
                esito = "ERR|" + Environment.NewLine + ex.Message;
            }

            return esito;
        }

        /// <summary>
        /// GET on ".../&lt;transazione_id&gt;/result". It returns the raw JSON that both GeneraFIR
        /// overloads parse as EsitoTransazioneResponse to read the new form number.
        /// </summary>
        private string EsitoTransazione(string transazione_id)
        {
            string esito = "";
            string EndPoint = rentri.EndPointRoot + "vidimazione-formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + transazione_id + "/result";

            Classi.Common.Funzioni.ScriviLog(EndPoint, "S");

            try
            {
                // An empty id is rejected locally and the server is not called.
                if (transazione_id != "")
                {
                    esito = rentri.Interroga(EndPoint, "GET", null);
                }
                else
                {
                    esito = "ERR|Numero FIR non specificato";
                }

            }
            catch (Exception ex)
            {
                esito = "ERR|" + EndPoint + Environment.NewLine + ex.Message;
            }
            return esito;
        }

        /// <summary>
        /// GET on ".../&lt;transazione_id&gt;/status", returning the raw text; this is the only
        /// transaction query here exposed as public.
        /// </summary>
        public string StatoTransazione(string transazione_id)
        {
            string esito = "";
            string EndPoint = rentri.EndPointRoot + "vidimazione-formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + transazione_id + "/status";
            try
            {
                if (transazione_id != "")
                {
                    esito = rentri.Interroga(EndPoint, "GET", null);
                }
                else
                {
                    esito = "ERR|Numero FIR non specificato";
                }
            }
            catch (Exception ex)
            {
                esito = "ERR|" + ex.Message;
            }
            return esito;
        }

        /// <summary>
        /// Scarica un FIR cartaceo ed associa il pdf ad un movimento in MI
        /// </summary>
        /// <param name="fir"></param>
        private string CopiaCartacea(Classi.Rentri.ModelliAPI.FirCartaceo fir)
        {
            string esito = "";
            // Targets the "formulari" path rather than "vidimazione-formulari" and ends with the
            // producer's site registration number. fir and fir.produttore must therefore be
            // non-null, because this line and the serialization run before the try block.
            string EndPoint = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/copia-cartacea/caricamento/" + fir.produttore.num_iscr_sito;
            // The whole FirCartaceo object becomes the JSON body; Newtonsoft writes the byte array
            // file_content as a base64 string.
            string data = JsonConvert.SerializeObject(fir, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.Default });

            try
            {
                esito = rentri.Interroga(EndPoint, "POST", data);
                // Only a null reply is turned into an error here; an ERR text from Interroga
                // passes through unchanged.
                if (esito == null)
                {
                    esito = "ERR|Impossibile recuperare l'ID della transazione";
                }
            }
            catch (Exception ex)
            {
                esito = "ERR|" + ex.Message;
            }
            return esito;
        }

        /// <summary>
        /// Deve essere eseguita subito dopo la New
        /// </summary>
        /// <param name="Ditta"></param>
        /// <param name="StringaConnessione"></param>
        /// <returns></returns>
        public string InizializzaDLL(string Ditta, string StringaConnessione)
        {
            // Result of rentri.InizializzaDLL, returned unchanged to the caller.
            string esito = "";

            // The company code and connection string go to the rentri client first; its result
            // does not stop the fields below from being stored.
            esito = rentri.InizializzaDLL(Ditta, StringaConnessione);

            // Stored even when initialization reported an error, so later database calls use these
            // values regardless of that outcome.
            I_Ditta = Ditta;
            I_StringaConnessione = StringaConnessione;

            return esito;
        }

        /// <summary>
        /// Recupera i dati del FIR (NON del PDF) in base al numero FIR ("IDFIR PROGRESSIVO")
        /// </summary>
        /// <param name="NumeroFIR"></param>
        /// <returns></returns>
        private Classi.Rentri.ModelliAPI.FirVidimato LeggiFIR(string NumeroFIR)
        {
            // Starts as an empty form object but is replaced by the first list entry or by null,
            // so callers must check for null.
            Classi.Rentri.ModelliAPI.FirVidimato fir = new Classi.Rentri.ModelliAPI.FirVidimato();
            List<Classi.Rentri.ModelliAPI.FirVidimato> ListaFIR = new List<Classi.Rentri.ModelliAPI.FirVidimato>();
            string[] PartiNumero;
            string IDFIR = "";
            int Progressivo = 0;

            Classi.Common.Funzioni.ScriviLog("LeggiFIR(" + NumeroFIR + ")", "S");



            // The number must hold a space. PartiNumero[1] throws when it is missing, and a non-numeric
            // progressive throws in ToInt32.
            PartiNumero = NumeroFIR.Split(' ');

            IDFIR = PartiNumero[0];
            Progressivo = Convert.ToInt32(PartiNumero[1]);

            // Requests the range from the progressive to itself, which is how a single validated
            // form is fetched by number.
            ListaFIR = ElencoFIRVidimatiList(PartiNumero[0], Progressivo, Progressivo);
            // An empty list, whether from no match or from any failure swallowed inside
            // ElencoFIRVidimatiList, makes the method return null.
            if (ListaFIR != null && ListaFIR.Count != 0)
            {
                fir = ListaFIR[0];
            }
            else
            {
                fir = null;
            }

            return fir;
        }


        /// <summary>
        /// Generazione Nuovo FIR (usato per FIR virtuali)
        /// Ritorna il numero generato nella forma "IDFIR Progressivo"
        /// </summary>
        /// <param name="IDFIR"></param>
        public string GeneraFIR(string IDFIR)
        {
            // Created up front so the null check after the try block can rely on it when nothing
            // replaced it.
            Classi.Rentri.ModelliAPI.EsitoTransazioneResponse esitoT = new Classi.Rentri.ModelliAPI.EsitoTransazioneResponse();
            string esito = "";
            string transazioneID = "";
            string numeroFIR = "";

            Classi.Common.Funzioni.ScriviLog("Inizio GeneraFIR(" + IDFIR + ")", "S");

            try
            {
                Classi.Common.Funzioni.ScriviLog("VidimazioneNuovoFIR(" + IDFIR + ")", "S");
                // Step one: POST validation on block IDFIR, which yields a transaction id or ERR
                // text.
                transazioneID = VidimazioneNuovoFIR(IDFIR);

                // The result is requested once, after a fixed one-second wait; there is no polling
                // of StatoTransazione and no retry.
                System.Threading.Thread.Sleep(1000);

                Classi.Common.Funzioni.ScriviLog("TransazioneID: " + transazioneID, "S");
                // Any text containing "ERR" anywhere counts as a failure, not only text starting
                // with it.
                if (!transazioneID.Contains("ERR"))
                {
                    Classi.Common.Funzioni.ScriviLog("EsitoTransazione(" + transazioneID + ")", "S");
                    esito = EsitoTransazione(transazioneID);

                    // A further half-second pause after the result has been read, before it is
                    // parsed.
                    System.Threading.Thread.Sleep(500);

                    Classi.Common.Funzioni.ScriviLog(esito, "S");
                    if (!esito.Contains("ERR"))
                    {
                        // The result JSON carries errore and an esito object; the new number is
                        // taken only when errore is false.
                        esitoT = JsonConvert.DeserializeObject<Classi.Rentri.ModelliAPI.EsitoTransazioneResponse>(esito);
                        if (esitoT != null && esitoT.errore == false)
                        {
                            numeroFIR = esitoT.esito.numero_fir;
                        }
                    }
                }
                else
                {
                    // Propagates the ERR text from VidimazioneNuovoFIR as the return value.
                    esito = transazioneID;
                }
            }
            catch (Exception ex)
            {
                // An exception, including a parse failure of the result JSON, leaves numeroFIR
                // empty, so no row is saved.
                esito = "ERR|" + ex.Message;
            }

            // A questo punto se il numero FIR<>"" ho un FIR creato
            // Scarico il FIR dal Portale Rentri e memorizzo il dato in tabella
            // veri sará necessario ripetere tutta la procedura dalla generazione del numero
            // perchè altrimenti cancellerei nodo seriale e blocco
            if (numeroFIR != "" && esitoT != null)
            {
                // The new form is stored as a RENTRIFIR_GENERATI row. Block code, progressive and
                // subject data come from the transaction result, and the three status flags start
                // at "N".
                SolteTra.RENTRIFIR_GENERATI fir = new SolteTra.RENTRIFIR_GENERATI();
                fir.DITTA = this.I_Ditta;
                fir.Seriale = esitoT.esito.numero_fir;
                fir.IDFIR = esitoT.esito.codice_blocco;
                fir.Progressivo = esitoT.esito.progressivo;
                // DataRichiesta is the moment of saving. GeneraFIRDaGeSpExec later orders by it to
                // find the latest form of a record and reads it back as the emission date.
                fir.DataRichiesta = DateTime.Now;
                // The three Trim calls need non-null subject fields in the result. A null here
                // throws out of GeneraFIR, because this block lies outside both try blocks.
                fir.DenominazioneSoggetto = esitoT.esito.denominazione_soggetto.Trim();
                fir.CodiceFiscaleSoggetto = esitoT.esito.codice_fiscale_soggetto.Trim();
                fir.cciaaNome = esitoT.esito.cciaa_nome.Trim();

                fir.Annullato = "N";
                fir.Assegnato = "N";
                fir.Stampato = "N";
                // Fixed marker value written on every row this class creates.
                fir.cpccchk = "mirentri";

                try
                {
                    // Salva returns a status text. When it contains no "ERR", the method returns
                    // the serial, which is the form number; otherwise it returns the save error.
                    esito = rentri.Connessione.Salva(fir);
                    if (esito.Contains("ERR") == false)
                    {
                        esito = fir.Seriale;
                    }
                }
                catch (Exception ex)
                {
                    Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                    esito = "ERR|" + ex.Message;
                }
            }

            // When no number was obtained and nothing threw, esito still holds the last response
            // text from EsitoTransazione, and that text is returned.
            Classi.Common.Funzioni.ScriviLog("Esito: " + esito, "S");
            return esito;
        }



        /// <summary>
        /// Generazione Nuovo FIR (usato per FIR virtuali)
        /// Ritorna il numero generato nella forma "IDFIR Progressivo"
        /// </summary>
        /// <param name="IDFIR"></param>
        public string GeneraFIR(string IDFIR, string Anno, string Numero, string Parametro, string Origine, bool Genera = true)
        {
            // Same creation flow as the one-argument overload, but the saved row is read back from
            // the validated-form list and can be linked to a call, intervention or movement.
            Classi.Rentri.ModelliAPI.EsitoTransazioneResponse esitoT = new Classi.Rentri.ModelliAPI.EsitoTransazioneResponse();
            string esito = "";
            string numeroFIR = "";


            // With Genera false, no remote creation happens and Origine is taken as an existing
            // form number. GeneraFIRDaGeSpExec uses this mode to register a number that has no row
            // yet, passing the number in Origine and empty strings elsewhere.
            if (Genera == true)
            {
                string transazioneID = "";
                try
                {
                    // Same two-step flow as the other overload: POST validation, one-second wait,
                    // one GET of the result, then a half-second wait.
                    transazioneID = VidimazioneNuovoFIR(IDFIR);

                    System.Threading.Thread.Sleep(1000);

                    if (!transazioneID.Contains("ERR"))
                    {
                        esito = EsitoTransazione(transazioneID);

                        System.Threading.Thread.Sleep(500);

                        if (!esito.Contains("ERR"))
                        {
                            esitoT = JsonConvert.DeserializeObject<Classi.Rentri.ModelliAPI.EsitoTransazioneResponse>(esito);
                            if (esitoT != null && esitoT.errore == false)
                            {
                                numeroFIR = esitoT.esito.numero_fir;
                            }
                        }
                    }
                    else
                    {
                        esito = transazioneID;
                    }
                }
                catch (Exception ex)
                {
                    esito = "ERR|" + ex.Message;
                }
            }
            else
            {
                // In this mode Origine carries the form number, for example "ABC 12"; the ERR test
                // below also filters an error text passed here.
                numeroFIR = Origine;
            }

            Classi.Common.Funzioni.ScriviLog(numeroFIR, "S");
            // A questo punto se il numero ho un FIR
            // Scarico il FIR dal Portale Rentri e memorizzo il dato in tabella
            // veri sarà necessario ripetere tutta la procedura dalla generazione del numero
            // perchè altrimenti cancellerei nodo seriale e blocco
            if (numeroFIR != "" && numeroFIR.Contains("ERR") == false)
            {
                // Unlike the one-argument overload, the saved data come from LeggiFIR, so any
                // number known to the validated-form list can be registered, whether or not it was
                // created in this call.
                SolteTra.RENTRIFIR_GENERATI firSave = new SolteTra.RENTRIFIR_GENERATI();

                // LeggiFIR throws when the number has no space or its second part is not numeric.
                // That exception is not caught in this method and reaches the caller.
                Classi.Rentri.ModelliAPI.FirVidimato firVid = LeggiFIR(numeroFIR);

                Classi.Common.Funzioni.ScriviLog("firVid valido", "S");
                if (firVid != null)
                {
                    firSave.DITTA = this.I_Ditta;
                    firSave.Seriale = firVid.numero_fir;
                    firSave.IDFIR = firVid.codice_blocco;
                    firSave.Progressivo = firVid.progressivo;
                    firSave.DataRichiesta = DateTime.Now;
                    firSave.DenominazioneSoggetto = firVid.denominazione_soggetto.Trim();
                    firSave.CodiceFiscaleSoggetto = firVid.codice_fiscale_soggetto.Trim();
                    firSave.cciaaNome = firVid.cciaa_nome.Trim();

                    // The link to the source record is written only when both Anno and Numero are
                    // non-empty. Origine picks the column set: "C" for call columns, "I" for
                    // intervention columns, "M" for movement columns.
                    if (Numero != "" && Anno != "")
                    {
                        switch (Origine)
                        {
                            case "C":
                                // These conversions sit outside any try block, so a non-numeric
                                // Anno, Numero or Parametro throws FormatException to the caller.
                                // For example, Parametro "3" gives Riga 3.
                                firSave.AnnoChiamata = Convert.ToInt32(Anno);
                                firSave.NumeroChiamata = Convert.ToInt32(Numero);
                                firSave.Riga = Convert.ToInt32(Parametro);
                                break;
                            case "I":
                                firSave.AnnoIntervento = Convert.ToInt32(Anno);
                                firSave.NumeroIntervento = Convert.ToInt32(Numero);
                                firSave.Riga = Convert.ToInt32(Parametro);
                                break;
                            case "M":
                                // For movements, Parametro is the series rather than a row number,
                                // matching the RIF_MOVIM key used in GeneraFIRDaGeSpExec.
                                firSave.AnnoMovimento = Convert.ToInt32(Anno);
                                firSave.NumeroMovimento = Convert.ToInt32(Numero);
                                firSave.SerieMovimento = Convert.ToInt32(Parametro);
                                break;
                        }
                    }
                    // New rows start not cancelled, not assigned and not printed;
                    // GeneraFIRDaGeSpExec later sets Assegnato through its UPDATE.
                    firSave.Annullato = "N";
                    firSave.Assegnato = "N";
                    firSave.Stampato = "N";
                    firSave.cpccchk = "mirentri";

                    try
                    {
                        // On success the serial is returned; otherwise the Salva status or the
                        // exception text.
                        esito = rentri.Connessione.Salva(firSave);
                        if (esito.Contains("ERR") == false)
                        {
                            esito = firSave.Seriale;
                        }
                    }
                    catch (Exception ex)
                    {
                        esito = "ERR|" + ex.Message;
                    }

                }
            }

            // When LeggiFIR returns null, esito keeps its earlier value: empty in the Genera-false
            // mode, or the last transaction result text otherwise.
            return esito;
        }


        /// <summary>
        /// Genera uno o più FIR legati alle condizioni stabilite dai parametri
        /// </summary>
        /// <param name="IDFIR"></param>
        /// <param name="Anno"></param>
        /// <param name="Numero"></param>
        /// <param name="Parametro"></param>
        /// <param name="Origine"></param>
        /// <param name="NumeroFIR"></param>
        public string GeneraFIRDaGESP(string IDFIR, string Anno, string Numero, string Parametro, string Origine, string NumeroFIR)
        {
            // Batch mode runs only when IDFIR, Parametro and Origine are set and Anno, Numero and
            // NumeroFIR are all empty; Parametro then holds how many forms to create. Every other
            // combination makes a single GeneraFIRDaGeSpExec call.
            string Esito = "";

            // caso FIR precompilato generico
            if (IDFIR != "" && Anno == "" && Numero == "" && Parametro != "" && Origine != "" && NumeroFIR == "")
            {
                // se Parametro contiene il numero di FIR da richiedere
                // richiedo N FIR cartacei a partire dal avviso di scarico
                int Quanti = 0;

                // In Parametro passo la richiesta di N fir
                string CartellaBase = rentri.DittaRifi.RENTRI_PATH_PDF;

                try
                {
                    Classi.Common.Funzioni.ScriviLog("Vidimazione di  n°" + Parametro + " FIR", "S");
                    List<string> ListaFIR = new List<string>();
                    // A non-numeric Parametro throws here; the outer catch returns "ER|" plus the
                    // message, a two-letter prefix unlike the "ERR|" used elsewhere.
                    Quanti = Convert.ToInt32(Parametro);

                    // Zero or a negative count skips the loop and returns an empty Esito.
                    for (short ic = 0; ic < Quanti; ic++)
                    {
                        Classi.Common.Funzioni.ScriviLog("Elaborazione " + (ic + 1).ToString() + " di " + Quanti.ToString(), "S");
                        // Anno, Numero, Parametro and NumeroFIR are passed empty on purpose, so
                        // each call sees no source record and no given number and so creates a new
                        // form.
                        string tempEsito = GeneraFIRDaGeSpExec(IDFIR, "", "", "", Origine, "");
                        Classi.Common.Funzioni.ScriviLog(tempEsito, "S");

                        // The third '|' field of the result is taken as the form number. A result
                        // with fewer than three fields makes Parti[2] throw, the inner catch logs
                        // it and the loop goes on to the next form.
                        string[] Parti = tempEsito.Split('|');
                        try
                        {
                            if (Parti[2].Trim() != "")
                            {
                                // The expected PDF path is the folder plus the number with spaces
                                // turned into underscores plus ".pdf"; for example, "ABC 12"
                                // becomes folder + "ABC_12.pdf".
                                ListaFIR.Add(CartellaBase + Parti[2].Replace(" ", "_") + ".pdf");

                                // Temporary name "tmp_" plus year, month, day, hour, minute and
                                // second with no separators, to one-second resolution and without
                                // extension.
                                string nome = "tmp_" + DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00") +
                                            DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00");

                                // The merge runs inside the loop over every file collected so far,
                                // so after three successful forms three merged files exist, the
                                // last holding all three. Esito reflects only the last merge.
                                Esito = MergePDF(ListaFIR, CartellaBase + nome + ".pdf");

                                // An empty result from MergePDF counts as success and yields
                                // "OK|Generazione completata|" plus the temporary name without
                                // ".pdf".
                                if (Esito == "")
                                {
                                    Esito = "OK|Generazione completata|" + nome;
                                }
                                else
                                {
                                    // A non-empty result from the merge tool is treated as its
                                    // error message and is reported with the "ER|" prefix.
                                    Esito = "ER|Errore generazione PDF|" + Esito;
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                        }

                        // The one-second pause between forms also keeps successive timestamp names
                        // distinct, since they have one-second resolution.
                        System.Threading.Thread.Sleep(1000);
                    }

                }
                catch (Exception ex)
                {
                    Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                    // Only failures outside the inner try reach here, such as the count
                    // conversion; per-form failures are logged and skipped.
                    Esito = "ER|" + ex.Message;
                }
            }
            else
            {
                // Single-form path: all six values are passed through unchanged.
                Esito = GeneraFIRDaGeSpExec(IDFIR, Anno, Numero, Parametro, Origine, NumeroFIR);
            }

            return Esito;
        }


        /// <summary>
        /// Imposta i parametri posizionali del comando corrente
        /// </summary>
        /// <param name="valori"></param>
        private void ImpostaParametri(params object[] valori)
        {
            // ODBC binds "?" markers by position, so the values must be given in the order the
            // markers appear in CommandText, and the name "?" plays no part. Clearing first drops
            // the parameters of the previous statement on the shared command.
            cm.Parameters.Clear();
            foreach (object valore in valori)
            {
                // A null value is sent as SQL NULL through DBNull.Value. Strings are sent as
                // strings, so numeric columns such as ANNO receive text like "12" and rely on the
                // driver or server to convert it.
                cm.Parameters.AddWithValue("?", valore ?? DBNull.Value);
            }
        }


        /// <summary>
        /// Genera uno o più FIR legati alle condizioni stabilite dai parametri
        /// </summary>
        /// <param name="IDFIR"></param>
        /// <param name="Anno"></param>
        /// <param name="Numero"></param>
        /// <param name="Parametro"></param>
        /// <param name="Origine"></param>
        /// <param name="NumeroFIR"></param>
        private string GeneraFIRDaGeSpExec(string IDFIR, string Anno, string Numero, string Parametro, string Origine, string NumeroFIR)
        {
            // On the "OK"-type paths it holds the result of GeneraPDF; in between it holds a stage
            // label that the catch uses to say where a failure happened.
            string Esito = "";

            // Settings are reloaded from rentri on every call, overwriting what InizializzaDLL
            // stored, and they stay in the fields after the method returns.
            I_StringaConnessione = rentri.StringaConnessioneSQL;
            I_Ditta = rentri.Ditta.CODDIT;
            I_PathPDF = rentri.DittaRifi.RENTRI_PATH_PDF;

            Classi.Common.Funzioni.ScriviLog(">>>> GeneraFIRDaGeSpExec(" + IDFIR + ", " + Anno + ", " + Numero + ", " + Parametro + ", " + Origine + ", " + NumeroFIR + ")", "S");
            // With an empty connection string nothing else runs and the result is "ERR|Stringa di
            // connessione non impostata|".
            if (I_StringaConnessione != "")
            {
                // Fresh ODBC objects for each call; the finally block at the end disposes the
                // command and adapter and closes this connection.
                cn = new OdbcConnection(I_StringaConnessione);
                cm = new OdbcCommand();
                da = new OdbcDataAdapter();
                // dt receives the detail row of the source (service line, intervention or
                // movement) and dtChiMov receives the call header, only for calls.
                DataTable dt = new DataTable();
                DataTable dtChiMov = new DataTable();
                DataTable dtFir = new DataTable();

                DataRow dr;
                DataRow drChiMov;

                // true means a new form must be created through GeneraFIR; it becomes false when
                // an active form already exists for the source record or a usable number was
                // passed in.
                bool Crea = true;

                // Built only after the form number is known and is serialized to the Fir_ JSON
                // file before the PDF tool runs.
                Classi.Rentri.ModelliAPI.ModuloFIR ModFIR;

                string FileJsonFir = "";
                string FileJsonMod = "";

                try
                {
                    // Set to false only when the caller's number differs from the record's active
                    // form; the method then returns the ERR text prepared in Esito.
                    bool SegueLettura = true;

                    dr = dt.NewRow();
                    drChiMov = dtChiMov.NewRow();

                    // Opened once and closed in finally; every query and reader below runs on this
                    // one connection through the shared command.
                    cn.Open();

                    cm.Connection = cn;


                    // ********************
                    //
                    // Opzioni di richiesta FIR
                    //
                    // Se richiesto o PRECOMPILATO, o FIR VUOTO
                    // eseguo una query su Chiamate o Interventi o Movimenti
                    //
                    // Esempi:
                    // IDFIR+PROGRESSIVO, origine|anche se solo IDFIR
                    // IDFIR, origine
                    // IDFIR, origine


                    if (Origine != "")
                    {
                        string sqlMov = "";

                        // --------
                        // Se devo precompilare un FIR o devo sapere se è stata già creata una richiesta
                        // sulla base della chiamata o dell'intervento o del movimento eseguo una query
                        // per ottenere informazioni legate a codice rifiuto,
                        // destino e destinatario
                        if (Origine == "C" || Origine == "I" || Origine == "M")
                        {
                            // Esito holds a progress label throughout the method. On an exception
                            // the catch returns "ERR|<label>|<message>", so the label shows which
                            // stage failed.
                            Esito = "Recupero dati da Chiamata/Intervento/Movimento per compilare il FIR";
                            Classi.Common.Funzioni.ScriviLog(Esito, "S");
                            switch (Origine)
                            {
                                // Call: first reads the call header from CHIAMATE<company> by year
                                // and number into drChiMov.
                                case "C":  // Chiamata di assistenza
                                    cm.CommandText = "SELECT * FROM CHIAMATE" + I_Ditta + " WHERE ANNO=? AND NPROGR=?";
                                    ImpostaParametri(Anno, Numero);
                                    da.SelectCommand = cm;
                                    da.Fill(dtChiMov);
                                    // Rows[0] throws when no call matches, which aborts to the
                                    // catch with the current label.
                                    drChiMov = dtChiMov.Rows[0];


                                    // The detail row for a call is the service line in
                                    // SERV_AGG_CHIA<company>, keyed by year, number and row, with
                                    // Parametro as the row.
                                    sqlMov = "SELECT * FROM SERV_AGG_CHIA" + I_Ditta + " WHERE ANNO=? AND NPROGR=? AND CPROWNUM=?";
                                    break;

                                case "I":
                                    // Intervention: the detail row is keyed by year, NPREV and
                                    // row.
                                    sqlMov = "SELECT * FROM INTERVENTI" + I_Ditta + " WHERE ANNO=? AND NPREV=? AND CPROWNUM=?";
                                    break;

                                case "M":
                                    // Movement: keyed by year, number and series, so here
                                    // Parametro is the series, not a row.
                                    sqlMov = "SELECT * FROM RIF_MOVIM" + I_Ditta + " WHERE RIF_ANNO=? AND RIFNUMMOV=? AND RIFSERIE=?";
                                    break;

                            }

                            if (sqlMov != "")
                            {
                                cm.CommandText = sqlMov;
                                // All three detail queries take (Anno, Numero, Parametro) in this
                                // order, matching their marker order.
                                ImpostaParametri(Anno, Numero, Parametro);
                                da.SelectCommand = cm;
                                da.Fill(dt);

                                // No matching detail row makes Rows[0] throw and ends the method
                                // in the catch.
                                dr = dt.Rows[0];
                            }
                        }



                        // --------
                        // Controllo per caso in cui debba ottenere un FIR da una richiesta
                        // già avvenuta ma da recuto
                        string SerialeAttivo = "";

                        sqlMov = "";
                        Esito = "Controllo se nei FIR generati l'ultimo che trovo corrispondente a Anno/Num/Riga è annullato oppure no";
                        // sulla base della chiamata o dell'intervento o del movimento eseguo una query
                        // per vedere se esistono già richieste salvate su RENTRIFIR_GENERATI
                        switch (Origine)
                        {
                            case "C":
                                // TOP(1) with ORDER BY DataRichiesta DESC picks the most recently
                                // requested form for the same call, row and year.
                                sqlMov = " SELECT TOP(1) Annullato, Seriale FROM RENTRIFIR_GENERATI" + I_Ditta + " WHERE AnnoChiamata=? AND NumeroChiamata=? AND Riga=? ORDER BY DataRichiesta DESC ";
                                break;
                            case "I":
                                sqlMov = " SELECT TOP(1) Annullato, Seriale FROM RENTRIFIR_GENERATI" + I_Ditta + " WHERE AnnoIntervento=? AND NumeroIntervento=? AND Riga=? ORDER BY DataRichiesta DESC ";
                                break;
                            case "M":
                                sqlMov = " SELECT TOP(1) Annullato, Seriale FROM RENTRIFIR_GENERATI" + I_Ditta + " WHERE AnnoMovimento=? AND NumeroMovimento=? AND SerieMovimento=? ORDER BY DataRichiesta DESC ";
                                break;
                        }

                        if (sqlMov != "")
                        {
                            Esito = "Recupero numero FIR da database";
                            Classi.Common.Funzioni.ScriviLog(Esito, "S");
                            cm.CommandText = sqlMov;
                            ImpostaParametri(Anno, Numero, Parametro);
                            // The reader is closed by the using block before any later statement
                            // reuses the command on the same connection.
                            using (OdbcDataReader ir = cm.ExecuteReader())
                            {
                                if (ir != null && ir.HasRows == true)
                                {
                                    // Only the first row is read, which is the latest form.
                                    ir.Read();
                                    // Only a latest form that is not cancelled counts: it disables
                                    // creation and becomes SerialeAttivo. When the latest is
                                    // cancelled, older forms are not examined and a new one will
                                    // be created.
                                    if (ir["Annullato"].ToString() == "N")
                                    {
                                        Crea = false;
                                        SerialeAttivo = ir["Seriale"].ToString().Trim();
                                    }
                                }
                            }
                        }

                        // Se si richiede la produzione di un FIR tenuto conto dell'esistenza o meno
                        // della precedente richiesta (e del livello di annullamento)
                        if (NumeroFIR != "")
                        {
                            // Given number versus active form: an equal number or no active form
                            // means the given number is used; a different active form stops the
                            // method with an error. Without a given number an active form is
                            // reused, otherwise a new one is created.
                            if (NumeroFIR != SerialeAttivo)
                            {
                                if (SerialeAttivo == "")
                                {
                                    Crea = false;
                                }
                                else
                                {
                                    // The trailing '|' keeps the same three-field layout as the
                                    // other ERR results, with an empty third field.
                                    Esito = "ERR|Impossibile recuperare le informazioni del FIR " + NumeroFIR + "|";
                                    SegueLettura = false;
                                }
                            }
                            else
                            {
                                Crea = false;
                            }
                        }
                        else
                        {
                            // Reuses the active form, so repeated requests for the same record
                            // return the same number instead of creating new ones.
                            if (SerialeAttivo != "")
                            {
                                Crea = false;
                                NumeroFIR = SerialeAttivo;
                            }
                        }
                    }
                    else
                    {
                        // Without an Origine, a given number is used as is and no number means a
                        // new form.
                        if (NumeroFIR != "")
                        {
                            Crea = false;
                        }
                    }

                    // Every path except the conflicting-number case continues here, including
                    // those where Esito already holds a label.
                    if (SegueLettura == true)
                    {
                        string Dataemi = "";
                        Esito = "FIR non trovato associato a Chiamata/Intervento/Movimento OPPURE richiesto FIR vuoto";
                        Classi.Common.Funzioni.ScriviLog(Esito, "S");


                        // A new number comes from the one-argument GeneraFIR, so the created row
                        // is not linked to the source record until the UPDATE statements further
                        // down.
                        if (Crea)
                        {
                            // DateTime.Now.ToString() follows the current culture, so cutting it
                            // at 10 characters gives just the date only where the short date
                            // pattern is exactly 10 characters long.
                            Dataemi = DateTime.Now.ToString().Trim().Substring(0, 10);
                            // GeneraFIR returns the serial on success or an ERR text; the "ERR|"
                            // test below decides whether to carry on.
                            NumeroFIR = GeneraFIR(IDFIR).Trim();
                        }
                        else
                        {
                            // se FIR già creato mi recupero la data di emissione iniziale
                            // per non modificare quella specificata poi su MI
                            if (Origine == "M")
                            {
                                try
                                {
                                    // For movements the date is the movement's FORM_DATAMOV as
                                    // plain text; a missing column leaves it empty.
                                    Dataemi = dr["FORM_DATAMOV"].ToString();
                                }
                                catch
                                {
                                    Dataemi = "";
                                }
                            }
                            else
                            {
                                // Other sources read the date the form's row was requested; a
                                // number with no row is handled in the else branch below.
                                cm.CommandText = " SELECT DataRichiesta FROM RENTRIFIR_GENERATI" + I_Ditta + " WHERE Seriale=?";
                                ImpostaParametri(NumeroFIR);
                                using (OdbcDataReader ii = cm.ExecuteReader())
                                {
                                    // Read() is evaluated first, so HasRows only confirms a row
                                    // that was already read.
                                    if (ii.Read() && ii.HasRows)
                                    {
                                        if (ii["DataRichiesta"] != null)
                                        {
                                            // DataRichiesta as text in the current culture, cut to
                                            // 10 characters.
                                            Dataemi = ii["DataRichiesta"].ToString().Trim().Substring(0, 10);
                                        }
                                    }
                                    else
                                    {
                                        // A number with no row is registered now through GeneraFIR
                                        // with Genera false, which reads it from the
                                        // validated-form list and inserts a row; the emission date
                                        // is today.
                                        Dataemi = DateTime.Now.ToString().Trim().Substring(0, 10);
                                        // Its return value is ignored, so a failed registration
                                        // does not stop processing and the UPDATE statements below
                                        // then match no row.
                                        GeneraFIR("", "", "", "", NumeroFIR, false);
                                    }
                                }
                            }
                        }

                        Classi.Common.Funzioni.ScriviLog("Numero FIR da elaborare: " + NumeroFIR, "S");

                        // Only text containing "ERR|" with the bar counts as failure here, and it
                        // is returned as the result.
                        if (NumeroFIR.Contains("ERR|") == false)
                        {
                            // The number is split on spaces: the first part is the block code and
                            // the second the progressive, which the PDF stage parses further down.
                            string[] PartiNumeroFIR = NumeroFIR.Split(' ');
                            // Copy options passed to the PDF tool. Calls read them from two header
                            // columns, the default branch from field 16 of Origine, and the other
                            // paths keep this default.
                            string DaEvadere = "SS";
                            if (PartiNumeroFIR[0] != "")
                            {
                                ModFIR = new Classi.Rentri.ModelliAPI.ModuloFIR();

                                // The full number, for example "ABC 12", becomes the form's
                                // numero_fir before any data are filled in.
                                ModFIR.dati_partenza.numero_fir = NumeroFIR;
                                ModFIR.DataEmissione = Dataemi;
                                // Origine sta per Chiamata o Intervento o Movimento
                                // oppure contiene i parametri del FIR da precompilare
                                if (Origine != "")
                                {
                                    string DenominazioneProd = "";
                                    string IndirizzoProd = "";
                                    string CFProd = "";

                                    string DenominazioneDest = "";
                                    string IndirizzoDest = "";
                                    string CFDest = "";

                                    string IscrDest = "";
                                    string AutDest = "";
                                    string TipoDest = "";
                                    string DestAttiv = "";

                                    string Ispra = "";
                                    string customData = "";
                                    string StFis = "";

                                    string PresNomeProprio = "";
                                    string TargaAuto = "";
                                    string TargaRimorch = "";
                                    string DataTrasporto = "";
                                    string OraTrasporto = "";
                                    DateTime InizioTrasporto = DateTime.MinValue;


                                    Esito = "Inizio caricamento struttura dati";
                                    DataRow drChiInte;
                                    switch (Origine)
                                    {
                                        // FIR basato su dati Chiamata/Intervento
                                        case "I":
                                        case "C":
                                        {
                                            // ---

                                            if (Origine == "C")
                                            {
                                                // For calls, drChiInte is the header row drChiMov,
                                                // so producer, destination and intermediary columns
                                                // come from the call header. For interventions it is
                                                // the intervention row dr; the new row from NewRow
                                                // is replaced at once in both cases.
                                                drChiInte = dtChiMov.NewRow();
                                                drChiInte = drChiMov;

                                                // Imposto le copie del FIR
                                                try
                                                {
                                                    // Concatenation of the two copy-option columns; a
                                                    // missing column throws, and the catch falls back to
                                                    // "SS".
                                                    DaEvadere = drChiInte["RENTRI_PDF_PAG3"].ToString().Trim() + drChiInte["RENTRI_PDF_COPIE"].ToString().Trim();
                                                }
                                                catch (Exception)
                                                {
                                                    DaEvadere = "SS";
                                                }
                                            }
                                            else
                                            {
                                                drChiInte = dt.NewRow();
                                                drChiInte = dr;
                                            }

                                            // Gestione cliente produttore 
                                            if (drChiInte["SOGGPRO"].ToString().Trim() == "" || drChiInte["SOGGPRO"].ToString().Trim() == "0")
                                            {
                                                // Da nome soggetto
                                                Esito = "Produttore del rifiuto (cliente)";
                                                // With no producer subject (empty or "0") the
                                                // customer is the producer. The site address in the
                                                // UBI columns is preferred and the customer address
                                                // is the fallback, both in the form "street,
                                                // postcode city province".
                                                if (drChiInte["UBIVIA"] != null && drChiInte["UBIVIA"].ToString().Trim() != "")
                                                {
                                                    IndirizzoProd = drChiInte["UBIVIA"].ToString().Trim() + ", " + drChiInte["UBICAP"].ToString().Trim() + " " + drChiInte["UBICITTA"].ToString().Trim() + " " + drChiInte["UBIPROV"].ToString().Trim();
                                                }
                                                else
                                                {
                                                    IndirizzoProd = drChiInte["INDICLI"].ToString().Trim() + ", " + drChiInte["CAPCLI"].ToString().Trim() + " " + drChiInte["CITTACLI"].ToString().Trim() + " " + drChiInte["PROVCLI"].ToString().Trim();
                                                }
                                                DenominazioneProd = drChiInte["RAGSOCLI"].ToString().Trim();
                                                CFProd = drChiInte["CFISCLI"].ToString().Trim();
                                            }
                                            else
                                            {
                                                // Da soggetto terzo
                                                Esito = "Produttore del rifiuto (soggetto)";

                                                DataTable dtProd = new DataTable();
                                                // The producer subject is read from RIF_SOGGETTI
                                                // with type "P"; COALESCE turns NULL columns into
                                                // empty text so the string building below does not
                                                // see DBNull.
                                                cm.CommandText = "SELECT COALESCE(RIFTIPOSOGG, '') AS RIFTIPOSOGG, COALESCE(RIFSOGGETTO, 0) AS RIFSOGGETTO, RIFORICOD, COALESCE(RIFDENOMI, '') AS RIFDENOMI, COALESCE(RIFSOGGINDI, '') AS RIFSOGGINDI, COALESCE(RIFSOGGCAP, '') AS RIFSOGGCAP, COALESCE(RIFSOGGCITTA, '') AS RIFSOGGCITTA, COALESCE(RIFSOGGPROV, '') AS RIFSOGGPROV,COALESCE(RIFSOGGCODFIS, '') AS RIFSOGGCODFIS, COALESCE(RIFSOGGPIVA, '') AS RIFSOGGPIVA, COALESCE(RIFINUNALBO,'') AS RIFINUNALBO  FROM RIF_SOGGETTI" + I_Ditta + " WHERE RIFTIPOSOGG='P' AND RIFSOGGETTO=?";
                                                ImpostaParametri(drChiInte["SOGGPRO"].ToString().Trim());
                                                da.SelectCommand = cm;
                                                da.Fill(dtProd);
                                                if (dtProd != null && dtProd.Rows.Count > 0)
                                                {
                                                    DataRow drProdRifi = dtProd.Rows[0];
                                                    // RIFORICOD "0" selects the subject's own address;
                                                    // any other value uses the site or customer address
                                                    // of the call or intervention, as in the customer
                                                    // case.
                                                    if (drProdRifi["RIFORICOD"] != null && drProdRifi["RIFORICOD"].ToString().Trim() == "0")
                                                    {
                                                        IndirizzoProd = drProdRifi["RIFSOGGINDI"].ToString().Trim() + ", " + drProdRifi["RIFSOGGCAP"].ToString().Trim() + " " + drProdRifi["RIFSOGGCITTA"].ToString().Trim() + " " + drProdRifi["RIFSOGGPROV"].ToString().Trim();
                                                    }
                                                    else
                                                    {
                                                        // Failures building the site address are only logged
                                                        // and leave IndirizzoProd empty.
                                                        try
                                                        {
                                                            if (drChiInte["UBIVIA"] != null && drChiInte["UBIVIA"].ToString().Trim() != "")
                                                            {
                                                                IndirizzoProd = drChiInte["UBIVIA"].ToString().Trim() + ", " + drChiInte["UBICAP"].ToString().Trim() + " " + drChiInte["UBICITTA"].ToString().Trim() + " " + drChiInte["UBIPROV"].ToString().Trim();
                                                            }
                                                            else
                                                            {
                                                                IndirizzoProd = drChiInte["INDICLI"].ToString().Trim() + ", " + drChiInte["CAPCLI"].ToString().Trim() + " " + drChiInte["CITTACLI"].ToString().Trim() + " " + drChiInte["PROVCLI"].ToString().Trim();
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                                        }
                                                    }

                                                    // Name and tax code always come from the subject,
                                                    // whichever address was chosen; when the subject is
                                                    // missing all three stay empty.
                                                    DenominazioneProd = drProdRifi["RIFDENOMI"].ToString().Trim();
                                                    CFProd = drProdRifi["RIFSOGGCODFIS"].ToString().Trim();
                                                }
                                            }

                                            // Written even when empty, so a form without producer
                                            // data still carries empty producer fields.
                                            ModFIR.dati_partenza.produttore.denominazione = DenominazioneProd;
                                            ModFIR.dati_partenza.produttore.luogo_produzione.indirizzo = IndirizzoProd;
                                            ModFIR.dati_partenza.produttore.codice_fiscale = CFProd;

                                            // Destinatario del rifiuto
                                            Esito = "Destinatario del rifiuto (dati anagrafici)";

                                            // Cleared because the same locals are reused for
                                            // destination and carrier within one call.
                                            DenominazioneDest = "";
                                            IndirizzoDest = "";
                                            CFDest = "";
                                            IscrDest = "";
                                            // Authorization type code from the plant row, used
                                            // only to look up the type description.
                                            string destAuth = "";
                                            // With no RIF_DEST the destination fields stay empty,
                                            // and the disposal and recovery lookup below is
                                            // skipped as well.
                                            if (drChiInte["RIF_DEST"] != null && drChiInte["RIF_DEST"].ToString().Trim() != "")
                                            {
                                                DataTable dtDest = new DataTable();
                                                DataTable dtImpi = new DataTable();
                                                // Destination registry joined with the ISTAT town
                                                // and province tables to get the town name and
                                                // province abbreviation; no match leaves the
                                                // destination fields empty.
                                                cm.CommandText = "SELECT RIFDESDEST, RIFCFSOG, COALESCE(RIFINUNALBO,'') AS RIFINUNALBO, RIFIDATALBO, RIFVIA, RIVCIVICO, RIFCAP, DENOMI, SIGLA  FROM RIF_DESTI" + I_Ditta + "  LEFT OUTER JOIN COMUNI_ISTAT ON COMUNI_ISTAT.COMUNE = RIF_DESTI" + I_Ditta + ".RIFISTAT_COM LEFT OUTER JOIN PROV_ISTAT ON PROV_ISTAT.CODICE = RIF_DESTI" + I_Ditta + ".RIFISTAT_PR  WHERE RIFDEST=?";
                                                ImpostaParametri(drChiInte["RIF_DEST"].ToString().Trim());
                                                da.SelectCommand = cm;
                                                da.Fill(dtDest);
                                                if (dtDest != null && dtDest.Rows.Count > 0)
                                                {
                                                    DataRow drDest = dtDest.Rows[0];
                                                    try
                                                    {
                                                        DenominazioneDest = drDest["RIFDESDEST"].ToString().Trim();
                                                        CFDest = drDest["RIFCFSOG"].ToString().Trim();
                                                        // Address in the form "street, number - postcode
                                                        // town province".
                                                        IndirizzoDest = drDest["RIFVIA"].ToString().Trim() + ", " + drDest["RIVCIVICO"].ToString().Trim() + " - " + drDest["RIFCAP"].ToString().Trim() + " " + drDest["DENOMI"].ToString().Trim() + " " + drDest["SIGLA"].ToString().Trim();
                                                        IscrDest = drDest["RIFINUNALBO"].ToString().Trim();
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                                    }
                                                }

                                                // A plant row (RIF_UBI) replaces the address with
                                                // the plant's address and clears the registration
                                                // number read from the destination.
                                                if (drChiInte["RIF_UBI"] != null && drChiInte["RIF_UBI"].ToString().Trim() != "" && drChiInte["RIF_UBI"] != null & drChiInte["RIF_UBI"].ToString().Trim() != "")
                                                {
                                                    IscrDest = "";

                                                    cm.CommandText = "SELECT RDI_INDIR, RDI_CAP, COALESCE(RDI_AUT_NR, '') AS RDI_AUT_NR, COALESCE(RDIAUTO,'') AS RDIAUTO   FROM RIF_DESTIN_IMP" + I_Ditta + " WHERE RDI_CODDEST=? AND CPROWNUM=?";
                                                    ImpostaParametri(drChiInte["RIF_DEST"].ToString().Trim(), drChiInte["RIF_UBI"].ToString().Trim());
                                                    da.SelectCommand = cm;
                                                    da.Fill(dtImpi);
                                                    if (dtImpi != null && dtImpi.Rows.Count > 0)
                                                    {
                                                        DataRow drImpi = dtImpi.Rows[0];
                                                        // The plant provides its own address text,
                                                        // authorization number and authorization type code.
                                                        destAuth = drImpi["RDIAUTO"].ToString().Trim();
                                                        IndirizzoDest = drImpi["RDI_INDIR"].ToString().Trim();
                                                        AutDest = drImpi["RDI_AUT_NR"].ToString().Trim();



                                                        // The type description is looked up only when an
                                                        // authorization number exists; otherwise TipoDest
                                                        // stays empty.
                                                        if (AutDest != "")
                                                        {
                                                            cm.CommandText = "SELECT COALESCE(RIFNOTA, '') AS RIFNOTA  FROM RIF_TIPODEST" + I_Ditta + " WHERE RIFTIPO=?";
                                                            ImpostaParametri(destAuth);
                                                            using (OdbcDataReader ie = cm.ExecuteReader())
                                                            {
                                                                if (ie.Read())
                                                                {
                                                                    TipoDest = ie["RIFNOTA"].ToString().Trim();
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                // Disposal or recovery is read from dr, which is the
                                                // service line for calls and the intervention row
                                                // for interventions. "S" looks up RIF_SMALTIMENTO by
                                                // RIF_SMAL and "R" looks up RIF_RECUPE by RIF_RECU;
                                                // these two tables carry no company suffix.
                                                if (dr["RIFDESTINA"] != null)
                                                {
                                                    DataTable dtSmro = new DataTable();
                                                    if (dr["RIFDESTINA"].ToString().Trim() == "S")
                                                    {
                                                        Esito = "Destinazione del rifiuto (smaltimento)";
                                                        // The query returns the same code it filters on, so
                                                        // DestAttiv becomes RIF_SMAL only when that code
                                                        // exists in the table.
                                                        cm.CommandText = "SELECT RIFSMAL FROM RIF_SMALTIMENTO  WHERE RIFSMAL=?";
                                                        ImpostaParametri(dr["RIF_SMAL"].ToString().Trim());
                                                        da.SelectCommand = cm;
                                                        da.Fill(dtSmro);
                                                        if (dtSmro != null && dtSmro.Rows.Count > 0)
                                                        {
                                                            DataRow drSmro = dtSmro.Rows[0];
                                                            DestAttiv = drSmro["RIFSMAL"].ToString().Trim();
                                                        }
                                                    }
                                                    if (dr["RIFDESTINA"].ToString().Trim() == "R")
                                                    {
                                                        Esito = "Destinazione del rifiuto (recupero)";
                                                        cm.CommandText = "SELECT RIFRECU  FROM RIF_RECUPE  WHERE RIFRECU=?";
                                                        ImpostaParametri(dr["RIF_RECU"].ToString().Trim());
                                                        da.SelectCommand = cm;
                                                        da.Fill(dtSmro);
                                                        if (dtSmro != null && dtSmro.Rows.Count > 0)
                                                        {
                                                            DataRow drRecu = dtSmro.Rows[0];
                                                            DestAttiv = drRecu["RIFRECU"].ToString().Trim();
                                                        }
                                                    }
                                                }
                                            }

                                            // Assigned whether or not a destination was found, so
                                            // missing data show up as empty fields.
                                            ModFIR.dati_partenza.destinatario.denominazione = DenominazioneDest;
                                            ModFIR.dati_partenza.destinatario.codice_fiscale = CFDest;
                                            ModFIR.dati_partenza.destinatario.indirizzo.indirizzo = IndirizzoDest;
                                            ModFIR.dati_partenza.destinatario.numero_iscrizione_albo = IscrDest;
                                            ModFIR.dati_partenza.destinatario.autorizzazione.numero = AutDest;
                                            ModFIR.dati_partenza.destinatario.autorizzazione.tipo = TipoDest;
                                            ModFIR.dati_partenza.destinatario.attivita = DestAttiv;

                                            // Trasportatore del rifiuto
                                            Esito = "Trasportatore del rifiuto (dati anagrafici)";

                                            // One carrier is always added for calls and
                                            // interventions, even when the lookup below finds
                                            // nothing.
                                            Classi.Rentri.ModelliAPI.ModuloFIR.Trasportatori RifiTRasp = new Classi.Rentri.ModelliAPI.ModuloFIR.Trasportatori();
                                            DenominazioneDest = "";
                                            CFDest = "";
                                            IscrDest = "";

                                            DataTable dtTras = new DataTable();
                                            // The carrier for calls and interventions is always
                                            // the company's configured carrier (RIF_TRASPABI), not
                                            // a column of the record.
                                            cm.CommandText = "SELECT COALESCE(RIFDENOMI,'') AS RIFDENOMI,COALESCE(RIFSOGGCODFIS,'') AS RIFSOGGCODFIS,COALESCE(RIFISCRALBO,'') AS RIFISCRALBO  FROM RIF_SOGGETTI" + I_Ditta + " WHERE RIFTIPOSOGG='T' AND RIFSOGGETTO=?";
                                            ImpostaParametri(rentri.DittaRifi.RIF_TRASPABI.Trim());
                                            da.SelectCommand = cm;
                                            da.Fill(dtTras);
                                            if (dtTras != null && dtTras.Rows.Count > 0)
                                            {
                                                DataRow drTran = dtTras.Rows[0];

                                                DenominazioneDest = drTran["RIFDENOMI"].ToString().Trim();
                                                CFDest = drTran["RIFSOGGCODFIS"].ToString().Trim();
                                                IscrDest = drTran["RIFISCRALBO"].ToString().Trim();
                                            }
                                            RifiTRasp.denominazione = DenominazioneDest;
                                            RifiTRasp.codice_fiscale = CFDest;
                                            RifiTRasp.numero_iscrizione_albo = IscrDest;
                                            // Fixed values for id, transport type and nation; only
                                            // name, tax code and registration come from the
                                            // database.
                                            RifiTRasp.trasportatore_id = 0;
                                            RifiTRasp.tipo_trasporto = "Terrestre";
                                            RifiTRasp.nazione_id = "IT";

                                            ModFIR.dati_partenza.trasportatori.Add(RifiTRasp);

                                            // Intermediario/commerciante
                                            Esito = "Intermediario/Commerciante";
                                            // Collected codes list; the loop below adds
                                            // intermediaries straight to the form instead.
                                            List<string> SoggInterm = new List<string>();

                                            // Up to four intermediaries from SOGGINTER,
                                            // SOGGINTER2, SOGGINTER3 and SOGGINTER4: ic 0 adds no
                                            // suffix, ic 1 becomes "2", and so on.
                                            for (int ic = 0; ic < 4; ic++)
                                            {
                                                string ColonnaIntermediario = "SOGGINTER";
                                                if (ic > 0)
                                                {
                                                    ColonnaIntermediario = ColonnaIntermediario + (ic + 1).ToString();
                                                }

                                                // DBNull or 0 is skipped. A non-numeric value makes
                                                // Convert.ToInt32 throw, and that is not caught here
                                                // but in the outer catch.
                                                if (drChiInte[ColonnaIntermediario] != DBNull.Value && Convert.ToInt32(drChiInte[ColonnaIntermediario]) != 0)
                                                {
                                                    DataTable dtInter = new DataTable();
                                                    cm.CommandText = "SELECT COALESCE(RIFDENOMI,'') AS RIFDENOMI, COALESCE(RIFSOGGCODFIS, '') AS RIFSOGGCODFIS, COALESCE(RIFISCRALBO, '') AS RIFISCRALBO  FROM RIF_SOGGETTI" + I_Ditta + " WHERE RIFTIPOSOGG='I' AND RIFSOGGETTO=?";
                                                    ImpostaParametri(drChiInte[ColonnaIntermediario]?.ToString());
                                                    da.SelectCommand = cm;
                                                    try
                                                    {
                                                        da.Fill(dtInter);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // A failed query is logged and treated like a
                                                        // subject that was not found.
                                                        dtInter = null;
                                                        Classi.Common.Funzioni.ScriviLog("Intermediario " + drChiInte[ColonnaIntermediario]?.ToString() + " non trovato", "S");
                                                    }

                                                    if (dtInter != null && dtInter.Rows.Count > 0)
                                                    {
                                                        DataRow drInte = dtInter.Rows[0];

                                                        Classi.Rentri.ModelliAPI.ModuloFIR.Intermediari Interm = new Classi.Rentri.ModelliAPI.ModuloFIR.Intermediari();
                                                        Interm.denominazione = drInte["RIFDENOMI"].ToString();
                                                        Interm.codice_fiscale = drInte["RIFSOGGCODFIS"].ToString();
                                                        Interm.numero_iscrizione_albo = drInte["RIFISCRALBO"].ToString();

                                                        Classi.Common.Funzioni.ScriviLog(Interm.denominazione, "S");
                                                        ModFIR.dati_partenza.intermediari.Add(Interm);
                                                    }
                                                }
                                            }

                                            // --
                                            //
                                            // DAL Rentri che esigeva un EAR (List) di 6 caratteri a un codice De che indica che
                                            // bisogna fornirne uno di descrizione
                                            Esito = "Caratteristiche del rifiuto";

                                            // The waste code comes from the detail row for both
                                            // calls and interventions.
                                            Ispra = dr["RIF_CER"].ToString().Trim();

                                            //*** Controllo del codice EAR che termini con 99 ***
                                            if (Ispra.EndsWith("99"))
                                            {
                                                // Only codes ending in "99" get a description, taken
                                                // from RIF_TABCER; every other code leaves the
                                                // description empty.
                                                cm.CommandText = "SELECT RIFDESCER FROM RIF_TABCER WHERE RIFCODCER=?";
                                                ImpostaParametri(Ispra);
                                                using (OdbcDataReader ir = cm.ExecuteReader())
                                                {
                                                    if (ir.Read())
                                                    {
                                                        if (ir["RIFDESCER"] != null)
                                                        {
                                                            customData = ir["RIFDESCER"].ToString().Trim();
                                                        }
                                                    }
                                                }
                                            }

                                            // Empty or "0" means no physical state; otherwise it
                                            // is mapped to the RIF_RENTRI value of
                                            // RIF_STATOFISICO.
                                            if (dr["RIFSTATOFIS"].ToString().Trim() != "" && dr["RIFSTATOFIS"].ToString().Trim() != "0")
                                            {
                                                Esito = "Descrizione stato fisico del rifiuto";
                                                DataTable dtFisi = new DataTable();

                                                cm.CommandText = "SELECT RIF_RENTRI  FROM RIF_STATOFISICO  WHERE RIFSTATOFIS=?";
                                                ImpostaParametri(dr["RIFSTATOFIS"].ToString().Trim());
                                                da.SelectCommand = cm;
                                                da.Fill(dtFisi);
                                                if (dtFisi != null && dtFisi.Rows.Count > 0)
                                                {
                                                    DataRow drFisi = dtFisi.Rows[0];
                                                    // No match leaves StFis empty, and that empty value
                                                    // is written to the form.
                                                    StFis = drFisi["RIF_RENTRI"].ToString().Trim();
                                                }
                                            }

                                            // The unit and value of quantita are not set for calls
                                            // and interventions, unlike movements.
                                            ModFIR.dati_partenza.rifiuto.codice_eer = dr["RIF_CER"].ToString().Trim();
                                            ModFIR.dati_partenza.rifiuto.descrizione = customData;

                                            ModFIR.dati_partenza.rifiuto.numero_colli = "";
                                            ModFIR.dati_partenza.rifiuto.rinfusa = false;
                                            // RIF_PERI is added as a single element even when it
                                            // is empty.
                                            ModFIR.dati_partenza.rifiuto.caratteristiche_pericolo.Add(dr["RIF_PERI"].ToString().Trim());
                                            ModFIR.dati_partenza.rifiuto.caratteristiche_chimico_fisiche = "";

                                            // A DataRow indexer returns DBNull, never null, for an
                                            // empty cell, so this check passes whenever the column
                                            // exists, and ToString() gives "" for DBNull.
                                            if (dr["RENTRI_PROV"] != null)
                                            {
                                                ModFIR.dati_partenza.rifiuto.provenienza = dr["RENTRI_PROV"].ToString().Trim();
                                            }

                                            ModFIR.dati_partenza.rifiuto.stato_fisico = StFis;
                                            ModFIR.dati_partenza.rifiuto.verificato_in_partenza = false;

                                            Esito = "Trasporto";
                                            Classi.Rentri.ModelliAPI.ModuloFIR.DatiTrasporto Trasp = new Classi.Rentri.ModelliAPI.ModuloFIR.DatiTrasporto();

                                            // Dati conducente

                                            DataTable dtSquadra = new DataTable();
                                            // idDip and idMezzo default to "0" and are written to
                                            // the form's row below even when nothing is found.
                                            string idDip = "0";

                                            if (Origine == "C")
                                            {
                                                // The first crew member by CPROWNUM becomes the
                                                // driver; NOMCOG goes into cognome and nome stays
                                                // empty.
                                                cm.CommandText = "SELECT TOP (1) Dipendenti" + I_Ditta + ".IdDip, Dipendenti" + I_Ditta + ".NOMCOG  FROM CHIAMATE_SQUADRA" + I_Ditta + " LEFT JOIN Dipendenti" + I_Ditta + " ON CHIAMATE_SQUADRA" + I_Ditta + ".DIPID = Dipendenti" + I_Ditta + ".IdDip  WHERE Anno = ? AND NPROGR = ? ORDER BY CHIAMATE_SQUADRA" + I_Ditta + ".CPROWNUM";
                                            }
                                            else
                                            {
                                                // Intervention crews are keyed by year and NUMINT.
                                                cm.CommandText = "SELECT TOP (1) Dipendenti" + I_Ditta + ".IdDip, Dipendenti" + I_Ditta + ".NOMCOG  FROM INTERVENTI_SQUADRA" + I_Ditta + " LEFT JOIN Dipendenti" + I_Ditta + " ON INTERVENTI_SQUADRA" + I_Ditta + ".DIPID = Dipendenti" + I_Ditta + ".IdDip  WHERE Anno = ? AND NUMINT = ? ORDER BY INTERVENTI_SQUADRA" + I_Ditta + ".CPROWNUM";
                                            }
                                            ImpostaParametri(Anno, Numero);
                                            da.SelectCommand = cm;
                                            da.Fill(dtSquadra);
                                            if (dtSquadra != null && dtSquadra.Rows.Count > 0)
                                            {
                                                Esito = "Dati conducente";
                                                DataRow drDip = dtSquadra.Rows[0];
                                                PresNomeProprio = drDip["NOMCOG"].ToString().Trim();
                                                idDip = drDip["IdDip"].ToString().Trim();
                                            }

                                            // Dati automezzo

                                            DataTable dtAuto = new DataTable();
                                            string idMezzo = "0";

                                            // Cleared so the later check can tell whether a
                                            // vehicle query was prepared.
                                            cm.CommandText = "";
                                            if (Origine == "C")
                                            {
                                                // For calls, the tractor and trailer plates come
                                                // from joining the header's Camion_ASS and Rimor_ASS
                                                // with the Camion table.
                                                if (drChiMov["Camion_ASS"] != null && drChiMov["Camion_ASS"].ToString().Trim() != "")
                                                {
                                                    cm.CommandText = "SELECT COALESCE(Motr.Targa, '') AS TargaAutomezzo, COALESCE(Rimor.Targa, '') AS TargaRimorchio  FROM CHIAMATE" + I_Ditta + " LEFT JOIN Camion" + I_Ditta + " Motr ON Motr.IdCamion = CHIAMATE" + I_Ditta + ".Camion_ASS LEFT JOIN Camion" + I_Ditta + " Rimor ON Rimor.IdCamion = CHIAMATE" + I_Ditta + ".Rimor_ASS WHERE CHIAMATE" + I_Ditta + ".Anno = ? AND CHIAMATE" + I_Ditta + ".NPROGR = ?";
                                                    ImpostaParametri(Anno, Numero);
                                                }
                                                // idMezzo is taken from the header even when it is
                                                // empty; the check below turns empty into "0".
                                                idMezzo = drChiMov["Camion_ASS"].ToString().Trim();
                                            }
                                            else
                                            {
                                                if (drChiInte["IDCamion"] != null && drChiInte["IDCamion"].ToString().Trim() != "")
                                                {
                                                    // For interventions the query starts from Camion and
                                                    // groups by the two plates, which gives one row per
                                                    // distinct pair; only the first row is used.
                                                    cm.CommandText = "SELECT COALESCE(Motr.Targa, '') AS TargaAutomezzo, COALESCE(Rimor.Targa, '') AS TargaRimorchio  FROM Camion" + I_Ditta + " Motr LEFT OUTER JOIN Interventi" + I_Ditta + " ON Motr.IdCamion = Interventi" + I_Ditta + ".IDCamion LEFT JOIN Camion" + I_Ditta + " Rimor ON Rimor.IdCamion = Interventi" + I_Ditta + ".IdRimor WHERE Interventi" + I_Ditta + ".Anno = ? AND Interventi" + I_Ditta + ".NPREV = ? GROUP BY Motr.Targa, Rimor.Targa";
                                                    ImpostaParametri(Anno, Numero);
                                                }
                                                idMezzo = drChiInte["IDCamion"].ToString().Trim();
                                            }

                                            // Keeps the IDMezzo parameter numeric-looking even
                                            // when the source column is blank.
                                            if (idMezzo == "")
                                            {
                                                idMezzo = "0";
                                            }

                                            if (cm.CommandText != "")
                                            {
                                                da.SelectCommand = cm;
                                                da.Fill(dtAuto);
                                                if (dtAuto != null && dtAuto.Rows.Count > 0)
                                                {
                                                    Esito = "Dati automezzo";
                                                    DataRow drAuto = dtAuto.Rows[0];
                                                    TargaAuto = drAuto["TargaAutomezzo"].ToString().Trim();
                                                    TargaRimorch = drAuto["TargaRimorchio"].ToString().Trim();
                                                }
                                            }

                                            // Name and surname are not split: the whole NOMCOG
                                            // text goes into cognome.
                                            Trasp.conducente.nome = "";
                                            Trasp.conducente.cognome = PresNomeProprio;
                                            Trasp.targa_automezzo = TargaAuto;
                                            Trasp.targa_rimorchio = TargaRimorch;

                                            ModFIR.dati_trasporto.Add(Trasp);

                                            ModFIR.dati_partenza.annotazioni = "";

                                            // Applico la modifica alla tabella RENTRIFIR_GENERATI
                                            Esito = "Aggiornamento tabella RENTRIFIR_GENERATI" + I_Ditta;
                                            // Links the form's row to the source record, the
                                            // driver and the vehicle by serial; Parametro is the
                                            // row number here.
                                            if (Origine == "C")
                                            {
                                                cm.CommandText = "UPDATE RENTRIFIR_GENERATI" + I_Ditta + " SET AnnoChiamata = ?, NumeroChiamata = ?, Riga = ?, IDDip = ?, IDMezzo = ? WHERE Seriale = ?";
                                            }
                                            else
                                            {
                                                cm.CommandText = "UPDATE RENTRIFIR_GENERATI" + I_Ditta + " SET AnnoIntervento = ?, NumeroIntervento = ?, Riga = ?, IDDip = ?, IDMezzo = ? WHERE Seriale = ?";
                                            }
                                            // Six markers in order: year, number, row, employee,
                                            // vehicle and serial.
                                            ImpostaParametri(Anno, Numero, Parametro, idDip, idMezzo, NumeroFIR);
                                            cm.ExecuteNonQuery();

                                            // Calls and interventions always mark the form as not
                                            // empty, however many lookups found nothing.
                                            ModFIR.Vuoto = false;


                                            break;
                                        }
                                        // FIR basato su dati Movimento
                                        case "M":
                                        {
                                            // Gestione produttore rifiuto
                                            if (dr["RIFPRODUT"] != null && dr["RIFPRODUT"].ToString().Trim() != "")
                                            {
                                                // Producer from the movement's RIFPRODUT; with no
                                                // producer, the producer fields are left at their
                                                // defaults.
                                                Esito = "Produttore del rifiuto (soggetto)";
                                                DataTable dtProdRifi = new DataTable();
                                                cm.CommandText = "SELECT COALESCE(RIFTIPOSOGG, '') AS RIFTIPOSOGG, COALESCE(RIFSOGGETTO, 0) AS RIFSOGGETTO, COALESCE(RIFDENOMI, '') AS RIFDENOMI, COALESCE(RIFSOGGINDI, '') AS RIFSOGGINDI, COALESCE(RIFSOGGCAP, '') AS RIFSOGGCAP, COALESCE(RIFSOGGCITTA, '') AS RIFSOGGCITTA, COALESCE(RIFSOGGPROV, '') AS RIFSOGGPROV,COALESCE(RIFSOGGCODFIS, '') AS RIFSOGGCODFIS, COALESCE(RIFSOGGPIVA, '') AS RIFSOGGPIVA, COALESCE(RIFINUNALBO,'') AS RIFINUNALBO  FROM RIF_SOGGETTI" + I_Ditta + " WHERE RIFTIPOSOGG='P' AND RIFSOGGETTO=?";
                                                ImpostaParametri(dr["RIFPRODUT"].ToString().Trim());
                                                da.SelectCommand = cm;
                                                da.Fill(dtProdRifi);
                                                if (dtProdRifi != null && dtProdRifi.Rows.Count > 0)
                                                {
                                                    DataRow drProdRifi = dtProdRifi.Rows[0];
                                                    // RIFPRODUT_R selects a site row in
                                                    // RIF_SOGGETTI_UBIC; without it the subject's own
                                                    // address is used.
                                                    if (dr["RIFPRODUT_R"] != null && dr["RIFPRODUT_R"].ToString().Trim() != "")
                                                    {
                                                        DataTable dtProdRifiUbic = new DataTable();
                                                        cm.CommandText = "SELECT COALESCE(INDI,'') AS INDI, COALESCE(CITTA,'') AS CITTA, COALESCE(CAP, '') AS CAP, COALESCE(PROV,'') AS PROV  FROM RIF_SOGGETTI_UBIC" + I_Ditta + " WHERE RIFTIPOSOGG='P' AND RIFSOGGETTO=? AND CPROWNUM=?";
                                                        ImpostaParametri(dr["RIFPRODUT"].ToString().Trim(), dr["RIFPRODUT_R"].ToString().Trim());
                                                        da.SelectCommand = cm;
                                                        da.Fill(dtProdRifiUbic);
                                                        if (dtProdRifiUbic != null && dtProdRifiUbic.Rows.Count > 0)
                                                        {
                                                            DataRow drProdRifiUbic = dtProdRifiUbic.Rows[0];
                                                            IndirizzoProd = drProdRifiUbic["INDI"].ToString().Trim() + ", " + drProdRifiUbic["CAP"].ToString().Trim() + " " + drProdRifiUbic["CITTA"].ToString().Trim() + " " + drProdRifiUbic["PROV"].ToString().Trim();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Address in the form "street, postcode city
                                                        // province".
                                                        IndirizzoProd = drProdRifi["RIFSOGGINDI"].ToString().Trim() + ", " + drProdRifi["RIFSOGGCAP"].ToString().Trim() + " " + drProdRifi["RIFSOGGCITTA"].ToString().Trim() + " " + drProdRifi["RIFSOGGPROV"].ToString().Trim();
                                                    }

                                                    DenominazioneProd = drProdRifi["RIFDENOMI"].ToString().Trim();
                                                    CFProd = drProdRifi["RIFSOGGCODFIS"].ToString().Trim();
                                                    // IscrDest is filled from the producer, but the
                                                    // destination section below resets it before use.
                                                    IscrDest = drProdRifi["RIFINUNALBO"].ToString().Trim();
                                                }

                                                ModFIR.dati_partenza.produttore.denominazione = DenominazioneProd;
                                                ModFIR.dati_partenza.produttore.luogo_produzione.indirizzo = IndirizzoProd;
                                                ModFIR.dati_partenza.produttore.codice_fiscale = CFProd;
                                            }

                                            // A "S" in DETENTORE marks the producer as holder; any
                                            // other value leaves the default.
                                            if (dr["DETENTORE"] != null && dr["DETENTORE"].ToString() == "S")
                                            {
                                                ModFIR.dati_partenza.produttore.detentore = true;
                                            }

                                            // Destinatario del rifiuto
                                            Esito = "Destinatario del rifiuto (dati anagrafici)";

                                            // Reset so that values from the producer do not leak
                                            // into the destination.
                                            DenominazioneDest = "";
                                            IndirizzoDest = "";
                                            CFDest = "";
                                            IscrDest = "";

                                            DataTable dtDestRifi = new DataTable();
                                            DataTable dtDestRifiUbiImp = new DataTable();

                                            if (dr["RIF_DESTIN"] != null && dr["RIF_DESTIN"].ToString().Trim() != "")
                                            {
                                                // Unlike the call and intervention query, the town
                                                // join here also matches on the province code.
                                                cm.CommandText = "SELECT COALESCE(RIFDESDEST, '') AS RIFDESDEST, COALESCE(RIFCFSOG, '') AS RIFCFSOG, COALESCE(RIFINUNALBO, '') AS RIFINUNALBO, COALESCE(RIFVIA, '') AS RIFVIA, COALESCE(RIVCIVICO, '') AS RIVCIVICO, COALESCE(RIFCAP, '') AS RIFCAP, COALESCE(DENOMI, '') AS DENOMI, COALESCE(SIGLA, '') AS SIGLA  FROM RIF_DESTI" + I_Ditta + " LEFT JOIN COMUNI_ISTAT ON COMUNI_ISTAT.COMUNE = RIF_DESTI" + I_Ditta + ".RIFISTAT_COM AND COMUNI_ISTAT.PROVINCIA = RIF_DESTI" + I_Ditta + ".RIFISTAT_PR LEFT JOIN PROV_ISTAT ON PROV_ISTAT.CODICE = RIF_DESTI" + I_Ditta + ".RIFISTAT_PR  WHERE RIFDEST=?";
                                                ImpostaParametri(dr["RIF_DESTIN"].ToString().Trim());
                                                da.SelectCommand = cm;
                                                da.Fill(dtDestRifi);
                                                if (dtDestRifi != null && dtDestRifi.Rows.Count > 0)
                                                {
                                                    DataRow drDestRifi = dtDestRifi.Rows[0];
                                                    IndirizzoDest = drDestRifi["RIFVIA"].ToString().Trim() + ", " + drDestRifi["RIVCIVICO"].ToString().Trim() + " - " + drDestRifi["RIFCAP"].ToString().Trim() + " " + drDestRifi["DENOMI"].ToString().Trim() + " " + drDestRifi["SIGLA"].ToString().Trim();

                                                    // A plant row replaces the address and supplies the
                                                    // authorization; without one, the registration
                                                    // number comes from the destination.
                                                    if (dr["RIF_DESTIN_IMPRIGA"] != null && dr["RIF_DESTIN_IMPRIGA"].ToString().Trim() != "")
                                                    {
                                                        IscrDest = "";

                                                        cm.CommandText = "SELECT RDI_INDIR, RDI_CAP, COALESCE(DENOMI, '') AS DENOMI, COALESCE(SIGLA, '') AS SIGLA, COALESCE(RDI_AUT_NR, '') AS RDI_AUT_NR, COALESCE(RDIAUTO,'') AS RDIAUTO  FROM RIF_DESTIN_IMP" + I_Ditta + " LEFT JOIN COMUNI_ISTAT ON COMUNI_ISTAT.COMUNE = RIF_DESTIN_IMP" + I_Ditta + ".RDI_istat_COM AND COMUNI_ISTAT.PROVINCIA = RIF_DESTIN_IMP" + I_Ditta + ".RDI_istat_PROV LEFT JOIN PROV_ISTAT ON PROV_ISTAT.CODICE = RIF_DESTIN_IMP" + I_Ditta + ".RDI_istat_PROV  WHERE RDI_CODDEST=? AND CPROWNUM=?";
                                                        ImpostaParametri(dr["RIF_DESTIN"].ToString().Trim(), dr["RIF_DESTIN_IMPRIGA"].ToString().Trim());
                                                        da.SelectCommand = cm;
                                                        da.Fill(dtDestRifiUbiImp);
                                                        if (dtDestRifiUbiImp != null && dtDestRifiUbiImp.Rows.Count > 0)
                                                        {
                                                            DataRow drDestRifiUbiImp = dtDestRifiUbiImp.Rows[0];
                                                            string TipoAut = drDestRifiUbiImp["RDIAUTO"].ToString().Trim();
                                                            IndirizzoDest = drDestRifiUbiImp["RDI_INDIR"].ToString().Trim();
                                                            AutDest = drDestRifiUbiImp["RDI_AUT_NR"].ToString().Trim();

                                                            if (AutDest != "")
                                                            {
                                                                cm.CommandText = "SELECT COALESCE(RIFNOTA, '') AS RIFNOTA   FROM RIF_TIPODEST" + I_Ditta + " WHERE RIFTIPO=?";
                                                                ImpostaParametri(TipoAut);
                                                                using (OdbcDataReader ie = cm.ExecuteReader())
                                                                {
                                                                    if (ie.Read())
                                                                    {
                                                                        TipoDest = ie["RIFNOTA"].ToString().Trim();
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Registration number of the destination, used only
                                                        // when no plant row is given.
                                                        IscrDest = drDestRifi["RIFINUNALBO"].ToString().Trim();
                                                    }
                                                    DenominazioneDest = drDestRifi["RIFDESDEST"].ToString().Trim();
                                                    CFDest = drDestRifi["RIFCFSOG"].ToString().Trim();
                                                }
                                            }


                                            ModFIR.dati_partenza.destinatario.denominazione = DenominazioneDest;
                                            ModFIR.dati_partenza.destinatario.codice_fiscale = CFDest;
                                            ModFIR.dati_partenza.destinatario.indirizzo.indirizzo = IndirizzoDest;
                                            ModFIR.dati_partenza.destinatario.numero_iscrizione_albo = IscrDest;
                                            ModFIR.dati_partenza.destinatario.autorizzazione.numero = AutDest;
                                            ModFIR.dati_partenza.destinatario.autorizzazione.tipo = TipoDest;

                                            // A disposal code (RIF_SMAL) takes priority; the
                                            // recovery code (RIF_RECU) is used only when no
                                            // disposal code is set.
                                            DataTable dtSmro = new DataTable();
                                            if (dr["RIF_SMAL"] != null && dr["RIF_SMAL"].ToString().Trim() != "")
                                            {
                                                Esito = "Destinazione del rifiuto (smaltimento)";
                                                cm.CommandText = "SELECT RIFSMAL FROM RIF_SMALTIMENTO  WHERE RIFSMAL=?";
                                                ImpostaParametri(dr["RIF_SMAL"].ToString().Trim());
                                                da.SelectCommand = cm;
                                                da.Fill(dtSmro);
                                                if (dtSmro != null && dtSmro.Rows.Count > 0)
                                                {
                                                    DataRow drSmra = dtSmro.Rows[0];
                                                    DestAttiv = drSmra["RIFSMAL"].ToString().Trim();
                                                }
                                            }
                                            else
                                            {
                                                // If neither code is present, DestAttiv stays empty.
                                                if (dr["RIF_RECU"] != null && dr["RIF_RECU"].ToString().Trim() != "")
                                                {
                                                    Esito = "Destinazione del rifiuto (recupero)";
                                                    cm.CommandText = "SELECT RIFRECU  FROM RIF_RECUPE  WHERE RIFRECU=?";
                                                    ImpostaParametri(dr["RIF_RECU"].ToString().Trim());
                                                    da.SelectCommand = cm;
                                                    da.Fill(dtSmro);
                                                    if (dtSmro != null && dtSmro.Rows.Count > 0)
                                                    {
                                                        DataRow drSmro = dtSmro.Rows[0];
                                                        DestAttiv = drSmro["RIFRECU"].ToString().Trim();
                                                    }
                                                }
                                            }

                                            ModFIR.dati_partenza.destinatario.attivita = DestAttiv;

                                            // Trasportatore del rifiuto
                                            Esito = "Trasportatore del rifiuto (dati anagrafici)";

                                            // For movements the carrier is added only when
                                            // RIFTRASPORT is set, so a movement without a carrier
                                            // has an empty carrier list.
                                            Classi.Rentri.ModelliAPI.ModuloFIR.Trasportatori RifiTRasp = new Classi.Rentri.ModelliAPI.ModuloFIR.Trasportatori();
                                            DenominazioneDest = "";
                                            IndirizzoDest = "";
                                            CFDest = "";
                                            IscrDest = "";

                                            // The carrier comes from the movement itself, not from
                                            // the company setting used for calls.
                                            if (dr["RIFTRASPORT"] != null && dr["RIFTRASPORT"].ToString().Trim() != "")
                                            {
                                                DataTable dtTras = new DataTable();
                                                cm.CommandText = "SELECT COALESCE(RIFDENOMI, '') AS RIFDENOMI, COALESCE(RIFSOGGINDI, '') AS RIFSOGGINDI, COALESCE(RIFSOGGCAP, '') AS RIFSOGGCAP, COALESCE(RIFSOGGCITTA, '') AS RIFSOGGCITTA, COALESCE(RIFSOGGPROV, '') AS RIFSOGGPROV, COALESCE(RIFSOGGCODFIS, '') AS RIFSOGGCODFIS, COALESCE(RIFSOGGPIVA, '') AS RIFSOGGPIVA, COALESCE(RIFISCRALBO,'') AS RIFISCRALBO  FROM RIF_SOGGETTI" + I_Ditta + " WHERE RIFTIPOSOGG='T' AND RIFSOGGETTO=?";
                                                ImpostaParametri(dr["RIFTRASPORT"].ToString().Trim());
                                                da.SelectCommand = cm;
                                                da.Fill(dtTras);
                                                if (dtTras != null && dtTras.Rows.Count > 0)
                                                {
                                                    DataRow drTran = dtTras.Rows[0];
                                                    DenominazioneDest = drTran["RIFDENOMI"].ToString();
                                                    CFDest = drTran["RIFSOGGCODFIS"].ToString().Trim();
                                                    IscrDest = drTran["RIFISCRALBO"].ToString().Trim();
                                                }
                                                RifiTRasp.denominazione = DenominazioneDest;
                                                RifiTRasp.codice_fiscale = CFDest;
                                                RifiTRasp.numero_iscrizione_albo = IscrDest;
                                                RifiTRasp.trasportatore_id = 0;
                                                RifiTRasp.tipo_trasporto = "Terrestre";
                                                RifiTRasp.nazione_id = "IT";

                                                ModFIR.dati_partenza.trasportatori.Add(RifiTRasp);
                                            }

                                            // Intermediario/commerciante
                                            DataTable dtInte = new DataTable();
                                            // Movement intermediary columns are RIFINTERM,
                                            // RIFINTERM2, RIFINTERM3 and RIFINTERM4: the suffix is
                                            // ic+1, as in the service-call branch.
                                            for (int ic = 0; ic < 4; ic++)
                                            {
                                                string SuffissoIntermediario = "";
                                                string ColonnaIntermediario = "";
                                                dtInte = new DataTable();
                                                if (ic > 0)
                                                {
                                                    SuffissoIntermediario = (ic + 1).ToString();
                                                }

                                                // Each of the four columns is read independently,
                                                // and a gap does not stop the later ones.
                                                int CodiceIntermediario;
                                                try
                                                {
                                                    ColonnaIntermediario = "RIFINTERM" + SuffissoIntermediario;
                                                    CodiceIntermediario = Convert.ToInt32(dr["RIFINTERM" + SuffissoIntermediario]);
                                                }
                                                catch
                                                {
                                                    // A missing column, DBNull or non-numeric value
                                                    // gives 0 and the intermediary is skipped.
                                                    CodiceIntermediario = 0;
                                                }

                                                if (CodiceIntermediario > 0)
                                                {
                                                    cm.CommandText = "SELECT COALESCE(RIFDENOMI,'') AS RIFDENOMI, COALESCE(RIFSOGGCODFIS, '') AS RIFSOGGCODFIS, COALESCE(RIFISCRALBO, '') AS RIFISCRALBO  FROM RIF_SOGGETTI" + I_Ditta + " WHERE RIFTIPOSOGG='I' AND RIFSOGGETTO=?";
                                                    ImpostaParametri(dr[ColonnaIntermediario].ToString());
                                                    da.SelectCommand = cm;
                                                    da.Fill(dtInte);
                                                    if (dtInte != null && dtInte.Rows.Count > 0)
                                                    {
                                                        DataRow drInte = dtInte.Rows[0];

                                                        Classi.Rentri.ModelliAPI.ModuloFIR.Intermediari Interm = new Classi.Rentri.ModelliAPI.ModuloFIR.Intermediari();
                                                        Interm.denominazione = drInte["RIFDENOMI"].ToString();
                                                        Interm.codice_fiscale = drInte["RIFSOGGCODFIS"].ToString();
                                                        Interm.numero_iscrizione_albo = drInte["RIFISCRALBO"].ToString();

                                                        ModFIR.dati_partenza.intermediari.Add(Interm);
                                                    }
                                                }
                                            }

                                            // --
                                            //
                                            // DAL Rentri che esigeva un EAR (List) di 6 caratteri a un codice De che indica che
                                            // bisogna fornirne uno di descrizione
                                            Esito = "Caratteristiche del rifiuto";

                                            // Movements store the waste code in RIFCODCER rather
                                            // than RIF_CER.
                                            Ispra = dr["RIFCODCER"].ToString().Trim();

                                            //*** Controllo del codice EAR che termini con 99 ***
                                            if (Ispra.EndsWith("99") == true)
                                            {
                                                cm.CommandText = "SELECT RIFDESCER FROM RIF_TABCER WHERE RIFCODCER=?";
                                                ImpostaParametri(Ispra);
                                                using (OdbcDataReader ir = cm.ExecuteReader())
                                                {
                                                    // A row without a description leaves customData
                                                    // empty.
                                                    if (ir.Read() && ir["RIFDESCER"] != null)
                                                    {
                                                        customData = ir["RIFDESCER"].ToString().Trim();
                                                    }
                                                }
                                            }

                                            if (dr["RIFSTATOFIS"].ToString().Trim() != "" && dr["RIFSTATOFIS"].ToString().Trim() != "0")
                                            {
                                                Esito = "Descrizione stato fisico del rifiuto";
                                                DataTable dtFisi = new DataTable();
                                                cm.CommandText = "SELECT RIF_RENTRI  FROM RIF_STATOFISICO  WHERE RIFSTATOFIS=?";
                                                ImpostaParametri(dr["RIFSTATOFIS"].ToString().Trim());
                                                da.SelectCommand = cm;
                                                da.Fill(dtFisi);
                                                if (dtFisi != null && dtFisi.Rows.Count > 0)
                                                {
                                                    DataRow drFisi = dtFisi.Rows[0];
                                                    StFis = drFisi["RIF_RENTRI"].ToString().Trim();
                                                }
                                            }

                                            // Same waste fields as for calls and interventions,
                                            // plus quantity and unit, with provenance forced to
                                            // empty.
                                            ModFIR.dati_partenza.rifiuto.codice_eer = dr["RIFCODCER"].ToString().Trim();
                                            ModFIR.dati_partenza.rifiuto.descrizione = customData;
                                            ModFIR.dati_partenza.rifiuto.numero_colli = "";
                                            ModFIR.dati_partenza.rifiuto.rinfusa = false;
                                            ModFIR.dati_partenza.rifiuto.caratteristiche_pericolo.Add(dr["RIF_PERI"].ToString().Trim());
                                            ModFIR.dati_partenza.rifiuto.caratteristiche_chimico_fisiche = "";
                                            ModFIR.dati_partenza.rifiuto.provenienza = "";
                                            ModFIR.dati_partenza.rifiuto.stato_fisico = StFis;
                                            // RIFQTAMOV is parsed as a decimal in the current
                                            // culture and converted to an integer with
                                            // round-half-to-even, so 12.5 becomes 12 and 13.5
                                            // becomes 14. An empty value throws to the outer
                                            // catch.
                                            ModFIR.dati_partenza.rifiuto.quantita.valore = Convert.ToInt32(Convert.ToDecimal(dr["RIFQTAMOV"].ToString().Trim()));
                                            ModFIR.dati_partenza.rifiuto.quantita.unita_misura = dr["RIFUNMIS"].ToString().Trim();
                                            ModFIR.dati_partenza.rifiuto.verificato_in_partenza = false;

                                            // Dati conducente
                                            Esito = "Dati conducente";
                                            Classi.Rentri.ModelliAPI.ModuloFIR.DatiTrasporto Trasp = new Classi.Rentri.ModelliAPI.ModuloFIR.DatiTrasporto();

                                            DataTable dtSquadra = new DataTable();
                                            string idDip = "0";

                                            // The marker order here is year, series, number, so
                                            // Parametro (the series) is passed before Numero.
                                            cm.CommandText = "SELECT TOP(1) IdDip, NOMCOG  FROM RIFI_SQUADRA" + I_Ditta + " LEFT JOIN Dipendenti" + I_Ditta + " ON Dipendenti" + I_Ditta + ".IdDip = RIFI_SQUADRA" + I_Ditta + ".DIPID  WHERE ELE_ANNO = ? AND ELE_SERIE = ? AND ELE_NUMMOV = ? ORDER BY CPROWNUM ";
                                            ImpostaParametri(Anno, Parametro, Numero);
                                            da.SelectCommand = cm;
                                            da.Fill(dtSquadra);
                                            if (dtSquadra != null && dtSquadra.Rows.Count > 0)
                                            {
                                                Esito = "Dati conducente";
                                                DataRow drSqua = dtSquadra.Rows[0];
                                                PresNomeProprio = drSqua["NOMCOG"].ToString().Trim();
                                                idDip = drSqua["IdDip"].ToString().Trim();
                                            }

                                            // Data e ora di inizio trasporto
                                            if (dr["TRASP_DATA"].ToString().Trim() != "" && dr["TRASP_DATA"].ToString().Trim().Substring(0, 4) != "1900")
                                            {
                                                // Skipped when empty or when its text starts with
                                                // "1900"; otherwise the first 10 characters of the
                                                // culture-formatted value are kept.
                                                DataTrasporto = dr["TRASP_DATA"].ToString().Trim().Substring(0, 10);
                                            }
                                            if (dr["TRASP_ORA"].ToString().Trim() != "" && dr["TRASP_ORA"].ToString().Trim() != "0")
                                            {
                                                // TRASP_ORA is a number in HHMM form, left-padded to
                                                // four digits: 930 becomes "0000930", then "0930",
                                                // then "09:30".
                                                OraTrasporto = "0000" + dr["TRASP_ORA"].ToString().Trim();
                                                OraTrasporto = OraTrasporto.Substring(OraTrasporto.Length - 4, 4);
                                                OraTrasporto = OraTrasporto.Substring(0, 2) + ":" + OraTrasporto.Substring(2, 2);
                                            }
                                            if (DataTrasporto != "" && OraTrasporto != "")
                                            {
                                                // Both parts are needed, and the text is parsed in
                                                // the current culture. Otherwise InizioTrasporto
                                                // stays DateTime.MinValue and is sent as such.
                                                InizioTrasporto = Convert.ToDateTime(DataTrasporto + " " + OraTrasporto);
                                            }

                                            // Dati automezzo
                                            DataTable dtAuto = new DataTable();
                                            string idMezzo = "0";

                                            cm.CommandText = "";
                                            // TG_MEZZO is a plate; it is kept only if Camion has a
                                            // vehicle with that trimmed plate, whose id then goes
                                            // to IDMezzo.
                                            if (dr["TG_MEZZO"] != null && dr["TG_MEZZO"].ToString().Trim() != "")
                                            {
                                                Esito = "Dati automezzo";
                                                cm.CommandText = "SELECT IdCamion  FROM Camion" + I_Ditta + " WHERE LTRIM(RTRIM(Targa)) = ?";
                                                ImpostaParametri(dr["TG_MEZZO"].ToString().Trim());
                                                da.SelectCommand = cm;
                                                da.Fill(dtAuto);
                                                if (dtAuto != null && dtAuto.Rows.Count > 0)
                                                {
                                                    Esito = "Dati automezzo";
                                                    DataRow drAuto = dtAuto.Rows[0];
                                                    // The plate from the movement is used, not the one
                                                    // stored in Camion.
                                                    TargaAuto = dr["TG_MEZZO"].ToString().Trim();
                                                    idMezzo = drAuto["IdCamion"].ToString().Trim();
                                                }
                                                // The trailer plate is taken from the movement
                                                // whenever a tractor plate is present, even if the
                                                // tractor was not found.
                                                if (dr["TG_RIMOR"] != null && dr["TG_RIMOR"].ToString().Trim() != "")
                                                {
                                                    TargaRimorch = dr["TG_RIMOR"].ToString().Trim();
                                                }
                                            }

                                            Trasp.conducente.nome = "";
                                            Trasp.conducente.cognome = PresNomeProprio;
                                            Trasp.targa_automezzo = TargaAuto;
                                            Trasp.targa_rimorchio = TargaRimorch;
                                            Trasp.data_ora_inizio_trasporto = InizioTrasporto;

                                            ModFIR.dati_trasporto.Add(Trasp);

                                            // The movement's notes become the form's annotations.
                                            ModFIR.dati_partenza.annotazioni = dr["MOV_NOTE"].ToString().Trim();

                                            // Applico la modifica alla tabella RENTRIFIR_GENERATI
                                            Esito = "Aggiornamento tabella RENTRIFIR_GENERATI" + I_Ditta;
                                            // Same UPDATE as for calls, but with the movement
                                            // columns; Parametro is the series.
                                            cm.CommandText = "UPDATE RENTRIFIR_GENERATI" + I_Ditta + " SET AnnoMovimento = ?, NumeroMovimento = ?, SerieMovimento = ?, IDDip = ?, IDMezzo = ? WHERE Seriale = ?";
                                            ImpostaParametri(Anno, Numero, Parametro, idDip, idMezzo, NumeroFIR);
                                            cm.ExecuteNonQuery();

                                            ModFIR.Vuoto = false;
                                            break;
                                        }
                                        // FIR vuoto o precompilato con i dati passati in Origine
                                        default:
                                        {
                                            // Locals for the precompiled form, whose data all come
                                            // from the '|'-separated Origine text.
                                            string[] Campi;
                                            string[] Valori;
                                            string CodProd = "";
                                            string RigaProd = "";
                                            string CodTrasp = "";
                                            string CodDest = "";
                                            string RigaDest = "";
                                            string IdCamion = "";
                                            string DatiMovi = "";
                                            string CodStatoFisico = "";
                                            bool VerificatoPartenza = false;
                                            string NumCol = "";
                                            bool Detentore = false;
                                            string DataEmissione = "";
                                            string Campo11a = "";
                                            string Campo11b = "";
                                            string[] ListaInterm = new string[0];
                                            string UnitaMisura = "";
                                            string ProvRifiu = "";
                                            // Set true by producer, carrier, a waste code ending
                                            // in 99, physical state, driver and vehicle.
                                            // Destination and intermediaries do not set it, so a
                                            // form with only those stays Vuoto.
                                            bool Compilato = false;

                                            // The connection opened at the start is normally still
                                            // open; it is reopened here only if something closed
                                            // it.
                                            if (cn.State == ConnectionState.Closed)
                                            {
                                                cn.ConnectionString = I_StringaConnessione;
                                                cn.Open();
                                            }

                                            Classi.Common.Funzioni.ScriviLog("Richiesto FIR vuoto o precompilato con parametri " + Origine, "S");

                                            // Origine needs at least 17 '|'-separated fields (0 to
                                            // 16); fewer fields make an index throw to the outer
                                            // catch. The fields are: 0 producer, 1 carrier, 2
                                            // waste code, 3 destination, 4 vehicle id, 5 employee
                                            // id, 6 emission date, 7 physical state, 8 packages, 9
                                            // verified, 10 holder, 11 two comma values, 12
                                            // intermediaries, 13 activity, 14 unit, 15 provenance,
                                            // 16 copy options.
                                            Campi = Origine.Split('|');
                                            // The producer field is used only when it contains a
                                            // comma: "15,2" gives code 15 and site row 2, while
                                            // "15" alone is ignored.
                                            if (Campi[0].Trim() != "" && Campi[0].Trim().Contains(","))
                                            {
                                                Valori = Campi[0].Split(',');
                                                CodProd = Valori[0].Trim();
                                                RigaProd = Valori[1].Trim();
                                            }
                                            // The carrier code is taken as is; empty or "0" skips
                                            // the carrier below.
                                            CodTrasp = Campi[1].Trim();
                                            Ispra = Campi[2].Trim();
                                            // The destination uses the same "code,row" form as the
                                            // producer; without a comma it is ignored.
                                            if (Campi[3].Trim() != "" && Campi[3].Trim().Contains(","))
                                            {
                                                Valori = Campi[3].Split(',');
                                                CodDest = Valori[0].Trim();
                                                RigaDest = Valori[1].Trim();
                                            }
                                            // Vehicle id and employee id, looked up further down.
                                            IdCamion = Campi[4].Trim();
                                            DatiMovi = Campi[5].Trim();
                                            // The emission date text is taken verbatim and later
                                            // replaces the date computed from Dataemi.
                                            DataEmissione = Campi[6].Trim();
                                            CodStatoFisico = Campi[7].Trim();
                                            NumCol = Campi[8].Trim();
                                            // Only an exact "S" sets verified-at-departure and
                                            // holder; anything else leaves them false.
                                            if (Campi[9].Trim() == "S")
                                            {
                                                VerificatoPartenza = true;
                                            }
                                            if (Campi[10].Trim() == "S")
                                            {
                                                Detentore = true;
                                            }
                                            if (Campi[11].Trim() != "")
                                            {
                                                // A non-empty field 11 must contain a comma,
                                                // otherwise Valori[1] throws to the outer catch.
                                                Valori = Campi[11].Trim().Split(',');
                                                Campo11a = Valori[0];
                                                Campo11b = Valori[1];
                                            }
                                            if (Campi[12].Trim() != "")
                                            {
                                                // Intermediary codes separated by commas; each piece
                                                // is passed to the query untrimmed.
                                                ListaInterm = Campi[12].Trim().Split(',');
                                            }
                                            if (Campi[13].Trim() != "")
                                            {
                                                DestAttiv = Campi[13].Trim();
                                            }
                                            if (Campi[14].Trim() != "")
                                            {
                                                UnitaMisura = Campi[14].Trim();
                                            }
                                            if (Campi[15].Trim() != "")
                                            {
                                                ProvRifiu = Campi[15].Trim();
                                            }
                                            // Copy options for the PDF tool come from the last
                                            // field.
                                            DaEvadere = Campi[16].Trim();

                                            // For precompiled forms the emission date from field 6
                                            // replaces the one set from Dataemi, even when field 6
                                            // is empty.
                                            ModFIR.DataEmissione = DataEmissione;
                                            ModFIR.dati_partenza.produttore.detentore = Detentore;

                                            // Produttore del rifiuto
                                            if (CodProd != "" && CodProd != "0")
                                            {
                                                // Runs only for a non-zero producer code; unknown
                                                // codes leave the producer fields empty.
                                                DataTable dtProdRifi = new DataTable();
                                                Esito = "Produttore del rifiuto (" + Campi[0] + ")";
                                                // Set before the lookup, so even a producer code
                                                // that is not found marks the form as compiled.
                                                Compilato = true;
                                                Classi.Common.Funzioni.ScriviLog(Esito, "S");
                                                cm.CommandText = "SELECT RIFTIPOSOGG,RIFORICOD,RIFSOGGETTO,RIFDENOMI,RIFSOGGINDI,RIFSOGGCAP,RIFSOGGCITTA,RIFSOGGPROV,RIFSOGGCODFIS,RIFSOGGPIVA,COALESCE(RIFINUNALBO,'') AS RIFINUNALBO,RIFIDATALBO  FROM RIF_SOGGETTI" + I_Ditta + " WHERE RIFTIPOSOGG='P' AND RIFSOGGETTO=?";
                                                ImpostaParametri(CodProd);
                                                da.SelectCommand = cm;
                                                da.Fill(dtProdRifi);
                                                if (dtProdRifi != null && dtProdRifi.Rows.Count > 0)
                                                {
                                                    DataRow drProdRifi = dtProdRifi.Rows[0];
                                                    DenominazioneProd = drProdRifi["RIFDENOMI"].ToString().Trim();
                                                    // A site row of "" or "0" uses the subject's own
                                                    // address; any other row reads RIF_SOGGETTI_UBIC.
                                                    if (RigaProd == "" || RigaProd == "0")
                                                    {
                                                        IndirizzoProd = drProdRifi["RIFSOGGINDI"].ToString().Trim() + ", " + drProdRifi["RIFSOGGCAP"].ToString().Trim() + " " + drProdRifi["RIFSOGGCITTA"].ToString().Trim() + " " + drProdRifi["RIFSOGGPROV"].ToString().Trim();
                                                    }
                                                    else
                                                    {
                                                        DataTable dtProdRifiUbic = new DataTable();
                                                        cm.CommandText = "SELECT INDI,CAP,CITTA,PROV  FROM RIF_SOGGETTI_UBIC" + I_Ditta + " WHERE RIFTIPOSOGG='P' AND RIFSOGGETTO=? AND CPROWNUM=?";
                                                        ImpostaParametri(CodProd, RigaProd);
                                                        da.SelectCommand = cm;
                                                        da.Fill(dtProdRifiUbic);
                                                        if (dtProdRifiUbic != null && dtProdRifiUbic.Rows.Count > 0)
                                                        {
                                                            DataRow drProdRifiUbic = dtProdRifiUbic.Rows[0];
                                                            IndirizzoProd = drProdRifiUbic["INDI"].ToString().Trim() + ", " + drProdRifiUbic["CAP"].ToString().Trim() + " " + drProdRifiUbic["CITTA"].ToString().Trim() + " " + drProdRifiUbic["PROV"].ToString().Trim();
                                                        }
                                                    }
                                                    CFProd = drProdRifi["RIFSOGGCODFIS"].ToString().Trim();
                                                    // Producer registration number held in IscrDest,
                                                    // which the destination section resets before using
                                                    // it.
                                                    IscrDest = drProdRifi["RIFINUNALBO"].ToString().Trim();
                                                }

                                                ModFIR.dati_partenza.produttore.denominazione = DenominazioneProd;
                                                ModFIR.dati_partenza.produttore.luogo_produzione.indirizzo = IndirizzoProd;
                                                ModFIR.dati_partenza.produttore.codice_fiscale = CFProd;
                                            }

                                            // Destinatario del rifiuto
                                            if (CodDest != "" && CodDest != "0")
                                            {
                                                // Destination lookup follows the same rules as for
                                                // movements: plant row if given, otherwise the
                                                // destination's own registration.
                                                Esito = "Destinatario del rifiuto (" + Campi[3] + ")";
                                                Classi.Common.Funzioni.ScriviLog(Esito, "S");
                                                DataTable dtDestRifi = new DataTable();
                                                DataTable dtDestRifiUbiImp = new DataTable();
                                                DenominazioneDest = "";
                                                CFDest = "";
                                                IndirizzoDest = "";
                                                IscrDest = "";
                                                AutDest = "";
                                                TipoDest = "";

                                                cm.CommandText = "SELECT RIFDESDEST, RIFCFSOG, COALESCE(RIFINUNALBO, '') AS RIFINUNALBO, RIFIDATALBO, COALESCE(RIFVIA, '') AS RIFVIA, COALESCE(RIVCIVICO,'') AS RIVCIVICO, COALESCE(RIFCAP,'') AS RIFCAP, COALESCE(DENOMI, '') AS DENOMI, COALESCE(SIGLA, '') AS SIGLA  FROM RIF_DESTI" + I_Ditta + " LEFT JOIN COMUNI_ISTAT ON COMUNI_ISTAT.COMUNE = RIF_DESTI" + I_Ditta + ".RIFISTAT_COM AND COMUNI_ISTAT.PROVINCIA = RIF_DESTI" + I_Ditta + ".RIFISTAT_PR LEFT JOIN PROV_ISTAT ON PROV_ISTAT.CODICE = RIF_DESTI" + I_Ditta + ".RIFISTAT_PR  WHERE RIFDEST=?";
                                                ImpostaParametri(CodDest);
                                                da.SelectCommand = cm;
                                                da.Fill(dtDestRifi);
                                                if (dtDestRifi != null && dtDestRifi.Rows.Count > 0)
                                                {
                                                    DataRow drDestRifi = dtDestRifi.Rows[0];
                                                    DenominazioneDest = drDestRifi["RIFDESDEST"].ToString().Trim();
                                                    CFDest = drDestRifi["RIFCFSOG"].ToString().Trim();
                                                    IndirizzoDest = drDestRifi["RIFVIA"].ToString().Trim() + ", " + drDestRifi["RIVCIVICO"].ToString().Trim() + " - " + drDestRifi["RIFCAP"].ToString().Trim() + " " + drDestRifi["DENOMI"].ToString().Trim() + " " + drDestRifi["SIGLA"].ToString().Trim();

                                                    // A plant row of "" or "0" means no plant.
                                                    if (RigaDest != "" && RigaDest != "0")
                                                    {
                                                        cm.CommandText = "SELECT COALESCE(RDI_INDIR, '') AS RDI_INDIR, RDI_CAP, COALESCE(DENOMI, '') AS DENOMI, COALESCE(SIGLA, '') AS SIGLA, COALESCE(RDI_AUT_NR, '') AS RDI_AUT_NR, COALESCE(RDIAUTO,'') AS RDIAUTO  FROM RIF_DESTIN_IMP" + I_Ditta + " LEFT JOIN COMUNI_ISTAT ON COMUNI_ISTAT.COMUNE = RIF_DESTIN_IMP" + I_Ditta + ".RDI_istat_COM AND COMUNI_ISTAT.PROVINCIA = RIF_DESTIN_IMP" + I_Ditta + ".RDI_istat_PROV LEFT JOIN PROV_ISTAT ON PROV_ISTAT.CODICE = RIF_DESTIN_IMP" + I_Ditta + ".RDI_istat_PROV  WHERE RDI_CODDEST=? AND CPROWNUM=?";
                                                        ImpostaParametri(CodDest, RigaDest);
                                                        da.SelectCommand = cm;
                                                        da.Fill(dtDestRifiUbiImp);
                                                        if (dtDestRifiUbiImp != null && dtDestRifiUbiImp.Rows.Count > 0)
                                                        {
                                                            DataRow drDestRifiUbiImp = dtDestRifiUbiImp.Rows[0];
                                                            string TipoAut = drDestRifiUbiImp["RDIAUTO"].ToString().Trim();
                                                            IndirizzoDest = drDestRifiUbiImp["RDI_INDIR"].ToString().Trim();
                                                            AutDest = drDestRifiUbiImp["RDI_AUT_NR"].ToString().Trim();

                                                            if (AutDest != "")
                                                            {
                                                                cm.CommandText = "SELECT COALESCE(RIFNOTA, '') AS RIFNOTA  FROM RIF_TIPODEST" + I_Ditta + " WHERE RIFTIPO=?";
                                                                ImpostaParametri(TipoAut);
                                                                using (OdbcDataReader ie = cm.ExecuteReader())
                                                                {
                                                                    if (ie.Read())
                                                                    {
                                                                        TipoDest = ie["RIFNOTA"].ToString().Trim();
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Used only when no plant row was given.
                                                        IscrDest = drDestRifi["RIFINUNALBO"].ToString().Trim();
                                                    }
                                                }

                                                ModFIR.dati_partenza.destinatario.denominazione = DenominazioneDest;
                                                ModFIR.dati_partenza.destinatario.codice_fiscale = CFDest;
                                                ModFIR.dati_partenza.destinatario.indirizzo.indirizzo = IndirizzoDest;
                                                ModFIR.dati_partenza.destinatario.numero_iscrizione_albo = IscrDest;
                                                ModFIR.dati_partenza.destinatario.autorizzazione.numero = AutDest;
                                                ModFIR.dati_partenza.destinatario.autorizzazione.tipo = TipoDest;
                                            }

                                            // Field 13 sets the activity regardless of whether a
                                            // destination code was given.
                                            ModFIR.dati_partenza.destinatario.attivita = DestAttiv;

                                            // Trasportatore del rifiuto
                                            if (CodTrasp != "" && CodTrasp != "0")
                                            {
                                                Classi.Rentri.ModelliAPI.ModuloFIR.Trasportatori RifiTRasp = new Classi.Rentri.ModelliAPI.ModuloFIR.Trasportatori();
                                                DataTable dtTras = new DataTable();
                                                // Unlike the destination, a carrier code marks the
                                                // form as compiled.
                                                Esito = "Trasportatore del rifiuto (" + Campi[1] + ")";
                                                Compilato = true;
                                                Classi.Common.Funzioni.ScriviLog(Esito, "S");
                                                cm.CommandText = "SELECT COALESCE(RIFDENOMI,'') AS RIFDENOMI, COALESCE(RIFSOGGCODFIS,'') AS RIFSOGGCODFIS, COALESCE(RIFISCRALBO,'') AS RIFISCRALBO  FROM RIF_SOGGETTI" + I_Ditta + " WHERE RIFTIPOSOGG='T' AND RIFSOGGETTO=?";
                                                ImpostaParametri(CodTrasp);
                                                da.SelectCommand = cm;
                                                da.Fill(dtTras);
                                                if (dtTras != null && dtTras.Rows.Count > 0)
                                                {
                                                    DataRow drTran = dtTras.Rows[0];
                                                    DenominazioneDest = drTran["RIFDENOMI"].ToString();
                                                    CFDest = drTran["RIFSOGGCODFIS"].ToString();
                                                    IscrDest = drTran["RIFISCRALBO"].ToString();
                                                }
                                                RifiTRasp.denominazione = DenominazioneDest;
                                                RifiTRasp.codice_fiscale = CFDest;
                                                RifiTRasp.numero_iscrizione_albo = IscrDest;
                                                RifiTRasp.trasportatore_id = 0;
                                                RifiTRasp.tipo_trasporto = "Terrestre";
                                                RifiTRasp.nazione_id = "IT";

                                                ModFIR.dati_partenza.trasportatori.Add(RifiTRasp);
                                            }

                                            // Intermediario/commerciante
                                            Esito = "Intermediario/Commerciante";
                                            DataTable dtInte = new DataTable();
                                            // One query per listed code; codes not found are
                                            // skipped silently.
                                            for (short ic = 0; ic < ListaInterm.Length; ic++)
                                            {
                                                dtInte = new DataTable();
                                                cm.CommandText = "SELECT COALESCE(RIFDENOMI,'') AS RIFDENOMI, COALESCE(RIFSOGGCODFIS, '') AS RIFSOGGCODFIS, COALESCE(RIFISCRALBO, '') AS RIFISCRALBO  FROM RIF_SOGGETTI" + I_Ditta + " WHERE RIFTIPOSOGG='I' AND RIFSOGGETTO=?";
                                                // The raw piece is sent as text; with a space after
                                                // the comma, as in "3, 4", the second code is sent
                                                // as " 4".
                                                ImpostaParametri(ListaInterm[ic]);
                                                da.SelectCommand = cm;
                                                da.Fill(dtInte);
                                                if (dtInte != null && dtInte.Rows.Count > 0)
                                                {
                                                    DataRow drInte = dtInte.Rows[0];

                                                    Classi.Rentri.ModelliAPI.ModuloFIR.Intermediari Interm = new Classi.Rentri.ModelliAPI.ModuloFIR.Intermediari();
                                                    Interm.denominazione = drInte["RIFDENOMI"].ToString();
                                                    Interm.codice_fiscale = drInte["RIFSOGGCODFIS"].ToString();
                                                    Interm.numero_iscrizione_albo = drInte["RIFISCRALBO"].ToString();

                                                    Classi.Common.Funzioni.ScriviLog("Interm.: " + Interm.denominazione, "S");
                                                    ModFIR.dati_partenza.intermediari.Add(Interm);
                                                }
                                            }

                                            //*** Controllo del codice EAR che termini con 99 ***
                                            if (Ispra != "" && Ispra.EndsWith("99"))
                                            {
                                                // An ordinary waste code does not set Compilato, so
                                                // a form carrying only such a code stays Vuoto.
                                                Esito = "Caratteristiche del rifiuto";
                                                Compilato = true;
                                                cm.CommandText = "SELECT RIFDESCER FROM RIF_TABCER WHERE RIFCODCER=?";
                                                ImpostaParametri(Ispra);
                                                using (OdbcDataReader ir = cm.ExecuteReader())
                                                {
                                                    if (ir.Read() && ir["RIFDESCER"] != null)
                                                    {
                                                        ModFIR.dati_partenza.rifiuto.descrizione = ir["RIFDESCER"].ToString().Trim();
                                                    }
                                                }
                                            }

                                            // Any non-empty physical-state code marks the form as
                                            // compiled, even when it has no mapping.
                                            if (CodStatoFisico != "")
                                            {
                                                Esito = "Descrizione stato fisico del rifiuto";
                                                Compilato = true;
                                                DataTable dtFisi = new DataTable();
                                                cm.CommandText = "SELECT RIF_RENTRI  FROM RIF_STATOFISICO  WHERE RIFSTATOFIS=?";
                                                ImpostaParametri(CodStatoFisico);
                                                da.SelectCommand = cm;
                                                da.Fill(dtFisi);
                                                if (dtFisi != null && dtFisi.Rows.Count > 0)
                                                {
                                                    DataRow drFisi = dtFisi.Rows[0];
                                                    StFis = drFisi["RIF_RENTRI"].ToString().Trim();
                                                }
                                            }

                                            // The code from field 2 is written even when empty.
                                            ModFIR.dati_partenza.rifiuto.codice_eer = Ispra.Trim();

                                            if (NumCol != "")
                                            {
                                                // Field 8 "S" marks bulk with no package count; any
                                                // other non-empty text is the package count.
                                                if (NumCol == "S")
                                                {
                                                    ModFIR.dati_partenza.rifiuto.rinfusa = true;
                                                }
                                                else
                                                {
                                                    ModFIR.dati_partenza.rifiuto.numero_colli = NumCol;
                                                    ModFIR.dati_partenza.rifiuto.rinfusa = false;
                                                }
                                            }

                                            ModFIR.dati_partenza.rifiuto.caratteristiche_chimico_fisiche = "";
                                            ModFIR.dati_partenza.rifiuto.stato_fisico = StFis;
                                            // quantita.valore is not set here; only the unit comes
                                            // from field 14.
                                            ModFIR.dati_partenza.rifiuto.verificato_in_partenza = VerificatoPartenza;
                                            ModFIR.dati_partenza.rifiuto.quantita.unita_misura = UnitaMisura;

                                            // provenienza del rifiuto
                                            ModFIR.dati_partenza.rifiuto.provenienza = ProvRifiu;

                                            Classi.Rentri.ModelliAPI.ModuloFIR.DatiTrasporto Trasp = new Classi.Rentri.ModelliAPI.ModuloFIR.DatiTrasporto();

                                            // AggFir and Auto are SQL fragments that always
                                            // contain exactly one marker each, so the UPDATE
                                            // always binds (IdDipAgg, IdMezzoAgg, NumeroFIR) in
                                            // that order.
                                            string AggFir = "";
                                            string IdDipAgg = "0";
                                            if (DatiMovi != "")
                                            {
                                                DataTable dtSquadra = new DataTable();
                                                Compilato = true;
                                                cm.CommandText = "SELECT NOMCOG  FROM Dipendenti" + I_Ditta + " WHERE IdDip = ?";
                                                ImpostaParametri(DatiMovi);
                                                da.SelectCommand = cm;
                                                da.Fill(dtSquadra);
                                                if (dtSquadra != null && dtSquadra.Rows.Count > 0)
                                                {
                                                    Esito = "Dati conducente";
                                                    DataRow drSqua = dtSquadra.Rows[0];

                                                    Trasp.conducente.nome = "";
                                                    Trasp.conducente.cognome = drSqua["NOMCOG"].ToString().Trim();

                                                    // Assegnato becomes "S" only when the employee
                                                    // exists, and IDDip then gets that id.
                                                    AggFir = " IDDip = ?, Assegnato = 'S', ";
                                                    IdDipAgg = DatiMovi;
                                                }
                                                else
                                                {
                                                    // An unknown employee writes IDDip "0" and Assegnato
                                                    // "N" while still marking the form as compiled.
                                                    AggFir = " IDDip = ?, Assegnato = 'N', ";
                                                }
                                            }
                                            else
                                            {
                                                AggFir = " IDDip = ?, Assegnato = 'N', ";
                                            }

                                            // With vehicle and employee both found, the statement
                                            // becomes "SET IDDip = ?, Assegnato = 'S',  IDMezzo =
                                            // ?  WHERE Seriale = ?".
                                            string Auto = "";
                                            string IdMezzoAgg = "0";
                                            if (IdCamion != "")
                                            {
                                                DataTable dtAuto = new DataTable();
                                                Esito = "Trasporto (automezzo)";
                                                Compilato = true;

                                                cm.CommandText = "SELECT C.Targa, COALESCE(R.Targa, '') AS TargaRimorchio  FROM Camion" + I_Ditta + " C LEFT OUTER JOIN Camion" + I_Ditta + " R ON C.IdRimor = R.IdCamion  WHERE C.IdCamion = ?";
                                                ImpostaParametri(IdCamion);
                                                da.SelectCommand = cm;
                                                da.Fill(dtAuto);
                                                if (dtAuto != null && dtAuto.Rows.Count > 0)
                                                {
                                                    Esito = "Dati automezzo";
                                                    DataRow drAuto = dtAuto.Rows[0];

                                                    Trasp.targa_automezzo = drAuto["Targa"].ToString().Trim();
                                                    if (drAuto["TargaRimorchio"].ToString().Trim() != "")
                                                    {
                                                        Trasp.targa_rimorchio = drAuto["TargaRimorchio"].ToString().Trim();
                                                    }
                                                    // The vehicle id is stored only when the vehicle
                                                    // exists; otherwise "0" is bound.
                                                    Auto = " IDMezzo = ? ";
                                                    IdMezzoAgg = IdCamion;
                                                }
                                                else
                                                {
                                                    Auto = " IDMezzo = ? ";
                                                }
                                            }
                                            else
                                            {
                                                Auto = " IDMezzo = ? ";
                                            }

                                            ModFIR.dati_trasporto.Add(Trasp);

                                            // The form's row is updated only when some data were
                                            // compiled; an empty form keeps its row unchanged.
                                            if (Compilato)
                                            {
                                                ModFIR.Vuoto = false;

                                                // Applico la modifica alla tabella RENTRIFIR_GENERATI
                                                Esito = "Aggiornamento tabella RENTRIFIR_GENERATI" + I_Ditta;
                                                // The fragments supply the leading space after SET
                                                // and the comma between the two assignments.
                                                cm.CommandText = "UPDATE RENTRIFIR_GENERATI" + I_Ditta + " SET" + AggFir + Auto + " WHERE Seriale = ?";
                                                ImpostaParametri(IdDipAgg, IdMezzoAgg, NumeroFIR);
                                                cm.ExecuteNonQuery();
                                            }
                                            else
                                            {
                                                // Vuoto true marks a blank form, which is serialized
                                                // with the rest of ModFIR.
                                                ModFIR.Vuoto = true;
                                            }
                                            break;
                                        }
                                    }
                                }

                                // The number is expected in the form "BLOCK PROGRESSIVE", with one
                                // space. PartiNumero[1] throws when there is no space.
                                if (I_PathPDF != "" && NumeroFIR != "")
                                {
                                    // Replaced at once by the result of ModelloFIRObj.
                                    Classi.Rentri.ModelliAPI.ModelloFIR ModRep = new Classi.Rentri.ModelliAPI.ModelloFIR();

                                    Esito = "Generazione PDF";

                                    // The number here is the trimmed result of GeneraFIR, the
                                    // active serial or the caller's value.
                                    string[] PartiNumero = NumeroFIR.Split(' ');

                                    int ProgressivoFIR = Convert.ToInt32(PartiNumero[1]);
                                    IDFIR = PartiNumero[0];

                                    // ModelloFIRObj never returns null; it returns an empty object
                                    // when it fails, which the empty content below tells apart.
                                    ModRep = ModelloFIRObj(IDFIR, ProgressivoFIR);

                                    // A response without content is reported as "ERR|Impossibile
                                    // recuperare il modello PDF|<number>", and no JSON files are
                                    // written.
                                    if (ModRep != null && !string.IsNullOrEmpty(ModRep.content))
                                    {
                                        // Assigned but not used further in this method.
                                        FileJsonMod = ModRep.nome_file;

                                        Classi.Common.Funzioni.ScriviLog("Creazione files JSON", "S");
                                        string JSON = JsonConvert.SerializeObject(ModRep);
                                        // Writes Modello_<number with underscores>.JSON in the PDF
                                        // folder, so "ABC 12" gives "Modello_ABC_12.JSON". An
                                        // existing file is deleted first and then written anew.
                                        if (File.Exists(I_PathPDF + "Modello_" + NumeroFIR.Replace(" ", "_") + ".JSON") == true)
                                        {
                                            File.Delete(I_PathPDF + "Modello_" + NumeroFIR.Replace(" ", "_") + ".JSON");
                                        }
                                        using (StreamWriter sw = new StreamWriter(I_PathPDF + "Modello_" + NumeroFIR.Replace(" ", "_") + ".JSON", false))
                                        {
                                            sw.Write(JSON);
                                        }

                                        // Fir_<number>.JSON holds the ModuloFIR built above,
                                        // written next to the Modello file with the same naming.
                                        string JSONFir = JsonConvert.SerializeObject(ModFIR);
                                        if (File.Exists(I_PathPDF + "Fir_" + NumeroFIR.Replace(" ", "_") + ".JSON") == true)
                                        {
                                            File.Delete(I_PathPDF + "Fir_" + NumeroFIR.Replace(" ", "_") + ".JSON");
                                        }
                                        // GeneraPDF then receives the number, the folder and the
                                        // copy options, and its text becomes the method result.
                                        using (StreamWriter sw = new StreamWriter(I_PathPDF + "Fir_" + NumeroFIR.Replace(" ", "_") + ".JSON", false))
                                        {
                                            sw.Write(JSONFir);
                                        }

                                        // Chiami il gestore del PDF Rentri
                                        // mandando come ingresso numero FIR, cartella PDF e opzioni delle copie
                                        // in uscita mi aspetto e ritorno a questa proc. il nome del pdf compilato
                                        // che potrà essere memorizzato su tabella o passato a Gesp

                                        Esito = GeneraPDF(NumeroFIR, I_PathPDF, DaEvadere);
                                    }
                                    else
                                    {
                                        // Reached also when ModelloFIRObj failed, since it then
                                        // returns an object with no content.
                                        Classi.Common.Funzioni.ScriviLog("Impossibile recuperare il modello PDF", "S");
                                        Esito = "ERR|Impossibile recuperare il modello PDF|" + NumeroFIR;
                                    }
                                }
                                else
                                {
                                    Classi.Common.Funzioni.ScriviLog("PathPDF non configurato o numero FIR vuoto", "S");
                                    // I_PathPDF comes from rentri.DittaRifi.RENTRI_PATH_PDF, so an
                                    // unset folder ends here without contacting the PDF endpoint.
                                    Esito = "ERR|PathPDF non configurato o numero FIR vuoto|" + NumeroFIR;
                                }
                            }
                            else
                            {
                                // Reached when the text before the first space of the number is
                                // empty.
                                Classi.Common.Funzioni.ScriviLog("Blocco FIR non valido o non trovato", "S");
                                Esito = "ERR|Blocco FIR non valido o non trovato|" + NumeroFIR;
                            }

                        }
                        else
                        {
                            // The ERR text from number creation or registration is returned
                            // unchanged.
                            Esito = NumeroFIR;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Every database error, missing row and conversion failure above lands here.
                    Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                    // Esito holds the last stage label at this point, giving
                    // "ERR|<stage>|<message>".
                    Esito = "ERR|" + Esito + "|" + ex.Message;
                }
                finally
                {
                    // The shared command and adapter are disposed and the connection closed
                    // whether the method succeeded or not.
                    cm.Dispose();
                    da.Dispose();
                    cn.Close();
                }
            }
            else
            {
                // The trailing '|' keeps an empty third field, so callers that split on '|' find
                // three parts.
                Esito = "ERR|Stringa di connessione non impostata|";
            }
            Classi.Common.Funzioni.ScriviLog("<<<< GeneraFIRDaGeSpExec()", "S");
            return Esito;
        }


        /// <summary>
        /// Aggiorna la tabella RENTRI_BLOCCHI con i dati richiamati da Rentri
        /// </summary>
        /// <returns></returns>
        public string LeggiElencoBlocchiVirtualiDaGeSp()
        {
            string ritorno = "";


            // The company's VAT number with empty filters: cancelled blocks are excluded because
            // the cancellation flag is not "S", and there is no block or site filter.
            List<Classi.Rentri.ModelliAPI.Blocco> blocchi = ElencoBlocchiList(rentri.Ditta.PIVA.Trim(), "", "", "");

            try
            {
                // One RENTRI_BLOCCHI row is saved per block. ritorno keeps only the last Salva
                // result, and an empty list returns an empty string.
                foreach (Classi.Rentri.ModelliAPI.Blocco item in blocchi)
                {
                    SolteTra.RENTRI_BLOCCHI Rentri = new SolteTra.RENTRI_BLOCCHI();
                    Rentri.DITTA = I_Ditta;
                    Rentri.Blocco = item.codice_blocco;
                    Rentri.Descrizione = item.descrizione;
                    // Blocks marked disattivo are stored with Attivo "N", all others with "S".
                    if (item.disattivo)
                    {
                        Rentri.Attivo = "N";
                    }
                    else
                    {
                        Rentri.Attivo = "S";
                    }

                    Rentri.IscrizioneSito = item.num_iscr_sito;
                    Rentri.FIRVidimati = item.numero_fir_vidimati;
                    // A new Connessione is created for each block from the current
                    // I_StringaConnessione.
                    SolteTra.Connessione x = new SolteTra.Connessione(I_StringaConnessione);
                    // Save results are not checked, so a failed save does not stop the remaining
                    // blocks.
                    ritorno = x.Salva(Rentri);
                    Classi.Common.Funzioni.ScriviLog("Blocco " + item.codice_blocco + " aggiornato", "S");
                }
            }
            catch (Exception ex)
            {
                // An exception stops the remaining blocks; those already saved stay saved.
                Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                ritorno =  "ERR|" + ex.Message;
            }
            return ritorno;
        }


        /// <summary>
        /// Annullamento FIR richiesto da GeSp
        /// </summary>
        /// <param name="NumeroFIR"></param>
        /// <returns></returns>
        public string AnnullaFIRDaGESP(string NumeroFIR)
        {
            // Empty for a blank number; otherwise the remote result, the database save result or
            // ERR text.
            string esito = "";
            string[] PartiNumero;
            string IDFIR = "";
            int Progressivo = 0;

            try
            {
                // A blank number returns an empty string without any call.
                if (NumeroFIR.Trim() != "")
                {
                    // The number must be "BLOCK PROGRESSIVE", otherwise PartiNumero[1] throws.
                    PartiNumero = NumeroFIR.Split(' ');
                    IDFIR = PartiNumero[0];
                    Progressivo = Convert.ToInt32(PartiNumero[1]);

                    //  PartiNumero = IDFIR e Progressivo
                    esito = AnnullaFIR(IDFIR, Progressivo);

                    // The local row is marked cancelled only after a remote reply without "ERR"; a
                    // failed remote cancellation leaves the database unchanged.
                    if (esito.Contains("ERR") == false)
                    {
                        // Se annullamento rentri ok devo provvedere a impostare come annullato
                        // anche su database.
                        SolteTra.RENTRIFIR_GENERATI fir = new SolteTra.RENTRIFIR_GENERATI();
                        SolteTra.Connessione Conn = new SolteTra.Connessione(I_StringaConnessione);
                        // The row is looked up by company and full number; with no row, the remote
                        // reply is returned as is.
                        fir = Conn.CercaRENTRIFIR(I_Ditta, NumeroFIR);
                        if (fir != null)
                        {
                            // Setting Annullato "S" makes GeneraFIRDaGeSpExec create a new form
                            // the next time the same record asks for one, because its lookup
                            // ignores cancelled forms.
                            fir.Annullato = "S";
                            esito = Conn.Salva(fir);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                esito = "ERR|" + ex.Message;
            }

            return esito;
        }


        /// <summary>
        /// Se Gesp ha mandato un FIR cartaceo lo dovrò associare alla scheda movimento invece
        /// di generarlo ex-novo; 
        /// </summary>
        public string CaricaCartaceoDaGESP(string NumeroFIR)
        {
            // Stays empty when the number has no RENTRIFIR_GENERATI row.
            string esito = "";
            Classi.Rentri.ModelliAPI.FirCartaceo FIR = new Classi.Rentri.ModelliAPI.FirCartaceo();

            SolteTra.RENTRIFIR_GENERATI fir = new SolteTra.RENTRIFIR_GENERATI();
            SolteTra.RIF_MOVIM mv = new SolteTra.RIF_MOVIM();
            SolteTra.RIF_SOGGETTI sogg;

            // Uses the connection string and company code stored by InizializzaDLL or by the last
            // GeneraFIRDaGeSpExec call.
            SolteTra.Connessione Conn = new SolteTra.Connessione(this.I_StringaConnessione);
            // A null result skips everything and returns an empty string.
            fir = Conn.CercaRENTRIFIR(this.I_Ditta, NumeroFIR);
            if (fir != null)
            {
                // An AnnoMovimento of 0 means the form is not linked to a movement, which is
                // required for a paper copy.
                if (fir.AnnoMovimento != 0)
                {
                    // il FIR è collegato a un movimento
                    FIR.file_content = File.ReadAllBytes(rentri.DittaRifi.RENTRI_PATH_PDF + "\\" + fir.ScanPDF);
                    // The scanned PDF named in ScanPDF is read from the PDF folder plus a
                    // backslash; a missing file throws out of this method, which has no try block.
                    FIR.nome_file = fir.ScanPDF;
                    FIR.mime = "application/pdf";
                    FIR.numero_fir = fir.Seriale;
                    // The emission date is the row's request time, set when the number was created
                    // or registered.
                    FIR.data_emissione = fir.DataRichiesta;
                    FIR.note = "";



                    // Recupero del movimento collegato alla copia cartacea FIR
                    mv = Conn.CercaMovimentoByChiaveGeSp(this.rentri.DittaRifi.CODDIT, fir.AnnoMovimento, fir.SerieMovimento, fir.NumeroMovimento);
                    // The movement is looked up by company code, year, series and number, the same
                    // key the movement UPDATE above writes.
                    if (mv != null)
                    {
                        // Dati Produttore
                        FIR.produttore.nazione_id = "IT";
                        FIR.produttore.denominazione = "ESEMPIO SERVIZI - S.R.L."; //denominazione del produttore/detentore
                        FIR.produttore.codice_fiscale = rentri.Ditta.PIVA; //codice fiscale del produttore/detentore
                        FIR.produttore.num_iscr_sito = "<NUM_ISCR_SITO>"; //identificativo dell'unità locale così come presente nel portale Rentri

                        // A carrier is added only when RIFTRASPORT is non-zero and the subject
                        // exists; the tax code is taken from the RIFSOGGPIVA column.
                        if (mv.RIFTRASPORT != 0)
                        {
                            sogg = Conn.CercaSoggetto(this.rentri.Ditta.CODDIT, "T", mv.RIFTRASPORT);
                            if (sogg != null)
                            {
                                Classi.Rentri.ModelliAPI.FirCartaceoTrasportatori Tmp = new Classi.Rentri.ModelliAPI.FirCartaceoTrasportatori();
                                Tmp.denominazione = sogg.RIFDENOMI.Trim(); //denominazione del trasportatore
                                // Trim throws on a null column value, and nothing here catches it.
                                Tmp.codice_fiscale = sogg.RIFSOGGPIVA.Trim(); //codice fiscale del trasportatore
                                FIR.trasportatori.Add(Tmp);
                            }
                        }
                        // Each of the four intermediary columns is checked separately, and every
                        // one found is appended in column order.
                        if (mv.RIFINTERM != 0)
                        {
                            sogg = Conn.CercaSoggetto(this.rentri.Ditta.CODDIT, "I", mv.RIFINTERM);
                            if (sogg != null)
                            {
                                Classi.Rentri.ModelliAPI.FirCartaceoIntermediari Tmp = new Classi.Rentri.ModelliAPI.FirCartaceoIntermediari();
                                Tmp.denominazione = sogg.RIFDENOMI.Trim(); //denominazione dell'intermediario
                                Tmp.codice_fiscale = sogg.RIFSOGGPIVA.Trim(); //codice fiscale dell'intermediario
                                FIR.intermediari.Add(Tmp);
                            }
                        }
                        // Same handling as the first intermediary, for the second column.
                        if (mv.RIFINTERM2 != 0)
                        {
                            sogg = Conn.CercaSoggetto(this.rentri.Ditta.CODDIT, "I", mv.RIFINTERM2);
                            if (sogg != null)
                            {
                                Classi.Rentri.ModelliAPI.FirCartaceoIntermediari Tmp = new Classi.Rentri.ModelliAPI.FirCartaceoIntermediari();
                                Tmp.denominazione = sogg.RIFDENOMI.Trim(); //denominazione dell'intermediario
                                Tmp.codice_fiscale = sogg.RIFSOGGPIVA.Trim(); //codice fiscale dell'intermediario
                                FIR.intermediari.Add(Tmp);
                            }
                        }
                        if (mv.RIFINTERM3 != 0)
                        {
                            sogg = Conn.CercaSoggetto(this.rentri.Ditta.CODDIT, "I", mv.RIFINTERM3);
                            if (sogg != null)
                            {
                                Classi.Rentri.ModelliAPI.FirCartaceoIntermediari Tmp = new Classi.Rentri.ModelliAPI.FirCartaceoIntermediari();
                                Tmp.denominazione = sogg.RIFDENOMI.Trim(); //denominazione dell'intermediario
                                Tmp.codice_fiscale = sogg.RIFSOGGPIVA.Trim(); //codice fiscale dell'intermediario
                                FIR.intermediari.Add(Tmp);
                            }
                        }
                        if (mv.RIFINTERM4 != 0)
                        {
                            sogg = Conn.CercaSoggetto(this.rentri.Ditta.CODDIT, "I", mv.RIFINTERM4);
                            if (sogg != null)
                            {
                                Classi.Rentri.ModelliAPI.FirCartaceoIntermediari Tmp = new Classi.Rentri.ModelliAPI.FirCartaceoIntermediari();
                                Tmp.denominazione = sogg.RIFDENOMI.Trim(); //denominazione dell'intermediario
                                Tmp.codice_fiscale = sogg.RIFSOGGPIVA.Trim(); //codice fiscale dell'intermediario
                                FIR.intermediari.Add(Tmp);
                            }
                        }
                        // The upload result, or its ERR text, is returned unchanged.
                        esito = CopiaCartacea(FIR);
                    }
                    else
                    {
                        esito = "ERR|Movimento non trovato";
                    }
                }
                else
                {
                    // Returned when the form row exists but has no movement year.
                    esito = "ERR|FIR non associato a movimento";
                }
            }
            return esito;
        }


        /// <summary>
        /// Genera il PDF del modulo FIR tramite il gestore PDF esterno,
        /// applicando le opzioni delle copie
        /// </summary>
        /// <param name="NumeroFIR"></param>
        /// <param name="PathPDF"></param>
        /// <param name="OpzioniPDF"></param>
        /// <returns></returns>
        private string GeneraPDF(string NumeroFIR, string PathPDF, string OpzioniPDF)
        {
            // Logs the three arguments before building the command line.
            Classi.Common.Funzioni.ScriviLog(">> GeneraPDF(" + NumeroFIR + ", " + PathPDF + ", " + OpzioniPDF +")", "S");

            string Ritorno = "";
            // Relative executable path passed to AvviaEXE as given.
            string NomeDLL = "\\BrireRaPDF\\BrireRaPDF.exe";

            // Arguments are a mode letter F, the quoted form number, the quoted PDF folder and the
            // quoted copy options. A trailing backslash of the folder is doubled so that it does
            // not escape the closing quote.
            string Parametri = "F \"" + NumeroFIR + "\" \"" + PathPDF + (PathPDF.EndsWith("\\") ? "\\" : "") + "\" \"" + OpzioniPDF + "\"";


            // For number "ABC 12", folder C:\pdf\ and options SS, the arguments are F "ABC 12"
            // "C:\pdf\\" "SS".
            Classi.Common.Funzioni.ScriviLog("Avvia EXE: " + NomeDLL + " - " + Parametri, "S");
            // AvviaEXE's result is returned unchanged and becomes the result of
            // GeneraFIRDaGeSpExec.
            Ritorno = Classi.Common.Funzioni.AvviaEXE(NomeDLL, Parametri);
            Classi.Common.Funzioni.ScriviLog("<< GeneraPDF" , "S");

            return Ritorno;
        }


        /// <summary>
        /// Merges several PDF files into one through the same external executable in mode "M".
        /// GeneraFIRDaGESP treats an empty return as success.
        /// </summary>
        private string MergePDF(List<string> ListaPDF, string NomeFilePDF)
        {
            string Ritorno = "";
            string NomeDLL = "\\BrireRaPDF\\BrireRaPDF.exe";

            // The list order is the page order passed to the tool.
            string[] TT = ListaPDF.ToArray();

            // Mode M joins the input files with '+', followed by the output file, each quoted so
            // that paths with spaces stay one argument. Paths that contain '+' would be split
            // wrongly.
            string Parametri = "M \"" + string.Join("+", TT) + "\" \"" + NomeFilePDF + "\"";

            // ListaPDF.ToString() writes the list's type name, not the file names; the file names
            // appear only in Parametri.
            Classi.Common.Funzioni.ScriviLog(">> MergePDF("+ ListaPDF.ToString() + ", " + NomeFilePDF + ")", "S");
            // Returns AvviaEXE's text unchanged; the batch caller wraps any non-empty text in an
            // "ER|" result.
            Ritorno = Classi.Common.Funzioni.AvviaEXE(NomeDLL, Parametri);
            Classi.Common.Funzioni.ScriviLog("<< MergePDF",  "S");

            return Ritorno;
        }
    }
}
