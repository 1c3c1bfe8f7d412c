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
        ///  args[1] Stringa connessione
        ///  args[2] xml di ingresso
        /// </param>
        /// <returns>xml di uscita</returns>
        private static string ElaboraRichiesta(string[] args)
        {
            // The default is an empty string, which unknown codes return. Branches whose call
            // throws and is caught return "ER|" and the message.
            string xmlOut = "";

            // The first three arguments are always read. Fewer than three throws
            // IndexOutOfRangeException, which nothing here catches, so the process ends without a
            // reply.
            string iFunzione = args[0];
            string iStringaConnessione = args[1];
            string iXmlIn = args[2];
            BrireRa.Classi.Common.Funzioni.ScriviLog(iFunzione, "S");
            // The whole input text is logged, so the log grows with the size of each request.
            BrireRa.Classi.Common.Funzioni.ScriviLog(iXmlIn, "S");


            // The first character selects the family. An empty function code throws here, because
            // Substring(0, 1) needs at least one character.
            switch (iFunzione.Substring(0, 1))
            {
                case "F": // richieste che permettono di MEMORIZZARE FIR
                    // One FIR instance serves one request. It is initialised before the sub-code
                    // is checked, so an unknown second letter still runs InizializzaDLL.
                    BrireRa.FIR cFIRInstance = new BrireRa.FIR();

                    cFIRInstance.InizializzaDLL(iStringaConnessione, iXmlIn);
                    // Only the second character is compared. For example, "FB" and "FBXYZ" both
                    // list the blocks, and a one-letter "F" throws here.
                    switch (iFunzione.Substring(1, 1))
                    {
                        case "B": // richiesta dell'elenco dei blocchi
                            BrireRa.Classi.Common.Funzioni.ScriviLog("Lista blocchi", "S");
                            xmlOut = cFIRInstance.LeggiElencoBlocchiVirtualiDaGeSp();
                            break;

                        // This needs args[3] to args[8], nine arguments in all. Missing ones are
                        // caught below and answered with "ER|" and the message.
                        case "G":
                            try
                            {
                                string ministro = args[3];
                                string numeroFir = args[4];
                                string data = args[5];
                                string tipologia = args[6];
                                string destinatario = args[7];
                                string _1componente_quantita = args[8];

                                // The caller passes the literal text "NULL" for an absent value,
                                // because an empty console argument is hard to pass. Each field
                                // becomes an empty string before it is sent on.
                                if (ministro == "NULL")
                                {
                                    ministro = "";
                                }
                                if (numeroFir == "NULL")
                                {
                                    numeroFir = "";
                                }

                                if (data == "NULL")
                                {
                                    data = "";
                                }

                                if (tipologia == "NULL")
                                {
                                    tipologia = "";
                                }

                                if (destinatario == "NULL")
                                {
                                    destinatario = "";
                                }

                                if (_1componente_quantita == "NULL")
                                {
                                    _1componente_quantita = "";
                                }


                                // Logged after the "NULL" mapping, so empty fields show as blanks
                                // between the commas.
                                BrireRa.Classi.Common.Funzioni.ScriviLog("Genera FIR: " + ministro + ", " + numeroFir + ", " + data + ", " + tipologia + ", " + destinatario + ", " + _1componente_quantita, "S");
                                xmlOut = cFIRInstance.GeneraFIRDaGESP(ministro, numeroFir, data, tipologia, destinatario, _1componente_quantita);
                            }
                            catch (Exception ex)
                            {
                                // The message is logged and answered, so the caller sees the
                                // failure.
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "X": // richiesta per annullare FIR
                            // args[3] is read outside any try. A missing id throws out of
                            // ElaboraRichiesta and nothing is printed.
                            BrireRa.Classi.Common.Funzioni.ScriviLog("Annulla FIR: " + args[3], "S");
                            string strIDfir = args[3];
                            xmlOut = cFIRInstance.AnnullaFIRDaGESP(strIDfir);
                            break;

                        case "C": // richiesta per caricare cartaceo
                            // As with "X", there is no try here, so a missing block id ends the
                            // process.
                            BrireRa.Classi.Common.Funzioni.ScriviLog("Carica cartaceo: " + args[3], "S");
                            string idBlocco = args[3];
                            xmlOut = cFIRInstance.CaricaCartaceoDaGESP(idBlocco);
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
                            cRiceveDatiDaUl.InizializzaDLL(iStringaConnessione, iXmlIn);

                            xmlOut = cRiceveDatiDaUl.RiceviESalvaUnitàLocali();
                            break;

                        case "RSR": // salva registri nel db
                            BrireRa.RegistroCaricoScarico cSalvaRegistriDb = new BrireRa.RegistroCaricoScarico();
                            cSalvaRegistriDb.InizializzaDLL(iStringaConnessione, iXmlIn);

                            xmlOut = cSalvaRegistriDb.SalvaRegistriUnitàLocaleInDB(args[3]);
                            break;

                        case "RIR": // invio registro di carico scarico
                            BrireRa.RegistroCaricoScarico cInvioRegistro = new BrireRa.RegistroCaricoScarico();
                            cInvioRegistro.InizializzaDLL(iStringaConnessione, iXmlIn);
                            // Convert.ToInt32 throws FormatException on non-numeric text, and
                            // there is no try in this family, so bad numbers end the process.
                            xmlOut = cInvioRegistro.InviaRegistroDb(Convert.ToInt32(args[3]));
                            break;

                        case "RIM":// invio movimenti carico scarico
                            BrireRa.RegistroCaricoScarico cInvioMovimenti = new BrireRa.RegistroCaricoScarico();
                            cInvioMovimenti.InizializzaDLL(iStringaConnessione, iXmlIn);
                            xmlOut = cInvioMovimenti.InvioMovimentiDB(Convert.ToInt32(args[3]), Convert.ToInt32(args[4]), Convert.ToInt32(args[5]), Convert.ToInt32(args[6]));
                            break;

                        case "RXV": // scarica registri dopo vidimazione
                            BrireRa.RegistroCaricoScarico cScaricaRegistri = new BrireRa.RegistroCaricoScarico();
                            cScaricaRegistri.InizializzaDLL(iStringaConnessione, iXmlIn);
                            xmlOut = cScaricaRegistri.ScaricaXMLVidimazione(Convert.ToInt32(args[3]));
                            break;

                        case "RGT":// gestisci transazione
                            BrireRa.RegistroCaricoScarico cGestisciTransazione = new BrireRa.RegistroCaricoScarico();
                            cGestisciTransazione.InizializzaDLL(iStringaConnessione, iXmlIn);
                            xmlOut = cGestisciTransazione.GestisciTransazione(args[3], args[4], args[5]);
                            break;

                        case "RXM": // crea xml
                            BrireRa.RegistroCaricoScarico cCreaXml = new BrireRa.RegistroCaricoScarico();
                            cCreaXml.InizializzaDLL(iStringaConnessione, iXmlIn);
                            // These two arguments are converted to Int16, so values outside
                            // -32768..32767 throw OverflowException, unlike the Int32 arguments
                            // elsewhere.
                            xmlOut = cCreaXml.CreaXML(Convert.ToInt16(args[3]), Convert.ToInt16(args[4]), args[5], args[6], args[7]);
                            break;

                        case "RGP": //genera registri pdf
                            BrireRa.RegistroCaricoScarico cGeneraPdf = new BrireRa.RegistroCaricoScarico();
                            cGeneraPdf.InizializzaDLL(iStringaConnessione, iXmlIn);
                            xmlOut = cGeneraPdf.GeneraRegistroPDF(Convert.ToInt32(args[3]), Convert.ToInt32(args[4]), Convert.ToInt32(args[5]), Convert.ToInt32(args[6]));
                            break;

                        case "RPP": // genera registri pdf di prova
                            BrireRa.RegistroCaricoScarico cGeneraPdfProva = new BrireRa.RegistroCaricoScarico();
                            cGeneraPdfProva.InizializzaDLL(iStringaConnessione, iXmlIn);
                            // The first two arguments are numeric; the last three go through as
                            // text.
                            xmlOut = cGeneraPdfProva.GeneraRegistroPDFDiProva(Convert.ToInt32(args[3]), Convert.ToInt32(args[4]), args[5], args[6], args[7]);
                            break;

                        case "RCR": // chiude registro di carico scarico
                            BrireRa.RegistroCaricoScarico cChiudiRegistro = new BrireRa.RegistroCaricoScarico();
                            cChiudiRegistro.InizializzaDLL(iStringaConnessione, iXmlIn);
                            xmlOut = cChiudiRegistro.ChiudiRegistroDb(Convert.ToInt32(args[3]));
                            break;
                       
                        case "RPR"://Invio Richiamo prove
                            BrireRa.RegistroCaricoScarico cEsp = new BrireRa.RegistroCaricoScarico();
                            // This case uses no arguments beyond the first three. The export
                            // identifier and the year are fixed in the call below.
                            cEsp.InizializzaDLL(iStringaConnessione, iXmlIn);


                            //Creo l'esportazione: 
                            string esportazione = cEsp.CreaNuovaEsportazioneDelCiclo("6806b697-8029-4ec0-ae94-a645e05828b3", 2025);


                            //Richiamo il controllo di stato: 
                            string guid = cEsp.VerificaXML(esportazione);
                            // A short fixed pause between the status check and the deserialisation
                            // of its reply.
                            System.Threading.Thread.Sleep(100);

                            // VerificaXML is expected to return JSON for EsitoRispostaServer. If
                            // it returns null or non-JSON, this throws or gives null, and nothing
                            // in this branch catches it.
                            var esitoServer = JsonConvert.DeserializeObject<BrireRa.Classi.Rentri.ModelliAPI.EsitoRispostaServer>(guid);


                            //Interrogo la funzione EsitoTransazione: 
                            xmlOut = cEsp.EsitoTransazione(esitoServer.transazione_id, true);


                            break;


                        default:
                            break;
                    }
                    break;
                // The XFIR family is initialised once here for every sub-code, including "I",
                // which also builds its own CA_Rentri.
                case "X":// richieste che permettono di MEMORIZZARE XFIR
                    BrireRa.XFIR cXFIRinstance = new BrireRa.XFIR();
                    cXFIRinstance.InizializzaDLL(iStringaConnessione, iXmlIn);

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
                                string numeroRegistrazione = args[3];
                                string nomeXml = args[4];
                                xmlOut = cXFIRinstance.GeneraXFIR(numeroRegistrazione, nomeXml);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "E": // verifica transazione 
                            try
                            {
                                string esitoTransazione = args[3];
                                string regionale = args[4];
                                xmlOut = cXFIRinstance.EsitoTransazione(esitoTransazione, regionale);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "V": //verifica stato
                            try
                            {
                                string xfirCodeXfir = args[3];
                                xmlOut = cXFIRinstance.VerificaStato(xfirCodeXfir);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "D": //controlla dettaglio
                            try
                            {
                                string xfirid = args[3]; 
                                xmlOut = cXFIRinstance.Dettaglio(xfirid);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "T":// aggiungi dati trasporto
                            try
                            {
                                string id = args[3];
                                string nomeXml = args[4];
                                xmlOut = cXFIRinstance.AggiungiDatiTrasporto(id, nomeXml);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "Q":// imposta quantità
                            try
                            {
                                string id = args[3];
                                string nomeXml = args[4];
                                xmlOut = cXFIRinstance.ImpostaQuantita(id, nomeXml);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "C": // codifiche xfir_code
                            try
                            {
                                // The input here comes from args[3], not from iXmlIn, which only
                                // went to InizializzaDLL.
                                string xmlIn = args[3];
                                xmlOut = cXFIRinstance.Codifiche(xmlIn);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "P": // stampa pdf
                            try
                            {
                                string idPdf = args[3];
                                xmlOut = cXFIRinstance.StampaPDF(idPdf);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;


                        case "L": // elenco formulario xml
                            try
                            {
                                string Codice = args[3];
                                xmlOut = cXFIRinstance.ElencoFormulari(Codice);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "X": // annulla xfir
                            try
                            {
                                string id = args[3];
                                xmlOut = cXFIRinstance.AnnullaXFIR(id);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "A":// aggiungi annotazione
                            try
                            {
                                string idFormulario = args[3];
                                string annotazione = args[4];
                                xmlOut = cXFIRinstance.AggiungiAnnotazione(idFormulario, annotazione);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "N": // imposta note per l'annullamento
                            try
                            {
                                string idAnnullamento = args[3];
                                string nomeXml = args[4];
                                xmlOut = cXFIRinstance.ImpostaNoteAnnullamento(idAnnullamento, nomeXml);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "M": //modifica XFIR
                            try
                            {
                                string idModifica = args[3];
                                string nomeXml = args[4];
                                xmlOut = cXFIRinstance.ModificaXFIR(idModifica, nomeXml);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "F": //firma XFIR
                            try
                            {
                                string numeroFir = args[3];
                                string Id = args[4];
                                string socEmissioneDate = args[5];

                                xmlOut = cXFIRinstance.FirmaXFIR(numeroFir, Id, socEmissioneDate);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "I": // richiesta token
                            try
                            {
                                // Credentials are read through CA_Rentri. The XFIR instance
                                // initialised above is not used in this case.
                                BrireRa.CA_Rentri objRentri = new BrireRa.CA_Rentri();
                                objRentri.InizializzaDLL(iStringaConnessione, iXmlIn);

                                string codiceFiscale = args[3];
                                xmlOut = objRentri.DettaglioCredenziali(codiceFiscale);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "S": //scarica pdf
                            try
                            {
                                string xfirid = args[3];
                                xmlOut = cXFIRinstance.DownloadXFIR(xfirid);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "TP": //aggiungi trasbordo parziale
                            try
                            {
                                string idTrasbordoParziale = args[3];
                                string nomeXml = args[4];
                                xmlOut = cXFIRinstance.AggiungiTrasbordoParziale(idTrasbordoParziale, nomeXml);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "TT": //aggiungi trasbordo totale
                            try
                            {
                                string idTrasbordoTotale = args[3];
                                string nomeXml = args[4];
                                xmlOut = cXFIRinstance.AggiungiTrasbordoTotale(idTrasbordoTotale, nomeXml);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "ST": //aggiungi sosta tecnica
                            try
                            {
                                string idSostaTecnica = args[3];
                                string nomeXml = args[4];
                                xmlOut = cXFIRinstance.AggiungiSostaTecnica(idSostaTecnica, nomeXml);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "SD": //aggiungi nuovo destinatario
                            try
                            {
                                string idNuovoDestinatario = args[3];
                                string nomeXml = args[4];
                                xmlOut = cXFIRinstance.AggiungiNuovoDestinatario(idNuovoDestinatario, nomeXml);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "TD": //effettua trasmissione dati
                            try
                            {
                                string idTrasmissioneDati = args[3];
                                string nomeXml = args[4];
                                string soc_emissione_date = args[5];
                                string referente = args[6];

                                xmlOut = cXFIRinstance.TrasmissioneDatiXFIR(idTrasmissioneDati, nomeXml, soc_emissione_date, referente);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "TX": //annulla trasmissione dati
                            try
                            {
                                string idTrasmissioneDati = args[3];
                                string reason = args[4];
                                string referente = args[5];
                                xmlOut = cXFIRinstance.AnnullaTrasmissioneXFIR(idTrasmissioneDati, reason, referente);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "DT": //dettaglio trasmissione dati
                            try
                            {
                                string idTrasmissioneDati = args[3];
                                string type = args[4];
                                string codiceXfir = args[5];

                                xmlOut = cXFIRinstance.DettaglioTrasmissione(idTrasmissioneDati, type, codiceXfir);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        case "ET": //ritorna elenco trasmissioni effettuate
                            try
                            {
                                // page, size and order are passed through as text with no numeric
                                // check here.
                                string page = args[3];
                                string size = args[4];
                                string order = args[5];
                                xmlOut = cXFIRinstance.TrasmissioniEffettuate(page, size, order);

                            }
                            catch (Exception ex)
                            {
                                BrireRa.Classi.Common.Funzioni.ScriviLog(ex.Message, "S");
                                xmlOut = "ER|" + ex.Message;
                            }
                            break;

                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }

            // Only branches that assign xmlOut change the reply. Every other path returns an empty
            // string.
            return xmlOut;
        }

    }
}
