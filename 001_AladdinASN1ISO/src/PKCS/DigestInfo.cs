/*
 * Models the PKCS DigestInfo structure as a two-element ASN.1 sequence, built from an existing
 * encodable or from an algorithm identifier and digest. The static item table drives both
 * constructors, and typed properties read elements by position.
 */
using PostSharp;
using Aladdin.Logging;

namespace  Aladdin.ASN1.ISO.PKCS
{
	//
	// DigestInfo ::= SEQUENCE { 
	//     digestAlgorithm  DigestAlgorithmIdentifier,
	//     digest OCTET STRING }
	//
	
    public class DigestInfo : Sequence
    {

        #region Constructor

        // ENCODABLE
        public DigestInfo(IEncodable encodable)
            : base(encodable, info)
		{}

        // IMPLICIT
        public DigestInfo(AlgorithmIdentifier digestAlgorithm, OctetString digest)
            : base(info, new IEncodable[]{ digestAlgorithm, digest}){}

        /// <summary>
        /// The schema shared by every instance has both elements required, the algorithm identifier
        /// at index 0 and the digest at index 1; the property indices depend on this order.
        /// </summary>
        static readonly Item[] info;

        static DigestInfo () {
            info = new Item[] {
            	new Item( ObjectCreator<AlgorithmIdentifier>	.Factory(), TypeUse.Required ),
            	new Item( ObjectCreator<OctetString>			.Factory(), TypeUse.Required )
            };
		}
        #endregion
        #region Properties

        public AlgorithmIdentifier DigestAlgorithm { get { return (AlgorithmIdentifier)base[0]; } }
        public OctetString Digest { get { return (OctetString)base[1]; } }
		
        #endregion
    }
}
