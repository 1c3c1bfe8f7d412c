// Stand-in for BrireRaPDF.exe, the external PDF program that the FIR and register printing start
// from <program folder>\BrireRaPDF\BrireRaPDF.exe. It is a plain renderer: it reads the JSON files
// the program wrote, writes a PDF with their content as lines of text, and prints the reply its
// callers parse.
//   F "<FIR number>" <PDF folder> "<copy options>"   the FIR: the registry's model pages, then the form data
//                                                     (page 3 when options[0] is S, four copies when options[1] is S);
//                                                     prints OK|<text>|<FIR number>
//   M <pdf1>+<pdf2>+... <output pdf>                  the pages of the inputs in order; prints nothing on success
//   RD|RP <file>.PDF "<PDF folder>\\" "<company name>"  the register (final or test) from <file>.JSON; prints OK|<pdf>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

static class Program
{
    static int Main(string[] args)
    {
        try
        {
            switch (args[0])
            {
                case "F":
                    {
                        string numero = args[1], cartella = Cartella(args[2]), opzioni = args.Length > 3 ? args[3] : "SS";
                        string nome = numero.Replace(" ", "_");
                        var modello = (Dictionary<string, object>)Json(Path.Combine(cartella, "Modello_" + nome + ".JSON"));
                        var fir = Json(Path.Combine(cartella, "Fir_" + nome + ".JSON"));
                        var documenti = new List<byte[]>();
                        if (modello.TryGetValue("content", out object contenuto) && contenuto is string pdf && pdf != "") documenti.Add(Convert.FromBase64String(pdf));
                        string[] copie = opzioni.Length > 1 && opzioni[1] == 'S'
                            ? new[] { "1a copia - produttore", "2a copia - destinatario", "3a copia - trasportatore", "4a copia - produttore" }
                            : new[] { "1a copia - produttore" };
                        foreach (string copia in copie)
                            documenti.Add(Pdf.Documento(new[] { "FIR " + numero + " - " + copia, "" }.Concat(Righe(fir, ""))));
                        if (opzioni.Length > 0 && opzioni[0] == 'S')
                            documenti.Add(Pdf.Documento(new[] { "FIR " + numero + " - pagina 3", "Annotazioni:" }));
                        File.WriteAllBytes(Path.Combine(cartella, nome + ".pdf"), Pdf.Unisci(documenti));
                        Console.Write("OK|PDF generato|" + numero);
                        break;
                    }
                case "M":
                    File.WriteAllBytes(args[2], Pdf.Unisci(args[1].Split('+').Select(File.ReadAllBytes)));
                    break;
                case "RD":
                case "RP":
                    {
                        string cartella = Cartella(args[2]), ditta = args.Length > 3 ? args[3] : "";
                        string pdf = Path.Combine(cartella, args[1]);
                        var movimenti = (object[])Json(Path.Combine(cartella, args[1].Substring(0, args[1].Length - 4) + ".JSON"));
                        var righe = new List<string> { "REGISTRO DI CARICO E SCARICO" + (args[0] == "RP" ? " - STAMPA DI PROVA" : ""), ditta, "" };
                        foreach (Dictionary<string, object> m in movimenti)
                        {
                            var n = (Dictionary<string, object>)(m.TryGetValue("riferimenti", out object r) && r != null ? ((Dictionary<string, object>)r)["numero_registrazione"] : m["numero_registrazione"]);
                            righe.Add("Movimento " + n["anno"] + "/" + n["progressivo"]);
                            righe.AddRange(Righe(m, "  "));
                            righe.Add("");
                        }
                        File.WriteAllBytes(pdf, Pdf.Documento(righe));
                        Console.Write("OK|" + pdf);
                        break;
                    }
                default:
                    Console.Write("ER|modalità sconosciuta: " + args[0]);
                    return 1;
            }
            return 0;
        }
        catch (Exception ex)
        {
            Console.Write("ER|" + ex.Message);
            return 1;
        }
    }

    // The folder as the callers pass it, with Windows separators and a trailing one.
    static string Cartella(string s) => s.Replace('\\', Path.DirectorySeparatorChar).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

    static object Json(string file) => new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.DeserializeObject(File.ReadAllText(file));

    // The data as "name: value" lines, nested objects indented.
    static IEnumerable<string> Righe(object dati, string rientro)
    {
        foreach (var p in (Dictionary<string, object>)dati)
        {
            if (p.Value is Dictionary<string, object> oggetto)
            {
                yield return rientro + p.Key + ":";
                foreach (string r in Righe(oggetto, rientro + "  ")) yield return r;
            }
            else if (p.Value is object[] elenco)
            {
                if (elenco.Length > 0) yield return rientro + p.Key + ":";
                foreach (object e in elenco)
                    foreach (string r in e is Dictionary<string, object> d ? Righe(d, rientro + "  ") : new[] { rientro + "  - " + e })
                        yield return r;
            }
            else if (p.Value != null && p.Value.ToString() != "")
                yield return rientro + p.Key + ": " + p.Value;
        }
    }
}
