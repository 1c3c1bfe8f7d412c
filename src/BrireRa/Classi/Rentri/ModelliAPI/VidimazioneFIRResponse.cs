/*
 * Holds a transaction id that starts as an empty string rather than null.
 */
namespace BrireRa.Classi.Rentri.ModelliAPI {
    public class VidimazioneFIRResponse {
        public VidimazioneFIRResponse() {
            transazione_id = "";
        }
        public string transazione_id { get; set; }
    }
}
