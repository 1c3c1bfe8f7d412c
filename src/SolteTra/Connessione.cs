/*
 * Data access over one ODBC connection that reads and writes company tables, most of whose
 * physical names are the entity name with the company code appended. Lookups open the shared
 * connection and run a SELECT. They hand the reader to two reflection mappers, which copy each
 * column into the same-named property and stamp the company code on the entity. Most writes go
 * through the generic QueryInsert and QueryUpdate, which build the statement from the entity's
 * public properties inside a transaction of their own. The Salva overloads choose between them
 * with a count query on the key. Each public method that reaches the database opens and closes the
 * shared connection itself, so calls run one after another and never share a transaction.
 */
using SolteTra.GeSp.Unit;
using RaltaRo.Classi.RentriDB.Unit;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Linq;
using System.Reflection;

namespace SolteTra
{
    /// <summary>
    /// Instances hold one OdbcConnection for their whole life. Most writes report their outcome as
    /// the string OK or as ERR| followed by the exception message. Lookups and inserts made through
    /// QueryInsert report failures by throwing instead.
    /// </summary>
    public class Connessione
    {
        private RENTRI_BLOCCHI I_Blocco = new RENTRI_BLOCCHI();
        private RENTRIFIR_GENERATI I_RentriFIR = new RENTRIFIR_GENERATI();
        /// <summary>
        /// Every method works on this one connection: it opens it, does its work and closes it
        /// again. OdbcConnection.Open throws on a connection that is already open. So a method that
        /// calls another, as Salva calls VerificaEsistenza and then Aggiorna, relies on the inner
        /// call leaving it closed before the outer step reopens it.
        /// </summary>
        private OdbcConnection? I_Connessione = new OdbcConnection();

        /// <summary>
        /// Only stores the connection string. Nothing reaches the server until the first method
        /// runs VerificaConnessione or opens the connection.
        /// </summary>
        public Connessione(string stringaConnessione)
        {
            I_Connessione.ConnectionString = stringaConnessione;
        }

