/*
 * Models an ASN.1 SEQUENCE of a content-type OID, the algorithm identifier used for encryption and
 * the encrypted octets, either decoded from an encodable or assembled from parts, with the schema
 * fixing element order.
 */
using Aladdin.ASN1;

namespace Aladdin.ASN1.ISO.PKCS.PKCS7
{
    public class EncryptedContentInfo : Sequence
    {
        // constructor
        public EncryptedContentInfo(IEncodable encodable)
            : base(encodable, info) {}

        // constructor
        public EncryptedContentInfo(string contentType, AlgorithmIdentifier contentEncryptionAlgorithm, OctetString encryptedContent)
            : base(info, new IEncodable[] { new ObjectIdentifier(contentType), contentEncryptionAlgorithm, encryptedContent }) {}

        // properties
        public ObjectIdentifier ContentType
        {
            get { return (ObjectIdentifier)this[0]; }
        }
        public AlgorithmIdentifier ContentEncryptionAlgorithm
        {
            get { return (AlgorithmIdentifier)this[1]; }
        }
        public OctetString EncryptedContent
        {
            // The schema makes this third element required and tagged context [0] with primitive
            // encoding, unlike the optional explicit tag on EncapsulatedContentInfo's content.
            get { return (OctetString)this[2]; }
        }

        // schema
        static readonly Item[] info =
        {
            new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Implicit, Tag.Any),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Implicit, Tag.Any),
            new Item(ObjectCreator<OctetString>.Factory(), TypeUse.Primitive, Tag.Context(0))
        };
    }
}
