/*
 * Models one delegated subject as a flat set of settable properties: registration data, identity
 * fields, registered-office location, representative names, staff counts and a visura date. The
 * constructor gives every property a non-null starting value, so code reading a fresh or partly
 * filled instance gets empty strings, zeros or DateTime.MinValue instead of nulls. Nothing here
 * validates or converts values; it only holds data.
 */
using System;

namespace BrireRa.Classi.Rentri.ModelliAPI {
    public class SoggettoDelegato {
        //Classe finalizzata a gestire i dizionari dei soggetti delegati da chiamata API

        public SoggettoDelegato() {
            // Strings start empty, dates start at DateTime.MinValue and counts start at 0, so
            // consumers test for an unset value by comparing with these defaults, not with null.
            num_iscr = "";
            profilo_soggetto = "";
            data_iscrizione = DateTime.MinValue;
            identificativo = "";
            ipa = "";
            denominazione = "";
            forma_giuridica_id = "";
            piva = "";
            cciaarea = "";
            nrea = "";
            data_iscrizione_ri = DateTime.MinValue;
            stato_impresa_ri = "";
            dipendenti_ri = 0;
            data_rilevazione_dipendenti_ri = DateTime.MinValue;
            nazione_slid = "";
            provincia_slid = "";
            comune_slid = "";
            citta_sl = "";
            indirizzo_sl = "";
            civico_sl = "";
            capsl = "";
            pec = "";
            cod_fisc_lr = "";
            cognome_lr = "";
            nome_lr = "";
            dipendenti = 0;
            data_ultima_visura = DateTime.MinValue;
            flag_esonerato_iscr_albo = 0;
        }

        public string num_iscr { get; set; }

        public string profilo_soggetto {
            get; set;
        }

        /// <summary>
        /// This is a non-nullable DateTime, so an absent date cannot be null and stays
        /// DateTime.MinValue from the constructor.
        /// </summary>
        public DateTime data_iscrizione { get; set; }

        public string identificativo {
            get; set;
        }

        public string ipa {
            get; set;
        }

        public string denominazione {
            get; set;
        }

        public string forma_giuridica_id {
            get; set;
        }
        public string piva {
            get; set;
        }

        public string cciaarea {
            get; set;
        }
        public string nrea {
            get; set;
        }
        public DateTime data_iscrizione_ri {
            get; set;
        }
        public string stato_impresa_ri {
            get; set;
        }
        /// <summary>
        /// This count is kept apart from dipendenti and has its own date in
        /// data_rilevazione_dipendenti_ri; nothing here reconciles the two counts.
        /// </summary>
        public int dipendenti_ri {
            get; set;
        }
        public DateTime data_rilevazione_dipendenti_ri {
            get; set;
        }
        public string nazione_slid {
            get; set;
        }
        public string provincia_slid {
            get; set;
        }
        public string comune_slid {
            get; set;
        }
        public string citta_sl {
            get; set;
        }
        public string indirizzo_sl {
            get; set;
        }
        public string civico_sl {
            get; set;
        }
        public string capsl {
            get; set;
        }
        public string pec {
            get; set;
        }
        public string cod_fisc_lr {
            get; set;
        }
        public string cognome_lr {
            get; set;
        }

        public string nome_lr { get; set; }
        public int dipendenti { get; set; }
        public DateTime data_ultima_visura { get; set; }
        /// <summary>
        /// Stored as an int rather than a bool, and it starts at 0.
        /// </summary>
        public int flag_esonerato_iscr_albo { get; set; }
    }
}
