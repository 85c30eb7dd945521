/*
 * Decodes a version 1 attribute certificate as the certificate information, the signature
 * algorithm and the signature bit string.
 */
namespace Aladdin.ASN1.ISO.PKIX
{
    ///////////////////////////////////////////////////////////////////////////
    // AttributeCertificateV1 ::= SEQUENCE {
    //      acInfo               AttributeCertificateInfoV1,
    //      signatureAlgorithm   AlgorithmIdentifier,
    //      signature            BIT STRING }                  // RFC 5652 (12.2)

    public class AttributeCertificateV1 : Sequence
    {
        /// <summary>
        /// The first element uses ImplicitCreator instead of a typed creator, so the information
        /// part is not parsed into a dedicated type here.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ImplicitCreator.Factory,                      TypeUse.Required),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<BitString          >.Factory(), TypeUse.Required)
        };
        // конструктор
        public AttributeCertificateV1(IEncodable encodable) : base(encodable, info) {}
    }
}
