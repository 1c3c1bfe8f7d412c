namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR {
    /// <summary>
    /// Request that completes the signature with the signed digest, the token from the hash
    /// response and the certificate.
    /// </summary>
    public class FirmaRequest {
        public FirmaRequest() {
            //Il digest (hash) del messaggio (xFIR + dati aggiuntivi) firmato dall'applicazione client
            firma = new byte[] { };
            //Codifica in base64 di un codice univoco identificativo della richiesta di firma .
            token = "";
            //Codifica in base64url del certificato x509:
            certificato = "";
            //Identificativo dell’utente che esegue la firma: serve all’API di firma per l’identificazione dell’utente che esegue l’apposizione della firma.
            identificativo_utente = "";
            // Empty string rather than null, so the field is always sent; if given a value it must
            // match the type chosen at the encoding step.
            tipo_firma = "";
        }

        //Il digest (hash) del messaggio firmato dall'applicazione client
        /**
       * @OA\Property(
       *     property="firma",
       *     type="string",
       *     format="base64"
       * )
       */
        public byte[] firma {
            get; set;
        }

        //codice univoco identificativo della richiesta di firma
        /**
         * @OA\Property(
         *     property="token",
         *     type="string",
         *     format="base64"
         * )
         */
        public string token {
            get; set;
        }

        //Certificato digitale x509
        /**
            * @OA\Property(
            *     property="certificato",
            *     type="string",
            *     format="base64url"
            * )
            */
        public string certificato {
            get; set;
        }

        //Identificativo dell’utente che esegue la firma: serve all’API di firma per l’identificazione dell’utente che esegue l’apposizione della firma. Per il caso di deleghe assegnate ad unità locali (ActorUserType = L o U), deve essere utilizzata la stringa “xxxx”, ovvero 4 caratteri fissi utilizzabili per ogni unità locale 
        /**
            * @OA\Property(
            *     property="identificativo_utente",
            *     type="string"
            * )
            */
        public string identificativo_utente {
            get; set;
        }

        //Indica il tipo di firma da effettuare.
        /**
            * @OA\Property(
            *     property="tipo_firma",
            *     type="string",
            *     enum={"GRAFOMETRICA", "ELETTRONICA_AVANZATA"},
            *     description="Se specificata deve corrispondere a quella precedentemente scelta in fase di onboarding e manifestata in fase di codifica"
            * )
            */
        public string tipo_firma {
            get; set;
        }
        /*
         * Il Tipo di Firma specificato in fase di firma deve corrispondere a quella precedentemente scelta in fase di registrazione delle credenziali di firma e manifestata esplicitamente, in fase di codifica del percorso di firma, specificando Tipo di Firma
         */
    }
}
