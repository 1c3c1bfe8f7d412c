// Part of the registry's stand-in (see Program.cs): the formulari and codifiche paths.
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Registry;

/// <summary>formulari: digital forms (xFIR), their signature, their transmissions; codifiche: the code tables.</summary>
static class Formulari
{
    // The operations that add data to a form, with the list of the form that keeps them.
    static readonly Dictionary<string, string> Aggiunte = new()
    {
        ["quantita"] = null, ["trasporto"] = "dati_trasporto", ["note-annullamento"] = null, ["trasbordo-parziale"] = "dati_trasbordi_parziali",
        ["trasbordo-totale"] = null, ["sosta-tecnica"] = "dati_soste_tecniche", ["destinatario"] = "dati_destinazioni_successive", ["annotazione"] = "dati_annotazioni"
    };

    // A number as it appears in paths: without separators.
    public static string Chiave(string numero) => Regex.Replace(numero ?? "", @"[\s\-/_]", "");

    public static void Mappa(WebApplication app, Archivio db)
    {
        // A new form on a block of the caller: it gets the block's next number.
        app.MapPost("/formulari/{v}", (HttpContext ctx, string codice_blocco) =>
        {
            JsonObject b;
            lock (db.Blocco) db.Blocchi.TryGetValue(codice_blocco ?? "", out b);
            if (b == null) return Risposte.Errore(404, "blocco non trovato");
            if (b.Testo("identificativo_soggetto") != ctx.Iss()) return Risposte.Errore(403, "blocco di un altro soggetto");
            var corpo = ctx.Corpo();
            var validazione = Valida(corpo);
            if (validazione.Count > 0) return Transazione(db, null, validazione);
            JsonObject vidimazione = VidimazioneFormulari.NuovoNumero(db, b);
            var modulo = corpo.DeepClone().AsObject();
            modulo["numero_fir"] = vidimazione.Testo("numero_fir");
            modulo["codice_blocco"] = codice_blocco;
            modulo["stato_formulario"] = "Inserito";
            modulo["versione"] = 1;
            modulo["data_emissione"] = corpo["dati_partenza"]?.Testo("data_emissione") ?? Risposte.Ora();
            modulo["identificativo_soggetto"] = ctx.Iss();
            modulo["vidimazione"] = vidimazione;
            foreach (var elenco in new[] { "dati_trasporto", "dati_annotazioni", "dati_trasbordi_parziali", "dati_soste_tecniche", "dati_destinazioni_successive", "firme", "visibilita" })
                modulo[elenco] ??= new JsonArray();
            lock (db.Blocco) db.Formulari[Chiave(modulo.Testo("numero_fir"))] = modulo;
            return Transazione(db, vidimazione);
        });

        app.MapGet("/formulari/{v}/{id}/result", (string id) =>
        {
            lock (db.Blocco)
                return db.Transazioni.TryGetValue(id, out var t) ? Risposte.Json(t.DeepClone()) : Risposte.Errore(404, "transazione non trovata");
        });

        app.MapGet("/formulari/{v}", (HttpContext ctx, string codice_blocco, string codice_eer, string numero_fir, string identificativo_soggetto, string num_iscr_sito, DateTime? data_emissione_da, DateTime? data_emissione_a) =>
        {
            lock (db.Blocco)
                return Risposte.Json(new JsonArray(db.Formulari.Values
                    .Where(f => Visibile(f, ctx.Iss())
                        && (codice_blocco == null || f.Testo("codice_blocco") == codice_blocco)
                        && (codice_eer == null || f["dati_partenza"]?["rifiuto"]?.Testo("codice_eer") == codice_eer)
                        && (numero_fir == null || Chiave(f.Testo("numero_fir")) == Chiave(numero_fir))
                        && (identificativo_soggetto == null || f.Testo("identificativo_soggetto") == identificativo_soggetto)
                        && (num_iscr_sito == null || f.Testo("num_iscr_sito") == num_iscr_sito)
                        && (data_emissione_da == null || DateTime.Parse(f.Testo("data_emissione")) >= data_emissione_da)
                        && (data_emissione_a == null || DateTime.Parse(f.Testo("data_emissione")) <= data_emissione_a.Value.AddDays(1)))
                    .Select(f => (JsonNode)Sintesi(f)).ToArray()));
        });

        app.MapGet("/formulari/{v}/{n}", (HttpContext ctx, string n) => Leggi(db, ctx, n, f => Risposte.Json(f.DeepClone())));

        app.MapGet("/formulari/{v}/{n}/stato", (HttpContext ctx, string n) =>
            Leggi(db, ctx, n, f => Risposte.Json(new JsonObject { ["versione"] = f["versione"].ToString(), ["stato_formulario"] = f.Testo("stato_formulario") })));

        app.MapGet("/formulari/{v}/{n}/pdf", (HttpContext ctx, string n) => Leggi(db, ctx, n, f => Risposte.Json(new JsonObject
        {
            ["nome_file"] = Chiave(f.Testo("numero_fir")) + ".pdf",
            ["mime"] = "application/pdf",
            ["content"] = Convert.ToBase64String(Pdf.Documento(new[] { "FORMULARIO DIGITALE " + f.Testo("numero_fir"), "" }
                .Concat(f.ToJsonString(new JsonSerializerOptions { WriteIndented = true }).Split('\n'))))
        })));

        app.MapGet("/formulari/{v}/{n}/xfir", (HttpContext ctx, string n) => Leggi(db, ctx, n, f => Risposte.Json(new JsonObject
        {
            ["nome_file"] = Chiave(f.Testo("numero_fir")) + ".xfir",
            ["mime"] = "application/json",
            ["content"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(f.ToJsonString()))
        })));

        // Changing the departure data is allowed until the form is signed.
        app.MapPut("/formulari/{v}/{n}", (HttpContext ctx, string n) => Modifica(db, ctx, n, f =>
        {
            if (f.Testo("stato_formulario") != "Inserito") return "formulario già firmato: non modificabile";
            var validazione = Valida(ctx.Corpo());
            if (validazione.Count > 0) return validazione[0].Testo("codice_messaggio");
            foreach (var campo in new[] { "num_iscr_sito", "dati_partenza", "dati_trasporto_partenza" })
                if (ctx.Corpo()[campo] != null) f[campo] = ctx.Corpo()[campo].DeepClone();
            f["versione"] = (int)f["versione"] + 1;
            return null;
        }));

        app.MapPost("/formulari/{v}/{n}/{operazione}", (HttpContext ctx, string n, string operazione) =>
        {
            if (!Aggiunte.TryGetValue(operazione, out string elenco)) return Risposte.Errore(404, "operazione non trovata");
            return Modifica(db, ctx, n, f =>
            {
                var corpo = ctx.Corpo()?.DeepClone();
                if (corpo == null) return "dati mancanti";
                corpo["data_registrazione"] = Risposte.Ora();
                if (elenco != null) f[elenco].AsArray().Add(corpo);
                else if (operazione == "quantita") f["dati_partenza"]["rifiuto"]["quantita"] = corpo["quantita"]?.DeepClone();
                else if (operazione == "note-annullamento") f["note_annullamento"] = corpo;
                else f["dati_trasbordo_totale"] = corpo;
                if (operazione == "trasporto" && f.Testo("stato_formulario") == "Firmato") f["stato_formulario"] = "InTrasporto";
                f["versione"] = (int)f["versione"] + 1;
                return null;
            });
        });

        app.MapPost("/formulari/{v}/{n}/annulla-fir", (HttpContext ctx, string n) => Modifica(db, ctx, n, f =>
        {
            f["stato_formulario"] = "Annullato";
            f["vidimazione"]["is_annullato"] = true;
            f["vidimazione"]["data_annullamento"] = Risposte.Ora();
            return null;
        }));

        app.MapPost("/formulari/{v}/{n}/acquisizione-visibilita/{sito}", (HttpContext ctx, string n, string sito) =>
            Leggi(db, ctx, n, f => { f["visibilita"].AsArray().Add(new JsonObject { ["num_iscr_sito"] = sito, ["identificativo_soggetto"] = ctx.Iss() }); return Results.Ok(); }, true));

        app.MapPost("/formulari/{v}/{n}/rilascio-visibilita/{sito}", (HttpContext ctx, string n, string sito) =>
            Leggi(db, ctx, n, f =>
            {
                var v = f["visibilita"].AsArray().FirstOrDefault(x => x.Testo("num_iscr_sito") == sito && x.Testo("identificativo_soggetto") == ctx.Iss());
                if (v == null) return Risposte.Errore(404, "visibilità non acquisita");
                f["visibilita"].AsArray().Remove(v);
                return Results.Ok();
            }));

        // The digest to sign: the form's data with the signer's certificate; the token binds them.
        app.MapPost("/formulari/{v}/{n}/hash", (HttpContext ctx, string n) => Leggi(db, ctx, n, f =>
        {
            if (f.Testo("stato_formulario") == "Annullato") return Risposte.Errore(400, "formulario annullato");
            X509Certificate2 cert;
            try { cert = X509CertificateLoader.LoadCertificate(Convert.FromBase64String(ctx.Corpo().Testo("certificato"))); }
            catch { return Risposte.Errore(400, "certificato non valido"); }
            string token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
            byte[] digest = SHA256.HashData(Encoding.UTF8.GetBytes(f.ToJsonString() + "|" + ctx.Corpo().Testo("tipo_firma") + "|" + cert.Thumbprint));
            lock (db.Blocco) db.Firme[token] = new JsonObject { ["numero"] = Chiave(f.Testo("numero_fir")), ["digest"] = Convert.ToBase64String(digest), ["certificato"] = Convert.ToBase64String(cert.RawData), ["tipo_firma"] = ctx.Corpo().Testo("tipo_firma") };
            return Transazione(db, new JsonObject { ["hash_algorithm"] = "SHA-256", ["digest_to_sign"] = Convert.ToBase64String(digest), ["token"] = token });
        }));

        // The signature of the digest, checked against the certificate sent with the hash.
        app.MapPost("/formulari/{v}/{n}/acquisizione-firma", (HttpContext ctx, string n) => Leggi(db, ctx, n, f =>
        {
            var corpo = ctx.Corpo();
            JsonObject firma;
            lock (db.Blocco) db.Firme.TryGetValue(corpo?.Testo("token") ?? "", out firma);
            if (firma == null || firma.Testo("numero") != Chiave(f.Testo("numero_fir"))) return Risposte.Errore(400, "token non valido per il formulario");
            var validazione = new JsonArray();
            if (corpo.Testo("certificato") != firma.Testo("certificato"))
                validazione.Add(Validazione("certificato", "certificato diverso da quello del calcolo hash"));
            else if (!Verifica(X509CertificateLoader.LoadCertificate(Convert.FromBase64String(firma.Testo("certificato"))), Convert.FromBase64String(firma.Testo("digest")), Convert.FromBase64String(corpo.Testo("firma") ?? "")))
                validazione.Add(Validazione("firma", "firma non valida per il certificato"));
            if (validazione.Count > 0) return Transazione(db, null, validazione);
            lock (db.Blocco)
            {
                db.Firme.Remove(corpo.Testo("token"));
                f["firme"].AsArray().Add(new JsonObject { ["tipo_firma"] = firma.Testo("tipo_firma"), ["data"] = Risposte.Ora(), ["certificato"] = firma.Testo("certificato") });
                if (f.Testo("stato_formulario") == "Inserito") f["stato_formulario"] = "Firmato";
            }
            return Transazione(db, f["vidimazione"].DeepClone().AsObject());
        }));

        Trasmissioni(app, db);

        app.MapGet("/codifiche/{v}/lookup/{nome}", (string nome) =>
            db.Seme["codifiche"]?[nome] is JsonNode codifica ? Risposte.Json(codifica.DeepClone()) : Risposte.Errore(404, "codifica non trovata"));
    }

