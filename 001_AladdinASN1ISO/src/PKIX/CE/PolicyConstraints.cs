/*
 * Holds the X.509 PolicyConstraints extension value as a Sequence of two context-tagged Integers
 * described by the info table. Both constructors let the Sequence base decode or build the
 * elements first, then run Integer.Validate on each one through the getters, so the checks see the
 * stored values.
 */
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.CE
{
    //
    // PolicyConstraints ::= Sequence
    // {
    //     requireExplicitPolicy [0] SkipCerts OPTIONAL,
    //     inhibitPolicyMapping  [1] SkipCerts OPTIONAL
    // }
    // 
    //     SkipCerts ::= Integer(0....MAX)
    //
    public class PolicyConstraints: Sequence
    {
        [DebugAspect]
        public PolicyConstraints(IEncodable encodable) : base(encodable, info) 
        {
            // The lower bound 0 matches SkipCerts ::= Integer(0..MAX); the decoding constructor
            // passes false here where the building constructor passes true.
            Integer.Validate(RequireExplicitPolicy, false, 0);
            Integer.Validate(InhibitPolicyMapping, false, 0);
        }

        [DebugAspect]
        public PolicyConstraints(Integer requireExplicitPolicy, Integer inhibitPolicyMapping) : 
            base(info, requireExplicitPolicy, inhibitPolicyMapping) 
        {
            Integer.Validate(RequireExplicitPolicy, true, 0);
            Integer.Validate(InhibitPolicyMapping, true, 0);
        }

        public Integer RequireExplicitPolicy { [DebugAspect] get { return (Integer)this[0]; } }
        public Integer InhibitPolicyMapping  { [DebugAspect] get { return (Integer)this[1]; } }

        [DebugAspect]
        static PolicyConstraints()
        {
            info = new Item[] {
                new Item(ObjectCreator<Integer>.Factory(), TypeUse.Implicit, Tag.Context(0)),
                new Item(ObjectCreator<Integer>.Factory(), TypeUse.Implicit, Tag.Context(1))
            };
        }

        // Validation
        private static readonly Item[] info;
    }
}
