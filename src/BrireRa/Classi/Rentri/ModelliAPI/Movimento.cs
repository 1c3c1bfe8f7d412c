/*
 * Builds the body of one waste-register movement from database rows and checks it along the way.
 * ValorizzaConClasseDB fills the movement from a SolteTra.RIF_MOVIM row. A cancellation gets only
 * its registration, time, cancelled registration and notes. Any other movement gets references,
 * waste, FIR data, delivery outcome and bare carrier and recipient entries. ValorizzaSoggetti then
 * completes producer, carrier, recipient and intermediaries from subject rows, reusing the carrier
 * and recipient objects already in place, so it is meant to run after ValorizzaConClasseDB. Both
 * methods collect their problems as one text line each instead of stopping at the first one.
 */
using BrireRa.Classi.Rentri;
using BrireRa.Classi.Rentri.ModelliAPI;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using System.Text.RegularExpressions;

namespace BrireRa.Classi.Rentri.ModelliAPI
{
    /// <summary>
    /// Movimento registrato su registro cron. <i>ATTENZIONE! L'invio dei movimenti verso rentri avviene in ordine cronologico ascendente. Se viene inviato un movimento di rettifica l'associazione con il relativo movimento da rettificare (il movimento da rettificare può essere già stato inviato o meno)
    /// deve essere già conosciuta.<br />I movimenti di annullamento possono comunque annullare movimenti inexistenti.</i>
    /// </summary>
    public class Movimento
    {
        /// <summary>
        /// Riferimenti cron
        /// </summary>
        public Riferimenti riferimenti { get; set; }

        /// <summary>
        /// Rifiuto movimentato. Si ricorda che non possono coesistere codici eer simili ma facenti riferimento a stati fisici diversi
        /// </summary>
        public Rifiuto rifiuto { get; set; }

        /// <summary>
        /// Materia.
        /// </summary>
        public Materiale materiali { get; set; }

        /// <summary>
        /// Integrazione FIR. [Passabile ma ininfluente nel caso del formulario aMpiego "aT" e per i movimenti di annullamento]
        /// </summary>
        public IntegrazioneFir integrazione_fir { get; set; }

        /// <summary>
        /// Descrizione dell'esito del conferimento. Ignorabile per aMpiego aT.
        /// </summary>
        public EsitoConferimento esito { get; set; }

        /// <summary>
        /// Informazioni del produttore del rifiuto [passabile ma ininfluente se "causale_operazione" == "aT" o se è un movimento di annullamento e il destinatario è italiano]
        /// </summary>
        public Produttore produttore { get; set; }

        /// <summary>
        /// Trasportatore dei movimenti di rifiuto[passabile nelle condizioni descritte in note nella variabile "destinatario"].
        /// </summary>
        public Trasportatore trasportatore { get; set; }

        /// <summary>
        /// Destinatario del movimento. Può essere <i>opzionale</i>, solo nel caso di "causale di operazione "aT" o per movimenti di annullamento e il produttore è estero.
        /// Impostare pertanto il destinatario come null.
        /// </summary>
        public Destinatario destinatario { get; set; }

        /// <summary>
        /// Intermediarii della movimentazione, se esistenti, diversi dal trasportatore
        /// </summary>
        public List<Intermediario> intermediari { get; set; }

        /// <summary>
        /// Numero di registrazione e anno (anno su 4 cifre)
        /// </summary>
        public RiferimentoOperazione numero_registrazione { get; set; }
        /// <summary>
        /// Data in ora locale
        /// </summary>
        public string data_ora_registrazione { get; set; }

        /// <summary>
        /// Progressivo da annullare. Se si tratta di un annullamento il campo è <i>richiesto</i> e nessun altro campo deve essere valorizzato
        /// </summary>
        public RiferimentoOperazione numero_registrazione_annullata { get; set; }

        /// <summary>
        /// Annotazioni sul movimento.<br/><i>Richieste in caso di movimenti di <b>annullamento</b> e di <b>rettifica</b>.</i>
        /// </summary>
        public string annotazioni { get; set; }

