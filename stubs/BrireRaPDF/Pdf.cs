// Part of the stand-ins: PDF files written and joined by the BrireRaPDF stand-in and the registry stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>Uncompressed PDF files: text pages, and joining the pages of such files.</summary>
static class Pdf
{
    static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");
    const int RighePerPagina = 55;

    public static byte[] Documento(IEnumerable<string> righe)
    {
        var pagine = righe.Select((r, i) => new { r, i }).GroupBy(x => x.i / RighePerPagina, x => x.r).ToList();
        var oggetti = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", "", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" };
        var figli = new List<string>();
        foreach (var pagina in pagine)
        {
            var testo = new StringBuilder("BT /F1 9 Tf 40 800 Td 13 TL\n");
            foreach (string r in pagina)
                testo.Append('(').Append(r.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
            testo.Append("ET");
            oggetti.Add($"<< /Length {Latin1.GetByteCount(testo.ToString())} >>\nstream\n{testo}\nendstream");
            oggetti.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {oggetti.Count} 0 R >>");
            figli.Add(oggetti.Count + " 0 R");
        }
        oggetti[1] = $"<< /Type /Pages /Kids [{string.Join(" ", figli)}] /Count {figli.Count} >>";
        return Scrivi(oggetti);
    }

    // The pages of the files in order, in one file.
    public static byte[] Unisci(IEnumerable<byte[]> files)
    {
        var oggetti = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", "" };
        var figli = new List<string>();
        foreach (byte[] file in files)
        {
            int scarto = oggetti.Count;
            foreach (Match m in Regex.Matches(Latin1.GetString(file), @"(\d+) 0 obj\s*(.*?)\s*endobj", RegexOptions.Singleline))
            {
                string corpo = m.Groups[2].Value;
                int inizioStream = corpo.IndexOf("stream", StringComparison.Ordinal);
                string dizionario = inizioStream < 0 ? corpo : corpo.Substring(0, inizioStream);
                dizionario = Regex.Replace(dizionario, @"(\d+) 0 R", r => (int.Parse(r.Groups[1].Value) + scarto) + " 0 R");
                if (Regex.IsMatch(dizionario, @"/Type\s*/Page\b"))
                {
                    dizionario = Regex.Replace(dizionario, @"/Parent \d+ 0 R", "/Parent 2 0 R");
                    figli.Add((int.Parse(m.Groups[1].Value) + scarto) + " 0 R");
                }
                int n = int.Parse(m.Groups[1].Value) + scarto;
                while (oggetti.Count < n) oggetti.Add("null");
                oggetti[n - 1] = dizionario + (inizioStream < 0 ? "" : corpo.Substring(inizioStream));
            }
        }
        oggetti[1] = $"<< /Type /Pages /Kids [{string.Join(" ", figli)}] /Count {figli.Count} >>";
        return Scrivi(oggetti);
    }

    static byte[] Scrivi(List<string> oggetti)
    {
        var pdf = new StringBuilder("%PDF-1.4\n");
        var posizioni = new List<int>();
        for (int i = 0; i < oggetti.Count; i++)
        {
            posizioni.Add(Latin1.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{oggetti[i]}\nendobj\n");
        }
        int xref = Latin1.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {oggetti.Count + 1}\n0000000000 65535 f \n");
        foreach (int p in posizioni) pdf.Append(p.ToString("0000000000")).Append(" 00000 n \n");
        pdf.Append($"trailer\n<< /Size {oggetti.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Latin1.GetBytes(pdf.ToString());
    }
}
