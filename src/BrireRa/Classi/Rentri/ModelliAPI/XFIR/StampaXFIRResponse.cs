namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR
{
    /// <summary>
    /// Rappresenta la risposta di stampa PDF dell'API Rentri.
    /// </summary>
    public class StampaXFIRResponse
    {
        /// <summary>
        /// content is a string, so the PDF bytes arrive encoded in text and are not stored as raw
        /// bytes.
        /// </summary>
        public StampaXFIRResponse()
        {
            nome_file = "";
            mime = "";
            content = "";
        }

        public string nome_file { get; set; }
        public string mime { get; set; }
        public string content { get; set; }
    }
}
