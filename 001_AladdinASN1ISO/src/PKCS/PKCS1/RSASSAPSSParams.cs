/*
 * Holds RSA-PSS signature parameters as four explicitly tagged fields, each with a default: sha1
 * hash, MGF1 over sha1, salt length 20 and trailer 1. Decoding and building both go through the
 * Sequence base using the info schema, and the properties read by position.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS1
{
    ///////////////////////////////////////////////////////////////////////////
    // RSASSA-PSS-params ::= SEQUENCE {
    //      hashAlgorithm      [0] HashAlgorithm      DEFAULT sha1,
    //      maskGenAlgorithm   [1] MaskGenAlgorithm   DEFAULT mgf1SHA1,
    //      saltLength         [2] INTEGER            DEFAULT 20,
    //      trailerField       [3] TrailerField       DEFAULT trailerFieldBC
    // }                                                       // RFC 8017 (A.2.3)

    public class RSASSAPSSParams : Sequence
    {
        // значения по умолчанию
        private static readonly AlgorithmIdentifier sha1 = 
            new AlgorithmIdentifier("1.3.14.3.2.26", Null.Instance);
        /// <summary>
        /// sha1 is declared above this field because static initialisers run in textual order and
        /// the MGF1 default embeds it.
        /// </summary>
        private static readonly AlgorithmIdentifier mgf1SHA1 = 
            new AlgorithmIdentifier("1.2.840.113549.1.1.8", sha1);

        /// <summary>
        /// Tags [0] to [3] wrap each field explicitly, and the last argument of each entry is that
        /// field's default value.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Default | TypeUse.Explicit, Tag.Context(0), sha1),
            new Item(ObjectCreator<AlgorithmIdentifier>.Factory(), TypeUse.Default | TypeUse.Explicit, Tag.Context(1), mgf1SHA1),
            new Item(ObjectCreator<Integer            >.Factory(), TypeUse.Default | TypeUse.Explicit, Tag.Context(2), new Integer(20)),
            new Item(ObjectCreator<Integer            >.Factory(), TypeUse.Default | TypeUse.Explicit, Tag.Context(3), new Integer(1))
        };
        // конструкторы
        public RSASSAPSSParams(IEncodable encodable) : base(encodable, info) {}
        /// <summary>
        /// Arguments are placed in schema order: hash, mask, salt length, trailer.
        /// </summary>
        public RSASSAPSSParams(AlgorithmIdentifier hashAlgorithm, 
            AlgorithmIdentifier maskGenAlgorithm, Integer saltLength, Integer trailerField) 
            : base(info, new IEncodable[] { hashAlgorithm, maskGenAlgorithm, saltLength, trailerField }) {}

        public AlgorithmIdentifier HashAlgorithm    { get { return (AlgorithmIdentifier)this[0]; } }
        public AlgorithmIdentifier MaskGenAlgorithm { get { return (AlgorithmIdentifier)this[1]; } }
        /// <summary>
        /// The salt length is an Integer whose default is 20, matching the 20-byte output of the
        /// default sha1 hash.
        /// </summary>
        public Integer             SaltLength       { get { return (Integer            )this[2]; } }
        public Integer             TrailerField     { get { return (Integer            )this[3]; } }
    }
}
