namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR
{
    /// <summary>
    /// Rappresenta il body dell'oggetto da passare in POST all'API Rentri per il trasbordo totale del formulario XFIR.
    /// </summary>
    public class TrasbordoTotaleRequest
    {
        /// <summary>
        /// presa_in_carico is typed DatiTrasportoPartenza, not the nested PresaInCarico of the form
        /// response.
        /// </summary>
        public TrasbordoTotaleRequest()
        {
            trasportatore = new Trasportatore();
            presa_in_carico = new DatiTrasportoPartenza();
        }

        public Trasportatore trasportatore { get; set; }
        public DatiTrasportoPartenza presa_in_carico { get; set; }
    }
}
