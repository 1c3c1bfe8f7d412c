/*
 * Holds a reply's transaction id in a public field that starts as an empty string.
 */
namespace BrireRa.Classi.Rentri.ModelliAPI {
    internal class TransazioneRispostaServerInvioMovimenti {
        public string transazione_id;

        public TransazioneRispostaServerInvioMovimenti() {
            transazione_id = "";
        }

    }
}
