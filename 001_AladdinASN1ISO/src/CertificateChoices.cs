/*
 * Models the CMS CertificateChoices type as a choice among five certificate formats: a PKIX
 * certificate matched with any tag, and four alternatives under context tags 0 to 3.
 */
namespace Aladdin.ASN1.ISO
{
    public class CertificateChoices : Choice // CertificateChoices ::= CHOICE {...} // RFC 5652 (10.2.3)
    {
        /// <summary>
        /// The static constructor finishes before any instance is built, so info is already set
        /// when it is passed to the base.
        /// </summary>
        public CertificateChoices() : base(info) {}

        static CertificateChoices()
        {
            Item[] info = new Item[]
            {
                new Item(ObjectCreator<ISO.PKIX.Certificate>               .Factory(), TypeUse.Normal, Tag.Any),
                new Item(ObjectCreator<ISO.PKCS.PKCS6.ExtendedCertificate> .Factory(), TypeUse.Normal, Tag.Context(0)),
                new Item(ObjectCreator<ISO.PKIX.AttributeCertificateV1>    .Factory(), TypeUse.Normal, Tag.Context(1)),
                new Item(ObjectCreator<ISO.PKIX.AttributeCertificate>      .Factory(), TypeUse.Normal, Tag.Context(2)),
                new Item(ObjectCreator<OtherCertificateFormat>             .Factory(), TypeUse.Normal, Tag.Context(3))
            };
            CertificateChoices.info = info;
        }

        private static readonly Item[] info;
    }
}
