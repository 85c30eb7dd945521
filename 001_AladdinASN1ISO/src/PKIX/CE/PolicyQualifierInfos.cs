/*
 * Holds a policy's qualifiers as a sequence of PolicyQualifierInfo items. It is decoded from an
 * encoding or built from items.
 */
namespace Aladdin.ASN1.ISO.PKIX.CE
{
    ///////////////////////////////////////////////////////////////////////////
    // policyQualifiers SEQUENCE SIZE (1..MAX) OF PolicyQualifierInfo   // RFC 5280 (4.2.1.4)

    public class PolicyQualifierInfos : Sequence<PolicyQualifierInfo>
    {
        // конструкторы
        public PolicyQualifierInfos(IEncodable encodable) : base(encodable) {}
        public PolicyQualifierInfos(params PolicyQualifierInfo[] values) : base(values) {}
    }
}
