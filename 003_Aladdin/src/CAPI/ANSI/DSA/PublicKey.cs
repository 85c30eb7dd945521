/*
 * Holds the DSA public value y, bound to the key factory whose p, q and g it belongs to;
 * KeyFactory.EncodePublicKey reads Y from it.
 */
namespace Aladdin.CAPI.ANSI.DSA
{
    using ASN1;
    using ASN1.ANSI.X957;
    using ASN1.ISO.PKCS.PKCS1;
    using Math;
    using Logging;

    ///////////////////////////////////////////////////////////////////////////
    //
    // DSA Public Key
    //
    ///////////////////////////////////////////////////////////////////////////
    public class PublicKey : CAPI.PublicKey, IPublicKey
    {
        // constructor
        public PublicKey(IKeyFactory keyFactory, BigInteger y) : base(keyFactory)
        {
            // y is stored as given; nothing here tests that it lies below p.
            this.y = y;
        }

        // key value
        public BigInteger Y { get { return y; } }

        // private: key value
        private BigInteger y;
    };
}
