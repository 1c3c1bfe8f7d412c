/*
 * Response model holding a signatures list, which is empty rather than null on a new instance.
 */
namespace RaltaRo.Classi.Rentri.ModelliAPI.XFIR
{
    public class CARentriFirmaHashResponse
    {
        public CARentriFirmaHashResponse()
        {
            signatures = new List<string>();
        }

        public List<string> signatures { get; set; }
    }
}
