/*
 * Holds the DSA private value x next to the factories kept by the base class;
 * KeyFactory.EncodePrivateKey reads X from it.
 */
namespace Aladdin.CAPI.ANSI.DSA
{
    using ASN1;
    using ASN1.ANSI.X957;
    using ASN1.ISO.PKCS.PKCS1;
    using Logging;
    using Math;

    ///////////////////////////////////////////////////////////////////////////
    //
    // DSA Private Key
    //
    public class PrivateKey : CAPI.PrivateKey, IPrivateKey
    {
        // constructor
        public PrivateKey(IFactory factory, IKeyFactory keyFactory, BigInteger x) : base(factory, keyFactory)
        {
            // x is stored as given; nothing here checks it against q.
            this.x = x;
        }

        // key value
        public BigInteger X { get { return x; } }

        // private: key value
        private BigInteger x;
    };
}
