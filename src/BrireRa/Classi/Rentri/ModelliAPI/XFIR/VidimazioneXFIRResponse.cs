using System.ComponentModel.DataAnnotations;

namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR
{
    /// <summary>
    /// Rappresenta la risposta di vidimazione dell'API Rentri.
    /// </summary>
    public class VidimazioneXFIRResponse
    {
        /// <summary>
        /// The transaction id defaults to empty, so an empty value means the response carried none.
        /// </summary>
        public VidimazioneXFIRResponse()
        {
            transazione_id = "";
        }

        public string transazione_id { get; set; }
    }
}
