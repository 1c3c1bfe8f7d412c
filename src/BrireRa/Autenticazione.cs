/*
 * Produces signed credentials from a password-protected certificate file: bearer JWTs, JWTs whose
 * signed_headers claim binds a SHA-256 digest and the content type of a JSON body, and an
 * enveloped XML digital signature. CreaDescriptor is the shared core. It loads the certificate,
 * picks RS256 or ES256 from the key type, and returns a descriptor carrying issuer, audience, a
 * fresh jti and the certificate in the x5c header. TokenJWTAutBearer and TokenIntegrity both turn
 * that descriptor into a token, and TokenIntegrity gets its digest from TokenDigest, which waits
 * synchronously on TokenDigestAsync. The fields set by the constructor must be filled before any
 * signing call, and CreaDescriptor may rewrite the certificate path for all later calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using BrireRa.Classi.Common;
using Microsoft.IdentityModel.Tokens;
using Microsoft.IdentityModel.JsonWebTokens;

using System.Diagnostics;
using System.Reflection;
using Requests = System.Collections.Generic.Dictionary<string, object>;

namespace BrireRa
{
    public class Autenticazione
    {
        
        /// <summary>
        /// Certificate path and password are read by both CreaDescriptor and FirmaXML;
        /// CreaDescriptor can replace the path with a same-named file found in the application's
        /// base directory.
        /// </summary>
        private string I_PathCertificato = "";
        private string I_PasswordCertificato = "";
        /// <summary>
        /// The partita IVA becomes the token issuer and the audience becomes the aud claim; ditta
        /// and the connection string are only placed on CallRentriAuth's command line, together
        /// with the audience.
        /// </summary>
        private string I_PartitaIVA = "";
        private string I_Audience = "";
        private string I_Ditta = "";
        private string I_StringaConnessione = "";
        /// <summary>
        /// Read once from application settings when the object is built, and passed as the second
        /// argument of the token-path log calls; the other log calls pass "S" instead.
        /// </summary>
        private string I_AuthLog = RaltaRo.Properties.Settings.Default.AuthLog;

        /// <summary>
        /// Leaves every field at its empty default, so the token methods have no certificate path
        /// or password to load from.
        /// </summary>
        public Autenticazione()
        {
            
        }

        /// <summary>
        /// ditta and stringaODBC are optional, and only CallRentriAuth reads them.
        /// </summary>
        public Autenticazione(string pathCertificato, string passwordCertificato, string partitaIVA, string audience, string ditta = "", string stringaODBC = "")
        {           
            I_PathCertificato = pathCertificato;
            I_PasswordCertificato = passwordCertificato;
            I_PartitaIVA = partitaIVA;
            I_Audience = audience;
            I_Ditta = ditta;
            I_StringaConnessione = stringaODBC;

        }



        /// <summary>
        /// Returns the compact JWT, or an empty string when anything throws, including the
        /// exception that CreaDescriptor rethrows, so callers must treat an empty result as
        /// failure.
        /// </summary>
        public string TokenJWTAutBearer()
        {
            string ret = string.Empty;
            Funzioni.ScriviLog(">> TokenJWTAutBearer()", I_AuthLog);
            try
            {

                SecurityTokenDescriptor tokenDescriptor = CreaDescriptor();

                var tokenHandler = new JsonWebTokenHandler();

                if (tokenDescriptor != null)
                {
                    Funzioni.ScriviLog("Esecuzione CreateToken()", I_AuthLog);
                    ret = tokenHandler.CreateToken(tokenDescriptor);
                    // Only the token length is logged, never the token itself.
                    Funzioni.ScriviLog("jwt generato, lunghezza " + (ret ?? "").Length, I_AuthLog);
                }
                else
                    Funzioni.ScriviLog("ERR|token descriptor è null", "S");
            }
            catch (Exception ex)
            {
                Funzioni.ScriviLog("ERR|" + ex.Message, "S");
            }

            Funzioni.ScriviLog("<< TokenJWTAutBearer()", I_AuthLog);
            return ret;


        }
        
        // TOKEN DIGEST

        public string TokenDigest(string content)
        {
            string ret = "";

            // Blocks on the async digest; ConfigureAwait(false) inside TokenDigestAsync keeps its
            // continuation off the caller's synchronization context.
            ret = TokenDigestAsync(content).Result;

            return ret;
        }


        // TOKEN INTEGRITY

        /// <summary>
        /// Crea un token con gli header firmati (digest e content-type) del contenuto indicato,
        /// firmato con la chiave privata del certificato.
        /// </summary>
        public string TokenIntegrity(string contentstring)
        {
            string ret = string.Empty;
            // The digest covers the UTF-8 bytes of this same string, so a receiver can recompute
            // it from the JSON body.
            string digest = TokenDigest(contentstring);
            // The content object is built only to read its Content-Type, which for this encoding
            // and media type is application/json; charset=utf-8.
            StringContent content = new StringContent(contentstring, Encoding.UTF8, "application/json");
            // Each call builds a fresh descriptor with a new jti; unlike TokenJWTAutBearer, an
            // exception here propagates to the caller.
            SecurityTokenDescriptor tokenDescriptor = CreaDescriptor();

            var headers = new Dictionary<string, string>
            {
                { "digest", digest},
                { "content-type", content.Headers.ContentType?.ToString() }
            };

            // Adding to Claims works because CreaDescriptor creates that dictionary already
            // holding jti; the headers map serialises as a nested JSON object with keys digest and
            // content-type.
            tokenDescriptor.Claims.Add("signed_headers", headers);

            var handler = new JsonWebTokenHandler();            

            ret = handler.CreateToken(tokenDescriptor);

            return ret;
        }



        #region metodi privati
       

        /// <summary>
        /// Esegue il programma di autenticazione esterno con la funzione indicata
        /// e restituisce quanto scritto sullo standard output.
        /// </summary>
        /// <param name="funzione"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        private string CallRentriAuth(string funzione, string content = null)
        {
            // Runs BrireRaAuth.exe from the folder of the executing assembly and returns
            // everything it writes to standard output.
            Funzioni.ScriviLog(">> CallRentriAuth()","S");
            string ret = "";
            string assemblyLocation = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            Process process = new Process();
            try
            {
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.FileName = assemblyLocation + "\\BrireRaAuth.exe";
                // The function name, ditta, connection string and audience are joined with single
                // spaces, in that order.
                process.StartInfo.Arguments = funzione + " " + I_Ditta + " " + I_StringaConnessione + " " + I_Audience;
                if (content != null)
                {
                    // Inner double quotes are escaped with backslashes and the content is wrapped
                    // in quotes so it arrives as one argument; for the content a"b the appended
                    // text is "a\"b".
                    process.StartInfo.Arguments += " \"" + content.Replace("\"", "\\\"") + "\"";
                }

                Funzioni.ScriviLog(process.StartInfo.FileName,"S");
                Funzioni.ScriviLog(process.StartInfo.Arguments, "S");

                process.Start();

                var outputFromProcess = process.StandardOutput;
                // ReadToEnd blocks until the child process closes its standard output.
                ret = outputFromProcess.ReadToEnd();
                Funzioni.ScriviLog("Response: " + ret, "S");
                outputFromProcess.Close();
            }
            catch (Exception ex)
            {
                Funzioni.ScriviLog("ERR|" + ex.Message, "S");
                // Failures come back as a string starting with ERR| rather than as an exception.
                ret = "ERR|" + ex.Message;
            }
            finally
            {
                // A child that is still running after its output has been read is killed before
                // the process handle is released.
                if (!process.HasExited)
                {
                    process.Kill();
                }
                process.Close();
            }
            Funzioni.ScriviLog("<< CallRentriAuth()", "S");
            return ret;
        }


        /// <summary>
        /// Funzione chiamante: TokenJWTAutBearer, TokenIntegrity
        /// 
        /// Functionality: Creazione del token descriptor in base al certificato
        /// 
        /// Return Value: Token Descriptor
        /// </summary>       
        private SecurityTokenDescriptor CreaDescriptor()
        {
            SecurityTokenDescriptor tokenDescriptor = null;
            string nomeFile = "";

            Funzioni.ScriviLog(">> CreaDescriptor()", I_AuthLog);

            // Keeps only the text after the last backslash, so C:\cert\a.pfx gives a.pfx; with no
            // backslash, LastIndexOf returns -1 and the whole path is kept.
            nomeFile = I_PathCertificato.Substring(I_PathCertificato.LastIndexOf("\\") + 1);

            try
            {
                //se il file del certificato è presente nella directory attuale viene usato quello
                if (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + nomeFile))
                {
                    // The rewrite is stored in the field, so later calls, FirmaXML included, load
                    // the base-directory copy.
                    I_PathCertificato = AppDomain.CurrentDomain.BaseDirectory + nomeFile;
                }
                
                Funzioni.ScriviLog("Creazione oggetto x509certificate2 " + I_PathCertificato, I_AuthLog);
                // Existence is only logged; a missing file still reaches the constructor below,
                // which throws.
                if (System.IO.File.Exists(I_PathCertificato))
                {
                    Funzioni.ScriviLog("File certificato trovato", I_AuthLog);

                }
                else
                {
                    Funzioni.ScriviLog("File certificato NON trovato", I_AuthLog);
                }

                // EphemeralKeySet keeps the private key in memory without persisting it to a key
                // store, and Exportable allows the key to be exported.
                var x509 = new X509Certificate2(
                                I_PathCertificato, I_PasswordCertificato,
                                X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.EphemeralKeySet
                                );
            
                string algorithm = string.Empty;
                // The key's friendly name decides the JWS algorithm: RSA signs with RS256 and ECC
                // with ES256; any other key type throws, which the catch below logs and rethrows.
                switch (x509.PublicKey.Oid.FriendlyName)
                {
                    case "RSA":
                        algorithm = "RS256";
                        break;
                    case "ECC":
                        algorithm = "ES256";
                        break;
                    default:
                        throw new InvalidOperationException("algoritmo non supportato");
                }

                var issuer = I_PartitaIVA;
                var audience = I_Audience;
                // A new GUID for each descriptor makes each token's jti unique.
                var tokenId = Guid.NewGuid().ToString();

                Funzioni.ScriviLog("Creazione oggetto SecurityTokenDescriptor " + I_PartitaIVA + " " + I_Audience, I_AuthLog);

                tokenDescriptor = new SecurityTokenDescriptor
                {
                    
                    AdditionalHeaderClaims = new Dictionary<string, object>
                    {
                        { "x5c", new[] {
                          
                                    Convert.ToBase64String(x509.Export(X509ContentType.Cert))
                                }
                        }
                    },
                    Audience = audience,
                    Issuer = issuer,
                    Claims = new Dictionary<string, object>
                    {
                        {"jti", tokenId},
                    },
                    SigningCredentials =
                        algorithm == "RS256" ?

                            new SigningCredentials(
                                new RsaSecurityKey(x509.GetRSAPrivateKey()),
                                algorithm) :

                            new SigningCredentials(
                                new ECDsaSecurityKey(x509.GetECDsaPrivateKey()),
                                algorithm)
                };


                if (tokenDescriptor == null)
                {
                    Funzioni.ScriviLog("tokenDescriptor è null", "S");
                    throw new InvalidOperationException("errore nella creazione del Token Descriptor; Verificare la validità del certificato RENTRI");
                }

            }
            catch (Exception ex)
            {
                Funzioni.ScriviLog(ex.Message, "S");
                // A bare throw keeps the original stack trace; TokenIntegrity lets the exception
                // through, while TokenJWTAutBearer absorbs it.
                throw;
            }


            Funzioni.ScriviLog("<< CreaDescriptor()", I_AuthLog);
            return tokenDescriptor;
        }

        #endregion

        // Funzioni private

        private async Task<string> TokenDigestAsync(string contentstring)
        {
            StringContent content = new StringContent(contentstring, Encoding.UTF8, "application/json");
            // The bytes are read back from a StringContent, so the hash covers exactly the UTF-8
            // body that would be sent.
            byte[] serialization = await content.ReadAsByteArrayAsync().ConfigureAwait(false);

            SHA256 sha256 = SHA256.Create();
            byte[] hash = sha256.ComputeHash(serialization);

            // The result is the literal prefix SHA-256= followed by the 44-character Base64 form
            // of the 32-byte hash.
            string digest = "SHA-256=" + Convert.ToBase64String(hash);

            return digest;
        }

        /// <summary>
        /// Appends an enveloped XML-DSig signature under the document's root element and returns
        /// the DigestValue found in the signature.
        /// </summary>
        public string FirmaXML(XmlDocument xmlDaFirmare)
        {

           
            // Loads the certificate from I_PathCertificato as it currently stands, which may
            // already be the base-directory copy chosen by CreaDescriptor; this load omits the
            // Exportable flag.
            X509Certificate2 cert = new X509Certificate2(
                I_PathCertificato, I_PasswordCertificato,
                X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.EphemeralKeySet);

                       

            // Registers a signature description for the ecdsa-sha256 URI so that SignedXml can
            // resolve the method set below; it must run before ComputeSignature.
            CryptoConfig.AddAlgorithm(typeof(RaltaRo.Classi.Rentri.Classi_Autenticazione_XML.ECDsa256SignatureDescription), "http://www.w3.org/2001/04/xmldsig-more#ecdsa-sha256");

            SignedXml signedXml = new SignedXml(xmlDaFirmare)
            {
                SigningKey = cert.GetECDsaPrivateKey()
            };

            

            if (signedXml == null) throw new Exception("Errore nella generazione della signed xml");

            signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#ecdsa-sha256";

            // An empty Uri references the whole document, and the enveloped transform leaves the
            // Signature element itself out of the digest.
            Reference reference = new Reference { Uri = "" };
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());

            signedXml.AddReference(reference);


            signedXml.ComputeSignature();
            // KeyInfo is added after ComputeSignature and lies outside SignedInfo, so the
            // certificate data is not covered by the signature.
            signedXml.KeyInfo.AddClause(new KeyInfoX509Data(cert.RawData));


            XmlElement xmlDigitalSignature = signedXml.GetXml();
            // A deep import brings the signature into the target document; if the document has no
            // root element, nothing is appended, yet a value is still returned.
            xmlDaFirmare.DocumentElement?.AppendChild(xmlDaFirmare.ImportNode(xmlDigitalSignature, true));


            // The returned value comes from Funzioni.FindNodeValue, which searches the signature
            // element's child nodes for DigestValue.
            return Funzioni.FindNodeValue(xmlDigitalSignature.ChildNodes, "DigestValue");
        }



    }
}
