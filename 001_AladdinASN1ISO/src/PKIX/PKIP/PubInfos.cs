/*
 * A typed ASN.1 SEQUENCE OF SinglePubInfo, decoded from an encodable or assembled from values.
 */
namespace Aladdin.ASN1.ISO.PKIX.PKIP
{
    [Aladdin.Logging.DebugAspect]
    public class PubInfos : Sequence<SinglePubInfo>
    {
        // constructors
        public PubInfos(IEncodable encodable) : base(encodable) {}
        public PubInfos(params SinglePubInfo[] values) : base(values) {}
    }
}
