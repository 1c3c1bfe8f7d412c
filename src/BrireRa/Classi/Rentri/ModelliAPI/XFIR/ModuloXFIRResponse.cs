/*
 * Models one downloaded form as a tree of plain classes. The root holds stato_formulario, versione
 * and data_creazione, plus one member per section (dati_partenza, dati_trasporto,
 * dati_accettazione and the rest), and each section nests its own parties, addresses, signatures
 * and quantities. Every constructor fills each member with an empty string, 0, false,
 * DateTime.MinValue, an empty list or a new child object, so a fresh tree can be walked to any
 * depth without null checks. Several nested types have identical members but remain distinct
 * types, so values move between them only member by member.
 */
using System;
using System.Collections.Generic;

namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR
{
    /// <summary>
    /// Rappresenta la risposta di scarico XFIR dell'API Rentri.
    /// </summary>
    public class ModuloXFIRResponse
    {
        /// <summary>
        /// Every reference member gets a new object or an empty list here, so an instance built
        /// with new never exposes null; only a later setter call can put null back.
        /// </summary>
        public ModuloXFIRResponse()
        {
            stato_formulario = "";
            versione = 0;
            dati_vidimazione = new DatiVidimazione();
            // DateTime.MinValue serves as the unset value; code reading data_creazione cannot tell
            // an assigned MinValue from one that was never filled in.
            data_creazione = DateTime.MinValue;
            num_iscr_sito = "";
            dati_partenza = new DatiPartenza();
            // The list members start empty rather than null, so a foreach over dati_trasporto or
            // any other list here runs zero times on a fresh object instead of throwing.
            dati_trasporto = new List<DatiTrasporto>();
            dati_accettazione = new DatiAccettazione();
            dati_annotazioni = new List<DatiAnnotazioni>();
            dati_allegati = new List<DatiAllegati>();
            dati_annullamento = new DatiAnnullamento();
            dati_trasbordo_totale = new DatiTrasbordoTotale();
            dati_trasbordi_parziali = new List<DatiTrasbordiParziali>();
            dati_soste_tecniche = new List<DatiSosteTecniche>();
            dati_destinazioni_successive = new List<DatiDestinazioniSuccessive>();
        }

        /// <summary>
        /// stato_formulario is free text; no set of allowed values is enforced in this class, so
        /// whatever string the setter receives is kept as it is.
        /// </summary>
        public string stato_formulario { get; set; }
        /// <summary>
        /// versione is an int starting at 0, while StatoXFIRResponse holds its own versione as a
        /// string, so copying between the two needs a conversion.
        /// </summary>
        public int versione { get; set; }
        public DatiVidimazione dati_vidimazione { get; set; }
        public DateTime data_creazione { get; set; }
        public string num_iscr_sito { get; set; }
        /// <summary>
        /// dati_partenza is a single object grouping produttore, destinatario, trasportatori,
        /// intermediari, rifiuto, trasbordo_parziale_origine and dati_firma_produttore.
        /// </summary>
        public DatiPartenza dati_partenza { get; set; }
        /// <summary>
        /// Each element of dati_trasporto is a DatiTrasporto with its own trasportatore_id,
        /// DatiFirmaTrasportatore, Conducente and targa values.
        /// </summary>
        public List<DatiTrasporto> dati_trasporto { get; set; }
        /// <summary>
        /// dati_accettazione uses DatiAccettazione, while each dati_destinazioni_successive element
        /// uses Accettazione; the two have the same members but are different types, so neither can
        /// be assigned where the other is expected.
        /// </summary>
        public DatiAccettazione dati_accettazione { get; set; }
        public List<DatiAnnotazioni> dati_annotazioni { get; set; }
        public List<DatiAllegati> dati_allegati { get; set; }
        /// <summary>
        /// dati_annullamento and dati_trasbordo_totale are never null after construction, so
        /// whether they carry data cannot be tested with a null check; callers have to look at
        /// their fields, such as an empty note or a trasportatore_id of 0.
        /// </summary>
        public DatiAnnullamento dati_annullamento { get; set; }
        public DatiTrasbordoTotale dati_trasbordo_totale { get; set; }
        public List<DatiTrasbordiParziali> dati_trasbordi_parziali { get; set; }
        public List<DatiSosteTecniche> dati_soste_tecniche { get; set; }
        public List<DatiDestinazioniSuccessive> dati_destinazioni_successive { get; set; }

        /// <summary>
        /// Same seven members and defaults as DatiAccettazione, kept as a separate type for the
        /// accettazione of each DatiDestinazioniSuccessive entry.
        /// </summary>
        public class Accettazione
        {
            public Accettazione()
            {
                dati_firma = new DatiFirma();
                tipo_accettazione = "";
                quantita_accettata = new QuantitaAccettata();
                causale_respingimento = "";
                motivo_respingimento = "";
                data_ora_arrivo = DateTime.MinValue;
                // attesa_verifica_analitica starts false, so an unfilled value reads the same as
                // an explicit false.
                attesa_verifica_analitica = false;
            }

            public DatiFirma dati_firma { get; set; }
            public string tipo_accettazione { get; set; }
            /// <summary>
            /// QuantitaAccettata carries only valore, with no unita_misura beside it, unlike
            /// Quantita and QuantitaResidua.
            /// </summary>
            public QuantitaAccettata quantita_accettata { get; set; }
            public string causale_respingimento { get; set; }
            public string motivo_respingimento { get; set; }
            public DateTime data_ora_arrivo { get; set; }
            public bool attesa_verifica_analitica { get; set; }
        }

        /// <summary>
        /// numero is kept as a string, so leading zeros and separators survive; data uses
        /// DateTime.MinValue until set.
        /// </summary>
        public class AnalisiClassificazione
        {
            public AnalisiClassificazione()
            {
                tipo = "";
                numero = "";
                data = DateTime.MinValue;
            }

            public string tipo { get; set; }
            public string numero { get; set; }
            public DateTime data { get; set; }
        }

        /// <summary>
        /// Both members are strings; Produttore and Destinatario each create their own
        /// Autorizzazione, so the two never share one instance.
        /// </summary>
        public class Autorizzazione
        {
            public Autorizzazione()
            {
                numero = "";
                tipo = "";
            }

            public string numero { get; set; }
            public string tipo { get; set; }
        }

        /// <summary>
        /// Holds only comune_id, as a string; Indirizzo and LuogoProduzione each create their own
        /// Citta.
        /// </summary>
        public class Citta
        {
            public Citta()
            {
                comune_id = "";
            }

            public string comune_id { get; set; }
        }

        /// <summary>
        /// nome and cognome start as empty strings; DatiTrasporto and PresaInCarico each create
        /// their own Conducente.
        /// </summary>
        public class Conducente
        {
            public Conducente()
            {
                nome = "";
                cognome = "";
            }

            public string nome { get; set; }
            public string cognome { get; set; }
        }

        public class DatiAccettazione
        {
            public DatiAccettazione()
            {
                dati_firma = new DatiFirma();
                tipo_accettazione = "";
                quantita_accettata = new QuantitaAccettata();
                causale_respingimento = "";
                motivo_respingimento = "";
                // data_ora_arrivo stays at DateTime.MinValue until assigned, the same unset
                // convention as the other date members.
                data_ora_arrivo = DateTime.MinValue;
                attesa_verifica_analitica = false;
            }

            public DatiFirma dati_firma { get; set; }
            public string tipo_accettazione { get; set; }
            public QuantitaAccettata quantita_accettata { get; set; }
            public string causale_respingimento { get; set; }
            public string motivo_respingimento { get; set; }
            public DateTime data_ora_arrivo { get; set; }
            public bool attesa_verifica_analitica { get; set; }
        }

        /// <summary>
        /// All three members are strings, numero_onu included, so its text is kept as received;
        /// Rifiuto always creates a DatiAdr, even while its trasporto_adr is false.
        /// </summary>
        public class DatiAdr
        {
            public DatiAdr()
            {
                numero_onu = "";
                classe = "";
                note = "";
            }

            public string numero_onu { get; set; }
            public string classe { get; set; }
            public string note { get; set; }
        }

        /// <summary>
        /// contenuto holds the attachment as a string, not as bytes, next to content_type and
        /// nome_file; allegato_id is an int that stays 0 until set.
        /// </summary>
        public class DatiAllegati
        {
            public DatiAllegati()
            {
                allegato_id = 0;
                content_type = "";
                nome_file = "";
                contenuto = "";
                identificativo_soggetto = "";
                descrizione = "";
            }

            public int allegato_id { get; set; }
            public string content_type { get; set; }
            public string nome_file { get; set; }
            public string contenuto { get; set; }
            public string identificativo_soggetto { get; set; }
            public string descrizione { get; set; }
        }

        /// <summary>
        /// Each annotation carries its own DatiFirma alongside the annotazione text and
        /// identificativo_soggetto.
        /// </summary>
        public class DatiAnnotazioni
        {
            public DatiAnnotazioni()
            {
                dati_firma = new DatiFirma();
                annotazione = "";
                identificativo_soggetto = "";
            }

            public DatiFirma dati_firma { get; set; }
            public string annotazione { get; set; }
            public string identificativo_soggetto { get; set; }
        }

        /// <summary>
        /// Pairs a DatiFirma with note and codice_fiscale_soggetto, all empty until assigned.
        /// </summary>
        public class DatiAnnullamento
        {
            public DatiAnnullamento()
            {
                dati_firma = new DatiFirma();
                note = "";
                codice_fiscale_soggetto = "";
            }

            public DatiFirma dati_firma { get; set; }
            public string note { get; set; }
            public string codice_fiscale_soggetto { get; set; }
        }

        /// <summary>
        /// Both children are created here, so every list element starts with its own Destinatario
        /// and Accettazione rather than shared ones.
        /// </summary>
        public class DatiDestinazioniSuccessive
        {
            public DatiDestinazioniSuccessive()
            {
                destinatario = new Destinatario();
                accettazione = new Accettazione();
            }
            public Destinatario destinatario { get; set; }
            public Accettazione accettazione { get; set; }
        }

        /// <summary>
        /// Signature block used by Accettazione, DatiAccettazione, DatiAnnotazioni,
        /// DatiAnnullamento, DatiSosteTecniche, DatiTrasbordiParziali and Destinatario;
        /// DatiFirmaProduttore and DatiFirmaTrasportatore repeat its six members as separate types.
        /// </summary>
        public class DatiFirma
        {
            public DatiFirma()
            {
                denominazione_firmatario = "";
                identificativo_firmatario = "";
                // data_firma stays DateTime.MinValue until a signature date is assigned.
                data_firma = DateTime.MinValue;
                identificativo_utente = "";
                credentials_id = "";
                nome_certificato_ca = "";
            }

            public string denominazione_firmatario { get; set; }
            public string identificativo_firmatario { get; set; }
            public DateTime data_firma { get; set; }
            public string identificativo_utente { get; set; }
            public string credentials_id { get; set; }
            public string nome_certificato_ca { get; set; }
        }

        /// <summary>
        /// Same six members and defaults as DatiFirma; in this file only DatiPartenza uses it,
        /// through dati_firma_produttore.
        /// </summary>
        public class DatiFirmaProduttore
        {
            public DatiFirmaProduttore()
            {
                denominazione_firmatario = "";
                identificativo_firmatario = "";
                data_firma = DateTime.MinValue;
                identificativo_utente = "";
                credentials_id = "";
                nome_certificato_ca = "";
            }

            public string denominazione_firmatario { get; set; }
            public string identificativo_firmatario { get; set; }
            public DateTime data_firma { get; set; }
            public string identificativo_utente { get; set; }
            public string credentials_id { get; set; }
            public string nome_certificato_ca { get; set; }
        }

        /// <summary>
        /// Same six members and defaults as DatiFirma; used by DatiTrasporto and PresaInCarico
        /// through dati_firma_trasportatore.
        /// </summary>
        public class DatiFirmaTrasportatore
        {
            public DatiFirmaTrasportatore()
            {
                denominazione_firmatario = "";
                identificativo_firmatario = "";
                data_firma = DateTime.MinValue;
                identificativo_utente = "";
                credentials_id = "";
                nome_certificato_ca = "";
            }

            public string denominazione_firmatario { get; set; }
            public string identificativo_firmatario { get; set; }
            public DateTime data_firma { get; set; }
            public string identificativo_utente { get; set; }
            public string credentials_id { get; set; }
            public string nome_certificato_ca { get; set; }
        }

        /// <summary>
        /// trasportatori and intermediari start as empty lists, and every other child is a new
        /// object, so an absent trasbordo_parziale_origine shows up as an empty numero_fir_origine
        /// rather than null.
        /// </summary>
        public class DatiPartenza
        {
            public DatiPartenza()
            {
                produttore = new Produttore();
                destinatario = new Destinatario();
                trasportatori = new List<Trasportatori>();
                intermediari = new List<Intermediari>();
                rifiuto = new Rifiuto();
                trasbordo_parziale_origine = new TrasbordoParzialeOrigine();
                dati_firma_produttore = new DatiFirmaProduttore();
                numero_fir = "";
                annotazioni = "";
            }

            public Produttore produttore { get; set; }
            public Destinatario destinatario { get; set; }
            public List<Trasportatori> trasportatori { get; set; }
            public List<Intermediari> intermediari { get; set; }
            public Rifiuto rifiuto { get; set; }
            public TrasbordoParzialeOrigine trasbordo_parziale_origine { get; set; }
            public DatiFirmaProduttore dati_firma_produttore { get; set; }
            /// <summary>
            /// numero_fir is a string, so its exact text, leading zeros included, is kept as
            /// assigned.
            /// </summary>
            public string numero_fir { get; set; }
            public string annotazioni { get; set; }
        }

        /// <summary>
        /// The three DateTime members all start at MinValue and trasportatore_id at 0; each element
        /// of dati_soste_tecniche starts with its own DatiFirma.
        /// </summary>
        public class DatiSosteTecniche
        {
            public DatiSosteTecniche()
            {
                data_ora_trasbordo = DateTime.MinValue;
                trasportatore_id = 0;
                dati_firma = new DatiFirma();
                luogo_stazionamento = "";
                data_ora_sospensione = DateTime.MinValue;
                data_ora_ripresa = DateTime.MinValue;
            }

            public DateTime data_ora_trasbordo { get; set; }
            public int trasportatore_id { get; set; }
            public DatiFirma dati_firma { get; set; }
            public string luogo_stazionamento { get; set; }
            public DateTime data_ora_sospensione { get; set; }
            public DateTime data_ora_ripresa { get; set; }
        }

        /// <summary>
        /// Holds both a Trasportatore object and a separate trasportatore_id int; the constructor
        /// sets them independently, so the class itself does not tie one to the other.
        /// </summary>
        public class DatiTrasbordiParziali
        {
            public DatiTrasbordiParziali()
            {
                trasportatore = new Trasportatore();
                data_ora_trasbordo = DateTime.MinValue;
                trasportatore_id = 0;
                dati_firma = new DatiFirma();
                numero_fir = "";
                quantita_residua = new QuantitaResidua();
                causale = "";
            }

            public Trasportatore trasportatore { get; set; }
            public DateTime data_ora_trasbordo { get; set; }
            public int trasportatore_id { get; set; }
            public DatiFirma dati_firma { get; set; }
            public string numero_fir { get; set; }
            public QuantitaResidua quantita_residua { get; set; }
            public string causale { get; set; }
        }

        /// <summary>
        /// Like DatiTrasbordiParziali, holds a Trasportatore object and a separate
        /// trasportatore_id, plus a PresaInCarico that carries its own trasportatore_id as well.
        /// </summary>
        public class DatiTrasbordoTotale
        {
            public DatiTrasbordoTotale()
            {
                trasportatore = new Trasportatore();
                presa_in_carico = new PresaInCarico();
                trasportatore_id = 0;
            }

            public Trasportatore trasportatore { get; set; }
            public PresaInCarico presa_in_carico { get; set; }
            public int trasportatore_id { get; set; }
        }

        /// <summary>
        /// Ten members; PresaInCarico repeats the same ten with the same defaults as a separate
        /// type.
        /// </summary>
        public class DatiTrasporto
        {
            public DatiTrasporto()
            {
                tipo_trasporto = "";
                dati_firma_trasportatore = new DatiFirmaTrasportatore();
                trasportatore_id = 0;
                conducente = new Conducente();
                targa_automezzo = "";
                targa_rimorchio = "";
                percorso = "";
                // presa_in_carico_rimorchio_precedente starts false, so an unfilled value reads
                // the same as an explicit false.
                presa_in_carico_rimorchio_precedente = false;
                data_ora_inizio_trasporto = DateTime.MinValue;
                annotazioni = "";
            }

            public string tipo_trasporto { get; set; }
            public DatiFirmaTrasportatore dati_firma_trasportatore { get; set; }
            public int trasportatore_id { get; set; }
            public Conducente conducente { get; set; }
            public string targa_automezzo { get; set; }
            public string targa_rimorchio { get; set; }
            public string percorso { get; set; }
            public bool presa_in_carico_rimorchio_precedente { get; set; }
            public DateTime data_ora_inizio_trasporto { get; set; }
            public string annotazioni { get; set; }
        }

        /// <summary>
        /// Two strings, codice_fiscale and denominazione, both empty until set.
        /// </summary>
        public class DatiVidimazione
        {
            public DatiVidimazione()
            {
                codice_fiscale = "";
                denominazione = "";
            }

            public string codice_fiscale { get; set; }
            public string denominazione { get; set; }
        }

        /// <summary>
        /// Beside the fields it shares with Produttore, Destinatario carries attivita,
        /// id_destinatario and its own DatiFirma, and has no luogo_produzione or detentore.
        /// </summary>
        public class Destinatario
        {
            public Destinatario()
            {
                denominazione = "";
                codice_fiscale = "";
                nazione_id = "";
                indirizzo = new Indirizzo();
                autorizzazione = new Autorizzazione();
                attivita = "";
                numero_iscrizione_albo = "";
                // id_destinatario is an int, so 0 is both its default and the value for unset.
                id_destinatario = 0;
                dati_firma = new DatiFirma();
            }

            public string denominazione { get; set; }
            public string codice_fiscale { get; set; }
            public string nazione_id { get; set; }
            public Indirizzo indirizzo { get; set; }
            public Autorizzazione autorizzazione { get; set; }
            public string attivita { get; set; }
            public string numero_iscrizione_albo { get; set; }
            public int id_destinatario { get; set; }
            public DatiFirma dati_firma { get; set; }
        }

        /// <summary>
        /// cap and civico are strings, so values such as "00100" or "12/B" keep their exact form.
        /// </summary>
        public class Indirizzo
        {
            public Indirizzo()
            {
                citta = new Citta();
                indirizzo = "";
                civico = "";
                cap = "";
            }

            public Citta citta { get; set; }
            public string indirizzo { get; set; }
            public string civico { get; set; }
            public string cap { get; set; }
        }

        /// <summary>
        /// Element type of DatiPartenza.intermediari; four strings and no address.
        /// </summary>
        public class Intermediari
        {
            public Intermediari()
            {
                denominazione = "";
                codice_fiscale = "";
                nazione_id = "";
                numero_iscrizione_albo = "";
            }

            public string denominazione { get; set; }
            public string codice_fiscale { get; set; }
            public string nazione_id { get; set; }
            public string numero_iscrizione_albo { get; set; }
        }

        /// <summary>
        /// Same four members as Indirizzo but a separate type; in this file only Produttore uses
        /// it.
        /// </summary>
        public class LuogoProduzione
        {
            public LuogoProduzione()
            {
                citta = new Citta();
                indirizzo = "";
                civico = "";
                cap = "";
            }

            public Citta citta { get; set; }
            public string indirizzo { get; set; }
            public string civico { get; set; }
            public string cap { get; set; }
        }

        /// <summary>
        /// Repeats DatiTrasporto's ten members and defaults; used by
        /// DatiTrasbordoTotale.presa_in_carico.
        /// </summary>
        public class PresaInCarico
        {
            public PresaInCarico()
            {
                tipo_trasporto = "";
                dati_firma_trasportatore = new DatiFirmaTrasportatore();
                trasportatore_id = 0;
                conducente = new Conducente();
                targa_automezzo = "";
                targa_rimorchio = "";
                percorso = "";
                presa_in_carico_rimorchio_precedente = false;
                data_ora_inizio_trasporto = DateTime.MinValue;
                annotazioni = "";
            }

            public string tipo_trasporto { get; set; }
            public DatiFirmaTrasportatore dati_firma_trasportatore { get; set; }
            public int trasportatore_id { get; set; }
            public Conducente conducente { get; set; }
            public string targa_automezzo { get; set; }
            public string targa_rimorchio { get; set; }
            public string percorso { get; set; }
            public bool presa_in_carico_rimorchio_precedente { get; set; }
            public DateTime data_ora_inizio_trasporto { get; set; }
            public string annotazioni { get; set; }
        }

        public class Produttore
        {
            public Produttore()
            {
                denominazione = "";
                codice_fiscale = "";
                nazione_id = "";
                indirizzo = new Indirizzo();
                luogo_produzione = new LuogoProduzione();
                autorizzazione = new Autorizzazione();
                detentore = false;
                numero_iscrizione_albo = "";
            }

            public string denominazione { get; set; }
            public string codice_fiscale { get; set; }
            public string nazione_id { get; set; }
            public Indirizzo indirizzo { get; set; }
            public LuogoProduzione luogo_produzione { get; set; }
            public Autorizzazione autorizzazione { get; set; }
            /// <summary>
            /// detentore starts false, so an unset value reads as false.
            /// </summary>
            public bool detentore { get; set; }
            public string numero_iscrizione_albo { get; set; }
        }

        /// <summary>
        /// Three strings; TrasbordoParzialeOrigine creates one for its produttore_originario.
        /// </summary>
        public class ProduttoreOriginario
        {
            public ProduttoreOriginario()
            {
                nazione_id = "";
                denominazione = "";
                codice_fiscale = "";
            }

            public string nazione_id { get; set; }
            public string denominazione { get; set; }
            public string codice_fiscale { get; set; }
        }

        /// <summary>
        /// valore is an int, so only whole numbers fit; unita_misura is separate text that nothing
        /// here checks against valore.
        /// </summary>
        public class Quantita
        {
            public Quantita()
            {
                valore = 0;
                unita_misura = "";
            }

            public int valore { get; set; }
            public string unita_misura { get; set; }
        }

        /// <summary>
        /// Only valore, an int starting at 0; no unit is stored with it.
        /// </summary>
        public class QuantitaAccettata
        {
            public QuantitaAccettata()
            {
                valore = 0;
            }

            public int valore { get; set; }
        }

        /// <summary>
        /// Same two members and defaults as Quantita, as a separate type used by
        /// DatiTrasbordiParziali.
        /// </summary>
        public class QuantitaResidua
        {
            public QuantitaResidua()
            {
                valore = 0;
                unita_misura = "";
            }

            public int valore { get; set; }
            public string unita_misura { get; set; }
        }

        /// <summary>
        /// String members start empty, the three bools start false, and quantita, dati_adr and
        /// analisi_classificazione are always new objects.
        /// </summary>
        public class Rifiuto
        {
            public Rifiuto()
            {
                codice_eer = "";
                descrizione = "";
                provenienza = "";
                caratteristiche_chimico_fisiche = "";
                caratteristiche_pericolo = new List<string>();
                caratteristiche_pericolo = new List<string>();
                stato_fisico = "";
                quantita = new Quantita();
                verificato_in_partenza = false;
                trasporto_adr = false;
                dati_adr = new DatiAdr();
                analisi_classificazione = new AnalisiClassificazione();
                numero_colli = "";
                rinfusa = false;
            }

            public string codice_eer { get; set; }
            public string descrizione { get; set; }
            public string provenienza { get; set; }
            public string caratteristiche_chimico_fisiche { get; set; }
            /// <summary>
            /// caratteristiche_pericolo starts as an empty list of strings, so iterating it on a
            /// fresh object does nothing.
            /// </summary>
            public List<string> caratteristiche_pericolo { get; set; }
            public string stato_fisico { get; set; }
            public Quantita quantita { get; set; }
            public bool verificato_in_partenza { get; set; }
            public bool trasporto_adr { get; set; }
            public DatiAdr dati_adr { get; set; }
            public AnalisiClassificazione analisi_classificazione { get; set; }
            public string numero_colli { get; set; }
            public bool rinfusa { get; set; }
        }

        /// <summary>
        /// Three members; numero_fir_origine stays empty until set.
        /// </summary>
        public class TrasbordoParzialeOrigine
        {
            public TrasbordoParzialeOrigine()
            {
                numero_fir_origine = "";
                produttore_originario = new ProduttoreOriginario();
                causale = "";
            }

            public string numero_fir_origine { get; set; }
            public ProduttoreOriginario produttore_originario { get; set; }
            public string causale { get; set; }
        }

        /// <summary>
        /// Used by DatiTrasbordiParziali and DatiTrasbordoTotale; its members and defaults match
        /// Trasportatori, but the two are separate types.
        /// </summary>
        public class Trasportatore
        {
            public Trasportatore()
            {
                denominazione = "";
                codice_fiscale = "";
                nazione_id = "";
                trasportatore_id = 0;
                tipo_trasporto = "";
                numero_iscrizione_albo = "";
            }

            public string denominazione { get; set; }
            public string codice_fiscale { get; set; }
            public string nazione_id { get; set; }
            public int trasportatore_id { get; set; }
            public string tipo_trasporto { get; set; }
            public string numero_iscrizione_albo { get; set; }
        }

        /// <summary>
        /// Element type of DatiPartenza.trasportatori; same six members and defaults as
        /// Trasportatore.
        /// </summary>
        public class Trasportatori
        {
            public Trasportatori()
            {
                denominazione = "";
                codice_fiscale = "";
                nazione_id = "";
                trasportatore_id = 0;
                tipo_trasporto = "";
                numero_iscrizione_albo = "";
            }

            public string denominazione { get; set; }
            public string codice_fiscale { get; set; }
            public string nazione_id { get; set; }
            public int trasportatore_id { get; set; }
            public string tipo_trasporto { get; set; }
            public string numero_iscrizione_albo { get; set; }
        }

    }
}
