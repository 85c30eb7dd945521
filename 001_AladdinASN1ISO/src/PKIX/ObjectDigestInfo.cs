/*
 * Decodes a digest of an object: the kind of object digested, an optional identifier for other
 * kinds, the digest algorithm and the digest bits.
 */
namespace Aladdin.ASN1.ISO.PKIX
{
    ///////////////////////////////////////////////////////////////////////////
    // ObjectDigestInfo ::= SEQUENCE {
    //      digestedObjectType  ENUMERATED {...},
    //      otherObjectTypeID   OBJECT IDENTIFIER OPTIONAL,
    //      digestAlgorithm     AlgorithmIdentifier,
    //      objectDigest        BIT STRING }                   // RFC 5755 (4.1)

    public class ObjectDigestInfo : Sequence
    {
        /// <summary>
        /// The enumerated kind is taken with ImplicitCreator rather than a typed creator. The
        /// optional identifier sits between it and the required algorithm identifier.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ImplicitCreator.Factory,                      TypeUse.Required),
            new Item(ObjectCreator<ObjectIdentifier   >.Factory(), TypeUse.Optional),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<BitString          >.Factory(), TypeUse.Required)
        };
        // конструктор
        public ObjectDigestInfo(IEncodable encodable) : base(encodable, info) {}
    }
}
