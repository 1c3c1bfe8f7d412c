using System.Security.Cryptography;

namespace RaltaRo.Classi.Rentri.Classi_Autenticazione_XML
{
    /**
     * Implementation of the ECDsa256SignatureDescription class for  
     * signing XML using elliptic curve digital signatures (ECDSA)   
     */
    public class ECDsa256SignatureDescription : SignatureDescription
    {
        /// <summary>
        /// Names ECDsa as the key algorithm, so the registered description accepts ECDSA keys.
        /// </summary>
        public ECDsa256SignatureDescription()
        {
            KeyAlgorithm = typeof(ECDsa).AssemblyQualifiedName;
        }

        /**
         * Build an SHA256 hashing object to use in the signing process 
         */
        public override HashAlgorithm CreateDigest()
        {
            // Digest is always SHA-256, whatever algorithm name is requested.
            return SHA256.Create();
        }

        /**
         * Creates a formatter that signs hashes with the provided ECDSA key. 
         */
        public override AsymmetricSignatureFormatter CreateFormatter(AsymmetricAlgorithm key)
        {
            // A key that is not ECDsa becomes null here, and signing then throws.
            return new EcdsaSignatureFormatter(key as ECDsa);
        }
    }

    /// <summary>
    /// Signs an already computed hash with the ECDsa key and ignores the hash algorithm name.
    /// </summary>
    internal class EcdsaSignatureFormatter : AsymmetricSignatureFormatter
    {
        private ECDsa key;

        /**
         * Initializes a new instance of the EcdsaSignatureFormatter class with a key to use in the signature creation  
         * process. 
         */
        public EcdsaSignatureFormatter(ECDsa key)
        {
            this.key = key;
        }

        /**
         * Specifies the key to use in the signature generation process. 
         */
        public override void SetKey(AsymmetricAlgorithm key)
        {
            // A key that is not ECDsa leaves the field null.
            this.key = key as ECDsa;
        }

        /**
         * Does nothing
         */
        public override void SetHashAlgorithm(string strName)
        {
        }

        /**
         * Creates the signature  
         */
        public override byte[] CreateSignature(byte[] rgbHash) => key.SignHash(rgbHash);
    }
}
