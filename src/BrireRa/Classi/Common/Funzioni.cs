using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace BrireRa.Classi.Common
{
    /// <summary>
    /// Classe per le funzioni comuni
    /// </summary>
    public class Funzioni
    {
        /// <summary>
        /// Funzione per la scrittura del Log
        /// </summary>
        /// <param name="testo">Testo da scrivere nel log</param>
        /// <param name="abilitato">Abilitazione scrittura file di log</param>
        public static void ScriviLog(string testo, string abilitato = "S")
        {
            // Any value other than exactly "S" skips logging, including "s" or null.
            if (abilitato == "S")
            {
                // Cartella e Nomefile
                string CartellaLog = AppDomain.CurrentDomain.BaseDirectory + "Log";
                // One file per day, e.g. BrireRa_Log_20240305.txt; month and day are zero-padded.
                string logFile = "BrireRa_Log_" + DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00") + ".txt";
                // Logging failures are swallowed so they never interrupt the caller.
                try
                {
                    // Controllo creazione dir e salvataggio 
                    if (!Directory.Exists(CartellaLog))
                    {
                        Directory.CreateDirectory(CartellaLog);
                    }
                    // Append mode; each call opens and closes the file.
                    using (StreamWriter w = new StreamWriter(CartellaLog + @"\" + logFile, true))
                    {
                        // DateTime.ToString() follows the current culture, so the timestamp format
                        // varies by machine.
                        w.WriteLine("EXE[" + DateTime.Now.ToString() + "] " + testo);
                    }
                }
                catch
                {
                    // Non sollevo eccezione
                }
            }
        }

        /// <summary>
        /// Sets the time from an HHMM integer on the date of the input, dropping its original time,
        /// e.g. 1430 gives 14:30.
        /// </summary>
        public static DateTime PortaOreDentro(DateTime dataDaModificare, int oraCodePainter)
        {
            DateTime newData = new DateTime(dataDaModificare.Year, dataDaModificare.Month, dataDaModificare.Day, 0, 0, 0);

            double ore = oraCodePainter;
            // 1430 / 100 = 14.3, truncated to 14 hours; minutes = 1430 - 1400 = 30.
            double intOre = Math.Truncate(ore / 100);
            double minute = ore - (intOre * 100);

            newData = newData.AddHours(intOre);
            // Minutes of 60 or more are not clamped, so 1275 gives 13:15; a value of 2400 or more
            // moves into the next day.
            newData = newData.AddMinutes(minute);
            return newData;
        }

        /// <summary>
        /// Returns "" for null, otherwise the same string.
        /// </summary>
        public static string NullToEmpty(string stringa)
        {
            string newStringa = "";

            if(stringa != null)
            {
                newStringa = stringa;
            }
            else
            {
                newStringa = "";
            }
            return newStringa;
        }

        /// <summary>
        /// Avvio comando ExE
        /// </summary>
        public static string AvviaEXE(string Applicazione, string Parametri)
        {
            string ret = "";
            // ruoto nella cartella Exe Locale
            string curDir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // Istanzio il processo
            Process processo = new Process();
            try
            {
                // Nome applicazione + Path
                processo.StartInfo.UseShellExecute = false;
                // Input is redirected but never written to.
                processo.StartInfo.RedirectStandardInput = true;
                processo.StartInfo.RedirectStandardOutput = true;
                // Plain concatenation, so Applicazione must begin with a separator because
                // GetDirectoryName returns no trailing one.
                processo.StartInfo.FileName = curDir + Applicazione;
                // Attributi
                processo.StartInfo.Arguments = Parametri;
                // Avvio l'applicazione esterna
                processo.Start();
                //Attendo la risposta
                StreamReader sr = processo.StandardOutput;
                // Carico la risposta
                ret = sr.ReadToEnd();
                sr.Close();
                // The output ends as the program exits; waiting for the exit keeps the finally
                // below from killing a process that is already gone, which throws.
                processo.WaitForExit();
            }
            catch (Exception ex)
            {
                Funzioni.ScriviLog("ERR |" + ex.Message, "S");
                // Errors are returned as text with an "ERR|" prefix, not thrown, so callers must
                // check the prefix.
                ret = "ERR|" + ex.Message;
            }
            finally
            {// Me ne accerto: se il processo non e' terminato, lo uccido
                try
                {
                    // HasExited throws if the process never started; the catch below covers that
                    // case.
                    if (!processo.HasExited)
                    {
                        processo.Kill();
                    }
                }
                catch (InvalidOperationException)
                {
                    // Processo mai avviato o gia' terminato
                }
                processo.Close();
            }
            return ret;
        }

        public static string RemoveTag(string xmlContent, string tag)
        {
            // Removes only exact bare tags; tags with attributes or self-closing forms stay.
            xmlContent = xmlContent.Replace("<" + tag + ">", "");
            xmlContent = xmlContent.Replace("</" + tag + ">", "");
            return xmlContent;
        }

        /// <summary>
        /// Depth-first search, case-insensitive on the name, returning the first match's InnerText,
        /// or "" if none.
        /// </summary>
        public static string FindNodeValue(XmlNodeList ListaNodi, string NomeNodo)
        {
            string ret = "";

            foreach (XmlNode nodo in ListaNodi)
            {
                if (nodo.Name.ToUpper() == NomeNodo.ToUpper())
                {
                    ret = nodo.InnerText;
                    break;
                }
                else
                {
                    if (nodo.HasChildNodes)
                    {
                        ret = FindNodeValue(nodo.ChildNodes, NomeNodo);
                        // A match whose text is empty does not stop the search, so a later match
                        // may be returned instead.
                        if (ret != "")
                            break;
                    }
                }
            }
            return ret;
        }

    }


}
