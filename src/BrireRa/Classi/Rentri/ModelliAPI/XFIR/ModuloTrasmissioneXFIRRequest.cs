/*
 * Describes a transmission request as nested sections: departure data, transport legs, acceptance,
 * annotations, total and partial transshipments, technical stops and later destinations. It reuses
 * the shared types from ModuloXFIRRequest.cs (DatiPartenza, DatiTrasportoPartenza, Destinatario,
 * Trasportatore, Quantita, Conducente) and adds its own nested classes for the rest. The
 * constructors pre-build every section object and list, so callers can set sub-fields or call Add
 * without creating containers first. Optional times are DateTime? and stay null until set.
 */
using System;
using System.Collections.Generic;

namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR {
    public class ModuloTrasmissioneXFIRRequest {
        /// <summary>
        /// Single-object sections get a fresh instance and repeatable sections get an empty list.
        /// The total transshipment is one object, while partial transshipments, stops and later
        /// destinations are lists.
        /// </summary>
        public ModuloTrasmissioneXFIRRequest() {
            dati_partenza = new DatiPartenza();
            dati_trasporto = new List<DatiTrasportoPartenza>();
            dati_accettazione = new DatiAccettazione();
            dati_annotazioni = new List<DatiAnnotazioni>();
            dati_trasbordo_totale = new DatiTrasbordoTotale();
            dati_trasbordi_parziali = new List<DatiTrasbordiParziali>();
            dati_soste_tecniche = new List<DatiSosteTecniche>();
            dati_destinazioni_successive = new List<DatiDestinazioniSuccessive>();
        }
        // si tratta di oggetto costituito dalla concatenazione dell’xFIR con eventuali dati aggiuntivi in formato json minified
        public DatiPartenza dati_partenza { get; set; }
        // dati_trasporto (formalmente obbligatorio) conterrà le informazioni di trasporto relative al fir
        public List<DatiTrasportoPartenza> dati_trasporto { get; set; }
        //dati_accettazione
        public DatiAccettazione dati_accettazione { get; set; }
        //dati_annotazioni
        public List<DatiAnnotazioni> dati_annotazioni { get; set; }
        /*dati_trasbordo_totale
            In caso di trasbordo il nuovo trasportatore deve specificare i dati della presa in carico in questa sezione.
            IMPORTANTE i dati del destinatario/i di questa presa in carico verranno utilizzati per l’identificazione del trasportatore corrente dopo la trasmissione effettuata da questo trasportatore*/
        public DatiTrasbordoTotale dati_trasbordo_totale { get; set; }
        //dati_trasbordi_parziali
        public List<DatiTrasbordiParziali> dati_trasbordi_parziali { get; set; }
        //dati_soste_tecniche
        public List<DatiSosteTecniche> dati_soste_tecniche { get; set; }
        /*dati_destinazioni_successive
            La sezione deve essere valorizzata esclusivamente in caso di ‘regime di trasporto intero con riserva della destinazione’ e come tale deve essere valorizzata la tipologia di trasporto*/
        public List<DatiDestinazioniSuccessive> dati_destinazioni_successive { get; set; }



        //dati_accettazione
        public class DatiAccettazione {
            /// <summary>
            /// quantita_accettata is created here, but data_ora_arrivo is nullable and is left
            /// null, so an unset arrival time is null rather than DateTime.MinValue.
            /// </summary>
            public DatiAccettazione() {
                tipo_accettazione = "";
                quantita_accettata = new QuantitaAccettata();
                causale_respingimento = "";
                motivo_respingimento = "";
                attesa_verifica_analitica = false;
            }
            public string tipo_accettazione { get; set; }
            public QuantitaAccettata quantita_accettata { get; set; }
            public string causale_respingimento { get; set; }
            public string motivo_respingimento { get; set; }
            public DateTime? data_ora_arrivo { get; set; }
            public bool attesa_verifica_analitica { get; set; }

        }
        //dati_annotazioni
        public class DatiAnnotazioni {
            /// <summary>
            /// Same two fields as AnnotazioneRequest, and both start empty.
            /// </summary>
            public DatiAnnotazioni() {
                annotazione = "";
                identificativo_soggetto = "";
            }
            public string annotazione { get; set; }
            public string identificativo_soggetto { get; set; }

        }
        //dati_trasbordo_totale
        public class DatiTrasbordoTotale {
            public DatiTrasbordoTotale() {
                // Both ids start at 0. trasportatore and presa_in_carico are pre-built, so their
                // fields can be assigned directly.
                trasportatore_id = 0;
                id_trasportatore_trasbordo = 0;
                trasportatore = new Trasportatore();
                presa_in_carico = new PresaInCarico();
            }
            public int trasportatore_id { get; set; }
            public int id_trasportatore_trasbordo { get; set; }
            public Trasportatore trasportatore { get; set; }
            public PresaInCarico presa_in_carico { get; set; }

        }
        //dati_trasbordi_parziali
        public class DatiTrasbordiParziali {
            /// <summary>
            /// quantita_residua is a Quantita with a decimal valore that starts at 0 and an empty
            /// unit.
            /// </summary>
            public DatiTrasbordiParziali() {
                trasportatore_id = 0;
                trasportatore = new Trasportatore();
                numero_fir = "";
                quantita_residua = new Quantita();
                causale = "";
            }
            public int trasportatore_id { get; set; }
            public Trasportatore trasportatore { get; set; }
            public string numero_fir { get; set; }
            public Quantita quantita_residua { get; set; }
            public string causale { get; set; }
        }
        public class DatiSosteTecniche {
            /// <summary>
            /// Both times are nullable and are left null; only the id and the place get defaults.
            /// </summary>
            public DatiSosteTecniche() {
                trasportatore_id = 0;
                luogo_stazionamento = "";
            }
            public int trasportatore_id { get; set; }
            public string luogo_stazionamento { get; set; }
            public DateTime? data_ora_sospensione { get; set; }
            public DateTime? data_ora_ripresa { get; set; }
        }
        public class DatiDestinazioniSuccessive {
            /// <summary>
            /// Each instance creates its own DatiAccettazione, so a later destination does not
            /// start out sharing acceptance data with another destination or with
            /// dati_accettazione.
            /// </summary>
            public DatiDestinazioniSuccessive() {
                destinatario = new Destinatario();
                accettazione = new DatiAccettazione();
            }
            public Destinatario destinatario { get; set; }
            public DatiAccettazione accettazione { get; set; }
        }
        public class QuantitaAccettata {
            public QuantitaAccettata() {
                valore = 0;
            }
            /// <summary>
            /// Holds whole numbers only, unlike Quantita.valore, which is decimal.
            /// </summary>
            public int valore { get; set; }

        }
        public class PresaInCarico {
            public PresaInCarico() {
                conducente = new Conducente();
                targa_automezzo = "";
                targa_rimorchio = "";
                percorso = "";
                presa_in_carico_rimorchio_precedente = false;
                // This id is non-nullable and defaults to 0, unlike the int? trasportatore_id of
                // DatiTrasportoPartenza, which stays null when unset.
                trasportatore_id = 0;
                annotazioni = "";
            }
            public Conducente conducente { get; set; }
            public string targa_automezzo { get; set; }
            public string targa_rimorchio { get; set; }
            public string percorso { get; set; }
            public bool presa_in_carico_rimorchio_precedente { get; set; }
            public int trasportatore_id { get; set; }
            /// <summary>
            /// Nullable here, whereas DatiTrasportoPartenza.data_ora_inizio_trasporto is a plain
            /// DateTime set to DateTime.MinValue.
            /// </summary>
            public DateTime? data_ora_inizio_trasporto { get; set; }
            public string annotazioni { get; set; }



        }
    }
}
