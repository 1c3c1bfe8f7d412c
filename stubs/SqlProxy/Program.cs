// Stand-in for the ERP's SQL Server: a proxy between the MariaDB ODBC driver and MariaDB that gives
// the T-SQL the program sends the meaning SQL Server gives it, and nothing more:
//  - SELECT TOP (n) / TOP(n) ... becomes SELECT ... LIMIT n;
//  - the catalog query of Connessione.ChiaviTabella (sys.columns, sys.indexes, OBJECT_ID) is answered
//    from information_schema with the same column names: NOT NULL columns that belong to an index;
//  - count(...) and max(...) + 1 scalars come back as 32-bit integers, as SQL Server's INT (through the
//    function int32 that the start script creates);
//  - 'True'/'False' written into a BIT column is stored as 1/0.
// It rewrites the text of plain and prepared queries; MariaDB must run without TLS.
// Usage: SqlProxy <listen port> <MariaDB host> <MariaDB port> <BIT columns, comma separated>
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

int porta = int.Parse(args[0]);
string hostDb = args[1];
int portaDb = int.Parse(args[2]);
var colonneBit = new HashSet<string>((args.Length > 3 ? args[3] : "").Split(',', StringSplitOptions.RemoveEmptyEntries), StringComparer.OrdinalIgnoreCase);

var ascolto = new TcpListener(IPAddress.Loopback, porta);
ascolto.Start();
Console.WriteLine($"SqlProxy 127.0.0.1:{porta} -> {hostDb}:{portaDb}");
while (true)
{
    TcpClient cliente = await ascolto.AcceptTcpClientAsync();
    _ = Task.Run(() => new Sessione(cliente, hostDb, portaDb, colonneBit).Esegui());
}

class Sessione(TcpClient cliente, string hostDb, int portaDb, HashSet<string> colonneBit)
{
    public async Task Esegui()
    {
        using var db = new TcpClient();
        try
        {
            await db.ConnectAsync(hostDb, portaDb);
            var c = cliente.GetStream();
            var s = db.GetStream();
            await Task.WhenAny(Copia(c, s, true), Copia(s, c, false));
        }
        catch { }
        finally { cliente.Close(); }
    }

    async Task Copia(Stream da, Stream a, bool versoDb)
    {
        var testa = new byte[4];
        while (true)
        {
            await da.ReadExactlyAsync(testa);
            int lunghezza = testa[0] | testa[1] << 8 | testa[2] << 16;
            var corpo = new byte[lunghezza];
            await da.ReadExactlyAsync(corpo);
            if (versoDb && testa[3] == 0 && lunghezza > 0 && (corpo[0] == 0x03 || corpo[0] == 0x16))
            {
                string sql = Encoding.UTF8.GetString(corpo, 1, lunghezza - 1);
                string nuovo = Riscrivi(sql);
                if (nuovo != sql)
                {
                    corpo = [corpo[0], .. Encoding.UTF8.GetBytes(nuovo)];
                    lunghezza = corpo.Length;
                    testa = [(byte)lunghezza, (byte)(lunghezza >> 8), (byte)(lunghezza >> 16), 0];
                }
            }
            await a.WriteAsync(testa);
            await a.WriteAsync(corpo);
            await a.FlushAsync();
        }
    }

    string Riscrivi(string sql)
    {
        var top = Regex.Match(sql, @"^(\s*select\s+)top\s*\(?\s*(\d+)\s*\)?\s*", RegexOptions.IgnoreCase);
        if (top.Success)
            return sql.Substring(0, top.Groups[1].Index + top.Groups[1].Length) + sql.Substring(top.Index + top.Length).TrimEnd(' ', ';', '\r', '\n') + " LIMIT " + top.Groups[2].Value;

        var scalare = Regex.Match(sql, @"^(\s*select\s+)(count\s*\([^)]*\)|max\s*\([^)]*\)\s*\+\s*1)(\s+from\s.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        if (scalare.Success)
            return scalare.Groups[1].Value + "int32(" + scalare.Groups[2].Value + ")" + scalare.Groups[3].Value;

        var catalogo = Regex.Match(sql, @"from\s+sys\.columns.*OBJECT_ID\('((?:[^']|'')*)'\)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        if (catalogo.Success)
        {
            string tabella = catalogo.Groups[1].Value.Replace("[", "").Replace("]", "");
            return "SELECT c.ORDINAL_POSITION AS COLUMN_ID, c.COLUMN_NAME AS COLUMN_NAME, c.DATA_TYPE AS DATA_TYPE, c.NUMERIC_PRECISION AS [PRECISION], " +
                   "c.NUMERIC_SCALE AS SCALE, 0 AS NULLABLE, c.CHARACTER_MAXIMUM_LENGTH AS MAX_LENGTH, c.COLUMN_TYPE AS [TYPE_NAME], s.INDEX_NAME AS CONSTRAINT_NAME, " +
                   "(c.EXTRA LIKE '%auto_increment%') AS IS_IDENTITY FROM information_schema.COLUMNS c JOIN information_schema.STATISTICS s " +
                   "ON s.TABLE_SCHEMA = c.TABLE_SCHEMA AND s.TABLE_NAME = c.TABLE_NAME AND s.COLUMN_NAME = c.COLUMN_NAME " +
                   $"WHERE c.TABLE_SCHEMA = DATABASE() AND c.TABLE_NAME = LOWER('{tabella}') AND c.IS_NULLABLE = 'NO' ORDER BY c.ORDINAL_POSITION";
        }

        if (colonneBit.Count > 0)
        {
            // UPDATE t SET col = 'True', ...
            if (Regex.IsMatch(sql, @"^\s*update\s", RegexOptions.IgnoreCase))
                return Regex.Replace(sql, @"(?<![\w'])(\[?(\w+)\]?\s*=\s*)'(True|False)'", m =>
                    colonneBit.Contains(m.Groups[2].Value) ? m.Groups[1].Value + (m.Groups[3].Value == "True" ? "1" : "0") : m.Value, RegexOptions.IgnoreCase);
            // INSERT INTO t (col, ...) VALUES (value, ...)
            var ins = Regex.Match(sql, @"^(\s*insert\s+into\s+\S+\s*\()([^)]*)(\)\s*values\s*\()(.*)\)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (ins.Success)
            {
                string[] colonne = ins.Groups[2].Value.Split(',');
                List<string> valori = Dividi(ins.Groups[4].Value);
                if (colonne.Length == valori.Count)
                {
                    for (int k = 0; k < colonne.Length; k++)
                    {
                        string v = valori[k].Trim();
                        if (colonneBit.Contains(colonne[k].Trim(' ', '[', ']')) && (v == "'True'" || v == "'False'"))
                            valori[k] = v == "'True'" ? " 1" : " 0";
                    }
                    return ins.Groups[1].Value + ins.Groups[2].Value + ins.Groups[3].Value + string.Join(",", valori) + ")";
                }
            }
        }
        return sql;
    }

    // Splits a VALUES list at the commas outside quotes.
    static List<string> Dividi(string valori)
    {
        var parti = new List<string>();
        var corrente = new StringBuilder();
        bool inStringa = false;
        foreach (char ch in valori)
        {
            if (ch == '\'') inStringa = !inStringa;
            if (ch == ',' && !inStringa) { parti.Add(corrente.ToString()); corrente.Clear(); }
            else corrente.Append(ch);
        }
        parti.Add(corrente.ToString());
        return parti;
    }
}
