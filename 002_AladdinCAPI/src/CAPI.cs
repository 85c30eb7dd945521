/*
 * Declares the contracts the cryptographic layer is built from. Factories create algorithms from
 * ASN.1 AlgorithmIdentifier parameters, and key factories encode and decode keys. Further
 * interfaces cover hashing, block ciphers and engines, key wrap, key transport, key agreement, key
 * derivation and asymmetric encryption. Keys flow between these algorithms as IKey, IPublicKey and
 * IPrivateKey values. ICulture supplies the AlgorithmIdentifier to use for each kind of algorithm,
 * and most of its methods take an IRand. The file declares only one enum, interfaces and one
 * delegate.
 */
using System;
using System.Collections.Generic;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;

namespace Aladdin.CAPI
{
    #region Enums

    /// <summary>
    /// Values start at 1, so default(CipherMode), which is 0, matches no named mode.
    /// </summary>
    public enum CipherMode
    {
        CBC = 1,
        ECB = 2,
        OFB = 3,
        CFB = 4,
        CTR = 5,
        GCM = 6,
        MAC = 7
    }

    #endregion
    #region Algorithms

    #region IAlgorithms / IFactory

    public interface IAlgorithms
    {
        string[] Keys { get; }
        
        IAlgorithm CreateAlgorithm(AlgorithmIdentifier parameters,
            Type type, params object[] context);
    }

    public interface IFactory : IAlgorithms
    {
        Dictionary<string, IProvider> Providers { get; }

        IKeyFactory GetKeyFactory(AlgorithmIdentifier parameters);

