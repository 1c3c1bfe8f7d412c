/*
 * Response model for boarding information: subject id and name, operator and site registration
 * numbers, site name and token. The constructor sets every property, all strings, to "".
 */
namespace RaltaRo.Classi.Rentri.ModelliAPI.XFIR
{
    public class CARentriInformazioniBoardingResponse
    {
        public CARentriInformazioniBoardingResponse()
        {
            identificativo_soggetto = "";
            denominazione_soggetto = "";
            num_iscr_operatore = "";
            num_iscr_sito = "";
            nome_sito = "";
            token = "";
        }

        public string identificativo_soggetto { get; set; }
        public string denominazione_soggetto { get; set; }
        public string num_iscr_operatore { get; set; }
        public string num_iscr_sito { get; set; }
        public string nome_sito { get; set; }
        public string token { get; set; }
    }
}
