/*
 * Loads one XML file for sending: the constructor checks the path, stores the bytes as Base64 with
 * the file name and MIME type, and throws messages prefixed "ER|".
 */
using System;
using System.IO;

namespace RaltaRo.Classi.Rentri.XML;


public class VerificaModel
{
    public string file_content { get; set; } = string.Empty;

    public string nome_file { get; set; } = string.Empty;
    public string mime { get; set; } = string.Empty;


    public VerificaModel(string indirizzoFileXML)
    {
        // Verifica indirizzo file + ritorna file in base64
        if (!File.Exists(indirizzoFileXML)) throw new Exception("ER|il file indicato non esiste");
        // The comparison is case-sensitive, so "dati.XML" is rejected.
        if (Path.GetExtension(indirizzoFileXML) != ".xml") throw new Exception("ER|il file non è xml");

        file_content = Convert.ToBase64String(File.ReadAllBytes(indirizzoFileXML));
        nome_file = Path.GetFileName(indirizzoFileXML);
        mime = "application/xml";
    }
}
