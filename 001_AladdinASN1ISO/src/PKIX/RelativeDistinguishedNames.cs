/*
 * Models a name as an ASN.1 sequence of relative distinguished names, built either from an encoded
 * value or from the given names in order.
 */
using Aladdin.ASN1;

namespace Aladdin.ASN1.ISO.PKIX
{
    // RelativeDistinguishedNames ::= SEQUENCE of RelativeDistinguishedName

    /// <summary>Список относительных отличительных имен.</summary>
    public class RelativeDistinguishedNames : Sequence<RelativeDistinguishedName>
    {
        // конструкторы
        public RelativeDistinguishedNames(IEncodable encodable) : 
            base(encodable) {}

        public RelativeDistinguishedNames(params RelativeDistinguishedName[] values) : 
            base(values) {}
    }
}
