/*
 * Holds a file name, a MIME type and a content string; the empty constructor leaves all three
 * null.
 */
namespace BrireRa.Classi.Rentri.ModelliAPI {
    public class VidimazioneRispostaServer {
        public string nome_file {
            get; set;
        }
        public string mime {
            get; set;
        }
        public string content {
            get; set;
        }
        public VidimazioneRispostaServer() {

        }
    }
}
