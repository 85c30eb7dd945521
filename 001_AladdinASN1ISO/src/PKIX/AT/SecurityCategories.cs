/*
 * Holds a set of security categories and lets callers look one up by the string form of its type
 * identifier.
 */
using System;

namespace Aladdin.ASN1.ISO.PKIX.AT 
{
    public class SecurityCategories : Set<SecurityCategory>
    {
        public SecurityCategories(IEncodable encodable) : base(encodable)
        {
        }

        public SecurityCategories(params SecurityCategory[] values) : base(values)
        {
        }

        // INDEXER
        public SecurityCategory this[string oid]
        {
            get
            {
                // The scan returns the first category whose type string equals oid. It returns
                // null when nothing matches or the set is empty.
                foreach (SecurityCategory sc in this)
                {
                    if (sc.Type.Value == oid) return sc;
                }
                return null;
            }
        }
    }
}
