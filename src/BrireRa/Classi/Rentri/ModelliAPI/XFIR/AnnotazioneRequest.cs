namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR {
    /// <summary>
    /// Request body for adding an annotation to a form; the API limits annotazione to 1000
    /// characters.
    /// </summary>
    public class AnnotazioneRequest {
        public AnnotazioneRequest() {
            annotazione = "";
            // Identifies the subject making the annotation, in the same format as the example in
            // its annotation.
            identificativo_soggetto = "";
        }

        /**
            * @OA\Property(
            *     property="annotazione",
            *     type="string",
            *     maxLength=1000,
            *     example ="Trattamento 5 mc di acqua di mare"
            * )
            */
        public string annotazione { get; set; }

        /**
            * @OA\Property(
            *     property="identificativo_soggetto",
            *     type="string",
            *     example="MR1235"
            * )
            */
        public string identificativo_soggetto { get; set; }
    }
}
