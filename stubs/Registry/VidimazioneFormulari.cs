// Part of the registry's stand-in (see Program.cs): the vidimazione-formulari paths.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Registry;

/// <summary>vidimazione-formulari: the subject's blocks, new FIR numbers, the vidimated FIRs, the FIR model PDF,
/// cancelling a FIR; and the upload of a FIR's paper copy.</summary>
static class VidimazioneFormulari
{
    public static void Mappa(WebApplication app, Archivio db)
    {
        app.MapGet("/vidimazione-formulari/{v}", (HttpContext ctx, string identificativo, bool? anche_disdetti, string codice_blocco, string num_iscr_sito) =>
        {
            if (identificativo != ctx.Iss()) return Risposte.Errore(403, "blocchi di un altro soggetto");
            lock (db.Blocco)
                return Risposte.Json(new JsonArray(db.Blocchi.Values
                    .Where(b => b.Testo("identificativo_soggetto") == identificativo && (anche_disdetti == true || !(bool)b["disattivo"])
                                && (codice_blocco == null || b.Testo("codice_blocco") == codice_blocco) && (num_iscr_sito == null || b.Testo("num_iscr_sito") == num_iscr_sito))
                    .Select(b => (JsonNode)b.DeepClone()).ToArray()));
        });

        // A new FIR number of the block.
        app.MapPost("/vidimazione-formulari/{v}/{blocco}", (HttpContext ctx, string blocco) =>
        {
            var (b, errore) = Blocco(db, ctx, blocco);
            if (errore != null) return errore;
            if ((bool)b["disattivo"]) return Risposte.Errore(400, "blocco disattivato");
            return Risposte.Json(new JsonObject { ["transazione_id"] = db.Transazione(NuovoNumero(db, b)) }, 202);
        });

        app.MapGet("/vidimazione-formulari/{v}/{id}/result", (string id) =>
        {
            lock (db.Blocco)
                return db.Transazioni.TryGetValue(id, out var t) ? Risposte.Json(t.DeepClone()) : Risposte.Errore(404, "transazione non trovata");
        });

        app.MapGet("/vidimazione-formulari/{v}/{blocco}", (HttpContext ctx, string blocco, int? progressivo_iniziale, int? progressivo_finale) =>
        {
            var (_, errore) = Blocco(db, ctx, blocco);
            if (errore != null) return errore;
            lock (db.Blocco)
                return Risposte.Json(new JsonArray(db.FirVidimati.Values
                    .Where(f => f.Testo("codice_blocco") == blocco && (int)f["progressivo"] >= (progressivo_iniziale ?? 0) && (int)f["progressivo"] <= (progressivo_finale ?? int.MaxValue))
                    .Select(f => (JsonNode)f.DeepClone()).ToArray()));
        });

        // The model of a vidimated FIR, as a PDF.
        app.MapGet("/vidimazione-formulari/{v}/{blocco}/{progressivo}/pdf", (HttpContext ctx, string blocco, int progressivo) =>
        {
            var (fir, errore) = Fir(db, ctx, blocco, progressivo);
            if (errore != null) return errore;
            byte[] pdf = Pdf.Documento([
                "FORMULARIO DI IDENTIFICAZIONE DEL RIFIUTO",
                "Numero: " + fir.Testo("numero_fir"),
                "Soggetto: " + fir.Testo("denominazione_soggetto") + " - " + fir.Testo("codice_fiscale_soggetto"),
                "Data vidimazione: " + fir.Testo("data_richiesta"),
                "Controllo: " + fir.Testo("check_sum")]);
            return Risposte.Json(new JsonObject { ["nome_file"] = fir.Testo("numero_fir").Replace(" ", "_") + ".pdf", ["mime"] = "application/pdf", ["content"] = Convert.ToBase64String(pdf) });
        });

        app.MapPut("/vidimazione-formulari/{v}/{blocco}/{progressivo}/annulla", (HttpContext ctx, string blocco, int progressivo) =>
        {
            var (fir, errore) = Fir(db, ctx, blocco, progressivo);
            if (errore != null) return errore;
            if ((bool)fir["is_annullato"]) return Risposte.Errore(400, "formulario già annullato");
            fir["is_annullato"] = true;
            fir["data_annullamento"] = Risposte.Ora();
            fir["utente_annullamento"] = ctx.Iss();
            return Results.Ok();
        });

        // The scanned paper copy of a vidimated FIR.
        app.MapPost("/formulari/{v}/copia-cartacea/caricamento/{sito}", (HttpContext ctx, string sito) =>
        {
            var corpo = ctx.Corpo();
            JsonObject fir;
            lock (db.Blocco) db.FirVidimati.TryGetValue(corpo?.Testo("numero_fir") ?? "", out fir);
            if (fir == null) return Risposte.Errore(400, "numero_fir non vidimato");
            byte[] file;
            try { file = Convert.FromBase64String(corpo.Testo("file_content") ?? ""); } catch { file = []; }
            if (file.Length == 0) return Risposte.Errore(400, "file_content non valido");
            var copia = corpo.DeepClone().AsObject();
            copia["num_iscr_sito_caricamento"] = sito;
            lock (db.Blocco) db.CopieCartacee[fir.Testo("numero_fir")] = copia;
            return Risposte.Json(new JsonObject { ["transazione_id"] = db.Transazione(new JsonObject { ["numero_fir"] = fir.Testo("numero_fir") }) }, 202);
        });
    }

