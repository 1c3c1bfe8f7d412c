namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR
{
    /// <summary>
    /// Rappresenta il body dell'oggetto da passare in POST all'API Rentri per l'annullamento del formulario XFIR.
    /// </summary>
    public class NoteAnnullamentoRequest
    {
        /// <summary>
        /// Empty note by default, so the body always serializes a note field.
        /// </summary>
        public NoteAnnullamentoRequest()
        {
            note = "";
        }

        public string note { get; set; }
    }
}
