namespace Aladdin.ASN1.ISO.PKIX.CE
{
    ///////////////////////////////////////////////////////////////////////////
    // ExtKeyUsageSyntax ::= SEQUENCE SIZE (1..MAX) OF KeyPurposeId   // RFC 5280 (4.2.1.12)
    // KeyPurposeId ::= OBJECT IDENTIFIER

    public class ExtKeyUsageSyntax : Sequence<ObjectIdentifier>
    {
        // конструкторы
        public ExtKeyUsageSyntax(IEncodable encodable) : base(encodable) {}
        public ExtKeyUsageSyntax(params ObjectIdentifier[] values) : base(values) {}
    }
}
