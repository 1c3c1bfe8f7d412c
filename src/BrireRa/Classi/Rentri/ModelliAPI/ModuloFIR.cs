/*
 * A tree of nested data classes models a form and its sections: validation, departure (producer,
 * receiver, carriers, intermediaries, waste), transport legs, acceptance, notes, attachments,
 * cancellation, transhipments, technical stops and later destinations. Every constructor sets
 * strings to "", ints and bools to their defaults, DateTime values to DateTime.MinValue, and child
 * objects and lists to new instances. A fresh ModuloFIR therefore holds no null at any depth, and
 * callers can assign deep fields straight away. Several nested classes reuse the names of
 * namespace-level types (Produttore, Destinatario, Rifiuto, Quantita, Trasportatore). Inside
 * ModuloFIR the nested ones take precedence, so every member here refers to the nested versions.
 */
using System;
using System.Collections.Generic;

namespace BrireRa.Classi.Rentri.ModelliAPI
{
    /// <summary>
    /// Root of the form tree. Each property holds one section, and repeatable sections are lists.
    /// </summary>
    public class ModuloFIR
    {
        /// <summary>
        /// Fills every member. For example, new ModuloFIR().dati_partenza.rifiuto.quantita.valore
        /// reads 0 without a null check, and each list can take Add at once.
        /// </summary>
        public ModuloFIR()
        {
            // Text fields start as "", not null, so a test for "not filled" has to look for the
            // empty string.
            this.stato_formulario = "";
            // default(int) is 0, so a fresh form reports versione 0.
            this.versione = default(int);
            this.dati_vidimazione = new DatiVidimazione();
            this.num_iscr_sito = "";
            this.dati_partenza = new DatiPartenza();
            this.dati_trasporto = new List<DatiTrasporto>();
            this.dati_accettazione = new DatiAccettazione();
            this.dati_annotazioni = new List<DatiAnnotazioni>();
            this.dati_allegati = new List<DatiAllegati>();
            // dati_annullamento and dati_trasbordo_totale are single objects created even when
            // unused. Their presence alone does not show that the form was cancelled or
            // transhipped; only their contents do.
            this.dati_annullamento = new DatiAnnullamento();
            this.dati_trasbordo_totale = new DatiTrasbordoTotale();
            this.dati_trasbordi_parziali = new List<DatiTrasbordiParziali>();
            this.dati_soste_tecniche = new List<DatiSosteTecniche>();
            this.dati_destinazioni_successive = new List<DatiDestinazioniSuccessive>();
            this.Vuoto = false;
            this.DataEmissione = "";
        }

        public string stato_formulario { get; set; }
        public int versione { get; set; }
        public DatiVidimazione dati_vidimazione { get; set; }
        public string num_iscr_sito { get; set; }
        public DatiPartenza dati_partenza { get; set; }
        public List<DatiTrasporto> dati_trasporto { get; set; }
        public DatiAccettazione dati_accettazione { get; set; }
        public List<DatiAnnotazioni> dati_annotazioni { get; set; }
        public List<DatiAllegati> dati_allegati { get; set; }
        public DatiAnnullamento dati_annullamento { get; set; }
        public DatiTrasbordoTotale dati_trasbordo_totale { get; set; }
        public List<DatiTrasbordiParziali> dati_trasbordi_parziali { get; set; }
        public List<DatiSosteTecniche> dati_soste_tecniche { get; set; }
        public List<DatiDestinazioniSuccessive> dati_destinazioni_successive { get; set; }
        /// <summary>
        /// Vuoto and DataEmissione are public fields, not properties. Json.NET serialises public
        /// fields by default, but code that reflects over properties only will pass over these two.
        /// </summary>
        public bool Vuoto;
        public string DataEmissione;

