/*
 * Wraps the big-integer values of a key pair: the public key holds Y and the private key holds X,
 * each bound to the key factory given at construction. The private key can also be cloned by
 * rebuilding it from its provider's factory, the same key factory and the same X.
 */
using System;
using Aladdin.Math;

namespace Aladdin.CAPI.ANSI.DH
{
    /////////////////////////////////////////////////////////////////////
    // PublicKey

    public class PublicKey : CAPI.PublicKey, ANSI.DH.IPublicKey
    {
        ////////////////////////////////////////////////////////////////
        // fields

        private BigInteger y;

        ////////////////////////////////////////////////////////////////
        // constructors

        [Aladdin.Logging.Public]
        public PublicKey(
            IKeyFactory keyFactory, BigInteger y) : base(keyFactory)
        {
            // save parameters
            this.y = y;
        }

        ////////////////////////////////////////////////////////////////
        // object properties

        [Aladdin.Logging.Public]
        public BigInteger Y
        {
            // Returns the stored value unchanged; nothing here checks it against any group
            // parameters.
            get { return y; } 
        }
    }

    /////////////////////////////////////////////////////////////////////
    // PrivateKey

    public class PrivateKey : CAPI.PrivateKey, ANSI.DH.IPrivateKey
    {
        ////////////////////////////////////////////////////////////////
        // fields

        private BigInteger x;

        ////////////////////////////////////////////////////////////////
        // constructors

        [Aladdin.Logging.Public]
        public PrivateKey(
            IFactory factory, IKeyFactory keyFactory, BigInteger x) 
            : base(factory, keyFactory)
        {
            // save parameters
            this.x = x;
        }

        ////////////////////////////////////////////////////////////////
        // IPrivateKey properties

        public BigInteger X
        {
            // Exposes the stored exponent exactly as it was passed to the constructor.
            get { return x; }
        }

        ////////////////////////////////////////////////////////////////
        // ICloneable methods

        [Aladdin.Logging.Public]
        public object Clone()
        {
            // The copy takes its factory from Provider.Factory rather than from the factory
            // argument originally given, and reuses the same key factory and the same X reference.
            return new PrivateKey(Provider.Factory, KeyFactory, x);
        }
    }
}
