/*
 * Backs a PFX container whose secret parts are protected with a recipient certificate's public key
 * rather than a password. The caller supplies the private key and certificate through
 * SetEnvelopedKey, which runs the inherited decryption pass with this class's Decrypt. Each
 * Decrypt returns the plaintext and a PfxEncryptor that re-encrypts with the parameters read from
 * the input. Encrypt builds fresh parameters from the culture instead. Writing needs both culture
 * and rand.
 */
namespace Aladdin.CAPI.PKCS12
{
	using System;
	using System.Runtime;

	using Aladdin.ASN1;
	using Aladdin.ASN1.ISO;
	using Aladdin.ASN1.ISO.PKCS.PKCS7;
	using Aladdin.ASN1.ISO.PKCS.PKCS8;
	using Aladdin.ASN1.ISO.PKCS.PKCS12;
	using Aladdin.Logging;

	public abstract class PfxEnvelopedContainer : PfxContainer
    {
        /// <summary>
        /// Factory, culture and rand come from the constructor and are never reassigned; culture
        /// and rand may be null, which leaves the container read-only.
        /// </summary>
        private IFactory factory;
        private ICulture culture;
        private IRand    rand;

        /// <summary>
        /// Both stay null until SetEnvelopedKey runs, so Encrypt and Decrypt throw
        /// UnauthorizedAccessException before then.
        /// </summary>
        private IPrivateKey privateKey;
        private Certificate certificate;

        protected 
        PfxEnvelopedContainer(PFX content, IFactory factory, ICulture culture, IRand rand) : base(content) 
        {
            this.factory = factory;

            this.culture = culture;
            this.rand    = rand;
        }

        public IFactory Factory { get { return factory; } }

        public ICulture Culture { get { return culture; } }
        public IRand    Rand    { get { return rand; }    }

        /////////////////////////////////////////////////////////////////////////
        // Доступ к операциям
        /////////////////////////////////////////////////////////////////////////
        protected override bool IsWriteOperationSupport()
        {
            return culture != null && rand != null;
        }

        /////////////////////////////////////////////////////////////////////////
        // Установить расшифрованные параметры (ключ и сертификат) 
        /////////////////////////////////////////////////////////////////////////
        public void SetEnvelopedKey(IPrivateKey privateKey, Certificate certificate)
        {
            // The key and certificate must be stored first, because the decryption pass below
            // calls back into this class's Decrypt, which reads them.
            this.privateKey  = privateKey; this.certificate = certificate;
            
            // расшифровать поля
            Decrypt(Decrypt);
        }

        /////////////////////////////////////////////////////////////////////////
        // Защита и расшифрование секретных параметров
        /////////////////////////////////////////////////////////////////////////
        internal override byte[] Encrypt(byte[] data, Type encryptionType)
        {
            // A null encryptionType means EnvelopedData; an unrecognised type returns null instead
            // of throwing.
            if (culture == null) throw new InvalidOperationException();
            if (encryptionType == null)
            {
                encryptionType = typeof(EnvelopedData);
            }
            if (certificate == null) throw new UnauthorizedAccessException();
            if (encryptionType == typeof(EncryptedPrivateKeyInfo))
            {
                PrivateKeyInfo pki = new PrivateKeyInfo(Encodable.Decode(data));
                // The algorithm OID of the certificate's public key selects the cipher parameters
                // the culture generates for the wrapped private key.
                String oid = certificate.PublicKeyInfo.Algorithm.Algorithm.Value;
                AlgorithmIdentifier parameters = culture.CipherParameters(oid, rand); 
                return ((CMS.EncryptPrivateKey(factory, rand, certificate, parameters, pki)).Encoded);
            }
            if (encryptionType == typeof(EnvelopedData))
            {
                // This is the PKCS#7 id-data content type identifier, marking the enveloped
                // payload as plain data.
                String contentType = "1.2.840.113549.1.7.1";
                return ((Aladdin.CAPI.Culture.Encrypt(factory, culture, rand, certificate, contentType, data, null)).Encoded);
            }
            return null;
        }
        internal override byte[] Decrypt(byte[] data, Type encryptionType, out PfxEncryptor encryptor)
        {
            // Unlike Encrypt, decryption needs no culture; culture is checked only when a returned
            // encryptor is invoked.
            if (privateKey == null || certificate == null) throw new UnauthorizedAccessException();
            if (encryptionType == typeof(EncryptedPrivateKeyInfo))
            {
                EncryptedPrivateKeyInfo epki = 
                    new EncryptedPrivateKeyInfo(Encodable.Decode(data)); 
                AlgorithmIdentifier parameters = epki.EncryptionAlgorithm;
                // The encryptor captures the original encryption algorithm, so re-protecting
                // edited key data keeps the scheme it was read with.
                encryptor = new PfxEncryptor(delegate(byte[] decryptedData) {
                    if (culture == null) throw new InvalidOperationException();
                    PrivateKeyInfo pki = new PrivateKeyInfo(Encodable.Decode(decryptedData));
                    return ((CMS.EncryptPrivateKey(factory, rand, certificate, parameters, pki)).Encoded);
                });
                return ((CMS.DecryptPrivateKey(privateKey, epki)).Encoded);
            }
            if (encryptionType == typeof(EnvelopedData))
            {
                EnvelopedData ed = new EnvelopedData(Encodable.Decode(data));
                EncryptedContentInfo eci = ed.EncryptedContentInfo;
                RecipientInfos ris = ed.RecipientInfos;
                // Only the first recipient is used, and it is read as a key-transport recipient.
                KeyTransRecipientInfo ktri = 
                    new KeyTransRecipientInfo(ris[0]);
                AlgorithmIdentifier keyWrapParameters  = ktri.KeyEncryptionAlgorithm;
                AlgorithmIdentifier cipherParameters   = eci.ContentEncryptionAlgorithm;
                Aladdin.ASN1.ISO.Attributes attributes = ed.UnprotectedAttrs;
                String dataType = eci.ContentType.Value;
                // Cipher, key-wrap parameters, data type and unprotected attributes are all
                // captured, so re-encryption reproduces the envelope's structure for the same
                // certificate.
                encryptor = new PfxEncryptor(delegate(byte[] decryptedData) {
                    if (culture == null) throw new InvalidOperationException();
                    return ((CMS.Encrypt(factory, rand, certificate, 
                        cipherParameters, keyWrapParameters, dataType, decryptedData, attributes)
                        ).Encoded);
                });
                // The decrypted content type is returned by CMS.Decrypt but not used.
                String contentType;
                return CMS.Decrypt(factory, privateKey, certificate, ed, out contentType);
            }
            // Unsupported types yield a null encryptor along with the null result.
            encryptor = null; 
            return null;
        }
    }
}
