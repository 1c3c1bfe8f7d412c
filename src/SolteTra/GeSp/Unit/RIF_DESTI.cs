/*
 * RIF_DESTI holds one record of IoggettoDB type as settable properties: mostly strings, plus
 * integer codes, two DateTime values and one decimal, with a private Clear that resets most of
 * them.
 */
using System;

namespace SolteTra.GeSp.Unit
{
    public class RIF_DESTI : IoggettoDB
    {
        /// <summary>
        /// Ottiene o imposta il codice della <see cref="RIF_DESTI.DITTA"/></summary>
        public string DITTA { get; set; }
        public int RIFDEST { get; set; }
        public string RIFDESDEST { get; set; }
        public string RIFCFSOG { get; set; }
        public int RIFISTAT_PR { get; set; }
        public int RIFISTAT_COM { get; set; }
        public string RIFVIA { get; set; }
        public string RIVCIVICO { get; set; }
        public string RIFCAP { get; set; }
        public string RIFNOTE { get; set; }
        public string RIFESTERO { get; set; }
        public string RIF_STATO { get; set; }
        public string TIPO_IMPIANTO { get; set; }
        public string cpccchk { get; set; }
        public string RIFDEST_TEL1 { get; set; }
        public string RIFDEST_TEL2 { get; set; }
        public string RIFDEST_FAX { get; set; }
        public string RIFDEST_PIVA { get; set; }
        public string RIFDEST_OLDCOD { get; set; }
        public string RIFINUNALBO { get; set; }
        public DateTime RIFIDATALBO { get; set; }
        public string RIFI_PREN { get; set; }
        public string RIFI_MAIL { get; set; }
        public string RIFI_MODE { get; set; }
        public string RIFI_TIPO { get; set; }
        public string RIFI_MODEL { get; set; }
        public DateTime ul_dv { get; set; }
        public decimal ut_cv { get; set; }
        public string RIFISOEST { get; set; }

        /// <summary>
        /// The constructor assigns nothing, so string properties start as null, not as the empty
        /// strings that Clear writes.
        /// </summary>
        public RIF_DESTI() { }
        
        /// <summary>
        /// Clear sets strings to empty text, numbers to zero and both dates to their default value.
        /// DITTA and RIFISOEST are not touched, so a cleared object keeps those two values.
        /// </summary>
        private void Clear()
        {
        RIFDEST = 0;
        RIFDESDEST = "";
        RIFCFSOG = "";
        RIFISTAT_PR = 0;
        RIFISTAT_COM = 0;
        RIFVIA = "";
        RIVCIVICO = "";
        RIFCAP = "";
        RIFNOTE = "";
        RIFESTERO = "";
        RIF_STATO = "";
        TIPO_IMPIANTO = "";
        cpccchk = "";
        RIFDEST_TEL1 = "";
        RIFDEST_TEL2 = "";
        RIFDEST_FAX = "";
        RIFDEST_PIVA = "";
        RIFDEST_OLDCOD = "";
        RIFINUNALBO = "";
        // default(DateTime) equals DateTime.MinValue, the value used elsewhere to mean no date is
        // set.
        RIFIDATALBO = default(DateTime);
        RIFI_PREN = "";
        RIFI_MAIL = "";
        RIFI_MODE = "";
        RIFI_TIPO = "";
        RIFI_MODEL = "";
        ul_dv = default(DateTime);
        ut_cv = 0m;
        }
    }
}