        #region GENERALI
        /// <summary>
        /// Checks that a connection string is set and that the server accepts it, by doing one open
        /// and one close. An already open connection is closed first, because Open would throw on
        /// it. For the same reason it must not be called while another step of this instance holds
        /// the connection open, for example inside a transaction. Callers still open the connection
        /// themselves right after it returns.
        /// </summary>
        private void VerificaConnessione()
        {
            if (I_Connessione == null || string.IsNullOrEmpty(I_Connessione.ConnectionString))
            {
                throw new Exception("Parametro connessione non assegnato");
            }
            else
            {
                try
                {
                    if (I_Connessione.State == ConnectionState.Open)
                    {
                        I_Connessione.Close();
                    }
                    I_Connessione.Open();
                    I_Connessione.Close();
                }
                catch (Exception e)
                {
                    // Only the driver's message text is carried over, prefixed with Connessione
                    // Fallita; the caught exception is not attached as InnerException.
                    throw new Exception("Connessione Fallita: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Builds a bracketed identifier from the entity name followed by the company code,
        /// doubling each closing bracket so the code cannot end the identifier early. Example:
        /// RIF_MOVIM with company 01 gives [RIF_MOVIM01], and a code a]b gives [RIF_MOVIMa]]b]. A
        /// null company code adds nothing, so the bare entity name is used inside the brackets.
        /// </summary>
        private static string Tabella(string nome, string? ditta)
        {
            return "[" + (nome + ditta).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Loads a whole company table into a DataTable, choosing the table from the type argument:
        /// RE_UNILOC or RIFI_REGISTRINUMER. Null is returned both when the table has no rows and
        /// when filling fails, since the catch swallows the error. Callers therefore cannot tell an
        /// empty table from a failed query.
        /// </summary>
        public DataTable CercaDataTable<T>(string ditta)
        {
            DataTable risultato = new DataTable();
            VerificaConnessione();
            // VerificaConnessione leaves the connection closed, so it is opened here for the
            // query.
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            // The type argument is only compared, never instantiated; it just picks which SELECT
            // text the command gets.
            if (typeof(T) == typeof(RE_UNILOC))
            {
                comando.CommandText = "SELECT * FROM " + Tabella("RE_UNILOC", ditta);
            }
            else if (typeof(T) == typeof(RIFI_REGISTRINUMER))
            {
                comando.CommandText = "SELECT * FROM " + Tabella("RIFI_REGISTRINUMER", ditta);
            }
            DataSet dsDati = new DataSet();
            OdbcDataAdapter odbcDA = new OdbcDataAdapter();
            try
            {
                odbcDA.SelectCommand = comando;
                odbcDA.Fill(dsDati);
                // For a SELECT, Fill creates the result table even when no row comes back, so
                // Tables[0] exists and only the row count decides between returning it and
                // returning null.
                if (dsDati.Tables[0].Rows.Count > 0)
                {
                    risultato = dsDati.Tables[0];
                }
                else
                {
                    risultato = null;
                }
            }
            catch (Exception ex)
            {
                risultato = null;
            }
            finally
            {
                odbcDA.Dispose();
                // Closing in finally lets the next method open the connection again whether the
                // fill worked or not.
                I_Connessione.Close();
            }
            return risultato;
        }

        /// <summary>
        /// Reads the RIF_MOVIM rows of one series whose RIFNUMMOV is at least the given number (0
        /// by default) and maps each row onto a new T by column name. Mapping switches on the
        /// property type's Name, so only String, Int64, Int32, Decimal and DateTime properties are
        /// filled. A Nullable&lt;int&gt; property has the Name Nullable`1 and, like Boolean, keeps
        /// its default.
        /// </summary>
        public List<T> CercaGenerico<T>(string ditta, int RIF_ANNO, int RIFSERIE, int RIFNUMMOV = 0) where T : class, new()
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            // The company code goes through Tabella, while the numeric filters are plain ints
            // interpolated into the text with no quoting.
            comando.CommandText = $"SELECT * FROM {Tabella("RIF_MOVIM", ditta)} WHERE RIFSERIE={RIFSERIE} and RIFNUMMOV >= {RIFNUMMOV}";
            // The reader keeps the connection busy until it is closed below, so nothing else may
            // use this instance's connection while the rows are read.
            OdbcDataReader dataReader = comando.ExecuteReader();
            List<T> lRisultati = new List<T>();
            while (dataReader.Read())
            {
                var oggettoDaAggiungere = new T();
                for (int i = 0; i < dataReader.FieldCount; i++)
                {
                    PropertyInfo proprietà = null;
                    try
                    {
                        // GetProperty with only a name matches a public property case-sensitively
                        // and returns null when none matches, so such columns are skipped. The
                        // empty catch covers AmbiguousMatchException, which is raised when more
                        // than one public property has that name.
                        proprietà = oggettoDaAggiungere.GetType().GetProperty(dataReader.GetName(i));
                    }
                    catch (Exception) { }
                    if (proprietà != null)
                    {
                        var valore = dataReader.GetValue(i);
                        // DBNull columns are skipped, so the property keeps whatever the
                        // parameterless constructor gave it.
                        if (valore != DBNull.Value)
                        {
                            switch (proprietà.PropertyType.Name)
                            {
                                case "String":
                                    // Trimming drops the trailing blanks that fixed-width char
                                    // columns bring back.
                                    proprietà.SetValue(oggettoDaAggiungere, valore == null ? null : valore.ToString()?.Trim());
                                    break;
                                case "Int64":
                                    // The value is turned into text and parsed back into the
                                    // property's type. This lets a column of another numeric type
                                    // feed an Int64 or Int32 property, as long as its text is a
                                    // whole number.
                                    proprietà.SetValue(oggettoDaAggiungere, Convert.ToInt64(valore.ToString()));
                                    break;
                                case "Int32":
                                    proprietà.SetValue(oggettoDaAggiungere, Convert.ToInt32(valore.ToString()));
                                    break;
                                case "Decimal":
                                    proprietà.SetValue(oggettoDaAggiungere, Convert.ToDecimal(valore.ToString()));
                                    break;
                                case "DateTime":
                                    // Dates also go through text, so they round-trip through the
                                    // current culture's date format.
                                    proprietà.SetValue(oggettoDaAggiungere, Convert.ToDateTime(valore == null ? null : valore.ToString()?.Trim()));
                                    break;
                            }
                        }
                    }
                }
                lRisultati.Add(oggettoDaAggiungere);
            }
            dataReader.Close();
            I_Connessione.Close();
            return lRisultati;
        }

        /// <summary>
        /// Maps every remaining row of an open reader onto a new T, matching columns to public
        /// properties by exact name. Objects that implement IoggettoDB get the company code, so
        /// later saves hit the same company table. Lookup and conversion failures do not stop the
        /// work: they are appended to one message and mapping goes on over all rows. At the end a
        /// single Exception carries the whole text, so one bad value means no list is returned at
        /// all. The caller owns the reader and closes it.
        /// </summary>
        private List<T> ValorizzaListaDaDataReader<T>(string ditta, OdbcDataReader dataReader) where T : new()
        {
            List<T> lRisultati = new List<T>();
            string errorString = string.Empty;
            while (dataReader.Read())
            {
                var oggettoDaAggiungere = new T();
                //verifico se Classe implementa interfaccia
                if (oggettoDaAggiungere is IoggettoDB)
                {
                    IoggettoDB _oggetto = (IoggettoDB)oggettoDaAggiungere;
                    // DITTA is set before the columns are copied, so a result column named DITTA
                    // would overwrite it.
                    _oggetto.DITTA = ditta;
                }
                for (int i = 0; i < dataReader.FieldCount; i++)
                {
                    PropertyInfo? proprietà = null;
                    try
                    {
                        proprietà = oggettoDaAggiungere.GetType().GetProperty(dataReader.GetName(i));
                    }
                    catch (Exception e)
                    {
                        // A failed lookup is only recorded; proprietà stays null, so the value
                        // step below does nothing for this column.
                        errorString += $"errore ricerca proprietà oggetto {typeof(T)} - colonna {dataReader.GetName(i)}: {e.Message} ";
                    }

                    try
                    {
                        var valore = dataReader.GetValue(i);
                        if (proprietà != null)
                        {
                            if (valore != null && valore != DBNull.Value)
                            {
                                //mi creo il tipo, in caso di null in caso
                                Type t = proprietà.PropertyType.IsGenericType ? Nullable.GetUnderlyingType(proprietà.PropertyType) : proprietà.PropertyType;
                                // For a Nullable<T> property the switch works on the underlying
                                // type: a DateTime? property gives TypeCode.DateTime. For any
                                // other generic type GetUnderlyingType returns null, and
                                // GetTypeCode then gives TypeCode.Empty, which falls into the
                                // default branch.
                                TypeCode typeCode = Type.GetTypeCode(t);
                                switch (typeCode)
                                {
                                    case TypeCode.String:
                                        // Strings are trimmed here as in CercaGenerico, removing
                                        // fixed-width padding.
                                        proprietà.SetValue(oggettoDaAggiungere, valore.ToString()?.Trim());
                                        break;
                                    case TypeCode.Int64:
                                        proprietà.SetValue(oggettoDaAggiungere, Convert.ToInt32(valore.ToString()));
                                        break;
                                    case TypeCode.Int32:
                                        proprietà.SetValue(oggettoDaAggiungere, Convert.ToInt32(valore.ToString()));
                                        break;
                                    case TypeCode.Decimal:
                                        // Decimals are parsed from their text in the current
                                        // culture, the same culture that produced that text in
                                        // ToString.
                                        proprietà.SetValue(oggettoDaAggiungere, Convert.ToDecimal(valore.ToString()));
                                        break;
                                    case TypeCode.DateTime:
                                        proprietà.SetValue(oggettoDaAggiungere, Convert.ToDateTime(valore?.ToString()?.Trim()));
                                        break;
                                    case TypeCode.Boolean:
                                        // Booleans are stored as the driver returned them, with no
                                        // conversion, so the column has to come back as bool, as a
                                        // bit column does.
                                        proprietà.SetValue(oggettoDaAggiungere, valore);
                                        break;
                                    default:
                                        // The exception thrown here is caught just below, so an
                                        // unexpected property type becomes one entry in the error
                                        // text and the remaining columns are still mapped.
                                        throw new Exception("proprietà di tipo " + proprietà.PropertyType.Name + " non previsto");
                                }
                            }
                            else
                            {
                                //qui tutti gli altri tipi devono rimanere di default perchè null 
                                proprietà.SetValue(oggettoDaAggiungere, null);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The message names the property when it was found; otherwise it says the
                        // property stayed null.
                        errorString += proprietà != null ? $"errore valorizzazione proprietà oggetto {typeof(T)} - proprietà {proprietà.Name}: {e.Message} " : $"errore valorizzazione proprietà oggetto {typeof(T)} - proprietà rimasta a null";
                    }
                }
                lRisultati.Add(oggettoDaAggiungere);
            }
            // The check runs only after every row has been read, so the text lists every failing
            // row and column, not only the first.
            if (errorString != string.Empty)
            {
                throw new Exception(errorString);
            }
            return lRisultati;
        }

        /// <summary>
        /// Does what ValorizzaListaDaDataReader does but for at most one row. It reads once, so
        /// extra matching rows are ignored, and an empty result returns default, which is null for
        /// the class entities used here. A DBNull column resets only Nullable&lt;&gt; properties to
        /// null; other properties keep their constructor value. Collected errors are thrown
        /// together after the row is mapped, discarding the object.
        /// </summary>
        private T? ValorizzaOggettoDaDataReader<T>(string ditta, OdbcDataReader dataReader) where T : new()
        {
            T? risultato = default;
            string errorString = string.Empty;

            if (dataReader.Read())
            {
                // The object exists only when a row was read; that is how the lookups built on
                // this method return null for a missing key.
                risultato = Activator.CreateInstance<T>();
                if (risultato is IoggettoDB)
                {
                    IoggettoDB _oggetto = (IoggettoDB)risultato;
                    _oggetto.DITTA = ditta;
                }

                for (int i = 0; i < dataReader.FieldCount; i++)
                {
                    PropertyInfo? proprietà = null;
                    try
                    {
                        proprietà = risultato.GetType().GetProperty(dataReader.GetName(i));
                    }
                    catch (Exception e)
                    {
                        errorString += $"errore ricerca proprietà oggetto {risultato.GetType()} - colonna {dataReader.GetName(i)}: {e.Message} ";
                        // Unlike the list mapper, a failed property lookup skips the column
                        // outright instead of trying its value.
                        continue;
                    }

                    try
                    {
                        var valore = dataReader.GetValue(i);
                        if (proprietà != null)
                        {
                            if (valore != null && valore != DBNull.Value)
                            {
                                //mi creo il tipo, in caso di null in caso
                                Type t = proprietà.PropertyType.IsGenericType ? Nullable.GetUnderlyingType(proprietà.PropertyType) : proprietà.PropertyType;
                                TypeCode typeCode = Type.GetTypeCode(t);
                                switch (typeCode)
                                {
                                    case TypeCode.String:
                                        // Trimmed like the other string mappings.
                                        proprietà.SetValue(risultato, valore.ToString()?.Trim());
                                        break;
                                    case TypeCode.Int64:
                                        proprietà.SetValue(risultato, Convert.ToInt32(valore.ToString()));
                                        break;
                                    case TypeCode.Int32:
                                        proprietà.SetValue(risultato, Convert.ToInt32(valore.ToString()));
                                        break;
                                    case TypeCode.Decimal:
                                        proprietà.SetValue(risultato, Convert.ToDecimal(valore.ToString()));
                                        break;
                                    case TypeCode.DateTime:
                                        proprietà.SetValue(risultato, Convert.ToDateTime(valore?.ToString()?.Trim()));
                                        break;
                                    case TypeCode.Boolean:
                                        // Stored as returned by the driver, so the column has to
                                        // come back as bool.
                                        proprietà.SetValue(risultato, valore);
                                        break;
                                    default:
                                        throw new Exception("proprietà di tipo " + proprietà.PropertyType.Name + " non previsto");
                                }
                            }
                            else
                            {
                                //qui tutti gli altri tipi devono rimanere di default perchè null
                                if (proprietà.PropertyType.IsGenericType && proprietà.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                                {
                                    // Se il tipo è generico e del tipo nullable
                                    proprietà.SetValue(risultato, null);
                                }
                                // continue only ends this column early; the loop would move to the
                                // next column anyway.
                                continue;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        errorString += proprietà != null ? $"errore valorizzazione proprietà oggetto {typeof(T)} - proprietà {proprietà.Name}: {e.Message} " : $"errore valorizzazione proprietà oggetto {typeof(T)} - proprietà rimasta a null";
                    }

                }
            }

            // Even when a row was mapped, any collected error throws and the object is lost.
            if (errorString != string.Empty)
            {
                throw new Exception(errorString);
            }

            return risultato;
        }

        /// <summary>
        /// Runs arbitrary SQL text inside a transaction of its own, committing on success and
        /// rolling back on any exception. It reports OK or ERR| with the driver's message and says
        /// nothing about how many rows were affected.
        /// </summary>
        public string ExecuteNonQuerySecco(string query)
        {
            string risultato = string.Empty;
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            I_Connessione?.Open();
            OdbcTransaction? transazione = I_Connessione.BeginTransaction();
            try
            {
                comando.Transaction = transazione;
                comando.CommandText = query;
                comando.ExecuteNonQuery();
                transazione.Commit();
                risultato = "OK";
            }
            catch (Exception ex)
            {
                transazione.Rollback();
                risultato = "ERR|" + ex.Message;
            }
            finally
            {
                I_Connessione.Close();
            }

            return risultato;
        }

        /// <summary>
        /// Builds and runs an UPDATE for the object's table from all its public properties plus the
        /// caller's WHERE text, inside one transaction. DITTA, RIF_RENTRI on RIF_MOVIM (filled by
        /// the join in the movement queries) and any key column found by ChiaviTabella are left out
        /// of SET. Strings are quoted with doubled apostrophes, decimals use a dot, booleans go in
        /// as 'True' or 'False', dates are bound as ? parameters, and other values are written as
        /// their ToString text. The statement is logged before it runs, and the method returns OK
        /// or ERR| with the message after a rollback.
        /// </summary>
        private string QueryUpdate<T>(T oggettoDB, string whereClause) where T : new()
        {
            string risultato = "";
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            I_Connessione?.Open();

            OdbcTransaction? transazione = I_Connessione.BeginTransaction();
            Dictionary<string, string?> chiaviTabella = new Dictionary<string, string?>();
            string errore = string.Empty;

            try
            {
                comando.Transaction = transazione;
                string tableName = typeof(T).Name;
                // For IoggettoDB entities both the UPDATE target and the catalog lookup use name
                // plus company code. The lookup gets the unbracketed concatenation, for example
                // RE_UNILOC01, because ChiaviTabella quotes it as a string literal for OBJECT_ID.
                if (oggettoDB is IoggettoDB)
                {
                    IoggettoDB _oggetto = (IoggettoDB)oggettoDB;
                    risultato += "UPDATE " + Tabella(tableName, _oggetto.DITTA) + " SET ";
                    // ChiaviTabella runs on this same command and transaction before any ?
                    // parameter is added, so the catalog query goes out with an empty parameter
                    // list. Calling it after the loop would send the date parameters along with
                    // the catalog query.
                    chiaviTabella = ChiaviTabella(tableName + _oggetto.DITTA, comando);
                }
                else
                {
                    // Without IoggettoDB the plain type name is used, with no brackets and no
                    // company code.
                    risultato += "UPDATE " + tableName + " SET ";
                    chiaviTabella = ChiaviTabella(tableName, comando);
                }
                // The order of GetProperties sets both the column order in SET and the order of
                // the date parameters. Each ? is appended in the same step that adds its
                // parameter, so the positional ODBC binding lines up.
                foreach (PropertyInfo property in typeof(T).GetProperties())
                {
                    //escludo acora DITTA anche se per ora non è previsto l'utilizzo del campo
                    if (property.Name == "DITTA")
                    {
                        continue;
                    }
                    //escludo acora RIF_RENTRI che è in join
                    if (property.Name == "RIF_RENTRI" && tableName == "RIF_MOVIM")
                    {
                        continue;
                    }
                    //escludo le colonne chiave della tabella
                    if (chiaviTabella.Keys.Contains(property.Name))
                    {
                        continue;
                    }

                    // Any null value, whatever its type, is written as = null, so a null string or
                    // a null DateTime? clears the column.
                    object? value = property.GetValue(oggettoDB);
                    if (value != null)
                    {
                        if (property.PropertyType == typeof(string))
                        {
                            // Doubling apostrophes keeps the literal closed; for example l'anno is
                            // written as 'l''anno'.
                            risultato += $"{property.Name} = '{value.ToString()?.Replace("'", "''")}',";
                        }
                        else if (property.PropertyType == typeof(DateTime?) || property.PropertyType == typeof(DateTime))
                        {
                            // Dates are the only values bound as parameters. ODBC matches ?
                            // markers by position, so the parameter name given to AddWithValue is
                            // not used for matching.
                            risultato += $"{property.Name} = ? ,";
                            DateTime? valoreData = (DateTime?)value;

                            if (valoreData.HasValue)
                            {
                                DateTime dt = valoreData.Value;

                                //verifico se data inizia con il valore minimo
                                // A DateTime left at its minimum value formats in "O" as
                                // "0001-01-01T00:00:00.0000000", so an unset date is written as
                                // NULL instead of year 1. The insert path has no such check and
                                // passes the value through.
                                if (dt.ToString("O").StartsWith("0001-01-01T"))
                                    comando.Parameters.AddWithValue(property.Name, DBNull.Value);
                                else
                                {
                                    //tolgo i millisecondi in quanto si differenziano e il lato server non valorizza
                                    dt = dt.AddMilliseconds(-dt.Millisecond);
                                    // Subtracting the millisecond part keeps whole seconds:
                                    // 10:15:30.750 becomes 10:15:30.000. Ticks below one
                                    // millisecond are left as they are.
                                    comando.Parameters.AddWithValue(property.Name, dt);
                                }
                            }
                            else
                            {
                                comando.Parameters.AddWithValue(property.Name, DBNull.Value);
                            }
                        }
                        else if (property.PropertyType == typeof(decimal))
                        {
                            // Decimals are written unquoted, with a comma from the current culture
                            // turned into a dot: 12,50 becomes 12.50.
                            risultato += $"{property.Name} = {value?.ToString()?.Replace(",", ".")},";
                        }
                        else if (property.PropertyType == typeof(bool))
                        {
                            // bool.ToString gives True or False, so true is written as 'True'.
                            risultato += $"{property.Name} = '{value.ToString()}',";
                        }
                        else
                        {
                            // Ints, longs and any other type fall back to their ToString text,
                            // unquoted.
                            risultato += $"{property.Name} = {value},";
                        }
                    }
                    else
                        risultato += $"{property.Name} = null,";
                }
                //Tolgo ultima virgola
                risultato = risultato.Remove(risultato.Length - 1);
                //aggiungo where clause
                risultato += " " + whereClause;
                // After the trailing comma of the last SET item is removed, the caller's text is
                // appended after a space, so it has to begin with WHERE.
                comando.CommandText = risultato;
                // The full statement is logged before it runs; date values are missing from the
                // text because they travel as parameters.
                BrireRa.Classi.Common.Funzioni.ScriviLog(risultato, "S");
                comando.ExecuteNonQuery();
                // Commit the transaction
                transazione.Commit();
                errore = "OK";
            }
            catch (Exception ex)
            {
                // The message is captured before Rollback, and the finally still closes the
                // connection if Rollback itself throws.
                errore = "ERR|" + ex.Message;
                transazione.Rollback();
            }
            finally
            {
                I_Connessione.Close();
            }

            return errore;
        }

        /// <summary>
        /// Builds and runs an INSERT from the object's public properties inside one transaction,
        /// skipping DITTA and, for RIF_MOVIM, the joined RIF_RENTRI. Unlike QueryUpdate it keeps
        /// key columns, since an insert must supply them. Values are rendered as in QueryUpdate. On
        /// failure it rolls back and then throws an Exception whose message is ERR| plus the cause,
        /// so callers never get an ERR| return value, only OK.
        /// </summary>
        private string QueryInsert<T>(T oggettoDB) where T : new()
        {
            string risultato = "";
            string valori = "";
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            I_Connessione?.Open();
            OdbcTransaction transazione = I_Connessione.BeginTransaction();
            string errore = string.Empty;

            try
            {
                comando.Transaction = transazione;
                string tableName = typeof(T).Name;
                // The IoggettoDB case targets the company table; otherwise the bare type name is
                // used without brackets.
                if (oggettoDB is IoggettoDB)
                {
                    IoggettoDB _oggetto = (IoggettoDB)oggettoDB;
                    risultato += "INSERT INTO " + Tabella(tableName, _oggetto.DITTA) + " (";
                }
                else
                {
                    risultato += "INSERT INTO " + tableName + " (";
                }

                valori += "VALUES (";
                foreach (PropertyInfo property in typeof(T).GetProperties())
                {
                    //escludo acora DITTA anche se per ora non è previsto l'utilizzo del campo
                    if (property.Name == "DITTA")
                    {
                        continue;
                    }
                    //escludo acora RIF_RENTRI che è in join
                    if (property.Name == "RIF_RENTRI" && tableName == "RIF_MOVIM")
                    {
                        continue;
                    }

                    // The column list and the VALUES list grow in step, one entry per property, so
                    // the n-th column always pairs with the n-th value.
                    risultato += property.Name + ",";
                    object? value = property.GetValue(oggettoDB);
                    if (value != null)
                    {
                        if (property.PropertyType == typeof(string))
                        {
                            valori += $"'{value.ToString()?.Replace("'", "''")}',";
                        }
                        else if (property.PropertyType == typeof(DateTime?) || property.PropertyType == typeof(DateTime))
                        {
                            // As in QueryUpdate, each date adds one ? to the text and one
                            // positional parameter in the same step.
                            valori += " ?,";
                            
                            DateTime? valoreData = (DateTime?)value;

                            if (valoreData.HasValue)
                            {
                                DateTime dt = valoreData.Value;

                                //tolgo i millisecondi in quanto si differenziano e il lato server non valorizza
                                dt = dt.AddMilliseconds(-dt.Millisecond);
                                // Milliseconds are dropped here just as in QueryUpdate; there is
                                // no minimum-date branch on this path.
                                comando.Parameters.AddWithValue(property.Name, dt);
                            }
                            else
                            {
                                comando.Parameters.AddWithValue(property.Name, DBNull.Value);
                            }
                        }
                        else if (property.PropertyType == typeof(decimal))
                        {
                            // Same decimal rendering as the update: a comma becomes a dot and the
                            // value stays unquoted.
                            valori += $" {value?.ToString()?.Replace(",", ".")},";
                        }
                        else if (property.PropertyType == typeof(bool))
                        {
                            valori += $" '{value.ToString()}',";
                        }
                        else
                        {
                            valori += $" {value},";
                        }
                    }
                    else
                        valori += " null,";
                }
                //Tolgo ultima virgola
                risultato = risultato.Remove(risultato.Length - 1) + ") ";
                // Both lists lose their last comma and are closed. With two properties A = 'a' and
                // B = 1 on company 01 the command becomes INSERT INTO [X01] (A,B) VALUES ('a', 1).
                valori = valori.Remove(valori.Length - 1) + ")";
                comando.CommandText = risultato + valori;
                comando.ExecuteNonQuery();
                // Commit the transaction
                transazione.Commit();
                errore = "OK";
            }
            catch (Exception ex)
            {
                errore = "ERR|" + ex.Message;
                transazione.Rollback();
            }
            finally
            {
                I_Connessione.Close();
            }
            // Throwing after the finally means the connection is already closed when the caller
            // sees the error.
            if (errore != "OK")
            {
                throw new Exception(errore);
            }
            return errore;
        }

        /// <summary>
        /// Returns the columns of the given table that are non-nullable and belong to some index,
        /// read from the SQL Server catalog views. The result is a dictionary whose keys and values
        /// are both the column name, and QueryUpdate uses it to keep those columns out of SET. An
        /// empty dictionary comes back when no column qualifies, when OBJECT_ID does not know the
        /// name, or when the query fails, since the catch swallows the error.
        /// </summary>
        private Dictionary<string, string?> ChiaviTabella(string NomeTabella, OdbcCommand? comando = null)
        {
            Dictionary<string, string?> risultato = new Dictionary<string, string?>();
            // The table name is the only value spliced into this text; its apostrophes are doubled
            // for the string literal passed to OBJECT_ID.
            string query = "SELECT    c.column_id AS COLUMN_ID, c.[name] AS COLUMN_NAME, t.system_type_id AS DATA_TYPE, c.[precision] AS[PRECISION], c.scale AS SCALE, c.is_nullable AS NULLABLE,    c.max_length AS MAX_LENGTH, t.[name] AS[TYPE_NAME], i.[name] AS CONSTRAINT_NAME, c.is_identity AS IS_IDENTITY FROM    sys.columns c INNER JOIN    sys.types t ON c.user_type_id = t.user_type_id LEFT OUTER JOIN    sys.index_columns ic ON ic.object_id = c.object_id AND ic.column_id = c.column_id LEFT OUTER JOIN    sys.indexes i ON ic.object_id = i.object_id AND ic.index_id = i.index_id WHERE     c.object_id = OBJECT_ID('" + NomeTabella?.Replace("'", "''") + "') AND c.is_nullable = 0 AND i.[name] IS NOT NULL ORDER BY c.column_id";
            DataTable dt = new DataTable();
            bool closeConnessione = false;

            // A caller can pass its own command so the lookup runs on that command's open
            // connection and transaction. Without one, a fresh command is made on the shared
            // connection.
            if (comando == null)
            {
                comando = new OdbcCommand();
            }

            comando.Connection = I_Connessione;
            // The connection is opened only when it was found closed, and closeConnessione records
            // that. The method then never closes a connection that the caller opened and is still
            // using inside a transaction.
            if (I_Connessione.State != System.Data.ConnectionState.Open)
            {
                I_Connessione.Open();
                closeConnessione = true;
            }
            comando.CommandText = query;
            DataSet dsDati = new DataSet();
            OdbcDataAdapter odbcDA = new OdbcDataAdapter();
            try
            {
                odbcDA.SelectCommand = comando;
                odbcDA.Fill(dsDati);
                if (dsDati.Tables[0].Rows.Count > 0)
                {
                    dt = dsDati.Tables[0];
                    foreach (DataRow dataRow in dt.Rows)
                    {
                        // Only the keys are read by QueryUpdate; the value just repeats the name.
                        risultato.Add(dataRow["COLUMN_NAME"].ToString(), dataRow["COLUMN_NAME"].ToString());
                    }
                }
                else
                {
                    dt = null;
                }
            }
            catch (Exception ex)
            {
                dt = null;
            }
            finally
            {
                odbcDA.Dispose();
                if (closeConnessione)
                {
                    I_Connessione.Close();
                }
            }
            return risultato;
        }
        #endregion
        #region METODI

        #region METODI RIF_LOGMOV

        /// <summary>
        /// Log rows are only inserted. QueryInsert throws on failure, so when this returns, the
        /// result is OK.
        /// </summary>
        public string Aggiungi(RIF_LOGMOV daInserire)
        {
            return QueryInsert(daInserire);
        }
        #endregion

        #region METODI RENTRI_CICLI

        /// <summary>
        /// Looks up one export cycle by Id in the company's RENTRI_CICLI table. The Id is bound as
        /// a parameter, and a null Id is sent as an empty string. Returns null when no row matches;
        /// a mapping error closes the reader and connection and is rethrown with a prefix.
        /// </summary>
        public RENTRI_CICLI CercaCicloEsportazione(string ditta, string id)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"select * from {Tabella("RENTRI_CICLI", ditta)} where Id=?";
            comando.Parameters.AddWithValue("Id", id ?? string.Empty);
            OdbcDataReader dataReader = comando.ExecuteReader();
            RENTRI_CICLI ciclo = new RENTRI_CICLI();
            try
            {
                // The object created above is replaced by the mapper's result, which is null when
                // no row came back.
                ciclo = ValorizzaOggettoDaDataReader<RENTRI_CICLI>(ditta, dataReader);
            }
            catch (Exception e)
            {
                dataReader.Close();
                I_Connessione.Close();
                throw new Exception("Errore nella ricerca del ciclo di esportazione " + e.Message);
            }
            dataReader.Close();
            I_Connessione.Close();
            return ciclo;
        }

        /// <summary>
        /// Returns the first cycle of the register that has conservazione = 1; further matches are
        /// ignored because the mapper reads one row. The register code is an int written straight
        /// into the SQL text.
        /// </summary>
        public RENTRI_CICLI CercaCicloEsportazioneRegistroPerConservazione(string ditta, int codRegistro)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"select * from {Tabella("RENTRI_CICLI", ditta)} where Registro={codRegistro} and conservazione = 1";
            OdbcDataReader dataReader = comando.ExecuteReader();
            RENTRI_CICLI ciclo = new RENTRI_CICLI();
            try
            {
                ciclo = ValorizzaOggettoDaDataReader<RENTRI_CICLI>(ditta, dataReader);
            }
            catch (Exception e)
            {
                dataReader.Close();
                I_Connessione.Close();
                throw new Exception("Errore nella ricerca del ciclo di esportazione " + e.Message);
            }
            dataReader.Close();
            I_Connessione.Close();
            return ciclo;
        }

        /// <summary>
        /// Id is the key of RENTRI_CICLI. Its apostrophes are doubled because QueryUpdate splices
        /// this WHERE text into the statement.
        /// </summary>
        public string Aggiorna(RENTRI_CICLI daAggiornare)
        {
            string query = "WHERE Id = '" + daAggiornare.Id?.Replace("'", "''") + "'";
            return QueryUpdate(daAggiornare, query);
        }

        public string Aggiungi(RENTRI_CICLI daInserire)
        {
            return QueryInsert<RENTRI_CICLI>(daInserire);
        }

        /// <summary>
        /// Counts the rows with this Id in the cycle table of the object's own company. The int?
        /// cast unboxes the scalar, so it has to come back as a 32-bit integer, as COUNT does. A
        /// null would make risultato &gt; 0 false.
        /// </summary>
        private bool VerificaEsistenza(RENTRI_CICLI daVerificare)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"select count(Id) from {Tabella("RENTRI_CICLI", daVerificare.DITTA)} where Id = ?";
            comando.Parameters.AddWithValue("Id", daVerificare.Id);
            int? risultato = (int?)comando.ExecuteScalar();
            I_Connessione.Close();
            return risultato > 0;
        }

        /// <summary>
        /// Upsert: a null object or a null Id is rejected with an ERR| string, then the row is
        /// updated when the key exists and inserted otherwise. An empty Id passes this check, while
        /// the RENTRI_BLOCCHI and RENTRIFIR_GENERATI overloads use IsNullOrEmpty. Update failures
        /// come back as ERR| text, while insert failures are thrown by QueryInsert.
        /// </summary>
        public string Salva(RENTRI_CICLI daSalvare)
        {
            if (daSalvare == null)
            {
                return "ERR|l'oggetto passato come parametro è null";
            }
            else if (daSalvare.Id == null)
            {
                return "ERR|l'oggetto passato come parametro non ha una chiave valida";
            }
            else
            {
                if (VerificaEsistenza(daSalvare))
                {
                    return Aggiorna(daSalvare);
                }
                else
                    return Aggiungi(daSalvare);
            }
        }
        #endregion

        #region METODI RIF_DESTI

        /// <summary>
        /// A destination code of 0 means none: null is returned without touching the database.
        /// </summary>
        public RIF_DESTI? CercaDestinatario(string ditta, int pRIFDEST)
        {
            if (pRIFDEST == 0) return null;
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            // The code is an int, so it is written into the text directly.
            comando.CommandText = "SELECT * FROM " + Tabella("RIF_DESTI", ditta) + " WHERE " + " RIFDEST = " + pRIFDEST;
            OdbcDataReader dataReader = comando.ExecuteReader();
            RIF_DESTI? destinatario;
            try
            {
                destinatario = ValorizzaOggettoDaDataReader<RIF_DESTI>(ditta, dataReader);
            }
            catch (Exception e)
            {
                destinatario = null;
                dataReader.Close();
                I_Connessione.Close();
                throw new Exception("Errore nella ricerca del destinatario" + e.Message);
            }
            dataReader.Close();
            I_Connessione.Close();
            return destinatario;
        }
        #endregion

        #region METODI DITTA

        /// <summary>
        /// Reads one company row from the shared Ditta table, which is not per company, matching
        /// CODDIT bound as a parameter. The listed columns are copied by name and DBNull ones are
        /// left unset. CODDIT on the result comes from the argument, not from the row. A missing
        /// company throws Codice ditta non trovato after the reader and connection are closed.
        /// </summary>
        public unitDitta CercaDitta(string ditta)
        {
            
            VerificaConnessione();
            //verifica apertura connessione in caso di stato connessione già aperto
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = "SELECT * FROM Ditta WHERE CODDIT=?";
            comando.Parameters.AddWithValue("CODDIT", ditta ?? string.Empty);
            OdbcDataReader dataReader = comando.ExecuteReader();
            unitDitta unitaDitta;
            if (dataReader.Read())
            {
                unitaDitta = new unitDitta();
                unitaDitta.CODDIT = ditta;
                // RAGDIT, INDIRIZZO, CAP and CITTA are trimmed; PROVI and the CONS_EDOK_ columns
                // below are copied as returned.
                if (!(dataReader["RAGDIT"] == DBNull.Value)) { unitaDitta.RAGDIT = dataReader["RAGDIT"].ToString().Trim(); }
                if (!(dataReader["INDIRIZZO"] == DBNull.Value)) { unitaDitta.INDIRIZZO = dataReader["INDIRIZZO"].ToString().Trim(); }
                if (!(dataReader["CAP"] == DBNull.Value)) { unitaDitta.CAP = dataReader["CAP"].ToString().Trim(); }
                if (!(dataReader["CITTA"] == DBNull.Value)) { unitaDitta.CITTA = dataReader["CITTA"].ToString().Trim(); }
                if (!(dataReader["PROVI"] == DBNull.Value)) { unitaDitta.PROVI = dataReader["PROVI"].ToString(); }
                if (!(dataReader["CONS_EDOK_API"] == DBNull.Value)) { unitaDitta.CONS_EDOK_API = dataReader["CONS_EDOK_API"].ToString(); }
                if (!(dataReader["CONS_EDOK_AUTH"] == DBNull.Value)) { unitaDitta.CONS_EDOK_AUTH = dataReader["CONS_EDOK_AUTH"].ToString(); }
                if (!(dataReader["CONS_EDOK_USER"] == DBNull.Value)) { unitaDitta.CONS_EDOK_USER = dataReader["CONS_EDOK_USER"].ToString(); }
                if (!(dataReader["CONS_EDOK_PWD"] == DBNull.Value)) { unitaDitta.CONS_EDOK_PWD = dataReader["CONS_EDOK_PWD"].ToString(); }
                if (!(dataReader["CONS_EDOK_CUSTOMER_ID"] == DBNull.Value)) { unitaDitta.CONS_EDOK_CUSTOMER_ID = dataReader["CONS_EDOK_CUSTOMER_ID"].ToString(); }
                if (!(dataReader["CONS_EDOK_COMPANY_ID"] == DBNull.Value)) { unitaDitta.CONS_EDOK_COMPANY_ID = dataReader["CONS_EDOK_COMPANY_ID"].ToString(); }
            }
            else
            {
                unitaDitta = null;
                dataReader.Close();
                I_Connessione.Close();
                throw new Exception("Codice ditta non trovato");
            }
            dataReader.Close();
            I_Connessione.Close();
            return unitaDitta;
        }

        /// <summary>
        /// Same pattern as CercaDitta but for the DITTA_RIFI table, with every copied column
        /// trimmed. An unknown code throws the same Codice ditta non trovato message.
        /// </summary>
        public unitDittaRifi CercaDittaRifi(string ditta)
        {
            VerificaConnessione();
            //verifica apertura connessione in caso di stato connessione già aperto
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = "SELECT * FROM DITTA_RIFI WHERE CODDIT=?";
            comando.Parameters.AddWithValue("CODDIT", ditta ?? string.Empty);
            OdbcDataReader dataReader = comando.ExecuteReader();
            unitDittaRifi unitRifi;
            if (dataReader.Read())
            {
                unitRifi = new unitDittaRifi();
                unitRifi.CODDIT = ditta;
                if (!(dataReader["RENTRI_NUM_ISCR"] == DBNull.Value)) { unitRifi.RENTRI_NUM_ISCR = dataReader["RENTRI_NUM_ISCR"].ToString().Trim(); }
                if (!(dataReader["RENTRI_PATH_PDF"] == DBNull.Value)) { unitRifi.RENTRI_PATH_PDF = dataReader["RENTRI_PATH_PDF"].ToString().Trim(); }
                if (!(dataReader["RENTRI_PASSWORD"] == DBNull.Value)) { unitRifi.RENTRI_PASSWORD = dataReader["RENTRI_PASSWORD"].ToString().Trim(); }
                if (!(dataReader["RENTRI_PATH_P12"] == DBNull.Value)) { unitRifi.RENTRI_PATH_P12 = dataReader["RENTRI_PATH_P12"].ToString().Trim(); }
                if (!(dataReader["RIF_ALBO"] == DBNull.Value)) { unitRifi.RIF_ALBO = dataReader["RIF_ALBO"].ToString().Trim(); }
                if (!(dataReader["RIF_TRASPABI"] == DBNull.Value)) { unitRifi.RIF_TRASPABI = dataReader["RIF_TRASPABI"].ToString().Trim(); }
                if (!(dataReader["RENTRI_DEMO"] == DBNull.Value)) { unitRifi.RENTRI_DEMO = dataReader["RENTRI_DEMO"].ToString().Trim(); }
                if (!(dataReader["RENTRI_API_VER"] == DBNull.Value)) { unitRifi.RENTRI_API_VER = dataReader["RENTRI_API_VER"].ToString().Trim(); }
                if (!(dataReader["RENTRI_INVIO"] == DBNull.Value)) { unitRifi.RENTRI_INVIO = dataReader["RENTRI_INVIO"].ToString().Trim(); }
                if (!(dataReader["RENTRI_ORDMOV"] == DBNull.Value)) { unitRifi.RENTRI_ORDMOV = dataReader["RENTRI_ORDMOV"].ToString().Trim(); }
            }
            else
            {
                unitRifi = null;
                dataReader.Close();
                I_Connessione.Close();
                throw new Exception("Codice ditta non trovato");
            }
            dataReader.Close();
            I_Connessione.Close();
            return unitRifi;
        }

        #endregion

        #region METODI RENTRI_BLOCCHI

        /// <summary>
        /// Hand-written update of a block's Descrizione and Attivo, keyed by Blocco. The generic
        /// Aggiorna overload below reaches the same table through QueryUpdate. A null Descrizione
        /// or Attivo raises inside the try, so it is rolled back and reported as ERR|.
        /// </summary>
        public string Aggiorna_old(RENTRI_BLOCCHI blocco)
        {
            OdbcCommand comando = new OdbcCommand();
            string risultato = string.Empty;
            string query = "";
            try
            {
                VerificaConnessione();
            }
            catch (Exception ex)
            {
                risultato = "ERR|" + ex.Message;
                return risultato;
            }
            I_Connessione?.Open();
            comando.Connection = I_Connessione;
            // The transaction is begun only after Open, since BeginTransaction needs an open
            // connection.
            OdbcTransaction transazione = I_Connessione.BeginTransaction();
            try
            {
                comando.Transaction = transazione;
                query += "UPDATE " + Tabella("RENTRI_BLOCCHI", blocco.DITTA) + " SET ";
                query += "Descrizione = '" + blocco.Descrizione.Replace("'", "''") + "',";
                query += "Attivo = '" + blocco.Attivo.Replace("'", "''") + "' ";
                query += "WHERE Blocco='" + blocco.Blocco?.Replace("'", "''") + "'";
                comando.CommandText = query;
                comando.ExecuteNonQuery();
                // Commit the transaction
                transazione.Commit();
                risultato = "OK";
            }
            catch (Exception ex)
            {
                transazione.Rollback();
                risultato = "ERR|" + ex.Message;
            }
            finally
            {
                I_Connessione.Close();
            }
            return risultato;
        }

        /// <summary>
        /// Blocco is the key: QueryUpdate writes every other non-key property and matches the row
        /// on this text.
        /// </summary>
        public string Aggiorna(RENTRI_BLOCCHI blocco)
        {
            string query = "WHERE Blocco='" + blocco.Blocco?.Replace("'", "''") + "'";
            return QueryUpdate(blocco, query);
        }

        /// <summary>
        /// Insert that lists its four columns by hand. Only UltimoAgg is bound as a parameter; the
        /// other three values are quoted text with doubled apostrophes.
        /// </summary>
        public string Aggiungi_old(RENTRI_BLOCCHI blocco)
        {
            OdbcCommand comando = new OdbcCommand();
            string risultato = string.Empty;
            string query = "";
            try
            {
                VerificaConnessione();
            }
            catch (Exception ex)
            {
                risultato = "ERR" + ex.Message;
                return risultato;
            }
            comando.Connection = I_Connessione;
            I_Connessione?.Open();
            OdbcTransaction transazione = I_Connessione.BeginTransaction();
            try
            {
                comando.Transaction = transazione;
                query += "INSERT INTO " + Tabella("RENTRI_BLOCCHI", blocco.DITTA) + " (";
                query += "Blocco,";
                query += "Descrizione,";
                query += "Attivo,";
                query += "UltimoAgg";
                query += ") VALUES (";
                query += "'" + blocco.Blocco.Replace("'", "''") + "',";
                query += "'" + blocco.Descrizione.Replace("'", "''") + "',";
                query += "'" + blocco.Attivo.Replace("'", "''") + "',";
                query += "?";
                query += ")";
                comando.CommandText = query;
                // This parameter fills the single ? placed at the end of the VALUES list.
                comando.Parameters.AddWithValue("UltimoAgg", blocco.UltimoAgg);
                comando.ExecuteNonQuery();
                // Commit the transaction
                transazione.Commit();
                risultato = "OK";
            }
            catch (Exception ex)
            {
                transazione.Rollback();
                risultato = "ERR|" + ex.Message;
            }
            finally
            {
                I_Connessione.Close();
            }
            return risultato;
        }

        /// <summary>
        /// Delegates to QueryInsert, which writes every property except DITTA and throws on
        /// failure.
        /// </summary>
        public string Aggiungi(RENTRI_BLOCCHI blocco)
        {
            return QueryInsert(blocco);
        }

        /// <summary>
        /// Convert.ToInt32 accepts whatever numeric type the driver returns for COUNT, unlike the
        /// int? casts used by the other existence checks.
        /// </summary>
        private bool VerificaEsistenza(RENTRI_BLOCCHI blocco)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"select count(Blocco) from {Tabella("RENTRI_BLOCCHI", blocco.DITTA)} where Blocco = ?";
            comando.Parameters.AddWithValue("Blocco", blocco.Blocco ?? string.Empty);
            Int32? risultato = Convert.ToInt32(comando.ExecuteScalar());
            I_Connessione.Close();
            return risultato > 0;
        }

        /// <summary>
        /// Blocco must be non-empty; then existence decides between Aggiorna and Aggiungi.
        /// </summary>
        public string Salva(RENTRI_BLOCCHI blocco)
        {
            if (blocco == null)
            {
                return "ERR|l'oggetto passato come parametri è null";
            }
            else if (string.IsNullOrEmpty(blocco.Blocco))
            {
                return "ERR|l'oggetto passato come parametro non ha una chiave valida";
            }
            else
            {
                if (VerificaEsistenza(blocco))
                {
                    return Aggiorna(blocco);
                }
                else
                    return Aggiungi(blocco);
            }
        }
        #endregion

        #region METODI RENTRIFIR_GENERATI

        /// <summary>
        /// Looks up a generated FIR by its Seriale, bound as a parameter; returns null when absent
        /// and rethrows mapping errors with a prefix.
        /// </summary>
        public RENTRIFIR_GENERATI CercaRENTRIFIR(string Ditta, string Seriale)
        {

            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"SELECT * FROM {Tabella("RENTRIFIR_GENERATI", Ditta)} WHERE Seriale = ?";
            comando.Parameters.AddWithValue("Seriale", Seriale ?? string.Empty);
            OdbcDataReader dataReader = comando.ExecuteReader();
            RENTRIFIR_GENERATI rentriFIR =  new RENTRIFIR_GENERATI();
            try
            {
                rentriFIR = ValorizzaOggettoDaDataReader<RENTRIFIR_GENERATI>(Ditta, dataReader);
            }
            catch (Exception e)
            {
                rentriFIR = null;
                dataReader.Close();
                I_Connessione.Close();
                throw new Exception("Errore nella ricerca del FIR generato" + e.Message);
            }
            dataReader.Close();
            I_Connessione.Close();
            return rentriFIR;
            
        }

        /// <summary>
        /// Hand-written full update of a generated FIR keyed by Seriale. Numbers are written
        /// unquoted, DataRichiesta as quoted DateTime.ToString() text in the current culture, and
        /// cpccchk gets a fixed literal. The three fields trimmed without a null check raise inside
        /// the try when null, so the update is rolled back and reported as ERR|.
        /// </summary>
        public string Aggiorna_old(RENTRIFIR_GENERATI rentriFIR)
        {
            OdbcCommand comando = new OdbcCommand();
            string risultato = string.Empty;
            string query = "";
            try
            {
                VerificaConnessione();
            }
            catch (Exception ex)
            {
                risultato = "ERR|" + ex.Message;
                return risultato;
            }
            I_Connessione?.Open();
            comando.Connection = I_Connessione;
            OdbcTransaction transazione = I_Connessione.BeginTransaction();
            try
            {
                comando.Transaction = transazione;
                query += "UPDATE " + Tabella("RENTRIFIR_GENERATI", rentriFIR.DITTA) + " SET ";
                query += "Seriale = '" + rentriFIR.Seriale?.Replace("'", "''") + "',";
                query += "IDSoggetto = " + rentriFIR.IDSoggetto.ToString() + ",";
                query += "IDFIR = '" + rentriFIR.IDFIR?.Replace("'", "''") + "',";
                query += "Progressivo = " + rentriFIR.Progressivo.ToString() + ",";
                query += "DataRichiesta = '" + rentriFIR.DataRichiesta.ToString() + "',";
                query += "UtenteRichiesta = '" + rentriFIR.UtenteRichiesta?.Replace("'", "''") + "',";
                query += "NomeCognomeRichiesta = '" + rentriFIR.NomeCognomeRichiesta.Trim().Replace("'", "''") + "',";
                query += "DenominazioneSoggetto = '" + rentriFIR.DenominazioneSoggetto.Trim().Replace("'", "''") + "',";
                query += "CodiceFiscaleSoggetto = '" + rentriFIR.CodiceFiscaleSoggetto?.Replace("'", "''") + "',";
                query += "cciaaNome = '" + rentriFIR.cciaaNome.Trim().Replace("'", "''") + "',";
                query += "IDMezzo = " + rentriFIR.IDMezzo.ToString() + ", ";
                query += "IDDip = " + rentriFIR.IDDip.ToString() + ", ";
                query += "NumeroChiamata = " + rentriFIR.NumeroChiamata.ToString() + ", ";
                query += "AnnoChiamata = " + rentriFIR.AnnoChiamata.ToString() + ", ";
                query += "NumeroIntervento = " + rentriFIR.NumeroIntervento.ToString() + ", ";
                query += "AnnoIntervento = " + rentriFIR.AnnoIntervento.ToString() + ",";
                query += "NumeroMovimento = " + rentriFIR.NumeroMovimento.ToString() + ", ";
                query += "SerieMovimento = " + rentriFIR.SerieMovimento.ToString() + ", ";
                query += "AnnoMovimento = " + rentriFIR.AnnoMovimento.ToString() + ", ";
                query += "Riga = " + rentriFIR.Riga.ToString() + ", ";
                query += "Annullato = '" + rentriFIR.Annullato?.Replace("'", "''") + "',";
                query += "Assegnato = '" + rentriFIR.Assegnato?.Replace("'", "''") + "',";
                query += "Stampato = '" + rentriFIR.Stampato?.Replace("'", "''") + "',";
                query += "cpccchk = 'mivivifir'";
                query += "WHERE Seriale='" + rentriFIR.Seriale?.Replace("'", "''") + "'";
                comando.CommandText = query;
                comando.ExecuteNonQuery();
                // Commit the transaction
                transazione.Commit();
                risultato = "OK";
            }
            catch (Exception ex)
            {
                transazione.Rollback();
                risultato = "ERR|" + ex.Message;
            }
            finally
            {
                I_Connessione.Close();
            }
            return risultato;
        }

        public string Aggiorna(RENTRIFIR_GENERATI rentriFIR)
        {
            // Seriale is the key; its apostrophes are doubled because the WHERE text is spliced
            // into the statement.
            string query = "WHERE Seriale = '" + rentriFIR.Seriale?.Replace("'", "''") + "'";
            return QueryUpdate(rentriFIR, query);
        }

        /// <summary>
        /// Hand-written insert that lists each column and then its value in the same order; the
        /// last column gets the same fixed literal as in Aggiorna_old.
        /// </summary>
        public string Aggiungi_old(RENTRIFIR_GENERATI rentriFIR)
        {
            OdbcCommand comando = new OdbcCommand();
            string risultato = string.Empty;
            string query = "";
            try
            {
                VerificaConnessione();
            }
            catch (Exception ex)
            {
                risultato = "ERR" + ex.Message;
                return risultato;
            }
            comando.Connection = I_Connessione;
            I_Connessione?.Open();
            OdbcTransaction transazione = I_Connessione.BeginTransaction();
            try
            {
                comando.Transaction = transazione;
                query += "INSERT INTO " + Tabella("RENTRIFIR_GENERATI", rentriFIR.DITTA) + " (";
                query += "Seriale,";
                query += "IDSoggetto,";
                query += "IDFIR,";
                query += "Progressivo,";
                query += "DataRichiesta,";
                query += "UtenteRichiesta,";
                query += "NomeCognomeRichiesta,";
                query += "DenominazioneSoggetto,";
                query += "CodiceFiscaleSoggetto,";
                query += "cciaaNome,";
                query += "IDMezzo,";
                query += "IDDip,";
                query += "NumeroChiamata,";
                query += "AnnoChiamata,";
                query += "NumeroIntervento,";
                query += "AnnoIntervento,";
                query += "NumeroMovimento,";
                query += "SerieMovimento,";
                query += "AnnoMovimento,";
                query += "Riga,";
                query += "Annullato,";
                query += "Assegnato,";
                query += "Stampato,";
                query += "cpccchk";
                query += ") VALUES (";
                query += "'" + rentriFIR.Seriale?.Replace("'", "''") + "',";
                query += rentriFIR.IDSoggetto.ToString() + ",";
                query += "'" + rentriFIR.IDFIR?.Replace("'", "''") + "',";
                query += rentriFIR.Progressivo.ToString() + ",";
                query += "'" + rentriFIR.DataRichiesta.ToString() + "',";
                query += "'" + rentriFIR.UtenteRichiesta?.Replace("'", "''") + "',";
                query += "'" + rentriFIR.NomeCognomeRichiesta.Trim().Replace("'", "''") + "',";
                query += "'" + rentriFIR.DenominazioneSoggetto.Trim().Replace("'", "''") + "',";
                query += "'" + rentriFIR.CodiceFiscaleSoggetto?.Replace("'", "''") + "',";
                query += "'" + rentriFIR.cciaaNome.Trim().Replace("'", "''") + "',";
                query += rentriFIR.IDMezzo.ToString() + ", ";
                query += rentriFIR.IDDip.ToString() + ", ";
                query += rentriFIR.NumeroChiamata.ToString() + ", ";
                query += rentriFIR.AnnoChiamata.ToString() + ", ";
                query += rentriFIR.NumeroIntervento.ToString() + ", ";
                query += rentriFIR.AnnoIntervento.ToString() + ",";
                query += rentriFIR.NumeroMovimento.ToString() + ", ";
                query += rentriFIR.SerieMovimento.ToString() + ", ";
                query += rentriFIR.AnnoMovimento.ToString() + ", ";
                query += rentriFIR.Riga.ToString() + ", ";
                query += "'" + rentriFIR.Annullato?.Replace("'", "''") + "',";
                query += "'" + rentriFIR.Assegnato?.Replace("'", "''") + "',";
                query += "'" + rentriFIR.Stampato?.Replace("'", "''") + "',";
                query += "'mivivifir'";
                query += ")";
                comando.CommandText = query;
                comando.ExecuteNonQuery();
                // Commit the transaction
                transazione.Commit();
                risultato = "OK";
            }
            catch (Exception ex)
            {
                transazione.Rollback();
                risultato = "ERR|" + ex.Message;
            }
            finally
            {
                I_Connessione.Close();
            }
            return risultato;
        }

        public string Aggiungi(RENTRIFIR_GENERATI rentriFIR)
        {
            // Delegates to QueryInsert; failures are thrown, not returned.
            return QueryInsert(rentriFIR);
        }

        /// <summary>
        /// Same count check as the other overloads, keyed by Seriale in the object's company table.
        /// </summary>
        private bool VerificaEsistenza(RENTRIFIR_GENERATI rentriFIR)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"select count(Seriale) from {Tabella("RENTRIFIR_GENERATI", rentriFIR.DITTA)} where Seriale = ?";
            comando.Parameters.AddWithValue("Seriale", rentriFIR.Seriale ?? string.Empty);
            Int32? risultato = Convert.ToInt32(comando.ExecuteScalar());
            I_Connessione.Close();
            return risultato > 0;
        }

        /// <summary>
        /// Seriale must be non-empty before the existence check picks update or insert.
        /// </summary>
        public string Salva(RENTRIFIR_GENERATI rentriFIR)
        {
            if (rentriFIR == null)
            {
                return "ERR|l'oggetto passato come parametri è null";
            }
            else if (string.IsNullOrEmpty(rentriFIR.Seriale))
            {
                return "ERR|l'oggetto passato come parametro non ha una chiave valida";
            }
            else
            {
                if (VerificaEsistenza(rentriFIR))
                {
                    return Aggiorna(rentriFIR);
                }
                else
                    return Aggiungi(rentriFIR);
            }
        }
        #endregion

        #region METODI RIF_MOVIM
        /// <summary>
        /// Lists the movements of one series and year whose RE_PROGRES lies between progressivoDa
        /// and progressivoA. Each comes with RIF_RENTRI from RIF_STATOFISICO through a left join,
        /// null when no state matches; that table is shared, not per company. With tipoOrdinamento
        /// C rows are ordered by movement date and then RE_PROGRES; any other value orders by
        /// RE_PROGRES only.
        /// </summary>
        public List<RIF_MOVIM> CercaMovimenti(string ditta, int RIFSERIE, int? RIF_ANNO, long progressivoDa = 1, long progressivoA = long.MaxValue, string tipoOrdinamento = "C")
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $@"SELECT m.*,s.RIF_RENTRI FROM {Tabella("RIF_MOVIM", ditta)} m
                                        left join RIF_STATOFISICO s on m.RIFSTATOFIS = s.RIFSTATOFIS
                                        WHERE RIFSERIE={RIFSERIE} ";
            comando.CommandText += $"and RIF_ANNO = {RIF_ANNO} ";
            comando.CommandText += $"and RE_PROGRES >= {progressivoDa} ";
            // progressivoA left at long.MaxValue means no upper bound, so no clause is added.
            // Example: 10 and 20 give RE_PROGRES >= 10 and RE_PROGRES <= 20, while the defaults
            // give only RE_PROGRES >= 1.
            if (progressivoA != long.MaxValue)
                comando.CommandText += $" and RE_PROGRES <= {progressivoA} ";

            if (tipoOrdinamento == "C")
            {
                comando.CommandText += " ORDER BY m.RIFDATAMOV, m.RE_PROGRES ";
            }
            else
            {
                comando.CommandText += " ORDER BY m.RE_PROGRES ";
            }

            // The list mapper throws on any conversion error after reading all rows; there is no
            // catch here.
            OdbcDataReader dataReader = comando.ExecuteReader();
            List<RIF_MOVIM> m = ValorizzaListaDaDataReader<RIF_MOVIM>(ditta, dataReader);
            dataReader.Close();
            I_Connessione.Close();
            return m;
        }

        /// <summary>
        /// Lists the movements of a series and year whose chosen column falls within two whole days
        /// given as dd-MM-yyyy text. The same column is used for the range and the ordering. Its
        /// name is bracketed with closing brackets doubled, so it has to be an actual column name.
        /// ParseExact throws FormatException on any other layout, before the database is touched.
        /// </summary>
        public List<RIF_MOVIM> CercaMovimentiDaDataAData(string ditta, int anno, int serie, string campoDiOrdinamento, string stringaDaData, string stringaAData)
        {
            //prima aggiungo gli orari alla stringa data
            stringaDaData = stringaDaData.Trim() + " 00:00:00";
            // Appending the time moves the upper bound to the last second of that day, so rows
            // stamped during that day are included.
            stringaAData = stringaAData.Trim() + " 23:59:59";
            //mi popolo le date
            DateTime dataDa = DateTime.ParseExact(stringaDaData, "dd-MM-yyyy HH:mm:ss", null);
            DateTime dataA = DateTime.ParseExact(stringaAData, "dd-MM-yyyy HH:mm:ss", null);

            List<RIF_MOVIM> m = new List<RIF_MOVIM>();

            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            string colonnaOrdinamento = "[" + campoDiOrdinamento.Replace("]", "]]") + "]";
            comando.CommandText = $@"SELECT m.*,s.RIF_RENTRI FROM {Tabella("RIF_MOVIM", ditta)} m
                                        left join RIF_STATOFISICO s on m.RIFSTATOFIS = s.RIFSTATOFIS
                                        WHERE RIFSERIE={serie} ";
            comando.CommandText += $"and RIF_ANNO = {anno} ";
            comando.CommandText = comando.CommandText + "and " + colonnaOrdinamento + " >= ? ";
            comando.CommandText = comando.CommandText + " and " + colonnaOrdinamento + " <= ? ";
            comando.CommandText = comando.CommandText + " ORDER BY m." + colonnaOrdinamento + " ";
            // The parameters are unnamed and are added in the order of the two ? markers: start
            // first, then end.
            comando.Parameters.AddWithValue(null, dataDa);
            comando.Parameters.AddWithValue(null, dataA);
            

            OdbcDataReader dataReader = comando.ExecuteReader();
            m = ValorizzaListaDaDataReader<RIF_MOVIM>(ditta, dataReader);
            dataReader.Close();
            I_Connessione.Close();
            return m;
        }

        /// <summary>
        /// Lists the sent movements (RE_INVIATO = S with a non-empty RE_MOVIMENTO) of a series and
        /// year dated up to DataA, oldest first. DataA is bound as a string, so turning it into a
        /// date is left to the driver and server. With TipoCreazione D, only movements whose RE_XML
        /// is null or N are returned.
        /// </summary>
        public List<RIF_MOVIM> CercaMovimentiAllaData(string ditta, Int16 RIF_ANNO, Int16 RIFSERIE, string DataA, string TipoCreazione)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $@"SELECT 
                                        m.*,s.RIF_RENTRI FROM {Tabella("RIF_MOVIM", ditta)} m
                                     LEFT JOIN 
                                        RIF_STATOFISICO s ON m.RIFSTATOFIS = s.RIFSTATOFIS
                                     WHERE 
                                        RIFSERIE = {RIFSERIE} 
                                        AND 
                                        RIF_ANNO = {RIF_ANNO} 
                                        AND 
                                        RIFDATAMOV<= ?
                                        AND 
                                        RE_INVIATO = 'S' 
                                        AND
                                        COALESCE(RE_MOVIMENTO,'') <> '' ";
            if (TipoCreazione == "D")
            {
                comando.CommandText += " AND (RE_XML IS NULL OR RE_XML = 'N')";
            }
            comando.CommandText += " ORDER BY m.RIFDATAMOV, m.RE_PROGRES ";
            // This is the single ? in the text; a null DataA is sent as an empty string.
            comando.Parameters.AddWithValue("RIFDATAMOV", DataA ?? string.Empty);

            List<RIF_MOVIM> m = new List<RIF_MOVIM>();
            OdbcDataReader dataReader = comando.ExecuteReader();
            m = ValorizzaListaDaDataReader<RIF_MOVIM>(ditta, dataReader);
            dataReader.Close();
            I_Connessione.Close();
            return m;
        }

        /// <summary>
        /// Returns the distinct years that have sent movements in the series, in ascending order.
        /// GetInt16 needs RIF_ANNO to come back as a 16-bit integer, which matches the Int16 year
        /// taken by CercaMovimentiAllaData.
        /// </summary>
        public List<Int16> CercaAnniDistinct(string ditta, int rifserie)
        {
            
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"select distinct RIF_ANNO from {Tabella("RIF_MOVIM", ditta)} where RIFserie = {rifserie} and RE_INVIATO = 'S' order by 1 ";
            OdbcDataReader dataReader = comando.ExecuteReader();
            List<Int16> m = new List<Int16>();
            while (dataReader.Read())
            {
                m.Add(dataReader.GetInt16(0));
            }
            dataReader.Close();
            I_Connessione.Close();
            return m;
        }

        /// <summary>
        /// Looks up one movement by series, year and RE_PROGRES and returns null when absent.
        /// Mapping errors propagate as they are, without the prefix that other lookups add.
        /// </summary>
        public RIF_MOVIM CercaMovimento(string ditta, int RIF_ANNO, int RIFSERIE, long RE_PROGRES)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $@"SELECT m.*,s.RIF_RENTRI FROM {Tabella("RIF_MOVIM", ditta)} m
                                    left join RIF_STATOFISICO s on m.RIFSTATOFIS = s.RIFSTATOFIS
                                    WHERE RIFSERIE={RIFSERIE} and RIF_ANNO = {RIF_ANNO} and RE_PROGRES = {RE_PROGRES}";
            OdbcDataReader dataReader = comando.ExecuteReader();

            RIF_MOVIM m = ValorizzaOggettoDaDataReader<RIF_MOVIM>(ditta, dataReader);

            dataReader.Close();
            I_Connessione.Close();
            return m;
        }

        /// <summary>
        /// Lists the movements sent within one transaction, matched on RE_GUID bound as a
        /// parameter; a null id is sent as an empty string.
        /// </summary>
        public List<RIF_MOVIM> CercaMovimentiPerTransazione(string ditta, string transazione)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $@"SELECT m.*,s.RIF_RENTRI FROM {Tabella("RIF_MOVIM", ditta)} m
                                        left join RIF_STATOFISICO s on m.RIFSTATOFIS = s.RIFSTATOFIS
										where RE_GUID = ?";
            comando.Parameters.AddWithValue("RE_GUID", transazione ?? string.Empty);
            OdbcDataReader dataReader = comando.ExecuteReader();
            List<RIF_MOVIM> m = ValorizzaListaDaDataReader<RIF_MOVIM>(ditta, dataReader);
            dataReader.Close();
            I_Connessione.Close();
            return m;
        }

