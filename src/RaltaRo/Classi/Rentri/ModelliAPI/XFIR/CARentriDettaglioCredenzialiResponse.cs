/*
 * Response model for credential details: state, site list, device identifier and ban flag, user
 * identifiers, and several date fields. The constructor sets the strings to "", siti to an empty
 * list and device_is_banned to false, so a new instance has no null members.
 */
namespace RaltaRo.Classi.Rentri.ModelliAPI.XFIR
{
    public class CARentriDettaglioCredenzialiResponse
    {
        public CARentriDettaglioCredenzialiResponse()
        {
            // The three date-like fields are plain strings, so filling them does no parsing or
            // format check; a field that is never filled stays "".
            ultimo_accesso = "";
            data_eliminazione = "";
            data_scadenza_richiesta_pin_reset = "";
            stato = "";
            siti = new List<string>();
            device_identifier = "";
            device_is_banned = false;
            identifier = "";
            identificativo = "";
            utente_nome_cognome = "";
            identificativo_altro = "";
            utente_identificativo_altro = "";
            user_name = "";
        }
        public string ultimo_accesso { get; set; }
        public string data_eliminazione { get; set; }
        public string data_scadenza_richiesta_pin_reset { get; set; }
        public string stato { get; set; }
        public List<string> siti { get; set; }
        public string device_identifier { get; set; }
        public bool device_is_banned { get; set; }
        public string identifier { get; set; }
        public string identificativo { get; set; }
        public string utente_nome_cognome { get; set; }
        public string identificativo_altro { get; set; }
        public string utente_identificativo_altro { get; set; }
        public string user_name { get; set; }
    }
}
