/*
 * Plain data classes for registry API requests and replies: blocks of forms, server outcomes with
 * validation errors, paper and validated forms, and file payloads. None has methods beyond
 * constructors. Most constructors only set defaults, so a new instance has empty strings, zero
 * counts, false flags and DateTime.MinValue dates instead of nulls. Property names keep their
 * underscore style because a name-based serializer reads and writes them under exactly those
 * names, so renaming one changes the wire format.
 */
using System;
using System.Collections.Generic;

namespace BrireRa.Classi.Rentri.ModelliAPI;

public class Blocco
{
    public Blocco()
    {
        disattivo = false;
        identificativo_soggetto = "";
        denominazione_soggetto = "";
        codice_blocco = "";
        descrizione = "";
        codice_fiscale_utente = "";
        data_creazione = DateTime.MinValue;
        numero_fir_vidimati = 0;
        data_ultimo_utilizzo = DateTime.MinValue;
        num_iscr_sito = "";
        indirizzo = "";
        civico = "";
        comune_id = "";
    }

    public bool disattivo { get; set; }

    public string identificativo_soggetto { get; set; }

    public string denominazione_soggetto { get; set; }

    public string codice_blocco { get; set; }

    public string descrizione { get; set; }

    public string codice_fiscale_utente { get; set; }

    public DateTime data_creazione { get; set; }

    public int numero_fir_vidimati { get; set; }

    public DateTime data_ultimo_utilizzo { get; set; }

    public string num_iscr_sito { get; set; }

    public string indirizzo { get; set; }

    public string civico { get; set; }

    public string comune_id { get; set; }
}

/// <summary>
/// This class has no constructor, unlike EsitoTransazioneResponse. esito, validazione and
/// tempo_elaborazione start null and only transazione_id starts empty, so readers must null-check
/// the list before iterating it.
/// </summary>
public class EsitoRispostaServer
{
    // 202 (Accepted)
    // Sempre eccetto quando si vidimano dei FIR di registro HTTP

    public bool errore { get; set; }


    // EsitoServer -----------------
    // Solo GET 200 OK di identificativo e riferimenti
    public EsitoServer esito { get; set; }

    public string transazione_id { get; set; } = "";

    // --------------------------------

    // Solo per Errori 422
    public List<Validazione> validazione { get; set; }

    public string tempo_elaborazione { get; set; }
}

public class EsitoServer
{
    public string identificativo_registro { get; set; }

    public List<RiferimentoOperazione> numero_registrazioni { get; set; }
}

/// <summary>
/// indice is nullable here, so an absent index stays null. The nested
/// EsitoTransazioneResponse.Validazione uses a plain int instead, which reads 0 when absent.
/// </summary>
public class Validazione
{
    // Indice del FIR vidimato/movimento che ha dato problemi
    public int? indice { get; set; }

    public string campo { get; set; }

    public string tipo { get; set; } = "";

    public string codice_messaggio { get; set; }

    /// <summary>
    /// Entries are typed object, so their runtime type depends on how the payload was read, and
    /// callers must check it before casting.
    /// </summary>
    public List<object> parametri { get; set; }
}

public class EsitoTransazioneResponse
{
    /// <summary>
    /// Every member is filled here, including a fresh Esito and an empty validation list, so code
    /// reading an instance built this way meets no null at the first level.
    /// </summary>
    public EsitoTransazioneResponse()
    {
        esito = new Esito();
        transazione_id = "";
        validazione = new List<Validazione>();
        errore = false;
        tempo_elaborazione = "";
    }

    public Esito esito { get; set; }

    public string transazione_id { get; set; }

    /// <summary>
    /// Inside this class the name Validazione resolves to the nested class below, not the top-level
    /// one, so this list holds entries with a non-nullable indice.
    /// </summary>
    public List<Validazione> validazione { get; set; }

    public bool errore { get; set; }

    public string tempo_elaborazione { get; set; }

    public class Esito
    {
        public Esito()
        {
            progressivo = 0;
            numero_fir = "";
            qr_code_bytes = "";
            check_sum = "";
            data_richiesta = DateTime.MinValue;
            denominazione_soggetto = "";
            codice_fiscale_soggetto = "";
            num_iscr_sito = "";
            codice_blocco = "";
            cciaa_nome = "";
            is_annullato = false;
            data_annullamento = DateTime.MinValue;
        }

        public int progressivo { get; set; }

        public string numero_fir { get; set; }

        public string qr_code_bytes { get; set; }

        public string check_sum { get; set; } // Hash FIR

        public DateTime data_richiesta { get; set; }

        public string denominazione_soggetto { get; set; }

        public string codice_fiscale_soggetto { get; set; }

        public string num_iscr_sito { get; set; }

        public string codice_blocco { get; set; }

        public string cciaa_nome { get; set; }

        public bool is_annullato { get; set; }

        public DateTime data_annullamento { get; set; }
    }

    public class Validazione
    {
        public Validazione()
        {
            indice = 0;
            campo = "";
            tipo = "";
            codice_messaggio = "";
            parametri = new List<object>();
        }

        public int indice { get; set; }

        public string campo { get; set; }

        public string tipo { get; set; }

        public string codice_messaggio { get; set; }

        public List<object> parametri { get; set; }
    }
}

public class FirCartaceo
{
    // ---------------- Obbligatorio ----------------

