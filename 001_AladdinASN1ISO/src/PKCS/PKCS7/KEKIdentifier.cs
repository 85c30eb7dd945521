/*
 * Describes a key-encryption-key identifier as an ASN.1 sequence. A required octet-string
 * identifier is followed by an optional time and an optional other-attribute element, with order
 * and types set by the static table.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    public class KEKIdentifier : Sequence
    {
        private static readonly Item[] info;
        public KEKIdentifier(IEncodable encodable) : base(encodable, info) { }
        public OctetString KeyIdentifier { get { return (OctetString)this[0]; } }
        public GeneralizedTime Date { get { return (GeneralizedTime)this[1]; } }
        public OtherKeyAttribute Other { get { return (OtherKeyAttribute)this[2]; } }
        static KEKIdentifier()
        {
            // Entries two and three are marked Optional, so encoded input may leave them out.
            info = new Item[] {
                new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Implicit),
                new Item(ObjectCreator<GeneralizedTime>.Factory(), TypeUse.Optional),
                new Item(ObjectCreator<OtherKeyAttribute>.Factory(), TypeUse.Optional)
            };
        }
    }
}
