/*
 * Declares abstract bases for token key wrapping, key transport, key receipt and key agreement.
 * Each passes the token, mechanism ID and parameters to Algorithm unchanged. Each also offers
 * virtual attribute templates that default to null, which subclasses override to describe the key
 * objects involved.
 */
using System;
using System.Runtime.ExceptionServices;

using Aladdin.ASN1.ISO;

using Aladdin.CAPI;
using Aladdin.CAPI.PKCS11;

namespace Aladdin.CAPI.PKCS11
{
    public abstract partial class KeyWrap : Algorithm, IKeyWrap
    {
        public abstract Int32 KeySize { get; }

        protected KeyWrap(Token token, UInt32 algID, Byte[] parameters) 
            : base(token, algID, parameters) {}

        protected virtual IAttribute[] KeyAttributes
        {
            get { return null; }
        }

        protected virtual IAttribute[] Attributes
        {
            get { return null; }
        }

        /// <summary>
        /// Derived from KeySize, so a subclass declaring KeySize 32 reports exactly {32} unless it
        /// overrides this.
        /// </summary>
        public virtual Int32[] KeySizes
        {
            get { return new Int32[] { KeySize }; }
        }
    }

    public abstract partial class KeyTransmit : Algorithm, IKeyTransmit
    {
        /// <summary>
        /// Returns the transported key bytes and, through the out argument, an AlgorithmIdentifier.
        /// </summary>
        public abstract Byte[] Transmit(
            IPublicKey publicKey, IRand rand, IKey key, out AlgorithmIdentifier parameters);

        protected KeyTransmit(Token token, UInt32 algID, Byte[] parameters)
            : base(token, algID, parameters) {}

        protected virtual IAttribute[] Attributes
        {
            get { return null; }
        }
    }
    public abstract partial class KeyRecieve : Algorithm, IKeyRecieve
    {
        /// <summary>
        /// Counterpart of Transmit: takes the private key, the AlgorithmIdentifier and the
        /// encrypted key bytes, and returns the key.
        /// </summary>
        public abstract IKey Recieve(
            IPrivateKey privateKey, AlgorithmIdentifier parameters, Byte[] encryptedKey);

        protected KeyRecieve(Token token, UInt32 algID, Byte[] parameters) 
            : base(token, algID, parameters) {}

        protected virtual IAttribute[] Attributes
        {
            get { return null; }
        }
    }
    public abstract partial class KeyAgreement : Algorithm, IKeyAgreement
    {
        /// <summary>
        /// Generate returns a private key and also outputs random bytes and an originator
        /// SubjectPublicKeyInfo; Transmit and Recieve take the same random bytes.
        /// </summary>
        public abstract IPrivateKey Generate(IPrivateKey privateKey, IPublicKey publicKey, 
            IRand rand, out Byte[] random, out Aladdin.ASN1.ISO.PKIX.SubjectPublicKeyInfo originator);

        public abstract Byte[] Transmit(
            IPrivateKey privateKey, IPublicKey publicKey, IRand rand, IKey key, Byte[] random);

        public abstract IKey Recieve(
            IPrivateKey privateKey, IPublicKey publicKey, Byte[] random, Byte[] encryptedKey);

        protected KeyAgreement(Token token, UInt32 algID, Byte[] parameters)
            : base(token, algID, parameters) {}

        protected virtual IAttribute[] Attributes
        {
            get { return null; }
        }
    }
}
