/*
 * Plain data classes that Newtonsoft.Json maps to and from the JSON sent to and received from the
 * server. Documents groups a Period, a list of RequestFile and a list of Metadata.
 * DocumentsResponse carries a list of ResponseFile. DocumentsVerify holds Result items, each
 * pairing an Info with its Metadata. Classes with constructors fill each member with "", 0, null
 * or an empty list. Classes without one leave members null until deserialisation sets them.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BrireRa.Classi.Common;

namespace RaltaRo.Classi.Rentri
{
    /* Generazione dei modelli API per la gestione della comunicazione con il server RENTRI */

    public class Customers
    {

        /// <summary>
        /// The JsonProperty names equal the property names, so the JSON keys stay fixed even if a
        /// property is renamed in code.
        /// </summary>
        [JsonProperty("id")]
        public string id { get; set; }
        [JsonProperty("name")]
        public string name { get; set; }
        [JsonProperty("vatNumber")]
        public string vatNumber { get; set; }
        [JsonProperty("fiscalCode")]
        public string fiscalCode { get; set; }

    }
    public class Documents
    {
        /// <summary>
        /// All four members are filled here, so a new Documents serialises with an empty period,
        /// empty arrays and "" instead of nulls, and callers can Add to files and metadata without
        /// allocating a list.
        /// </summary>
        public Documents()
        {
            period = new Period();
            files = new List<RequestFile>();
            externalCode = "";
            metadata = new List<Metadata>();
        }

        public Period period { get; set; }
        public List<RequestFile> files { get; set; }
        public string externalCode { get; set; }
        public List<Metadata> metadata { get; set; }
    }

    public class RequestFile
    {
        public RequestFile()
        {
            typeCode = "";
            fileName = "";
            encodedContent = "";
            fileHash = "";
            encodedMetadataContent = "";
            metadataHash = "";
        }

        public string typeCode { get; set; }
        public string fileName { get; set; }
        public string encodedContent { get; set; }
        public string fileHash { get; set; }
        public string encodedMetadataContent { get; set; }
        public string metadataHash { get; set; }
    }

    public class Metadata
    {
        public Metadata()
        {
            code = "";
            value = "";
        }

        public string code { get; set; }
        public string value { get; set; }
    }

    public class Period
    {
        public Period()
        {
            periodType = "";
            periodYear = 0;
            periodValue = 0;
        }

        public string periodType { get; set; }
        public int periodYear { get; set; }
        public int periodValue { get; set; }
    }

    /// <summary>
    /// There is no constructor, so any field missing from the server JSON stays null after
    /// deserialisation.
    /// </summary>
    public class DocumentsError
    {
        public string failureType { get; set; }
        public string message { get; set; }
        public string failureMessage { get; set; }
        public string classTypeCode { get; set; }
    }

    public class DocumentsResponse
    {
        public string guid { get; set; }
        public List<ResponseFile> files { get; set; }
    }

    public class ResponseFile
    {
        public string id { get; set; }
        public string code { get; set; }
        public string name { get; set; }
        public string extension { get; set; }
        /// <summary>
        /// sizeKb is a double so fractional kilobytes are kept, while sizeByte holds the exact
        /// whole byte count as a long.
        /// </summary>
        public double sizeKb { get; set; }
        public long sizeByte { get; set; }
        public string hash { get; set; }
        public string title { get; set; }
        public string classTypeCode { get; set; }
    }

    public class DocumentsVerify
    {
        public DocumentsVerify()
        {
            result = new List<Result>();
            count = 0;
        }
        public List<Result> result { get; set; }
        public int count { get; set; }
    }

    public class Info
    {
        public Info()
        {
            id = "";
            externalCode = "";
            code = "";
            title = "";
            state = "";
            stateText = "";
            stateIcon = "";
        }

        public string id { get; set; }
        public string externalCode { get; set; }
        public string code { get; set; }
        public string title { get; set; }
        public string state { get; set; }
        public string stateText { get; set; }
        public string stateIcon { get; set; }
    }

    public class MetadataVerifiy
    {
        public MetadataVerifiy()
        {
            name = "";
            type = "";
            title = "";
            // value is typed object, so Newtonsoft stores a JObject or JArray for structured JSON
            // and a string, number or bool for scalars; it stays null when the key is absent.
            value = null;
        }

        public string name { get; set; }
        public string type { get; set; }
        public string title { get; set; }
        public object value { get; set; }
    }

    public class Result
    {
        public Result()
        {
            info = new Info();
            metadata = new List<Metadata>();
        }

        public Info info { get; set; }
        /// <summary>
        /// These entries use Metadata, with string code and value, not MetadataVerifiy.
        /// </summary>
        public List<Metadata> metadata { get; set; }
    }

    [ComVisible(false)]
    public class TokenResponse
    {
        /// <summary>
        /// validTo is kept as raw text; no date parsing happens in this class.
        /// </summary>
        [JsonProperty("validTo")]
        public string validTo { get; set; }
        [JsonProperty("value")]
        public string value { get; set; }
    }

    public class Typologies
    {
        [JsonProperty("id")]
        public int id { get; set; }
        [JsonProperty("code")]
        public string code { get; set; }
        [JsonProperty("name")]
        public string name { get; set; }
    }
}
