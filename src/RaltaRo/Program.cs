using System;
#if NETFRAMEWORK
using System.Windows.Forms;
#endif
using Newtonsoft.Json;

namespace RaltaRo
{
    /// <summary>
    /// Entry type. With no arguments it runs the window; with arguments it runs one console
    /// request, writes the result to standard output and exits.
    /// </summary>
    static class Program
    {
        /// <summary>
        ///  Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            /*INIZIO CLASSI*/
            BrireRa.Classi.Common.Funzioni.ScriviLog(">> Avvio EXE","S");
            
            // Any argument at all selects console mode. A caller that passes nothing gets the
            // window, never a console reply.
#if NETFRAMEWORK
            if (args.Length == 0)
            {
                // Avvio normale (GUI)
                Application.EnableVisualStyles();
                // This must run before the first window is created, so it stays ahead of
                // Application.Run.
                Application.SetCompatibleTextRenderingDefault(false);
                // This blocks until the main form closes, so the closing log entry is written only
                // after the window is gone.
                Application.Run(new frmMain());
            }
            else
#endif
            {
                // In console mode the caller reads the reply from standard output. Log entries go
                // through ScriviLog, not the console, so they never mix with the reply.
                BrireRa.Classi.Common.Funzioni.ScriviLog("Elaborazione richiesta", "S");
                // Modalità console
                string risposta = ElaboraRichiesta(args);
                // ElaboraRichiesta returns an empty string when nothing matched, so a reply is
                // still written in that case; an empty reply means no function ran or it produced
                // nothing.
                if (risposta != null)
                {
                    // Write, not WriteLine. The caller gets the reply text exactly, with no
                    // trailing newline.
                    Console.Write(risposta);
                    BrireRa.Classi.Common.Funzioni.ScriviLog("Risposta: "+ risposta, "S");
                }
                   
            }
            /*FINE CLASSI*/

            BrireRa.Classi.Common.Funzioni.ScriviLog("<< Avvio EXE", "S");
        }

