/*
 * Holds a sequence of object identifiers, either decoded from an encodable or built from given
 * identifiers, with element handling left to Sequence.
 */
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKIX.PE;

using Aladdin.Logging;

///////////////////////////////////////////////////////////////////////////
namespace Aladdin.ASN1.ISO.PKIX.PE
{
    public class AttrSpec : Sequence<ObjectIdentifier>
    {
        public AttrSpec(IEncodable encodable) : base(encodable) {}
        public AttrSpec(params ObjectIdentifier[] values) : base(values) {}
    }
}
