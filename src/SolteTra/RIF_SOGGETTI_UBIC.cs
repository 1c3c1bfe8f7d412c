/*
 * Plain data record implementing IoggettoDB; its constructor resets every property to an empty
 * string, zero or DateTime.MinValue.
 */
namespace SolteTra;

public class RIF_SOGGETTI_UBIC : IoggettoDB
{
    public string DITTA { get; set; } = null!;
    public string RIFTIPOSOGG { get; set; } = null!;
    public int RIFSOGGETTO { get; set; }
    public int CPROWNUM { get; set; }
    public string INDI { get; set; } = null!;
    public string CITTA { get; set; } = null!;
    public string? CAP { get; set; }
    public string? PROV { get; set; }
    public int ISTAT_PROV { get; set; }
    public int ISTAT_COMU { get; set; }
    public string? Note { get; set; }
    public int RIFORIRIGA { get; set; }
    public string? cpccchk { get; set; }
    public string? MAIL_UBI { get; set; }
    public string? DESUBI { get; set; }
    public DateTime ul_dv { get; set; }
    public decimal ut_cv { get; set; }
    public string? RIFESTERO_U { get; set; }
    public string? RIFISOEST_U { get; set; }

    // Costruttori
    public RIF_SOGGETTI_UBIC()
    {
        // Without this call, the non-nullable strings marked null! would still start out as null
        // after construction.
        Clear();
    }

    /// <summary>
    /// Nullable properties such as CAP and Note also become empty strings, so a fresh instance
    /// holds no nulls.
    /// </summary>
    private void Clear()
    {
        DITTA = "";
        RIFTIPOSOGG = "";
        RIFSOGGETTO = 0;
        CPROWNUM = 0;
        INDI = "";
        CITTA = "";
        CAP = "";
        PROV = "";
        ISTAT_PROV = 0;
        ISTAT_COMU = 0;
        Note = "";
        RIFORIRIGA = 0;
        cpccchk = "";
        MAIL_UBI = "";
        DESUBI = "";
        // DateTime cannot be null, so MinValue is the empty default here.
        ul_dv = DateTime.MinValue;
        ut_cv = 0;
        RIFESTERO_U = "";
        RIFISOEST_U = "";
    }

}
