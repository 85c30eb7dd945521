/*
 * Decodes the RFC 5652 OtherCertificateFormat pair: a required object identifier, followed by a
 * required element whose form that identifier selects.
 */
namespace Aladdin.ASN1.ISO
{
    ///////////////////////////////////////////////////////////////////////////
    // OtherCertificateFormat ::= SEQUENCE {
    //      otherCertFormat OBJECT IDENTIFIER,
    //      otherCert       ANY DEFINED BY otherCertFormat }    // RFC 5652 (10.2.5)

    public class OtherCertificateFormat : Sequence
    {
        /// <summary>
        /// The element schema is read by position. The second entry uses ImplicitCreator rather
        /// than a typed creator, so no concrete type is fixed for the certificate itself.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Required),
            new Item(ImplicitCreator.Factory,                   TypeUse.Required)
        };
        // конструктор
        public OtherCertificateFormat(IEncodable encodable) : base(encodable, info) {}
    }
}
