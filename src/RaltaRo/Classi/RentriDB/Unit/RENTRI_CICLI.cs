/*
 * Database entity implementing IoggettoDB. XMLManager.CreaRegistroXML_OLD passes one, together
 * with the stored document references, into RegistroRiferimentiPrecedenti.
 */
using SolteTra;

namespace RaltaRo.Classi.RentriDB.Unit
{
    /// <summary>
    /// RENTRI_CICLI entity
    /// </summary>
    public class RENTRI_CICLI : IoggettoDB
    {
        public string DITTA { get; set; } // [pk]
        public string Id { get; set; } // [pk]
        public string descrizione { get; set; }
        public int Registro { get; set; }
        public bool conservazione { get; set; }
        public string digest_vidim { get; set; }
        /// <summary>
        /// ult_dt and DataCreazione are nullable, so missing values read as null.
        /// </summary>
        public DateTime? ult_dt { get; set; }
        public string? DataCreazione { get; set; }
    }
}
