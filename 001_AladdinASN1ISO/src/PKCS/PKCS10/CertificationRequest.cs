/*
 * Wraps a decoded PKCS #10 certificate request: the information to be signed, the signature
 * algorithm and the signature bits. Typed access is given only to the first part.
 */
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.ASN1.ISO.PKCS.PKCS10
{
    ///////////////////////////////////////////////////////////////////////////
    // CertificationRequest ::= SEQUENCE {
    //      certificationRequestInfo CertificationRequestInfo,
    //      signatureAlgorithm       AlgorithmIdentifier,
    //      signature                BIT STRING }              // RFC 2986 (4.2)

    public class CertificationRequest : Sequence
    {
        /// <summary>
        /// Only a decoding constructor exists, so this type reads requests rather than building
        /// them.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<CertificationRequestInfo>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<AlgorithmIdentifier     >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<BitString               >.Factory(), TypeUse.Required)
        };
        // конструктор
        public CertificationRequest(IEncodable encodable) : base(encodable, info) {}

        public CertificationRequestInfo CertificationRequestInfo 
        { 
            get { return (CertificationRequestInfo)this[0]; } 
        }
    }
}
