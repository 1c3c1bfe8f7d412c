namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR
{
    /// <summary>
    /// Rappresenta il body dell'oggetto da passare in POST all'API Rentri per il trasbordo parziale del formulario XFIR.
    /// </summary>
    public class TrasbordoParzialeRequest
    {
        /// <summary>
        /// quantita_residua uses Quantita, so it carries a unit as well as the integer value.
        /// </summary>
        public TrasbordoParzialeRequest()
        {
            numero_fir = "";
            trasportatore = new Trasportatore();
            quantita_residua = new Quantita();
            causale = "";
        }

        public string numero_fir { get; set; }
        public Trasportatore trasportatore { get; set; }
        public Quantita quantita_residua { get; set; }
        public string causale { get; set; }
    }
}