        /// <summary>
        /// Fills this movement from the row m and returns the problems found, one line each, or an
        /// empty string when there are none. When perInvioMovimenti is true the data is for
        /// sending: a zero RE_PROGRES is then reported for ordinary movements, and the corrected
        /// movement's date is left out. When it is false, that date comes from
        /// dataMovimentoRettificato. invioSoloObbligatori "S" skips whole sections according to the
        /// causale, and perStampaDiProva builds the FIR section whatever the causale.
        /// </summary>
        internal string ValorizzaConClasseDB(SolteTra.RIF_MOVIM movimentoDB = null, bool perInvioMovimenti = true, DateTime? dataMovimentoRettificato = null,
            string invioSoloObbligatori = "N", bool perStampaDiProva = false)
        {
            string s = String.Empty;
            // A null row gives this single message and leaves every field of this object
            // untouched.
            if (movimentoDB == null) return "Movimento DB nullo";
            else
            {
                SolteTra.RIF_MOVIM m = movimentoDB;
                //VALORIZZARE SOLO I DATI OBBLIGATORI (per errori di tracciabilità)
                bool invioSoloProduttore = false;
                bool invioSoloTrasporto = false;
                bool invioSoloDestinatario = false;
                if (invioSoloObbligatori == "S")
                {
                    // Causale M, and any value not listed, sets no flag, so every section is
                    // built, just as when invioSoloObbligatori is not "S". For example, DT skips
                    // all three sections, TR skips only the outcome, and aT skips only carrier and
                    // recipient.
                    switch (m.RIFCAUREN)
                    {
                        case "DT"://conferimento
                        case "RE"://recupero dalle riserve
                        case "NP"://non perfezionamento
                        case "I"://input processo
                            invioSoloProduttore = true;
                            invioSoloTrasporto = true;
                            invioSoloDestinatario = true;
                            break;

                        case "M":
                            //trasportatore: non necessario
                            //destinatario: non necessario
                            break;

                        case "aT"://aMpiego
                        case "T*aT"://dT* aMpiego
                            invioSoloDestinatario = true;
                            break;
                        case "TR"://traspoRto
                        case "T*"://dT*
                            invioSoloTrasporto = true;
                            break;
                    }
                }

                // RE_TIPO "A" marks a cancellation. Only the registration number, its time, the
                // cancelled registration and the notes are set; riferimenti, rifiuto and the other
                // sections are not touched.
                if (m.RE_TIPO == "A")
                {//MOVIMENTO DI ANNULLAMENTO di un movimento precedente
                    //NON VALORIZZARE SE MOVIMENTO DI ANNULLAMENTO
                    this.numero_registrazione = new RiferimentoOperazione();
                    this.numero_registrazione.progressivo = m.RE_PROGRES;
                    // Unlike the ordinary branch, a zero progressive is reported here whatever
                    // perInvioMovimenti says.
                    if (m.RE_PROGRES == 0)
                        s += "esiste un movimento con RE_PROGRES non valorizzato. \n";
                    this.numero_registrazione.anno = m.RIF_ANNO;
                    // A year outside 1980–2050 is reported, but the value is still stored.
                    if (m.RIF_ANNO < 1980 || m.RIF_ANNO > 2050) s += $"movimento {m.RIFNUMMOV} con anno non valido. \n";

                    // The registration time is RIFDATAMOV plus the hour, minute and second of
                    // DATA_CRE. For example, a DATA_CRE time of 14:30:05 is added before
                    // conversion. ToUniversalTime then treats a value that is not already UTC as
                    // local time, and "o" writes it in round-trip form.
                    DateTime dataMovimento = m.RIFDATAMOV;
                    dataMovimento = dataMovimento.AddHours(m.DATA_CRE.Hour);
                    dataMovimento = dataMovimento.AddMinutes(m.DATA_CRE.Minute);
                    dataMovimento = dataMovimento.AddSeconds(m.DATA_CRE.Second);
                    dataMovimento = dataMovimento.ToUniversalTime();
                    this.data_ora_registrazione = dataMovimento.ToString("o");
                    // A string beginning 0001-01-01T means the date was left at its default value,
                    // and it is reported.
                    if (this.data_ora_registrazione.StartsWith("0001-01-01T")) s += $"movimento {m.RIFNUMMOV} con data non valida. \n";

                    this.numero_registrazione_annullata = new RiferimentoOperazione();
                    this.numero_registrazione_annullata.progressivo = m.RE_MOVRE;
                    this.numero_registrazione_annullata.anno = m.RE_ANNO;
                    // Notes are cut to their first 500 characters. Empty or blank notes are then
                    // reported, because a cancellation requires them.
                    this.annotazioni = m.MOV_NOTE.Length > 500 ? m.MOV_NOTE.Substring(0, 500) : m.MOV_NOTE;

                    if (string.IsNullOrWhiteSpace(annotazioni))
                        s += $"movimento {m.RIFNUMMOV} di annullamento privo di annotazioni. \n";
                }
                else
                {//NON è  un MOVIMENTO DI ANNULLAMENTO
                    this.annotazioni = m.MOV_NOTE.Length > 500 ? m.MOV_NOTE.Substring(0, 500) : m.MOV_NOTE;


                    // For an ordinary movement the registration number and time go inside
                    // riferimenti rather than on this object. The same year check and default-date
                    // check as for cancellations apply.
                    this.riferimenti = new Riferimenti();
                    riferimenti.numero_registrazione.progressivo = m.RE_PROGRES;
                    // Here a zero progressive is reported only when the data is for sending.
                    if (perInvioMovimenti && m.RE_PROGRES == 0)
                        s += "esiste un movimento con RE_PROGRES non valorizzato. \n";
                    riferimenti.numero_registrazione.anno = m.RIF_ANNO;
                    if (m.RIF_ANNO < 1980 || m.RIF_ANNO > 2050)
                        s += $"movimento {m.RIFNUMMOV} con anno non valido. \n";
                    DateTime dataMovimento = m.RIFDATAMOV;
                    dataMovimento = dataMovimento.AddHours(m.DATA_CRE.Hour);
                    dataMovimento = dataMovimento.AddMinutes(m.DATA_CRE.Minute);
                    dataMovimento = dataMovimento.AddSeconds(m.DATA_CRE.Second);
                    dataMovimento = dataMovimento.ToUniversalTime();
                    riferimenti.data_ora_registrazione = dataMovimento.ToString("o");
                    if (riferimenti.data_ora_registrazione.StartsWith("0001-01-01T"))
                        s += $"movimento {m.RIFNUMMOV} con data non valida. \n";
                    // The causale must be one of nine codes: DT, NP, T*, RE, I, aT, M, TR or T*aT.
                    // Any other value, null or empty included, is reported but still kept.
                    riferimenti.causale_operazione = m.RIFCAUREN;
                    if (riferimenti.causale_operazione != "DT" && riferimenti.causale_operazione != "NP" && riferimenti.causale_operazione != "T*"
                        && riferimenti.causale_operazione != "RE" && riferimenti.causale_operazione != "I" && riferimenti.causale_operazione != "aT"
                        && riferimenti.causale_operazione != "M" && riferimenti.causale_operazione != "TR" && riferimenti.causale_operazione != "T*aT")
                        s += $"movimento {m.RIFNUMMOV} con causale operazione non valida. \n";

                    // RIF_CARICO holds space-separated load references, each written as
                    // year/identifier/number. For example, the item 2/AB/15 becomes anno 2,
                    // identificativo AB, progressivo 15. The list is created only when the field
                    // has non-blank text. Empty items from repeated or leading spaces fail to
                    // parse and are skipped without a message.
                    if (m.RIF_CARICO != null && m.RIF_CARICO.Trim() != "")
                    {
                        Common.Funzioni.ScriviLog("Rif. carico: " + m.RIF_CARICO, "S");
                        riferimenti.riferimento_operazione = new List<RiferimentoOperazione>();
                        string[] carichi = m.RIF_CARICO.Split(' ');
                        foreach (string caricoCorrente in carichi)
                        {
                            RiferimentoOperazione riferimento = new RiferimentoOperazione();
                            int anno = 0;
                            string identificativo = "";
                            int num = 0;
                            string[] stringa = caricoCorrente.Split('/');
                            // A malformed item, such as a missing part or a non-numeric year,
                            // lands in the catch and is reported below. Extra parts after the
                            // third are ignored.
                            try
                            {
                                anno = Convert.ToInt32(stringa[0]);
                                identificativo = stringa[1];
                                num = Convert.ToInt32(stringa[2]);
                            }
                            catch
                            {
                                anno = 0;
                                identificativo = "";
                                num = 0;
                            };
                            // Year 0 or number 0 also counts as an invalid item and is reported.
                            if (anno != 0 && identificativo != "" && num != 0)
                            {
                                riferimento.anno = anno;
                                riferimento.progressivo = num;
                                riferimento.identificativo = identificativo;
                                riferimenti.riferimento_operazione.Add(riferimento);
                            }
                            else if (caricoCorrente != "")
                                s += $"movimento {m.RIFNUMMOV} con riferimento di carico non valido ({caricoCorrente}). \n";
                        }
                    }
                    // RE_TIPO "R" marks a correction that points at the corrected registration
                    // through RE_MOVRE and RE_ANNO.
                    if (m.RE_TIPO == "R")
                    {
                        riferimenti.numero_registrazione_rettifica = new RiferimentoOperazione();
                        riferimenti.numero_registrazione_rettifica.progressivo = m.RE_MOVRE;
                        riferimenti.numero_registrazione_rettifica.anno = m.RE_ANNO;
                        // While sending, the corrected movement's date stays null; otherwise it
                        // comes from the caller.
                        riferimenti.numero_registrazione_rettifica.data = perInvioMovimenti ? null : dataMovimentoRettificato; //Il DATETIME su rif_movim non ha senso
                    }
                    // A correction reference with progressive 0, or with a year outside 1980–2050,
                    // is reported. When there is no correction reference, this check is skipped.
                    if (riferimenti.numero_registrazione_rettifica != null && ((riferimenti.numero_registrazione_rettifica.progressivo == 0 || riferimenti.numero_registrazione_rettifica.anno < 1980) || riferimenti.numero_registrazione_rettifica.anno > 2050))
                        s += $"movimento {m.RIFNUMMOV} con movimenti di rettifica non valido. \n";
                    // A null RIFCODCER leaves codice_eer unset, and nothing is reported for it
                    // here.
                    this.rifiuto = new Rifiuto();
                    if (m.RIFCODCER != null)
                    {
                        this.rifiuto.codice_eer = m.RIFCODCER;
                        // Codes ending in 99 need a free description. Line breaks are stripped
                        // from RIFDESCER, and a missing result is reported just below.
                        if (this.rifiuto.codice_eer.EndsWith("99"))
                        {
                            this.rifiuto.descrizione_eer = m.RIFDESCER.Replace("\r\n", "").Replace("\n", ""); ;
                            // A description longer than 250 characters is cut to 250.
                            if (this.rifiuto.descrizione_eer.Length > 250)
                                this.rifiuto.descrizione_eer = this.rifiuto.descrizione_eer.Substring(0, 250);
                        }
                        if (rifiuto.codice_eer.EndsWith("99") && string.IsNullOrEmpty(this.rifiuto.descrizione_eer))
                            s += $"movimento {m.RIFNUMMOV} senza descrizione (richiesta giacchè il codice cer termina per 99). \n";
                    }
                    // ORI_URB "S" gives provenienza U; anything else, null included, gives S.
                    this.rifiuto.provenienza = m.ORI_URB == "S" ? "U" : "S";
                    // RIF_PERI is split on spaces, and single-digit hazard codes are padded, so
                    // HP5 becomes HP05. HP14 is left as it is, because HP\d$ needs exactly one
                    // digit after HP at the end.
                    var caratteristiche_pericolo = m.RIF_PERI.Split(' ').ToList();
                    this.rifiuto.caratteristiche_pericolo = caratteristiche_pericolo.Select(hp =>
                    {
                        if (Regex.IsMatch(hp, @"HP\d$"))
                        {
                            string Numero = Regex.Match(hp, @"\d$").Value;
                            return "HP0" + Numero;
                        }
                        else
                            return hp;
                    }).ToList(); ;
                    // An empty RIF_PERI splits into a single empty item. A blank first item
                    // therefore turns the whole list into null instead of sending an empty code.
                    if (this.rifiuto.caratteristiche_pericolo[0] == "")
                        this.rifiuto.caratteristiche_pericolo = null;
                    this.rifiuto.stato_fisico = m.RIF_RENTRI;
                    // The accepted physical states are SP, S, FP, L and VS; any other value is
                    // reported but stored.
                    if (rifiuto.stato_fisico != "SP" && rifiuto.stato_fisico != "S" && rifiuto.stato_fisico != "FP" && rifiuto.stato_fisico != "L"
                        && rifiuto.stato_fisico != "VS")
                        s += $"movimento {m.RIFNUMMOV} con stato fisico non valido. \n";

                    // Unit k, in either case, means kilograms; every other unit is sent as litres.
                    // A zero quantity is reported just below.
                    this.rifiuto.quantita.unita_misura = m.RIFUNMIS.ToLower() == "k" ? "kg" : "l";
                    this.rifiuto.quantita.valore = (double)m.RIFQTAMOV;
                    if (this.rifiuto.quantita.valore == 0)
                        s += $"movimento {m.RIFNUMMOV} con quantità a 0 \n";
                    // RIFDESTINA chooses the destined activity: R takes RIF_RECU, S takes
                    // RIF_SMAL, D gives the fixed value CR, and anything else gives null.
                    this.rifiuto.destinato_attivita = m.RIFDESTINA == "R" ? m.RIF_RECU : m.RIFDESTINA == "S" ? m.RIF_SMAL : m.RIFDESTINA == "D" ? "CR" : null;

                    if (!invioSoloProduttore)
                    { //VALORIZZO solo se non devo essere valorizzato minimamente

                        // The FIR integration is built only for causale aT, TR, T* or T*aT, or for
                        // any causale when perStampaDiProva is true; otherwise it is null.
                        if (riferimenti.causale_operazione != "aT" && riferimenti.causale_operazione != "TR" && riferimenti.causale_operazione != "T*"
                            && riferimenti.causale_operazione != "T*aT" && !perStampaDiProva)
                        {
                            this.integrazione_fir = null;
                        }
                        else
                        {//solo integrazione fir in ricezione di rifiuto
                            // FLG_VVFIR chooses where the FIR number comes from. X drops the
                            // integration, R takes RENTRIFIR, S takes VVFIR, and any other value
                            // joins FORM_SERIE, FORM_NUM and FORM_ANNO with spaces.
                            if (m.FLG_VVFIR == "X")
                            {//da scartare perchè non valido 
                                this.integrazione_fir = null;
                            }
                            else
                            {
                                this.integrazione_fir = new IntegrazioneFir();
                                if (m.FLG_VVFIR == "R")
                                {//rentri
                                    this.integrazione_fir.numero_fir = m.RENTRIFIR;
                                }
                                else if (m.FLG_VVFIR == "S")
                                {
                                    this.integrazione_fir.numero_fir = m.VVFIR;
                                    if (this.riferimenti.causale_operazione == null || this.riferimenti.causale_operazione == "")
                                    {
                                        switch (m.RIFTIPOMOV)
                                        {
                                            case "C":
                                                this.riferimenti.causale_operazione = "T*";
                                                break;
                                            case "S":
                                                this.riferimenti.causale_operazione = "aT";
                                                break;
                                            case "X":
                                                this.riferimenti.causale_operazione = "T*aT";
                                                break;
                                            case "I":
                                                this.riferimenti.causale_operazione = "I";
                                                break;
                                            case "P":
                                                this.riferimenti.causale_operazione = "DT";
                                                break;
                                        }
                                    }
                                }
                                else
                                {
                                    this.integrazione_fir.numero_fir = $"{m.FORM_SERIE} {m.FORM_NUM.ToString()} {m.FORM_ANNO.ToString()}";
                                }
                                // A blank FIR number is sent as null rather than as spaces.
                                if (string.IsNullOrWhiteSpace(integrazione_fir.numero_fir))
                                    integrazione_fir.numero_fir = null;

                                // The cross-border type is copied only when RE_TRANS is true, and
                                // is null otherwise.
                                integrazione_fir.trasporto_transfrontaliero = m.RE_TRANS;
                                if (integrazione_fir.trasporto_transfrontaliero)
                                {
                                    integrazione_fir.tipo_trasporto_transfrontaliero = m.RE_TRANSTIPO;
                                }
                                else
                                {
                                    integrazione_fir.tipo_trasporto_transfrontaliero = null;
                                }
                                // Common.Funzioni.PortaOreDentro joins date and time, and the
                                // result is turned to UTC. It is written to the second with a
                                // literal Z and no fractional digits. A result starting with
                                // 0001-01-01T is sent as null instead.
                                DateTime dat_ini = Common.Funzioni.PortaOreDentro(m.TRASP_DATA, m.TRASP_ORA);
                                integrazione_fir.data_inizio_trasporto = dat_ini.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
                                if (integrazione_fir.data_inizio_trasporto.StartsWith("0001-01-01T"))
                                    integrazione_fir.data_inizio_trasporto = null;
                            }
                        }
                    }

                    if (!invioSoloTrasporto)
                    {
                        //VALORIZZO solo se non devo essere valorizzato minimamente
                        if (this.riferimenti.causale_operazione != "aT" && this.riferimenti.causale_operazione != "T*aT")
                            this.esito = null;
                        else
                        {//solo esito in ricezione di rifiuto
                            // The outcome exists only for causale aT and T*aT, tested after any
                            // derivation above. Its end-of-transport time follows the same UTC
                            // format and default-date rule as the start time.
                            this.esito = new EsitoConferimento();
                            DateTime datFine = Common.Funzioni.PortaOreDentro(m.CONS_DATA, m.CONS_ORA);
                            this.esito.data_fine_trasporto = datFine.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
                            if (this.esito.data_fine_trasporto.StartsWith("0001-01-01T"))
                                this.esito.data_fine_trasporto = null;
                            this.esito.peso_verificato_destino = (double)m.RIFQTADEST;
                            // Any ESITO_TRASP other than A adds a rejection: P gives type P, and
                            // every other value, null included, gives type T.
                            if (m.ESITO_TRASP != "A")
                            {
                                this.esito.respingimento = new Respingimento();
                                this.esito.respingimento.tipo = m.ESITO_TRASP == "P" ? "P" : "T";
                                this.esito.respingimento.causale = m.RE_RESCAU;
                                this.esito.respingimento.quantita.valore = (double)m.RE_RESPINTA;
                                this.esito.respingimento.quantita.unita_misura = m.RE_UMRES.ToLower() == "k" ? "kg" : "l";
                                // Rejection causale A needs a free-text reason, taken from
                                // RE_NOTARES; other causali send none.
                                if (this.esito.respingimento.causale == "A")
                                    this.esito.respingimento.causale_altro = m.RE_NOTARES;
                                else
                                    this.esito.respingimento.causale_altro = null;
                            }
                        }
                    }

                    if (!invioSoloDestinatario)
                    { //VALORIZZO solo se non devo essere valorizzato minimamente (ma solo produttore)
                        // Here carrier and recipient get only their registry or authorization
                        // numbers. ValorizzaSoggetti later adds names and tax codes to these same
                        // objects, and it keeps a carrier number that is already set.
                        if (!string.IsNullOrWhiteSpace(m.RIFTRALBO))
                        {
                            this.trasportatore = new Trasportatore();
                            this.trasportatore.num_iscrizione_albo = m.RIFTRALBO;
                        }
                        // A recipient is created only when its authorization number is non-empty
                        // and RIF_DESTIN is not 0.
                        if (!string.IsNullOrEmpty(m.RIF_DESTIN_IMPANR) && m.RIF_DESTIN != 0)
                        {
                            this.destinatario = new Destinatario();
                            this.destinatario.num_autorizzazione = m.RIF_DESTIN_IMPANR;
                            this.destinatario.nazione_id = m.RIFISOIMP;
                        }
                    }

                    // The notes kept in the end are the first 500 characters, with every line
                    // break turned into a space and outer spaces trimmed, so they can end up
                    // shorter than 500. A correction with blank notes is reported.
                    this.annotazioni = m.MOV_NOTE.Length > 500 ? m.MOV_NOTE.Substring(0, 500) : m.MOV_NOTE;
                    this.annotazioni = Regex.Replace(this.annotazioni, @"\r\n?|\n", " ").Trim();
                    if (riferimenti.numero_registrazione_rettifica != null && string.IsNullOrWhiteSpace(this.annotazioni))
                        s += $"movimento {m.RIFNUMMOV} di rettifica privo di annotazioni. \n";
                }
            }
            // The caller gets every problem found, each on its own line; an empty string means
            // none were found.
            return s;
        }


