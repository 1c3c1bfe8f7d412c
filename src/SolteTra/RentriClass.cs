using System;
using System.Net.Http.Json;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text.Json;

namespace SolteTra;

/// <summary>
/// Data record for one generated transport form; the constructor fills every string with an empty
/// string and every number with zero, so no property starts null.
/// </summary>
[ComVisible(false)]
public class RENTRIFIR_GENERATI : IoggettoDB
{
    /// <summary>
    /// Inizializza una nuova istanza della classe <see cref="RENTRIFIR_GENERATI"/>.
    /// Imposta i valori di default per tutte le proprietà della classe.
    /// </summary>
    public RENTRIFIR_GENERATI()
    {
        DITTA = "";
        Seriale = "";
        IDSoggetto = 0;
        IDFIR = "";
        Progressivo = 0;
        // DateTime.MinValue means no request date has been set yet, and callers must treat it as
        // unset rather than as a real date.
        DataRichiesta = DateTime.MinValue;
        UtenteRichiesta = "";
        NomeCognomeRichiesta = "";
        DenominazioneSoggetto = "";
        CodiceFiscaleSoggetto = "";
        cciaaNome = "";
        IDMezzo = 0;
        IDDip = 0;
        NumeroChiamata = 0;
        AnnoChiamata = 0;
        NumeroIntervento = 0;
        AnnoIntervento = 0;
        NumeroMovimento = 0;
        SerieMovimento = 0;
        AnnoMovimento = 0;
        Riga = 0;
        // The flag fields below start empty rather than with any set value, so an empty string is
        // their initial state.
        Annullato = "";
        Assegnato = "";
        Stampato = "";
        cpccchk = "";
        ScanPDF = "";
    }

    /// <summary>
    /// Ottiene o imposta il codice della <see cref="RENTRIFIR_GENERATI.DITTA"/>
    /// </summary>
    public string DITTA { get; set; }

    public string Seriale { get; set; }

    public int IDSoggetto { get; set; }

    public string IDFIR { get; set; }

    public int Progressivo { get; set; }
    public DateTime DataRichiesta { get; set; }
    public string UtenteRichiesta { get; set; }
    public string NomeCognomeRichiesta { get; set; }
    public string DenominazioneSoggetto { get; set; }
    public string CodiceFiscaleSoggetto { get; set; }
    public string cciaaNome { get; set; }

    public int IDMezzo { get; set; }
    public int IDDip { get; set; }
    public int NumeroChiamata { get; set; }
    public int AnnoChiamata { get; set; }
    public int NumeroIntervento { get; set; }
    public int AnnoIntervento { get; set; }
    public int NumeroMovimento { get; set; }
    public int SerieMovimento { get; set; }
    public int AnnoMovimento { get; set; }
    public int Riga { get; set; }

    public string Annullato { get; set; }
    public string Assegnato { get; set; }
    public string Stampato { get; set; }
    public string cpccchk { get; set; }
    public string ScanPDF { get; set; }
}

/// <summary>
/// Blocchi disponibili
/// </summary>
[ComVisible(false)]
public class RENTRI_BLOCCHI : IoggettoDB
{

    /// <summary>
    /// Inizializza una nuova istanza della classe <see cref="RENTRI_BLOCCHI"/>.
    /// Imposta i valori di default per tutte le proprietà della classe.
    /// </summary>
    public RENTRI_BLOCCHI()
    {
        DITTA = "";
        Blocco = "";
        Descrizione = "";
        Attivo = "";
        IscrizioneSito = "";
        // Starts at zero until a count is loaded or assigned.
        FIRVidimati = 0;
        // Unlike the other records, the last-update time defaults to the moment the object is
        // built, not to an empty value.
        UltimoAgg = DateTime.Now;
    }
    /// <summary>
    /// Ottiene o imposta il codice della <see cref="RENTRI_BLOCCHI.DITTA"/>
    /// </summary>
    public string DITTA { get; set; }

    public string Blocco { get; set; }
    public string Descrizione { get; set; }
    public string IscrizioneSito { get; set; }
    public int FIRVidimati { get; set; }
    public string Attivo { get; set; }
    public DateTime UltimoAgg { get; set; }

}

/// <summary>
/// Company record with address data and document-archive connection settings; every field starts as
/// an empty string.
/// </summary>
[ComVisible(false)]
public class unitDitta
{
    /// <summary>
    /// Inizializza una nuova istanza della classe <see cref="unitDitta"/>.
    /// Imposta i valori di default per tutte le proprietà della classe.
    /// </summary>
    public unitDitta()
    {
        CODDIT = "";
        RAGDIT = "";
        INDIRIZZO = "";
        CAP = "";
        CITTA = "";
        PROVI = "";
        PIVA = "";
        // The archive settings start empty, and code that uses them must handle an empty endpoint
        // or credential.
        CONS_EDOK_API = "";
        CONS_EDOK_AUTH = "";
        CONS_EDOK_USER = "";
        CONS_EDOK_PWD = "";
        CONS_EDOK_CUSTOMER_ID = "";
        CONS_EDOK_COMPANY_ID = "";
    }

    public string CODDIT { get; set; }

    public string RAGDIT { get; set; }

    public string INDIRIZZO { get; set; }

    public string CAP { get; set; }

    public string CITTA { get; set; }

    public string PROVI { get; set; }

    public string PIVA { get; set; }
    public string CONS_EDOK_API { get; set; }
    public string CONS_EDOK_AUTH { get; set; }
    public string CONS_EDOK_USER { get; set; }
    /// <summary>
    /// Holds a password as plain text in memory, so copies of this object carry it too.
    /// </summary>
    public string CONS_EDOK_PWD { get; set; }
    public string CONS_EDOK_CUSTOMER_ID { get; set; }
    public string CONS_EDOK_COMPANY_ID { get; set; }
}
/// <summary>
/// Registry configuration for one company, keyed by CODDIT; every setting starts as an empty
/// string, never null.
/// </summary>
[ComVisible(false)]
public class unitDittaRifi
{
    /// <summary>
    /// Inizializza una nuova istanza della classe <see cref="unitDittaRifi"/>.
    /// Imposta i valori di default per tutte le proprietà della classe.
    /// </summary>
    public unitDittaRifi()
    {
        CODDIT = "";
        RENTRI_DEMO = "";
        RENTRI_NUM_ISCR = "";
        RENTRI_PATH_PDF = "";
        // Password kept as plain text, held next to the file path that sits under it.
        RENTRI_PASSWORD = "";
        RENTRI_PATH_P12 = "";
        RENTRI_API_VER = "";
        RIF_ALBO = "";
        // Held as a string, not a DateTime, so any date format checks happen outside this class.
        RIF_ALBO_DATA = "";
        RIF_TRASPABI = "";
        RENTRI_INVIO = "";
        RENTRI_ORDMOV = "";
    }
    /// <summary>
    /// Ottiene o imposta il codice della <see cref="unitDittaRifi.CODDIT"/>
    /// </summary>
    public string CODDIT { get; set; }
    public string RENTRI_NUM_ISCR { get; set; }
    public string RENTRI_PATH_PDF { get; set; }
    public string RENTRI_PASSWORD { get; set; }
    public string RENTRI_PATH_P12 { get; set; }
    public string RIF_ALBO { get; set; }
    public string RIF_ALBO_DATA { get; set; }
    public string RIF_TRASPABI { get; set; }
    public string RENTRI_DEMO { get; set; }
    public string RENTRI_API_VER { get; set; }
    public string RENTRI_INVIO {  get; set; }
    public string RENTRI_ORDMOV { get; set; }
}
