/*
 * Holds one-letter string codes in TipoSoggetto and an internal interface requiring a settable
 * DITTA string.
 */
namespace SolteTra;

public readonly struct TipoSoggetto { public const string Commerciante = "C"; public const string Trasportatore = "T"; public const string Intermediario = "I"; public const string Produttore = "P"; }

internal interface IoggettoDB { string DITTA { get; set; } }
