/*
 * Models one relative distinguished name as an ASN.1 set of attribute type-value pairs, and adds a
 * lookup of a pair by its type identifier string.
 */
using System;

using Aladdin.ASN1;

namespace Aladdin.ASN1.ISO.PKIX
{
    // RelativeDistinguishedName ::= SET OF AttributeTypeAndValue

    /// <summary>Относительное отличительное имя.</summary>
    public class RelativeDistinguishedName : Set<AttributeTypeValue>
    {
        // конструкторы
        public RelativeDistinguishedName(IEncodable encodable) : 
            base(encodable) {}

        public RelativeDistinguishedName(params AttributeTypeValue[] values) : 
            base(values) {}
        
        // символьное обозначение атрибута
        public AttributeTypeValue this[string oid]
        {
            get
            {
                // Scans the pairs in set order and returns the first whose type matches, so with
                // duplicate types later pairs are unreachable; null means no match.
                foreach (AttributeTypeValue value in this)
                {
                    if (value.Type.Value == oid) return value;
                }
                
                return null;
            }
        }
    }
}
