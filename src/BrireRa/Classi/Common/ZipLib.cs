/*
 * Packs a folder tree into a zip archive and unpacks an archive into a folder, using SharpZipLib
 * streams. CreaZip walks every file under the source folder and stores each one under its path
 * relative to that folder. EstraiZip reverses this: it resolves each entry against the destination
 * folder and refuses any entry whose resolved path falls outside it. The two methods share no
 * state, so either can be called alone and in any order.
 */
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using System;
using System.IO;

namespace BrireRa.Classi.Common
{
    /// <summary>
    /// Classe per la creazione e l'estrazione degli archivi zip
    /// </summary>
    public class ZipLib
    {
        public void CreaZip(string cartellaOrigine, string zipPath)
        {
            using (var fs = File.Create(zipPath))
            using (var zip = new ZipOutputStream(fs))
            {
                zip.SetLevel(9); // massima compressione

                string[] files = Directory.GetFiles(cartellaOrigine, "*.*", SearchOption.AllDirectories);

                foreach (var file in files)
                {
                    // Entry names are made relative to the source: with cartellaOrigine "C:\dati"
                    // and file "C:\dati\sub\a.txt", Substring leaves "\sub\a.txt" and the trim
                    // gives "sub\a.txt".
                    string entryName = file.Substring(cartellaOrigine.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    var entry = new ZipEntry(entryName);
                    zip.PutNextEntry(entry);

                    using (var fileStream = File.OpenRead(file))
                    {
                        fileStream.CopyTo(zip);
                    }

                    zip.CloseEntry();
                }
                zip.IsStreamOwner = true;
            }
        }
        public void EstraiZip(string zipPath, string cartellaDest)
        {
            string cartellaBase = Path.GetFullPath(string.IsNullOrEmpty(cartellaDest) ? "." : cartellaDest);
            // The trailing separator makes the StartsWith check below compare whole folder names,
            // so "C:\out2\x" is not taken to be inside "C:\out".
            if (!cartellaBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                cartellaBase += Path.DirectorySeparatorChar;
            }

            using (var fs = File.OpenRead(zipPath))
            using (var zipFile = new ZipFile(fs))
            {
                foreach (ZipEntry entry in zipFile)
                {
                    if (!entry.IsFile) continue;

                    // GetFullPath collapses ".." segments, so an entry named "..\x.txt" resolves
                    // outside the base, and the IOException stops extraction before that file is
                    // created.
                    string outputPath = Path.GetFullPath(Path.Combine(cartellaBase, entry.Name));
                    if (!outputPath.StartsWith(cartellaBase, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new IOException("Voce dell'archivio fuori dalla cartella di destinazione: " + entry.Name);
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(outputPath));

                    using (var s = zipFile.GetInputStream(entry))
                    using (var outStream = File.Create(outputPath))
                    {
                        s.CopyTo(outStream);
                    }
                }
            }
        }
    }
}