        /// <summary>
        /// Elabora la richiesta ricevuta da linea di comando
        /// </summary>
        /// <param name="args">L'elenco dei parametri di ingresso:
        ///  args[0] funzione
        ///  args[1] ditta
        ///  args[2] Stringa connessione
        /// </param>
        /// <returns>la risposta</returns>
        private static string ElaboraRichiesta(string[] args)
        {
            // The default is an empty string, which unknown codes return. Branches whose call
            // throws and is caught return "ER|" and the message.
            string risposta = "";

            // The first three arguments are always read. Fewer than three throws
            // IndexOutOfRangeException, which nothing here catches, so the process ends without a
            // reply.
            string iFunzione = args[0];
            string iDitta = args[1];
            string iStringaConnessione = args[2];
            BrireRa.Classi.Common.Funzioni.ScriviLog(iFunzione, "S");
            // The ODBC string is logged as it is passed.
            BrireRa.Classi.Common.Funzioni.ScriviLog(iStringaConnessione, "S");


            // The first character selects the family. An empty function code throws here, because
            // Substring(0, 1) needs at least one character.
            switch (iFunzione.Substring(0, 1))
            {
                case "F": // richieste che permettono di MEMORIZZARE FIR
                    // One FIR instance serves one request. It is initialised before the sub-code
                    // is checked, so an unknown second letter still runs InizializzaDLL.
                    BrireRa.FIR cFIRInstance = new BrireRa.FIR();

                    cFIRInstance.InizializzaDLL(iDitta, iStringaConnessione);
                    // Only the second character is compared. For example, "FB" and "FBXYZ" both
                    // list the blocks, and a one-letter "F" throws here.
                    switch (iFunzione.Substring(1, 1))
                    {
                        case "B": // richiesta dell'elenco dei blocchi
                            BrireRa.Classi.Common.Funzioni.ScriviLog("Lista blocchi", "S");
                            risposta = cFIRInstance.LeggiElencoBlocchiVirtualiDaGeSp();
                            break;

                        // This needs args[3] to args[8], nine arguments in all. Missing ones are
                        // caught below and answered with "ER|" and the message.
                        case "G":
                            try
                            {
                                string idFir = args[3];
                                string anno = args[4];
                                string numero = args[5];
                                string parametro = args[6];
                                string origine = args[7];
                                string numeroFir = args[8];

                                // The caller passes the literal text "NULL" for an absent value,
                                // because an empty console argument is hard to pass. Each field
                                // becomes an empty string before it is sent on.
                                if (idFir == "NULL")
                                {
                                    idFir = "";
                                }
                                if (anno == "NULL")
                                {
                                    anno = "";
                                }

                                if (numero == "NULL")
                                {
                                    numero = "";
                                }

                                if (parametro == "NULL")
                                {
                                    parametro = "";
                                }

                                if (origine == "NULL")
                                {
                                    origine = "";
                                }

                                if (numeroFir == "NULL")
                                {
                                    numeroFir = "";
                                }


                                // Logged after the "NULL" mapping, so empty fields show as blanks
                                // between the commas.
                                BrireRa.Classi.Common.Funzioni.ScriviLog("Genera FIR: " + idFir + ", " + anno + ", " + numero + ", " + parametro + ", " + origine + ", " + numeroFir, "S");
                                risposta = cFIRInstance.GeneraFIRDaGESP(idFir, anno, numero, parametro, origine, numeroFir);
                            }
                            catch (Exception ex)
                            {
                                // The message is logged and answered, so the caller sees the
                                // failure.
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "X": // richiesta per annullare FIR
                            // args[3] is read outside any try. A missing id throws out of
                            // ElaboraRichiesta and nothing is printed.
                            BrireRa.Classi.Common.Funzioni.ScriviLog("Annulla FIR: " + args[3], "S");
                            string numeroFirDaAnnullare = args[3];
                            risposta = cFIRInstance.AnnullaFIRDaGESP(numeroFirDaAnnullare);
                            break;

                        case "C": // richiesta per caricare cartaceo
                            // As with "X", there is no try here, so a missing FIR number ends the
                            // process.
                            BrireRa.Classi.Common.Funzioni.ScriviLog("Carica cartaceo: " + args[3], "S");
                            string numeroFirCartaceo = args[3];
                            risposta = cFIRInstance.CaricaCartaceoDaGESP(numeroFirCartaceo);
                            break;

                        default:
                            break;
                    }
                    break;
                case "R":
                    // Unlike "F", the "R" family matches the whole code. For example, "RUL" works
                    // but "RULX" falls to default and returns an empty string.
                    switch (iFunzione)
                    {
                        case "RUL":// riceve dati dalle unita locali
                            // Each case builds and initialises its own RegistroCaricoScarico, so
                            // no state carries over between functions.
                            BrireRa.RegistroCaricoScarico cRiceveDatiDaUl = new BrireRa.RegistroCaricoScarico();
                            cRiceveDatiDaUl.InizializzaDLL(iDitta, iStringaConnessione);

                            risposta = cRiceveDatiDaUl.RiceviESalvaUnitàLocali();
                            break;

                        case "RSR": // salva registri nel db
                            BrireRa.RegistroCaricoScarico cSalvaRegistriDb = new BrireRa.RegistroCaricoScarico();
                            cSalvaRegistriDb.InizializzaDLL(iDitta, iStringaConnessione);

                            risposta = cSalvaRegistriDb.SalvaRegistriUnitàLocaleInDB(args[3]);
                            break;

                        case "RIR": // invio registro di carico scarico
                            BrireRa.RegistroCaricoScarico cInvioRegistro = new BrireRa.RegistroCaricoScarico();
                            cInvioRegistro.InizializzaDLL(iDitta, iStringaConnessione);
                            // Convert.ToInt32 throws FormatException on non-numeric text, and
                            // there is no try in this family, so bad numbers end the process.
                            risposta = cInvioRegistro.InviaRegistroDb(Convert.ToInt32(args[3]));
                            break;

                        case "RIM":// invio movimenti carico scarico
                            BrireRa.RegistroCaricoScarico cInvioMovimenti = new BrireRa.RegistroCaricoScarico();
                            cInvioMovimenti.InizializzaDLL(iDitta, iStringaConnessione);
                            risposta = cInvioMovimenti.InvioMovimentiDB(Convert.ToInt32(args[3]), Convert.ToInt32(args[4]), Convert.ToInt32(args[5]), Convert.ToInt32(args[6]));
                            break;

                        case "RXV": // scarica registri dopo vidimazione
                            BrireRa.RegistroCaricoScarico cScaricaRegistri = new BrireRa.RegistroCaricoScarico();
                            cScaricaRegistri.InizializzaDLL(iDitta, iStringaConnessione);
                            risposta = cScaricaRegistri.ScaricaXMLVidimazione(Convert.ToInt32(args[3]));
                            break;

                        case "RGT":// gestisci transazione
                            BrireRa.RegistroCaricoScarico cGestisciTransazione = new BrireRa.RegistroCaricoScarico();
                            cGestisciTransazione.InizializzaDLL(iDitta, iStringaConnessione);
                            risposta = cGestisciTransazione.GestisciTransazione(args[3], args[4], args[5]);
                            break;

                        case "RXM": // crea xml
                            BrireRa.RegistroCaricoScarico cCreaXml = new BrireRa.RegistroCaricoScarico();
                            cCreaXml.InizializzaDLL(iDitta, iStringaConnessione);
                            // These two arguments are converted to Int16, so values outside
                            // -32768..32767 throw OverflowException, unlike the Int32 arguments
                            // elsewhere.
                            risposta = cCreaXml.CreaXML(Convert.ToInt16(args[3]), Convert.ToInt16(args[4]), args[5], args[6], args[7]);
                            break;

                        case "RGP": //genera registri pdf
                            BrireRa.RegistroCaricoScarico cGeneraPdf = new BrireRa.RegistroCaricoScarico();
                            cGeneraPdf.InizializzaDLL(iDitta, iStringaConnessione);
                            risposta = cGeneraPdf.GeneraRegistroPDF(Convert.ToInt32(args[3]), Convert.ToInt32(args[4]), Convert.ToInt32(args[5]), Convert.ToInt32(args[6]));
                            break;

                        case "RPP": // genera registri pdf di prova
                            BrireRa.RegistroCaricoScarico cGeneraPdfProva = new BrireRa.RegistroCaricoScarico();
                            cGeneraPdfProva.InizializzaDLL(iDitta, iStringaConnessione);
                            // The first two arguments are numeric; the last three go through as
                            // text.
                            risposta = cGeneraPdfProva.GeneraRegistroPDFDiProva(Convert.ToInt32(args[3]), Convert.ToInt32(args[4]), args[5], args[6], args[7]);
                            break;

                        case "RCR": // chiude registro di carico scarico
                            BrireRa.RegistroCaricoScarico cChiudiRegistro = new BrireRa.RegistroCaricoScarico();
                            cChiudiRegistro.InizializzaDLL(iDitta, iStringaConnessione);
                            risposta = cChiudiRegistro.ChiudiRegistroDb(Convert.ToInt32(args[3]));
                            break;
                       
                        case "RPR"://Invio Richiamo prove
                            BrireRa.RegistroCaricoScarico cEsp = new BrireRa.RegistroCaricoScarico();
                            // This case uses no arguments beyond the first three. The export
                            // identifier and the year are fixed in the call below.
                            cEsp.InizializzaDLL(iDitta, iStringaConnessione);


                            //Creo l'esportazione: 
                            string esportazione = cEsp.CreaNuovaEsportazioneDelCiclo("6806b697-8029-4ec0-ae94-a645e05828b3", 2025);


                            //Richiamo il controllo di stato: 
                            string esitoVerifica = cEsp.VerificaXML(esportazione);
                            // A short fixed pause between the status check and the deserialisation
                            // of its reply.
                            System.Threading.Thread.Sleep(100);

                            // VerificaXML is expected to return JSON for EsitoRispostaServer. If
                            // it returns null or non-JSON, this throws or gives null, and nothing
                            // in this branch catches it.
                            var esitoServer = JsonConvert.DeserializeObject<BrireRa.Classi.Rentri.ModelliAPI.EsitoRispostaServer>(esitoVerifica);


                            //Interrogo la funzione EsitoTransazione: 
                            risposta = cEsp.EsitoTransazione(esitoServer.transazione_id, true);


                            break;


                        default:
                            break;
                    }
                    break;
                // The XFIR family is initialised once here for every sub-code, including "I",
                // which also builds its own CA_Rentri.
                case "X":// richieste che permettono di MEMORIZZARE XFIR
                    BrireRa.XFIR cXFIRinstance = new BrireRa.XFIR();
                    cXFIRinstance.InizializzaDLL(iDitta, iStringaConnessione);

                    // Substring(1) takes everything after the first character. Sub-codes can have
                    // one or two letters, for example "XT" versus "XTP", and must match exactly.
                    switch (iFunzione.Substring(1))
                    {
                        // Every XFIR case wraps its argument reads and its call in try. Too few
                        // arguments or a failing call is logged and answered with "ER|" and the
                        // message.
                        case "G": // crea xml - solo xml di ingresso
                            try
                            {
                                string codiceBlocco = args[3];
                                string jsonXfir = args[4];
                                risposta = cXFIRinstance.GeneraXFIR(codiceBlocco, jsonXfir);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "E": // verifica transazione 
                            try
                            {
                                string transazioneId = args[3];
                                string proprieta = args[4];
                                risposta = cXFIRinstance.EsitoTransazione(transazioneId, proprieta);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "V": //verifica stato
                            try
                            {
                                string numeroXfir = args[3];
                                risposta = cXFIRinstance.VerificaStato(numeroXfir);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "D": //controlla dettaglio
                            try
                            {
                                string numeroXfir = args[3]; 
                                risposta = cXFIRinstance.Dettaglio(numeroXfir);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "T":// aggiungi dati trasporto
                            try
                            {
                                string numeroXfir = args[3];
                                string jsonDatiTrasporto = args[4];
                                risposta = cXFIRinstance.AggiungiDatiTrasporto(numeroXfir, jsonDatiTrasporto);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "Q":// imposta quantità
                            try
                            {
                                string numeroXfir = args[3];
                                string jsonQuantita = args[4];
                                risposta = cXFIRinstance.ImpostaQuantita(numeroXfir, jsonQuantita);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "C": // codifiche xfir_code
                            try
                            {
                                // The code-table name comes from args[3].
                                string codifica = args[3];
                                risposta = cXFIRinstance.Codifiche(codifica);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "P": // stampa pdf
                            try
                            {
                                string numeroXfir = args[3];
                                risposta = cXFIRinstance.StampaPDF(numeroXfir);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;


                        case "L": // elenco formulario xml
                            try
                            {
                                string jsonFiltri = args[3];
                                risposta = cXFIRinstance.ElencoFormulari(jsonFiltri);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "X": // annulla xfir
                            try
                            {
                                string numeroXfir = args[3];
                                risposta = cXFIRinstance.AnnullaXFIR(numeroXfir);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "A":// aggiungi annotazione
                            try
                            {
                                string numeroXfir = args[3];
                                string jsonNote = args[4];
                                risposta = cXFIRinstance.AggiungiAnnotazione(numeroXfir, jsonNote);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "N": // imposta note per l'annullamento
                            try
                            {
                                string numeroXfir = args[3];
                                string jsonNote = args[4];
                                risposta = cXFIRinstance.ImpostaNoteAnnullamento(numeroXfir, jsonNote);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "M": //modifica XFIR
                            try
                            {
                                string numeroXfir = args[3];
                                string jsonXfir = args[4];
                                risposta = cXFIRinstance.ModificaXFIR(numeroXfir, jsonXfir);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "F": //firma XFIR
                            try
                            {
                                string numeroXfir = args[3];
                                string credentialsId = args[4];
                                string tipoFirma = args[5];

                                risposta = cXFIRinstance.FirmaXFIR(numeroXfir, credentialsId, tipoFirma);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "I": // richiesta token
                            try
                            {
                                // Credentials are read through CA_Rentri. The XFIR instance
                                // initialised above is not used in this case.
                                BrireRa.CA_Rentri objRentri = new BrireRa.CA_Rentri();
                                objRentri.InizializzaDLL(iDitta, iStringaConnessione);

                                string credentialsId = args[3];
                                risposta = objRentri.DettaglioCredenziali(credentialsId);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "S": //scarica pdf
                            try
                            {
                                string numeroXfir = args[3];
                                risposta = cXFIRinstance.DownloadXFIR(numeroXfir);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "TP": //aggiungi trasbordo parziale
                            try
                            {
                                string numeroXfir = args[3];
                                string jsonTrasbordo = args[4];
                                risposta = cXFIRinstance.AggiungiTrasbordoParziale(numeroXfir, jsonTrasbordo);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "TT": //aggiungi trasbordo totale
                            try
                            {
                                string numeroXfir = args[3];
                                string jsonTrasbordo = args[4];
                                risposta = cXFIRinstance.AggiungiTrasbordoTotale(numeroXfir, jsonTrasbordo);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "ST": //aggiungi sosta tecnica
                            try
                            {
                                string numeroXfir = args[3];
                                string jsonSostaTecnica = args[4];
                                risposta = cXFIRinstance.AggiungiSostaTecnica(numeroXfir, jsonSostaTecnica);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "SD": //aggiungi nuovo destinatario
                            try
                            {
                                string numeroXfir = args[3];
                                string jsonDestinatario = args[4];
                                risposta = cXFIRinstance.AggiungiNuovoDestinatario(numeroXfir, jsonDestinatario);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "TD": //effettua trasmissione dati
                            try
                            {
                                string numeroIscrizioneSito = args[3];
                                string jsonTrasmissioneXfir = args[4];
                                string numeroIscrizioneSitoProduttore = args[5];
                                string tipoTrasmissione = args[6];

                                risposta = cXFIRinstance.TrasmissioneDatiXFIR(numeroIscrizioneSito, jsonTrasmissioneXfir, numeroIscrizioneSitoProduttore, tipoTrasmissione);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "TX": //annulla trasmissione dati
                            try
                            {
                                string numeroIscrizioneSito = args[3];
                                string identificativo = args[4];
                                string tipoTrasmissione = args[5];
                                risposta = cXFIRinstance.AnnullaTrasmissioneXFIR(numeroIscrizioneSito, identificativo, tipoTrasmissione);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "DT": //dettaglio trasmissione dati
                            try
                            {
                                string numeroIscrizioneSito = args[3];
                                string identificativo = args[4];
                                string tipoTrasmissione = args[5];

                                risposta = cXFIRinstance.DettaglioTrasmissione(numeroIscrizioneSito, identificativo, tipoTrasmissione);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        case "ET": //ritorna elenco trasmissioni effettuate
                            try
                            {
                                // The three arguments are passed through as text, with no check
                                // here.
                                string numeroIscrizioneSito = args[3];
                                string jsonFiltri = args[4];
                                string tipoTrasmissione = args[5];
                                risposta = cXFIRinstance.TrasmissioniEffettuate(numeroIscrizioneSito, jsonFiltri, tipoTrasmissione);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                risposta = "ER|" + ex.Message;
                            }
                            break;

                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }

            // Only branches that assign risposta change the reply. Every other path returns an empty
            // string.
            return risposta;
        }

    }
}
