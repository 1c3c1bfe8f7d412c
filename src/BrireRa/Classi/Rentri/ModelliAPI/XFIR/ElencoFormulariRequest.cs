namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR {
    /// <summary>
    /// Filters for listing forms; every field starts empty and fills in only the criteria to apply.
    /// </summary>
    public class ElencoFormulariRequest {
        public ElencoFormulariRequest() {
            codice_blocco = "";
            codice_eer = "";
            numero_fir = "";
            identificativo_soggetto = "";
            num_iscr_sito = "";
            // Dates travel as yyyy-MM-dd strings. The two bounds go together: setting one without
            // the other breaks the API's rule.
            data_emissione_da = "";
            data_emissione_a = "";
        }
        /**
            * @OA\Property(
            *     property="codice_blocco",
            *     type="string",
            *     example="3210"
            * )
            * indicare il codice del blocco relativo alla FIR richiesta
            */
        public string codice_blocco {
            get; set;
        }

        /**
            * @OA\Property(
            *     property="codice_eer",
            *     type="string",
            *     example="130306"
           * )
           */
        public string codice_eer {
            get; set;
        }

        /**
            * @OA\Property(
            *     property="numero_fir",
            *     type="string",
            *     example="1289"
            * )
            */
        public string numero_fir {
            get; set;
        }

        /**
            * @OA\Property(
            *     property="identificativo_soggetto",
            *     type="string",
            *     example="MR1235"
            * )
            */
        public string identificativo_soggetto {
            get; set;
        }

        /**
            * @OA\Property(
            *     property="num_iscr_sito",
            *     type="string",
            *     example="RIF-BO13167890"
            * )
            */
        public string num_iscr_sito {
            get; set;
        }

        /**
            * NOTA: obbligatorio nel caso si valorizzi la data_emissione_a
            * @OA\Property(
            *     property="data_emissione_da",
            *     type="string",
            *     format="date",
            *     example="2021-04-13"
            * )
            */
        public string data_emissione_da {
            get; set;
        }

        /**
            * NOTA: obbligatorio nel caso si valorizzi la data_emissione_da*
            * @OA\Property(
            *     property="data_emissione_a",
            *     type="string",
            *     format="date",
            *     example="2021-04-17"
            * )
            */
        public string data_emissione_a {
            get; set;
        }
    }
}
