/*
 * Represents an ASN.1 sequence of an encryption algorithm identifier followed by the encrypted
 * bytes. It is built either from an existing encodable or from the two parts. A static item table
 * fixes the element types and order, and the properties fetch elements by position and cast them.
 */
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKCS.PKCS8
{
    public class EncryptedPrivateKeyInfo : Sequence
    {
        [Debug(Name = "EncryptedPrivateKeyInfo")]
        public EncryptedPrivateKeyInfo(IEncodable encodable)
            : base(encodable, info) {}

        [Debug(Name = "EncryptedPrivateKeyInfo")]
        public EncryptedPrivateKeyInfo(
            AlgorithmIdentifier encryptionAlgorithm, OctetString encryptedData)
            : base(info, new IEncodable[] 
                { encryptionAlgorithm, encryptedData }) {}

        public AlgorithmIdentifier EncryptionAlgorithm
        {
            get { return (AlgorithmIdentifier)this[0]; }
        }
        public OctetString EncryptedData
        {
            get { return (OctetString)this[1]; }
        }

        [Debug]
        static EncryptedPrivateKeyInfo()
        {
            // Entry order must match the property casts: element 0 is AlgorithmIdentifier and
            // element 1 is OctetString.
            info = new Item[] {
                new Item(ObjectCreator<AlgorithmIdentifier>.Factory()),
                new Item(ObjectCreator<OctetString>.Factory())
            };
        }

        private static readonly Item[] info;
    }
}
