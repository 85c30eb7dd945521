/*
 * Wraps a six-element ASN.1 SEQUENCE that is decoded from an encodable according to a static table
 * passed to the base Sequence. Each table entry pairs a factory with a tagging mode and, for the
 * first five, a context tag. Properties read elements by position and cast them to the table's
 * types.
 */
namespace Aladdin.ASN1.ISO.PKIX.PKIP
{
    [Aladdin.Logging.DebugAspect]
    public class EncryptedValue : Sequence
    {
        // constructor
        public EncryptedValue(IEncodable encodable) : base(encodable, info) {}

        // public properties
        public AlgorithmIdentifier IntendedAlg { get { return (AlgorithmIdentifier)this[0]; } }
        public AlgorithmIdentifier SymmAlg     { get { return (AlgorithmIdentifier)this[1]; } }
        public BitString           EncSymmKey  { get { return (BitString)this[2];           } }
        /// <summary>
        /// Position 3 reuses the AlgorithmIdentifier factory of positions 0 and 1, so only the
        /// context tag [3] tells these elements apart.
        /// </summary>
        public AlgorithmIdentifier KeyAlg      { get { return (AlgorithmIdentifier)this[3]; } }
        public OctetString ValueHint { get { return (OctetString)this[4]; } }
        /// <summary>
        /// Unlike the others, the final table entry carries no context tag and is explicitly
        /// tagged.
        /// </summary>
        public BitString   EncValue  { get { return (BitString)this[5];   } }

        // private fields
        static readonly Item[] info = new Item[] 
        {
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Implicit, Tag.Context(0)),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Implicit, Tag.Context(1)),
            new Item(ObjectCreator<  BitString        >.Factory(), TypeUse.Implicit, Tag.Context(2)),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Implicit, Tag.Context(3)),
            new Item(ObjectCreator<OctetString        >.Factory(), TypeUse.Implicit, Tag.Context(4)),
            new Item(ObjectCreator<  BitString        >.Factory(), TypeUse.Explicit)
        };
    }
}
