/*
 * Decodes a PKCS #6 extended certificate as three required parts: the signed information, the
 * signature algorithm identifier and the signature bit string.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS6
{
    ///////////////////////////////////////////////////////////////////////////
    // ExtendedCertificate ::= SEQUENCE {
    //      extendedCertificateInfo ExtendedCertificateInfo,
    //      signatureAlgorithm      SignatureAlgorithmIdentifier,
    //      signature               Signature }                // PKCS #6

    public class ExtendedCertificate : Sequence
    {
        /// <summary>
        /// No properties are defined, so the parts are reached by position through the Sequence
        /// indexer.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<ExtendedCertificateInfo>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<AlgorithmIdentifier    >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<BitString              >.Factory(), TypeUse.Required)
        };
        // конструктор
        public ExtendedCertificate(IEncodable encodable) : base(encodable, info) {}
    }
}