    static void Trasmissioni(WebApplication app, Archivio db)
    {
        // A transmission is made for a site of the caller (operatore) or on behalf of others (soggetto-delegato).
        IResult Sito(HttpContext ctx, string tipo, string sito)
        {
            if (tipo is not ("operatore" or "soggetto-delegato")) return Risposte.Errore(404, "tipo di trasmissione non valido");
            var op = db.OperatoreDelSito(sito);
            if (op == null) return Risposte.Errore(404, "sito non trovato");
            return tipo == "operatore" && op.Testo("identificativo") != ctx.Iss() ? Risposte.Errore(403, "sito di un altro operatore") : null;
        }

        app.MapPost("/formulari/{v}/trasmissioni/{tipo}/{sito}", (HttpContext ctx, string tipo, string sito, string num_iscr_sito_produttore) =>
        {
            if (Sito(ctx, tipo, sito) is IResult errore) return errore;
            var corpo = ctx.Corpo();
            string numero = corpo?["dati_partenza"]?.Testo("numero_fir");
            if (string.IsNullOrEmpty(numero)) return Risposte.Errore(400, "dati_partenza.numero_fir obbligatorio");
            if (Valida(corpo).FirstOrDefault() is JsonNode v) return Risposte.Errore(400, v.Testo("codice_messaggio"));
            var t = new JsonObject
            {
                ["identificativo"] = Guid.NewGuid().ToString(), ["tipo"] = tipo, ["num_iscr_sito"] = sito, ["num_iscr_sito_produttore"] = num_iscr_sito_produttore,
                ["identificativo_soggetto"] = ctx.Iss(), ["numero_fir"] = numero, ["codice_eer"] = corpo["dati_partenza"]["rifiuto"].Testo("codice_eer"),
                ["data_trasmissione"] = Risposte.Ora(), ["stato"] = "Trasmessa", ["dati"] = corpo.DeepClone()
            };
            lock (db.Blocco) db.Trasmissioni[t.Testo("identificativo")] = t;
            return Risposte.Json(new JsonObject { ["identificativo"] = t.Testo("identificativo") }, 201);
        });

        app.MapGet("/formulari/{v}/trasmissioni/{tipo}/{sito}", (HttpContext ctx, string tipo, string sito, string codice_eer, string numero_fir, DateTime? data_trasmissione_da, DateTime? data_trasmissione_a) =>
        {
            if (Sito(ctx, tipo, sito) is IResult errore) return errore;
            lock (db.Blocco)
                return Risposte.Json(new JsonArray(db.Trasmissioni.Values
                    .Where(t => t.Testo("tipo") == tipo && t.Testo("num_iscr_sito") == sito && t.Testo("identificativo_soggetto") == ctx.Iss()
                        && (codice_eer == null || t.Testo("codice_eer") == codice_eer) && (numero_fir == null || Chiave(t.Testo("numero_fir")) == Chiave(numero_fir))
                        && (data_trasmissione_da == null || DateTime.Parse(t.Testo("data_trasmissione")) >= data_trasmissione_da)
                        && (data_trasmissione_a == null || DateTime.Parse(t.Testo("data_trasmissione")) <= data_trasmissione_a.Value.AddDays(1)))
                    .Select(t => (JsonNode)new JsonObject { ["identificativo"] = t.Testo("identificativo"), ["numero_fir"] = t.Testo("numero_fir"), ["codice_eer"] = t.Testo("codice_eer"), ["data_trasmissione"] = t.Testo("data_trasmissione"), ["stato"] = t.Testo("stato") })
                    .ToArray()));
        });

        app.MapGet("/formulari/{v}/trasmissioni/{tipo}/{sito}/{id}", (HttpContext ctx, string tipo, string sito, string id) =>
            Trasmissione(db, ctx, tipo, sito, id, Sito, t => Risposte.Json(t.DeepClone())));

        app.MapDelete("/formulari/{v}/trasmissioni/{tipo}/{sito}/{id}/annulla", (HttpContext ctx, string tipo, string sito, string id) =>
            Trasmissione(db, ctx, tipo, sito, id, Sito, t =>
            {
                if (t.Testo("stato") == "Annullata") return Risposte.Errore(400, "trasmissione già annullata");
                t["stato"] = "Annullata";
                return Risposte.Json(new JsonObject { ["identificativo"] = id, ["stato"] = "Annullata" });
            }));

        // Extraction of the data of an xFIR file into a transmission's shape.
        app.MapPost("/formulari/{v}/trasmissioni/{tipo}/{sito}/{n}/estrai", (HttpContext ctx, string tipo, string sito, string n) =>
        {
            if (Sito(ctx, tipo, sito) is IResult errore) return errore;
            try
            {
                var modulo = JsonNode.Parse(Convert.FromBase64String(ctx.Corpo().Testo("xfir")));
                if (Chiave(modulo.Testo("numero_fir")) != Chiave(n)) return Risposte.Errore(400, "xfir di un altro formulario");
                return Transazione(db, new JsonObject { ["numero_fir"] = modulo.Testo("numero_fir"), ["dati_partenza"] = modulo["dati_partenza"]?.DeepClone() });
            }
            catch (Exception ex) when (ex is FormatException or JsonException) { return Risposte.Errore(400, "xfir non valido"); }
        });
    }

