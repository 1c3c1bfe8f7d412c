namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR
{
    /// <summary>
    /// Rappresenta il body dell'oggetto da passare in POST all'API Rentri per la sosta tecnica del formulario XFIR.
    /// </summary>
    public class SostaTecnicaRequest
    {
        /// <summary>
        /// Timestamps are strings, so their format is whatever the caller writes into them.
        /// </summary>
        public SostaTecnicaRequest()
        {
            luogo_stazionamento = "";
            data_ora_sospensione = "";
            data_ora_ripresa = "";
        }

        public string luogo_stazionamento { get; set; }
        public string data_ora_sospensione { get; set; }
        public string data_ora_ripresa { get; set; }
    }
}
