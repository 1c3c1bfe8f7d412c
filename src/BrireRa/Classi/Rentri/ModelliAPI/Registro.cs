/*
 * Holds a waste register and converts it to and from a SolteTra.RIFI_REGISTRINUMER row. On the row
 * the activity list travels as six S/N flags, one per known activity name. The recovery and
 * disposal codes are read from the row only when one of those two activities is present.
 * ConvertiInClasseDB writes back neither those codes nor properties such as uso_locale or
 * operatore_sito. ValorizzaConClasseDB throws on a row with no activity or no site number, but
 * only after it has copied the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Metadata.Ecma335;
using System.Security.Policy;

namespace BrireRa.Classi.Rentri.ModelliAPI
{
    public class Registro
    {
        public string num_iscr_sito { get; set; }
        public DateTime data_creazione { get; set; }
        public string identificativo_operatore_sito { get; set; }
        public bool uso_locale { get; set; }
        public List<string> attivita { get; set; } = new List<string>();
        public string stato { get; set; }
        public string identificativo { get; set; }
        public string descrizione { get; set; }
        public DateTime? data_chiusura { get; set; }
        public DateTime data_modifica { get; set; }
        public List<string> attivita_rec_smalt { get; set; } = new List<string>();
        public string num_iscr_associazione { get; set; }
        public string identificativo_associazione { get; set; }
        public string operatore_sito { get; set; }
        public string ipa_operatore_sito { get; set; }
        public int? progressivo_inziale_locale { get; set; }
        public string cu_aoo_sito { get; set; }
        public string cuu_sito { get; set; }

        public Registro()
        {

        }
        /// <summary>
        /// Builds a new active register stamped with the current local time for both creation and
        /// modification. A null activity list leaves attivita empty.
        /// </summary>
        public Registro(string numeroUnitàLocale, string partitaIva, IEnumerable<string> attivitàPreviste, string ragioneSociale, string descrizioneRegistro)
        {
            this.num_iscr_sito = numeroUnitàLocale;
            this.data_creazione = DateTime.Now;
            this.data_modifica = this.data_creazione;
            this.identificativo_operatore_sito = partitaIva;
            this.operatore_sito = ragioneSociale;
            this.descrizione = descrizioneRegistro;
            this.stato = "Attivo";
            this.uso_locale = false;
            if (attivitàPreviste != null)
                foreach (var i in attivitàPreviste)
                    this.attivita.Add(i);
        }

        /// <summary>
        /// Copies this register onto registroDb, creating a new row when none is given, and returns
        /// that same row. Only the six known activity names set a flag; any other name in attivita
        /// is not stored.
        /// </summary>
        internal SolteTra.RIFI_REGISTRINUMER ConvertiInClasseDB(string ditta, SolteTra.RIFI_REGISTRINUMER registroDb = null)
        {
            if (registroDb == null)
            {
                registroDb = new SolteTra.RIFI_REGISTRINUMER();
            }
            SolteTra.RIFI_REGISTRINUMER r = registroDb;
            r.DITTA = ditta;
            r.RE_IDREG = this.identificativo;
            r.RIF_REGDESC = this.descrizione;
            r.RE_UNILOC = this.num_iscr_sito;
            // States Eliminato and Chiuso mark the row closed; any other state, null included,
            // gives N.
            r.RE_CHIUSO = this.stato == "Eliminato" || this.stato == "Chiuso" ? "S" : "N";

            r.FLG_CR = this.attivita.Contains("CentroRaccolta") ? "S" : "N";
            r.FLG_PR = this.attivita.Contains("Produzione") ? "S" : "N";
            r.FLG_RE = this.attivita.Contains("Recupero") ? "S" : "N";
            r.FLG_SM = this.attivita.Contains("Smaltimento") ? "S" : "N";
            r.FLG_TR = this.attivita.Contains("Trasporto") ? "S" : "N";
            r.FLG_IN = this.attivita.Contains("IntermediazioneSenzaDetenzione") ? "S" : "N";

            r.RE_STATO = this.stato;
            r.DT_CREATO = this.data_creazione;
            r.DT_MODIF = this.data_modifica;
            r.DT_CHIUSO = this.data_chiusura;

            return registroDb;
        }

        /// <summary>
        /// Loads this register from a row; a null row changes nothing. Activities are appended to
        /// the current list, so a fresh instance ends up with exactly the activities whose flags
        /// are S.
        /// </summary>
        internal void ValorizzaConClasseDB(SolteTra.RIFI_REGISTRINUMER registroDb = null)
        {
            if (registroDb == null)
            {
                return;
            }
            SolteTra.RIFI_REGISTRINUMER r = registroDb;
            // A blank identifier becomes null, and any other identifier is stored trimmed.
            this.identificativo = string.IsNullOrEmpty(r.RE_IDREG.Trim()) ? null : r.RE_IDREG.Trim();
            this.descrizione = r.RIF_REGDESC;
            this.num_iscr_sito = r.RE_UNILOC;
            this.stato = r.RE_STATO;
            this.data_creazione = r.DT_CREATO;
            this.data_modifica = r.DT_MODIF;
            this.data_chiusura = r.DT_CHIUSO;

            if (r.FLG_CR == "S")
                this.attivita.Add("CentroRaccolta");
            if (r.FLG_PR == "S")
                this.attivita.Add("Produzione");
            if (r.FLG_RE == "S")
                this.attivita.Add("Recupero");
            if (r.FLG_SM == "S")
                this.attivita.Add("Smaltimento");
            if (r.FLG_TR == "S")
                this.attivita.Add("Trasporto");
            if (r.FLG_IN == "S")
                this.attivita.Add("IntermediazioneSenzaDetenzione");

            // Recovery and disposal codes are space-separated. Both lists are appended whichever
            // of the two flags is set; an empty or null field adds nothing.
            if (attivita.Contains("Recupero") || attivita.Contains("Smaltimento"))
            {
                attivita_rec_smalt = new List<string>();
                attivita_rec_smalt.AddRange((r.RECUPERO ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList());
                attivita_rec_smalt.AddRange((r.SMALTIMENTO ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList());
            }
            else
            {
                attivita_rec_smalt = null;
            }
            // Both checks throw after every field has been copied, so the object keeps the row's
            // values even when the exception is raised.
            if (attivita.Count == 0)
                throw new Exception("Il registro deve contenere almeno un'attività");
            if (String.IsNullOrEmpty(num_iscr_sito))
                throw new Exception("Il registro deve contenere l'indicazione dell'unità locale");

        }




    }
}
