/*
 * Holds the certificate policies extension value as a sequence of PolicyInformation items. It is
 * decoded from an encoding or built from items.
 */
namespace Aladdin.ASN1.ISO.PKIX.CE
{
    ///////////////////////////////////////////////////////////////////////////
    // CertificatePolicies ::= SEQUENCE SIZE (1..MAX) OF PolicyInformation   // RFC 5280 (4.2.1.4)

    public class CertificatePolicies : Sequence<PolicyInformation>
    {
        // конструкторы
        public CertificatePolicies(IEncodable encodable) : base(encodable) {}
        public CertificatePolicies(params PolicyInformation[] values) : base(values) {}
    }
}
