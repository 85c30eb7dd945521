/*
 * Holds a publication method integer and a location as a two-element ASN.1 SEQUENCE, decoded from
 * an encodable or built from values, with the location created by a GeneralName choice factory.
 */
namespace Aladdin.ASN1.ISO.PKIX.PKIP
{
    [Aladdin.Logging.DebugAspect]
    public class SinglePubInfo : Sequence
    {
       // constructors
        public SinglePubInfo(IEncodable encodable) : base(encodable, info) {}
        
        /// <summary>
        /// The location parameter is any IEncodable, placed in the second position.
        /// </summary>
        public SinglePubInfo(Integer pubMethod, IEncodable pubLocation) : base(info, 
                new IEncodable[] { pubMethod, pubLocation }) {}

        // public properties
        public Integer   PubMethod   { get { return (Integer)this[0]; } }
        /// <summary>
        /// Returned without a cast, so callers must check the concrete type themselves.
        /// </summary>
        public IEncodable PubLocation { get { return this[1];         } }

        // private fields
        static readonly Item[] info = new Item[]
        {
            new Item(ObjectCreator<Integer>.Factory(),    TypeUse.Explicit),
            new Item(ChoiceCreator<GeneralName>.Factory(), TypeUse.Implicit)
        };
    }
}
