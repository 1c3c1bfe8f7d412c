using System;
using System.Collections.Generic;

namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR {
    /// <summary>
    /// Response to the hash request for signing; esito carries the digest and the token to pass on
    /// to the signing step.
    /// </summary>
    public class EsitoGetHashPerFirmaResponse {
        public EsitoGetHashPerFirmaResponse() {
            esito = new Esito();
            transazione_id = "";
            // The list starts empty, so no validations means none were reported; esito may still
            // be FAILED with zero validations.
            validazione = new List<Validazione>();
            errore = false;
            tempo_elaborazione = "";
        }

        /**
            * @OA\Property(
            *     property="esito",
            *     type="object",
            *     example="PASSED"
            * )
            */
        public Esito esito { get; set; }

        public string transazione_id { get; set; }
        //dettaglio dei parametri errati o omessi
        public List<Validazione> validazione { get; set; }
        /// <summary>
        /// Defaults to false; it is not set from the esito contents in this class.
        /// </summary>
        public bool errore { get; set; }
        public string tempo_elaborazione { get; set; }

        /// <summary>
        /// The token received here goes back in FirmaRequest.token, and the digest is what the
        /// client signs.
        /// </summary>
        public class Esito {
            public Esito() {
                hash_algorithm = "";
                digest_to_sign = "";
                token = "";
            }
            //si tratta dell’algoritmo utilizzato per produrre l’hash firmato ( RSDA-SHA256 )
            public string hash_algorithm { get; set; }
            //si tratta di un codice univoco che la piattaforma rentri utilizzerà in fase di firma
            public string digest_to_sign { get; set; }
            //si tratta di un codice univoco che la piattaforma rentri utilizzerà in fase di firma
            public string token { get; set; } //firma da aggiungere al messaggio                      
        }
        /// <summary>
        /// One notice about a form: indice points to the form, campo to the field, tipo gives the
        /// severity.
        /// </summary>
        public class Validazione {
            public Validazione() {
                indice = 0;
                campo = "";
                tipo = "";
                codice_messaggio = "";
                // Parameter types vary by message, so they stay untyped objects.
                parametri = new List<Object>();
            }
            //identifica la FIR oggetto della notifica
            public int indice { get; set; }
            //identifica il campo della FIR soggetto alla notifica
            public string campo { get; set; }
            //tipo identifica la severità della notifica
            public string tipo { get; set; }
            //codice_messaggio identifica la notifica prodotta
            public string codice_messaggio { get; set; }
            /**
                * @OA\Property(
                *     property="parametri",
                *     type="array",
                *     @OA\Items()
                * )
                */
            public List<Object> parametri { get; set; }
        }

        //se la response non contiene alcella oggetto il processo termina con successo, se contiene delle ‘validazioni’ si potrebbero aver incorso in situazioni differenti:
        //esito = FAILED con 0 validazioni …
    }
}