        /// <summary>
        /// Looks up a movement by series, year and RIFNUMMOV instead of RE_PROGRES; returns null
        /// when absent and rethrows mapping errors with a prefix.
        /// </summary>
        public RIF_MOVIM CercaMovimentoByChiaveGeSp(string ditta, int RIF_ANNO, int RIFSERIE, long RIFNUMMOV)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $@"SELECT m.*,s.RIF_RENTRI FROM {Tabella("RIF_MOVIM", ditta)} m
                                    left join RIF_STATOFISICO s on m.RIFSTATOFIS = s.RIFSTATOFIS
                                    WHERE RIFSERIE={RIFSERIE} and RIF_ANNO = {RIF_ANNO} and RIFNUMMOV = {RIFNUMMOV}";
            OdbcDataReader dataReader = comando.ExecuteReader();
            RIF_MOVIM m = new RIF_MOVIM();
            try
            {
                m = ValorizzaOggettoDaDataReader<RIF_MOVIM>(ditta, dataReader);
            }
            catch (Exception e)
            {
                m = null;
                dataReader.Close();
                I_Connessione.Close();
                throw new Exception("Errore nella ricerca del movimento" + e.Message);
            }
            dataReader.Close();
            I_Connessione.Close();
            return m;
        }



        /// <summary>
        /// RE_PROGRES 0 means match on the movement's own RE_PROGRES. Any other value overrides it,
        /// so a caller can change RE_PROGRES in the object and still update the row stored under
        /// the old number. Example: an object holding 0 and an argument of 42 give WHERE ...
        /// RE_PROGRES = 42.
        /// </summary>
        public string Aggiorna(RIF_MOVIM daAggiornare, long RE_PROGRES = 0)
        {
            string query;
            if (RE_PROGRES == 0)
            {
                query = $"WHERE RIFSERIE={daAggiornare.RIFSERIE} and RIF_ANNO = {daAggiornare.RIF_ANNO} and RE_PROGRES = {daAggiornare.RE_PROGRES}";
            }
            else
            {
                query = $"WHERE RIFSERIE={daAggiornare.RIFSERIE} and RIF_ANNO = {daAggiornare.RIF_ANNO} and RE_PROGRES = {RE_PROGRES}";
            }

            return QueryUpdate(daAggiornare, query);
        }