    // The block's next FIR number, vidimated.
    public static JsonObject NuovoNumero(Archivio db, JsonObject b)
    {
        string blocco = b.Testo("codice_blocco");
        lock (db.Blocco)
        {
            int progressivo = (int)b["numero_fir_vidimati"] + 1;
            b["numero_fir_vidimati"] = progressivo;
            b["data_ultimo_utilizzo"] = Risposte.Ora();
            string numero = blocco + " " + progressivo.ToString("000000") + " " + Controllo(blocco, progressivo);
            var fir = new JsonObject
            {
                ["progressivo"] = progressivo,
                ["numero_fir"] = numero,
                ["qr_code_bytes"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(numero)),
                ["check_sum"] = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(numero))),
                ["data_richiesta"] = Risposte.Ora(),
                ["denominazione_soggetto"] = b.Testo("denominazione_soggetto"),
                ["codice_fiscale_soggetto"] = b.Testo("identificativo_soggetto"),
                ["num_iscr_sito"] = b.Testo("num_iscr_sito"),
                ["codice_blocco"] = blocco,
                ["cciaa_nome"] = b.Testo("cciaa_nome"),
                ["utente_richiesta"] = b.Testo("codice_fiscale_utente"),
                ["origine"] = "API",
                ["is_annullato"] = false,
                ["data_annullamento"] = "0001-01-01T00:00:00"
            };
            db.FirVidimati[numero] = fir;
            return fir.DeepClone().AsObject();
        }
    }

    // Two check letters of a FIR number.
    static string Controllo(string blocco, int progressivo)
    {
        byte[] h = SHA256.HashData(Encoding.UTF8.GetBytes(blocco + progressivo));
        return "" + (char)('A' + h[0] % 26) + (char)('A' + h[1] % 26);
    }

    static (JsonObject, IResult) Blocco(Archivio db, HttpContext ctx, string blocco)
    {
        JsonObject b;
        lock (db.Blocco) db.Blocchi.TryGetValue(blocco, out b);
        if (b == null) return (null, Risposte.Errore(404, "blocco non trovato"));
        if (b.Testo("identificativo_soggetto") != ctx.Iss()) return (null, Risposte.Errore(403, "blocco di un altro soggetto"));
        return (b, null);
    }

    static (JsonObject, IResult) Fir(Archivio db, HttpContext ctx, string blocco, int progressivo)
    {
        var (_, errore) = Blocco(db, ctx, blocco);
        if (errore != null) return (null, errore);
        lock (db.Blocco)
        {
            var fir = db.FirVidimati.Values.FirstOrDefault(f => f.Testo("codice_blocco") == blocco && (int)f["progressivo"] == progressivo);
            return fir == null ? (null, Risposte.Errore(404, "formulario non trovato")) : (fir, null);
        }
    }
}
