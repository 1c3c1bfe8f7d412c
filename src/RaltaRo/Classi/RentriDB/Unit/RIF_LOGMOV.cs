/*
 * Holds one RIF_LOGMOV row as plain properties and implements SolteTra.IoggettoDB.
 */
using System;

namespace RaltaRo.Classi.RentriDB.Unit
{
    public class RIF_LOGMOV : SolteTra.IoggettoDB
    {
        public string DITTA { get; set; }
        public int RIF_ANNO { get; set; }
        public int RIFSERIE { get; set; }
        public int RIFNUMMOV { get; set; }
        public DateTime ORDINE { get; set; }
        public string OPERAZIONE { get; set; }
        public string UTENTE { get; set; }
        public string PROGRAMMA { get; set; }

        /// <summary>
        /// Nothing is initialised here, so string properties stay null and numbers stay zero until
        /// assigned.
        /// </summary>
        public RIF_LOGMOV()
        {
            
        }
    }

}