        /// <summary>
        /// Adds the subjects to the movement, checks them and returns the problems tagged with
        /// rifnummov, one line each. Any argument may be null, and that subject is then not
        /// rebuilt. A carrier, recipient or intermediary list that already exists, for example one
        /// set by ValorizzaConClasseDB, is still checked.
        /// </summary>
        internal string ValorizzaSoggetti(int rifnummov,
            SolteTra.RIF_SOGGETTI produttoreDB,
            SolteTra.RIF_SOGGETTI_UBIC ubicazioneProduttoreDB = null,
            SolteTra.RIF_SOGGETTI trasportatoreDB = null,
            SolteTra.GeSp.Unit.RIF_DESTI destinatarioDB = null,
            List<SolteTra.RIF_SOGGETTI> intermediariDB = null,
            bool perInvioMovimenti = true)
        {
            string s = string.Empty;
            //dati del produttore, se il soggetto è uguale si possono avere dati di ubicazione
            if (produttoreDB != null)
            {
                this.produttore = new Produttore();
                this.produttore.denominazione = produttoreDB.RIFDENOMI;
                // The tax code falls back to the VAT number when RIFSOGGCODFIS is empty. The
                // carrier, recipient and intermediaries use the same fallback.
                this.produttore.codice_fiscale = string.IsNullOrEmpty(produttoreDB.RIFSOGGCODFIS) ? produttoreDB.RIFSOGGPIVA : produttoreDB.RIFSOGGCODFIS;
                // A separate location, when given, replaces the producer's main address entirely,
                // and its description is appended to the name after " - ".
                if (ubicazioneProduttoreDB != null)
                {//se ho una ubicazione diversa dalla sede generale del produttore uso quella

                    // RIFESTERO_U "S" makes a foreign address with city name and country code. Any
                    // other value makes an Italian address identified by its municipality code.
                    if (ubicazioneProduttoreDB.RIFESTERO_U == "S")
                    {
                        this.produttore.Italiano = false;
                        this.produttore.indirizzo = new IndirizzoEstero();
                        (this.produttore.indirizzo as IndirizzoEstero).citta = new CittaEstera();
                        (this.produttore.indirizzo as IndirizzoEstero).citta.nome_citta = ubicazioneProduttoreDB.CITTA;
                        (this.produttore.indirizzo as IndirizzoEstero).citta.nazione_id = ubicazioneProduttoreDB.RIFISOEST_U;
                    }
                    else
                    {
                        this.produttore.Italiano = true;
                        // comune_id joins the province and municipality ISTAT codes, each padded
                        // to three digits. For example, province 15 and municipality 146 give
                        // 015146.
                        this.produttore.indirizzo = new IndirizzoItaliano();
                        (this.produttore.indirizzo as IndirizzoItaliano).citta = new CittaItaliana();
                        (this.produttore.indirizzo as IndirizzoItaliano).citta.comune_id = ubicazioneProduttoreDB.ISTAT_PROV.ToString().PadLeft(3,'0') + ubicazioneProduttoreDB.ISTAT_COMU.ToString().PadLeft(3, '0');
                    }
                    this.produttore.denominazione += String.IsNullOrEmpty(ubicazioneProduttoreDB.DESUBI) ? "" : " - " + ubicazioneProduttoreDB.DESUBI;
                    // The city name is kept only when the data is not for sending; for sending it
                    // is null.
                    this.produttore.indirizzo.Nome_città = perInvioMovimenti ? null : ubicazioneProduttoreDB.CITTA;
                    this.produttore.indirizzo.indirizzo = ubicazioneProduttoreDB.INDI;
                    this.produttore.indirizzo.cap = ubicazioneProduttoreDB.CAP;
                }
                else
                {//se non ho una ubicazione diversa prendo quella generale
                    if (produttoreDB.RIFESTERO == "S")
                    {
                        this.produttore.Italiano = false;
                        this.produttore.indirizzo = new IndirizzoEstero();
                        (this.produttore.indirizzo as IndirizzoEstero).citta = new CittaEstera();
                        (this.produttore.indirizzo as IndirizzoEstero).citta.nome_citta = produttoreDB.RIFSOGGCITTA;
                        (this.produttore.indirizzo as IndirizzoEstero).citta.nazione_id = produttoreDB.RIFISOEST;
                    }
                    else
                    {
                        this.produttore.Italiano = true;
                        this.produttore.indirizzo = new IndirizzoItaliano();
                        (this.produttore.indirizzo as IndirizzoItaliano).citta = new CittaItaliana();
                        (this.produttore.indirizzo as IndirizzoItaliano).citta.comune_id = produttoreDB.RIFPROV_ISTAT.ToString().PadLeft(3, '0') + produttoreDB.RIFCOM_ISTAT.ToString().PadLeft(3, '0');
                    }
                    this.produttore.indirizzo.Nome_città = perInvioMovimenti?null: produttoreDB.RIFSOGGCITTA;
                    this.produttore.indirizzo.indirizzo = produttoreDB.RIFSOGGINDI;
                    this.produttore.indirizzo.cap = produttoreDB.RIFSOGGCAP;
                }


                if (this.produttore != null)
                {
                    // A missing tax code, or one shorter than 5 or longer than 20 characters, is
                    // reported. The same rule is applied to every subject below.
                    if (string.IsNullOrEmpty(this.produttore.codice_fiscale) || this.produttore.codice_fiscale.Length < 5 || this.produttore.codice_fiscale.Length > 20)
                        s += $"movimento {rifnummov} con produttore con codice fiscale e partita iva non valide \n";

                    if (this.produttore.indirizzo == null)
                        s += $"movimento {rifnummov} con produttore senza indirizzo. \n";
                    else
                    {
                        if (string.IsNullOrEmpty(this.produttore.indirizzo.indirizzo))
                            s += $"movimento {rifnummov} con produttore con indirizzo non compilato \n";

                        // Italiano is set together with the address type above, so these casts
                        // match. A code with 000 at either end comes from a zero province or
                        // municipality code and is reported.
                        if (produttore.Italiano)
                        {
                            IndirizzoItaliano indIta = (IndirizzoItaliano)this.produttore.indirizzo;
                            var codIstat = indIta.citta.comune_id;
                            if (string.IsNullOrEmpty(codIstat) || codIstat.StartsWith("000") || codIstat.EndsWith("000"))
                                s += $"movimento {rifnummov} con produttore con codice istat non valido\n";
                        }
                        else
                        {
                            IndirizzoEstero indEst = (IndirizzoEstero)this.produttore.indirizzo;
                            if (string.IsNullOrWhiteSpace(indEst.citta.nazione_id))
                                s += $"movimento {rifnummov} con produttore estero con nazione ID non inserito (inserire il Codice ISO 3166-1 alpha-2 della nazione)\n";
                            if (string.IsNullOrWhiteSpace(indEst.citta.nome_citta))
                                s += $"movimento {rifnummov} con produttore estero con nome città non inserito \n";
                        }
                    }
                }





            }
            // An existing carrier object is reused, so a registry number set by
            // ValorizzaConClasseDB survives. For an Italian carrier, RIFISCRALBO is used only when
            // no number is set yet.
            if (trasportatoreDB != null)
            {
                if (this.trasportatore == null)
                    this.trasportatore = new Trasportatore();
                this.trasportatore.denominazione = trasportatoreDB.RIFDENOMI;
                this.trasportatore.codice_fiscale = string.IsNullOrEmpty(trasportatoreDB.RIFSOGGCODFIS) ? trasportatoreDB.RIFSOGGPIVA : trasportatoreDB.RIFSOGGCODFIS;
                if (trasportatoreDB.RIFESTERO == "S")
                {
                    this.trasportatore.nazione_id = trasportatoreDB.RIFISOEST;
                    // A foreign carrier is sent with its country and without a national registry
                    // number, so the registry-number check below applies to Italian carriers only.
                    this.trasportatore.num_iscrizione_albo = null;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(trasportatore.num_iscrizione_albo))
                        this.trasportatore.num_iscrizione_albo = trasportatoreDB.RIFISCRALBO;
                }

            }
            // The checks run on whatever carrier exists. A carrier created earlier with only its
            // registry number, and no trasportatoreDB here, is reported for its missing name and
            // tax code.
            if (this.trasportatore != null)
            {
                if (string.IsNullOrEmpty(trasportatore.denominazione))
                    s += $"movimento {rifnummov} con trasportatore senza denominazione \n";
                if (string.IsNullOrEmpty(this.trasportatore.codice_fiscale) || this.trasportatore.codice_fiscale.Length < 5 || this.trasportatore.codice_fiscale.Length > 20)
                    s += $"movimento {rifnummov} con trasportatore con codice fiscale e partita iva non valide \n";

                // The registry number of an Italian carrier must be two letters, a slash and six
                // digits, for example "MI/123456".
                if (string.IsNullOrEmpty(trasportatore.nazione_id) && (string.IsNullOrEmpty(trasportatore.num_iscrizione_albo) || !Regex.IsMatch(trasportatore.num_iscrizione_albo, @"^([A-Za-z]{2})/([0-9]{6})$")))
                    s += $"movimento {rifnummov} con trasportatore con numero iscrizione albo non valido (deve essere del tipo AA/999999) \n";
            }


