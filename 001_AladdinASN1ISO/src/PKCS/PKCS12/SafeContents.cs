/*
 * Holds the PKCS #12 SafeContents list of safe bags, either wrapped from an encoding or built from
 * given bags.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS12
{
    public class SafeContents : Sequence<SafeBag> // : SEQUENCE OF {...} // RFC 7292 (5.1)
    {
        public SafeContents(IEncodable encodable) : base(encodable) {}

        public SafeContents(params SafeBag[] values) : base(values) {}
    }
}
