/*
 * Models an ASN.1 SEQUENCE of a content-type object identifier followed by octet-string content,
 * either decoded from an existing encodable against the schema or built from an OID string and
 * content.
 */
using Aladdin.ASN1;

namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    public class EncapsulatedContentInfo : Sequence
    {
        // constructor
        public EncapsulatedContentInfo(IEncodable encodable)
            : base(encodable, info) {}

        // constructor
        public EncapsulatedContentInfo(string eContentType, OctetString eContent)
            : base(info, new IEncodable[] { new ObjectIdentifier(eContentType), eContent }) {}

        // properties
        public ObjectIdentifier EContentType
        {
            get { return (ObjectIdentifier)this[0]; }
        }
        public OctetString EContent
        {
            // The schema marks this element optional and explicitly tagged [0], so decoded input
            // may omit it.
            get { return (OctetString)this[1]; }
        }

        // schema
        static readonly Item[] info =
        {
            new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Implicit, Tag.Any),
            new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Optional | TypeUse.Explicit, Tag.Context(0))
        };
    }
}
