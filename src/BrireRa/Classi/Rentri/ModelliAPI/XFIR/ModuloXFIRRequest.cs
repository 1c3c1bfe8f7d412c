/*
 * Defines a form request made of a site registration number, departure data and the first
 * transport leg. It also defines the shared data types that this request and
 * ModuloTrasmissioneXFIRRequest are built from: parties, addresses, waste, quantities, ADR data,
 * analyses and drivers. Constructors pre-build only some nested objects and leave others null
 * until a caller assigns them, so code filling a request must create produttore, intermediari,
 * quantita and similar members before setting their fields. Nullable bool and DateTime members use
 * null for "not set", separate from false or a real date.
 */
using System;
using System.Collections.Generic;

namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR {
    public class ModuloXFIRRequest {
        /// <summary>
        /// dati_trasporto_partenza is not created here and stays null until assigned, unlike
        /// dati_partenza.
        /// </summary>
        public ModuloXFIRRequest() {
            num_iscr_sito = "";
            dati_partenza = new DatiPartenza();
        }
        /**
            * @OA\Property(
            *     property="num_iscr_sito",
            *     type="string"
            * )
            */
        public string num_iscr_sito { get; set; }

        /**
            * @OA\Property(
            *     property="dati_partenza",
            *     type="object"
            * )
            */
        public DatiPartenza dati_partenza { get; set; }

        /**
            * @OA\Property(
            *     property="dati_trasporto_partenza",
            *     type="object"
            * )
            */
        public DatiTrasportoPartenza dati_trasporto_partenza { get; set; }
    }

    //dati_partenza
    public class DatiPartenza {
        /// <summary>
        /// Only destinatario, trasportatori and rifiuto are pre-built. produttore,
        /// trasbordo_parziale_origine, intermediari, numero_fir and annotazioni stay null, and
        /// data_emissione is a null DateTime?.
        /// </summary>
        public DatiPartenza() {
            destinatario = new Destinatario();
            trasportatori = new List<Trasportatore>();
            rifiuto = new Rifiuto();
        }
        public string numero_fir { get; set; }
        public Produttore produttore { get; set; }
        public TrasbordoParzialeOrigine trasbordo_parziale_origine { get; set; }
        public Destinatario destinatario { get; set; }
        public List<Trasportatore> trasportatori { get; set; }
        public DateTime? data_emissione { get; set; }
        /// <summary>
        /// Unlike trasportatori, this list is not created by the constructor, so calling Add on a
        /// fresh instance throws until a list is assigned.
        /// </summary>
        public List<Intermediari> intermediari { get; set; }
        public Rifiuto rifiuto { get; set; }
        public string annotazioni { get; set; }

    }
    public class Produttore {
        /// <summary>
        /// indirizzo is pre-built, but luogo_produzione and autorizzazione stay null, and
        /// nazione_id and numero_iscrizione_albo are left null.
        /// </summary>
        public Produttore() {
            denominazione = "";
            codice_fiscale = "";
            indirizzo = new Indirizzo();
        }
        public string denominazione { get; set; }
        public string codice_fiscale { get; set; }
        public string nazione_id { get; set; }
        public Indirizzo indirizzo { get; set; }
        public LuogoProduzione luogo_produzione { get; set; }
        public Autorizzazione autorizzazione { get; set; }
        /// <summary>
        /// This is a plain bool, so it is false unless set and has no unset state.
        /// </summary>
        public bool detentore { get; set; }
        public string numero_iscrizione_albo { get; set; }
    }
    public class Indirizzo {
        /// <summary>
        /// Only citta and indirizzo get defaults; civico and cap stay null.
        /// </summary>
        public Indirizzo() {
            citta = new Citta();
            indirizzo = "";
        }
        public Citta citta { get; set; }
        public string indirizzo { get; set; }
        public string civico { get; set; }
        public string cap { get; set; }
    }
    public class Citta {
        public Citta() {
            comune_id = "";
        }
        public string comune_id { get; set; }
    }
    public class Autorizzazione {
        public Autorizzazione() {
            numero = "";
            tipo = "";
        }
        public string numero { get; set; }
        public string tipo { get; set; }
    }
    public class LuogoProduzione {
        /// <summary>
        /// Has the same shape as Indirizzo but is a separate type, so an Indirizzo cannot be
        /// assigned here directly.
        /// </summary>
        public LuogoProduzione() {
            citta = new Citta();
            indirizzo = "";
        }
        public Citta citta { get; set; }
        public string indirizzo { get; set; }
        public string civico { get; set; }
        public string cap { get; set; }

    }
    public class Destinatario {
        /// <summary>
        /// Unlike Produttore, autorizzazione is pre-built here, so its numero and tipo can be set
        /// directly. nazione_id and numero_iscrizione_albo stay null.
        /// </summary>
        public Destinatario() {
            denominazione = "";
            codice_fiscale = "";
            indirizzo = new Indirizzo();
            autorizzazione = new Autorizzazione();
            attivita = "";
        }
        public string denominazione { get; set; }
        public string codice_fiscale { get; set; }
        public string nazione_id { get; set; }
        public Indirizzo indirizzo { get; set; }
        public Autorizzazione autorizzazione { get; set; }
        public string attivita { get; set; }
        public string numero_iscrizione_albo { get; set; }

    }
    public class Trasportatore {
        public Trasportatore() {
            denominazione = "";
            codice_fiscale = "";
            tipo_trasporto = "";
        }

        public string denominazione { get; set; }
        public string codice_fiscale { get; set; }
        public string nazione_id { get; set; }
        /// <summary>
        /// Nullable, so a carrier without an id keeps null rather than 0.
        /// </summary>
        public int? trasportatore_id { get; set; }
        public string tipo_trasporto { get; set; }
        public string numero_iscrizione_albo { get; set; }
    }
    public class Intermediari {
        /// <summary>
        /// All four fields start empty, not null.
        /// </summary>
        public Intermediari() {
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
    public class Rifiuto {
        /// <summary>
        /// Only codice_eer, provenienza and stato_fisico start empty. quantita, dati_adr,
        /// analisi_classificazione and caratteristiche_pericolo stay null and must be created
        /// before their fields are set.
        /// </summary>
        public Rifiuto() {
            codice_eer = "";
            provenienza = "";
            stato_fisico = "";
        }
        public string codice_eer { get; set; }
        public string descrizione { get; set; }
        public string provenienza { get; set; }
        public string caratteristiche_chimico_fisiche { get; set; }
        public string[] caratteristiche_pericolo { get; set; }
        public string stato_fisico { get; set; }
        public Quantita quantita { get; set; }
        /// <summary>
        /// These bool? flags use null for "not stated", which is separate from an explicit false.
        /// </summary>
        public bool? verificato_in_partenza { get; set; }
        public bool? trasporto_adr { get; set; }
        public DatiAdr dati_adr { get; set; }
        public AnalisiClassificazione analisi_classificazione { get; set; }
        /// <summary>
        /// Held as text, not as a number.
        /// </summary>
        public string numero_colli { get; set; }
        public bool? rinfusa { get; set; }
    }
    public class Quantita {
        public Quantita() {
            valore = 0;
            unita_misura = "";
        }
        /// <summary>
        /// Being a decimal, it keeps fractional amounts such as 12.5 exactly.
        /// </summary>
        public decimal valore { get; set; }
        public string unita_misura { get; set; }
    }
    public class DatiAdr {
        public DatiAdr() {
            numero_onu = "";
            classe = "";
            note = "";
        }
        public string numero_onu { get; set; }
        public string classe { get; set; }
        public string note { get; set; }
    }
    public class AnalisiClassificazione {
        public AnalisiClassificazione() {
            tipo = "";
            numero = "";
            // An explicit null, the same as the default for a DateTime?; tipo and numero start
            // empty.
            data = null;
        }
        public string tipo { get; set; }
        public string numero { get; set; }
        public DateTime? data { get; set; }
    }
    public class TrasbordoParzialeOrigine {
        /// <summary>
        /// produttore_originario is pre-built, so its three fields, which all start empty, can be
        /// set directly.
        /// </summary>
        public TrasbordoParzialeOrigine() {
            numero_fir_origine = "";
            produttore_originario = new ProduttoreOriginario();
            causale = "";
        }
        public string numero_fir_origine { get; set; }
        public ProduttoreOriginario produttore_originario { get; set; }
        public string causale { get; set; }
    }
    public class ProduttoreOriginario {
        public ProduttoreOriginario() {
            nazione_id = "";
            denominazione = "";
            codice_fiscale = "";
        }
        public string nazione_id { get; set; }
        public string denominazione { get; set; }
        public string codice_fiscale { get; set; }
    }
    //dati_trasporto_partenza
    public class DatiTrasportoPartenza {
        public DatiTrasportoPartenza() {
            conducente = new Conducente();
            targa_automezzo = "";
            targa_rimorchio = "";
            percorso = "";
            presa_in_carico_rimorchio_precedente = false;
            // This is a plain DateTime, so an unset start time reads as DateTime.MinValue, not
            // null. trasportatore_id, by contrast, is int? and stays null.
            data_ora_inizio_trasporto = DateTime.MinValue;
            annotazioni = "";
        }
        public Conducente conducente { get; set; }
        public string targa_automezzo { get; set; }
        public string targa_rimorchio { get; set; }
        public string percorso { get; set; }
        public bool presa_in_carico_rimorchio_precedente { get; set; }
        public DateTime data_ora_inizio_trasporto { get; set; }
        public string annotazioni { get; set; }
        public int? trasportatore_id { get; set; }
    }
    public class Conducente {
        public Conducente() {
            nome = "";
            cognome = "";
        }
        public string nome { get; set; }
        public string cognome { get; set; }
    }
}
