// Part of the registry's stand-in (see Program.cs): the ca-rentri paths and the document-preservation service.
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;

namespace Registry;

/// <summary>ca-rentri: remote-signing credentials (the stand-in holds their EC keys), their authorization
/// and signature of hashes, signature logs, devices, boarding; and the document-preservation service.</summary>
static class CaRentri
{
    class Credenziale
    {
        public JsonObject Dati;
        public ECDsa Chiave;
        public X509Certificate2 Certificato;
    }

    public static void Mappa(WebApplication app, Archivio db, string cartellaSeme)
    {
        var credenziali = new Dictionary<string, Credenziale>();
        var autorizzazioni = new Dictionary<string, JsonObject>();
        var log = new List<JsonObject>();
        foreach (var c in db.Seme["credenziali"]?.AsArray() ?? [])
        {
            var chiave = ECDsa.Create();
            chiave.ImportFromPem(File.ReadAllText(Path.Combine(cartellaSeme, c.Testo("chiave"))));
            credenziali[c.Testo("credentials_id")] = new Credenziale
            {
                Dati = c.DeepClone().AsObject(),
                Chiave = chiave,
                Certificato = X509CertificateLoader.LoadCertificate(File.ReadAllBytes(Path.Combine(cartellaSeme, c.Testo("certificato"))))
            };
        }

        // A credential of the caller, or the error to answer.
        (Credenziale, IResult) DelChiamante(HttpContext ctx, string id)
        {
            lock (db.Blocco)
            {
                if (id == null || !credenziali.TryGetValue(id, out var c)) return (null, Risposte.Errore(404, "credenziali non trovate"));
                return c.Dati.Testo("identificativo_soggetto") == ctx.Iss() ? (c, null) : (null, Risposte.Errore(403, "credenziali di un altro soggetto"));
            }
        }

        app.MapGet("/ca-rentri/{v}/credentials/info", (HttpContext ctx, string credentials_id) =>
        {
            var (c, errore) = DelChiamante(ctx, credentials_id);
            return errore ?? Risposte.Json(new JsonObject
            {
                ["credentials_id"] = credentials_id,
                ["description"] = c.Dati.Testo("descrizione"),
                ["key"] = new JsonObject { ["status"] = "enabled", ["algo"] = new JsonArray("1.2.840.10045.4.3.2"), ["len"] = 256, ["curve"] = "1.2.840.10045.3.1.7" },
                ["cert"] = new JsonObject
                {
                    ["status"] = "valid", ["certificates"] = new JsonArray(Convert.ToBase64String(c.Certificato.RawData)),
                    ["issuer_dn"] = c.Certificato.Issuer, ["serial_number"] = c.Certificato.SerialNumber, ["subject_dn"] = c.Certificato.Subject,
                    ["valid_from"] = c.Certificato.NotBefore.ToString("s"), ["valid_to"] = c.Certificato.NotAfter.ToString("s")
                },
                ["auth_mode"] = "explicit",
                ["multisign"] = 1
            });
        });

        app.MapGet("/ca-rentri/{v}/credentials/{id}", (HttpContext ctx, string id) =>
        {
            var (c, errore) = DelChiamante(ctx, id);
            return errore ?? Risposte.Json(c.Dati.DeepClone().AsObject().Tolto("chiave", "certificato"));
        });

        // An authorization to sign hashes: granted by the stand-in, its SAD is given by authorize-check;
        // a credential whose user never approves ("approva": false) stays pending, with an empty SAD.
        // The description is the document reference of the signature logs.
        app.MapPost("/ca-rentri/{v}/credentials/authorize", (HttpContext ctx) =>
        {
            var corpo = ctx.Corpo();
            var (c, errore) = DelChiamante(ctx, corpo?.Testo("credentials_id"));
            if (errore != null) return errore;
            if (corpo["hashes"] is not JsonArray { Count: > 0 } hashes) return Risposte.Errore(400, "hashes obbligatori");
            string handle = Guid.NewGuid().ToString();
            string sad = c.Dati["approva"]?.GetValue<bool>() == false ? "" : Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
            lock (db.Blocco)
                autorizzazioni[handle] = new JsonObject { ["credentials_id"] = corpo.Testo("credentials_id"), ["hashes"] = hashes.DeepClone(), ["sad"] = sad, ["descrizione"] = corpo.Testo("description") };
            return Risposte.Json(new JsonObject { ["handle"] = handle, ["expires_in"] = c.Dati["scadenza_autorizzazione"]?.GetValue<int>() ?? 300 });
        });

        app.MapGet("/ca-rentri/{v}/credentials/authorize-check/{handle}", (HttpContext ctx, string handle) =>
        {
            JsonObject a;
            lock (db.Blocco) autorizzazioni.TryGetValue(handle, out a);
            if (a == null) return Risposte.Errore(404, "autorizzazione non trovata");
            var (_, errore) = DelChiamante(ctx, a.Testo("credentials_id"));
            return errore ?? Risposte.Json(new JsonObject { ["handle"] = handle, ["sad"] = a.Testo("sad"), ["expires_in"] = 300 });
        });

        // The signature of authorized hashes with the credential's key (ECDSA P-256, r||s).
        app.MapPost("/ca-rentri/{v}/signatures/sign-hash", (HttpContext ctx) =>
        {
            var corpo = ctx.Corpo();
            var (c, errore) = DelChiamante(ctx, corpo?.Testo("credentials_id"));
            if (errore != null) return errore;
            JsonObject a;
            lock (db.Blocco) a = autorizzazioni.Values.FirstOrDefault(x => x.Testo("sad") != "" && x.Testo("sad") == corpo.Testo("sad") && x.Testo("credentials_id") == corpo.Testo("credentials_id"));
            if (a == null) return Risposte.Errore(401, "SAD non valido per le credenziali");
            var autorizzati = a["hashes"].AsArray().Select(h => h.GetValue<string>()).ToHashSet();
            var hashes = corpo["hashes"]?.AsArray().Select(h => h.GetValue<string>()).ToList() ?? [];
            if (hashes.Count == 0 || hashes.Any(h => !autorizzati.Contains(h))) return Risposte.Errore(400, "hash non autorizzati");
            var firme = new JsonArray();
            lock (db.Blocco)
            {
                foreach (string h in hashes)
                {
                    firme.Add(Convert.ToBase64String(c.Chiave.SignHash(Convert.FromBase64String(h))));
                    log.Add(new JsonObject { ["credentials_id"] = c.Dati.Testo("credentials_id"), ["document_reference"] = Formulari.Chiave(a.Testo("descrizione")), ["hash"] = h, ["data"] = Risposte.Ora(), ["esito"] = "OK" });
                }
                autorizzazioni.Remove(autorizzazioni.First(x => x.Value == a).Key);
            }
            return Risposte.Json(new JsonObject { ["signatures"] = firme });
        });

        app.MapGet("/ca-rentri/{v}/credentials/{id}/signature-logs", (HttpContext ctx, string id, string document_reference) =>
        {
            var (_, errore) = DelChiamante(ctx, id);
            lock (db.Blocco)
                return errore ?? Risposte.Json(new JsonArray(log.Where(l => l.Testo("credentials_id") == id && (document_reference == null || l.Testo("document_reference") == Formulari.Chiave(document_reference)))
                    .Select(l => (JsonNode)l.DeepClone()).ToArray()));
        });

        app.MapGet("/ca-rentri/{v}/devices", (string identificativo_soggetto) =>
            Risposte.Json(new JsonArray((db.Seme["dispositivi"]?.AsArray() ?? []).Where(d => d.Testo("identificativo_soggetto") == identificativo_soggetto).Select(d => d.DeepClone()).ToArray())));

        app.MapGet("/ca-rentri/{v}/devices/{device}/{soggetto}", (string device, string soggetto) =>
            (db.Seme["dispositivi"]?.AsArray() ?? []).FirstOrDefault(d => d.Testo("device_id") == device && d.Testo("identificativo_soggetto") == soggetto) is JsonNode d
                ? Risposte.Json(d.DeepClone()) : Risposte.Errore(404, "dispositivo non trovato"));

        JsonNode Boarding(Func<JsonNode, bool> condizione) => (db.Seme["boarding"]?.AsArray() ?? []).FirstOrDefault(condizione);

        app.MapGet("/ca-rentri/{v}/credentials/boarding/{token}", (string token, string pin) =>
            Boarding(b => b.Testo("qrcode_token") == token && b.Testo("pin") == pin) is JsonNode b
                ? Risposte.Json(b.DeepClone().AsObject().Tolto("qrcode_token", "pin")) : Risposte.Errore(404, "boarding non trovato"));

        // New credentials from a boarding token: a new key the stand-in holds, and the PIN for the user.
        app.MapPost("/ca-rentri/{v}/credentials", (HttpContext ctx) =>
        {
            var corpo = ctx.Corpo();
            var b = Boarding(x => x.Testo("token") == corpo?.Testo("boarding_token"));
            if (b == null) return Risposte.Errore(400, "boarding_token non valido");
            if (b.Testo("identificativo_soggetto") != corpo.Testo("identificativo_soggetto")) return Risposte.Errore(400, "identificativo_soggetto diverso da quello del boarding");
            string id = Archivio.NuovoId("C", 9);
            var chiave = ECDsa.Create(ECCurve.NamedCurves.nistP256);
            // In this stub the new credential's certificate is self-signed with its own fresh
            // P-256 key and is valid for three years from now. A certificate authority would
            // instead issue it signed with the authority's key.
            var richiesta = new CertificateRequest("CN=" + corpo.Testo("identificativo_soggetto"), chiave, HashAlgorithmName.SHA256);
            var dati = corpo.DeepClone().AsObject().Tolto("boarding_token");
            dati["credentials_id"] = id;
            dati["stato"] = "Attiva";
            lock (db.Blocco)
                credenziali[id] = new Credenziale { Dati = dati, Chiave = chiave, Certificato = richiesta.CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddYears(3)) };
            return Risposte.Json(new JsonObject { ["credentials_id"] = id, ["pin"] = RandomNumberGenerator.GetString("0123456789", 6) }, 201);
        });

