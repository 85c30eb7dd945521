/*
 * Wraps the X.509 NameConstraints extension value as a Sequence of two GeneralSubtrees, laid out
 * by the info table. One constructor decodes an existing encoding and the other builds from two
 * subtrees, and the getters read the elements back by position.
 */
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.CE
{
    //
    // NameConstraints ::= Sequence
    // {
    //     permittedSubtrees [0] GeneralSubtrees OPTIONAL,
    //     excludedSubtrees  [1] GeneralSubtrees OPTIONAL
    // }
    // 
    public class NameConstraints: Sequence
    {
        [DebugAspect]
        public NameConstraints(IEncodable encodable) : base(encodable, info) {}

        [DebugAspect]
        public NameConstraints(GeneralSubtrees permittedSubtrees, GeneralSubtrees excludedSubtrees) : 
            base(info, permittedSubtrees, excludedSubtrees) {}

        public GeneralSubtrees PermittedSubtrees { [DebugAspect] get { return (GeneralSubtrees)this[0]; } }
        public GeneralSubtrees ExcludedSubtrees  { [DebugAspect] get { return (GeneralSubtrees)this[1]; } }

        [DebugAspect]
        static NameConstraints()
        {
            // The static constructor runs before any instance constructor, so info is set when it
            // is passed to base; the order of the items fixes indices 0 and 1, and the context
            // tags [0] and [1] are applied implicitly.
            info = new Item[] {
                new Item(ObjectCreator<GeneralSubtrees>.Factory(), TypeUse.Implicit, Tag.Context(0)),
                new Item(ObjectCreator<GeneralSubtrees>.Factory(), TypeUse.Implicit, Tag.Context(1))
            };
        }

        // Validation
        private static readonly Item[] info;
    }
}