        public string Aggiungi(RIF_MOVIM daInserire)
        {
            return QueryInsert(daInserire);
        }

        /// <summary>
        /// For each movement accepted in a transaction, finds the local row by year, the
        /// transaction's series and the progressive number. It stores the returned identifier in
        /// RE_MOVIMENTO and marks the row sent. For type R or A, the movement it refers to
        /// (RE_ANNO, RE_MOVRE) is first marked Rettificato or Annullato. Each update commits on its
        /// own, so earlier ones stay when a later one fails. Collected errors are thrown together
        /// at the end, so the method returns only OK.
        /// </summary>
        public string AggiornaMovimentiAccettati(string ditta, RE_TRASNS transazione, List<BrireRa.Classi.Rentri.ModelliAPI.RiferimentoOperazione> listaMovimentiAccettati, string stringaUtente, string stringaProgramma)
        {
            //prima mi carico alcune variabili
            string GUID = transazione.GUID;
            int serie = transazione.SERIE;
            //stringa di errore
            string risultatoFinale = string.Empty;

            //mi scorro la lista
            foreach (BrireRa.Classi.Rentri.ModelliAPI.RiferimentoOperazione movimento in listaMovimentiAccettati)
            {
                //metto uno stringa temporaera che vado a sovrascrivere ad ogni giro perchè devo utilizzare un altro risultato ad ogni aggiornamento
                string risultato = string.Empty;
                // CercaMovimento returns null for a missing row, which is what the check below
                // relies on.
                RIF_MOVIM movimentoRIF = CercaMovimento(ditta, movimento.anno, serie, movimento.progressivo);
                if (movimentoRIF == null)
                {
                    risultato = $"ER|movimento con progressivo rentri {movimento.progressivo} - {movimento.anno} non trovato nel registro {serie}";
                    // A movement that is not found is reported and skipped, and the loop goes on
                    // with the next one.
                    risultatoFinale += risultato;
                    continue;
                }
                //altrimenti prpseguo
                //imposto campi in aggiornamento
                movimentoRIF.RE_MOVIMENTO = movimento.identificativo;
                movimentoRIF.RE_INVIATO = "S";
                //verifico se il movimento è rettificato o annullato
                //RE_Tipo ha il significato del multitabella (A,R,"") A = Annullato, R = Rettificato, "" = null
                RIF_LOGMOV logMovimento;
                if (movimentoRIF.RE_TIPO == "R")
                {
                    //mi cerco il movimento da rettificare e cambio lo stato
                    RIF_MOVIM movimentoDaRettificare = CercaMovimento(ditta, movimentoRIF.RE_ANNO, serie, movimentoRIF.RE_MOVRE); // il riferimeto del movimento da rettificare sta nel campo RE_MOVRE del movimento in .... 
                    if (movimentoDaRettificare == null) { risultatoFinale += $"ER|movimento rettificato {movimentoRIF.RE_MOVRE} - {movimentoRIF.RE_ANNO} non trovato nel registro {serie}"; }
                    else
                    {
                        movimentoDaRettificare.RE_STATO = "Rettificato";
                        // The referenced movement is updated before the accepted one, in a
                        // transaction of its own; a failure is recorded and the loop goes on.
                        risultato = Aggiorna(movimentoDaRettificare);
                        if (risultato != "OK") { risultatoFinale += risultato; }
                    }
                }
                else if (movimentoRIF.RE_TIPO == "A")
                {
                    RIF_MOVIM movimentoDaAnnullare = CercaMovimento(ditta, movimentoRIF.RE_ANNO, serie, movimentoRIF.RE_MOVRE); // il riferimeto del movimento da rettificare sta nel campo RE_MOVRE del movimento in .... 
                    if (movimentoDaAnnullare == null) { risultatoFinale += $"ER|movimento annullato {movimentoRIF.RE_MOVRE} - {movimentoRIF.RE_ANNO} non trovato nel registro {serie}"; }
                    else
                    {
                        movimentoDaAnnullare.RE_STATO = "Annullato";
                        risultato = Aggiorna(movimentoDaAnnullare);
                        if (risultato != "OK") { risultatoFinale += risultato; }
                    }
                }
                //update movimento
                risultato = Aggiorna(movimentoRIF);
                //per ora lascio la stessa tabella di GeSp
                logMovimento = new RIF_LOGMOV()
                {
                    DITTA = ditta,
                    RIF_ANNO = movimentoRIF.RIF_ANNO,
                    RIFSERIE = movimentoRIF.RIFSERIE,
                    RIFNUMMOV = movimentoRIF.RIFNUMMOV,
                    ORDINE = DateTime.Now,
                    OPERAZIONE = "Controlo esito transazione - movimento accettato",
                    UTENTE = stringaUtente,
                    PROGRAMMA = stringaProgramma,
                };
                // The log row is inserted whether or not the update above worked. QueryInsert
                // throws on failure, which leaves the loop and skips the remaining movements.
                Aggiungi(logMovimento);
                if (risultato != "OK") { risultatoFinale += risultato; }
            }
            //alla fine mi scorro la stringa finale e in base al contenuto mi comporto di conseguenza
            if (risultatoFinale == string.Empty)
            {
                risultatoFinale = "OK";
            }
            else
            {
                throw new Exception(risultatoFinale);
            }
            return risultatoFinale;
        }

