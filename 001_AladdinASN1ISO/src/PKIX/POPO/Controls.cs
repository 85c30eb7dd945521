/*
 * Holds registration controls as a sequence of type-value attributes that can be looked up by
 * object identifier.
 */
using System;
using Aladdin.ASN1;

namespace Aladdin.ASN1.ISO.PKIX.POPO
{
    // Controls ::= SEQUENCE OF AttributeTypeValue
    public class Controls : Sequence<AttributeTypeValue>
    {
        // Constructors
        public Controls(IEncodable encodable) : base(encodable) {}
        public Controls(params AttributeTypeValue[] values) : base(values) {}

        // Properties
        public AttributeTypeValue this[string oid]
        {
            get
            {
                foreach (AttributeTypeValue item in this)
                {
                    // The identifier is compared as a string. If several attributes share it, the
                    // first one wins, and null means no attribute has that type.
                    if (item.Type.Value == oid) return item;
                }
                return null;
            }
        }
    }
}
