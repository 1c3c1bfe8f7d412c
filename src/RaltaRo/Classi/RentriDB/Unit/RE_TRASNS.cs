/*
 * Holds one RE_TRASNS table row in typed properties (text, decimal, int and DateTime columns). The
 * constructor resets every property through Clear, so a new instance starts from known defaults
 * rather than nulls.
 */
using System;

namespace RaltaRo.Classi.RentriDB.Unit
{
    public class RE_TRASNS
    {
        // Struttura della tabella RE_TRASNS
        // GUID
        // TIPO
        // PROGRESSIVI
        // STATO
        // DT_INVIO
        // DT_RISPOSTA
        // ULTMOD
        // ANNOMESE
        // cpccchk
        // ut_cv
        // ul_dv
        // ANNO
        // SERIE
        public string GUID { get; set; }
        public string TIPO { get; set; }
        public string PROGRESSIVI { get; set; }
        public string STATO { get; set; }
        public string DT_INVIO { get; set; }
        public string DT_RISPOSTA { get; set; }
        public DateTime ULTMOD { get; set; }
        public decimal ANNOMESE { get; set; }
        public string cpccchk { get; set; }
        public decimal ut_cv { get; set; }
        public DateTime ul_dv { get; set; }
        public int ANNO { get; set; }
        public int SERIE { get; set; }

        public RE_TRASNS()
        {
            // Calling Clear here means a fresh object never has null strings. Text columns read as
            // "", and numeric columns read as 0.
            Clear();
        }

        private void Clear()
        {
            GUID = "";
            TIPO = "";
            PROGRESSIVI = "";
            STATO = "";
            DT_INVIO = "";
            DT_RISPOSTA = "";
            // new DateTime() equals DateTime.MinValue (0001-01-01 00:00), so both ULTMOD and ul_dv
            // start at that value.
            ULTMOD = new DateTime();
            ANNOMESE = 0;
            cpccchk = "";
            ut_cv = 0;
            ul_dv = new DateTime();
            ANNO = 0;
            SERIE = 0;
        }
    }
}
