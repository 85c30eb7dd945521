using System;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKIX;

using Aladdin.CAPI;

namespace Aladdin.CAPI.ANSI.DH
{
///////////////////////////////////////////////////////////////////////////
// DH key agreement algorithm
///////////////////////////////////////////////////////////////////////////
public abstract class DH : IKeyAgreement
{
    // constructor
    public DH(IFactory factory, AlgorithmIdentifier wrapParameters)
    {
        // The same parameters both pick the key wrap and configure the derivation, whose output
        // length comes from the wrap's KeySize.
        keyWrap = (IKeyWrap)factory.CreateAlgorithm(
            wrapParameters, typeof(IKeyWrap)
        );

        // CreateAlgorithm can return null for parameters the factory does not handle; failing here
        // keeps every later Transmit and Recieve call from dereferencing a null key wrap.
        if (keyWrap == null) throw new NotSupportedException();

        // поддерживаемый алгоритм согласования ключа

        keyDerive = new KeyDeriveX(wrapParameters, keyWrap.KeySize);
    }

    // key agreement interface
    public CAPI.IPrivateKey Generate
        (CAPI.IPrivateKey privateKey, CAPI.IPublicKey publicKey, IRand rand,
        out byte[] random, out SubjectPublicKeyInfo originator)
    {
        // генерируем случайные данные через алгоритм получения ключа
        random = keyDerive.Generate(publicKey, rand);

        // The derivation data produced above is passed on unchanged, so the caller must send the
        // same bytes to the recipient; both sides derive the wrapping key from them.
        return Generate(privateKey, publicKey, rand, random, out originator);
    }
    /// <summary>
    /// The caller owns the returned bytes and the content key; this method does not dispose the key
    /// passed in.
    /// </summary>
    public byte[] Transmit
        (CAPI.IPrivateKey privateKey, CAPI.IPublicKey publicKey, IRand rand,
        IKey key, byte[] random)
    {
        // The derived key exists only for this wrap; the using block disposes it even when
        // EncryptKey throws, and the wrapping key is never kept between calls.
        using (IKey encryptKey =
            keyDerive.DeriveKey(privateKey, publicKey, random))
        {
            // зашифруем ключ через алгоритм блочного шифрования ключа
            return keyWrap.EncryptKey(rand, encryptKey, key);
        }
    }
    /// <summary>
    /// Must be given the same random bytes and the matching key pair as Transmit, or the derived
    /// key differs and DecryptKey receives the wrong key.
    /// </summary>
    public IKey Recieve
        (CAPI.IPrivateKey privateKey, CAPI.IPublicKey publicKey, byte[] random, 
        byte[] encryptedKey)
    {
        // Disposed on every exit path, including a failed unwrap.
        using (IKey decryptKey =
            keyDerive.DeriveKey(privateKey, publicKey, random))
        {
            // расшифруем ключ через алгоритм блочного шифрования ключа
            return keyWrap.DecryptKey(decryptKey, encryptedKey);
        }
    }

    // key agreement method
    protected abstract CAPI.IPrivateKey Generate
        (CAPI.IPrivateKey privateKey, CAPI.IPublicKey publicKey, IRand rand,
        byte[] random, out SubjectPublicKeyInfo originator);

    // private data
    private KeyDeriveX   keyDerive;
    /// <summary>
    /// Set only in the constructor and never null afterwards, because of the check there.
    /// </summary>
    private IKeyWrap     keyWrap;
}

///////////////////////////////////////////////////////////////////////////
// SSDH key agreement algorithm
///////////////////////////////////////////////////////////////////////////
public class SSDH : DH
{
    // constructor
    public SSDH(IFactory factory, AlgorithmIdentifier wrapParameters)
        : base(factory, wrapParameters)
    {
    }

    // key agreement method 
    protected override CAPI.IPrivateKey Generate
        (CAPI.IPrivateKey privateKey, CAPI.IPublicKey publicKey, IRand rand, 
		byte[] random, out SubjectPublicKeyInfo originator)
    {
		// получить открытый ключ отправителя
		originator = PKI.EncodePublicKey(publicKey);

		// скопировать закрытый ключ получателя
		return (CAPI.IPrivateKey)((ICloneable)privateKey).Clone();
    }
}

///////////////////////////////////////////////////////////////////////////
// ESDH key agreement algorithm
///////////////////////////////////////////////////////////////////////////
public class ESDH : DH
{
    // constructor
    public ESDH(IFactory factory, AlgorithmIdentifier wrapParameters)
        : base(factory, wrapParameters)
    {
    }

    // key agreement method 
    protected override CAPI.IPrivateKey Generate
        (CAPI.IPrivateKey privateKey, CAPI.IPublicKey publicKey, IRand rand, 
        byte[] random, out SubjectPublicKeyInfo originator)
    {
		// создать генератор ключей DH и согласуемый ключ
		ISoftwareKeyPairGenerator generator = new KeyPairGenerator(
			rand, privateKey.Provider.Factory, privateKey.KeyFactory);

		// сгенерировать ключ согласования отправителя
		CAPI.IPublicKey agreeKey; generator.Generate(
			KeyUsage.keyAgreement, out agreeKey, out privateKey);

		//////////////////////////////////////////////////////////////////
		// кодировать открытый ключ согласования отправителя в виде
		//
		// BIT STRING x
		//////////////////////////////////////////////////////////////////

		BitString bitString = publicKey.KeyFactory.EncodePublicKey(agreeKey);

		//////////////////////////////////////////////////////////////////
		// кодировать информацию об издателе открытого ключа в виде
		//
		// AlgorithmIdentifier ::= SEQUENCE
		// {
		//     algorithm   OBJECT IDENTIFIER,        -- алгоритм
		//     parameters  ANY DEFINED BY algorithm  -- параметры
		// }
		//
		// SubjectPublicKeyInfo ::= SEQUENCE
		// {
		//     algorithm   AlgorithmIdentifier,      -- алгоритм открытого ключа
		//     subjectKey  BIT STRING                -- закодированный ключ
		// }
		//////////////////////////////////////////////////////////////////

		AlgorithmIdentifier algorithmId = new AlgorithmIdentifier(
			"1.2.840.10046.2.1", Null.Instance);

		// кодировать информацию об издателе открытого ключа
		originator = new SubjectPublicKeyInfo(algorithmId, bitString);

		// вернуть ключ согласования отправителя
		return privateKey;
    }
}
}
