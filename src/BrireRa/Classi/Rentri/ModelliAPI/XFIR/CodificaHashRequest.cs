namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR {
    /// <summary>
    /// Request to get the hash to sign for a form, sending the signer's certificate.
    /// </summary>
    public class CodificaHashRequest {
        public CodificaHashRequest() {
            certificato = "";
            // Left null so the signature type can be omitted; when given it must match the type
            // registered with the signing credentials.
            tipo_firma = null;
        }

        //Certificato digitale del firmatario codificato in base64 url
        /*
            * @OA\Property(
            *     property="certificato",
            *     type="string"
            * )
            */
        public string certificato {
            get; set;
        }

        //Indicazione del tipo di firma da effettuare, se specificata deve corrispondere a quella precedentemente scelta in fase di registrazione delle credenziali di firma:
        /*
            * @OA\Property(
            *     property="tipo_firma",
            *     type="string",
            *     enum={"GRAFOMETRICA", "ELETTRONICA_AVANZATA"}
            * )
            */
        public string tipo_firma {
            get; set;
        }
    }
}
