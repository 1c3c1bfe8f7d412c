// Part of the registry's stand-in (see Program.cs): the dati-registri paths.
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Xml;

namespace Registry;

/// <summary>dati-registri: register movements and their transactions, a movement's detail, validation of a signed register XML.</summary>
static class DatiRegistri
{
    static readonly string[] StatiFisici = ["SP", "S", "FP", "L", "VS"];

    public static void Mappa(WebApplication app, Archivio db)
    {
        app.MapPost("/dati-registri/{v}/operatore/{idreg}/movimenti", (HttpContext ctx, string idreg) =>
        {
            var (registro, errore) = Anagrafiche.Registro(db, ctx, idreg);
            if (errore != null) return errore;
            if (registro.Testo("stato") == "Chiuso") return Risposte.Errore(400, "registro chiuso");
            if (ctx.Corpo() is not JsonArray movimenti) return Risposte.Errore(400, "atteso un elenco di movimenti");

            var validazione = new JsonArray();
            var registrati = new JsonArray();
            lock (db.Blocco)
            {
                var presenti = db.Movimenti.Values.Where(m => m.Testo("identificativo_registro") == idreg)
                    .Select(m => (int)m["anno"] + "/" + (long)m["progressivo"]).ToHashSet();
                for (int i = 0; i < movimenti.Count; i++)
                {
                    var m = movimenti[i];
                    var numero = m["riferimenti"]?["numero_registrazione"] ?? m["numero_registrazione"];
                    int anno = numero?["anno"]?.GetValue<int>() ?? 0;
                    long progressivo = numero?["progressivo"]?.GetValue<long>() ?? 0;
                    foreach (var (campo, messaggio) in Controlla(m, anno, progressivo, presenti))
                        validazione.Add(new JsonObject { ["indice"] = i, ["campo"] = campo, ["tipo"] = "Errore", ["codice_messaggio"] = messaggio, ["parametri"] = new JsonArray() });
                    presenti.Add(anno + "/" + progressivo);
                    registrati.Add(new JsonObject { ["anno"] = anno, ["progressivo"] = progressivo, ["identificativo"] = Archivio.NuovoId("M", 20), ["data"] = Risposte.Ora() });
                }
                if (validazione.Count == 0)
                    for (int i = 0; i < movimenti.Count; i++)
                    {
                        var m = movimenti[i].DeepClone().AsObject();
                        foreach (var campo in new[] { "anno", "progressivo", "identificativo" }) m[campo] = registrati[i][campo].DeepClone();
                        m["identificativo_registro"] = idreg;
                        db.Movimenti[m.Testo("identificativo")] = m;
                    }
            }
            string id = validazione.Count == 0
                ? db.Transazione(new JsonObject { ["identificativo_registro"] = idreg, ["numero_registrazioni"] = registrati })
                : db.Transazione(null, validazione);
            return Risposte.Json(new JsonObject { ["transazione_id"] = id }, 202);
        });

        app.MapGet("/dati-registri/{v}/{id}/result", (string id) =>
        {
            lock (db.Blocco)
                return db.Transazioni.TryGetValue(id, out var t) ? Risposte.Json(t.DeepClone()) : Risposte.Errore(404, "transazione non trovata");
        });

        app.MapGet("/dati-registri/{v}/operatore/{idreg}/movimento/{idmov}", (HttpContext ctx, string idreg, string idmov) =>
        {
            var (_, errore) = Anagrafiche.Registro(db, ctx, idreg);
            if (errore != null) return errore;
            lock (db.Blocco)
                return db.Movimenti.TryGetValue(idmov, out var m) && m.Testo("identificativo_registro") == idreg
                    ? Risposte.Json(m.DeepClone()) : Risposte.Errore(404, "movimento non trovato");
        });

        // Validation of a signed register XML: it must be well formed, signed by the caller (an
        // enveloped ECDSA-SHA256 signature with the certificate in its KeyInfo), and carry the digest
        // of the register's vidimation.
        app.MapPost("/dati-registri/{v}/operatore/{idreg}/valida", (HttpContext ctx, string idreg) =>
        {
            var (registro, errore) = Anagrafiche.Registro(db, ctx, idreg);
            if (errore != null) return errore;
            var validazione = new JsonArray();
            void Errore(string campo, string messaggio) => validazione.Add(new JsonObject { ["campo"] = campo, ["tipo"] = "Errore", ["codice_messaggio"] = messaggio, ["parametri"] = new JsonArray() });
            if (ctx.Corpo()?.Testo("mime") != "application/xml") Errore("mime", "tipo mime non valido");
            try
            {
                var xml = new XmlDocument { PreserveWhitespace = true };
                xml.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(ctx.Corpo().Testo("file_content"))));
                var firma = xml.DocumentElement.ChildNodes.OfType<XmlElement>().LastOrDefault(e => e.LocalName == "Signature" && e.NamespaceURI == SignedXml.XmlDsigNamespaceUrl);
                var cert = firma == null ? null : Certificato(firma);
                if (cert == null) Errore("file_content", "firma del registro mancante");
                else
                {
                    var signedXml = new SignedXml(xml);
                    signedXml.LoadXml(firma);
                    if (!Autenticazione.DelSoggetto(cert, ctx.Iss())) Errore("file_content", "registro firmato da un altro soggetto");
                    else if (!signedXml.CheckSignature(cert, true)) Errore("file_content", "firma del registro non valida");
                }
                var digest = xml.GetElementsByTagName("DigestValue", "http://www.w3.org/2000/09/xmldsig#").Cast<XmlNode>().Select(n => n.InnerText);
                if (!digest.Contains(registro.Testo("digest_vidimazione"))) Errore("file_content", "vidimazione del registro mancante o non valida");
            }
            catch (Exception ex)
            {
                Errore("file_content", "XML non valido: " + ex.Message);
            }
            string id = db.Transazione(validazione.Count == 0 ? new JsonObject { ["identificativo_registro"] = idreg, ["numero_registrazioni"] = new JsonArray() } : null, validazione);
            return Risposte.Json(new JsonObject { ["transazione_id"] = id }, 202);
        });
    }

    static X509Certificate2 Certificato(XmlElement firma)
    {
        var signedXml = new SignedXml();
        signedXml.LoadXml(firma);
        return signedXml.KeyInfo.OfType<KeyInfoX509Data>().SelectMany(d => d.Certificates.Cast<X509Certificate2>()).FirstOrDefault();
    }

    // The rules the stand-in checks on a movement; each broken rule is a field and a message.
    static IEnumerable<(string, string)> Controlla(JsonNode m, int anno, long progressivo, HashSet<string> presenti)
    {
        if (anno <= 0 || progressivo <= 0) yield return ("numero_registrazione", "anno e progressivo obbligatori");
        else if (presenti.Contains(anno + "/" + progressivo)) yield return ("numero_registrazione", "numero di registrazione già presente");
        if (m["numero_registrazione_annullata"] is JsonNode annullata)
        {
            if (!presenti.Contains(annullata["anno"] + "/" + annullata["progressivo"])) yield return ("numero_registrazione_annullata", "movimento da annullare non trovato");
            yield break;
        }
        if (string.IsNullOrEmpty(m["riferimenti"]?.Testo("causale_operazione"))) yield return ("riferimenti.causale_operazione", "causale obbligatoria");
        var rifiuto = m["rifiuto"];
        if (!Regex.IsMatch(rifiuto?.Testo("codice_eer") ?? "", @"^\d{6}\*?$")) yield return ("rifiuto.codice_eer", "codice EER non valido");
        if (!StatiFisici.Contains(rifiuto?.Testo("stato_fisico"))) yield return ("rifiuto.stato_fisico", "stato fisico non valido");
        if ((rifiuto?["quantita"]?["valore"]?.GetValue<double>() ?? 0) <= 0) yield return ("rifiuto.quantita.valore", "quantità non valida");
        if (rifiuto?["quantita"]?.Testo("unita_misura") is not ("kg" or "l")) yield return ("rifiuto.quantita.unita_misura", "unità di misura non valida");
        if (m["produttore"] is JsonNode produttore)
        {
            if (string.IsNullOrEmpty(produttore.Testo("denominazione")) || string.IsNullOrEmpty(produttore.Testo("codice_fiscale")))
                yield return ("produttore", "denominazione e codice fiscale obbligatori");
            var citta = produttore["indirizzo"]?["citta"];
            if (citta?.Testo("comune_id") is string comune ? !Regex.IsMatch(comune, @"^\d{6}$")
                : !Regex.IsMatch(citta?.Testo("nazione_id") ?? "", "^[A-Z]{2}$") || string.IsNullOrEmpty(citta.Testo("nome_citta")))
                yield return ("produttore.indirizzo.citta", "comune o nazione del luogo di produzione non validi");
        }
    }
}

/// <summary>ECDSA-SHA256 for XML signatures (http://www.w3.org/2001/04/xmldsig-more#ecdsa-sha256), to verify them.</summary>
public class FirmaEcdsaSha256 : SignatureDescription
{
    public const string Uri = "http://www.w3.org/2001/04/xmldsig-more#ecdsa-sha256";

    public FirmaEcdsaSha256()
    {
        KeyAlgorithm = typeof(ECDsa).AssemblyQualifiedName;
        DigestAlgorithm = typeof(SHA256).AssemblyQualifiedName;
    }

    public override HashAlgorithm CreateDigest() => SHA256.Create();

    public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key) => new Verifica((ECDsa)key);

    class Verifica(ECDsa chiave) : AsymmetricSignatureDeformatter
    {
        public override void SetKey(AsymmetricAlgorithm key) => chiave = (ECDsa)key;
        public override void SetHashAlgorithm(string strName) { }
        public override bool VerifySignature(byte[] rgbHash, byte[] rgbSignature) => chiave.VerifyHash(rgbHash, rgbSignature);
    }
}
