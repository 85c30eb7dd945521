/*
 * Adapts RSA key generation, encryption, signing and key transport to a CryptoAPI CSP provider.
 * Data leaving these classes is big-endian, and the CSP works in little-endian.
 * HashAlgorithm.Reverse converts between the two: ciphertext and signatures are reversed on the
 * way out and on the way back in. HashAlgorithm.Create maps a digest OID to a CSP hash object for
 * SignHash and VerifyHash, and SignData and VerifyData plug those hash signers into the generic
 * RSA data-signing classes. KeyTransmit and KeyRecieve reuse Encryption and Decryption with flags
 * 0, so a key wrapped by one is unwrapped by the other.
 */
using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.ANSI.Microsoft.CSP.RSA
{
    ///////////////////////////////////////////////////////////////////////////
    // Генерация ключевых пар RSA (размер ключа в старших 16 битах флагов)
    ///////////////////////////////////////////////////////////////////////////
    public class KeyPairGenerator : CAPI.CSP.KeyPairGenerator
    {
        /// <summary>
        /// Requested modulus size in bits; 0 leaves the key flags untouched, so the provider
        /// chooses the size.
        /// </summary>
        private int bits; 

        public KeyPairGenerator(CAPI.CSP.Provider provider, IKeyFactory keyFactory) : this(provider, keyFactory, 0) {}

        public KeyPairGenerator(CAPI.CSP.Provider provider, IKeyFactory keyFactory, int bits) 
            : base(provider, keyFactory) { this.bits = bits; }

        protected override KeyHandle Generate(CAPI.CSP.Container container, uint keyType, uint keyFlags)
        {
            // The size goes in the upper 16 bits of the flags: bits = 2048 gives 2048 << 16 =
            // 0x08000000, ORed with keyFlags, whose low 16 bits stay as the caller passed them.
            return provider.GenerateKey(container, keyType, keyFlags | ((uint)bits << 16)); 
        }
    }
    ///////////////////////////////////////////////////////////////////////////
    // Алгоритмы хэширования для подписи
    ///////////////////////////////////////////////////////////////////////////
    internal static class HashAlgorithm
    {
        public static HashHandle Create(ContextHandle hContext, AlgorithmIdentifier hashAlgorithm)
        {
            // Matches the exact dotted OID string; any parameters inside the AlgorithmIdentifier
            // are not looked at.
            switch (hashAlgorithm.Algorithm.Value)
            {
            case "1.2.840.113549.2.2"    : return hContext.CreateHash((uint)CALG_ID.CALG_MD2,     KeyHandle.Zero, 0); 
            case "1.2.840.113549.2.5"    : return hContext.CreateHash((uint)CALG_ID.CALG_MD5,     KeyHandle.Zero, 0); 
            case "1.3.14.3.2.26"         : return hContext.CreateHash((uint)CALG_ID.CALG_SHA,     KeyHandle.Zero, 0); 
            case "2.16.840.1.101.3.4.2.1": return hContext.CreateHash((uint)CALG_ID.CALG_SHA_256, KeyHandle.Zero, 0); 
            case "2.16.840.1.101.3.4.2.2": return hContext.CreateHash((uint)CALG_ID.CALG_SHA_384, KeyHandle.Zero, 0); 
            case "2.16.840.1.101.3.4.2.3": return hContext.CreateHash((uint)CALG_ID.CALG_SHA_512, KeyHandle.Zero, 0); 
            }
            // A digest outside the six listed OIDs is rejected here, so signing and verification
            // fail before any hash object is created.
            throw new NotSupportedException(); 
        }
        // изменить порядок байтов (CryptoAPI использует little-endian)
        public static byte[] Reverse(byte[] data) { byte[] result = (byte[])data.Clone(); Array.Reverse(result); return result; }
    }
    ///////////////////////////////////////////////////////////////////////////
    // Шифрование RSA (PKCS #1 v1.5 или CRYPT_OAEP)
    ///////////////////////////////////////////////////////////////////////////
    public class Encryption : IAsymmetricEncryption
    {
        /// <summary>
        /// flags are handed unchanged to the key's Encrypt call; KeyTransmit passes 0.
        /// </summary>
        private CAPI.CSP.Provider provider; private uint flags; 

        public Encryption(CAPI.CSP.Provider provider, uint flags) { this.provider = provider; this.flags = flags; }

        public byte[] Encrypt(IPublicKey key, IRand rand, byte[] data)
        {
            // представить открытый ключ для импорта
            byte[] blob = provider.ConvertPublicKeyInfo((uint)CALG_ID.CALG_RSA_KEYX, PKI.EncodePublicKey(key)); 

            // The context and the imported public key are both disposed when the block ends. The
            // key is imported with no wrapping key, as a plain public blob. The result is reversed
            // because CryptoAPI returns the ciphertext little-endian.
            using (ContextHandle hContext = provider.Handle.Context)
            using (KeyHandle hPublicKey = hContext.ImportKey(KeyHandle.Zero, blob, (uint)blob.Length, 0))
            {
                // зашифровать данные
                return HashAlgorithm.Reverse(hPublicKey.Encrypt(data, flags)); 
            }
        }
    }
    ///////////////////////////////////////////////////////////////////////////
    // Расшифрование RSA
    ///////////////////////////////////////////////////////////////////////////
    public class Decryption : IAsymmetricDecryption
    {
        private CAPI.CSP.Provider provider; private uint flags; 

        public Decryption(CAPI.CSP.Provider provider, uint flags) { this.provider = provider; this.flags = flags; }

        public byte[] Decrypt(IPrivateKey key, byte[] data)
        {
            // преобразовать личный ключ
            CAPI.CSP.PrivateKey privateKey = provider.ConvertKey(key, KeyUsage.keyEncipherment); 

            // расшифровать данные под аутентификацией контейнера
            ContainerFunction function = new DecryptAction(privateKey.Handle, HashAlgorithm.Reverse(data), flags).Invoke; 

            // The input was reversed above to undo the big-endian order that Encryption produces.
            // The container runs the action with the second argument true, and its result is cast
            // back to the plaintext bytes.
            return (byte[])privateKey.Container.Invoke(function, true); 
        }
        // расшифрование на ключе
        private class DecryptAction
        {
            /// <summary>
            /// Captures the key handle, the already-reversed ciphertext and the flags, so the work
            /// can be deferred until the container invokes it.
            /// </summary>
            private KeyHandle hKey; private byte[] data; private uint flags; 

            public DecryptAction(KeyHandle hKey, byte[] data, uint flags) { this.hKey = hKey; this.data = data; this.flags = flags; }

            /// <summary>
            /// The container argument is not consulted; decryption relies only on the captured key
            /// handle.
            /// </summary>
            public object Invoke(CAPI.Container container) { return hKey.Decrypt(data, flags); }
        }
    }
    ///////////////////////////////////////////////////////////////////////////
    // Подпись хэш-значения RSA
    ///////////////////////////////////////////////////////////////////////////
    public class SignHash : CAPI.CSP.SignHash
    {
        public SignHash(CAPI.CSP.Provider provider) : base(provider) {}

        /// <summary>
        /// Signing and verification both use the RSA signature algorithm id, combined with the hash
        /// chosen by HashAlgorithm.Create.
        /// </summary>
        protected override uint AlgID { get { return (uint)CALG_ID.CALG_RSA_SIGN; } }

        protected override HashHandle CreateHash(ContextHandle hContext, AlgorithmIdentifier parameters)
        {
            return HashAlgorithm.Create(hContext, parameters); 
        }
        protected override byte[] EncodeSignature(IKeyFactory keyFactory, byte[] signature)
        {
            // The CSP emits the signature little-endian; reversing it gives callers big-endian
            // byte order.
            return HashAlgorithm.Reverse(signature); 
        }
    }
    ///////////////////////////////////////////////////////////////////////////
    // Проверка подписи хэш-значения RSA
    ///////////////////////////////////////////////////////////////////////////
    public class VerifyHash : CAPI.CSP.VerifyHash
    {
        public VerifyHash(CAPI.CSP.Provider provider) : base(provider) {}

        protected override uint AlgID { get { return (uint)CALG_ID.CALG_RSA_SIGN; } }

        protected override HashHandle CreateHash(ContextHandle hContext, AlgorithmIdentifier parameters)
        {
            return HashAlgorithm.Create(hContext, parameters); 
        }
        protected override byte[] DecodeSignature(IKeyFactory keyFactory, byte[] signature)
        {
            // Turns an incoming big-endian signature into the little-endian order the CSP
            // verifies; this must stay the exact mirror of SignHash.EncodeSignature.
            return HashAlgorithm.Reverse(signature); 
        }
    }
    ///////////////////////////////////////////////////////////////////////////
    // Подпись данных RSA (PKCS #1)
    ///////////////////////////////////////////////////////////////////////////
    public class SignData : ANSI.RSA.SignData
    {
        protected CAPI.CSP.Provider provider; 

        /// <summary>
        /// The base class receives the provider's factory and the signature parameters; the
        /// provider itself is kept to build the hash signer.
        /// </summary>
        public SignData(CAPI.CSP.Provider provider, AlgorithmIdentifier parameters) 
            : base(provider.Factory, parameters) { this.provider = provider; }

        /// <summary>
        /// Returns a new CSP-backed SignHash on each call, sharing only the provider.
        /// </summary>
        protected override ISignHash CreateSignAlgorithm() { return new SignHash(provider); }
    }
    public class VerifyData : ANSI.RSA.VerifyData
    {
        protected CAPI.CSP.Provider provider; 

        public VerifyData(CAPI.CSP.Provider provider, AlgorithmIdentifier parameters) 
            : base(provider.Factory, parameters) { this.provider = provider; }

        /// <summary>
        /// Mirror of SignData.CreateSignAlgorithm, returning a CSP-backed VerifyHash.
        /// </summary>
        protected override IVerifyHash CreateVerifyAlgorithm() { return new VerifyHash(provider); }
    }
    ///////////////////////////////////////////////////////////////////////////
    // Передача ключа RSA
    ///////////////////////////////////////////////////////////////////////////
    public class KeyTransmit : IKeyTransmit
    {
        private CAPI.CSP.Provider provider; 

        public KeyTransmit(CAPI.CSP.Provider provider) { this.provider = provider; }

        /// <summary>
        /// Always reports the rsaEncryption OID with NULL parameters and encrypts the raw key bytes
        /// with flags 0, so no OAEP option is requested. The output is the big-endian ciphertext
        /// from Encryption.Encrypt.
        /// </summary>
        public byte[] Transmit(IPublicKey publicKey, IRand rand, IKey key, out AlgorithmIdentifier parameters)
        {
            // параметры алгоритма
            parameters = new AlgorithmIdentifier("1.2.840.113549.1.1.1", Null.Instance); 

            // зашифровать ключ
            return new Encryption(provider, 0).Encrypt(publicKey, rand, key.Value); 
        }
    }
    public class KeyRecieve : IKeyRecieve
    {
        private CAPI.CSP.Provider provider; 

        public KeyRecieve(CAPI.CSP.Provider provider) { this.provider = provider; }

        /// <summary>
        /// Decrypts with flags 0 to match KeyTransmit and wraps the recovered bytes with
        /// Key.FromBinary; the parameters argument does not affect the result.
        /// </summary>
        public IKey Recieve(IPrivateKey privateKey, AlgorithmIdentifier parameters, byte[] encryptedKey)
        {
            // расшифровать ключ
            return Key.FromBinary(new Decryption(provider, 0).Decrypt(privateKey, encryptedKey)); 
        }
    }
}