    static IResult Trasmissione(Archivio db, HttpContext ctx, string tipo, string sito, string id, Func<HttpContext, string, string, IResult> controllaSito, Func<JsonObject, IResult> azione)
    {
        if (controllaSito(ctx, tipo, sito) is IResult errore) return errore;
        lock (db.Blocco)
            return db.Trasmissioni.TryGetValue(id, out var t) && t.Testo("num_iscr_sito") == sito && t.Testo("identificativo_soggetto") == ctx.Iss()
                ? azione(t) : Risposte.Errore(404, "trasmissione non trovata");
    }

    // The rules the stand-in checks on a form's departure data.
    static JsonArray Valida(JsonNode corpo)
    {
        var v = new JsonArray();
        var partenza = corpo?["dati_partenza"];
        if (partenza == null) { v.Add(Validazione("dati_partenza", "dati di partenza obbligatori")); return v; }
        if (!Regex.IsMatch(partenza["rifiuto"]?.Testo("codice_eer") ?? "", @"^\d{6}\*?$")) v.Add(Validazione("dati_partenza.rifiuto.codice_eer", "codice EER non valido"));
        if (string.IsNullOrEmpty(partenza["destinatario"]?.Testo("denominazione"))) v.Add(Validazione("dati_partenza.destinatario", "destinatario obbligatorio"));
        if (partenza["trasportatori"] is not JsonArray { Count: > 0 }) v.Add(Validazione("dati_partenza.trasportatori", "almeno un trasportatore"));
        return v;
    }

