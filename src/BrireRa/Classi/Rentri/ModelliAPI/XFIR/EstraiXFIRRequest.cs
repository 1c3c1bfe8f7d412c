namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR {
    /// <summary>
    /// Request sending a serialized XFIR, base64-encoded, for validation or extraction.
    /// </summary>
    public class EstraiXFIRRequest {
        public EstraiXFIRRequest() {
            xfir = "";
        }
        //Json dell’XFIR da validare
        /**
            * @OA\Property(
            *     property="xfir",
            *     type="string",
            *     format="base64"
            * )
            */
        public string xfir { get; set; }
    }
}