            // This method never sets the authorization number. A recipient created only here
            // therefore fails the authorization check below.
            if (destinatarioDB != null)
            {
                if (this.destinatario == null)
                    this.destinatario = new Destinatario();
                this.destinatario.denominazione = destinatarioDB.RIFDESDEST;
                this.destinatario.codice_fiscale = string.IsNullOrEmpty(destinatarioDB.RIFCFSOG) ? destinatarioDB.RIFDEST_PIVA : destinatarioDB.RIFCFSOG;
            }
            if (this.destinatario != null)
            {
                if (string.IsNullOrEmpty(destinatario.denominazione))
                    s += $"movimento {rifnummov} con destinatario senza denominazione \n";
                if (string.IsNullOrEmpty(this.destinatario.codice_fiscale) || this.destinatario.codice_fiscale.Length < 5 || this.destinatario.codice_fiscale.Length > 20)
                    s += $"movimento {rifnummov} con destinatario con codice fiscale e partita iva non valide \n";
                if (string.IsNullOrEmpty(destinatario.num_autorizzazione))
                    s += $"movimento {rifnummov} con destinatario con numero autorizzazione non valido \n";
            }

            // An empty list ends up as null, so no intermediaries are sent or checked. A null
            // argument keeps any earlier list, which is still checked below.
            if (intermediariDB != null)
            {
                this.intermediari = new List<Intermediario>();
                foreach (var intermediarioCur in intermediariDB)
                {
                    Intermediario i = new Intermediario();
                    i.denominazione = intermediarioCur.RIFDENOMI;
                    i.codice_fiscale = string.IsNullOrEmpty(intermediarioCur.RIFSOGGCODFIS) ? intermediarioCur.RIFSOGGPIVA : intermediarioCur.RIFSOGGCODFIS;
                    i.num_iscrizione_albo = intermediarioCur.RIFISCRALBO;
                    this.intermediari.Add(i);
                }
                if (this.intermediari.Count == 0)
                    this.intermediari = null;
            }
            if (this.intermediari != null)
            {
                foreach (var i in this.intermediari)
                {
                    if (string.IsNullOrEmpty(i.denominazione))
                        s += $"movimento {rifnummov} con intermediario senza denominazione \n";
                    if (string.IsNullOrEmpty(i.codice_fiscale) || i.codice_fiscale.Length < 5 || i.codice_fiscale.Length > 20)
                        s += $"movimento {rifnummov} con intermediario con codice fiscale e partita iva non valide \n";
                    // Unlike the carrier check, intermediaries always need a registry number of
                    // the form AA/999999, with no exception for foreign subjects.
                    if (string.IsNullOrEmpty(i.num_iscrizione_albo) || !Regex.IsMatch(i.num_iscrizione_albo, @"^([A-Za-z]{2})/([0-9]{6})$"))
                        s += $"movimento {rifnummov} con intermediario con numero iscrizione albo non valido (deve essere del tipo AA/999999) \n";

                }
            }

            return s;
        }




    }


}
