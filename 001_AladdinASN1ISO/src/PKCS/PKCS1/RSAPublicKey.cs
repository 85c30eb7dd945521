/*
 * Maps the PKCS #1 RSA public key, the two required integers n and e. It is either decoded from an
 * encoding or built from values.
 */
namespace Aladdin.ASN1.ISO.PKCS.PKCS1
{
    ///////////////////////////////////////////////////////////////////////////
    // RSAPublicKey ::= SEQUENCE {
    //      modulus           INTEGER,  -- n
    //      publicExponent    INTEGER   -- e
    // }                                                       // RFC 8017 (A.1.1)

    public class RSAPublicKey : Sequence
    {
        private static readonly Item[] info = new Item[] {
            new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required),
            new Item(ObjectCreator<Integer>.Factory(), TypeUse.Required)
        };
        // конструкторы
        public RSAPublicKey(IEncodable encodable) : base(encodable, info) {}
        /// <summary>
        /// Arguments go in schema order with the modulus first; swapping them would encode e as the
        /// modulus.
        /// </summary>
        public RSAPublicKey(Integer modulus, Integer publicExponent)
            : base(info, new IEncodable[] { modulus, publicExponent }) {}

        /// <summary>
        /// Both properties read by position, so they depend on the order of info.
        /// </summary>
        public Integer Modulus        { get { return (Integer)this[0]; } }
        public Integer PublicExponent { get { return (Integer)this[1]; } }
    }
}
