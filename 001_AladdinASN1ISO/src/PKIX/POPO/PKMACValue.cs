using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.POPO
{
    /// <summary>
    /// Contains the value of a public key Message Authentication  Code (PKMAC).</summary>
    ///
    /// <remarks>
    /// See <a href="http://tools.ietf.org/html/rfc4210">RFC 4210</a> for
    /// more information.</remarks>

    [DebugAspect]

    public class PKMACValue : Sequence
    {
        // Public constructor

        public PKMACValue(IEncodable encodable) : base(encodable, info) {}

        // Public properties

        public AlgorithmIdentifier AlgId
        {
            // Both elements are required, so index 0 always holds the algorithm identifier and
            // index 1 the MAC bits.
            get { return (AlgorithmIdentifier)this[0]; }
        }

        /// <summary>
        /// The MAC travels as a BIT STRING; its meaning depends on the algorithm named in AlgId.
        /// </summary>
        public BitString Value
        {
            get { return (BitString)this[1]; }
        }

        // Private data

        private static readonly Item[] info = new Item[2]
        {
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Required), 
            new Item(ObjectCreator<BitString>.Factory(),           TypeUse.Required)
        };
    }
}
