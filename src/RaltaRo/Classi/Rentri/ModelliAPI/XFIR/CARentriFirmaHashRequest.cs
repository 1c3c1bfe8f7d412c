/*
 * Request model for signing hashes: credentials id, sad, a list of hashes, the hash and signature
 * algorithms with their parameters, and client data. The constructor sets every string to "" and
 * hashes to an empty list.
 */
namespace RaltaRo.Classi.Rentri.ModelliAPI.XFIR
{
    public class CARentriFirmaHashRequest
    {
        public CARentriFirmaHashRequest()
        {
            credentials_id = "";
            sad = "";
            hashes = new List<string>();
            hash_algo = "";
            sign_algo = "";
            sign_algo_params = "";
            client_data = "";
        }

        public string credentials_id { get; set; }
        public string sad { get; set; }
        public List<string> hashes { get; set; }
        public string hash_algo { get; set; }
        public string sign_algo { get; set; }
        public string sign_algo_params { get; set; }
        public string client_data { get; set; }
    }
}
