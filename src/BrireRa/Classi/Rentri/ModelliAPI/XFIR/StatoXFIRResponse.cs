/*
 * Holds versione and stato_formulario as strings, both empty rather than null until set.
 */
namespace BrireRa.Classi.Rentri.ModelliAPI.XFIR
{
    public class StatoXFIRResponse
    {
        public StatoXFIRResponse()
        {
            versione = "";
            stato_formulario = "";
        }

        public string versione { get; set; }
        public string stato_formulario { get; set; }
    }
}
