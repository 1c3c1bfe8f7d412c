/*
 * Holds one local unit as an API model and turns it into a new RE_UNILOC row for a given ditta
 * through ConvertiInClasseDB. The constructor sets most strings to empty and creates both lists,
 * so conversion of a fresh instance does not meet null lists; ipa_operatore is left null. The
 * conversion copies fields, maps the boolean and the activity names to "S"/"N" flags and stamps
 * the current time.
 */
using SolteTra;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BrireRa.Classi.Rentri.ModelliAPI {
    [ComVisible(false)]
    public class UnitaLocale {
        public UnitaLocale() {
            num_iscr_sito = ""; //RE_UNILOC.N_ISCRI
            num_iscr_operatore = ""; 
            denominazione_operatore = ""; //RE_UNILOC.NOME
            identificativo_operatore = ""; 
            nome = "";
            is_sede_legale = false; //RE_UNILOC.LEGALE
            comune_id = ""; //RE_UNILOC.ID_COMU
            provincia_id = ""; //RE_UNILOC.ID_PROV
            indirizzo = ""; //RE_UNILOC.INDIR
            civico = ""; //RE_UNILOC.N_CIV
            deleghe_ass = new List<Object>();
            attivita = new List<string>();
            data_iscrizione = DateTime.MinValue; //RE_UNILOC.DT_ISCR
            cciaari = ""; //RE_UNILOC.CCIARI
            progressivo_ri =0; //RE_UNILOC.PROG_RI
            cu_aoo = ""; //RE_UNILOC.CU_AOO
            cuu = "";//RE_UNILOC.CUU

        }

        public string num_iscr_sito { get; set; }
        public string num_iscr_operatore { get; set; }
        public string denominazione_operatore { get; set; }
        public string identificativo_operatore { get; set; }
        public string nome { get; set; }
        public string ipa_operatore { get; set; }
        public bool is_sede_legale { get; set; }
        public string comune_id { get; set; }
        public string provincia_id { get; set; }
        public string indirizzo { get; set; }
        public string civico { get; set; }
        public List<Object> deleghe_ass { get; set; }
        public List<string> attivita { get; set; }
        public DateTime data_iscrizione { get; set; }
        public string cciaari { get; set; }
        public int? progressivo_ri { get; set; }
        public string cu_aoo { get; set; }
        public string cuu { get; set; }

        /// <summary>
        /// Each call builds a separate RE_UNILOC, and null string fields become empty strings in
        /// it. attivita must not be null, because every activity flag calls Contains on it.
        /// </summary>
        internal RE_UNILOC ConvertiInClasseDB(string ditta) {
            RE_UNILOC unitaLocaleDB = new RE_UNILOC();
            unitaLocaleDB.DITTA = ditta;
            unitaLocaleDB.N_ISCRI = this.num_iscr_sito;
            unitaLocaleDB.NOME = this.denominazione_operatore ?? "";
            unitaLocaleDB.LEGALE = this.is_sede_legale ? "S" : "N";  
            unitaLocaleDB.INDIR = this.indirizzo ?? "";
            unitaLocaleDB.N_CIV = this.civico ?? "";
            // Drops the first three characters and parses the rest as an integer, which also
            // strips leading zeros: "IT-01272" gives "01272", then 1272, stored as "1272". A null
            // comune_id or one shorter than three characters throws, and a non-numeric remainder
            // throws a FormatException.
            unitaLocaleDB.ID_COMU = (Convert.ToInt32(this.comune_id.Substring(3))).ToString() ?? ""; //rimuovo la parte non numerica all'inizio, in genere ci sarà un "IT-"
            // Parsed the same way but without trimming: "001" is stored as "1", and a null
            // provincia_id converts to 0 and is stored as "0".
            unitaLocaleDB.ID_PROV = (Convert.ToInt32(this.provincia_id)).ToString() ?? "";
            unitaLocaleDB.CCIARI = this.cciaari ?? "";
            unitaLocaleDB.PROG_RI = this.progressivo_ri;
            unitaLocaleDB.CU_AOO = this.cu_aoo ?? "";
            unitaLocaleDB.CUU = this.cuu ?? "";
            unitaLocaleDB.DT_ISCR = this.data_iscrizione;
            // Each flag is "S" only when attivita holds that exact name; List.Contains compares
            // whole strings case-sensitively, so "produzione" gives "N".
            unitaLocaleDB.FLG_PR = this.attivita.Contains("Produzione") ? "S" : "N";
            unitaLocaleDB.FLG_CR = this.attivita.Contains("CentroRaccolta") ? "S" : "N";
            unitaLocaleDB.FLG_RE = this.attivita.Contains("Recupero") ? "S" : "N";
            unitaLocaleDB.FLG_SM = this.attivita.Contains("Smaltimento") ? "S" : "N";
            unitaLocaleDB.FLG_TR = this.attivita.Contains("Trasporto") ? "S" : "N";
            unitaLocaleDB.FLG_IN = this.attivita.Contains("IntermediazioneSenzaDetenzione") ? "S" : "N";
            // Uses the local clock time at conversion, not a value taken from the API.
            unitaLocaleDB.ul_dv = DateTime.Now;
            
            return unitaLocaleDB;
        }
    }
}
