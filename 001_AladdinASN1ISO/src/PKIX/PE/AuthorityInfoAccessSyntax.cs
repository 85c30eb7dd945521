namespace Aladdin.ASN1.ISO.PKIX.PE
{
    ///////////////////////////////////////////////////////////////////////////
    // AuthorityInfoAccessSyntax ::= SEQUENCE SIZE (1..MAX) OF AccessDescription   // RFC 5280 (4.2.2.1)

    public class AuthorityInfoAccessSyntax : Sequence<AccessDescription>
    {
        // конструктор
        public AuthorityInfoAccessSyntax(IEncodable encodable) : base(encodable) {}
    }
}
