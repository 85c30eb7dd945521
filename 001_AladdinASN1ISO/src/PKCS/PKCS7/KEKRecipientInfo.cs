/*
 * Describes a KEK recipient entry as a four-element ASN.1 sequence of version, identifier,
 * key-encryption algorithm and encrypted key. One constructor wraps an existing encodable and the
 * other builds the sequence from its parts. Both share the static table that fixes element order
 * and types.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    public class KEKRecipientInfo : Sequence
    {
        private static readonly Item[] info;
        public KEKRecipientInfo(IEncodable encodable) : base(encodable, info) { }
        /// <summary>
        /// Arguments go into the array in the table's order, so their positions must match the
        /// getters' indexes 0 to 3.
        /// </summary>
        public KEKRecipientInfo(
            Integer version, KEKIdentifier kekid,
            AlgorithmIdentifier keyEncryptionAlgorithm, OctetString encryptedKey)
            : base(info, new IEncodable[] { version, kekid, keyEncryptionAlgorithm, encryptedKey }) { }
        public Integer Version { get { return (Integer)this[0]; } }
        public KEKIdentifier Kekid { get { return (KEKIdentifier)this[1]; } }
        public AlgorithmIdentifier KeyEncryptionAlgorithm { get { return (AlgorithmIdentifier)this[2]; } }
        public OctetString EncryptedKey { get { return (OctetString)this[3]; } }
        static KEKRecipientInfo()
        {
            info = new Item[] {
                new Item(ObjectCreator<Integer>.Factory(), TypeUse.Implicit),
                new Item(ObjectCreator<KEKIdentifier>.Factory(), TypeUse.Implicit),
                new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Implicit),
                new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Implicit)
            };
        }
    }
}
