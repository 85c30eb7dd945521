/*
 * Declares an ASN.1 choice between a plain certificate and an extended certificate. It passes a
 * static two-entry table of alternatives to the Choice base.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS6
{
    public class ExtendedCertificateOrCertificate : Choice
    {
        private static readonly Item[] info;

        public ExtendedCertificateOrCertificate()
          : base(ExtendedCertificateOrCertificate.info)
        {
        }

        static ExtendedCertificateOrCertificate()
        {
            // Only the second alternative gets a context tag (0). The first is registered with
            // Tag.Any.
            ExtendedCertificateOrCertificate.info = new Item[2]
            {
                new Item(ObjectCreator<PKIX.Certificate>.Factory(), TypeUse.Implicit, Tag.Any),
                new Item(ObjectCreator<ExtendedCertificate>.Factory(), TypeUse.Implicit, Tag.Context(0))
            };
        }
    }
}
