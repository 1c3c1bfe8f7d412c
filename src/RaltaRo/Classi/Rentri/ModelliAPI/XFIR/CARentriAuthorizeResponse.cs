/*
 * Response model for the authorize call with sad, expires_in and handle; the constructor presets
 * them to "" and 0, so unset fields are never null.
 */
namespace RaltaRo.Classi.Rentri.ModelliAPI.XFIR
{
    public class CARentriAuthorizeResponse
    {
        public CARentriAuthorizeResponse()
        {
            sad = "";
            expires_in = 0;
            handle = "";
        }

        public string sad { get; set; }
        public int expires_in { get; set; }
        public string handle { get; set; }
    }
}
