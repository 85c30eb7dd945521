/*
 * Tests the STB 1176.1 hash, 1176.2 key pairs, signatures, key transport, culture parameters and
 * PBKDF through the factory in Env. Tests that need keys generate a fresh pair over
 * Env.KeyParameters with Env.Rand, so outputs differ from run to run. The checks are therefore
 * round trips, tamper rejection, and recomputation of a value by a second path.
 */
using System;
using System.IO;
using System.Linq;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Xunit;

namespace Aladdin.CAPI.STB.Tests
{
    // STB 1176.1 and 1176.2 through the Elbezo factory. No published test vectors are in the tree,
    // so the checks are round trips and cross-checks.
    public class STBTests
    {
        /// <summary>
        /// The shared input is the first 100 bytes of H.
        /// </summary>
        static readonly byte[] Data = Env.Slice(0, 100);

        static void GenerateKeyPair(out IPublicKey publicKey, out IPrivateKey privateKey)
        {
            // One pair serves both signing and key transport, so both usages are requested.
            Crypto.GenerateKeyPair(Env.Factory, Env.Rand, Env.KeyParameters, KeyUsage.digitalSignature | KeyUsage.keyEncipherment, out publicKey, out privateKey);
        }

        [Fact]
        public void HashSTB11761IsIndependentOfUpdateSplitting()
        {
            IHash hash = Env.Create<IHash>("1.3.6.1.4.1.12656.1.10");
            byte[] whole = Crypto.HashData(hash, Data, 0, 64);

            // The pieces 5 + 40 + 19 = 64 bytes continue offset to offset; Init resets the object
            // that HashData already used.
            hash.Init(); hash.Update(Data, 0, 5); hash.Update(Data, 5, 40); hash.Update(Data, 45, 19);
            // The buffer is 32 bytes, the hash's output size.
            byte[] split = new byte[32]; hash.Finish(split, 0);

            Assert.Equal(whole, split);
            // Dropping the last byte (63 bytes) must change the hash.
            Assert.NotEqual(whole, Crypto.HashData(hash, Data, 0, 63));
            Assert.NotEqual(whole, Crypto.HashData(new STB11761.Hash(new byte[32]), Data, 0, 64));
        }

        [Fact]
        public void KeyPairEncodesAndDecodesThroughKeyFactory()
        {
            IPublicKey publicKey; IPrivateKey privateKey; GenerateKeyPair(out publicKey, out privateKey);
            // The key factory is obtained for the same parameters the keys were generated with.
            IKeyFactory keyFactory = Env.Factory.GetKeyFactory(Env.KeyParameters);

            var pub = (Elbezo.STB11762.IPublicKey)keyFactory.DecodePublicKey(keyFactory.EncodePublicKey(publicKey));
            // Both keys go through encode then decode, and are cast to the Elbezo types that
            // expose Sign and KeyX.
            var priv = (Elbezo.STB11762.IPrivateKey)keyFactory.DecodePrivateKey(Env.Factory, keyFactory.EncodePrivateKey(privateKey));

            var signParameters = (STB11762.ISignParameters)keyFactory.Parameters;
            // The public sign value is recomputed as Base^private mod Modulus from the decoded
            // private key, which shows both keys survived encoding.
            Assert.Equal(signParameters.Base.MontgomeryPower(priv.Sign.PrivateValue, signParameters.Modulus), pub.Sign.PublicValue);
            Assert.Equal(((Elbezo.STB11762.IPublicKey)publicKey).KeyX.PublicValue, pub.KeyX.PublicValue);
            // The pair's signing and key-exchange halves are distinct values.
            Assert.NotEqual(pub.Sign.PublicValue, pub.KeyX.PublicValue);
        }

        [Theory]
        [InlineData("1.3.6.1.4.1.12656.1.40")] // STB 1176.1 hash inside the signature
        [InlineData("1.3.6.1.4.1.12656.1.36")] // STB 1176.1 hash, then signature of the hash
        [InlineData("1.3.6.1.4.1.12656.1.43")] // BelT hash, then signature of the hash
        public void SignVerifyAndRejectTampering(string oid)
        {
            IPublicKey publicKey; IPrivateKey privateKey; GenerateKeyPair(out publicKey, out privateKey);

            byte[] signature = Crypto.SignData(Env.Create<ISignData>(oid), privateKey, Env.Rand, Data, 0, Data.Length);

            IVerifyData verify = Env.Create<IVerifyData>(oid);
            Assert.True(Crypto.VerifyData(verify, publicKey, Data, 0, Data.Length, signature));
            // Verifying over 99 bytes instead of 100 must fail.
            Assert.False(Crypto.VerifyData(verify, publicKey, Data, 0, Data.Length - 1, signature));

            // This flips the lowest bit of the signature's first byte.
            signature[0] ^= 1;
            Assert.False(Crypto.VerifyData(verify, publicKey, Data, 0, Data.Length, signature));
        }

