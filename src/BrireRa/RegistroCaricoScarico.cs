using BrireRa.Classi;
using BrireRa.Classi.Common;
using BrireRa.Classi.Rentri.ModelliAPI;
using BrireRa.Classi.Rentri.XML;
using SolteTra;
using SolteTra.GeSp.Unit;
using RaltaRo.Classi.Rentri.XML;
using RaltaRo.Classi.RentriDB;
using RaltaRo.Classi.RentriDB.Unit;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace BrireRa
{
    public class RegistroCaricoScarico
    {
        public Rentri rentri = new Rentri();

        #region Metodi pubblici (quelli invocati dall'esterno)

        /// <summary>
        /// Carica in memoria i dati relativi alla ditta, e al responsabile, nonchè all'accesso al database di ZenriLio.
        /// </summary>
        /// <param name="Ditta">La ditta di cui caricare i dati. Va passato il valore di MA_DIT.mTD, ossia il codice a tre cifre della ditta.</param>
        /// <param name="StringaConnessione">Serve per accedere al database di ZenriLio.</param>
        /// <returns></returns>
        public string InizializzaDLL(string Ditta, string StringaConnessione)
        {
            string esito = "";

            esito = rentri.InizializzaDLL(Ditta, StringaConnessione);

            return esito;
        }

        /// <summary>
        /// Scarica l'elenco delle unità locali collegate all'operatore, e le salva nel database
        /// </summary>
        /// <returns>Una stringa con l'esito: OK in caso di successo, ER a seguito dalla spiegazione in caso di fallimento</returns>
        public string RiceviESalvaUnitàLocali()
        {
            return rentri.RiceviESalvaUnitàLocali();
        }

        /// <summary>
        /// Recupera l'elenco dei registri attivi per l'unità locale indicata
        /// </summary>
        /// <param name="numeroIscrizioneUnitàLocale">Va passato il cpccl di RIF_SOGGETTI_UBIC</param>
        /// <returns></returns>
        private string ElencoRegistri(string numeroIscrizioneUnitàLocale)
        {
            string esito = "";

            string endpoint = rentri.EndPointRoot + "anagrafiche/" + rentri.DittaRifi.RENTRI_API_VER + "/operatore/" + rentri.DittaRifi.RENTRI_NUM_ISCR + "/siti/" + numeroIscrizioneUnitàLocale + "/registri"; //endpoint per l'elenco dei registri
            esito = rentri.Interroga(endpoint, "GET", null);

            return esito;
        }

        private List<Registro> ElencoRegistriList(string numeroIscrizioneUnitàLocale)
        {
            string esito = ElencoRegistri(numeroIscrizioneUnitàLocale);
            List<Registro> lista = JsonConvert.DeserializeObject<List<Registro>>(esito);
            if (lista == null) lista = new List<Registro>();
            return lista;
        }

        private Registro RiceviRegistro(string identificativo)
        {
            string esito = string.Empty;
            string endpoint = rentri.EndPointRoot + "anagrafiche/" + rentri.DittaRifi.RENTRI_API_VER + "/operatore/registri/" + identificativo; //endpoint per recuperare gli estremi di un registro
            esito = rentri.Interroga(endpoint, "GET", null);
            // A null deserialization result is turned into an exception rather than a null
            // registro.
            Registro obj = JsonConvert.DeserializeObject<Registro>(esito) ?? throw new Exception("deserializzazione del registro fallita");
            return obj;
        }

        private string InvioRegistro(Registro registroDaInviare)
        {
            string esito = "";

            //serializzazione del registro
            string stringa_json = JsonConvert.SerializeObject(registroDaInviare, new JsonSerializerSettings() { StringEscapeHandling = StringEscapeHandling.Default, NullValueHandling = NullValueHandling.Ignore});

            //base endpoint per richiesta al server di apertura registro (servirà in seguito
            string endpoint = rentri.EndPointRoot + "anagrafiche/" + rentri.DittaRifi.RENTRI_API_VER + "/operatore/registri";

            //se è una nuova apertura
            if (string.IsNullOrEmpty(registroDaInviare.identificativo))
            {
                esito = rentri.Interroga(endpoint, "POST", stringa_json);

                //se l'invio ha avuto successo il server avrà restituito un JSON col nuovo identificativo
                IdentificativoRispostaServerAperturaRegistro identificativoNuovo = null;
                try
                {
                    identificativoNuovo = JsonConvert.DeserializeObject<IdentificativoRispostaServerAperturaRegistro>(esito);
                }
                catch (Exception)
                {
                    throw new Exception("errore durante l'invio a Rentri: " + esito);
                }

                // A response without identificativo leaves the registro id empty, and the caller
                // then stores that empty value.
                if (identificativoNuovo != null) registroDaInviare.identificativo = identificativoNuovo.identificativo;
            }
            else
            {
                //se il registro è in modifica..
                endpoint = endpoint + "/" + registroDaInviare.identificativo; //.. aggiorno l'endpoint aggiungendo la parte ../id dopo ../registri
                esito = rentri.Interroga(endpoint, "PUT", stringa_json);

                //se l'invio ha avuto successo il server avrà restituito un JSON col nuovo identificativo
                IdentificativoRispostaServerAperturaRegistro identificativoNuovo = null;
                try
                {
                    identificativoNuovo = JsonConvert.DeserializeObject<IdentificativoRispostaServerAperturaRegistro>(esito);
                }
                catch (Exception)
                {
                    throw new Exception("errore durante l'invio a Rentri: " + esito);
                }
            }

            return esito;
        }

        private string ChiudiRegistro(string identificativoRegistro)
        {
            string esito = "";

            //endpoint: l'identificativo del registro deve far parte dello stesso
            string endpoint = rentri.EndPointRoot + "anagrafiche/" + rentri.DittaRifi.RENTRI_API_VER + "/operatore/registri/" + identificativoRegistro;
            esito = rentri.Interroga(endpoint, "DELETE", null);

            return esito;
        }

        private string SalvataggioRegistroInDB(Registro registroDaSalvare)
        {
            string esito = "";

            //proviamo a recuperare un registro nel db di zenrilio che abbia l'identificativo di quello scaricato
            RIFI_REGISTRINUMER RNNuovo;
            try
            {
                // CercaRegistro signals absence by throwing with this exact message; any other
                // exception is a real failure and is rethrown.
                RNNuovo = rentri.Connessione.CercaRegistro(rentri.Ditta.CODDIT, registroDaSalvare.identificativo);
            }
            catch (Exception e)
            {
                //se non ci sta allora lo creo nuovo
                if (e.Message == "registro non trovato con questi dati (ditta e identificativo rentri)") 
                    RNNuovo = new RIFI_REGISTRINUMER();
                else
                    throw;
            }

            
            //valorizzazione oggetto da inserire o modificare sul db di zenrilio
            RNNuovo = registroDaSalvare.ConvertiInClasseDB(rentri.Ditta.CODDIT, RNNuovo);

            // A registro that is new locally gets the next free series number; an existing one
            // keeps its own.
            if (!RNNuovo.RIF_REGSERIE.HasValue) RNNuovo.RIF_REGSERIE = rentri.Connessione.NumeroMassimoRegistroPiùUno(rentri.Ditta.CODDIT);

            //salvataggio su db di zenrilio (insert or update a seconda che il registro sia già esistente o meno)
            esito = rentri.Connessione.Salva(RNNuovo);


            return esito;
        }

        public string SalvaRegistriUnitàLocaleInDB(string numeroUnitàLocale)
        {
            List<Registro> listaRegistri = ElencoRegistriList(numeroUnitàLocale);

            if (listaRegistri.Count == 0)
                return "ER|nessun registro rilevato in RENTRI.";

            string esito = "";

            foreach (Registro obj in listaRegistri)
            {
                // Only registri whose operator site matches the company VAT number are saved;
                // others in the list are skipped.
                if (obj.identificativo_operatore_sito == rentri.Ditta.PIVA)
                {
                    string outesito = SalvataggioRegistroInDB(obj);
                    if (outesito != "OK")
                    {
                        // Error messages are concatenated with no separator; the result is "OK"
                        // only when every save succeeded.
                        esito += outesito;
                    }
                }
            }

            if (esito == "") esito = "OK";

            return esito;
        }

        /// <summary>
        /// Invia il registro all'endpoint https://registro.rentrilab.it/anagrafiche/v1.01/operatore/registri}
        /// </summary>
        /// <param name="codiceRegistro">Numero seriale del registro, così com'è stato inserito in GeSp</param>
        /// <returns>Una stringa che inizia con "OK" contenente l'identificativo del registro assegnatogli ria Rentri in caso di successo, inizia con "ER" seguita dal motivo in caso di fallimento.</returns>
        public string InviaRegistroDb(int reg_serie)
        {
            string esito = string.Empty;

            try
            {
                //instanzio il registro e ne recupero tutte le caratteristiche
                RIFI_REGISTRINUMER reg = rentri.Connessione.CercaRegistro(rentri.Ditta.CODDIT, reg_serie);

                //questo è il registro rentri
                Registro regR = new Registro();
                regR.ValorizzaConClasseDB(reg);

                //invio company
                string InvioRegistro_esito = InvioRegistro(regR);

                // The server id and active state are written back only on first opening; an update
                // to an already open registro leaves the local row unchanged.
                if (string.IsNullOrEmpty(reg.RE_IDREG))
                {
                    reg.RE_IDREG = regR.identificativo;
                    reg.RE_STATO = "Attivo";
                    reg.DT_CREATO = DateTime.Now;
                    rentri.Connessione.Salva(reg);
                }
                esito = "OK";
            }
            catch (Exception ex)
            {
                // The inner exception message is reported when there is one, otherwise the
                // exception's own.
                esito = "ER|" + (ex.InnerException?.Message ?? ex.Message);
            }

            return esito;
        }

        /// <summary>
        /// Chiude il registro su PRB RENTRI
        /// </summary>
        /// <param name="codiceRegistro"></param>
        /// <returns></returns>
        public string ChiudiRegistroDb(int reg_serie)
        {
            string esito = string.Empty;

            try
            {
                //instanziamento del registro e recupero del suo id
                RIFI_REGISTRINUMER reg = rentri.Connessione.CercaRegistro(rentri.Ditta.CODDIT, reg_serie);
                string identificativoRegistro = reg.RE_IDREG;

                //ora chiudiamo definitivamente il registro
                string ChiudiRegistro_esito = ChiudiRegistro(identificativoRegistro);

                // The prefix is always "OK|", so the check below is always true once the DELETE
                // did not throw.
                esito = "OK|" + ChiudiRegistro_esito;

                if (esito.StartsWith("OK"))
                {
                    DateTime adesso = DateTime.Now;
                    reg.DT_CHIUSO = adesso;
                    reg.DT_MODIF = adesso;
                    reg.RE_STATO = "Chiuso";
                    reg.RE_CHIUSO = "S";
                    rentri.Connessione.Salva(reg);
                }

                esito += "registro chiuso con successo";
            }
            catch (Exception ex)
            {
                esito = "ER|" + (ex.InnerException?.Message ?? ex.Message);
            }

            return esito;
        }

        /// <summary>
        /// Avvia l'export del xml di vidimazione e lo salva sulla macchina
        /// </summary>
        /// <param name="codiceRegistro"></param>
        /// <returns>Una stringa che inizia con "OK|" se andata a buon fine (nella stringa è presente il percorso di salvataggio dell'xml) in caso contrario "ER|" + il messaggio d'errore.</returns>
        public string ScaricaXMLVidimazione(int codiceRegistro)
        {
            if (string.IsNullOrEmpty(rentri.DittaRifi.RENTRI_PATH_PDF)) return "ER|path non definito. Definire la cartella di download nelle impostazioni ditta rifiuti.";

            //recupero l'identificativo rentri del registro
            string identificativoRegistro = rentri.Connessione.CercaRegistro(rentri.Ditta.CODDIT, codiceRegistro).RE_IDREG;
            string esito = "";

            //endpoint
            string endpoint = rentri.EndPointRoot + $"anagrafiche/{rentri.DittaRifi.RENTRI_API_VER}/operatore/registri/{identificativoRegistro}/xml";

            VidimazioneRispostaServer risposta = new VidimazioneRispostaServer();

            try
            {
                esito = rentri.Interroga(endpoint, "GET", null);
            }
            catch (Exception ex)
            {
                esito = "ER|" + ex.Message + ex.InnerException?.Message;
            }

            // Errors from the GET are encoded as an "ER|" string rather than rethrown, so this
            // branch is what separates a transport failure from a payload to decode.
            if (esito != null && !esito.StartsWith("ER"))
            {
                byte[] binario;
                try
                {
                    //deserializzazione json
                    risposta = JsonConvert.DeserializeObject<VidimazioneRispostaServer>(esito);
                }
                catch (Exception ex)
                {
                    return "ER|" + ex.Message + ex.InnerException?.Message;
                }

                // A deserialization exception returns above, so this null check only catches a
                // JSON literal null.
                if (risposta == null) return "ER|deserializzazione risposta server fallita";

                //conversione dalla stringa restituita in un flusso di byte
                binario = Convert.FromBase64String(risposta.content);

                if (binario == null) return "ER|conversione in byte fallita";

                //scriviamo finalmente il documento
                try
                {
                    string cartella = rentri.DittaRifi.RENTRI_PATH_PDF.Trim();
                    string nomefile = Path.Combine(cartella, risposta.nome_file.Replace(" ", "_"));
                    // The download folder is normalised to an absolute path ending in exactly one
                    // separator, so the prefix test below cannot match a sibling folder that
                    // merely starts with the same name.
                    string cartellaCompleta = Path.GetFullPath(cartella).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    string nomefileCompleto = Path.GetFullPath(nomefile);
                    // The server-supplied file name is accepted only if its resolved full path
                    // stays inside the configured folder; a name containing ".." or a rooted path
                    // is rejected instead of written.
                    if (!nomefileCompleto.StartsWith(cartellaCompleta, StringComparison.OrdinalIgnoreCase))
                    {
                        esito = "ER|nome file restituito dal server non valido: " + risposta.nome_file;
                    }
                    else
                    {
                        File.WriteAllBytes(nomefile, binario);
                        esito = "OK|" + nomefile;
                    }
                }
                catch (Exception ex)
                {
                    esito = "ER|" + ex.Message + ex.InnerException?.Message;
                }
            }
            else
            {
                if (esito == null) return "ER|la risposta risulta nulla";
                return esito;
            }

            return esito;
        }

        private string InvioMovimenti(string identificativoRegistro, List<Movimento> movimenti)
        {
            if (movimenti == null) return "ER|lista movimenti non valorizzata (null)";

            // Payloads over 1000 items are split recursively: the first 1000 are posted by a
            // nested call and the rest is kept, so 2500 movements become posts of 1000, 1000 and
            // then 500 in this call. The transaction ids of all posts are returned in order,
            // separated by "|", so each block can be tracked.
            string transazioniPrecedenti = "";
            while (movimenti.Count > 1000)
            {
                // A failed block throws, which stops the later blocks from being sent.
                transazioniPrecedenti += InvioMovimenti(identificativoRegistro, movimenti.GetRange(0, 1000)).Substring(3) + "|"; //invia blocchi di 1000 elementi
                movimenti = movimenti.GetRange(1000, movimenti.Count - 1000); //elimina gli elementi inviati
            }

            string esito = "";

            //serializzazione
            string stringa_json = JsonConvert.SerializeObject(movimenti, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore});

            //endpoint che riceverà l'invio
            string endpoint = rentri.EndPointRoot + $"dati-registri/{rentri.DittaRifi.RENTRI_API_VER}/operatore/{identificativoRegistro}/movimenti";

            //scrivo il json su un file di log
            Funzioni.ScriviLog(stringa_json, "S");

            esito = rentri.Interroga(endpoint, "POST", stringa_json);

            // The response is read as a transaction envelope; if it deserializes to null the raw
            // server text is returned after "OK|" instead of an id.
            TransazioneRispostaServerInvioMovimenti? risposta = JsonConvert.DeserializeObject<TransazioneRispostaServerInvioMovimenti>(esito);
            if (risposta != null) esito = risposta.transazione_id;

            return "OK|" + transazioniPrecedenti + esito;
        }

        /// <summary>
        /// Recupera da Rentri le variazioni del movimento indicato
        /// </summary>
        /// <param name="identificativoRegistro">L'identificativo rentri del registro</param>
        /// <param name="identificativoMovimento">L'identificativo rentri del movimento</param>
        /// <returns>La risposta del server</returns>
        public string VariazioniMovimento(string identificativoRegistro, string identificativoMovimento)
        {
            string esito = "";

            string endpoint = rentri.EndPointRoot + $"dati-registri/{rentri.DittaRifi.RENTRI_API_VER}/operatore/{identificativoRegistro}/movimento/{identificativoMovimento}";
            Funzioni.ScriviLog(endpoint, "S");

            esito = rentri.Interroga(endpoint, "GET", null);
            Funzioni.ScriviLog(esito, "S");

            return esito;
        }

        /// <summary>
        /// Valorizza i soggetti del movimento rentri con i dati già presenti nel movimento del db
        /// </summary>
        /// <param name="movimento">Il movimento rentri da valorizzare</param>
        /// <param name="movimentoDB">Il movimento letto dal db</param>
        /// <param name="perInvioMovimenti"></param>
        /// <returns>Gli eventuali errori riscontrati</returns>
        private string ValorizzaSoggetti(Movimento movimento, RIF_MOVIM movimentoDB, bool perInvioMovimenti = true)
        {
            //produttore
            RIF_SOGGETTI produttore = new RIF_SOGGETTI();
            produttore.RIFDENOMI = movimentoDB.P_DENO;
            produttore.RIFSOGGCODFIS = movimentoDB.P_COFI;
            produttore.RIFSOGGPIVA = movimentoDB.P_IVA;
            produttore.RIFSOGGINDI = movimentoDB.P_INDI;
            produttore.RIFSOGGCAP = movimentoDB.P_CAP;
            produttore.RIFSOGGCITTA = movimentoDB.P_CITTA;
            produttore.RIFCOM_ISTAT = movimentoDB.P_ISTATCOM;
            produttore.RIFSOGGPROV = movimentoDB.P_PR;
            produttore.RIFPROV_ISTAT = movimentoDB.P_ISTATPROV;
            produttore.RIFESTERO = movimentoDB.RIFESTERO;
            produttore.RIFISOEST = movimentoDB.RIFISOEST;

            //unità locale del produttore
            RIF_SOGGETTI_UBIC ubicazioneProduttore = null;
            // Each party block is built only when its key in the movement is non-zero; zero means
            // no such party and the object stays null.
            if (movimentoDB.RIFPRODUT_R != 0)
            {
                ubicazioneProduttore = new RIF_SOGGETTI_UBIC();
                ubicazioneProduttore.DESUBI = movimentoDB.RIFP_R_DENO;
                ubicazioneProduttore.INDI = movimentoDB.RIFP_R_INDI;
                ubicazioneProduttore.CAP = movimentoDB.RIFP_R_CAP;
                ubicazioneProduttore.CITTA = movimentoDB.RIFP_R_CITTA;
                ubicazioneProduttore.PROV = movimentoDB.RIFP_R_PR;
                ubicazioneProduttore.RIFESTERO_U = movimentoDB.RIFESTERO_U;
                ubicazioneProduttore.RIFISOEST_U = movimentoDB.RIFISOEST_U;
                ubicazioneProduttore.ISTAT_PROV = movimentoDB.RIFP_R_IstatProv;
                ubicazioneProduttore.ISTAT_COMU = movimentoDB.RIFP_R_IstatComu;
            }

            //trasportatore
            RIF_SOGGETTI trasportatore = null;
            if (movimentoDB.RIFTRASPORT != 0)
            {
                trasportatore = new RIF_SOGGETTI();
                trasportatore.RIFDENOMI = movimentoDB.T_DENO;
                trasportatore.RIFSOGGCODFIS = movimentoDB.T_COFI;
                trasportatore.RIFSOGGPIVA = movimentoDB.T_IVA;
                trasportatore.RIFESTERO = movimentoDB.T_ESTERO;
                trasportatore.RIFISOEST = movimentoDB.T_ISOEST;
                trasportatore.RIFISCRALBO = movimentoDB.RIFTRALBO;
            }

            //destinatario
            RIF_DESTI destinatario = null;
            if (movimentoDB.RIF_DESTIN != 0)
            {
                destinatario = new RIF_DESTI();
                destinatario.RIFDESDEST = movimentoDB.RAGDES;
                destinatario.RIFCFSOG = movimentoDB.D_COFI;
                destinatario.RIFDEST_PIVA = movimentoDB.D_IVA;
            }

            //intermediari (fino a quattro)
            List<RIF_SOGGETTI> intermediari = new List<RIF_SOGGETTI>();
            RIF_SOGGETTI intermediario = null;
            if (movimentoDB.RIFINTERM != 0)
            {
                intermediario = new RIF_SOGGETTI();
                intermediario.RIFDENOMI = movimentoDB.I_DENO;
                intermediario.RIFSOGGCODFIS = movimentoDB.I_COFI;
                intermediario.RIFSOGGPIVA = movimentoDB.I_IVA;
                intermediario.RIFISCRALBO = movimentoDB.I_ALBO;
                intermediari.Add(intermediario);
            }
            if (movimentoDB.RIFINTERM2 != 0)
            {
                intermediario = new RIF_SOGGETTI();
                intermediario.RIFDENOMI = movimentoDB.I_DENO2;
                intermediario.RIFSOGGCODFIS = movimentoDB.I_COFI2;
                intermediario.RIFSOGGPIVA = movimentoDB.I_IVA2;
                intermediario.RIFISCRALBO = movimentoDB.I_ALBO2;
                intermediari.Add(intermediario);
            }
            if (movimentoDB.RIFINTERM3 != 0)
            {
                intermediario = new RIF_SOGGETTI();
                intermediario.RIFDENOMI = movimentoDB.I_DENO3;
                intermediario.RIFSOGGCODFIS = movimentoDB.I_COFI3;
                intermediario.RIFSOGGPIVA = movimentoDB.I_IVA3;
                intermediario.RIFISCRALBO = movimentoDB.I_ALBO3;
                intermediari.Add(intermediario);
            }
            if (movimentoDB.RIFINTERM4 != 0)
            {
                intermediario = new RIF_SOGGETTI();
                intermediario.RIFDENOMI = movimentoDB.I_DENO4;
                intermediario.RIFSOGGCODFIS = movimentoDB.I_COFI4;
                intermediario.RIFSOGGPIVA = movimentoDB.I_IVA4;
                intermediario.RIFISCRALBO = movimentoDB.I_ALBO4;
                intermediari.Add(intermediario);
            }

            string errori = movimento.ValorizzaSoggetti(movimentoDB.RIFNUMMOV, produttore, ubicazioneProduttore, trasportatore, destinatario, intermediari, perInvioMovimenti);
            return errori;
        }

        /// <summary>
        /// Valorizza i soggetti del movimento rentri leggendoli dalle anagrafiche del db
        /// </summary>
        /// <param name="movimento">Il movimento rentri da valorizzare</param>
        /// <param name="movimentoDB">Il movimento letto dal db</param>
        /// <param name="perInvioMovimenti"></param>
        /// <returns>Gli eventuali errori riscontrati</returns>
        private string ValorizzaSoggetti_OLD(Movimento movimento, RIF_MOVIM movimentoDB, bool perInvioMovimenti = true)
        {
            // Reads the parties from the current party tables; the transporter and recipient are
            // looked up even when their key is zero.
            RIF_SOGGETTI produttore = rentri.Connessione.CercaSoggetto(rentri.Ditta.CODDIT, "P", movimentoDB.RIFPRODUT);

            RIF_SOGGETTI_UBIC ubicazioneProduttore = null;
            if (movimentoDB.RIFPRODUT_R != 0)
            {
                ubicazioneProduttore = rentri.Connessione.CercaUbicazioneSoggetto(rentri.Ditta.CODDIT, "P", movimentoDB.RIFPRODUT, movimentoDB.RIFPRODUT_R);
            }

            RIF_SOGGETTI trasportatore = rentri.Connessione.CercaSoggetto(rentri.Ditta.CODDIT, "T", movimentoDB.RIFTRASPORT);
            RIF_DESTI destinatario = rentri.Connessione.CercaDestinatario(rentri.Ditta.CODDIT, movimentoDB.RIF_DESTIN);

            List<RIF_SOGGETTI> intermediari = new List<RIF_SOGGETTI>();
            if (movimentoDB.RIFINTERM != 0) intermediari.Add(rentri.Connessione.CercaSoggetto(rentri.Ditta.CODDIT, "I", movimentoDB.RIFINTERM));
            if (movimentoDB.RIFINTERM2 != 0) intermediari.Add(rentri.Connessione.CercaSoggetto(rentri.Ditta.CODDIT, "I", movimentoDB.RIFINTERM2));
            if (movimentoDB.RIFINTERM3 != 0) intermediari.Add(rentri.Connessione.CercaSoggetto(rentri.Ditta.CODDIT, "I", movimentoDB.RIFINTERM3));
            if (movimentoDB.RIFINTERM4 != 0) intermediari.Add(rentri.Connessione.CercaSoggetto(rentri.Ditta.CODDIT, "I", movimentoDB.RIFINTERM4));

            string errori = movimento.ValorizzaSoggetti(movimentoDB.RIFNUMMOV, produttore, ubicazioneProduttore, trasportatore, destinatario, intermediari, perInvioMovimenti);
            return errori;
        }

        /// <summary>
        /// Converte i movimenti letti dal db nel formato rentri
        /// </summary>
        /// <param name="movimentiDB">I movimenti letti dal db</param>
        /// <param name="perInvioMovimenti">Se vero, gli errori di conversione interrompono l'operazione</param>
        /// <param name="perStampaDiProva"></param>
        /// <returns></returns>
        private List<Movimento> ConvertiMovimenti(List<RIF_MOVIM> movimentiDB, bool perInvioMovimenti = true, bool perStampaDiProva = false)
        {
            string errori;
            List<Movimento> result = new List<Movimento>();

            if (movimentiDB == null) return result;

            errori = string.Empty;
            Funzioni.ScriviLog("Conversione movimenti GeSp in movimenti RENTRI", "S");

            // Conversion errors of all movements are accumulated so a single exception reports
            // every faulty movement together.
            movimentiDB.ForEach(mdb =>
            {
                result.Add(ConvertiMovimento(mdb, ref errori, perInvioMovimenti, perStampaDiProva));
            });

            // Errors stop the operation only when sending; printing and exports go ahead with the
            // partial data.
            if (errori != string.Empty && perInvioMovimenti)
            {
                throw new Exception(errori);
            }

            return result;
        }

        /// <summary>
        /// Converte un movimento letto dal db nel formato rentri
        /// </summary>
        /// <param name="mdb">Il movimento letto dal db</param>
        /// <param name="errori">Vi vengono accodati gli errori di conversione</param>
        /// <param name="perInvioMovimenti"></param>
        /// <param name="perStampaDiProva"></param>
        /// <returns></returns>
        private Movimento ConvertiMovimento(RIF_MOVIM mdb, ref string errori, bool perInvioMovimenti = true, bool perStampaDiProva = false)
        {
            Movimento movimento = new Movimento();
            DateTime? dataMovimentoRettificato = null;

            //per le rettifiche serve la data del movimento rettificato
            if (mdb.RE_TIPO == "R")
            {
                dataMovimentoRettificato = rentri.Connessione.CercaMovimento(rentri.Ditta.CODDIT, mdb.RE_ANNO, mdb.RIFSERIE, mdb.RE_MOVRE).RIFDATAMOV;
            }

            errori = errori + movimento.ValorizzaConClasseDB(mdb, perInvioMovimenti, dataMovimentoRettificato, rentri.DittaRifi.RENTRI_INVIO, perStampaDiProva);

            if (perStampaDiProva)
            {
                // For a test print non-cancelled movements are numbered with local series and
                // progressive, since they may not have registry numbers yet.
                if (mdb.RE_TIPO != "A")
                {
                    movimento.riferimenti.numero_registrazione.progressivo = mdb.RIFNUMMOV;
                    movimento.riferimenti.numero_registrazione.identificativo = mdb.RIFSERIE.ToString();
                    movimento.riferimenti.numero_registrazione.anno = mdb.RIF_ANNO;
                }

                // A linked movement is looked up only when both year and number of the referenced
                // movement are set; only a cancellation ("A") uses it.
                if (mdb.RE_ANNO > 0 && mdb.RE_MOVRE > 0)
                {
                    RIF_MOVIM movimentoCollegato = rentri.Connessione.CercaMovimento(rentri.Ditta.CODDIT, mdb.RE_ANNO, mdb.RIFSERIE, mdb.RE_MOVRE);
                    if (mdb.RE_TIPO == "A")
                    {
                        movimento.numero_registrazione_annullata.anno = movimentoCollegato.RIF_ANNO;
                        movimento.numero_registrazione_annullata.identificativo = movimentoCollegato.RIFSERIE.ToString();
                        movimento.numero_registrazione_annullata.progressivo = movimentoCollegato.RIFNUMMOV;
                        movimento.numero_registrazione_annullata.data = movimentoCollegato.RIFDATAMOV;
                    }
                }
            }

            // Cancellations carry only the series as identificativo; references and parties are
            // filled only for other movement types.
            if (mdb.RE_TIPO != "A")
            {
                //i riferimenti ai movimenti di carico vanno riportati agli estremi rentri
                if (movimento.riferimenti.riferimento_operazione != null && movimento.riferimenti.riferimento_operazione.Count > 0)
                {
                    int numeroRiferimenti = movimento.riferimenti.riferimento_operazione.Count;
                    // References are walked from last to first and edited in place; the list is
                    // not resized, so the order does not affect the result.
                    for (int indice = numeroRiferimenti - 1; indice >= 0; indice--)
                    {
                        RiferimentoOperazione riferimento = movimento.riferimenti.riferimento_operazione[indice];
                        int annoRiferimento = riferimento.anno;
                        string serieRiferimento = riferimento.identificativo;
                        long progressivoRiferimento = riferimento.progressivo;

                        // The reference series must be numeric; Convert.ToInt32 throws on any
                        // other text and aborts the whole conversion.
                        Funzioni.ScriviLog("Mov. <" + annoRiferimento.ToString() + "/" + Convert.ToInt32(serieRiferimento).ToString() + "/" + progressivoRiferimento.ToString() + ">", "S");

                        if (!perStampaDiProva)
                        {
                            // The local reference (year, series, progressive) is replaced by the
                            // registry progressive and id of the loading movement; if that
                            // movement is not found the local values stay and only a log line is
                            // written.
                            RIF_MOVIM movimentoCarico = rentri.Connessione.CercaMovimentoByChiaveGeSp(rentri.Ditta.CODDIT, annoRiferimento, Convert.ToInt32(serieRiferimento), progressivoRiferimento);
                            if (movimentoCarico != null)
                            {
                                Funzioni.ScriviLog("Rif. <" + movimentoCarico.RE_PROGRES.ToString() + "-" + movimentoCarico.RE_MOVIMENTO.Trim() + ">", "S");
                                riferimento.progressivo = movimentoCarico.RE_PROGRES;
                                riferimento.identificativo = movimentoCarico.RE_MOVIMENTO.Trim();
                            }
                            else
                            {
                                Funzioni.ScriviLog("Movimento di carico non trovato", "S");
                            }
                        }
                    }
                }

                // When RENTRI_INVIO is "S" parties are filled only for causals "T*" and "TR";
                // otherwise they are filled for every non-cancelled movement.
                if (rentri.DittaRifi.RENTRI_INVIO == "S")
                {
                    if (movimento.riferimenti.causale_operazione == "T*" || movimento.riferimenti.causale_operazione == "TR")
                    {
                        errori = errori + ValorizzaSoggetti(movimento, mdb, perInvioMovimenti);
                    }
                }
                else
                {
                    errori = errori + ValorizzaSoggetti(movimento, mdb, perInvioMovimenti);
                }
            }
            else
            {
                movimento.numero_registrazione.identificativo = mdb.RIFSERIE.ToString();
            }

            return movimento;
        }

        /// <summary>
        /// Invia i movimenti all'endpoint <PRUEFA>/dati-registri/<VERSIONEAPI>/operatore/<ID>/movimenti
        /// </summary>
        /// <param name="codiceRegistro">Il numero seriale a due cifre del registro, così com'è inserito su db gesp.</param>
        /// <param name="anno">L'anno di carico o scarico dei movimenti, usato per l'interrogazione del database gesp.</param>
        /// <param name="progressivoDa">Il numero progressivo su gesp del movimento da cui partire.</param>
        /// <param name="progressivoA">Il numero progressivo su gesp dell'ultimo movimento di cui effettuare l'invio.</param>
        /// <returns>Una stringa contenente ER|MESSAGGIO in caso di fallimento, OK|GUID in caso di successo (OK|GUID|GUID... con più di 1000 movimenti, uno per blocco).</returns>
        public string InvioMovimentiDB(int codiceRegistro, int anno, int progressivoDa, int progressivoFinoA = int.MaxValue)
        {
            string esito = string.Empty;

            try
            {
                //recuperiamo l'identificativo rentri del registro
                string identificativoRegistro = rentri.Connessione.CercaRegistro(rentri.Ditta.CODDIT, codiceRegistro).RE_IDREG;

                //tracciamo un log
                Funzioni.ScriviLog("Invio movimenti registro " + identificativoRegistro, "S");

                //Instanziamo la lista di movimenti tratti dal database di zenrilio (e subito dopo i movimenti rentri)
                List<Movimento> movimenti;
                List<RIF_MOVIM> movimentiDB = rentri.Connessione.CercaMovimenti(rentri.Ditta.CODDIT, codiceRegistro, anno, progressivoDa, progressivoFinoA, "C");

                //se non trova movimenti il programma può terminare, avvisando l'utente
                if (movimentiDB.Count == 0) return $"ER|nessun movimento rilevato che abbia anno = {anno}, codice registro = {codiceRegistro}, e che sia tra i progressivi {progressivoDa} e {progressivoFinoA} compresi.";

                //tracciamo altro log
                Funzioni.ScriviLog("Movimenti da inviare:" + movimentiDB.Count.ToString(), "S");

                //conversione dei movimenti recuperati dal db di gesp nel formato rentri
                movimenti = ConvertiMovimenti(movimentiDB, true);

                //invio
                Funzioni.ScriviLog("Elaborazione lista movimenti", "S");
                esito = InvioMovimenti(identificativoRegistro, movimenti);
            }
            catch (Exception ex)
            {
                esito = "ER|" + ex.Message + ex.InnerException?.Message;
                return esito;
            }

            Funzioni.ScriviLog(esito, "S");

            return esito;
        }

        /// <summary>
        /// Richiede il risultato di una transazione al server rentri
        /// </summary>
        /// <param name="guidTransazione"></param>
        /// <param name="creaFileJSON">Di default = false: se vero, oltre alla stringa json verrà scritto un file nella stessa posizione del dato di RENTRI_PATH_PDF</param>
        /// <returns></returns>
        public string EsitoTransazione(string guidTransazione, bool creaFileJSON = false)
        {
            if (string.IsNullOrEmpty(guidTransazione)) return "ER|stringa identificativo vuota";
            // A value that already carries an error marker is passed back unchanged instead of
            // being queried.
            if (guidTransazione.Contains("ERR|") || guidTransazione.StartsWith("ER|")) return guidTransazione;

            string esito = "";

            string endpoint = rentri.EndPointRoot + $"dati-registri/{rentri.DittaRifi.RENTRI_API_VER}/{guidTransazione}/result";

            try
            {
                esito = rentri.Interroga(endpoint, "GET", null);
            }
            catch(Exception e)
            {
                // A 400 validation error here means the transaction is not processed yet and is
                // reported as such; any other error is returned as "ER|" and its message.
                string messaggio = e.InnerException?.Message ?? e.Message;
                if (messaggio.StartsWith("Errori di validazione sul modello dati (400)"))
                {
                    throw new Exception("Richiesta non ancora elaborata (400)");
                }
                return "ER|" + messaggio;
            }

            if (creaFileJSON)
            {
                // The timestamp down to the second keeps successive dumps from overwriting each
                // other.
                string percorso = Path.Combine(rentri.DittaRifi.RENTRI_PATH_PDF, "jsonEsitoTransazione" + System.DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".json");
                File.WriteAllText(percorso, esito);
            }

            return esito;
        }

        /// <summary>
        /// Colletto il JSON della risposta da parte del server rentri in un oggetto di tipo EsitoRispostaServer
        /// </summary>
        /// <param name="esitoTransazione"></param>
        /// <returns></returns>
        public EsitoRispostaServer OttieniEsito(string esitoTransazione)
        {
            EsitoRispostaServer? obj = JsonConvert.DeserializeObject<EsitoRispostaServer>(esitoTransazione);
            if (obj == null) throw new Exception("Errore nella deserializzazione della risposta");
            return obj;
        }

        /// <summary>
        /// Il metodo apre la transazione, e in base all'esito aggiorna i dati nel db di GeSp, segnando il/i movimento/i con i dati ricevuti da rentri
        /// </summary>
        /// <param name="guidTransazione"></param>
        public string GestisciTransazione(string guidTransazione, string stringaUtente, string stringaProgramma)
        {
            string esito = string.Empty;

            //Rentri ci restituisce un JSON, lo deserializziamo in un oggetto
            EsitoRispostaServer esitoObj;
            try
            {
                string esitoTransazione = EsitoTransazione(guidTransazione);
                if (esitoTransazione.StartsWith("ER")) return esitoTransazione;
                esitoObj = OttieniEsito(esitoTransazione);
            }
            catch (AggregateException aex)
            {
                return aex.InnerException?.Message ?? aex.Message;
            }
            catch (Exception ex)
            {
                return "ER|" + (ex.InnerException?.Message ?? ex.Message);
            }

            //a questo punto possiamo aggiornare il database GeSp
            try
            {
                //se esitoObj.esito è null significa che ci sono stati problemi durante la richiesta
                RE_TRASNS transazione = rentri.Connessione.CercaTransazione(rentri.Ditta.CODDIT, guidTransazione);

                //se temporaneamente non è possibile recuperare la transazione esco
                if (transazione == null) return "ER|transazione con guid " + guidTransazione + " non trovata nel database.";
                
                int serie = transazione.SERIE; //il registro in questione (prima di scrivere il log a seconda del caso potrebbe mancare)
                
                // A rejected transaction marks its movements as refused; an accepted one writes
                // back the registry numbers returned by the server.
                if (esitoObj.errore == true)
                {
                    Funzioni.ScriviLog("Transazione " + guidTransazione + " rifiutata", "S");

                    //se invece è noto a rentri il registro...
                    rentri.Connessione.AggiornaMovimentiRifiutati(rentri.Ditta.CODDIT, transazione, stringaUtente, stringaProgramma);

                    transazione.STATO = "RIFIUTATA" + "\n";
                    transazione.STATO += "dati a supporto:" + "\n";
                }
                else
                {
                    Funzioni.ScriviLog("Transazione " + guidTransazione + " accettata", "S");

                    rentri.Connessione.AggiornaMovimentiAccettati(rentri.Ditta.CODDIT, transazione, esitoObj.esito?.numero_registrazioni??new List<RiferimentoOperazione>(), stringaUtente, stringaProgramma);

                    transazione.STATO = "OK\n";
                    transazione.STATO += "Registro id:" + esitoObj.esito?.identificativo_registro + "." + "\n";
                    foreach(RiferimentoOperazione riferimento in esitoObj.esito?.numero_registrazioni ?? new List<RiferimentoOperazione>())
                    {
                        transazione.STATO += $"movimenti {riferimento.progressivo} del {riferimento.anno} registrato con l'id RENTRI {riferimento.identificativo}.\n";
                    }
                    transazione.STATO += "Eventuali dati di validazione:" + "\n";
                }

                // The validation data and processing time are appended in both cases, so STATO
                // holds the full outcome text.
                transazione.STATO += JsonConvert.SerializeObject(esitoObj.validazione);
                transazione.STATO += "\n\n(Tempo di elaborazione: " + esitoObj.tempo_elaborazione + ".)\n";
                transazione.DT_RISPOSTA = DateTime.Now.ToString();

                rentri.Connessione.Salva(transazione);

                esito = "OK";
            }
            catch (Exception ex)
            {
                esito = "ER|" + (ex.InnerException?.Message ?? ex.Message);
            }

            return esito;
        }
        
        /// <summary>
        /// Genera il nome del file, senza percorso, per il registro passato
        /// </summary>
        /// <param name="registro"></param>
        /// <returns></returns>
        private string NomeFileRegistro(int codiceRegistro, bool firmato, string estensione = "")
        {
            string identificativoRegistro = rentri.Connessione.CercaRegistro(rentri.Ditta.CODDIT, codiceRegistro).RE_IDREG;
            if (estensione == "")
            {
                estensione = "xml";
            }
            // The name holds the minute of creation, so two exports of the same registro in the
            // same minute get the same name and the second overwrites the first.
            return "Registro_" + identificativoRegistro + "_" + DateTime.Now.ToString("yyyyMMdd-HHmm") + (firmato? "" : "_DA_FIRMARE") +"." + estensione;
        }

        /// <summary>
        /// Converte una lista di movimenti allo standard xml di Rentri
        /// </summary>
        /// <param name="movimentiDB">Lista di movimenti come restituita dalla mia libreria</param>
        /// <returns></returns>
        private List<OperazioneMovimentoBase> ConvertiInMovimentiXML(List<RIF_MOVIM> movimentiDB, String invioSoloObbligatori)
        {
            List<OperazioneMovimentoBase> listaMovimentiRentri = new List<OperazioneMovimentoBase>();

            if (movimentiDB == null) return listaMovimentiRentri;

            //per ogni movimento della lista ricevuta..
            string errori;
            
            foreach (RIF_MOVIM mdb in movimentiDB)
            {
                //conversione in movimento rentri
                errori = string.Empty;
                Movimento mov = ConvertiMovimento(mdb, ref errori);

                int nomeOperatore = mdb.ut_cv;
                DateTime dataCreazione = mdb.RIFDATAMOV;
                // The time of creation is taken from DATA_CRE and added to the movement date, e.g.
                // movement date 10 March and DATA_CRE 14:05:30 give 10 March 14:05:30.
                dataCreazione = dataCreazione.AddHours(mdb.DATA_CRE.Hour);
                dataCreazione = dataCreazione.AddMinutes(mdb.DATA_CRE.Minute);
                dataCreazione = dataCreazione.AddSeconds(mdb.DATA_CRE.Second);

                OperazioneMovimentoBase m = XMLManager.ConvertiMovimentoPerXML(mov, nomeOperatore, dataCreazione, invioSoloObbligatori);
                
                listaMovimentiRentri.Add(m);
            }

            return listaMovimentiRentri;
        }

        /// <summary>
        /// Crea un file XML che potrà essere poi inviato a Rentri per la gestione dei registri di c/s
        /// </summary>
        /// <param name="codiceRegistro">Codice del registro di cui creare il file XML</param>
        /// <param name="anno">Anno in cui si sono svolti i movimenti</param>
        /// <param name="numeroInvio">Il numero dell'invio (qualcosa del tipo "è il terzo esportazione xml dell'anno 2024 per il registro MA_DIT+codiceRegistro. (quindi da 1 a n))</param>
        /// <param name="progressivoDa">Il numero di progressivo da cui partirà l'esportazione xml (può essere usato per compensazione di errori RENTRI)</param>
        /// <param name="progressivoFinoA">Il numero di progressivo su cui l'esportazione xml ha termine (può essere usato per compensazione di errori RENTRI)</param>
        /// <returns></returns>
        public string CreaXMLConCodiceRegistro(int codiceRegistro, short anno, int progressivoDa = 1, int progressivoFinoA = int.MaxValue)
        {
            List<RIF_MOVIM> movimentiDB;

            //lettura dei movimenti da direttiva
            try
            {
                movimentiDB = rentri.Connessione.CercaMovimenti(rentri.Ditta.CODDIT, codiceRegistro, anno, progressivoDa, progressivoFinoA, "C");
            }
            catch (Exception ex)
            {
                return ex.InnerException?.Message ?? ex.Message;
            }

            if (movimentiDB.Count == 0) return $"ER|non esistono movimenti sul registro {codiceRegistro} in base ai parametri inseriti";

            string esito = string.Empty;

            //scarico lo XML di vidimazione
            string esitoDownloadVidimazione = ScaricaXMLVidimazione(codiceRegistro);
            string percorso = string.Empty;

            // ScaricaXMLVidimazione returns "OK|" followed by the path, so characters from index 3
            // onward are the file path; the vidimazione must be on disk before the export can
            // embed it.
            if (esitoDownloadVidimazione.Substring(0, 2) == "OK")
            {
                percorso = esitoDownloadVidimazione.Substring(3);
            }
            else
            {
                return esitoDownloadVidimazione;
            }

            // Whitespace is preserved on the vidimazione so its signed content is imported
            // unchanged; altering whitespace would invalidate its digest.
            XmlDocument vidimazione = new XmlDocument()
            {
                PreserveWhitespace = true
            };
            vidimazione.LoadXml(File.ReadAllText(percorso));
            string digestVidimazione = Funzioni.FindNodeValue(vidimazione.ChildNodes, "ds:DigestValue");

            try
            {
                //ora i movimenti devono essere convertiti in XML
                List<OperazioneMovimentoBase> listaMovimSecondaVersione = ConvertiInMovimentiXML(movimentiDB, rentri.DittaRifi.RENTRI_INVIO);

                //ora costruiamo l'oggetto XML
                RegistroXML rXML = XMLManager.CreaRegistroXML(listaMovimSecondaVersione, anno);

                //serializazione      
                MemoryStream memoryStream = new MemoryStream();

                //personalizzazione
                XmlWriterSettings settings = new XmlWriterSettings
                {
                    Encoding = new UTF8Encoding(false)
                };
                XmlWriter writer = XmlWriter.Create(memoryStream, settings);

                //namespace
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("mov", "urn:it:rentri:movimenti:1.0");
                ns.Add("ds", "http://www.w3.org/2000/09/xmldsig#");
                ns.Add("reg", "urn:it:rentri:registri:1.0");

                //serializzazione
                XmlSerializer serializer = new XmlSerializer(typeof(RegistroXML));

                serializer.Serialize(memoryStream, rXML, ns);

                //mettiamolo in un documento XML per maggiore facilità di lavoro
                XmlDocument xml = new XmlDocument() { PreserveWhitespace = false };
                xml.LoadXml(Encoding.UTF8.GetString(memoryStream.ToArray()));

                //aggiungiamo i dati della vidimazione
                xml.DocumentElement.PrependChild(xml.ImportNode(vidimazione.DocumentElement, true));
                // The signature is applied to the whole document after all content is in place;
                // any change to xml after this line would break it.
                rentri.FirmaXML(xml);

                string nomeFile = NomeFileRegistro(codiceRegistro, true);
                string percorsoFile = Path.Combine(rentri.DittaRifi.RENTRI_PATH_PDF.Trim(), nomeFile);
                File.WriteAllText(percorsoFile, xml.OuterXml);

                esito = "OK|" + percorsoFile;

                memoryStream.Dispose();
            }
            catch (Exception ex)
            {
                esito = "ER|" + (ex.InnerException?.Message ?? ex.Message);
            }

            return esito;
        }

        public string CreaXML(short serie, short anno, String dataA, string TipoCreazione, string conservazione)
        {
            Funzioni.ScriviLog("Recupero dati registro " + serie.ToString(), "S");
        RIFI_REGISTRINUMER? rc = new RIFI_REGISTRINUMER();

        rc = rentri.Connessione.CercaRegistro(rentri.Ditta.CODDIT, serie);

            int codiceRegistro = serie;

            //data di creazione da passare all'XML DataRichiesta
            string dataCreazione = DateTime.UtcNow.ToString("O");

            List<RIF_MOVIM> movimentiDB;

            //lettura dei movimenti
            try
            {
                movimentiDB = rentri.Connessione.CercaMovimentiAllaData(rentri.Ditta.CODDIT, anno, (short)codiceRegistro, dataA, TipoCreazione);
            }
            catch (Exception ex)
            {
                return ex.InnerException?.Message ?? ex.Message;
            }

            if (movimentiDB.Count == 0) return $"ER|non esistono movimenti sul registro {codiceRegistro} in base ai parametri inseriti";

            Funzioni.ScriviLog("Recupero movimenti alla data " + dataA + ": " + movimentiDB.Count.ToString(), "S");

            string esito = string.Empty;

            //scarico lo XML di vidimazione
            string esitoDownloadVidimazione = ScaricaXMLVidimazione(codiceRegistro);
            string percorso = string.Empty;

            Funzioni.ScriviLog("Scaricamento vidimazione: " + esitoDownloadVidimazione, "S");

            if (esitoDownloadVidimazione.Substring(0, 2) == "OK")
            {
                percorso = esitoDownloadVidimazione.Substring(3);
            }
            else
            {
                return esitoDownloadVidimazione;
            }

            XmlDocument vidimazione = new XmlDocument()
            {
                PreserveWhitespace = true
            };
            vidimazione.LoadXml(File.ReadAllText(percorso));

            Funzioni.ScriviLog("Salvataggio digest vidimazione", "S");

            //intanto recupero il digest della vidimazione e me lo salvo su DB (così sappiamo che è stata avviata l'esportazione xml
            if (rc.RE_DIGESTVID == null)
            {
                rc.RE_DIGESTVID = Funzioni.FindNodeValue(vidimazione.ChildNodes, "ds:DigestValue");
                rc.RE_DTCREAZIONEVID = Funzioni.FindNodeValue(vidimazione.ChildNodes, "reg:DataRichiesta");
                esito = rentri.Connessione.Salva(rc);
            }

            try
            {
                Funzioni.ScriviLog("Conversione movimenti GeAs in movimenti XML", "S");

                //ora i movimenti devono essere convertiti in XML
                List<OperazioneMovimentoBase> listaMovimSecondaVersione = ConvertiInMovimentiXML(movimentiDB, rentri.DittaRifi.RENTRI_INVIO);

                Funzioni.ScriviLog("Recupero riferimenti precedenti", "S");

                // Earlier exports of the same year and series are passed to the XML builder so the
                // new file can reference their digests.
                List<RENTRI_RIF_DOC> riferimenti = rentri.Connessione.CercaRiferimenti(rentri.Ditta.CODDIT, anno, serie);

                Funzioni.ScriviLog("Esecuzione CreaRegistroXML", "S");

                //ora costruiamo l'oggetto XML
                RegistroXML rXML = XMLManager.CreaRegistroXML(listaMovimSecondaVersione, anno, rc, riferimenti, dataCreazione);

                Funzioni.ScriviLog("Serializzazione XML", "S");

                //serializazione      
                MemoryStream memoryStream = new MemoryStream();

                //personalizzazione
                XmlWriterSettings settings = new XmlWriterSettings
                {
                    Encoding = new UTF8Encoding(false)
                };
                XmlWriter writer = XmlWriter.Create(memoryStream, settings);

                //namespace
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("mov", "urn:it:rentri:movimenti:1.0");
                ns.Add("ds", "http://www.w3.org/2000/09/xmldsig#");
                ns.Add("reg", "urn:it:rentri:registri:1.0");

                //serializzazione
                XmlSerializer serializer = new XmlSerializer(typeof(RegistroXML));

                serializer.Serialize(memoryStream, rXML, ns);

                //mettiamolo in un documento XML per maggiore facilità di lavoro
                XmlDocument xml = new XmlDocument() { PreserveWhitespace = true };
                xml.LoadXml(Encoding.UTF8.GetString(memoryStream.ToArray()));

                //aggiungiamo i dati della vidimazione
                xml.DocumentElement.PrependChild(xml.ImportNode(vidimazione.DocumentElement, true));

                Funzioni.ScriviLog("Firma XML", "S");

                //firmiamo il tutto
                string digestValue = rentri.FirmaXML(xml);

                //creiamo il file da rilasciare
                Funzioni.ScriviLog("Creazione del file XML", "S");

                string nomeFile = NomeFileRegistro(codiceRegistro, true);
                string percorsoFile = Path.Combine(rentri.DittaRifi.RENTRI_PATH_PDF.Trim(), nomeFile);
                File.WriteAllText(percorsoFile, xml.OuterXml);

                esito = "OK|" + percorsoFile;

                memoryStream.Dispose();

                string inCons = "N";
                if (conservazione == "S") {
                    Funzioni.ScriviLog("Invio file " + nomeFile + " in conservazione", "S");
                   
                    Conservazione ConservaWS = new Conservazione(rentri.Ditta);
                    
                    //invio file
                    string outEsito = ConservaWS.UploadDocumento(rentri.DittaRifi.RENTRI_PATH_PDF.Trim(), nomeFile, nomeFile.Replace(".xml", ""), "REGISTRO RENTRI").Result;
                    if (!outEsito.StartsWith("ER")) { inCons = "S"; } else { Funzioni.ScriviLog(outEsito, "S"); }
                }

                Funzioni.ScriviLog("Salvataggio digest in tabella RENTRI_RIF_DOC", "S");

                //infine salviamo sul DB di zenrilio il digest ricevuto
                RENTRI_RIF_DOC rifDoc = new RENTRI_RIF_DOC()
                {
                    DITTA = rentri.Ditta.CODDIT,
                    num_invio = rentri.Connessione.CercaRiferimenti(rentri.Ditta.CODDIT, anno, serie).Count + 1,
                    anno = anno,
                    registro = serie,
                    DigestValue = digestValue,
                    DataCreazione = dataCreazione,
                    ProgressivoDa = movimentiDB.Min(m => m.RE_PROGRES),
                    ProgressivoA = movimentiDB.Max(m => m.RE_PROGRES),
                    NumeroRegistrazioni = movimentiDB.Count,
                    NomeFile = nomeFile,
                    InConservazione = inCons,
                    cpccchk = "RentriEXE"
                };

                // A failed save replaces the "OK|" result and its path.
                string esitoSalvataggio = rentri.Connessione.Salva(rifDoc);
                if (esitoSalvataggio.StartsWith("ER")) esito = esitoSalvataggio;

                //segno i movimenti come esportati con export xml se non sono errori
                if (!esito.StartsWith("ER"))
                {
                    // Only a "D" creation marks the movements as exported; other types leave
                    // RE_XML unchanged so they can be exported again.
                    if (TipoCreazione == "D")
                    {
                        Funzioni.ScriviLog("Aggiornamento campo RE_XML", "S");
                        foreach (RIF_MOVIM mov in movimentiDB)
                        {
                            mov.RE_XML = "S";
                            rentri.Connessione.Aggiorna(mov);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                esito = "ER|" + ex.Message;
            }

            return esito;
        }

        /// <summary>
        /// Prende un file xml di un registro creato dall'app e richiede al server di convalidarlo (messaggio "Success" o messaggio di errore)
        /// </summary>
        /// <param name="esitoDeiCreaXML"></param>
        /// <returns></returns>
        public string VerificaXML(string esitoDelCreaXML)
        {
            string esito = string.Empty;

            // The argument is expected to be a CreaXML result, "OK|" plus path; the first three
            // characters are dropped without checking.
            string percorso = esitoDelCreaXML.Substring(3);
            string nomeFileCompleto = Path.GetFileName(percorso);
            // The registro id is cut from the file name built by NomeFileRegistro: after the
            // 9-character "Registro_" prefix it takes the next 11 characters, so it only works
            // while ids keep that length.
            string identificativoRegistro = nomeFileCompleto.Substring(9, 11);

            VerificaModel modelloConvalida = new VerificaModel(percorso);

            string endpoint = rentri.EndPointRoot + $"dati-registri/{rentri.DittaRifi.RENTRI_API_VER}/operatore/{identificativoRegistro}/valida";

            esito = rentri.Interroga(endpoint, "POST", JsonConvert.SerializeObject(modelloConvalida));

            return esito;
        }

        /// <summary>
        /// Crea il file XML per essere caricato a rentri
        /// </summary>
        /// <param name="codiceRegistro"></param>
        /// <param name="anno"></param>
        /// <returns></returns>
        public string CreaXML_new(int codiceRegistro, short anno)
        {
            string esito = "";

            //lettura dei movimenti
            List<RIF_MOVIM> movimentiDB = rentri.Connessione.CercaMovimenti(rentri.Ditta.CODDIT, codiceRegistro, anno, 1, long.MaxValue, "C");
            
            if (movimentiDB.Count > 0)
            {
                long primoProgressivo = movimentiDB.Min(m => m.RE_PROGRES);
                long ultimoProgressivo = movimentiDB.Max(m => m.RE_PROGRES);

                //intanto recupero il digest della vidimazione
                string esitoScaricoVid = ScaricaXMLVidimazione(codiceRegistro);
                string percorsoVid = string.Empty;

                if (esitoScaricoVid.Substring(0, 2) == "OK")
                {
                    percorsoVid = esitoScaricoVid.Substring(3);

                    XmlDocument vidimazione = new XmlDocument();
                    vidimazione.PreserveWhitespace = true;
                    vidimazione.LoadXml(File.ReadAllText(percorsoVid));

                    try
                    {
                        //prima parte: ora i movimenti devono essere convertiti in XML1.04
                        //ossia vecchio modo
                        List<OperazioneMovimentoBase> listRentri104 = new List<OperazioneMovimentoBase>();
                        List<Movimento> listaMovimentiRentri = ConvertiMovimenti(movimentiDB, true);

                        //scorro la lista dei movimenti rentri
                        foreach (Movimento movRentri in listaMovimentiRentri)
                        {
                            //converto i movimenti rentri classici (XML 1.01 e successivi) in movimenti rentri 1.04
                            OperazioneMovimentoBase mov1_04 = XMLManager.ConvertiMovimentoPerXML(movRentri, 1, DateTime.Now, rentri.DittaRifi.RENTRI_INVIO);
                            listRentri104.Add(mov1_04);
                        }

                        //conversione completata

                        //seconda parte: XML
                        int n = listRentri104.Count;

                        RENTRI_RIF_DOC rifDoc = new RENTRI_RIF_DOC()
                        {
                            DITTA = rentri.Ditta.CODDIT,
                            DigestValue = Funzioni.FindNodeValue(vidimazione.ChildNodes, "ds:DigestValue"),
                            ProgressivoDa = primoProgressivo,
                            ProgressivoA = ultimoProgressivo,
                            NumeroRegistrazioni = n
                        };

                        if (rentri.Connessione.Aggiungi(rifDoc) == "OK")
                        {
                            List<RiferimentoDocumento> documentiDaSpecificare = new List<RiferimentoDocumento>();

                            List<RENTRI_RIF_DOC> documentiInvio = new List<RENTRI_RIF_DOC>();
                            foreach (RENTRI_RIF_DOC d in documentiInvio)
                            {
                                RiferimentoDocumento rif = new RiferimentoDocumento();
                                rif.DigestValue = d.DigestValue.Trim();
                                rif.DataCreazione = d.DataCreazione;
                                documentiDaSpecificare.Add(rif);
                            }

                            RegistroXML rXML = XMLManager.CreaRegistroXML_New(listRentri104, documentiDaSpecificare);

                            // The builder is expected to return at least one Registrazioni entry;
                            // the first one gets the range and count of this export.
                            rXML.Registrazioni[0].Anno = anno;
                            rXML.Registrazioni[0].ProgressivoDa = primoProgressivo;
                            rXML.Registrazioni[0].ProgressivoA = ultimoProgressivo;
                            rXML.Registrazioni[0].NumeroRegistrazioni = n;

                            //serializazione      
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                //personalizzazione
                                XmlWriterSettings settings = new XmlWriterSettings
                                {
                                    Encoding = new UTF8Encoding(false)
                                };
                                XmlWriter writer = XmlWriter.Create(memoryStream, settings);

                                //namespace
                                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                                ns.Add("mov", "urn:it:rentri:movimenti:1.0");
                                ns.Add("ds", "http://www.w3.org/2000/09/xmldsig#");
                                ns.Add("reg", "urn:it:rentri:registri:1.0");

                                //serializzazione
                                XmlSerializer serializer = new XmlSerializer(typeof(RegistroXML));

                                serializer.Serialize(memoryStream, rXML, ns);

                                //mettiamolo in un documento XML per maggiore facilità di lavoro
                                XmlDocument xml = new XmlDocument();
                                xml.PreserveWhitespace = true;
                                xml.LoadXml(Encoding.UTF8.GetString(memoryStream.ToArray()));

                                //aggiungiamo i dati della vidimazione
                                xml.DocumentElement.PrependChild(xml.ImportNode(vidimazione.DocumentElement, true)); //vidimazione

                                //salviamo il documento non firmato per verificarlo con l'API
                                string nomeFile = NomeFileRegistro(codiceRegistro, false);
                                string percorsoFile = Path.Combine(rentri.DittaRifi.RENTRI_PATH_PDF.Trim(), nomeFile);
                                // The "reg:Items" tag is removed from the text before saving; the
                                // signed copy below is written from the signed document.
                                string xmlModificato = Funzioni.RemoveTag(xml.OuterXml, "reg:Items");
                                File.WriteAllText(percorsoFile, xmlModificato);

                                esito = "OK|xml salvato qui: " + percorsoFile;

                                rentri.FirmaXML(xml);
                                string nomeFileFirmato = NomeFileRegistro(codiceRegistro, true);
                                string percorsoFileFirmato = Path.Combine(rentri.DittaRifi.RENTRI_PATH_PDF.Trim(), nomeFileFirmato);
                                File.WriteAllText(percorsoFileFirmato, xml.OuterXml);

                                esito = "OK|xml salvato qui: " + percorsoFileFirmato;
                            }
                        }
                        else
                        {
                            esito = "Errore durante la storicizzazione dell'esportazione";
                        }
                    }
                    catch (Exception ex)
                    {
                        esito = ex.InnerException?.Message ?? ex.Message;
                    }
                }
                else
                {
                    esito = esitoScaricoVid;
                }
            }
            else
            {
                esito = "Nessun movimento recuperato";
            }

            return esito;
        }

        /// <summary>
        /// Crea il file xml da inviare a rentri a seguito di inizializzazione del registro
        /// </summary>
        /// <param name="idCiclo">L'id del ciclo</param>
        /// <param name="anno">L'anno a cui si riferisce la creazione del xml (quello della dichiarazione)</param>
        /// <returns></returns>
        public string CreaNuovaEsportazioneDelCiclo(string idciclo, short anno)
        {
            string esito = string.Empty;
            RENTRI_CICLI ciclo = rentri.Connessione.CercaCicloEsportazione(rentri.Ditta.CODDIT, idciclo);

            //riferimenti del ciclo
            List<RENTRI_RIF_DOC> documenti = rentri.Connessione.CercaRiferimentiCiclo(rentri.Ditta.CODDIT, idciclo);

            long ultimoProgressivo = 0;

            // With no previous export for the cycle, the export must start from the earliest year
            // that has movements; a later year is refused.
            if (documenti.Count == 0) 
            {
                //se per questo registro non sono mai stato creati dei documenti da inviare a Rentri
                List<short> anni = rentri.Connessione.CercaAnniDistinct(rentri.Ditta.CODDIT, ciclo.Registro);
                // First() throws if the registro has no movement years at all.
                short primoAnno = anni.First();
                
                if (primoAnno != anno)
                {
                    throw new Exception($"Sono stati trovati movimenti inviati a rentri di un anno precedente a quello indicato ({primoAnno}). Si prega di esportare prima tutti gli anni precedenti, dopodichè sarà possibile procedere con l'anno indicato.");
                }

                esito = CreaXMLConCiclo(ciclo, anno); //in maniera 'digest'
            }
            else
            {
                // documenti is assumed ordered with the most recent export first; its ProgressivoA
                // is where the next export continues.
                RENTRI_RIF_DOC rif = documenti.First();
                ultimoProgressivo = rif.ProgressivoA;

                // On a year change the previous year must be fully exported first: any movement
                // after its last exported progressive blocks the new year.
                if (rif.anno != anno)
                {
                    //controllo che non ci siano movimenti non esportati sull'anno precedente (anno in rif.anno), e di caso contrario riporto l'errore
                    List<RIF_MOVIM> movimenti = rentri.Connessione.CercaMovimenti(rentri.Ditta.CODDIT, ciclo.Registro, rif.anno, ultimoProgressivo + 1, long.MaxValue, "C");

                    if (movimenti.Count > 0)
                    {
                        throw new Exception($"L'anno dell'ultima esportazione ({rif.anno}) presenta ancora movimenti non versati nelle esportazioni xml. Eseguire l'esportazione di chiusura di tale anno e procedere con il nuovo anno.");
                    }

                    esito = CreaXMLConCiclo(ciclo, anno); //in maniera 'digest'
                }
                else
                {
                    // Within the same year the export continues from the next progressive, e.g.
                    // last ProgressivoA 120 gives a start at 121.
                    esito = CreaXMLConCiclo(ciclo, anno, ultimoProgressivo + 1); //in maniera 'digest'
                }
            }

            return esito;
        }

        /// <summary>
        /// Crea il file XML per essere caricato a Rentri
        /// </summary>
        /// <param name="ciclo">Oggetto rentri ciclo letto da database</param>
        /// <param name="anno">L'anno</param>
        /// <param name="progressivoDa"></param>
        /// <param name="progressivoFinoA"></param>
        /// <returns></returns>
        public string CreaXMLConCiclo(RENTRI_CICLI ciclo, short anno, long progressivoDa = 1, long progressivoFinoA = long.MaxValue)
        {
            string esito = "";
            int codiceRegistro = ciclo.Registro;

            //data di creazione da passare all'XML DataRichiesta
            string dataCreazione = DateTime.UtcNow.ToString("O");

            //lettura dei movimenti
            List<RIF_MOVIM> movimentiDB;
            try
            {
                movimentiDB = rentri.Connessione.CercaMovimenti(rentri.Ditta.CODDIT, codiceRegistro, anno, progressivoDa, progressivoFinoA, "C");
            }
            catch (Exception ex)
            {
                return ex.InnerException?.Message ?? ex.Message;
            }

            if (movimentiDB.Count == 0) return $"ER|non esistono movimenti sul registro {codiceRegistro} in base ai parametri inseriti";

            //intanto recupero il digest della vidimazione
            string esitoScaricoVid = ScaricaXMLVidimazione(codiceRegistro);
            string percorsoVid = string.Empty;

            if (esitoScaricoVid.Substring(0, 2) == "OK")
            {
                percorsoVid = esitoScaricoVid.Substring(3);
            }
            else
            {
                return esitoScaricoVid;
            }

            XmlDocument vidimazione = new XmlDocument();
            vidimazione.PreserveWhitespace = true;
            vidimazione.LoadXml(File.ReadAllText(percorsoVid));

            // The cycle keeps the digest and request date of its first vidimazione; later exports
            // do not overwrite them.
            if (ciclo.digest_vidim == null)
            {
                ciclo.digest_vidim = Funzioni.FindNodeValue(vidimazione.ChildNodes, "ds:DigestValue");
                ciclo.DataCreazione = Funzioni.FindNodeValue(vidimazione.ChildNodes, "reg:DataRichiesta");
                rentri.Connessione.Salva(ciclo);
            }

            try
            {
                //ora i movimenti devono essere convertiti in XML
                List<OperazioneMovimentoBase> listaMovimSecondaVersione = ConvertiInMovimentiXML(movimentiDB, rentri.DittaRifi.RENTRI_INVIO);

                List<RENTRI_RIF_DOC> riferimenti = rentri.Connessione.CercaRiferimentiCiclo(rentri.Ditta.CODDIT, ciclo.Id);

                //ora costruiamo l'oggetto XML
                RegistroXML rXML = XMLManager.CreaRegistroXML_OLD(listaMovimSecondaVersione, anno, ciclo, riferimenti, dataCreazione);

                //serializazione      
                MemoryStream memoryStream = new MemoryStream();

                //personalizzazione
                XmlWriterSettings settings = new XmlWriterSettings
                {
                    Encoding = new UTF8Encoding(false)
                };
                XmlWriter writer = XmlWriter.Create(memoryStream, settings);

                //namespace
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("mov", "urn:it:rentri:movimenti:1.0");
                ns.Add("ds", "http://www.w3.org/2000/09/xmldsig#");
                ns.Add("reg", "urn:it:rentri:registri:1.0");

                //serializzazione
                XmlSerializer serializer = new XmlSerializer(typeof(RegistroXML));

                serializer.Serialize(memoryStream, rXML, ns);

                //mettiamolo in un documento XML per maggiore facilità di lavoro
                XmlDocument xml = new XmlDocument() { PreserveWhitespace = false };
                xml.LoadXml(Encoding.UTF8.GetString(memoryStream.ToArray()));

                //aggiungiamo i dati della vidimazione
                xml.DocumentElement.PrependChild(xml.ImportNode(vidimazione.DocumentElement, true));

                //firmiamo il tutto
                string digestValue = rentri.FirmaXML(xml);

                //creiamo il file da rilasciare
                string nomeFile = NomeFileRegistro(codiceRegistro, true);
                string percorsoFile = Path.Combine(rentri.DittaRifi.RENTRI_PATH_PDF.Trim(), nomeFile);
                File.WriteAllText(percorsoFile, xml.OuterXml);

                esito = "OK|" + percorsoFile;

                memoryStream.Dispose();

                RENTRI_RIF_DOC rifDoc = new RENTRI_RIF_DOC()
                {
                    DITTA = rentri.Ditta.CODDIT,
                    id_ciclo = ciclo.Id,
                    num_invio = rentri.Connessione.CercaRiferimentiCiclo(rentri.Ditta.CODDIT, ciclo.Id).Count + 1,
                    anno = anno,
                    registro = ciclo.Registro,
                    DigestValue = digestValue,
                    DataCreazione = dataCreazione,
                    ProgressivoDa = movimentiDB.Min(m => m.RE_PROGRES),
                    ProgressivoA = movimentiDB.Max(m => m.RE_PROGRES),
                    NumeroRegistrazioni = movimentiDB.Count,
                    NomeFile = nomeFile,
                    cpccchk = "RentriEXE"
                };

                rentri.Connessione.Salva(rifDoc);
            }
            catch (Exception ex)
            {
                // Only the inner exception message is kept; an exception without an inner one
                // yields just "ER|".
                esito = "ER|" + ex.InnerException?.Message;
            }

            return esito;
        }

        /// <summary>
        /// Genera un registro PDF di prova, a partire dalla selezione di più parametri indicati da utente. 
        /// </summary>
        /// <param name="anno"></param>
        /// <param name="serie"></param>
        /// <param name="campoDiOrdinamento"></param>
        /// <param name="Da_data"></param>
        /// <param name="A_data"></param>
        /// <returns></returns>
        public string GeneraRegistroPDFDiProva(int anno, int serie, string campoDiOrdinamento, string daData, string aData)
        {
            string esito = string.Empty;
            List<RIF_MOVIM> listaMOV;
            List<Movimento> ListaMovRentri;
            string NomeFilePDF;
          
            try
            {
                listaMOV = new List<RIF_MOVIM>();
                ListaMovRentri = new List<Movimento>();
                NomeFilePDF = NomeFileRegistro(serie, false, "PDF");
                
                //lettura movimenti a partire dalle date indicate
                listaMOV = rentri.Connessione.CercaMovimentiDaDataAData(rentri.Ditta.CODDIT, anno, serie,campoDiOrdinamento, daData, aData);
                if (listaMOV.Count == 0)
                {
                    throw new Exception("Non esistono movimenti alle date indicate e con il criterio indicato");
                }
                
                string ragsoc = rentri.Ditta.CODDIT;

                Funzioni.ScriviLog($"Rilevati {listaMOV.Count} movimenti, dal rifnummov {listaMOV.Min(x => x.RIFNUMMOV)} al rifnummov {listaMOV.Max(x => x.RIFNUMMOV)}", "S");
                esito = GeneraRegistroDaListaMovimenti(listaMOV, NomeFilePDF, "P");
            }
            catch (Exception ex)
            {
                esito = "ER|" + (ex.InnerException?.Message ?? ex.Message);
                Funzioni.ScriviLog(esito, "S");
            }

            return esito;
        }

        /// <summary>
        /// Effettua operazioni preliminari alla stampa dei movimenti caricati su db GESP in Registri PDF, e dopo tali operazioni
        /// richiama il metodo per la formattazione e stampa in pdf dei registri
        /// </summary>
        /// <param name="Anno"></param>
        /// <param name="Serie"></param>
        /// <param name="MovimentoDA"></param>
        /// <param name="MovimentoA"></param>
        /// <returns></returns>
        public string GeneraRegistroPDF(int Anno, int Serie, int MovimentoDA, int MovimentoA)
        {
            string esito = "";
            try
            {
                List<RIF_MOVIM> listaMOV = new List<RIF_MOVIM>();
                List<Movimento> ListaMovRentri = new List<Movimento>();
                string NomeFilePDF = NomeFileRegistro(Serie, false, "PDF");
                listaMOV = rentri.Connessione.CercaMovimenti(rentri.Ditta.CODDIT, Serie, Anno, MovimentoDA, MovimentoA, rentri.DittaRifi.RENTRI_ORDMOV);
                string ragsoc = rentri.Ditta.CODDIT;
                esito = GeneraRegistroDaListaMovimenti(listaMOV, NomeFilePDF, "D");
            }
            catch (Exception ex)
            {
                esito = "ER|" + (ex.InnerException?.Message ?? ex.Message);
                Funzioni.ScriviLog(esito, "S");
            }
            return esito;
        }

        /// <summary>
        /// Serializza la lista di movimenti passata e la converte in un file .json e poi richiama il metodo GeneraPDF che esegue la stampa 
        /// </summary>
        /// <param name="listaMOV"></param>
        /// <param name="NomeFilePDF"></param>
        /// <param name="TipoStampa"></param>
        /// <returns></returns>
        private string GeneraRegistroDaListaMovimenti(List<RIF_MOVIM> listaMOV, string NomeFilePDF, string TipoStampa)
        {
            Funzioni.ScriviLog(">>GeneraRegistroDaListaMovimenti", "S");
            string esito = string.Empty;
            bool perStampaDiProva = false;
            if (listaMOV != null && listaMOV.Count > 0)
            {
                //conversione movimenti in movimenti Rentri
                if(TipoStampa == "P")
                {
                    perStampaDiProva = true;
                }
               
                List<Movimento> ListaMovimentiRENTRI = ConvertiMovimenti(listaMOV, false,perStampaDiProva);

                #region Serializzazione json
                {
                    //serializzazione
                    string json = JsonConvert.SerializeObject(ListaMovimentiRENTRI);
                    Funzioni.ScriviLog("serializzazione json ok", "S");

                    //creazione file json
                    string FilePDF = NomeFilePDF.Substring(0, NomeFilePDF.Length - 4) + ".JSON";
                    // The JSON file shares the name of the PDF with its last four characters
                    // (".PDF") replaced, and is read by the PDF tool from the same folder.
                    string DirFilePDF = Path.Combine(rentri.DittaRifi.RENTRI_PATH_PDF, FilePDF);

                    Funzioni.ScriviLog("indirizzo completo = " + DirFilePDF, "S");

                    //se esiste già il file lo ricreiamo
                    if (File.Exists(DirFilePDF))
                    {
                        Funzioni.ScriviLog("file esistente, lo cancello", "S");
                        File.Delete(DirFilePDF);
                    }

                    using (StreamWriter writer = new StreamWriter(DirFilePDF, false))
                    {
                        Funzioni.ScriviLog("Scrittura in corso", "S");
                        //scriviamo il file JSON
                        writer.Write(json);
                    }
                }
                #endregion
                {
                    //creazione del pdf
                    esito = GeneraPDF(NomeFilePDF, rentri.DittaRifi.RENTRI_PATH_PDF, TipoStampa);
                }
            }
            else
            {
                throw new Exception("Non sono stati rilevati movimenti alle date indicate.");
            }

            Funzioni.ScriviLog("<<GeneraRegistroDaListaMovimenti", "S");

            return esito;
        }

        /// <summary>
        /// Richiama l'eseguibile, presente nella cartella BrireRaPDF, che provvede alla formattazione e stampa in pdf dei registri
        /// </summary>
        /// <param name="NomeFilePDF"></param>
        /// <param name="PathPDF"></param>
        /// <returns></returns>
        private string GeneraPDF(string NomeFilePDF, string PathPDF, string TipoStampa)
        {
            // The PDF tool receives the folder with a trailing backslash, added here if missing.
            if (!PathPDF.EndsWith("\\"))
            {
                PathPDF += "\\";
            }
            string esito = "";

            string NomeEXE = "\\BrireRaPDF\\BrireRaPDF.exe";
            // The folder and the company name are passed in quotes, the name with inner quotes
            // escaped, so a folder or name with spaces stays a single argument. The folder's
            // trailing backslash is doubled so that it does not escape the closing quote.
            string parametri = "R" + TipoStampa + " " + NomeFilePDF + " \"" + PathPDF + "\\\" \"" + rentri.Ditta.RAGDIT?.Replace("\"", "\\\"") + "\"";

            Funzioni.ScriviLog(">> GeneraPDF(" + parametri + ")", "S");
            esito = Funzioni.AvviaEXE(NomeEXE, parametri);
            Funzioni.ScriviLog("<< GeneraPDF", "S");

            return esito;
        }

        #endregion Metodi pubblici

        #region metodi privati di utilità per invii rentri o salvataggi su db GeSp

        public string CreaXMLConCiclo_DEPRECATA(string idCiclo, short anno, int progressivoDa = 1, int progressivoFinoA = int.MaxValue)
        {
            return "";
        }

        public string CreaCiclo_DEPRECATA(string descrizione, int codRegistro, bool conservazione)
        {
            //la chiave in questione servirà per il xml
            RENTRI_CICLI entry = new RENTRI_CICLI()
            {
                DITTA = rentri.Ditta.CODDIT,
                Id = Guid.NewGuid().ToString(),
                Registro = codRegistro,
                descrizione = descrizione,
                conservazione = conservazione
            };

            rentri.Connessione.Aggiungi(entry);
            return entry.Id;
        }
        #endregion
    }
}
