/*
 * Carries codice_eer, numero_fir, a bool and two dates for a transmission query.
 */
namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR
{
    /// <summary>
    /// Rappresenta il body dell'oggetto da passare in POST all'API Rentri.
    /// </summary>
    public class TrasmissioniEffettuateRequest
    {
        public TrasmissioniEffettuateRequest()
        {
            codice_eer = "";
            numero_fir = "";
            includi_trasportatore_per_conto_produttore = false;
            data_trasmissione_da = "";
            data_trasmissione_a = "";
        }

        public string codice_eer { get; set; }
        public string numero_fir { get; set; }
        public bool includi_trasportatore_per_conto_produttore { get; set; }
        /// <summary>
        /// Both data_trasmissione values are strings rather than DateTime, so their text format is
        /// whatever the caller writes; a new instance has every string empty and the bool false.
        /// </summary>
        public string data_trasmissione_da { get; set; }
        public string data_trasmissione_a { get; set; }
    }
}