        Conservazione(app, db);
    }

    /// <summary>The document-preservation service (EDOK): a token for the account, then document uploads.</summary>
    static void Conservazione(WebApplication app, Archivio db)
    {
        var conto = db.Seme["conservazione"];
        var token = new HashSet<string>();
        var documenti = new Dictionary<string, JsonObject>();

        app.MapPost("/edok/token", (HttpContext ctx) =>
        {
            var corpo = ctx.Corpo();
            if (corpo?.Testo("username") != conto.Testo("username") || corpo?.Testo("password") != conto.Testo("password"))
                return Results.Json(new { failureType = "Authentication", message = "credenziali non valide" }, statusCode: 401);
            string valore = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
            lock (token) token.Add(valore);
            return Risposte.Json(new JsonObject { ["validTo"] = DateTime.Now.AddHours(1).ToString("s"), ["value"] = valore });
        });

        app.MapPost("/edok/api/customers/{cliente}/companies/{azienda}/documents", (HttpContext ctx, string cliente, string azienda) =>
        {
            string bearer = ctx.Request.Headers.Authorization.ToString();
            lock (token)
                if (!bearer.StartsWith("Bearer ") || !token.Contains(bearer.Substring(7)))
                    return Results.Json(new { failureType = "Authentication", message = "token non valido" }, statusCode: 401);
            if (cliente != conto.Testo("customer_id") || !conto["company_ids"].AsArray().Any(c => c.GetValue<string>() == azienda))
                return Results.Json(new { failureType = "NotFound", message = "cliente o azienda sconosciuti" }, statusCode: 404);
            var corpo = ctx.Corpo();
            var files = new JsonArray();
            foreach (var f in corpo?["files"]?.AsArray() ?? [])
            {
                byte[] contenuto;
                try { contenuto = Convert.FromBase64String(f.Testo("encodedContent") ?? ""); } catch { contenuto = []; }
                if (contenuto.Length == 0 || !string.Equals(Convert.ToHexString(SHA256.HashData(contenuto)), f.Testo("fileHash"), StringComparison.OrdinalIgnoreCase))
                    return Results.Json(new { failureType = "Validation", message = "hash del file " + f.Testo("fileName") + " non corrispondente al contenuto", classTypeCode = f.Testo("typeCode") }, statusCode: 400);
                string nome = f.Testo("fileName") ?? "";
                files.Add(new JsonObject
                {
                    ["id"] = Guid.NewGuid().ToString(), ["code"] = f.Testo("typeCode"), ["name"] = Path.GetFileNameWithoutExtension(nome), ["extension"] = Path.GetExtension(nome).TrimStart('.'),
                    ["sizeKb"] = contenuto.Length / 1024.0, ["sizeByte"] = contenuto.Length, ["hash"] = f.Testo("fileHash"), ["title"] = nome, ["classTypeCode"] = f.Testo("typeCode")
                });
            }
            if (files.Count == 0) return Results.Json(new { failureType = "Validation", message = "nessun file" }, statusCode: 400);
            string guid = Guid.NewGuid().ToString();
            lock (documenti) documenti[guid] = new JsonObject { ["cliente"] = cliente, ["azienda"] = azienda, ["documento"] = corpo.DeepClone(), ["files"] = files.DeepClone() };
            return Risposte.Json(new JsonObject { ["guid"] = guid, ["files"] = files });
        });

        // The documents preserved for a company, by their external code (the models' DocumentsVerify).
        app.MapGet("/edok/api/customers/{cliente}/companies/{azienda}/documents", (HttpContext ctx, string cliente, string azienda, string externalCode) =>
        {
            string bearer = ctx.Request.Headers.Authorization.ToString();
            lock (token)
                if (!bearer.StartsWith("Bearer ") || !token.Contains(bearer.Substring(7)))
                    return Results.Json(new { failureType = "Authentication", message = "token non valido" }, statusCode: 401);
            var risultato = new JsonArray();
            lock (documenti)
                foreach (var (guid, d) in documenti.Where(x => x.Value.Testo("cliente") == cliente && x.Value.Testo("azienda") == azienda && (externalCode == null || x.Value["documento"].Testo("externalCode") == externalCode)))
                    risultato.Add(new JsonObject
                    {
                        ["info"] = new JsonObject { ["id"] = guid, ["externalCode"] = d["documento"].Testo("externalCode"), ["code"] = d["files"][0].Testo("code"), ["title"] = d["files"][0].Testo("title"), ["state"] = "Conservato", ["stateText"] = "In conservazione", ["stateIcon"] = "" },
                        ["metadata"] = d["documento"]["metadata"]?.DeepClone() ?? new JsonArray()
                    });
            return Risposte.Json(new JsonObject { ["result"] = risultato, ["count"] = risultato.Count });
        });
    }

    static JsonObject Tolto(this JsonObject o, params string[] campi)
    {
        foreach (string c in campi) o.Remove(c);
        return o;
    }
}
