/*
 * Wraps an ASN.1 SET OF Attribute, which is either decoded from an existing encoding or built from
 * attribute values.
 */
namespace Aladdin.ASN1.ISO
{
    ///////////////////////////////////////////////////////////////////////////
    // Attributes ::= SET OF Attribute

    public class Attributes : Set<Attribute>
    {
        // конструкторы
        public Attributes(IEncodable encodable) : base(encodable) {}
        /// <summary>
        /// Builds the set directly from attribute objects rather than from an encoding.
        /// </summary>
        public Attributes(params Attribute[] values) : base(values) {}
    }
}
