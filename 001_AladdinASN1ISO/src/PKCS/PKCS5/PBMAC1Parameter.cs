/*
 * Holds the PKCS #5 PBMAC1 parameters: the key derivation function identifier and the MAC scheme
 * identifier, both required. They are decoded from an encoding or built through the Sequence base.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS5
{
    ///////////////////////////////////////////////////////////////////////////
    // PBMAC1-params ::= SEQUENCE {
    //      keyDerivationFunc AlgorithmIdentifier {{PBMAC1-KDFs}},
    //      messageAuthScheme AlgorithmIdentifier {{PBMAC1-MACs}} }   // RFC 8018 (A.5)

    public class PBMAC1Parameter : Sequence
    {
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Required)
        };
        // конструкторы
        public PBMAC1Parameter(IEncodable encodable) : base(encodable, info) {}
        /// <summary>
        /// The derivation function comes first. This order must match info and the properties that
        /// read positions 0 and 1.
        /// </summary>
        public PBMAC1Parameter(AlgorithmIdentifier keyDerivationFunc, AlgorithmIdentifier messageAuthScheme)
            : base(info, new IEncodable[] { keyDerivationFunc, messageAuthScheme }) {}

        public AlgorithmIdentifier KeyDerivationFunc { get { return (AlgorithmIdentifier)this[0]; } }
        public AlgorithmIdentifier MessageAuthScheme { get { return (AlgorithmIdentifier)this[1]; } }
    }
}
