/*
 * Wraps the formulari and codifiche endpoints of the registry's REST API as methods that take and
 * return plain strings. Most methods build a URL from the shared Rentri client's endpoint root and
 * API version and send it through Interroga. They then reduce the reply to "OK|value" or
 * "ER|message", so a caller splits on the first "|". Request bodies arrive as base64 of UTF-8
 * JSON; they are decoded, bound to a request model and serialized again without null members
 * before sending. Write calls answer with a transaction id whose outcome is read later with
 * EsitoTransazione, and FirmaXFIR chains the hash, authorisation, signing and upload steps into
 * one call.
 */
using System;
using System.Data.Odbc;
using System.Security.Cryptography.X509Certificates;
using BrireRa;
using BrireRa.Classi.Common;
using Newtonsoft.Json;
using System.Text;
using System.IO;
using BrireRa.Classi.Rentri.ModelliAPI.XFIR;
using RaltaRo.Classi.Rentri.ModelliAPI.XFIR;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace BrireRa
{
    /// <summary>
    /// Holds no state apart from the shared client and the two strings kept by InizializzaDLL. Most
    /// public methods catch their own exceptions and report them as "ER|" results instead of
    /// throwing.
    /// </summary>
    public class XFIR
                
    {
        /// <summary>
        /// Shared client for the requests: URLs read its EndPointRoot and DittaRifi settings (API
        /// version, certificate path, PDF folder, demo flag), and traffic goes through its
        /// Interroga methods. This class reads those values but never assigns them.
        /// </summary>
        public Rentri rentri = new Rentri();
        /// <summary>
        /// Kept only so FirmaXFIR can initialise its own CA_Rentri client with the same firm and
        /// connection string; empty until InizializzaDLL runs.
        /// </summary>
        private String I_StringaConnessione = "";
        private String I_Ditta = "";

        private OdbcConnection cn = new OdbcConnection();
        private OdbcCommand cm = new OdbcCommand();
        private OdbcDataAdapter da = new OdbcDataAdapter();

        /// <summary>
        /// Forwards both values to the shared client and returns its status text unchanged, then
        /// stores them for FirmaXFIR. The values are stored even when the client reports a failure,
        /// so check the returned status before using the other methods.
        /// </summary>
        public String InizializzaDLL(String Ditta, String StringaConnessione)
        {
            String StatusRitorno = "";
            StatusRitorno = rentri.InizializzaDLL(Ditta, StringaConnessione);
            I_Ditta = Ditta;
            I_StringaConnessione = StringaConnessione;
            return StatusRitorno;
        }

        /// <summary>
        /// Creates a new form in the given block. On success the result is "OK|" plus the
        /// transaction id the registry assigns, and EsitoTransazione reads its outcome later. Empty
        /// arguments give "ER|Dati di input incompleti"; a null JSON_XFIR passes the empty test and
        /// fails in the base64 decode, which lands in the catch.
        /// </summary>
        public String GeneraXFIR(String CodiceBlocco, String JSON_XFIR)
        {
            String StatusRitorno = "";
            try
            {
                if(CodiceBlocco != "" && JSON_XFIR != "")
                {
                    // Decoding first means a string that isn't valid base64 throws FormatException
                    // here, before any request is made, and the caller gets "ER|" with a line
                    // break and the exception message.
                    byte[] base64DecodedBytes = System.Convert.FromBase64String(JSON_XFIR);
                    JSON_XFIR = System.Text.Encoding.UTF8.GetString(base64DecodedBytes);

                    // The block code is the only query parameter and, unlike the form numbers
                    // elsewhere, keeps any spaces it contains.
                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/?codice_blocco=" + CodiceBlocco;
                
                    // Binding to ModuloXFIRRequest and serializing again sends only members the
                    // model defines: Json.NET's default binding drops unknown JSON properties, and
                    // NullValueHandling.Ignore drops null members. Adding a field to the payload
                    // therefore means adding it to the model.
                    ModuloXFIRRequest XFIRObj = JsonConvert.DeserializeObject<ModuloXFIRRequest>(JSON_XFIR);

                    string JsonContent = JsonConvert.SerializeObject(XFIRObj, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    // Interroga returns the response body as a string; it is parsed only for
                    // transazione_id, so no other content of the reply reaches the result.
                    StatusRitorno = rentri.Interroga(Url, "POST", JsonContent);

                    // The object is null for an empty body or a JSON null literal; a body that
                    // isn't JSON makes DeserializeObject throw, and the catch turns that into
                    // "ER|".
                    VidimazioneXFIRResponse TransazioneXFIR = JsonConvert.DeserializeObject<VidimazioneXFIRResponse>(StatusRitorno);

                    if(TransazioneXFIR != null)
                    {
                        Funzioni.ScriviLog(TransazioneXFIR.transazione_id,"S");
                        StatusRitorno = "OK|" + TransazioneXFIR.transazione_id;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                        StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Dati di input incompleti","S");
                    StatusRitorno = "ER|Dati di input incompleti";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                // Exception results put a line break between "ER|" and the message, unlike the
                // fixed error texts, so a caller splitting on "|" gets a message that starts with
                // a newline.
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Fetches the full form by number with GET and returns "OK|" plus the raw body. The prefix
        /// only means that Interroga returned; the body isn't parsed here.
        /// </summary>
        public String Dettaglio(String NumeroXFIR)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroXFIR != "")
                {
                    // Spaces are stripped from the form number before it becomes a path segment,
                    // for example "XX 1234" becomes "XX1234". No other escaping is applied.
                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR.Replace(" ", "");
                
                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = "OK|" + rentri.Interroga(Url, "GET");
                }
                else
                {
                    Funzioni.ScriviLog("Numero FIR non specificato","S");
                    StatusRitorno = "ER|Numero FIR non specificato";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Reads the outcome of an asynchronous transaction from .../{id}/result, and Proprieta
        /// picks what is returned. "NUMERO_FIR" or "QR_CODE_BYTES" (in any case) return "OK|" plus
        /// that field of esito. Any other non-empty value, such as the "*" that FirmaXFIR passes,
        /// matches no case and returns "OK|" plus the whole JSON body. An empty Proprieta skips
        /// parsing and returns the body with no prefix.
        /// </summary>
        public String EsitoTransazione(String TransazioneID, String Proprieta)
        {
            String StatusRitorno = "";
            EsitoTransazioneXFIRResponse EsitoTransazioneObj = new EsitoTransazioneXFIRResponse();

            if(!string.IsNullOrEmpty(TransazioneID))
            {
                try
                {
                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + TransazioneID + "/result";
                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "GET");
                    // A null body yields the "ER|Impossibile…" result; Proprieta comes into play
                    // only when a body exists.
                    if(StatusRitorno != null)
                    {
                        if(Proprieta != "")
                        {
                            EsitoTransazioneObj = JsonConvert.DeserializeObject<EsitoTransazioneXFIRResponse>(StatusRitorno);
                            if(EsitoTransazioneObj != null)
                            {
                                // Example: Proprieta "numero_fir" is upper-cased to "NUMERO_FIR",
                                // so the result is "OK|" followed by esito.numero_fir. If esito
                                // itself is null, the field access throws, and the catch returns
                                // the generic validation error with the id.
                                switch(Proprieta.ToUpper())
                                {
                                    case "NUMERO_FIR":
                                        StatusRitorno = EsitoTransazioneObj.esito.numero_fir;
                                        break;
                                    case "QR_CODE_BYTES":
                                        StatusRitorno = EsitoTransazioneObj.esito.qr_code_bytes;
                                        break;
                                }

                                // Reached for any Proprieta, whether it matched or not, so an
                                // unmatched one wraps the untouched body.
                                StatusRitorno = "OK|" + StatusRitorno;
                            }
                            else
                            {
                                StatusRitorno = "ER|Errore durante la decodifica della risposta";
                            }
                        }
                    }
                    else
                    {
                        StatusRitorno = "ER|Impossibile recuperare l'esito della transazione " + TransazioneID;
                    }
                }
                catch(Exception ex)
                {
                    Funzioni.ScriviLog(ex.Message,"S");
                    // The exception message is only logged; the caller gets a fixed text carrying
                    // the transaction id, not the cause.
                    StatusRitorno = "ER|Errore nella richiesta di validazione della transazione " + TransazioneID;
                }
            }
            else
            {
                Funzioni.ScriviLog("Transazione ID vuota","S");
                StatusRitorno = "ER|Transazione ID vuota";
            }

            return StatusRitorno;
        }

        /// <summary>
        /// Reads only the form's current state from .../{numero}/stato and returns "OK|" plus
        /// stato_formulario. Unlike Dettaglio, it rejects both null and empty numbers before the
        /// request. Exceptions return a fixed text with the number, and the cause goes only to the
        /// log.
        /// </summary>
        public String VerificaStato(String NumeroXFIR)
        {
            String StatusRitorno = "";

            if(!string.IsNullOrEmpty(NumeroXFIR))
            {
                try
                {
                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR.Replace(" ", "") + "/stato";
                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "GET");
                    StatoXFIRResponse StatoXFIR = JsonConvert.DeserializeObject<StatoXFIRResponse>(StatusRitorno);
                    if(StatoXFIR != null)
                    {
                        Funzioni.ScriviLog(StatoXFIR.stato_formulario,"S");
                        StatusRitorno = "OK|" + StatoXFIR.stato_formulario;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare lo stato del XFIR","S");
                        StatusRitorno = "ER|Impossibile recuperare lo stato del XFIR";
                    }
                }
                catch(Exception ex)
                {
                    Funzioni.ScriviLog(ex.Message,"S");
                    StatusRitorno = "ER|Errore nella richiesta di stato XFIR " + NumeroXFIR;
                }
            }
            else
            {
                Funzioni.ScriviLog("Numero XFIR vuoto","S");
                StatusRitorno = "ER|Numero XFIR vuoto";
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Looks up a code table by name under the codifiche path rather than formulari, and
        /// returns "OK|" plus the raw JSON body. The name is inserted as given, without removing
        /// spaces.
        /// </summary>
        public String Codifiche(String Codifica)
        {
            String StatusRitorno = "";
            if(!string.IsNullOrEmpty(Codifica))
            {
                try
                {
                    String Url = rentri.EndPointRoot + "codifiche/" + rentri.DittaRifi.RENTRI_API_VER + "/lookup/" + Codifica;
                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "GET");
                    if(StatusRitorno != null)
                    {
                        StatusRitorno = "OK|" + StatusRitorno;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare la codifica specificata","S");
                        StatusRitorno = "ER|Impossibile recuperare la codifica specificata";
                    }
                }
                catch(Exception ex)
                {
                    Funzioni.ScriviLog(ex.Message,"S");
                    StatusRitorno = "ER|Errore nella richiesta della codifica " + Codifica;
                }
            }
            else
            {
                Funzioni.ScriviLog("Tipo codifica vuoto","S");
                StatusRitorno = "ER|Tipo codifica vuoto";
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Lists forms that match filters sent as base64 JSON. A filter is added to the query
        /// string only when it is not empty, with spaces removed and no URL encoding. When
        /// identificativo_soggetto is present it suppresses num_iscr_sito, so at most one of the
        /// two is sent. With no filters the URL ends with a bare slash and no query.
        /// </summary>
        public String ElencoFormulari(String JSON_Filtri)
        {
            String StatusRitorno = "";
            String Parameters = "";
            // Separator stays empty until the first parameter is written, so "&" goes only between
            // parameters, never before the first.
            String Separator = "";

            try
            {
                byte[] base64DecodedBytes = System.Convert.FromBase64String(JSON_Filtri);
                JSON_Filtri = System.Text.Encoding.UTF8.GetString(base64DecodedBytes);

                ElencoFormulariRequest ElencoFormulariRequestObj = JsonConvert.DeserializeObject<ElencoFormulariRequest>(JSON_Filtri);
                // A decoded body of JSON null gives a null object and the "Filtri non specificati"
                // result rather than an unfiltered list.
                if(ElencoFormulariRequestObj != null)
                {
                    if(ElencoFormulariRequestObj.codice_blocco != "")
                    {
                        Parameters = Parameters + "codice_blocco=" + ElencoFormulariRequestObj.codice_blocco.Replace(" ", "");
                        Separator = "&";
                    }
                
                    if(ElencoFormulariRequestObj.codice_eer != "")
                    {
                        Parameters = Parameters + Separator + "codice_eer=" + ElencoFormulariRequestObj.codice_eer.Replace(" ", "");
                        Separator = "&";
                    }

                    if(ElencoFormulariRequestObj.numero_fir != "")
                    {
                        Parameters = Parameters + Separator + "numero_fir=" + ElencoFormulariRequestObj.numero_fir.Replace(" ", "");
                        Separator = "&";
                    }

                    // The else branch makes these two filters exclusive: num_iscr_sito is looked
                    // at only when identificativo_soggetto is empty.
                    if(ElencoFormulariRequestObj.identificativo_soggetto != "")
                    {
                        Parameters = Parameters + Separator + "identificativo_soggetto=" + ElencoFormulariRequestObj.identificativo_soggetto.Replace(" ", "");
                        Separator = "&";
                    }
                    else
                    {
                        if(ElencoFormulariRequestObj.num_iscr_sito != "")
                        {
                            Parameters = Parameters + Separator + "num_iscr_sito=" + ElencoFormulariRequestObj.num_iscr_sito.Replace(" ", "");
                            Separator = "&";
                        }
                    }

                    if(ElencoFormulariRequestObj.data_emissione_da != "")
                    {
                        Parameters = Parameters + Separator + "data_emissione_da=" + ElencoFormulariRequestObj.data_emissione_da.Replace(" ", "");
                        Separator = "&";
                    }

                    if(ElencoFormulariRequestObj.data_emissione_a != "")
                    {
                        Parameters = Parameters + Separator + "data_emissione_a=" + ElencoFormulariRequestObj.data_emissione_a.Replace(" ", "");
                        Separator = "&";
                    }

                    // Worked example: codice_blocco "AB 1" and numero_fir "F 2" give
                    // "codice_blocco=AB1&numero_fir=F2". The "?" added here makes the URL end
                    // ".../formulari/{version}/?codice_blocco=AB1&numero_fir=F2".
                    if(Parameters != "")
                    {
                        Parameters = "?" + Parameters;
                    }

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + Parameters;

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    // As in Dettaglio, the body is not parsed; the caller gets "OK|" plus whatever
                    // Interroga returned.
                    StatusRitorno = "OK|" + rentri.Interroga(Url, "GET");
                }
                else
                {
                    Funzioni.ScriviLog("Filtri non specificati","S");
                    StatusRitorno = "ER|Filtri non specificati";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// GETs .../{numero}/pdf and returns "OK|" plus the response text as is. Nothing is decoded
        /// or written to disk here, unlike DownloadXFIR, which saves the file.
        /// </summary>
        public String StampaPDF(String NumeroXFIR)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroXFIR != "")
                {
                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR.Replace(" ", "") + "/pdf";
                
                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");

                    StatusRitorno = "OK|" + rentri.Interroga(Url, "GET");
                }
                else
                {
                    Funzioni.ScriviLog("Numero FIR non specificato","S");
                    StatusRitorno = "ER|Numero FIR non specificato";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Posts quantity data for an existing form to .../{numero}/quantita, using the same
        /// decode, bind and serialize steps as GeneraXFIR, and returns "OK|" plus the transaction
        /// id. If either argument is empty the result is the "Numero FIR non specificato" text,
        /// even when only the JSON is missing.
        /// </summary>
        public String ImpostaQuantita(String NumeroXFIR, String JSON_Quantita)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroXFIR != "" && JSON_Quantita != "")
                {
                    byte[] base64DecodedBytes = System.Convert.FromBase64String(JSON_Quantita);
                    JSON_Quantita = System.Text.Encoding.UTF8.GetString(base64DecodedBytes);

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR.Replace(" ", "") + "/quantita";
                
                    QuantitaXFIRRequest QuantitaXFIRRequestObj = JsonConvert.DeserializeObject<QuantitaXFIRRequest>(JSON_Quantita);

                    string JsonContent = JsonConvert.SerializeObject(QuantitaXFIRRequestObj, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "POST", JsonContent);

                    VidimazioneXFIRResponse TransazioneXFIR = JsonConvert.DeserializeObject<VidimazioneXFIRResponse>(StatusRitorno);

                    if(TransazioneXFIR != null)
                    {
                        Funzioni.ScriviLog(TransazioneXFIR.transazione_id,"S");
                        StatusRitorno = "OK|" + TransazioneXFIR.transazione_id;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                        StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Numero FIR non specificato","S");
                    StatusRitorno = "ER|Numero FIR non specificato";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Posts departure transport data to .../{numero}/trasporto, bound to DatiTrasportoPartenza
        /// so only that model's non-null members are sent. The result is "OK|" plus the transaction
        /// id for EsitoTransazione.
        /// </summary>
        public String AggiungiDatiTrasporto(String NumeroXFIR, String JSON_DatiTrasporto)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroXFIR != "" && JSON_DatiTrasporto != "")
                {
                    byte[] base64DecodedBytes = System.Convert.FromBase64String(JSON_DatiTrasporto);
                    JSON_DatiTrasporto = System.Text.Encoding.UTF8.GetString(base64DecodedBytes);

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR.Replace(" ", "") + "/trasporto";
                
                    DatiTrasportoPartenza DatiTrasportoObj = JsonConvert.DeserializeObject<DatiTrasportoPartenza>(JSON_DatiTrasporto);

                    string JsonContent = JsonConvert.SerializeObject(DatiTrasportoObj, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "POST", JsonContent);

                    VidimazioneXFIRResponse TransazioneXFIR = JsonConvert.DeserializeObject<VidimazioneXFIRResponse>(StatusRitorno);

                    if(TransazioneXFIR != null)
                    {
                        Funzioni.ScriviLog(TransazioneXFIR.transazione_id,"S");
                        StatusRitorno = "OK|" + TransazioneXFIR.transazione_id;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                        StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Dati di input incompleti","S");
                    StatusRitorno = "ER|Dati di input incompleti";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// GETs .../{numero}/xfir, decodes the base64 content field of the reply and writes it to
        /// disk. It then returns "OK|" plus the full JSON body, content included.
        /// </summary>
        public String DownloadXFIR(String NumeroXFIR)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroXFIR != "")
                {
                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR.Replace(" ", "") + "/xfir";
                
                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");

                    StatusRitorno = rentri.Interroga(Url, "GET");

                    // If the body deserializes to null or lacks content, the next lines throw and
                    // the catch returns "ER|". The file is written only after a successful decode.
                    StampaXFIRResponse XFIRResponse = JsonConvert.DeserializeObject<StampaXFIRResponse>(StatusRitorno);
                    byte[] base64DecodedBytes = System.Convert.FromBase64String(XFIRResponse.content);
                    // The folder and nome_file are joined by plain concatenation, so
                    // RENTRI_PATH_PDF needs its trailing separator. WriteAllBytes overwrites any
                    // existing file with that name.
                    System.IO.File.WriteAllBytes(rentri.DittaRifi.RENTRI_PATH_PDF + XFIRResponse.nome_file, base64DecodedBytes);
                    StatusRitorno = "OK|" + StatusRitorno;
                }
                else
                {
                    Funzioni.ScriviLog("Numero FIR non specificato","S");
                    StatusRitorno = "ER|Numero FIR non specificato";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Asks the registry to compute the hash to sign for a form, posting the firm's public
        /// certificate (DER, base64) and the signature type to .../{numero}/hash. The result is
        /// "OK|" plus a transaction id, not the hash. The digest and its token come later from
        /// EsitoTransazione, which is how FirmaXFIR uses this method.
        /// </summary>
        public String CalcoloCodiceHASH(String NumeroFIR, String TipoFirma)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroFIR != "" && TipoFirma != "")
                {
                    // The .CER name comes from the configured .P12 path. Example:
                    // "C:\certs\firm.P12" becomes "C:\certs\firm.CER", and the substring after the
                    // last backslash leaves "firm.CER". The index is taken on the unreplaced path
                    // but still fits, because ".P12" and ".CER" have the same length. Replace is
                    // case-sensitive, so a ".p12" path keeps its extension.
                    string CertificateFile = rentri.DittaRifi.RENTRI_PATH_P12.Trim().Replace(".P12", ".CER").Substring(rentri.DittaRifi.RENTRI_PATH_P12.Trim().LastIndexOf("\\") + 1);
                    string CertificateBase64 = "";
                    // The application folder is tried first. If the file isn't there, the bare
                    // name is passed on and X509Certificate2 resolves it against the current
                    // working directory.
                    if(File.Exists(AppDomain.CurrentDomain.BaseDirectory + CertificateFile))
                    {
                        CertificateFile = AppDomain.CurrentDomain.BaseDirectory + CertificateFile;
                    }
                    Funzioni.ScriviLog(CertificateFile,"S");
                    var Certificate = new X509Certificate2(CertificateFile);
                    // Export with X509ContentType.Cert writes only the public DER certificate,
                    // without any private key.
                    var CertificateBytes = Certificate.Export(X509ContentType.Cert);
                    CertificateBase64 = Convert.ToBase64String(CertificateBytes);
                
                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroFIR.Replace(" ", "") + "/hash";

                    CodificaHashRequest CodificaHashRequestObj = new CodificaHashRequest();
                    CodificaHashRequestObj.certificato = CertificateBase64;
                    // tipo_firma is sent exactly as the caller gave it; this method only checks
                    // that it is not empty.
                    CodificaHashRequestObj.tipo_firma = TipoFirma;
                    string JsonContent = JsonConvert.SerializeObject(CodificaHashRequestObj, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "POST", JsonContent);

                    VidimazioneXFIRResponse TransazioneXFIR = JsonConvert.DeserializeObject<VidimazioneXFIRResponse>(StatusRitorno);

                    if(TransazioneXFIR != null)
                    {
                        Funzioni.ScriviLog(TransazioneXFIR.transazione_id,"S");
                        StatusRitorno = "OK|" + TransazioneXFIR.transazione_id;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                        StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Dati di input incompleti","S");
                    StatusRitorno = "ER|Dati di input incompleti";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Signs a form in four remote steps, in a fixed order. First the registry computes the
        /// hash and hands out a token. Next the signing credentials are authorised. The
        /// authorisation is polled until a SAD arrives or it expires, then the digest is signed.
        /// Finally the signature is posted back with the token. Each step needs the output of the
        /// one before, so the order cannot change. Any "ER" result stops the chain and is returned.
        /// </summary>
        public String FirmaXFIR(String NumeroXFIR, String credentials_id, String TipoFirma)
        {
            // StatusRitorno stays empty unless a branch sets it. When the authorise reply doesn't
            // deserialize, no branch does, and the method returns an empty string.
            String StatusRitorno = "";
            String Risposta = "";
            String SignatureDigestToSign = "";

            // A separate client for the signing service, initialised from the values
            // InizializzaDLL stored. If InizializzaDLL was never called on this instance, it
            // receives two empty strings.
            CA_Rentri CARentri = new CA_Rentri();
            CARentri.InizializzaDLL(I_Ditta, I_StringaConnessione);

            /// STEP 0 - CALCOLO HASH
            Funzioni.ScriviLog("CalcoloCodiceHASH > Params: " + NumeroXFIR + "," + TipoFirma, "S");
            // CalcoloCodiceHASH returns "OK|" plus a transaction id, not the digest; that id is
            // what the next step queries.
            SignatureDigestToSign = CalcoloCodiceHASH(NumeroXFIR, TipoFirma);
            Funzioni.ScriviLog("CalcoloCodiceHASH > Result: " + SignatureDigestToSign, "S");

            // Only an "OK" prefix continues. Any other reply from the hash step is replaced by a
            // fixed message rather than passed through.
            if(SignatureDigestToSign != null && SignatureDigestToSign.StartsWith("OK"))
            {
                // Strips the prefix, leaving the bare transaction id in a variable that later
                // holds the digest itself.
                SignatureDigestToSign = SignatureDigestToSign.Replace("OK|", "");

                /// STEP 0.1 - REFRESH ESITO CALCOLO HASH
                System.Threading.Thread.Sleep(1000);
                // One query after a one-second pause, with no retry. Passing "*" matches no
                // property, so EsitoTransazione returns "OK|" plus the whole result JSON, which
                // the next lines parse. A non-OK reply is returned to the caller unchanged.
                Risposta = EsitoTransazione(SignatureDigestToSign, "*");
                Funzioni.ScriviLog("EsitoTransazione(" + SignatureDigestToSign + "): " + Risposta, "S");
                if(Risposta != null && Risposta.StartsWith("OK"))
                {
                    Risposta = Risposta.Replace("OK|", "");
                    // The parsed result supplies two values used later: esito.digest_to_sign, the
                    // base64 digest the signing service signs, and esito.token, which the final
                    // upload must carry. A null object or a true errore flag stops the chain with
                    // a fixed error message.
                    EsitoGetHashPerFirmaResponse EsitoGetHashPerFirmaResponseObj = JsonConvert.DeserializeObject<EsitoGetHashPerFirmaResponse>(Risposta);

                    if(EsitoGetHashPerFirmaResponseObj != null && !EsitoGetHashPerFirmaResponseObj.errore)
                    {
                        /// STEP 1 - AUTORIZZAZIONE
                        SignatureDigestToSign = EsitoGetHashPerFirmaResponseObj.esito.digest_to_sign;
                        System.Threading.Thread.Sleep(1000);
                        Funzioni.ScriviLog("AutorizzaCredenziali > Params: " + credentials_id + "," + NumeroXFIR + "," + TipoFirma + "," + SignatureDigestToSign , "S");
                        // AutorizzaCredenziali gets the credential id, form number, signature type
                        // and digest. Its "OK|" JSON carries the handle to poll and expires_in,
                        // which sets the polling deadline below.
                        Risposta = CARentri.AutorizzaCredenziali(credentials_id, NumeroXFIR, TipoFirma, SignatureDigestToSign);
                        Funzioni.ScriviLog("AutorizzaCredenziali > Result: " + Risposta, "S");

                        // HashSignature stays empty on every failure path between here and the
                        // signing call, and the final upload runs only when it holds a value.
                        String HashSignature = "";
                        if(Risposta != null && Risposta.StartsWith("OK"))
                        {
                            Risposta = Risposta.Replace("OK|", "");
                            CARentriAuthorizeResponse CARentriAuthorizeResponseObj = JsonConvert.DeserializeObject<CARentriAuthorizeResponse>(Risposta);
                            if(CARentriAuthorizeResponseObj != null)
                            {
                            
                                /// STEP 3 - VERIFICA AUTORIZZAZIONE
                                bool bEnd = false;
                                bool bTimeout = false;
                                // The wait ends when the authorisation expires, expires_in seconds
                                // after the authorisation reply.
                                DateTime scadenza = DateTime.Now.AddSeconds(CARentriAuthorizeResponseObj.expires_in);
                                // Worked example: expires_in 30 sets the deadline 30 seconds after
                                // the authorise reply. Each OK poll is followed by a 5-second wait
                                // and a deadline check, so after this 1-second wait about six
                                // polls fit before the loop ends with bTimeout. A granted SAD
                                // still waits its 5 seconds before leaving the loop.
                                System.Threading.Thread.Sleep(1000);
                                Funzioni.ScriviLog("Ciclo di recupero stato autorizzazione...","S");
                                while(bEnd == false && bTimeout == false)
                                {
                                    // Every iteration polls with the same handle from the
                                    // authorise reply; no new authorisation is requested inside
                                    // the loop.
                                    Risposta = CARentri.VerificaAutorizzazioneCredenziali(CARentriAuthorizeResponseObj.handle);
                                    if(Risposta != null && Risposta.StartsWith("OK"))
                                    {
                                        Risposta = Risposta.Replace("OK|", "");
                                        Funzioni.ScriviLog("VerificaAutorizzazioneCredenziali > Result: OK", "S");

                                        // A status reply that parses but has no sad keeps the loop
                                        // going; one that parses to null ends it at once as a
                                        // timeout.
                                        CARentriAuthorizeResponse CARentriAuthorizeStatusResponseObj = JsonConvert.DeserializeObject<CARentriAuthorizeResponse>(Risposta);
                                        if(CARentriAuthorizeStatusResponseObj != null)
                                        {
                                            // The SAD granted here ends the wait, and the signing
                                            // call below uses it.
                                            if(!string.IsNullOrEmpty(CARentriAuthorizeStatusResponseObj.sad))
                                            {
                                                Funzioni.ScriviLog("Autorizzazione concessa", "S");
                                                // The granted SAD is copied onto the first authorise
                                                // object, and that object's sad field is what
                                                // FirmaHash receives below.
                                                CARentriAuthorizeResponseObj.sad = CARentriAuthorizeStatusResponseObj.sad;
                                            
                                                bEnd = true;
                                            }
                                        }
                                        else
                                        {
                                            bTimeout = true;
                                        }
                                        System.Threading.Thread.Sleep(5000);
                                        if(bEnd == false && DateTime.Now > scadenza)
                                        {
                                            bTimeout = true;
                                        }
                                    }
                                    else
                                    {
                                        // A non-OK poll ends the wait immediately and is reported
                                        // as the generic not-granted-or-expired error, not with
                                        // the poll's own text.
                                        Funzioni.ScriviLog("Errore verifica:" + Risposta, "S");
                                        bTimeout = true;
                                    }
                                }
                                // Every failed or expired exit from the loop sets bTimeout, so a
                                // false value here means the SAD was granted.
                                if(bTimeout == false)
                                {
                                    if(bEnd == true)
                                    {
                                        /// STEP 2 - FIRMA HASH
                                        Funzioni.ScriviLog("FirmaHash > Params: " + credentials_id + "," + SignatureDigestToSign, "S");
                                        // FirmaHash signs the digest from the registry using the
                                        // credential id and the granted SAD; its "OK|" JSON holds
                                        // a signatures array.
                                        Risposta = CARentri.FirmaHash(credentials_id, CARentriAuthorizeResponseObj.sad, SignatureDigestToSign);
                                        Funzioni.ScriviLog("FirmaHash > Result: " + Risposta, "S");
                                        if(Risposta != null && Risposta.StartsWith("OK"))
                                        {
                                            Risposta = Risposta.Replace("OK|", "");
                                            CARentriFirmaHashResponse CARentriFirmaHashResponseObj = JsonConvert.DeserializeObject<CARentriFirmaHashResponse>(Risposta);

                                            if (CARentriFirmaHashResponseObj != null)
                                            {
                                                // Only the first entry of signatures is used; it is
                                                // the base64 signature decoded for the upload below.
                                                HashSignature = CARentriFirmaHashResponseObj.signatures[0];
                                                Funzioni.ScriviLog("Firma: " + HashSignature, "S");
                                            }
                                            else
                                            {
                                                Funzioni.ScriviLog("Nessuna firma disponibile","S");
                                                StatusRitorno = "ER|Nessuna firma disponibile";
                                            }
                                        }
                                        else
                                        {
                                            // A failed signing call passes its own "ER|" text
                                            // through unchanged.
                                            StatusRitorno = Risposta;
                                        }
                                    }
                                    else
                                    {
                                        Funzioni.ScriviLog("Credenziali " + credentials_id + " non autorizzate", "S");
                                        StatusRitorno = "ER|Credenziali " + credentials_id + " non autorizzate";
                                    }
                                }
                                else
                                {
                                    Funzioni.ScriviLog("Autorizzazione non concessa o limite di tempo scaduto", "S");
                                    StatusRitorno = "ER|Autorizzazione non concessa o limite di tempo scaduto";
                                }
                            }
                        }
                        else
                        {
                            // A failed authorise call likewise returns its own reply text to the
                            // caller.
                            StatusRitorno = Risposta;
                        }

                        // The upload step runs only when a signature was obtained. It posts to
                        // .../{numero}/acquisizione-firma and, except in demo mode, reads the
                        // outcome so the caller receives the result JSON.
                        if(HashSignature != "")
                        {
                            try
                            {
                                // Same .P12-to-.CER derivation and folder lookup as in
                                // CalcoloCodiceHASH, so the upload sends the same certificate that
                                // was sent for the hash.
                                string CertificateFile = rentri.DittaRifi.RENTRI_PATH_P12.Trim().Replace(".P12", ".CER").Substring(rentri.DittaRifi.RENTRI_PATH_P12.Trim().LastIndexOf("\\") + 1);
                                if(File.Exists(AppDomain.CurrentDomain.BaseDirectory + CertificateFile))
                                {
                                    CertificateFile = AppDomain.CurrentDomain.BaseDirectory + CertificateFile;
                                }
                                String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR.Replace(" ", "") + "/acquisizione-firma";
                                var Certificate = new X509Certificate2(CertificateFile);
                                var CertificateBytes = Certificate.Export(X509ContentType.Cert);
                                var DigestBytes = System.Convert.FromBase64String(SignatureDigestToSign);
                                var SignatureBytes = System.Convert.FromBase64String(HashSignature);

                                FirmaRequest FirmaRequestObj = new FirmaRequest();
                                // The token comes from the hash-step result and ties this upload
                                // to the digest computed earlier.
                                FirmaRequestObj.token = EsitoGetHashPerFirmaResponseObj.esito.token;
                                FirmaRequestObj.certificato = System.Convert.ToBase64String(CertificateBytes);
                                // firma holds raw bytes; Json.NET writes a byte array as a base64
                                // string, so the body carries the signature in base64 again.
                                FirmaRequestObj.firma = SignatureBytes;
                                // An empty string is not null, so NullValueHandling.Ignore keeps
                                // this member, and the body sends identificativo_utente as an
                                // empty value.
                                FirmaRequestObj.identificativo_utente = "";
                                FirmaRequestObj.tipo_firma = TipoFirma;

                                string JsonContent = JsonConvert.SerializeObject(FirmaRequestObj, new JsonSerializerSettings
                                {
                                    NullValueHandling = NullValueHandling.Ignore
                                });

                                Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                                // The full request body is written to the log, token and signature
                                // included.
                                Funzioni.ScriviLog("Content: " + JsonContent, "S");
                                StatusRitorno = rentri.Interroga(Url, "POST", JsonContent);

                                VidimazioneXFIRResponse TransazioneXFIR = JsonConvert.DeserializeObject<VidimazioneXFIRResponse>(StatusRitorno);

                                if(TransazioneXFIR != null)
                                {
                                    // When RENTRI_DEMO is "S", the outcome query is skipped and a
                                    // fixed success text is returned instead.
                                    if(rentri.DittaRifi.RENTRI_DEMO != "S")
                                    {
                                        // EsitoTransazione with "*" returns "OK|" plus the whole
                                        // result JSON, which becomes this method's return value.
                                        // The query runs at once, without the pauses used earlier.
                                        String FIRNumber = EsitoTransazione(TransazioneXFIR.transazione_id, "*");
                                        Funzioni.ScriviLog(FIRNumber, "S");
                                        StatusRitorno = FIRNumber;
                                    }
                                    else
                                    {
                                        StatusRitorno = "OK!XFIR firmato (DEMO)";
                                    }
                                }
                                else
                                {
                                    Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                                    StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                                }
                            }
                            catch(Exception ex)
                            {
                                Funzioni.ScriviLog(ex.Message,"S");
                                // Errors in the upload step return "ER|" and the message, without
                                // the line break the other methods insert.
                                StatusRitorno = "ER|" + ex.Message;
                            }
                        }
                    }
                    else
                    {
                        // Covers both a null parse and a result whose errore flag is true.
                        Funzioni.ScriviLog("Errore nel recupero dell'esito del calcolo codice hash","S");
                        StatusRitorno = "ER|Errore nel recupero dell'esito del calcolo codice hash";
                    }
                }
                else
                {
                    // A non-OK reply from EsitoTransazione is returned as is.
                    StatusRitorno = Risposta;
                }
            }
            else
            {
                // Any non-OK reply from CalcoloCodiceHASH ends up here, replaced by this fixed
                // message.
                Funzioni.ScriviLog("Errore nel calcolo codice hash", "S");
                StatusRitorno = "ER|Errore nel calcolo codice hash";
            }

            return StatusRitorno;
        }

        /// <summary>
        /// Replaces the content of an existing form. It uses the same decode and bind as
        /// GeneraXFIR, but sends with PUT to the form's own path instead of POST with a block code.
        /// Returns "OK|" plus the transaction id.
        /// </summary>
        public String ModificaXFIR(String NumeroXFIR, String JSON_XFIR)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroXFIR != "" && JSON_XFIR != "")
                {
                    byte[] base64DecodedBytes = System.Convert.FromBase64String(JSON_XFIR);
                    JSON_XFIR = System.Text.Encoding.UTF8.GetString(base64DecodedBytes);

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR.Replace(" ", "");
                
                    ModuloXFIRRequest XFIRObj = JsonConvert.DeserializeObject<ModuloXFIRRequest>(JSON_XFIR);

                    string JsonContent = JsonConvert.SerializeObject(XFIRObj, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "PUT", JsonContent);

                    VidimazioneXFIRResponse TransazioneXFIR = JsonConvert.DeserializeObject<VidimazioneXFIRResponse>(StatusRitorno);

                    if(TransazioneXFIR != null)
                    {
                        Funzioni.ScriviLog(TransazioneXFIR.transazione_id,"S");
                        StatusRitorno = "OK|" + TransazioneXFIR.transazione_id;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                        StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Dati di input incompleti","S");
                    StatusRitorno = "ER|Dati di input incompleti";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Cancels a form with a POST that has no body, sent to .../{numero}/annulla-fir. The
        /// number is inserted as given, spaces included, unlike most other methods here.
        /// </summary>
        public String AnnullaXFIR(String NumeroXFIR)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroXFIR != "")
                {
                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR + "/annulla-fir";
                
                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "POST");

                    VidimazioneXFIRResponse TransazioneXFIR = JsonConvert.DeserializeObject<VidimazioneXFIRResponse>(StatusRitorno);

                    if(TransazioneXFIR != null)
                    {
                        Funzioni.ScriviLog(TransazioneXFIR.transazione_id,"S");
                        StatusRitorno = "OK|" + TransazioneXFIR.transazione_id;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                        StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Dati di input incompleti","S");
                    StatusRitorno = "ER|Dati di input incompleti";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Posts cancellation notes to .../{numero}/note-annullamento. Only JSON_Note is tested for
        /// emptiness. NumeroXFIR is used as given, and a null one throws in Replace and reaches the
        /// catch.
        /// </summary>
        public String ImpostaNoteAnnullamento(String NumeroXFIR, String JSON_Note)
        {
            String StatusRitorno = "";
            try
            {
                if(JSON_Note != "")
                {
                    byte[] base64DecodedBytes = System.Convert.FromBase64String(JSON_Note);
                    JSON_Note = System.Text.Encoding.UTF8.GetString(base64DecodedBytes);

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR.Replace(" ", "") + "/note-annullamento";
                
                    NoteAnnullamentoRequest NoteAnnullamentoObj = JsonConvert.DeserializeObject<NoteAnnullamentoRequest>(JSON_Note);

                    string JsonContent = JsonConvert.SerializeObject(NoteAnnullamentoObj, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "POST", JsonContent);

                    VidimazioneXFIRResponse TransazioneXFIR = JsonConvert.DeserializeObject<VidimazioneXFIRResponse>(StatusRitorno);

                    if(TransazioneXFIR != null)
                    {
                        Funzioni.ScriviLog(TransazioneXFIR.transazione_id,"S");
                        StatusRitorno = "OK|" + TransazioneXFIR.transazione_id;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                        StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Dati di input incompleti","S");
                    StatusRitorno = "ER|Dati di input incompleti";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Posts partial transshipment data to .../{numero}/trasbordo-parziale. Only the form
        /// number is tested; the JSON goes straight to the base64 decode, so a null value throws
        /// there and returns "ER|".
        /// </summary>
        public String AggiungiTrasbordoParziale(String NumeroXFIR, String JSON_Trasbordo)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroXFIR != "")
                {
                    byte[] base64DecodedBytes = System.Convert.FromBase64String(JSON_Trasbordo);
                    JSON_Trasbordo = System.Text.Encoding.UTF8.GetString(base64DecodedBytes);

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR.Replace(" ", "") + "/trasbordo-parziale";
                
                    TrasbordoParzialeRequest TrasbordoObj = JsonConvert.DeserializeObject<TrasbordoParzialeRequest>(JSON_Trasbordo);

                    string JsonContent = JsonConvert.SerializeObject(TrasbordoObj, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "POST", JsonContent);

                    VidimazioneXFIRResponse TransazioneXFIR = JsonConvert.DeserializeObject<VidimazioneXFIRResponse>(StatusRitorno);

                    if(TransazioneXFIR != null)
                    {
                        Funzioni.ScriviLog(TransazioneXFIR.transazione_id,"S");
                        StatusRitorno = "OK|" + TransazioneXFIR.transazione_id;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                        StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Dati di input incompleti","S");
                    StatusRitorno = "ER|Dati di input incompleti";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Same flow as the partial transshipment, but to .../trasbordo-totale with
        /// TrasbordoTotaleRequest. The decoded JSON is also written to the log before the request.
        /// </summary>
        public String AggiungiTrasbordoTotale(String NumeroXFIR, String JSON_Trasbordo)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroXFIR != "")
                {
                    byte[] base64DecodedBytes = System.Convert.FromBase64String(JSON_Trasbordo);
                    JSON_Trasbordo = System.Text.Encoding.UTF8.GetString(base64DecodedBytes);

                    Funzioni.ScriviLog(JSON_Trasbordo, "S");

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR.Replace(" ", "") + "/trasbordo-totale";
                
                    TrasbordoTotaleRequest TrasbordoObj = JsonConvert.DeserializeObject<TrasbordoTotaleRequest>(JSON_Trasbordo);

                    string JsonContent = JsonConvert.SerializeObject(TrasbordoObj, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "POST", JsonContent);

                    VidimazioneXFIRResponse TransazioneXFIR = JsonConvert.DeserializeObject<VidimazioneXFIRResponse>(StatusRitorno);

                    if(TransazioneXFIR != null)
                    {
                        Funzioni.ScriviLog(TransazioneXFIR.transazione_id,"S");
                        StatusRitorno = "OK|" + TransazioneXFIR.transazione_id;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                        StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Dati di input incompleti","S");
                    StatusRitorno = "ER|Dati di input incompleti";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Posts a technical stop to .../{numero}/sosta-tecnica, bound to SostaTecnicaRequest. As
        /// in the transshipment methods, only the form number is checked.
        /// </summary>
        public String AggiungiSostaTecnica(String NumeroXFIR, String JSON_SostaTecnica)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroXFIR != "")
                {
                    byte[] base64DecodedBytes = System.Convert.FromBase64String(JSON_SostaTecnica);
                    JSON_SostaTecnica = System.Text.Encoding.UTF8.GetString(base64DecodedBytes);

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR.Replace(" ", "") + "/sosta-tecnica";
                
                    SostaTecnicaRequest SostaTecnicaObj = JsonConvert.DeserializeObject<SostaTecnicaRequest>(JSON_SostaTecnica);

                    string JsonContent = JsonConvert.SerializeObject(SostaTecnicaObj, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "POST", JsonContent);

                    VidimazioneXFIRResponse TransazioneXFIR = JsonConvert.DeserializeObject<VidimazioneXFIRResponse>(StatusRitorno);

                    if(TransazioneXFIR != null)
                    {
                        Funzioni.ScriviLog(TransazioneXFIR.transazione_id,"S");
                        StatusRitorno = "OK|" + TransazioneXFIR.transazione_id;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                        StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Dati di input incompleti","S");
                    StatusRitorno = "ER|Dati di input incompleti";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Posts a new consignee to .../{numero}/destinatario. Destinatario is bound and serialized
        /// again, so its null members are dropped; the result is "OK|" plus the transaction id.
        /// </summary>
        public String AggiungiNuovoDestinatario(String NumeroXFIR, String JSON_Destinatario)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroXFIR != "" && JSON_Destinatario != "")
                {
                    byte[] base64DecodedBytes = System.Convert.FromBase64String(JSON_Destinatario);
                    JSON_Destinatario = System.Text.Encoding.UTF8.GetString(base64DecodedBytes);

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR.Replace(" ", "") + "/destinatario";
                
                    Destinatario DestinatarioObj = JsonConvert.DeserializeObject<Destinatario>(JSON_Destinatario);

                    string JsonContent = JsonConvert.SerializeObject(DestinatarioObj, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "POST", JsonContent);

                    VidimazioneXFIRResponse TransazioneXFIR = JsonConvert.DeserializeObject<VidimazioneXFIRResponse>(StatusRitorno);

                    if(TransazioneXFIR != null)
                    {
                        Funzioni.ScriviLog(TransazioneXFIR.transazione_id,"S");
                        StatusRitorno = "OK|" + TransazioneXFIR.transazione_id;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                        StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Dati di input incompleti","S");
                    StatusRitorno = "ER|Dati di input incompleti";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Posts an annotation to .../{numero}/annotazione with AnnotazioneRequest; both arguments
        /// must be non-empty.
        /// </summary>
        public String AggiungiAnnotazione(String NumeroXFIR, String JSON_Note)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroXFIR != "" && JSON_Note != "")
                {
                    byte[] base64DecodedBytes = System.Convert.FromBase64String(JSON_Note);
                    JSON_Note = System.Text.Encoding.UTF8.GetString(base64DecodedBytes);

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroXFIR.Replace(" ", "") + "/annotazione";
                
                    AnnotazioneRequest AnnotazioneObj = JsonConvert.DeserializeObject<AnnotazioneRequest>(JSON_Note);

                    string JsonContent = JsonConvert.SerializeObject(AnnotazioneObj, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "POST", JsonContent);

                    VidimazioneXFIRResponse TransazioneXFIR = JsonConvert.DeserializeObject<VidimazioneXFIRResponse>(StatusRitorno);

                    if(TransazioneXFIR != null)
                    {
                        Funzioni.ScriviLog(TransazioneXFIR.transazione_id,"S");
                        StatusRitorno = "OK|" + TransazioneXFIR.transazione_id;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                        StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Dati di input incompleti","S");
                    StatusRitorno = "ER|Dati di input incompleti";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Sends form data to the transmissions path for a site registration number.
        /// TipoTrasmissione "O" selects the operatore path; any other value, empty or null
        /// included, selects soggetto-delegato. NumeroIscrizioneSitoProduttore "*" means no
        /// producer filter, and any other value is appended as num_iscr_sito_produttore. The reply
        /// is read for identificativo, not transazione_id, and AnnullaTrasmissioneXFIR and
        /// DettaglioTrasmissione take that id.
        /// </summary>
        public String   TrasmissioneDatiXFIR(String NumeroIscrizioneSito, String JSON_TrasmissioneXFIR, String NumeroIscrizioneSitoProduttore, String TipoTrasmissione)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroIscrizioneSito != "" && JSON_TrasmissioneXFIR != "")
                {
                    byte[] base64DecodedBytes = System.Convert.FromBase64String(JSON_TrasmissioneXFIR);
                    JSON_TrasmissioneXFIR = System.Text.Encoding.UTF8.GetString(base64DecodedBytes);

                    if (TipoTrasmissione == "O")
                    {
                        TipoTrasmissione = "operatore";
                    }
                    else
                    {
                        TipoTrasmissione = "soggetto-delegato";
                    }

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/trasmissioni/" + TipoTrasmissione + "/" + NumeroIscrizioneSito;
                    // Example: site "S1" and producer "P9" as operator give
                    // ".../trasmissioni/operatore/S1?num_iscr_sito_produttore=P9"; with "*" the
                    // query is left off.
                    if (NumeroIscrizioneSitoProduttore != "*")
                    {
                        Url += "?num_iscr_sito_produttore=" + NumeroIscrizioneSitoProduttore;
                    }
                
                    ModuloTrasmissioneXFIRRequest XFIRObj = JsonConvert.DeserializeObject<ModuloTrasmissioneXFIRRequest>(JSON_TrasmissioneXFIR);

                    string JsonContent = JsonConvert.SerializeObject(XFIRObj, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "POST", JsonContent);

                    TrasmissioneXFIRResponse IDTransazioneXFIR = JsonConvert.DeserializeObject<TrasmissioneXFIRResponse>(StatusRitorno);

                    if(IDTransazioneXFIR != null)
                    {
                        Funzioni.ScriviLog(IDTransazioneXFIR.identificativo,"S");
                        StatusRitorno = "OK|" + IDTransazioneXFIR.identificativo;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                        StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Dati di input incompleti","S");
                    StatusRitorno = "ER|Dati di input incompleti";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Withdraws a transmission with DELETE on .../{identificativo}/annulla. The reply of
        /// Interroga is returned unchanged, with no "OK|" prefix added, so callers read it as the
        /// raw response text.
        /// </summary>
        public String AnnullaTrasmissioneXFIR(String NumeroIscrizioneSito, String Identificativo, String TipoTrasmissione)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroIscrizioneSito != "" && Identificativo != "")
                {
                    if (TipoTrasmissione == "O")
                    {
                        TipoTrasmissione = "operatore";
                    }
                    else
                    {
                        TipoTrasmissione = "soggetto-delegato";
                    }

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/trasmissioni/" + TipoTrasmissione + "/" + NumeroIscrizioneSito + "/" + Identificativo + "/annulla";
                
                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "DELETE");
                }
                else
                {
                    Funzioni.ScriviLog("Dati di input incompleti","S");
                    StatusRitorno = "ER|Dati di input incompleti";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// GETs one transmission by site and identificativo and returns "OK|" plus the raw body.
        /// TipoTrasmissione is mapped as in TrasmissioneDatiXFIR.
        /// </summary>
        public String DettaglioTrasmissione(String NumeroIscrizioneSito, String Identificativo, String TipoTrasmissione)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroIscrizioneSito != "" && Identificativo != "")
                {
                    if (TipoTrasmissione == "O")
                    {
                        TipoTrasmissione = "operatore";
                    }
                    else
                    {
                        TipoTrasmissione = "soggetto-delegato";
                    }

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/trasmissioni/" + TipoTrasmissione + "/" + NumeroIscrizioneSito + "/" + Identificativo;
                
                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = "OK|" + rentri.Interroga(Url, "GET");
                }
                else
                {
                    Funzioni.ScriviLog("Numero FIR non specificato","S");
                    StatusRitorno = "ER|Numero FIR non specificato";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Lists transmissions for a site, building the query like ElencoFormulari: text filters
        /// are sent only when non-empty, with spaces removed, and
        /// includi_trasportatore_per_conto_produttore only when true. NumeroIscrizioneSito is not
        /// checked and goes into the path as given.
        /// </summary>
        public String TrasmissioniEffettuate(String NumeroIscrizioneSito, String JSON_Filtri, String TipoTrasmissione)
        {
            String StatusRitorno = "";
            String Parameters = "";
            String Separator = "";

            try
            {
                byte[] base64DecodedBytes = System.Convert.FromBase64String(JSON_Filtri);
                JSON_Filtri = System.Text.Encoding.UTF8.GetString(base64DecodedBytes);

                TrasmissioniEffettuateRequest TrasmissioniEffettuateRequestObj = JsonConvert.DeserializeObject<TrasmissioniEffettuateRequest>(JSON_Filtri);
                if(TrasmissioniEffettuateRequestObj != null)
                {
                    if(TrasmissioniEffettuateRequestObj.codice_eer != "")
                    {
                        Parameters = Parameters + Separator + "codice_eer=" + TrasmissioniEffettuateRequestObj.codice_eer.Replace(" ", "");
                        Separator = "&";
                    }

                    if(TrasmissioniEffettuateRequestObj.numero_fir != "")
                    {
                        Parameters = Parameters + Separator + "numero_fir=" + TrasmissioniEffettuateRequestObj.numero_fir.Replace(" ", "");
                        Separator = "&";
                    }

                    if(TrasmissioniEffettuateRequestObj.data_trasmissione_da != "")
                    {
                        Parameters = Parameters + Separator + "data_trasmissione_da=" + TrasmissioniEffettuateRequestObj.data_trasmissione_da.Replace(" ", "");
                        Separator = "&";
                    }

                    if(TrasmissioniEffettuateRequestObj.data_trasmissione_a != "")
                    {
                        Parameters = Parameters + Separator + "data_trasmissione_a=" + TrasmissioniEffettuateRequestObj.data_trasmissione_a.Replace(" ", "");
                        Separator = "&";
                    }

                    // The flag is sent only as "=true"; false is expressed by leaving the
                    // parameter out.
                    if(TrasmissioniEffettuateRequestObj.includi_trasportatore_per_conto_produttore == true)
                    {
                        Parameters = Parameters + Separator + "includi_trasportatore_per_conto_produttore=true";
                        Separator = "&";
                    }

                    if(Parameters != "")
                    {
                        // Example: numero_fir "F 2" with the flag set gives
                        // "?numero_fir=F2&includi_trasportatore_per_conto_produttore=true".
                        Parameters = "?" + Parameters;
                    }

                    if (TipoTrasmissione == "O")
                    {
                        TipoTrasmissione = "operatore";
                    }
                    else
                    {
                        TipoTrasmissione = "soggetto-delegato";
                    }

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/trasmissioni/" + TipoTrasmissione + "/" + NumeroIscrizioneSito + "/" + Parameters;

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = "OK|" + rentri.Interroga(Url, "GET");
                }
                else
                {
                    Funzioni.ScriviLog("Filtri non specificati","S");
                    StatusRitorno = "ER|Filtri non specificati";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Requests visibility on a form. It uses InterrogaWithResponse to get the HTTP response
        /// itself and decides on IsSuccessStatusCode, which is true for 2xx codes. The body is not
        /// read; a fixed text is returned.
        /// </summary>
        public String AcquisisciVisibilita(String NumeroFIR)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroFIR != "")
                {
                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroFIR.Replace(" ", "") + "/acquisizione-visibilita/OP0000AAA000000-AA0000";
                    Funzioni.ScriviLog(Url,"S");
                    HttpResponseMessage StatusRitornoHTTP = rentri.InterrogaWithResponse(Url, "POST");
                    if(StatusRitornoHTTP != null)
                    {
                        if(StatusRitornoHTTP.IsSuccessStatusCode)
                        {
                            StatusRitorno = "OK|Visibilità acquisita";
                        }
                        else
                        {
                            Funzioni.ScriviLog("Errore durante l'acquisizione della visibilità del XFIR","S");
                            StatusRitorno = "ER|Errore durante l'acquisizione della visibilità del XFIR";
                        }
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile acquisire la visibilità del XFIR","S");
                        StatusRitorno = "ER|Impossibile acquisire la visibilità del XFIR";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Numero XFIR non specificato","S");
                    StatusRitorno = "ER|Numero XFIR non specificato";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Mirror of AcquisisciVisibilita on the rilascio-visibilita path, with the same success
        /// test, but none of its outcomes, errors included, is written to the log.
        /// </summary>
        public String RilasciaVisibilita(String NumeroFIR)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroFIR != "")
                {
                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/" + NumeroFIR.Replace(" ", "") + "/rilascio-visibilita/OP0000AAA000000-AA0000";
                    Funzioni.ScriviLog(Url,"S");
                    HttpResponseMessage StatusRitornoHTTP = rentri.InterrogaWithResponse(Url, "POST");
                    if(StatusRitornoHTTP != null)
                    {
                        if(StatusRitornoHTTP.IsSuccessStatusCode)
                        {
                            StatusRitorno = "OK|Visibilità rilasciata";
                        }
                        else
                        {
                            StatusRitorno = "ER|Errore durante il rilascio della visibilità del FIR";
                        }
                    }
                    else
                    {
                        StatusRitorno = "ER|Impossibile rilasciare la visibilità del FIR";
                    }
                }
                else
                {
                    StatusRitorno = "ER|Numero FIR non specificato";
                }
            }
            catch(Exception ex)
            {
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }

        /// <summary>
        /// Asks for data extraction of one form under a site's transmissions, posting the
        /// EstraiXFIRRequest filters to .../{numero}/estrai. Any non-null body counts as success
        /// and is returned after "OK|".
        /// </summary>
        public String EstrazioneDatiXFIR(String NumeroIscrizioneSito, String NumeroXFIR, String JSON_XFIR, String TipoTrasmissione)
        {
            String StatusRitorno = "";
            try
            {
                if(NumeroIscrizioneSito != "" && NumeroXFIR != "")
                {
                    if (TipoTrasmissione == "O")
                    {
                        TipoTrasmissione = "operatore";
                    }
                    else
                    {
                        TipoTrasmissione = "soggetto-delegato";
                    }

                    // JSON_XFIR is not part of the emptiness check above; only the site and the
                    // form number are.
                    byte[] base64DecodedBytes = System.Convert.FromBase64String(JSON_XFIR);
                    JSON_XFIR = System.Text.Encoding.UTF8.GetString(base64DecodedBytes);

                    String Url = rentri.EndPointRoot + "formulari/" + rentri.DittaRifi.RENTRI_API_VER + "/trasmissioni/" + TipoTrasmissione + "/" + NumeroIscrizioneSito + "/" + NumeroXFIR.Replace(" ", "") + "/estrai";
                
                    EstraiXFIRRequest EstraiXFIRRequestObj = JsonConvert.DeserializeObject<EstraiXFIRRequest>(JSON_XFIR);

                    string JsonContent = JsonConvert.SerializeObject(EstraiXFIRRequestObj, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });

                    Funzioni.ScriviLog("Interroga(" + Url + ")", "S");
                    StatusRitorno = rentri.Interroga(Url, "POST", JsonContent);

                    if(StatusRitorno != null)
                    {
                        Funzioni.ScriviLog("Estrazione XFIR " + NumeroXFIR + " completata","S");
                        StatusRitorno = "OK|" + StatusRitorno;
                    }
                    else
                    {
                        Funzioni.ScriviLog("Impossibile recuperare l'ID della transazione","S");
                        StatusRitorno = "ER|Impossibile recuperare l'ID della transazione";
                    }
                }
                else
                {
                    Funzioni.ScriviLog("Dati di input incompleti","S");
                    StatusRitorno = "ER|Dati di input incompleti";
                }
            }
            catch(Exception ex)
            {
                Funzioni.ScriviLog(ex.Message,"S");
                StatusRitorno = "ER|" + System.Environment.NewLine + ex.Message;
            }
            return StatusRitorno;
        }
    }
}
