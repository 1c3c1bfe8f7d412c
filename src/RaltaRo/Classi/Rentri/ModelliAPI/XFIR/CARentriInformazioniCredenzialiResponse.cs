/*
 * Response model describing a credential. It has a description, qualifier, scal, lang and a
 * multisign count at the top level, plus nested key, certificate and authorization blocks. The
 * constructor creates each nested block, and each block's own constructor empties its strings and
 * lists. A new instance can therefore be walked to any depth without null checks.
 */
namespace RaltaRo.Classi.Rentri.ModelliAPI.XFIR
{
    public class CARentriInformazioniCredenzialiResponse
    {
        public CARentriInformazioniCredenzialiResponse()
        {
            description = "";
            signature_qualifier = "";
            key = new CAKey();    
            cert = new CACert();  
            auth = new CAAuth();  
            scal = "";
            multisign = 0;
            lang = "";
        }

        public string description { get; set; }
        public string signature_qualifier { get; set; }
        public CAKey key { get; set; }
        public CACert cert { get; set; }
        public CAAuth auth { get; set; }
        public string scal { get; set; }
        public int multisign { get; set; }
        public string lang { get; set; }

        /// <summary>
        /// Authorization block: mode, expression and a list of CAObject entries, empty by default.
        /// </summary>
        public class CAAuth
        {
            public CAAuth()
            {
                mode = "";
                expression = "";
                objects = new List<CAObject>();
            }
            public string mode { get; set; }
            public string expression { get; set; }
            public List<CAObject> objects { get; set; }
        }

        /// <summary>
        /// Certificate block: status, a list of certificate strings, issuer and subject DN, serial
        /// number and validity window.
        /// </summary>
        public class CACert
        {
            public CACert()
            {
                status = "";
                certificates = new List<string>();
                issuer_dn = "";
                serial_number = "";
                subject_dn = "";
                // DateTime cannot be null, so DateTime.MinValue marks a validity date that was
                // never filled; test for it before comparing dates.
                valid_from = DateTime.MinValue;
                valid_to = DateTime.MinValue;
            }
            public string status { get; set; }
            public List<string> certificates { get; set; }
            public string issuer_dn { get; set; }
            public string serial_number { get; set; }
            public string subject_dn { get; set; }
            public DateTime valid_from { get; set; }
            public DateTime valid_to { get; set; }
        }

        /// <summary>
        /// Key block: status, a list of algorithms, a numeric length that defaults to 0, and a
        /// curve name.
        /// </summary>
        public class CAKey
        {
            public CAKey()
            {
                status = "";
                algo = new List<string>();
                len = 0;
                curve = "";
            }
            public string status { get; set; }
            public List<string> algo { get; set; }
            public int len { get; set; }
            public string curve { get; set; }
        }

        /// <summary>
        /// Entry of CAAuth.objects; all six fields are strings defaulting to "".
        /// </summary>
        public class CAObject
        {
            public CAObject()
            {
                type = "";
                id = "";
                format = "";
                generator = "";
                label = "";
                description = "";
            }
            public string type { get; set; }
            public string id { get; set; }
            public string format { get; set; }
            public string generator { get; set; }
            public string label { get; set; }
            public string description { get; set; }
        }
    }
}
