/*
 * Request model for an authorize call: a credential id, a signature count, a list of hashes with
 * their algorithm, a description, client data and a list of id/value authorization entries. The
 * constructor sets every string to "", the count to 0 and both lists to empty lists, so a new
 * instance holds no nulls.
 */
namespace RaltaRo.Classi.Rentri.ModelliAPI.XFIR
{
    public class CARentriAuthorizeRequest
    {
        public CARentriAuthorizeRequest()
        {
            credentials_id = "";
            num_signatures = 0;
            hashes = new List<string>();
            hash_algo = "";
            description = "";
            auth_data = new List<Auth_Data>();
            client_data = "";
        }

        public string credentials_id { get; set; }
        public int num_signatures { get; set; }
        public List<string> hashes { get; set; }
        public string hash_algo { get; set; }
        public string description { get; set; }
        public List<Auth_Data> auth_data { get; set; }
        public string client_data { get; set; }

        public class Auth_Data
        {
            public Auth_Data()
            {
                id = "";
                value = "";
            }
            public string id { get; set; }
            public string value { get; set; }
        }
    }
}
