namespace Aladdin.ASN1.ISO.PKIX.X400
{
    ///////////////////////////////////////////////////////////////////////////
    // TeletexDomainDefinedAttributes ::= SEQUENCE SIZE
    //      (1..ub-domain-defined-attributes) OF TeletexDomainDefinedAttribute   // RFC 5280 (A.1)

    public class TeletexDomainDefinedAttributes : Sequence<TeletexDomainDefinedAttribute>
    {
        // конструктор
        public TeletexDomainDefinedAttributes(IEncodable encodable) : base(encodable) {}
    }
}