        [Fact]
        public void InterleavedSignersAndVerifiersKeepTheirOwnData()
        {
            IPublicKey publicKey; IPrivateKey privateKey; GenerateKeyPair(out publicKey, out privateKey);
            const string oid = "1.3.6.1.4.1.12656.1.40";

            ISignData sign1 = Env.Create<ISignData>(oid), sign2 = Env.Create<ISignData>(oid);
            sign1.Init(privateKey, Env.Rand); sign2.Init(privateKey, Env.Rand);
            // Two signers of the same algorithm get different halves interleaved, which shows
            // their state is not shared.
            sign1.Update(Data, 0, 50); sign2.Update(Data, 50, 50);
            byte[] signature1 = sign1.Finish(Env.Rand), signature2 = sign2.Finish(Env.Rand);

            IVerifyData verify1 = Env.Create<IVerifyData>(oid), verify2 = Env.Create<IVerifyData>(oid);
            // The signature is supplied at Init, before any data.
            verify1.Init(publicKey, signature1); verify2.Init(publicKey, signature2);
            verify1.Update(Data, 0, 50); verify2.Update(Data, 50, 50);
            Assert.True(verify1.Finish());
            Assert.True(verify2.Finish());
        }

        [Fact]
        public void KeyTransportRecoversKeyAndRejectsTamperedWrap()
        {
            IPublicKey publicKey; IPrivateKey privateKey; GenerateKeyPair(out publicKey, out privateKey);
            // A 32-byte content key taken from H.
            IKey cek = Key.FromBinary(Env.Slice(128, 160));

            AlgorithmIdentifier algInfo;
            byte[] encrypted = Env.Create<IKeyTransmit>("1.3.6.1.4.1.12656.1.32").Transmit(publicKey, Env.Rand, cek, out algInfo);

            // The receiver is created from the algInfo that Transmit returns, not from the
            // transmit OID.
            IKeyRecieve recieve = (IKeyRecieve)Env.Factory.CreateAlgorithm(algInfo, typeof(IKeyRecieve));
            Assert.Equal(cek.Value, recieve.Recieve(privateKey, algInfo, encrypted).Value);

            encrypted[encrypted.Length - 1] ^= 1;
            // One flipped bit in the last byte makes Recieve throw rather than return a wrong key.
            Assert.Throws<InvalidDataException>(() => recieve.Recieve(privateKey, algInfo, encrypted));
        }

        [Fact]
        public void CultureParametersCreateWorkingAlgorithms()
        {
            // The culture is loaded by type name, like the factory.
            ICulture culture = (ICulture)Activator.CreateInstance(
                Type.GetType("Aladdin.CAPI.STB.Elbezo.Culture, Aladdin.CAPI.STB.Elbezo", true));
            IKey key = Key.FromBinary(Env.Slice(128, 160));

            IHash hash = (IHash)Env.Factory.CreateAlgorithm(culture.HashParameters(Env.Rand), typeof(IHash));
            // The culture's hash parameters must give the same result as the OID-created 1176.1
            // hash on 10 bytes.
            Assert.Equal(Crypto.HashData(Env.Create<IHash>("1.3.6.1.4.1.12656.1.10"), Data, 0, 10), Crypto.HashData(hash, Data, 0, 10));

            IMac mac = (IMac)Env.Factory.CreateAlgorithm(culture.MacParameters(Env.Rand), typeof(IMac));
            // The culture's MAC is 4 bytes.
            Assert.Equal(4, Crypto.MacData(mac, key, Data, 0, Data.Length).Length);

            ICipher cipher = (ICipher)Env.Factory.CreateAlgorithm(culture.CipherParameters(Env.Rand), typeof(ICipher));
            byte[] encrypted = Crypto.EncryptData(cipher, key, Data, 0, 64);
            // The ciphertext must differ from the plaintext and decrypt back to it.
            Assert.NotEqual(Data.Take(64).ToArray(), encrypted);
            Assert.Equal(Data.Take(64).ToArray(), Crypto.DecryptData(cipher, key, encrypted, 0, encrypted.Length));
        }

        [Fact]
        public void PBKDFIteratesSTB11761Hash()
        {
            byte[] password = Env.Slice(0, 8), salt = Env.Slice(8, 16);
            // The start vector given to the hash that recomputes the key.
            byte[] start = Env.Hex("4E4E9C9C9C9C4E4E9C9C4E4E4E4E9C9C9C9C4E4E4E4E9C9C4E4E9C9C9C9C4E4E");

            IKey key = new Elbezo.STB11761.PBKDF(salt, 3).DeriveKey(Key.FromBinary(password), 32);

            // The expected key is H(H(H(password || salt))): three rounds, the first over 16 bytes
            // and the next two over 32-byte digests.
            IHash hash = new STB11761.Hash(start); byte[] expected = password.Concat(salt).ToArray();
            for (int i = 0; i < 3; i++) expected = Crypto.HashData(hash, expected, 0, expected.Length);

            Assert.Equal(expected, key.Value);
            // A 16-byte key length is rejected with InvalidKeyTypeException.
            Assert.Throws<InvalidKeyTypeException>(() => new Elbezo.STB11761.PBKDF(salt, 3).DeriveKey(Key.FromBinary(password), 16));
        }
    }
}
