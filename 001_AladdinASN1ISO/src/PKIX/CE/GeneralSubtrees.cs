/*
 * Models name constraint subtrees: a sequence of GeneralSubtree items, each holding a base name
 * and an optional distance range.
 */
namespace Aladdin.ASN1.ISO.PKIX.CE
{
    ///////////////////////////////////////////////////////////////////////////
    // GeneralSubtrees ::= SEQUENCE SIZE (1..MAX) OF GeneralSubtree   // RFC 5280 (4.2.1.10)

    public class GeneralSubtrees : Sequence<GeneralSubtree>
    {
        // конструктор
        public GeneralSubtrees(IEncodable encodable) : base(encodable) {}
    }

    ///////////////////////////////////////////////////////////////////////////
    // GeneralSubtree ::= SEQUENCE {
    //      base                    GeneralName,
    //      minimum         [0]     BaseDistance DEFAULT 0,
    //      maximum         [1]     BaseDistance OPTIONAL }

    public class GeneralSubtree : Sequence
    {
        /// <summary>
        /// The base is a GeneralName choice. The minimum under [0] defaults to Integer 0, and the
        /// maximum under [1] is optional with no default. Neither tag carries TypeUse.Explicit
        /// here, unlike the tagged fields of other schemas.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ChoiceCreator<GeneralName>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer    >.Factory(), TypeUse.Default,  Tag.Context(0), new Integer(0)),
            new Item(ObjectCreator<Integer    >.Factory(), TypeUse.Optional, Tag.Context(1))
        };
        // конструктор
        public GeneralSubtree(IEncodable encodable) : base(encodable, info) {}
    }
}
