/*
 * Groups six string constants, each a fixed activity label; being const, their values are compiled
 * into calling code, so changing one needs callers rebuilt.
 */
namespace BrireRa.Classi.Rentri.ModelliAPI
{
    public readonly struct AttivitàRegistro
    {
        public const string CR = "CentroRaccolta";
        public const string PR = "Produzione";
        public const string RE = "Recupero";
        public const string SM = "Smaltimento";
        public const string TR = "Trasporto";
        public const string IN = "IntermediazioneSenzaDetenzione";
    }
}