        /// <summary>
        /// Same members and defaults as DatiAccettazione, but a separate type, used only inside
        /// DatiDestinazioniSuccessive. Values move between the two types only by copying field by
        /// field.
        /// </summary>
        public class Accettazione
        {
            public Accettazione()
            {
                this.dati_firma = new DatiFirma();
                this.tipo_accettazione = "";
                this.quantita_accettata = new QuantitaAccettata();
                this.causale_respingimento = "";
                this.motivo_respingimento = "";
                // DateTime is not nullable here, so an arrival time that has not been entered
                // reads as DateTime.MinValue.
                this.data_ora_arrivo = DateTime.MinValue;
                this.attesa_verifica_analitica = default(bool);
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
        /// Its data starts at DateTime.MinValue and tipo and numero start as "", until analysis
        /// details are filled in.
        /// </summary>
        public class AnalisiClassificazione
        {
            public AnalisiClassificazione()
            {
                this.tipo = "";
                this.numero = "";
                this.data = DateTime.MinValue;
            }

            public string tipo { get; set; }
            public string numero { get; set; }
            public DateTime data { get; set; }
        }

        public class Autorizzazione
        {
            public Autorizzazione()
            {
                this.numero = "";
                this.tipo = "";
            }

            public string numero { get; set; }
            public string tipo { get; set; }
        }

        /// <summary>
        /// Holds only comune_id, unlike the namespace-level CittaEstera, which also carries a
        /// nation and a city name.
        /// </summary>
        public class Citta
        {
            public Citta()
            {
                this.comune_id = "";
            }

            public string comune_id { get; set; }
        }

        public class Conducente
        {
            public Conducente()
            {
                this.nome = "";
                this.cognome = "";
            }

            public string nome { get; set; }
            public string cognome { get; set; }
        }

        /// <summary>
        /// The form's single acceptance block. quantita_accettata is a QuantitaAccettata, which
        /// carries only a whole-number valore and no unit.
        /// </summary>
        public class DatiAccettazione
        {
            public DatiAccettazione()
            {
                this.dati_firma = new DatiFirma();
                this.tipo_accettazione = "";
                this.quantita_accettata = new QuantitaAccettata();
                this.causale_respingimento = "";
                this.motivo_respingimento = "";
                this.data_ora_arrivo = DateTime.MinValue;
                this.attesa_verifica_analitica = default(bool);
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
        /// Rifiuto always creates this object, even when trasporto_adr is false, so empty strings
        /// here do not mean ADR data was entered.
        /// </summary>
        public class DatiAdr
        {
            public DatiAdr()
            {
                this.numero_onu = "";
                this.classe = "";
                this.note = "";
            }

            public string numero_onu { get; set; }
            public string classe { get; set; }
            public string note { get; set; }
        }

        /// <summary>
        /// contenuto is a plain string. The class neither encodes it nor checks it against
        /// content_type or nome_file.
        /// </summary>
        public class DatiAllegati
        {
            public DatiAllegati()
            {
                this.dati_firma = new DatiFirma();
                this.content_type = "";
                this.nome_file = "";
                this.contenuto = "";
                this.identificativo_soggetto = "";
                this.descrizione = "";
            }

            public DatiFirma dati_firma { get; set; }
            public string content_type { get; set; }
            public string nome_file { get; set; }
            public string contenuto { get; set; }
            public string identificativo_soggetto { get; set; }
            public string descrizione { get; set; }
        }

        /// <summary>
        /// Each note carries its own DatiFirma alongside the text and the identificativo_soggetto
        /// of whoever added it.
        /// </summary>
        public class DatiAnnotazioni
        {
            public DatiAnnotazioni()
            {
                this.dati_firma = new DatiFirma();
                this.annotazione = "";
                this.identificativo_soggetto = "";
            }

            public DatiFirma dati_firma { get; set; }
            public string annotazione { get; set; }
            public string identificativo_soggetto { get; set; }
        }

        public class DatiAnnullamento
        {
            public DatiAnnullamento()
            {
                this.dati_firma = new DatiFirma();
                this.note = "";
                this.codice_fiscale_soggetto = "";
            }

            public DatiFirma dati_firma { get; set; }
            public string note { get; set; }
            public string codice_fiscale_soggetto { get; set; }
        }

        /// <summary>
        /// destinatario resolves to the nested ModuloFIR.Destinatario, and accettazione to the
        /// nested Accettazione, not to DatiAccettazione.
        /// </summary>
        public class DatiDestinazioniSuccessive
        {
            public DatiDestinazioniSuccessive()
            {
                this.destinatario = new Destinatario();
                this.accettazione = new Accettazione();
            }

            public Destinatario destinatario { get; set; }
            public Accettazione accettazione { get; set; }
        }

        /// <summary>
        /// Signature block shared by Accettazione, DatiAccettazione, DatiAllegati, DatiAnnotazioni,
        /// DatiAnnullamento, DatiSosteTecniche, DatiTrasbordiParziali and Destinatario. Producer
        /// and carrier signatures use their own classes of the same shape.
        /// </summary>
        public class DatiFirma
        {
            public DatiFirma()
            {
                this.denominazione_firmatario = "";
                this.identificativo_firmatario = "";
                // data_firma stays at DateTime.MinValue until a signature time is assigned, so
                // that value marks an unsigned block.
                this.data_firma = DateTime.MinValue;
                this.identificativo_utente = "";
                this.credentials_id = "";
            }

            public string denominazione_firmatario { get; set; }
            public string identificativo_firmatario { get; set; }
            public DateTime data_firma { get; set; }
            public string identificativo_utente { get; set; }
            public string credentials_id { get; set; }
        }

        /// <summary>
        /// Same five members and defaults as DatiFirma, but a distinct type, used only by
        /// DatiPartenza.dati_firma_produttore. A DatiFirma cannot be assigned to it.
        /// </summary>
        public class DatiFirmaProduttore
        {
            public DatiFirmaProduttore()
            {
                this.denominazione_firmatario = "";
                this.identificativo_firmatario = "";
                this.data_firma = DateTime.MinValue;
                this.identificativo_utente = "";
                this.credentials_id = "";
            }

            public string denominazione_firmatario { get; set; }
            public string identificativo_firmatario { get; set; }
            public DateTime data_firma { get; set; }
            public string identificativo_utente { get; set; }
            public string credentials_id { get; set; }
        }

        /// <summary>
        /// Same shape as DatiFirma, but used only by DatiTrasporto and PresaInCarico for the
        /// carrier's signature.
        /// </summary>
        public class DatiFirmaTrasportatore
        {
            public DatiFirmaTrasportatore()
            {
                this.denominazione_firmatario = "";
                this.identificativo_firmatario = "";
                this.data_firma = DateTime.MinValue;
                this.identificativo_utente = "";
                this.credentials_id = "";
            }

            public string denominazione_firmatario { get; set; }
            public string identificativo_firmatario { get; set; }
            public DateTime data_firma { get; set; }
            public string identificativo_utente { get; set; }
            public string credentials_id { get; set; }
        }

        /// <summary>
        /// Departure section. produttore, destinatario and rifiuto are the nested ModuloFIR types,
        /// with whole-number quantities and "" defaults, not the namespace-level classes of the
        /// same names.
        /// </summary>
        public class DatiPartenza
        {
            public DatiPartenza()
            {
                this.produttore = new Produttore();
                this.destinatario = new Destinatario();
                // The list holds Trasportatori (plural class), not Trasportatore, even though both
                // classes have identical members. intermediari likewise starts empty.
                this.trasportatori = new List<Trasportatori>();
                this.intermediari = new List<Intermediari>();
                this.rifiuto = new Rifiuto();
                // Created even when the form does not come from a partial transhipment. An empty
                // numero_fir_origine is what distinguishes that case.
                this.trasbordo_parziale_origine = new TrasbordoParzialeOrigine();
                this.dati_firma_produttore = new DatiFirmaProduttore();
                this.numero_fir = "";
                this.annotazioni = "";
            }

            public Produttore produttore { get; set; }
            public Destinatario destinatario { get; set; }
            public List<Trasportatori> trasportatori { get; set; }
            public List<Intermediari> intermediari { get; set; }
            public Rifiuto rifiuto { get; set; }
            public TrasbordoParzialeOrigine trasbordo_parziale_origine { get; set; }
            public DatiFirmaProduttore dati_firma_produttore { get; set; }
            public string numero_fir { get; set; }
            public string annotazioni { get; set; }
        }

        /// <summary>
        /// One entry per technical stop. The three DateTime values start at DateTime.MinValue, and
        /// nothing in the class orders sospensione before ripresa.
        /// </summary>
        public class DatiSosteTecniche
        {
            public DatiSosteTecniche()
            {
                this.data_ora_trasbordo = DateTime.MinValue;
                // trasportatore_id starts at 0, so an unset carrier reference reads as 0.
                this.trasportatore_id = default(int);
                this.dati_firma = new DatiFirma();
                this.luogo_stazionamento = "";
                this.data_ora_sospensione = DateTime.MinValue;
                this.data_ora_ripresa = DateTime.MinValue;
            }

            public DateTime data_ora_trasbordo { get; set; }
            public int trasportatore_id { get; set; }
            public DatiFirma dati_firma { get; set; }
            public string luogo_stazionamento { get; set; }
            public DateTime data_ora_sospensione { get; set; }
            public DateTime data_ora_ripresa { get; set; }
        }

        /// <summary>
        /// Keeps both a full Trasportatore object and a separate trasportatore_id. The class does
        /// not link the two, so callers set each one.
        /// </summary>
        public class DatiTrasbordiParziali
        {
            public DatiTrasbordiParziali()
            {
                this.trasportatore = new Trasportatore();
                this.data_ora_trasbordo = DateTime.MinValue;
                this.trasportatore_id = default(int);
                this.dati_firma = new DatiFirma();
                this.numero_fir = "";
                // quantita_residua holds a whole number with a unit that starts as "", not "kg".
                this.quantita_residua = new QuantitaResidua();
                this.causale = "";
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
        /// A total transhipment pairs the new carrier with a PresaInCarico block whose members
        /// mirror a DatiTrasporto entry.
        /// </summary>
        public class DatiTrasbordoTotale
        {
            public DatiTrasbordoTotale()
            {
                this.trasportatore = new Trasportatore();
                this.presa_in_carico = new PresaInCarico();
                this.trasportatore_id = default(int);
            }

            public Trasportatore trasportatore { get; set; }
            public PresaInCarico presa_in_carico { get; set; }
            public int trasportatore_id { get; set; }
        }

        /// <summary>
        /// One transport entry. The carrier's signature uses DatiFirmaTrasportatore, and the
        /// vehicle, trailer and route are plain strings that start as "".
        /// </summary>
        public class DatiTrasporto
        {
            public DatiTrasporto()
            {
                this.tipo_trasporto = "";
                this.dati_firma_trasportatore = new DatiFirmaTrasportatore();
                this.trasportatore_id = default(int);
                this.conducente = new Conducente();
                this.targa_automezzo = "";
                this.targa_rimorchio = "";
                this.percorso = "";
                // Stays DateTime.MinValue until the start time is set.
                this.data_ora_inizio_trasporto = DateTime.MinValue;
                this.annotazioni = "";
            }

            public string tipo_trasporto { get; set; }
            public DatiFirmaTrasportatore dati_firma_trasportatore { get; set; }
            public int trasportatore_id { get; set; }
            public Conducente conducente { get; set; }
            public string targa_automezzo { get; set; }
            public string targa_rimorchio { get; set; }
            public string percorso { get; set; }
            public DateTime data_ora_inizio_trasporto { get; set; }
            public string annotazioni { get; set; }
        }

        /// <summary>
        /// Holds only the codice_fiscale and denominazione of the validating party.
        /// </summary>
        public class DatiVidimazione
        {
            public DatiVidimazione()
            {
                this.codice_fiscale = "";
                this.denominazione = "";
            }

            public string codice_fiscale { get; set; }
            public string denominazione { get; set; }
        }

        /// <summary>
        /// Wider than the namespace-level Destinatario: it adds an address, an authorisation, an
        /// activity, an int id and its own signature block.
        /// </summary>
        public class Destinatario
        {
            public Destinatario()
            {
                this.denominazione = "";
                this.codice_fiscale = "";
                this.nazione_id = "";
                // This Indirizzo's Citta carries only comune_id, so a foreign city name has no
                // field here; nazione_id sits on the receiver itself.
                this.indirizzo = new Indirizzo();
                this.autorizzazione = new Autorizzazione();
                this.attivita = "";
                this.numero_iscrizione_albo = "";
                this.id_destinatario = default(int);
                this.dati_firma = new DatiFirma();
            }

            public string denominazione { get; set; }
            public string codice_fiscale { get; set; }
            public string nazione_id { get; set; }
            public Indirizzo indirizzo { get; set; }
            public Autorizzazione autorizzazione { get; set; }
            public string attivita { get; set; }
            public string numero_iscrizione_albo { get; set; }
            /// <summary>
            /// id_destinatario starts at 0, which is also the value of any receiver whose id was
            /// never set.
            /// </summary>
            public int id_destinatario { get; set; }
            public DatiFirma dati_firma { get; set; }
        }

        /// <summary>
        /// Concrete address type with the same members as LuogoProduzione. Unlike the abstract
        /// IndirizzoBase, it needs no subclass to be created.
        /// </summary>
        public class Indirizzo
        {
            public Indirizzo()
            {
                this.citta = new Citta();
                this.indirizzo = "";
                this.civico = "";
                this.cap = "";
            }

            public Citta citta { get; set; }
            public string indirizzo { get; set; }
            public string civico { get; set; }
            public string cap { get; set; }
        }

        /// <summary>
        /// Entries of DatiPartenza.intermediari. Unlike the namespace-level Intermediario, each
        /// entry also has a nazione_id.
        /// </summary>
        public class Intermediari
        {
            public Intermediari()
            {
                this.denominazione = "";
                this.codice_fiscale = "";
                this.nazione_id = "";
                this.numero_iscrizione_albo = "";
            }

            public string denominazione { get; set; }
            public string codice_fiscale { get; set; }
            public string nazione_id { get; set; }
            public string numero_iscrizione_albo { get; set; }
        }

        /// <summary>
        /// Production site of the producer, with the same fields as Indirizzo but a separate type.
        /// </summary>
        public class LuogoProduzione
        {
            public LuogoProduzione()
            {
                this.citta = new Citta();
                this.indirizzo = "";
                this.civico = "";
                this.cap = "";
            }

            public Citta citta { get; set; }
            public string indirizzo { get; set; }
            public string civico { get; set; }
            public string cap { get; set; }
        }

        /// <summary>
        /// Same nine members and defaults as DatiTrasporto. It is reached only through
        /// DatiTrasbordoTotale.presa_in_carico.
        /// </summary>
        public class PresaInCarico
        {
            public PresaInCarico()
            {
                this.tipo_trasporto = "";
                this.dati_firma_trasportatore = new DatiFirmaTrasportatore();
                this.trasportatore_id = default(int);
                this.conducente = new Conducente();
                this.targa_automezzo = "";
                this.targa_rimorchio = "";
                this.percorso = "";
                this.data_ora_inizio_trasporto = DateTime.MinValue;
                this.annotazioni = "";
            }

            public string tipo_trasporto { get; set; }
            public DatiFirmaTrasportatore dati_firma_trasportatore { get; set; }
            public int trasportatore_id { get; set; }
            public Conducente conducente { get; set; }
            public string targa_automezzo { get; set; }
            public string targa_rimorchio { get; set; }
            public string percorso { get; set; }
            public DateTime data_ora_inizio_trasporto { get; set; }
            public string annotazioni { get; set; }
        }

        /// <summary>
        /// Unlike the namespace-level Produttore, the address is the concrete Indirizzo and there
        /// is no Italiano flag. Nationality lives in nazione_id instead.
        /// </summary>
        public class Produttore
        {
            public Produttore()
            {
                this.denominazione = "";
                this.codice_fiscale = "";
                this.nazione_id = "";
                this.indirizzo = new Indirizzo();
                this.luogo_produzione = new LuogoProduzione();
                this.autorizzazione = new Autorizzazione();
                // detentore starts false, so a fresh producer is not marked as holder until a
                // caller sets it.
                this.detentore = default(bool);
                this.numero_iscrizione_albo = "";
            }

            public string denominazione { get; set; }
            public string codice_fiscale { get; set; }
            public string nazione_id { get; set; }
            public Indirizzo indirizzo { get; set; }
            public LuogoProduzione luogo_produzione { get; set; }
            public Autorizzazione autorizzazione { get; set; }
            public bool detentore { get; set; }
            public string numero_iscrizione_albo { get; set; }
        }

        /// <summary>
        /// Used only inside TrasbordoParzialeOrigine, with three text fields that start as "".
        /// </summary>
        public class ProduttoreOriginario
        {
            public ProduttoreOriginario()
            {
                this.nazione_id = "";
                this.denominazione = "";
                this.codice_fiscale = "";
            }

            public string nazione_id { get; set; }
            public string denominazione { get; set; }
            public string codice_fiscale { get; set; }
        }

        /// <summary>
        /// Whole-number quantity whose unit starts as "". A fresh instance reads 0 with no unit,
        /// whereas the namespace-level Quantita reads 0 "kg" and can hold 12.5.
        /// </summary>
        public class Quantita
        {
            public Quantita()
            {
                this.valore = default(int);
                this.unita_misura = "";
            }

            public int valore { get; set; }
            public string unita_misura { get; set; }
        }

        /// <summary>
        /// Carries valore only. The accepted amount has no unit field of its own.
        /// </summary>
        public class QuantitaAccettata
        {
            public QuantitaAccettata()
            {
                this.valore = default(int);
            }

            public int valore { get; set; }
        }

        /// <summary>
        /// Same two members as the nested Quantita, but a separate type, used by
        /// DatiTrasbordiParziali.
        /// </summary>
        public class QuantitaResidua
        {
            public QuantitaResidua()
            {
                this.valore = default(int);
                this.unita_misura = "";
            }

            public int valore { get; set; }
            public string unita_misura { get; set; }
        }

        /// <summary>
        /// Waste description for the departure section. It is richer than the namespace-level
        /// Rifiuto, adding ADR data, classification analysis, package count and bulk flag.
        /// </summary>
        public class Rifiuto
        {
            public Rifiuto()
            {
                this.codice_eer = "";
                this.descrizione = "";
                this.provenienza = "";
                this.caratteristiche_chimico_fisiche = "";
                // Starts as an empty list, so callers can Add hazard codes directly. The
                // namespace-level Rifiuto leaves this list null.
                this.caratteristiche_pericolo = new List<string>();
                this.stato_fisico = "";
                this.quantita = new Quantita();
                // These three flags all start false, and dati_adr and analisi_classificazione are
                // still created regardless of their values.
                this.verificato_in_partenza = default(bool);
                this.trasporto_adr = default(bool);
                this.dati_adr = new DatiAdr();
                this.analisi_classificazione = new AnalisiClassificazione();
                // numero_colli is a string, so the package count is stored as text and is not
                // checked as a number.
                this.numero_colli = "";
                this.rinfusa = default(bool);
            }

            public string codice_eer { get; set; }
            public string descrizione { get; set; }
            public string provenienza { get; set; }
            public string caratteristiche_chimico_fisiche { get; set; }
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
        /// Created on every DatiPartenza. causale and numero_fir_origine start as "" until a
        /// partial transhipment is recorded.
        /// </summary>
        public class TrasbordoParzialeOrigine
        {
            public TrasbordoParzialeOrigine()
            {
                this.numero_fir_origine = "";
                this.produttore_originario = new ProduttoreOriginario();
                this.causale = "";
            }

            public string numero_fir_origine { get; set; }
            public ProduttoreOriginario produttore_originario { get; set; }
            public string causale { get; set; }
        }

        /// <summary>
        /// Same six members as Trasportatori. This type is used only by DatiTrasbordiParziali and
        /// DatiTrasbordoTotale.
        /// </summary>
        public class Trasportatore
        {
            public Trasportatore()
            {
                this.denominazione = "";
                this.codice_fiscale = "";
                this.nazione_id = "";
                this.trasportatore_id = default(int);
                this.tipo_trasporto = "";
                this.numero_iscrizione_albo = "";
            }

            public string denominazione { get; set; }
            public string codice_fiscale { get; set; }
            public string nazione_id { get; set; }
            public int trasportatore_id { get; set; }
            public string tipo_trasporto { get; set; }
            public string numero_iscrizione_albo { get; set; }
        }

        /// <summary>
        /// Element type of DatiPartenza.trasportatori. A Trasportatore instance cannot be added to
        /// that list without copying its fields.
        /// </summary>
        public class Trasportatori
        {
            public Trasportatori()
            {
                this.denominazione = "";
                this.codice_fiscale = "";
                this.nazione_id = "";
                this.trasportatore_id = default(int);
                this.tipo_trasporto = "";
                this.numero_iscrizione_albo = "";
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
