using System.ComponentModel.DataAnnotations;

namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR
{
    /// <summary>
    /// Rappresenta la risposta di trasmissione dell'API Rentri.
    /// </summary>
    public class TrasmissioneXFIRResponse
    {
        /// <summary>
        /// The id defaults to empty, so an empty value means the response carried none.
        /// </summary>
        public TrasmissioneXFIRResponse()
        {
            identificativo = "";
        }

        public string identificativo { get; set; }
    }
}
