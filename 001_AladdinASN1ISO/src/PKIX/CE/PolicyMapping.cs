/*
 * Represents one PolicyMapping pair, stored as a two-element Sequence, in which an issuer-domain
 * policy identifier is mapped to a subject-domain policy identifier.
 */
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.CE
{
    //
    // PolicyMapping ::= Sequence
    // {
    //     issuerDomainPolicy  CertPolicyID,
    //     subjectDomainPolicy CertPolicyID
    // }
    // 
    public class PolicyMapping: Sequence
    {
        [DebugAspect]
        public PolicyMapping(IEncodable encodable) : base(encodable, info) {}

        /// <summary>
        /// Each string is turned into an ObjectIdentifier before the base call, so an exception
        /// from that conversion is raised here, during construction.
        /// </summary>
        [DebugAspect]
        public PolicyMapping(string issuerDomainPolicy, string subjectDomainPolicy) : 
            base(info, new ObjectIdentifier(issuerDomainPolicy), new ObjectIdentifier(subjectDomainPolicy)) {}

        public ObjectIdentifier IssuerDomainPolicy  { [DebugAspect] get { return (ObjectIdentifier)this[0]; } }
        public ObjectIdentifier SubjectDomainPolicy { [DebugAspect] get { return (ObjectIdentifier)this[1]; } }

        [DebugAspect]
        static PolicyMapping()
        {
            // Both items are untagged, so the two identifiers are told apart only by their order,
            // issuer first.
            info = new Item[] {
                new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Untagged),
                new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Untagged)
            };
        }

        // Validation
        private static readonly Item[] info;
    }
}
