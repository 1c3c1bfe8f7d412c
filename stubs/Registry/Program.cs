// Stand-in for the national waste registry's REST API (anagrafiche, dati-registri,
// vidimazione-formulari, formulari, codifiche, ca-rentri), and for the document-preservation
// service (edok), on 127.0.0.1, for this machine, which
// cannot reach the real service. It checks what the real service checks of this client (the bearer
// JWT and, with a body, Digest and Agid-JWT-Signature), stores what is posted and returns it, mints
// the ids the client uses and finishes each transaction when it is posted, so its result is ready
// at once. What an operator already has in the real service (sites, registers, blocks) comes from
// the seed file named on the command line.
// Usage: Registry --seed <seed.json> --urls http://127.0.0.1:<port>
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using Registry;

var app = WebApplication.CreateBuilder(args).Build();
System.Security.Cryptography.CryptoConfig.AddAlgorithm(typeof(FirmaEcdsaSha256), FirmaEcdsaSha256.Uri);
var db = new Archivio(JsonNode.Parse(File.ReadAllText(app.Configuration["seed"])).AsObject());

// Authentication: every request carries a bearer JWT signed with the certificate in its x5c header;
// a request with a body also carries Digest and Agid-JWT-Signature.
app.Use(async (ctx, next) =>
{
    ctx.Request.EnableBuffering();
    var ms = new MemoryStream();
    await ctx.Request.Body.CopyToAsync(ms);
    ctx.Request.Body.Position = 0;
    byte[] corpo = ms.ToArray();
    // The preservation service has its own token, taken with the account's user and password.
    var (stato, errore, iss) = ctx.Request.Path.StartsWithSegments("/edok") ? (0, null, null) : Autenticazione.Verifica(ctx.Request, corpo);
    if (stato != 0)
    {
        await Risposte.Errore(stato, errore).ExecuteAsync(ctx);
        return;
    }
    ctx.Items["iss"] = iss;
    ctx.Items["corpo"] = corpo.Length > 0 ? JsonNode.Parse(corpo) : null;
    await next();
});

Anagrafiche.Mappa(app, db);
DatiRegistri.Mappa(app, db);
VidimazioneFormulari.Mappa(app, db);
Formulari.Mappa(app, db);
CaRentri.Mappa(app, db, Path.GetDirectoryName(Path.GetFullPath(app.Configuration["seed"])));

app.Run();

namespace Registry
{
    static class Risposte
    {
        public static IResult Json(JsonNode n, int stato = 200) => Results.Text(n?.ToJsonString() ?? "", "application/json", Encoding.UTF8, stato);
        public static IResult Errore(int stato, string titolo) => Results.Text(new JsonObject { ["type"] = "about:blank", ["title"] = titolo, ["status"] = stato }.ToJsonString(), "application/problem+json", Encoding.UTF8, stato);
        public static string Iss(this HttpContext ctx) => (string)ctx.Items["iss"];
        public static JsonNode Corpo(this HttpContext ctx) => (JsonNode)ctx.Items["corpo"];
        public static string Testo(this JsonNode n, string campo) => n?[campo]?.GetValueKind() == System.Text.Json.JsonValueKind.String ? n[campo].GetValue<string>() : null;
        public static string Ora() => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
    }

    static class Autenticazione
    {
        public static (int, string, string) Verifica(HttpRequest req, byte[] corpo)
        {
            string bearer = req.Headers.Authorization.ToString();
            if (!bearer.StartsWith("Bearer ") || bearer.Length <= 7) return (401, "token di autenticazione mancante", null);
            var (token, errore) = Jwt(bearer.Substring(7));
            if (token == null) return (401, errore, null);
            if (corpo.Length > 0)
            {
                string digest = "SHA-256=" + Convert.ToBase64String(SHA256.HashData(corpo));
                if (req.Headers["Digest"].ToString() != digest) return (400, "Digest non corrispondente al contenuto", null);
                var (integrita, errore2) = Jwt(req.Headers["Agid-JWT-Signature"].ToString());
                if (integrita == null) return (401, "Agid-JWT-Signature: " + errore2, null);
                var firmati = integrita["signed_headers"];
                if (firmati?.Testo("digest") != digest || firmati?.Testo("content-type") != req.ContentType)
                    return (401, "Agid-JWT-Signature: header firmati non corrispondenti", null);
            }
            return (0, null, token.Testo("iss"));
        }