    static JsonObject Validazione(string campo, string messaggio) =>
        new() { ["indice"] = 0, ["campo"] = campo, ["tipo"] = "Errore", ["codice_messaggio"] = messaggio, ["parametri"] = new JsonArray() };

    static IResult Transazione(Archivio db, JsonObject esito, JsonArray validazione = null) =>
        Risposte.Json(new JsonObject { ["transazione_id"] = db.Transazione(esito, validazione) }, 202);

    // The caller sees its own forms and those whose visibility it acquired.
    static bool Visibile(JsonObject f, string iss) => f.Testo("identificativo_soggetto") == iss || f["visibilita"].AsArray().Any(x => x.Testo("identificativo_soggetto") == iss);

    static JsonObject Sintesi(JsonObject f) => new()
    {
        ["numero_fir"] = f.Testo("numero_fir"), ["stato_formulario"] = f.Testo("stato_formulario"), ["codice_blocco"] = f.Testo("codice_blocco"),
        ["num_iscr_sito"] = f.Testo("num_iscr_sito"), ["data_emissione"] = f.Testo("data_emissione"), ["codice_eer"] = f["dati_partenza"]?["rifiuto"]?.Testo("codice_eer")
    };

    static IResult Leggi(Archivio db, HttpContext ctx, string n, Func<JsonObject, IResult> azione, bool ancheAltri = false)
    {
        lock (db.Blocco)
        {
            if (!db.Formulari.TryGetValue(Chiave(n), out var f)) return Risposte.Errore(404, "formulario non trovato");
            if (!ancheAltri && !Visibile(f, ctx.Iss())) return Risposte.Errore(403, "formulario di un altro soggetto");
            return azione(f);
        }
    }

    // A change of the form as a transaction: refused on a cancelled form or when the change says why.
    static IResult Modifica(Archivio db, HttpContext ctx, string n, Func<JsonObject, string> modifica) => Leggi(db, ctx, n, f =>
    {
        if (f.Testo("stato_formulario") == "Annullato") return Risposte.Errore(400, "formulario annullato");
        string errore = modifica(f);
        return errore == null ? Transazione(db, f["vidimazione"].DeepClone().AsObject()) : Transazione(db, null, [Validazione("", errore)]);
    });

    static bool Verifica(X509Certificate2 cert, byte[] digest, byte[] firma) =>
        cert.GetECDsaPublicKey()?.VerifyHash(digest, firma) ?? cert.GetRSAPublicKey()?.VerifyHash(digest, firma, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1) ?? false;
}