        /// <summary>
        /// Undoes a refused transaction. Every movement carrying its GUID gets an empty GUID,
        /// RE_PROGRES 0 and RE_INVIATO N. The movement it rectified or cancelled has its RE_STATO
        /// cleared. As in the accepted case, each update commits separately, one log row is added
        /// per movement, and collected errors are thrown at the end.
        /// </summary>
        public string AggiornaMovimentiRifiutati(string ditta, RE_TRASNS transazione, string stringaUtente, string stringaProgramma)
        {
            //prima mi carico alcune variabili
            string GUID = transazione.GUID;
            int serie = transazione.SERIE;
            //stringa di errore
            string risultatoFinale = string.Empty;

            //aggiorno i movimenti trasasati in errore, se esistono
            List<RIF_MOVIM> listaMovimenti = CercaMovimentiPerTransazione(ditta, GUID);
            foreach (RIF_MOVIM movimentoRIF in listaMovimenti)
            {
                //salvo roprietà progresso rentri perchè la chiave va sostituita nel log e non nel passaggio dell'aggiornamento
                long rentriProgressivo = movimentoRIF.RE_PROGRES;
                movimentoRIF.RE_GUID = "";
                // RE_PROGRES is zeroed in the object, but the WHERE clause still needs the stored
                // number, which is why it was kept and is passed to Aggiorna below. Example:
                // stored 42, object now 0, and the update matches RE_PROGRES = 42.
                movimentoRIF.RE_PROGRES = 0;
                movimentoRIF.RE_INVIATO = "N";
                string risultato = string.Empty;
                RIF_LOGMOV logMovimento;
                if (movimentoRIF.RE_TIPO == "R")
                {
                    RIF_MOVIM movimentoRettificato = CercaMovimento(ditta, movimentoRIF.RE_ANNO, serie, movimentoRIF.RE_MOVRE);
                    if (movimentoRettificato == null) { risultatoFinale += $"ER|movimento rettificato {movimentoRIF.RE_MOVRE} - {movimentoRIF.RE_ANNO} non trovato nel registro {serie}"; }
                    else
                    {
                        movimentoRettificato.RE_STATO = "";
                        risultato = Aggiorna(movimentoRettificato);
                        if (risultato != "OK") { risultatoFinale += risultato; }
                    }
                }
                else if (movimentoRIF.RE_TIPO == "A")
                {
                    RIF_MOVIM movimentoAnnullato = CercaMovimento(ditta, movimentoRIF.RE_ANNO, serie, movimentoRIF.RE_MOVRE); // il riferimeto del movimento da rettificare sta nel campo RE_MOVRE del movimento in .... 
                    if (movimentoAnnullato == null) { risultatoFinale += $"ER|movimento annullato {movimentoRIF.RE_MOVRE} - {movimentoRIF.RE_ANNO} non trovato nel registro {serie}"; }
                    else
                    {
                        movimentoAnnullato.RE_STATO = "";
                        risultato = Aggiorna(movimentoAnnullato);
                        if (risultato != "OK") { risultatoFinale += risultato; }
                    }
                }
                // When the saved number was already 0, Aggiorna falls back to the object's
                // RE_PROGRES, which is also 0.
                risultato = Aggiorna(movimentoRIF, rentriProgressivo);
                //per ora lascio la stessa tabella di GeSp
                logMovimento = new RIF_LOGMOV()
                {
                    DITTA = ditta,
                    RIF_ANNO = movimentoRIF.RIF_ANNO,
                    RIFSERIE = movimentoRIF.RIFSERIE,
                    RIFNUMMOV = movimentoRIF.RIFNUMMOV,
                    ORDINE = DateTime.Now,
                    OPERAZIONE = "Controlo esito transazione - movimento rifiutato",
                    UTENTE = stringaUtente,
                    PROGRAMMA = stringaProgramma,
                };
                // As in the accepted case, a failing log insert throws and ends the loop.
                Aggiungi(logMovimento);
                if (risultato != "OK") { risultatoFinale += risultato; }
            }
            //alla fine mi scorro la stringa finale e in base al contenuto mi comporto di conseguenza
            if (risultatoFinale == string.Empty)
            {
                risultatoFinale = "OK";
            }
            else
            {
                throw new Exception(risultatoFinale);
            }
            return risultatoFinale;
        }
        #endregion

