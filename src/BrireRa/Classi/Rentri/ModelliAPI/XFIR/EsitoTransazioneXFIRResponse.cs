using System;
using System.Collections.Generic;

namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR {
    /// <summary>
    /// Result of a transaction on a form: number, QR code, checksum and cancellation state.
    /// </summary>
    public class EsitoTransazioneXFIRResponse {

        public EsitoTransazioneXFIRResponse() {
            esito = new Esito();
            transazione_id = "";
            validazione = new List<Validazione>();
            // Same outcome rules as the hash response: an empty validazione list with esito FAILED
            // is still a failure.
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
        public bool errore { get; set; }
        public string tempo_elaborazione { get; set; }

        //se la response non contiene alcella oggetto il processo termina con successo, se contiene delle ‘validazioni’ si potrebbero aver incorso in situazioni differenti:
        //esito = FAILED con 0 validazioni …
        public class Esito {
            public Esito() {
                progressivo = 0;
                numero_fir = "";
                qr_code_bytes = "";
                check_sum = "";
                // DateTime.MinValue means the date was not received; these fields are not
                // nullable.
                data_richiesta = DateTime.MinValue;
                denominazione_soggetto = "";
                codice_fiscale_soggetto = "";
                num_iscr_sito = "";
                codice_blocco = "";
                cciaa_nome = "";
                // When false, data_annullamento keeps DateTime.MinValue.
                is_annullato = false;
                data_annullamento = DateTime.MinValue;
            }

            /**
                * @OA\Property(
                *     property="progressivo",
                *     type="integer"
                * )
                */
            public int progressivo { get; set; }

            //numero_fir generati
            /**
                * @OA\Property(
                *     property="numero_fir",
                *     type="string"
                * )
                */
            public string numero_fir { get; set; }

            //qr_code_bytes identifica una immagine png in formato bytes in base64 contenente il qr_code del fir
            /**
                * @OA\Property(
                *     property="qr_code_bytes",
                *     type="string"
                * )
                */
            public string qr_code_bytes { get; set; }
            //check_sum conterrà l’hash di integrità del fir
            public string check_sum { get; set; }
            public DateTime data_richiesta { get; set; }
            public string denominazione_soggetto { get; set; }
            public string codice_fiscale_soggetto { get; set; }
            public string num_iscr_sito { get; set; }
            public string codice_blocco { get; set; }
            public string cciaa_nome { get; set; }
            public bool is_annullato { get; set; }
            public DateTime data_annullamento { get; set; }
        }
        /// <summary>
        /// Same shape as the validation class in the hash response, but a separate type, so a
        /// change to one does not carry over to the other.
        /// </summary>
        public class Validazione {
            public Validazione() {
                indice = 0;
                campo = "";
                tipo = "";
                codice_messaggio = "";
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
    }
}
