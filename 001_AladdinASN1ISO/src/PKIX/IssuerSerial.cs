/*
 * Identifies a certificate by issuer names and serial number, with an optional issuer unique
 * identifier.
 */
namespace Aladdin.ASN1.ISO.PKIX
{
    ///////////////////////////////////////////////////////////////////////////
    // IssuerSerial ::= SEQUENCE {
    //      issuer      GeneralNames,
    //      serial      CertificateSerialNumber,
    //      issuerUID   UniqueIdentifier OPTIONAL }            // RFC 5755 (4.1)

    public class IssuerSerial : Sequence
    {
        /// <summary>
        /// The serial is a plain Integer and the unique identifier a BitString; only the last
        /// element may be absent.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<GeneralNames>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer     >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<BitString   >.Factory(), TypeUse.Optional)
        };
        // конструктор
        public IssuerSerial(IEncodable encodable) : base(encodable, info) {}
    }
}
