/*
 * Generates DSA key pairs from the parameters held by the key factory given to the base class,
 * drawing x at random and computing the public value from it. For example, with p = 23, q = 11, g
 * = 4 and x = 3, y is 64 mod 23 = 18.
 */
namespace Aladdin.CAPI.ANSI.DSA
{
    using ASN1;
    using CAPI;
    using Logging;
    using Math;

    ///////////////////////////////////////////////////////////////////////////
    //
    // DSA KeyPairGenerator
    //
    ///////////////////////////////////////////////////////////////////////////
    public class KeyPairGenerator : SoftwareKeyPairGenerator
    {
        // constructor
        public KeyPairGenerator(IRand rand, IFactory factory, IKeyFactory keyFactory) : base(rand, factory, keyFactory)
        {
        }

        // generate key pair: 0 < x < q, y = g^x mod p
        public override void Generate(KeyUsage keyUsage, out CAPI.IPublicKey publicKey, out CAPI.IPrivateKey privateKey)
        {
            // get parameters
            IParameters parameters = (IParameters)KeyFactory.Parameters;

            // generate private value
            BigInteger x = CAPI.Rand.Generate(Rand, BigInteger.One, parameters.Q.Subtract(BigInteger.One));

            // build keys
            publicKey  = new PublicKey(KeyFactory, parameters.G.ModPow(x, parameters.P));
            // The private key gets both factories while the public key gets only the key factory;
            // both share it, so they share p, q and g.
            privateKey = new PrivateKey(Factory, KeyFactory, x);
        }
    }
}
