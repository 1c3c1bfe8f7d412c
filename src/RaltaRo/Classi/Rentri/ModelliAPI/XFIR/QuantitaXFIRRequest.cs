/*
 * Request model pairing a Quantita with an optional verification flag. Neither property is
 * initialised, and verificato_in_partenza uses null for no value.
 */
using BrireRa.Classi.Rentri.ModelliAPI.XFIR;

namespace RaltaRo.Classi.Rentri.ModelliAPI.XFIR
{
    public class QuantitaXFIRRequest
    {
        public Quantita quantita { get; set; }
        public bool? verificato_in_partenza { get; set; }    
    }
}
