/*
 * Maps the PKCS #1 RSA private key structure: nine required integers followed by an optional
 * sequence for extra primes. The info schema drives both decoding and the building constructor.
 * Each property reads the element at the same position as its entry in info.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS1
{
    ///////////////////////////////////////////////////////////////////////////
    // RSAPrivateKey ::= SEQUENCE {
    //      version           Version,
    //      modulus           INTEGER,  -- n
    //      publicExponent    INTEGER,  -- e
    //      privateExponent   INTEGER,  -- d
    //      prime1            INTEGER,  -- p
    //      prime2            INTEGER,  -- q
    //      exponent1         INTEGER,  -- d mod (p-1)
    //      exponent2         INTEGER,  -- d mod (q-1)
    //      coefficient       INTEGER,  -- (inverse of q) mod p
    //      otherPrimeInfos   OtherPrimeInfos OPTIONAL
    // }                                                       // RFC 8017 (A.1.2)

    public class RSAPrivateKey : Sequence
    {
        /// <summary>
        /// Entry order must match the ASN.1 order. Position 0 is the version, 1 the modulus, and so
        /// on through 8 the coefficient, with 9 the other prime infos. The properties below depend
        /// on these positions.
        /// </summary>
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<Integer >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer >.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Sequence>.Factory(), TypeUse.Optional)
        };
        // конструкторы
        public RSAPrivateKey(IEncodable encodable) : base(encodable, info) {}
        /// <summary>
        /// Arguments are placed in schema order. otherPrimeInfos is typed IEncodable because the
        /// last slot accepts any Sequence.
        /// </summary>
        public RSAPrivateKey(Integer version, Integer modulus, Integer publicExponent, 
            Integer privateExponent, Integer prime1, Integer prime2, 
            Integer exponent1, Integer exponent2, Integer coefficient, IEncodable otherPrimeInfos)
            : base(info, new IEncodable[] { version, modulus, publicExponent, privateExponent, 
                prime1, prime2, exponent1, exponent2, coefficient, otherPrimeInfos }) {}

        /// <summary>
        /// The version at position 0 has no named property here and is read as this[0].
        /// </summary>
        public Integer Modulus         { get { return (Integer)this[1]; } }
        public Integer PublicExponent  { get { return (Integer)this[2]; } }
        public Integer PrivateExponent { get { return (Integer)this[3]; } }
        public Integer Prime1          { get { return (Integer)this[4]; } }
        public Integer Prime2          { get { return (Integer)this[5]; } }
        public Integer Exponent1       { get { return (Integer)this[6]; } }
        public Integer Exponent2       { get { return (Integer)this[7]; } }
        /// <summary>
        /// Per the schema, the coefficient is (inverse of q) mod p. For example, with p = 11 and q
        /// = 3 it is 4, since 3 × 4 = 12 ≡ 1 mod 11.
        /// </summary>
        public Integer Coefficient     { get { return (Integer)this[8]; } }
    }
}