        // Verifies a token against the certificate in its x5c header and checks its claims.
        static (JsonNode, string) Jwt(string jwt)
        {
            try
            {
                string[] parti = jwt.Split('.');
                if (parti.Length != 3) return (null, "token malformato");
                var testa = JsonNode.Parse(Base64Url(parti[0]));
                var cert = X509CertificateLoader.LoadCertificate(Convert.FromBase64String(testa["x5c"][0].GetValue<string>()));
                byte[] dati = Encoding.ASCII.GetBytes(parti[0] + "." + parti[1]);
                byte[] firma = Base64Url(parti[2]);
                bool valida = testa.Testo("alg") switch
                {
                    "RS256" => cert.GetRSAPublicKey()?.VerifyData(dati, firma, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1) == true,
                    "ES256" => cert.GetECDsaPublicKey()?.VerifyData(dati, firma, HashAlgorithmName.SHA256) == true,
                    _ => false
                };
                if (!valida) return (null, "firma del token non valida");
                var corpo = JsonNode.Parse(Base64Url(parti[1]));
                var aud = corpo["aud"] is JsonArray a ? a.Select(x => x.GetValue<string>()) : [corpo.Testo("aud")];
                if (!aud.Any(x => x == "rentrigov.demo.api" || x == "rentrigov.api")) return (null, "audience non valida");
                string iss = corpo.Testo("iss") ?? "";
                if (!DelSoggetto(cert, iss)) return (null, "issuer diverso dal soggetto del certificato");
                if (corpo["exp"] == null || DateTimeOffset.FromUnixTimeSeconds(corpo["exp"].GetValue<long>()) < DateTimeOffset.UtcNow) return (null, "token scaduto");
                if (string.IsNullOrEmpty(corpo.Testo("jti"))) return (null, "jti mancante");
                return (corpo, null);
            }
            catch (Exception ex)
            {
                return (null, "token non valido: " + ex.Message);
            }
        }

        // Whether the certificate's subject carries the VAT number, in its serialNumber or common name.
        public static bool DelSoggetto(X509Certificate2 cert, string partitaIva) =>
            partitaIva != "" && cert.SubjectName.EnumerateRelativeDistinguishedNames()
                .Where(r => r.GetSingleElementType().Value is "2.5.4.5" or "2.5.4.3")
                .Select(r => r.GetSingleElementValue()).Any(v => v == partitaIva || v.EndsWith("-" + partitaIva));

        static byte[] Base64Url(string s)
        {
            s = s.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
        }
    }

    /// <summary>What the stand-in holds: the seed data and everything posted since it started.</summary>
    class Archivio
    {
        public readonly JsonObject Seme;
        public readonly Dictionary<string, JsonObject> Registri = [];
        public readonly Dictionary<string, JsonObject> Movimenti = [];
        public readonly Dictionary<string, JsonObject> Transazioni = [];
        public readonly Dictionary<string, JsonObject> Blocchi = [];
        public readonly Dictionary<string, JsonObject> FirVidimati = [];
        public readonly Dictionary<string, JsonObject> CopieCartacee = [];
        public readonly Dictionary<string, JsonObject> Formulari = [];
        public readonly Dictionary<string, JsonObject> Firme = [];
        public readonly Dictionary<string, JsonObject> Trasmissioni = [];
        public readonly object Blocco = new();

        public Archivio(JsonObject seme)
        {
            Seme = seme;
            foreach (var op in seme["operatori"].AsArray())
                foreach (var r in op["registri"]?.AsArray() ?? [])
                    Registri[r.Testo("identificativo")] = r.DeepClone().AsObject();
            foreach (var b in seme["blocchi"].AsArray())
                Blocchi[b.Testo("codice_blocco")] = b.DeepClone().AsObject();
            foreach (var f in seme["formulari_vidimati"]?.AsArray() ?? [])
                FirVidimati[f.Testo("numero_fir")] = f.DeepClone().AsObject();
        }

        public JsonObject Operatore(string numIscr) => Seme["operatori"].AsArray().FirstOrDefault(o => o.Testo("num_iscr") == numIscr)?.AsObject();

        public JsonObject OperatoreDelSito(string sito) => Seme["operatori"].AsArray()
            .FirstOrDefault(o => o["siti"].AsArray().Any(s => s.Testo("num_iscr_sito") == sito))?.AsObject();

        // A new id: the prefix followed by upper-case letters and digits.
        public static string NuovoId(string prefisso, int lunghezza) =>
            prefisso + RandomNumberGenerator.GetString("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ", lunghezza - prefisso.Length);

        // A finished transaction: its result is ready at once.
        public string Transazione(JsonObject esito, JsonArray validazione = null)
        {
            string id = Guid.NewGuid().ToString();
            var t = new JsonObject
            {
                ["transazione_id"] = id,
                ["errore"] = validazione != null && validazione.Count > 0,
                ["tempo_elaborazione"] = "00:00:00.010",
                ["validazione"] = validazione ?? [],
            };
            if (esito != null) t["esito"] = esito.DeepClone();
            lock (Blocco) Transazioni[id] = t;
            return id;
        }
    }
}