    public FirCartaceo()
    {
        // Both mandatory and optional members get defaults. produttore is created here, so its own
        // constructor sets nazione_id to IT, and the two collection expressions give empty lists
        // rather than null.
        file_content = Array.Empty<byte>();
        nome_file = "";
        mime = "";
        numero_fir = "";
        data_emissione = DateTime.MinValue;
        produttore = new FirCartaceoProduttore();
        trasportatori = [];
        intermediari = [];
        note = "";
    }

    /// <summary>
    /// Held as raw bytes here, while ModelloFIR.content carries a string, so moving a file between
    /// the two needs a Base64 conversion.
    /// </summary>
    public byte[] file_content { get; set; } // Base 64 Encoded

    public string nome_file { get; set; } // Deve avere l'estensione per capire il mime

    public string mime { get; set; }

    public string numero_fir { get; set; }

    public DateTime data_emissione { get; set; }

    public FirCartaceoProduttore produttore { get; set; }

    // ---------------- MAX 4 Trasportatori ----------------

    public List<FirCartaceoTrasportatori> trasportatori { get; set; }

    // ---------------- Facoltativo ----------------

    public List<FirCartaceoIntermediari> intermediari { get; set; }

    public string note { get; set; }
}

public class FirCartaceoProduttore
{
    /// <summary>
    /// Only nazione_id, codice_fiscale and denominazione are set, so identificativo and
    /// num_iscr_sito stay null. The transporter and intermediary types start every string empty.
    /// </summary>
    public FirCartaceoProduttore()
    {
        nazione_id = "IT";
        codice_fiscale = "";
        denominazione = "";
    }

    // ---------------- Obbligatorio ----------------

    public string nazione_id { get; set; } // IT

    public string identificativo { get; set; }

    public string codice_fiscale { get; set; }

    public string denominazione { get; set; }

    public string num_iscr_sito { get; set; }
}

public class FirCartaceoTrasportatori
{
    public FirCartaceoTrasportatori()
    {
        nazione_id = "IT";
        identificativo = "";
        codice_fiscale = "";
        denominazione = "";
        num_iscr_sito = "";
    }

    // ---------------- Dati Tipo RentriTemporaneoTrasportatoreType in Obbligatorio/facoltativo ----------------

    // IT
    public string nazione_id { get; set; }

    // EU VAT univoco
    public string identificativo { get; set; }

    public string codice_fiscale { get; set; }

    public string denominazione { get; set; }

    // Num Iscrizione Albo
    public string num_iscr_sito { get; set; }
}

/// <summary>
/// Same five fields and defaults as FirCartaceoTrasportatori. The two types are separate, so a
/// change to one is not carried into the other.
/// </summary>
public class FirCartaceoIntermediari
{
    public FirCartaceoIntermediari()
    {
        nazione_id = "IT";
        identificativo = "";
        codice_fiscale = "";
        denominazione = "";
        num_iscr_sito = "";
    }

    // ---------------- Obbligatorio ----------------

    // Di nuovo, riprendo gli stessi dati del trasportatore...
    // IT
    public string nazione_id { get; set; }

    // EU VAT univoco
    public string identificativo { get; set; }

    public string codice_fiscale { get; set; }

    public string denominazione { get; set; }

    // Num Iscrizione Albo
    public string num_iscr_sito { get; set; }
}

public class FirVidimato
{
    /// <summary>
    /// Holds the same fields and defaults as EsitoTransazioneResponse.Esito, plus the requesting
    /// and cancelling user, origine and xml. Neither type derives from the other, so copying
    /// between them is done field by field.
    /// </summary>
    public FirVidimato()
    {
        utente_richiesta = "";
        denominazione_utente_richiesta = "";
        utente_annullamento = "";
        origine = "";
        xml = "";
        progressivo = 0;
        numero_fir = "";
        qr_code_bytes = "";
        check_sum = "";
        data_richiesta = DateTime.MinValue;
        denominazione_soggetto = "";
        codice_fiscale_soggetto = "";
        num_iscr_sito = "";
        codice_blocco = "";
        cciaa_nome = "";
        is_annullato = false;
        data_annullamento = DateTime.MinValue;
    }

    public string utente_richiesta { get; set; }

    public string denominazione_utente_richiesta { get; set; }

    public string utente_annullamento { get; set; }

    public string origine { get; set; }

    public string xml { get; set; }

    public int progressivo { get; set; }

    public string numero_fir { get; set; }

    public string qr_code_bytes { get; set; } // PDF

    public string check_sum { get; set; } // Hash FIR

    public DateTime data_richiesta { get; set; }

    public string denominazione_soggetto { get; set; }

    public string codice_fiscale_soggetto { get; set; }

    public string num_iscr_sito { get; set; }

    public string codice_blocco { get; set; }

    public string cciaa_nome { get; set; }

    public bool is_annullato { get; set; }

    public DateTime data_annullamento { get; set; }
}

/// <summary>
/// identificativo is a public field, not a property. Serializers that handle only properties by
/// default, such as System.Text.Json, skip it unless fields are enabled.
/// </summary>
internal class IdentificativoRispostaServerAperturaRegistro
{
    public string identificativo;

    public IdentificativoRispostaServerAperturaRegistro()
    {
        identificativo = "";
    }
}

/// <summary>
/// Carries a file as name, MIME type and Base64 text. All three start empty, so an unset instance
/// has no content rather than null.
/// </summary>
public class ModelloFIR
{
    public ModelloFIR()
    {
        nome_file = "";
        mime = "";
        content = "";
    }

    public string nome_file { get; set; }

    public string mime { get; set; }

    public string content { get; set; } // Base 64 Encoded
}
