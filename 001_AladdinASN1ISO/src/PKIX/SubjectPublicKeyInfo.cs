/*
 * Pairs a public key algorithm identifier with the encoded key bits. PKI.EncodePublicKey builds
 * one from a key factory, and PKI.DecodePublicKey picks a factory by Algorithm and decodes
 * SubjectPublicKey.
 */
namespace Aladdin.ASN1.ISO.PKIX
{
    ///////////////////////////////////////////////////////////////////////////
    // SubjectPublicKeyInfo ::= SEQUENCE {
    //      algorithm         AlgorithmIdentifier,
    //      subjectPublicKey  BIT STRING }                     // RFC 5280 (4.1)

    public class SubjectPublicKeyInfo : Sequence
    {
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<BitString          >.Factory(), TypeUse.Required)
        };
        // конструкторы
        public SubjectPublicKeyInfo(IEncodable encodable) : base(encodable, info) {}
        /// <summary>
        /// The algorithm, including its parameters, must come first to match info and the Algorithm
        /// property at position 0.
        /// </summary>
        public SubjectPublicKeyInfo(AlgorithmIdentifier algorithm, BitString subjectPublicKey)
            : base(info, new IEncodable[] { algorithm, subjectPublicKey }) {}

        // алгоритм и параметры ключа
        public AlgorithmIdentifier Algorithm        { get { return (AlgorithmIdentifier)this[0]; } }
        // закодированный открытый ключ
        public BitString           SubjectPublicKey { get { return (BitString          )this[1]; } }
    }
}
