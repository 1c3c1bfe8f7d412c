// Part of the registry's stand-in (see Program.cs): the anagrafiche paths.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Registry;

/// <summary>anagrafiche: the operator's sites and registers, opening, updating and closing a register, its vidimation XML.</summary>
static class Anagrafiche
{
    public static void Mappa(WebApplication app, Archivio db)
    {
        app.MapGet("/anagrafiche/{v}/operatore/{num}/siti", (HttpContext ctx, string num) =>
        {
            var op = db.Operatore(num);
            if (op == null) return Risposte.Errore(404, "operatore non trovato");
            if (op.Testo("identificativo") != ctx.Iss()) return Risposte.Errore(403, "operatore di un altro soggetto");
            var siti = new JsonArray();
            foreach (var s in op["siti"].AsArray())
            {
                var sito = s.DeepClone().AsObject();
                sito["num_iscr_operatore"] = num;
                sito["identificativo_operatore"] = op.Testo("identificativo");
                sito["denominazione_operatore"] = op.Testo("denominazione");
                siti.Add(sito);
            }
            return Risposte.Json(siti);
        });

        app.MapGet("/anagrafiche/{v}/operatore/{num}/siti/{sito}/registri", (HttpContext ctx, string num, string sito) =>
        {
            var op = db.Operatore(num);
            if (op == null || !op["siti"].AsArray().Any(s => s.Testo("num_iscr_sito") == sito)) return Risposte.Errore(404, "sito non trovato");
            if (op.Testo("identificativo") != ctx.Iss()) return Risposte.Errore(403, "operatore di un altro soggetto");
            lock (db.Blocco)
                return Risposte.Json(new JsonArray(db.Registri.Values.Where(r => r.Testo("num_iscr_sito") == sito).Select(r => (JsonNode)r.DeepClone()).ToArray()));
        });

        app.MapPost("/anagrafiche/{v}/operatore/registri", (HttpContext ctx) =>
        {
            var corpo = ctx.Corpo();
            var op = db.OperatoreDelSito(corpo?.Testo("num_iscr_sito") ?? "");
            if (op == null) return Risposte.Errore(400, "num_iscr_sito non valido");
            if (op.Testo("identificativo") != ctx.Iss()) return Risposte.Errore(403, "sito di un altro operatore");
            if (corpo["attivita"] is not JsonArray attivita || attivita.Count == 0) return Risposte.Errore(400, "attivita obbligatoria");
            if (corpo["attivita_rec_smalt"] is JsonArray codici && codici.Any(codice => string.IsNullOrWhiteSpace(codice?.ToString()))) return Risposte.Errore(400, "attivita_rec_smalt con un codice vuoto");
            var registro = corpo.DeepClone().AsObject();
            string id = Archivio.NuovoId("R", 11);
            registro["identificativo"] = id;
            registro["identificativo_operatore_sito"] = op.Testo("identificativo");
            registro["stato"] = "Attivo";
            registro["data_creazione"] = Risposte.Ora();
            registro["data_modifica"] = Risposte.Ora();
            registro["uso_locale"] ??= false;
            lock (db.Blocco) db.Registri[id] = registro;
            return Risposte.Json(new JsonObject { ["identificativo"] = id }, 201);
        });

        app.MapPut("/anagrafiche/{v}/operatore/registri/{id}", (HttpContext ctx, string id) =>
        {
            var (registro, errore) = Registro(db, ctx, id);
            if (errore != null) return errore;
            if (registro.Testo("stato") == "Chiuso") return Risposte.Errore(400, "registro chiuso");
            foreach (var campo in new[] { "descrizione", "attivita", "attivita_rec_smalt", "uso_locale" })
                if (ctx.Corpo()?[campo] != null) registro[campo] = ctx.Corpo()[campo].DeepClone();
            registro["data_modifica"] = Risposte.Ora();
            return Risposte.Json(new JsonObject { ["identificativo"] = id });
        });

        app.MapDelete("/anagrafiche/{v}/operatore/registri/{id}", (HttpContext ctx, string id) =>
        {
            var (registro, errore) = Registro(db, ctx, id);
            if (errore != null) return errore;
            if (registro.Testo("stato") == "Chiuso") return Risposte.Errore(400, "registro già chiuso");
            registro["stato"] = "Chiuso";
            registro["data_chiusura"] = Risposte.Ora();
            registro["data_modifica"] = Risposte.Ora();
            return Results.Ok();
        });

        // The vidimation of a register: an XML document with the digest of the register's data and
        // the date of the request.
        app.MapGet("/anagrafiche/{v}/operatore/registri/{id}/xml", (HttpContext ctx, string id) =>
        {
            var (registro, errore) = Registro(db, ctx, id);
            if (errore != null) return errore;
            string data = Risposte.Ora();
            string digest = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(id + "|" + registro.Testo("num_iscr_sito") + "|" + registro.Testo("data_creazione"))));
            registro["digest_vidimazione"] = digest;
            string xml = "<reg:Vidimazione xmlns:reg=\"urn:it:rentri:registri:1.0\" xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\">" +
                         $"<reg:IdentificativoRegistro>{id}</reg:IdentificativoRegistro><reg:NumIscrSito>{registro.Testo("num_iscr_sito")}</reg:NumIscrSito>" +
                         $"<reg:DataRichiesta>{data}</reg:DataRichiesta><ds:Signature><ds:SignedInfo><ds:Reference URI=\"\">" +
                         "<ds:DigestMethod Algorithm=\"http://www.w3.org/2001/04/xmlenc#sha256\"/>" +
                         $"<ds:DigestValue>{digest}</ds:DigestValue></ds:Reference></ds:SignedInfo></ds:Signature></reg:Vidimazione>";
            return Risposte.Json(new JsonObject
            {
                ["nome_file"] = "Vidimazione " + id + ".xml",
                ["mime"] = "application/xml",
                ["content"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(xml))
            });
        });
    }

    // A register of the caller, or the error to answer.
    public static (JsonObject, IResult) Registro(Archivio db, HttpContext ctx, string id)
    {
        JsonObject registro;
        lock (db.Blocco) db.Registri.TryGetValue(id, out registro);
        if (registro == null) return (null, Risposte.Errore(404, "registro non trovato"));
        if (registro.Testo("identificativo_operatore_sito") != ctx.Iss()) return (null, Risposte.Errore(403, "registro di un altro operatore"));
        return (registro, null);
    }
}
