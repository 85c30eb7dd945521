/*
 * Abstract base for token key derivation. Subclasses supply Generate and may supply an Attributes
 * template for the derived key, which is null by default.
 */
using System;
using System.Runtime.ExceptionServices;

namespace Aladdin.CAPI.PKCS11
{
    public abstract partial class KeyDeriveX : Algorithm, IKeyDeriveX
    {
        public abstract Byte[] Generate(IPublicKey publicKey, IRand rand);

        protected KeyDeriveX(Token token, UInt32 algID, Byte[] parameters)
            : base(token, algID, parameters) {}

        protected virtual IAttribute[] Attributes
        {
            get { return null; }
        }
    }
}