        /// <summary>
        /// A generator is bound to one key factory, and so to its algorithm OID and parameters,
        /// plus the random source it draws from.
        /// </summary>
        IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory, IRand rand);
    }

    #endregion
    #region IKeyPairGenerator

    public interface IKeyPairGenerator : IAlgorithm
    {
        /// <summary>
        /// The pair comes back through the out parameters, separately from the returned byte array.
        /// </summary>
        byte[] Generate(KeyUsage keyUsage, KeyFlags keyFlags, Container container,
            out IPublicKey publicKey, out IPrivateKey privateKey);
    }
    #endregion
    #region IKeyFactory

    public interface IKeyFactory
    {
        string Oid { get; }
        IParameters Parameters { get; }
        /// <summary>
        /// Public keys encode to a BitString, the form of the key field in SubjectPublicKeyInfo.
        /// Private keys encode to an OctetString.
        /// </summary>
        BitString EncodePublicKey(IPublicKey publicKey);
        OctetString EncodePrivateKey(IPrivateKey privateKey);
        IPublicKey DecodePublicKey(BitString encoded);
        /// <summary>
        /// Unlike public-key decoding, this also needs an IFactory.
        /// </summary>
        IPrivateKey DecodePrivateKey(IFactory factory, OctetString encoded);
    }

    #endregion
    #region IKeyAgreement / IKeyTransmit / AsymmetricEncryption

    public interface IKeyAgreement : IPrivateAlgorithm, IAlgorithm
    {
        /// <summary>
        /// Generate emits the random bytes and the originator's SubjectPublicKeyInfo. Transmit and
        /// Recieve both take those random bytes, so sender and recipient must use the same value.
        /// </summary>
        IPrivateKey Generate(IPrivateKey senderPrivateKey,
            IPublicKey senderPublicKey, IRand rand, out byte[] random,
            out SubjectPublicKeyInfo originator);
		byte[] Transmit(IPrivateKey senderPrivateKey,
            IPublicKey recipientPublicKey, IRand rand, IKey key, byte[] random);
        IKey Recieve(IPrivateKey recipientPrivateKey,
			IPublicKey senderPublicKey, byte[] random, byte[] encryptedKey);
    }

    public interface IKeyTransmit : IAlgorithm
    {
        /// <summary>
        /// The algorithm parameters come back through the out argument. IKeyRecieve.Recieve needs
        /// them, together with the encrypted bytes, to recover the key.
        /// </summary>
        byte[] Transmit(IPublicKey publicKey,
            IRand rand, IKey key, out AlgorithmIdentifier parameters);
    }

    public interface IKeyRecieve : IPrivateAlgorithm, IAlgorithm
    {
        IKey Recieve(IPrivateKey privateKey,
            AlgorithmIdentifier parameters, byte[] encryptedKey);
    }

    public interface IKeyDerive : IAlgorithm
    {
        /// <summary>
        /// DeriveKeySize is a single size; DeriveKeySizes lists the accepted sizes passed as
        /// keySize.
        /// </summary>
        int DeriveKeySize { get; }
        int[] DeriveKeySizes { get; }
        IKey DeriveKey(IKey key, int keySize);
    }

    public interface IKeyDeriveX : IPrivateAlgorithm, IAlgorithm
    {
        /// <summary>
        /// Generate produces random bytes for the peer's public key. DeriveKey combines those bytes
        /// with a private key and a public key to yield the shared key.
        /// </summary>
        byte[] Generate(IPublicKey publicKey, IRand rand);
        IKey DeriveKey(IPrivateKey privateKey, 
            IPublicKey publicKey, byte[] random);
    }

    public interface IAsymmetricDecryption : IPrivateAlgorithm, IAlgorithm
    {
        byte[] Decrypt(IPrivateKey key, byte[] data);
    }

    public interface IAsymmetricEncryption : IAlgorithm
    {
        byte[] Encrypt(IPublicKey key, IRand rand, byte[] data);
    }

    #endregion
    #region IHash

    public interface IHash : IAlgorithm
    {
        int HashSize { get; }
        int BlockSize { get; }
        /// <summary>
        /// Init starts a digest, Update adds data ranges, and Finish writes the result into buf at
        /// bufOff and returns an int.
        /// </summary>
        void Init();
        void Update(byte[] data, int dataOff, int dataLen);
        int Finish(byte[] buf, int bufOff);
    }

    #endregion
    #region IHashTransform

    public interface IHashTransform
    {
        /// <summary>
        /// Transform consumes one block at dataOff. Finish takes the remaining dataLen bytes and
        /// writes the output to buf.
        /// </summary>
        void Transform(byte[] data, int dataOff);
        int BlockSize { get; }
        int Finish(byte[] data, int dataOff, int dataLen, byte[] buf, int bufOff);
    }

    #endregion
    #region ICipher / IBlockCipher 

    public interface ICipher : IAlgorithm
    {
        int KeySize { get; }
		int[] KeySizes { get; }

        ITransform GetEncryption(IKey key);		
        ITransform GetDecryption(IKey key);

    }

    public interface IBlockCipher : ICipher, IAlgorithm
    {
        IBlockEngine BlockEngine { get; }
        CipherMode Mode { get; }
        PaddingMode Padding { get; }
        byte[] IV { get; }
    }

    #endregion
    #region IBlockEngine / IBlockTransform

    public interface IBlockEngine : IAlgorithm
    {
        int BlockSize { get; } // bytes
        int KeySize { get; } // bytes
        int[] KeySizes { get; } // bytes
        IBlockTransform GetEncryption(IKey key);
        IBlockTransform GetDecryption(IKey key);
    }

    public interface IBlockTransform : IAlgorithm
    {
        void Transform(byte[] data, int dataOff, byte[] buf, int bufOff);
    }

    #endregion
    #region IKeyWrap

    public interface IKeyWrap : IAlgorithm
    {
        int KeySize { get; }
		int[] KeySizes { get; }

        /// <summary>
        /// EncryptKey returns the wrapped bytes of CEK under key; DecryptKey turns them back into
        /// an IKey.
        /// </summary>
        byte[] EncryptKey(IRand rand, IKey key, IKey CEK);
        IKey DecryptKey(IKey key, byte[] wrappedCEK);
    }

    #endregion
    #region IContainerNameSpec

    public interface IContainerNameSpecification
    {
        string NameTemplate { get; }
    }

    #endregion
    #region ICard / ICardScope

    public interface ICard : IScope
    {
        ICardType Type { get; }
        IReader Reader { get; }
    }

    public interface ICardScope : IScope
    {
        IReader[] EnumerateReaders();
        ICard[] EnumerateCards();
    }

    #endregion
    #region Containers

    public delegate object ContainerFunction(Container container);

    #endregion

    #region IKey

    public interface IKey : IDisposable
    {
        /// <summary>
        /// Value can be null. Both wrap classes in Ciphers.cs throw UnextractableKeyException when
        /// the key to wrap has a null Value.
        /// </summary>
        byte[] Value { get; }
    }

    #endregion

    #region ICulture

    public interface ICulture
    {
        /// <summary>
        /// The parameterless methods pick one algorithm per category. The oid overloads choose
        /// parameters for a given algorithm OID, and KeyParameters selects by KeyUsage instead of
        /// randomness.
        /// </summary>
        AlgorithmIdentifier HashParameters(IRand rand);
        AlgorithmIdentifier MacParameters(IRand rand);
        AlgorithmIdentifier HMacParameters(IRand rand);
        AlgorithmIdentifier CipherParameters(IRand rand);
        AlgorithmIdentifier PasswordParameters(IRand rand);
		AlgorithmIdentifier KeyDeriveParameters(IRand rand);
		AlgorithmIdentifier KeyWrapParameters(IRand rand);

        AlgorithmIdentifier CipherParameters(string oid, IRand rand);
        AlgorithmIdentifier SignHashParameters(string oid, IRand rand);
        AlgorithmIdentifier SignParameters(string oid, IRand rand);
        AlgorithmIdentifier TransportParameters(string oid, IRand rand);
        AlgorithmIdentifier AgreementParameters(string oid, IRand rand);
        AlgorithmIdentifier AlgorithmParameters(string oid, IRand rand);
        AlgorithmIdentifier KeyParameters(string oid, KeyUsage keyUsage);

        IKey EncodePassword(string password);
		/// <summary>
		/// Builds a MAC from the given hash, salt and iteration count.
		/// </summary>
		IMac GetPBMACPKCS12(
			IHash		hashAlgorithm,
			byte[]		salt,
			int			iterations
		);
    }

    #endregion

    #endregion
}