        #region METODI RIF_REGISTRINUMER

        /// <summary>
        /// Looks up a register by its numeric series, written into the SQL text; returns null when
        /// absent.
        /// </summary>
        public RIFI_REGISTRINUMER CercaRegistro(string ditta, int pRIF_REGSERIE)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = "SELECT * FROM " + Tabella("RIFI_REGISTRINUMER", ditta) + " WHERE RIF_REGSERIE=" + pRIF_REGSERIE.ToString();
            OdbcDataReader dataReader = comando.ExecuteReader();
            RIFI_REGISTRINUMER registro = new RIFI_REGISTRINUMER();
            try
            {
                registro = ValorizzaOggettoDaDataReader<RIFI_REGISTRINUMER>(ditta, dataReader);
            }
            catch (Exception e)
            {
                dataReader.Close();
                I_Connessione.Close();
                throw new Exception("Errore nella ricerca del registro " + e.Message);
            }

            dataReader.Close();
            I_Connessione.Close();
            return registro;
        }

        /// <summary>
        /// Same lookup keyed by RE_IDREG, which is bound as a parameter.
        /// </summary>
        public RIFI_REGISTRINUMER CercaRegistro(string ditta, string identificativoRentri)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"SELECT * FROM {Tabella("RIFI_REGISTRINUMER", ditta)} WHERE RE_IDREG=?";
            comando.Parameters.AddWithValue("RE_IDREG", identificativoRentri ?? string.Empty);
            OdbcDataReader dataReader = comando.ExecuteReader();
            RIFI_REGISTRINUMER registro = new RIFI_REGISTRINUMER();
            try
            {
                registro = ValorizzaOggettoDaDataReader<RIFI_REGISTRINUMER>(ditta, dataReader);
            }
            catch (Exception e)
            {
                dataReader.Close();
                I_Connessione.Close();
                throw new Exception("Errore nella ricerca del registro " + e.Message);
            }

            dataReader.Close();
            I_Connessione.Close();
            return registro;
        }
        /// <summary>
        /// RIF_REGSERIE identifies the register and goes into the WHERE text as an int.
        /// </summary>
        public string Aggiorna(RIFI_REGISTRINUMER daAggiornare)
        {
            string query = "WHERE RIF_REGSERIE=" + daAggiornare.RIF_REGSERIE.ToString();
            return QueryUpdate(daAggiornare, query);
        }

        public string Aggiungi(RIFI_REGISTRINUMER daInserire)
        {
            return QueryInsert(daInserire);
        }

        /// <summary>
        /// Removes a register either physically with DELETE or logically by setting Eliminato to S,
        /// inside a transaction of its own. Returns OK or ERR| with the message.
        /// </summary>
        public string Elimina(string ditta, int pRIF_REGSERIE, eTipoEliminazione pTipoEliminazione = eTipoEliminazione.Fisica)
        {
            string risultato = "";
            try
            {
                VerificaConnessione();
            }
            catch (Exception ex)
            {
                risultato = "ERR|" + ex.Message;
                return risultato;
            }
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            I_Connessione?.Open();
            OdbcTransaction transazione = I_Connessione.BeginTransaction();
            try
            {
                comando.Transaction = transazione;
                switch (pTipoEliminazione)
                {
                    case eTipoEliminazione.Logica:
                        comando.CommandText = "UPDATE " + Tabella("RIFI_REGISTRINUMER", ditta) + " SET Eliminato='S' WHERE RIF_REGSERIE=" + pRIF_REGSERIE.ToString();
                        break;
                    case eTipoEliminazione.Fisica:
                        comando.CommandText = "DELETE FROM " + Tabella("RIFI_REGISTRINUMER", ditta) + " WHERE RIF_REGSERIE=" + pRIF_REGSERIE.ToString();
                        break;
                    default:
                        break;
                }
                comando.ExecuteNonQuery();
                transazione.Commit();
                risultato = "OK";
            }
            catch (Exception ex)
            {
                transazione.Rollback();
                risultato = "ERR|" + ex.Message;
            }
            finally
            {
                I_Connessione.Close();
            }
            return risultato;
        }

        private bool VerificaEsistenza(RIFI_REGISTRINUMER daVerificare)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"select count(RIF_REGSERIE) from {Tabella("RIFI_REGISTRINUMER", daVerificare.DITTA)} where RIF_REGSERIE = {daVerificare.RIF_REGSERIE}";
            // COUNT comes back boxed, and the int? cast requires a 32-bit integer.
            int? risultato = (int?)comando.ExecuteScalar();
            I_Connessione.Close();
            return risultato > 0;
        }

        /// <summary>
        /// With no registers, MAX returns NULL and the next number is 1. For series 1..4 the result
        /// is 5.
        /// </summary>
        public int NumeroMassimoRegistroPiùUno(string ditta)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = "select max(RIF_REGSERIE) + 1 from " + Tabella("RIFI_REGISTRINUMER", ditta);
            object massimo = comando.ExecuteScalar();
            // Besides the DBNull case, the unboxing cast expects the scalar as a 32-bit integer;
            // any other numeric type would throw InvalidCastException.
            int risultato = massimo is DBNull ? 1 : (int)massimo;
            I_Connessione.Close();
            return risultato;
        }

        /// <summary>
        /// Upsert keyed by RIF_REGSERIE, following the same pattern as the other Salva overloads.
        /// </summary>
        public string Salva(RIFI_REGISTRINUMER daSalvare)
        {
            if (daSalvare == null)
            {
                return "ERR|l'oggetto passato come parametro è null";
            }
            else if (daSalvare.RIF_REGSERIE == null)
            {
                return "ERR|l'oggetto passato come parametro non ha una chiave valida";
            }
            else
            {
                if (VerificaEsistenza(daSalvare))
                {
                    return Aggiorna(daSalvare);
                }
                else
                    return Aggiungi(daSalvare);
            }
        }

        /// <summary>
        /// Fisica deletes the row; Logica keeps it and sets Eliminato to S. Both Elimina overloads
        /// default to Fisica.
        /// </summary>
        public enum eTipoEliminazione
        {
            Fisica,
            Logica
        }
        #endregion

        #region METODI RENTRI_RIF_DOC

        /// <summary>
        /// Lists the documents of one cycle, newest sending first through num_invio in descending
        /// order; the cycle id is bound as a parameter.
        /// </summary>
        public List<RENTRI_RIF_DOC> CercaRiferimentiCiclo(string ditta, string idCiclo)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"SELECT * FROM {Tabella("RENTRI_RIF_DOC", ditta)} where id_ciclo = ? ORDER BY num_invio DESC ";
            comando.Parameters.AddWithValue("id_ciclo", idCiclo ?? string.Empty);
            OdbcDataReader dataReader = comando.ExecuteReader();
            List<RENTRI_RIF_DOC> documenti = new List<RENTRI_RIF_DOC>();
            try
            {
                documenti = ValorizzaListaDaDataReader<RENTRI_RIF_DOC>(ditta, dataReader);
            }
            catch (Exception e)
            {
                dataReader.Close();
                I_Connessione.Close();
                throw new Exception("Errore nella ricerca dei riferimenti " + e.Message);
            }
            dataReader.Close();
            I_Connessione.Close();
            return documenti;
        }

        /// <summary>
        /// Same listing filtered by year and register, both written into the SQL text as ints.
        /// </summary>
        public List<RENTRI_RIF_DOC> CercaRiferimenti(string ditta, int anno, int registro)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"SELECT * FROM {Tabella("RENTRI_RIF_DOC", ditta)} WHERE Anno = {anno} AND Registro = {registro} ORDER BY num_invio DESC ";
            OdbcDataReader dataReader = comando.ExecuteReader();
            List<RENTRI_RIF_DOC> documenti = new List<RENTRI_RIF_DOC>();
            try
            {
                documenti = ValorizzaListaDaDataReader<RENTRI_RIF_DOC>(ditta, dataReader);
            }
            catch (Exception e)
            {
                dataReader.Close();
                I_Connessione.Close();
                throw new Exception("Errore nella ricerca dei riferimenti " + e.Message);
            }
            dataReader.Close();
            I_Connessione.Close();
            return documenti;
        }
        /// <summary>
        /// A document is identified by id_ciclo together with num_invio, so both go into the WHERE
        /// text.
        /// </summary>
        public string Aggiorna(RENTRI_RIF_DOC daAggiornare)
        {
            string query = $"WHERE id_ciclo = '{daAggiornare.id_ciclo?.Replace("'", "''")}' and num_invio = {daAggiornare.num_invio}";
            return QueryUpdate(daAggiornare, query);
        }

        public string Aggiungi(RENTRI_RIF_DOC daInserire)
        {
            return QueryInsert(daInserire);
        }

        /// <summary>
        /// id_ciclo is bound to the single ? while num_invio is written into the text.
        /// </summary>
        private bool VerificaEsistenza(RENTRI_RIF_DOC daVerificare)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"select count(id_ciclo) from {Tabella("RENTRI_RIF_DOC", daVerificare.DITTA)} where id_ciclo = ? AND num_invio = {daVerificare.num_invio}";
            comando.Parameters.AddWithValue("id_ciclo", daVerificare.id_ciclo);
            int? risultato = (int?)comando.ExecuteScalar();
            I_Connessione.Close();
            return risultato > 0;
        }

        /// <summary>
        /// Only a null id_ciclo is rejected; then existence decides between update and insert.
        /// </summary>
        public string Salva(RENTRI_RIF_DOC daSalvare)
        {
            if (daSalvare == null)
            {
                return "ERR|l'oggetto passato come parametro è null";
            }
            else if (daSalvare.id_ciclo == null)
            {
                return "ERR|l'oggetto passato come parametro non ha una chiave valida";
            }
            else
            {
                if (VerificaEsistenza(daSalvare))
                {
                    return Aggiorna(daSalvare);
                }
                else
                    return Aggiungi(daSalvare);
            }
        }
        #endregion

        #region METODI RIF_SOGGETTI_UBIC
        /// <summary>
        /// A subject number or row number of 0 returns null without a query. The subject type is
        /// bound as a parameter and the two numbers are written into the text.
        /// </summary>
        public RIF_SOGGETTI_UBIC CercaUbicazioneSoggetto(string ditta, string pRIFTIPOSOGG, int pRIFSOGGETTO, int pcprownum)
        {
            if (pRIFSOGGETTO == 0 || pcprownum == 0) return null;
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"SELECT * FROM {Tabella("RIF_SOGGETTI_UBIC", ditta)} WHERE RIFTIPOSOGG = ? AND RIFSOGGETTO = {pRIFSOGGETTO} AND CPROWNUM= {pcprownum}";
            comando.Parameters.AddWithValue("RIFTIPOSOGG", pRIFTIPOSOGG ?? string.Empty);
            OdbcDataReader dataReader = comando.ExecuteReader();
            RIF_SOGGETTI_UBIC? m;
            try
            {
                m = ValorizzaOggettoDaDataReader<RIF_SOGGETTI_UBIC>(ditta, dataReader);
            }
            catch (Exception e)
            {
                m = null;
                dataReader.Close();
                I_Connessione.Close();
                throw new Exception("Errore nella ricerca dell'ubicazione soggetto " + e.Message);
            }
            dataReader.Close();
            I_Connessione.Close();
            return m;
        }

        #endregion

        #region METODI RIF_SOGGETTI

        /// <summary>
        /// A subject number of 0 returns null without a query; otherwise the first matching subject
        /// of the given type is returned, or null.
        /// </summary>
        public RIF_SOGGETTI CercaSoggetto(string ditta, string pRIFTIPOSOGG, int pRIFSOGGETTO)
        {
            if (pRIFSOGGETTO == 0) return null;
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"SELECT * FROM {Tabella("RIF_SOGGETTI", ditta)} WHERE RIFTIPOSOGG = ? AND RIFSOGGETTO = {pRIFSOGGETTO}";
            comando.Parameters.AddWithValue("RIFTIPOSOGG", pRIFTIPOSOGG ?? string.Empty);
            OdbcDataReader dataReader = comando.ExecuteReader();
            RIF_SOGGETTI? m;

            try
            {
                m = ValorizzaOggettoDaDataReader<RIF_SOGGETTI>(ditta, dataReader);
            }
            catch (Exception e)
            {
                m = null;
                dataReader.Close();
                I_Connessione.Close();
                throw new Exception("Errore nella ricerca del soggetto" + e.Message);
            }
            dataReader.Close();
            I_Connessione.Close();
            return m;
        }
        #endregion

        #region METODI RE_TRASNS
        /// <summary>
        /// RE_TRASNS is a single table without a company suffix. The company code is still passed
        /// so the mapped object carries it in DITTA.
        /// </summary>
        public RE_TRASNS? CercaTransazione(string ditta, string guid)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = "SELECT * FROM RE_TRASNS" + " WHERE GUID = ?";
            comando.Parameters.AddWithValue("GUID", guid ?? string.Empty);
            OdbcDataReader dataReader = comando.ExecuteReader();
            RE_TRASNS? m = new RE_TRASNS();
            try
            {
                m = ValorizzaOggettoDaDataReader<RE_TRASNS>(ditta, dataReader);
            }
            catch (Exception e)
            {
                m = null;
                dataReader.Close();
                I_Connessione.Close();
                throw new Exception("Errore nella ricerca della transazione " + e.Message);
            }
            dataReader.Close();
            I_Connessione.Close();
            return m;
        }

        public string Aggiorna(RE_TRASNS daAggiornare)
        {
            // GUID is the key; its apostrophes are doubled because the WHERE text is spliced into
            // the statement.
            string query = "WHERE GUID = '" + daAggiornare.GUID?.Replace("'", "''") + "'";
            return QueryUpdate(daAggiornare, query);
        }

        public string Aggiungi(RE_TRASNS daInserire)
        {
            return QueryInsert<RE_TRASNS>(daInserire);
        }

        /// <summary>
        /// The count reads the same unsuffixed RE_TRASNS table as CercaTransazione.
        /// </summary>
        private bool VerificaEsistenza(RE_TRASNS daVerificare)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = "select count(GUID) from RE_TRASNS where GUID = ?";
            comando.Parameters.AddWithValue("GUID", daVerificare.GUID ?? string.Empty);
            int? risultato = (int?)comando.ExecuteScalar();
            I_Connessione.Close();
            return risultato > 0;
        }

        /// <summary>
        /// Only a null GUID is rejected; an empty one reaches the existence check.
        /// </summary>
        public string Salva(RE_TRASNS daSalvare)
        {
            if (daSalvare == null)
            {
                return "ERR|l'oggetto passato come parametro è null";
            }
            else if (daSalvare.GUID == null)
            {
                return "ERR|l'oggetto passato come parametro non ha una chiave valida";
            }
            else
            {
                if (VerificaEsistenza(daSalvare))
                {
                    return Aggiorna(daSalvare);
                }
                else
                    return Aggiungi(daSalvare);
            }
        }
        #endregion

        #region METODI RE_UNILOC

        /// <summary>
        /// Looks up a local unit by N_ISCRI, bound as a parameter. Returns null when absent and
        /// lets mapping errors propagate without a prefix.
        /// </summary>
        public RE_UNILOC CercaUnitàLocale(string ditta, string pN_ISCRI)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"SELECT * FROM {Tabella("RE_UNILOC", ditta)} WHERE N_ISCRI=?";
            comando.Parameters.AddWithValue("N_ISCRI", pN_ISCRI ?? string.Empty);
            OdbcDataReader dataReader = comando.ExecuteReader();
            RE_UNILOC? unitàLocale = ValorizzaOggettoDaDataReader<RE_UNILOC>(ditta, dataReader);
            dataReader.Close();
            I_Connessione.Close();
            return unitàLocale;
        }

        /// <summary>
        /// Hand-written update of every RE_UNILOC column, keyed by N_ISCRI. Dates are written as
        /// quoted DateTime.ToString() text, and ut_cv has its decimal comma turned into a dot.
        /// </summary>
        public string Aggiorna_OLD(RE_UNILOC daAggiornare)
        {
            string risultato = string.Empty;
            try
            {
                VerificaConnessione();
            }
            catch (Exception ex)
            {
                risultato = "ERR|" + ex.Message;
                return risultato;
            }
            string query = "";
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            I_Connessione?.Open();
            OdbcTransaction transazione = I_Connessione.BeginTransaction();
            try
            {
                comando.Transaction = transazione;
                query += "UPDATE " + Tabella("RE_UNILOC", daAggiornare.DITTA) + " SET ";
                query += "NOME = '" + daAggiornare.NOME.Replace("'", "''") + "',";
                query += "LEGALE = '" + daAggiornare.LEGALE.Replace("'", "''") + "',";
                query += "INDIR = '" + daAggiornare.INDIR.Replace("'", "''") + "',";
                query += "N_CIV = '" + daAggiornare.N_CIV.Replace("'", "''") + "',";
                query += "ID_COMU = '" + daAggiornare.ID_COMU.Replace("'", "''") + "',";
                query += "ID_PROV = '" + daAggiornare.ID_PROV.Replace("'", "''") + "',";
                query += "DT_ISCR = '" + daAggiornare.DT_ISCR.ToString() + "',";
                query += "DT_CANC = '" + daAggiornare.DT_CANC.ToString() + "',";
                query += "CCIARI = '" + daAggiornare.CCIARI.Replace("'", "''") + "',";
                query += "PROG_RI = " + daAggiornare.PROG_RI.ToString() + ",";
                query += "CU_AOO = '" + daAggiornare.CU_AOO.Replace("'", "''") + "',";
                query += "CUU = '" + daAggiornare.CUU.Replace("'", "''") + "',";
                query += "FLG_CR = '" + daAggiornare.FLG_CR.Replace("'", "''") + "',";
                query += "FLG_PR = '" + daAggiornare.FLG_PR.Replace("'", "''") + "',";
                query += "FLG_RE = '" + daAggiornare.FLG_RE.Replace("'", "''") + "',";
                query += "FLG_SM = '" + daAggiornare.FLG_SM.Replace("'", "''") + "',";
                query += "FLG_TR = '" + daAggiornare.FLG_TR.Replace("'", "''") + "',";
                query += "FLG_IN = '" + daAggiornare.FLG_IN.Replace("'", "''") + "',";
                query += "cpccchk = '" + daAggiornare.cpccchk.Replace("'", "''") + "',";
                query += "ut_cv = " + daAggiornare.ut_cv.ToString().Replace(",", ".") + ",";
                query += "ul_dv = '" + daAggiornare.ul_dv.ToString() + "' ";
                query += "WHERE N_ISCRI='" + daAggiornare.N_ISCRI?.Replace("'", "''") + "'";
                comando.CommandText = query;
                comando.ExecuteNonQuery();
                // Commit the transaction
                transazione.Commit();
                risultato = "OK";
            }
            catch (Exception ex)
            {
                transazione.Rollback();
                risultato = "ERR|" + ex.Message;
            }
            finally
            {
                I_Connessione.Close();
            }
            return risultato;
        }

        public string Aggiorna(RE_UNILOC daAggiornare)
        {
            // N_ISCRI is the key; its apostrophes are doubled because the WHERE text is spliced
            // into the statement.
            string query = "WHERE N_ISCRI='" + daAggiornare.N_ISCRI?.Replace("'", "''") + "'";
            return QueryUpdate(daAggiornare, query);
        }

        /// <summary>
        /// Hand-written insert of every RE_UNILOC column, with values in the same order as the
        /// column list and the same rendering as Aggiorna_OLD.
        /// </summary>
        public string Aggiungi_OLD(RE_UNILOC daInserire)
        {

            string risultato = string.Empty;
            try
            {
                VerificaConnessione();
            }
            catch (Exception ex)
            {
                risultato = "ERR" + ex.Message;
                return risultato;
            }
            string query = "";
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            I_Connessione?.Open();
            OdbcTransaction transazione = I_Connessione.BeginTransaction();
            try
            {
                comando.Transaction = transazione;
                query += "INSERT INTO " + Tabella("RE_UNILOC", daInserire.DITTA) + " (";
                query += "N_ISCRI,";
                query += "NOME,";
                query += "LEGALE,";
                query += "INDIR,";
                query += "N_CIV,";
                query += "ID_COMU,";
                query += "ID_PROV,";
                query += "DT_ISCR,";
                query += "DT_CANC,";
                query += "CCIARI,";
                query += "PROG_RI,";
                query += "CU_AOO,";
                query += "CUU,";
                query += "FLG_CR,";
                query += "FLG_PR,";
                query += "FLG_RE,";
                query += "FLG_SM,";
                query += "FLG_TR,";
                query += "FLG_IN,";
                query += "cpccchk,";
                query += "ut_cv,";
                query += "ul_dv";
                query += ") VALUES (";
                query += "'" + daInserire.N_ISCRI.Replace("'", "''") + "',";
                query += "'" + daInserire.NOME.Replace("'", "''") + "',";
                query += "'" + daInserire.LEGALE.Replace("'", "''") + "',";
                query += "'" + daInserire.INDIR.Replace("'", "''") + "',";
                query += "'" + daInserire.N_CIV.Replace("'", "''") + "',";
                query += "'" + daInserire.ID_COMU.Replace("'", "''") + "',";
                query += "'" + daInserire.ID_PROV.Replace("'", "''") + "',";
                query += "'" + daInserire.DT_ISCR.ToString() + "',";
                query += "'" + daInserire.DT_CANC.ToString() + "',";
                query += "'" + daInserire.CCIARI.Replace("'", "''") + "',";
                query += daInserire.PROG_RI.ToString() + ",";
                query += "'" + daInserire.CU_AOO.Replace("'", "''") + "',";
                query += "'" + daInserire.CUU.Replace("'", "''") + "',";
                query += "'" + daInserire.FLG_CR.Replace("'", "''") + "',";
                query += "'" + daInserire.FLG_PR.Replace("'", "''") + "',";
                query += "'" + daInserire.FLG_RE.Replace("'", "''") + "',";
                query += "'" + daInserire.FLG_SM.Replace("'", "''") + "',";
                query += "'" + daInserire.FLG_TR.Replace("'", "''") + "',";
                query += "'" + daInserire.FLG_IN.Replace("'", "''") + "',";
                query += "'" + daInserire.cpccchk.Replace("'", "''") + "',";
                query += daInserire.ut_cv.ToString().Replace(",", ".") + ",";
                query += "'" + daInserire.ul_dv.ToString() + "'";
                query += ")";
                comando.CommandText = query;
                comando.ExecuteNonQuery();
                // Commit the transaction
                transazione.Commit();
                risultato = "OK";
            }
            catch (Exception ex)
            {
                transazione.Rollback();
                risultato = "ERR|" + ex.Message;
            }
            finally
            {
                I_Connessione.Close();
            }
            return risultato;
        }

        /// <summary>
        /// Delegates to QueryInsert, which writes every property except DITTA and throws on
        /// failure.
        /// </summary>
        public string Aggiungi(RE_UNILOC daInserire)
        {
            return QueryInsert(daInserire);
        }

        /// <summary>
        /// Removes a local unit physically or logically. N_ISCRI is bound as a parameter after the
        /// text is chosen, and a null value is sent as an empty string.
        /// </summary>
        public string Elimina(string ditta, string pN_ISCRI, eTipoEliminazione pTipoEliminazione = eTipoEliminazione.Fisica)
        {
            string risultato = string.Empty;
            OdbcCommand comando;
            try
            {
                VerificaConnessione();
            }
            catch (Exception ex)
            {
                risultato = "ERR|" + ex.Message;
                return risultato;
            }
            I_Connessione?.Open();
            // Begin the transaction
            OdbcTransaction transazione = I_Connessione.BeginTransaction();
            comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.Transaction = transazione;
            try
            {
                switch (pTipoEliminazione)
                {
                    case eTipoEliminazione.Logica:
                        comando.CommandText = "UPDATE " + Tabella("RE_UNILOC", ditta) + " SET Eliminato='S' WHERE N_ISCRI=?";
                        break;
                    case eTipoEliminazione.Fisica:
                        comando.CommandText = "DELETE FROM " + Tabella("RE_UNILOC", ditta) + " WHERE N_ISCRI=?";
                        break;
                    default:
                        break;
                }
                comando.Parameters.AddWithValue("N_ISCRI", pN_ISCRI ?? string.Empty);
                comando.ExecuteNonQuery();
                transazione.Commit();
                risultato = "OK";
            }
            catch (Exception ex)
            {
                transazione.Rollback();
                risultato = "ERR|" + ex.Message;
            }
            finally
            {
                I_Connessione.Close();
            }
            return risultato;
        }

        /// <summary>
        /// Counts the rows with this N_ISCRI in the object's company table; the int? cast requires
        /// COUNT to come back as a 32-bit integer.
        /// </summary>
        private bool VerificaEsistenza(RE_UNILOC unitàLocaleDaVerificare)
        {
            VerificaConnessione();
            I_Connessione?.Open();
            OdbcCommand comando = new OdbcCommand();
            comando.Connection = I_Connessione;
            comando.CommandText = $"select count(N_ISCRI) from {Tabella("RE_UNILOC", unitàLocaleDaVerificare.DITTA)} where N_ISCRI = ?";
            comando.Parameters.AddWithValue("N_ISCRI", unitàLocaleDaVerificare.N_ISCRI ?? string.Empty);
            int? risultato = (int?)comando.ExecuteScalar();
            I_Connessione.Close();
            return risultato > 0;
        }

        /// <summary>
        /// N_ISCRI must be non-empty; then existence decides between Aggiorna and Aggiungi.
        /// </summary>
        public string Salva(RE_UNILOC daSalvare)
        {
            if (daSalvare == null)
            {
                return "ERR|l'oggetto passato come parametri è null";
            }
            else if (string.IsNullOrEmpty(daSalvare.N_ISCRI))
            {
                return "ERR|l'oggetto passato come parametro non ha una chiave valida";
            }
            else
            {
                if (VerificaEsistenza(daSalvare))
                {
                    return Aggiorna(daSalvare);
                }
                else
                    return Aggiungi(daSalvare);
            }
        }
        #endregion
        #endregion
    }
}
