/*
 * Groups fixed text codes as const strings inside empty readonly structs that serve only as named
 * containers. Callers compare or send the string values themselves, so their exact casing and
 * symbols must be kept.
 */
namespace BrireRa.Classi.Rentri.ModelliAPI;

//Docs: https://docs.rentri.gov.it/2025-09/index.html#section/Valori-degli-Enum-di-Interscambio
public readonly struct UM { public const string KG = "kg"; public const string L = "l"; }
public readonly struct StatoFisico { public const string SP = "SP"; public const string S = "S"; public const string FP = "FP"; public const string L = "L"; public const string VS = "VS"; }
/// <summary>
/// The constants T and TaT hold values with an asterisk ("T*" and "T*aT"), so the identifier cannot
/// stand in for the text value.
/// </summary>
public readonly struct CausaliOperazione { public const string DT = "DT"; public const string NP = "NP"; public const string T = "T*"; public const string RE = "RE"; public const string I = "I"; public const string aT = "aT"; public const string M = "M"; public const string TR = "TR"; public const string TaT = "T*aT"; }
/// <summary>
/// The one-letter names hold whole words, for example D is "DaConfermare".
/// </summary>
public readonly struct StatoRegistro { public const string A = "Attivo"; public const string E = "Eliminato"; public const string S = "Sospeso"; public const string C = "Chiuso"; public const string D = "DaConfermare"; }
public readonly struct EsitoConf { public const string T = "T"; public const string P = "P"; }
