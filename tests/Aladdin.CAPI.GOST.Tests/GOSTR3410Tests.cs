/*
 * Tests GOST R 34.10 signing, key agreement and key transport through the NortaVio factory in Env.
 * The known-answer tests replay published private keys and nonces through FixedRand, so the
 * generated keys, signatures and wrapped keys can be compared byte for byte with RFC vectors. The
 * other tests take parameters from the 2001, 2012 and 2012_512 cultures, use the real Rand and
 * check only round trips. In each test the key pair is generated before anything is signed or
 * wrapped, because a FixedRand hands out its bytes in the order they are asked for.
 */
using System;
using System.IO;
using System.Linq;

using Xunit;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.GOST.NortaVio;
using Aladdin.CAPI.GOST.NortaVio;

using static Aladdin.CAPI.GOST.Tests.Env;

namespace Aladdin.CAPI.GOST.Tests
{
    public class GOSTR3410Tests
    {
        // RFC 5832 7.1 (GOST R 34.10-2001) = RFC 7091 A.1 (2012, 256 bits); RFC 7091 A.2 (2012, 512 bits)
        const string D256  = "7A929ADE789BB9BE10ED359DD39A72C11B60961F49397EEE1D19CE9891EC3B28";
        /// <summary>
        /// Expected x coordinate of the public key that D256 yields, in big-endian hex.
        /// </summary>
        const string QX256 = "7F2B49E270DB6D90D8595BEC458B50C58585BA1D4E9B788F6689DBD8E56FD80B";
        /// <summary>
        /// The hash value e written as an integer; the test reverses its octets before signing.
        /// </summary>
        const string E256  = "2DFBC1B372D89A1188C09C52E0EEC61FCE52032AB1022E8E67ECE6672B043EE5";
        /// <summary>
        /// The nonce k that FixedRand replays to the signer, which makes the signature
        /// deterministic.
        /// </summary>
        const string K256  = "77105C9B20BCD3122823C8CF6FCC7B956DE33814E95B7FE64FED924594DCEAB3";
        /// <summary>
        /// The signer's output is s followed by r, 32 bytes each, so 64 bytes in all; the 512-bit
        /// form below has 128.
        /// </summary>
        const string SR256 = "01456C64BA4642A1653C235A98A60249BCD6D3F746B631DF928014F6C5BF9C40" +  // s
                             "41AA28D2F1AB148280CD9ED56FEDA41974053554A42767B83AD043FD39DC0493";   // r
        /// <summary>
        /// Same roles for 512-bit keys, each value 64 bytes.
        /// </summary>
        const string D512  = "0BA6048AADAE241BA40936D47756D7C93091A0E8514669700EE7508E508B102072E8123B2200A0563322DAD2827E2714A2636B7BFD18AADFC62967821FA18DD4";
        const string QX512 = "115DC5BC96760C7B48598D8AB9E740D4C4A85A65BE33C1815B5C320C854621DD5A515856D13314AF69BC5B924C8B4DDFF75C45415C1D9DD9DD33612CD530EFE1";
        const string E512  = "3754F3CFACC9E0615C4F4A7C4D8DAB531B09B6F9C170C533A71D147035B0C5917184EE536593F4414339976C647C5D5A407ADEDB1D560C4FC6777D2972075B8C";
        const string K512  = "0359E7F4B1410FEACC570456C6801496946312120B39D019D455986E364F365886748ED7A44B3E794434006011842286212273A6D14CF70EA3AF71BB1AE679F1";
        const string SR512 = "1081B394696FFE8E6585E7A9362D26B6325F56778AADBC081C0BFBE933D52FF5823CE288E8C4F362526080DF7F70CE406A6EEB1F56919CB92A9853BDE73E5B4A" + 
                             "2F86FA60A081091A23DD795E1E3C689EE512A3C82EE0DCC2643C78EEA8FCACD35492558486B20F1C9EC197C90699850260C93BCBCD9C5C3317E19344E173AE36";

        /// <summary>
        /// Wraps the curve and hash OIDs as key parameters under the key OID, with the third field
        /// left null.
        /// </summary>
        static AlgorithmIdentifier KeyParameters(string keyOID, string curveOID, string hashOID)
        {
            return new AlgorithmIdentifier(keyOID, new PublicKeyParameters(
                new ObjectIdentifier(curveOID), new ObjectIdentifier(hashOID), null
            ));
        }
        /// <summary>
        /// Key generation reads the private key from rand, so a FixedRand fixes d; the usage here
        /// is always digitalSignature.
        /// </summary>
        static void GenerateKeyPair(AlgorithmIdentifier parameters, IRand rand, out IPublicKey publicKey, out IPrivateKey privateKey)
        {
            Crypto.GenerateKeyPair(Env.Factory, rand, parameters, KeyUsage.digitalSignature, out publicKey, out privateKey);
        }

        [Theory] // the hash enters as the little-endian octets of e
        [InlineData("1.2.643.2.2.19",    "1.2.643.2.2.35.0",    D256, QX256, E256, K256, SR256)]
        [InlineData("1.2.643.7.1.1.1.1", "1.2.643.2.2.35.0",    D256, QX256, E256, K256, SR256)]
        [InlineData("1.2.643.7.1.1.1.2", "1.2.643.7.1.2.1.2.0", D512, QX512, E512, K512, SR512)]
        public void SignHash_MatchesPublishedVector(string keyOID, string curveOID, string d, string qx, string e, string k, string signature)
        {
            // Reversing e gives the little-endian octets the signer takes as its hash input.
            IPublicKey publicKey; IPrivateKey privateKey; byte[] hash = Hex(e).Reverse().ToArray();
            // The same hash parameter set 1.2.643.2.2.30.1 is named for all three rows, including
            // the 512-bit one.
            GenerateKeyPair(KeyParameters(keyOID, curveOID, "1.2.643.2.2.30.1"), new FixedRand(Hex(d)), out publicKey, out privateKey);

            // Checks that the key derived from d has the published x coordinate before any signing
            // happens.
            Assert.Equal(Hex(qx), ((GOSTR3410.IPublicKey)publicKey).QX.ToByteArrayU());

            // Null.Instance stands as the algorithm's parameters; the FixedRand for k is separate
            // from the one for d.
            byte[] sig = Create<ISignHash>(keyOID, Null.Instance).Sign(privateKey, new FixedRand(Hex(k)), null, hash);
            Assert.Equal(Hex(signature), sig);

            IVerifyHash verify = Create<IVerifyHash>(keyOID, Null.Instance);
            Assert.True(verify.Verify(publicKey, null, hash, sig));

            // Flipping the low bit of the last byte changes r, so verification must fail.
            sig[sig.Length - 1] ^= 1;
            Assert.False(verify.Verify(publicKey, null, hash, sig));
        }

        [Theory] // key parameters from each culture; the public key goes out and back through its SubjectPublicKeyInfo
        [InlineData("2001",     "1.2.643.2.2.19")]
        [InlineData("2012",     "1.2.643.7.1.1.1.1")]
        [InlineData("2012_512", "1.2.643.7.1.1.1.2")]
        public void KeyPair_FromCulture_SignsAndVerifies(string culture, string keyOID)
        {
            // Any culture string other than "2001" or "2012" selects the 512-bit culture.
            ICulture c = culture == "2001" ? CultureGost2001.Instance : culture == "2012" ? CultureGost2012.Instance : CultureGost2012_512.Instance;
            // The hash content is arbitrary; only its length matters, so E256 is doubled and cut:
            // an OID ending in ".2" gets 64 bytes, "1.2.643.2.2.19" and "…1.1" get 32.
            IPublicKey publicKey; IPrivateKey privateKey; byte[] hash = Hex(E256 + E256).Take(keyOID.EndsWith(".2") ? 64 : 32).ToArray();

            GenerateKeyPair(c.KeyParameters(keyOID, KeyUsage.digitalSignature), Rand.Instance, out publicKey, out privateKey);
            // Verification below uses the decoded key, so any loss in the SubjectPublicKeyInfo
            // encoding makes it fail.
            IPublicKey decoded = PKI.DecodePublicKey(Env.Factory, PKI.EncodePublicKey(publicKey));

            // The culture chooses the sign-hash algorithm and its parameters for the key OID.
            AlgorithmIdentifier signHash = c.SignHashParameters(keyOID, Rand.Instance);
            byte[] sig = Create<ISignHash>(signHash.Algorithm.Value, signHash.Parameters).Sign(privateKey, Rand.Instance, null, hash);

            Assert.True(Create<IVerifyHash>(signHash.Algorithm.Value, signHash.Parameters).Verify(decoded, null, hash, sig));
        }

        [Fact] // a 512-bit signing key names the culture's 512-bit hash in its SubjectPublicKeyInfo
        public void SigningKey_2012_512_NamesTheCultureHash()
        {
            // Uses the 512-bit culture and its 512-bit key OID.
            IPublicKey publicKey; IPrivateKey privateKey; ICulture c = CultureGost2012_512.Instance;
            GenerateKeyPair(c.KeyParameters("1.2.643.7.1.1.1.2", KeyUsage.digitalSignature), Rand.Instance, out publicKey, out privateKey);

            SubjectPublicKeyInfo info = PKI.EncodePublicKey(publicKey);
            // The DigestParamSet read back from the encoded parameters must equal the OID of the
            // culture's own hash.
            Assert.Equal(c.HashParameters(Rand.Instance).Algorithm.Value, new PublicKeyParameters(info.Algorithm.Parameters).DigestParamSet.Value);
        }

        [Fact] // GOST R 34.10-2001 over the GOST R 34.11-94 hash of the data
        public void SignData_2001_SignsAndVerifies()
        {
            IPublicKey publicKey; IPrivateKey privateKey; byte[] data = Ascii("signed data");
            GenerateKeyPair(CultureGost2001.Instance.KeyParameters("1.2.643.2.2.19", KeyUsage.digitalSignature), Rand.Instance, out publicKey, out privateKey);

            // SignData hashes the data itself, so the culture's sign parameters decide the hash.
            AlgorithmIdentifier sign = CultureGost2001.Instance.SignParameters("1.2.643.2.2.19", Rand.Instance);
            byte[] sig = Crypto.SignData(Create<ISignData>(sign.Algorithm.Value, sign.Parameters), privateKey, Rand.Instance, data, 0, data.Length);

            Assert.True(Crypto.VerifyData(Create<IVerifyData>(sign.Algorithm.Value, sign.Parameters), publicKey, data, 0, data.Length, sig));
            // Changing one data byte changes the hash, so the same signature must no longer
            // verify.
            data[0] ^= 1;
            Assert.False(Crypto.VerifyData(Create<IVerifyData>(sign.Algorithm.Value, sign.Parameters), publicKey, data, 0, data.Length, sig));
        }

        /// <summary>
        /// Fixed private key from hex d for key agreement on the 2001 culture's curve.
        /// </summary>
        static void ExchangeKeyPair(string d, out IPublicKey publicKey, out IPrivateKey privateKey)
        {
            Crypto.GenerateKeyPair(Env.Factory, new FixedRand(Hex(d)), CultureGost2001.Instance.KeyParameters("1.2.643.2.2.19", KeyUsage.keyAgreement), 
                KeyUsage.keyAgreement, out publicKey, out privateKey);
        }

        [Fact] // VKO GOST R 34.10-2001 (RFC 4357 5.2) on the XchA curve, then the diversified key wrap of the culture
        public void KeyAgreement_2001_DerivesKnownKeyAndRecieves()
        {
            // An 8-byte UKM, used by both sides.
            IPublicKey pub1, pub2; IPrivateKey priv1, priv2; byte[] ukm = Hex("1122334455667788");
            // The 32-byte content key 0xA0 through 0xBF.
            byte[] cek = Enumerable.Range(0xA0, 32).Select(i => (byte)i).ToArray();
            ExchangeKeyPair("1122334455667788990011223344556677889900112233445566778899001122", out pub1, out priv1);
            ExchangeKeyPair("2233445566778899001122334455667788990011223344556677889900112233", out pub2, out priv2);

            AlgorithmIdentifier parameters = CultureGost2001.Instance.AgreementParameters("1.2.643.2.2.19", Rand.Instance);
            IKeyAgreement agreement = Create<IKeyAgreement>(parameters.Algorithm.Value, parameters.Parameters);

            // Transmit returns an encoded EncryptedKey, which is parsed on the next line to reach
            // its fields.
            byte[] encrypted = agreement.Transmit(priv1, pub2, null, Key.FromBinary(cek), ukm);
            EncryptedKey encryptedKey = new EncryptedKey(Encodable.Decode(encrypted));

            // With both keys and the UKM fixed, the wrapped key and its 4-byte MAC are fixed
            // values.
            Assert.Equal(Hex("B5A1C5A5D2E631F52D499A2BEED25603AA5F4F7BC221A6F39032D702C5B6C830"), encryptedKey.Encrypted.Value);
            Assert.Equal(Hex("49EB3F54"), encryptedKey.MacKey.Value);
            // The receiver uses its own private key and the sender's public key and must derive
            // the same secret, recovering the content key.
            Assert.Equal(cek, agreement.Recieve(priv2, pub1, ukm, encrypted).Value);
        }

        [Fact] // RFC 4490 key transport: ephemeral sender key, VKO and the diversified wrap
        public void KeyTransport_2001_TransmitsAndRejectsOtherRecipient()
        {
            IPublicKey pub1, pub2; IPrivateKey priv1, priv2; AlgorithmIdentifier parameters;
            byte[] cek = Enumerable.Range(0, 32).Select(i => (byte)i).ToArray();
            // Two independent recipient key pairs; only the first is the target.
            Crypto.GenerateKeyPair(Env.Factory, Rand.Instance, CultureGost2001.Instance.KeyParameters("1.2.643.2.2.19", KeyUsage.keyEncipherment), KeyUsage.keyEncipherment, out pub1, out priv1);
            Crypto.GenerateKeyPair(Env.Factory, Rand.Instance, CultureGost2001.Instance.KeyParameters("1.2.643.2.2.19", KeyUsage.keyEncipherment), KeyUsage.keyEncipherment, out pub2, out priv2);

            AlgorithmIdentifier transport = CultureGost2001.Instance.TransportParameters("1.2.643.2.2.19", Rand.Instance);
            // Transmit fills parameters with what the recipient needs, including the ephemeral
            // sender key.
            byte[] encrypted = Create<IKeyTransmit>(transport.Algorithm.Value, transport.Parameters).Transmit(pub1, Rand.Instance, Key.FromBinary(cek), out parameters);
            IKeyRecieve recieve = Create<IKeyRecieve>(transport.Algorithm.Value, transport.Parameters);

            Assert.Equal(cek, recieve.Recieve(priv1, parameters, encrypted).Value);
            // The second recipient derives a different secret, which the code reports as
            // InvalidDataException.
            Assert.Throws<InvalidDataException>(() => recieve.Recieve(priv2, parameters, encrypted));
        }

        // RFC 7836 A.2: private keys of A and B (little-endian), UKM and KEK_VKO for 512-bit keys (paramSetA);
        // for 256-bit keys (XchA) the first halves of the same keys, KEK checked with BouncyCastle's ECVkoAgreement
        const string XA512 = "C990ECD972FCE84EC4DB022778F50FCAC726F46708384B8D458304962D7147F8C2DB41CEF22C90B102F2968404F9B9BE6D47C79692D81826B32B8DACA43CB667";
        /// <summary>
        /// Private key of B, the counterpart of XA512.
        /// </summary>
        const string YB512 = "48C859F7B6F11585887CC05EC6EF1390CFEA739B1A18C0D4662293EF63B79E3B8014070B44918590B4B996ACFEA4EDFBBBCCCC8C06EDD8BF5BDA92A51392D0DB";
        /// <summary>
        /// The first 32 bytes of XA512 and YB512 serve as the 256-bit keys.
        /// </summary>
        const string XA256 = "C990ECD972FCE84EC4DB022778F50FCAC726F46708384B8D458304962D7147F8";
        const string YB256 = "48C859F7B6F11585887CC05EC6EF1390CFEA739B1A18C0D4662293EF63B79E3B";

        /// <summary>
        /// Any OID other than the 256-bit one maps to the 512-bit culture.
        /// </summary>
        static ICulture Culture2012(string keyOID) { return keyOID == "1.2.643.7.1.1.1.1" ? CultureGost2012.Instance : CultureGost2012_512.Instance; }

        [Theory] // VKO GOST R 34.10-2012 (RFC 7836 4.3.1): the culture's agreement wraps under the known KEK
        [InlineData("1.2.643.7.1.1.1.1", XA256, YB256, "4EB8D4F943C59CA9B35433A15672E33841E846AE77C63F0FF05D341BD43FBD43")]
        [InlineData("1.2.643.7.1.1.1.2", XA512, YB512, "C9A9A77320E2CC559ED72DCE6F47E2192CCEA95FA648670582C054C0EF36C221")]
        public void KeyAgreement_2012_DerivesKnownKek(string keyOID, string xa, string yb, string kek)
        {
            // The UKM from the RFC 7836 vector.
            IPublicKey pubA, pubB; IPrivateKey privA, privB; ICulture c = Culture2012(keyOID); byte[] ukm = Hex("1D7BE69AB8501FDE");
            byte[] cek = Enumerable.Range(0xA0, 32).Select(i => (byte)i).ToArray();
            // The RFC keys are little-endian, and Reverse gives the byte order that the signing
            // vectors pass unreversed through Hex.
            Crypto.GenerateKeyPair(Env.Factory, new FixedRand(Hex(xa).Reverse().ToArray()), c.KeyParameters(keyOID, KeyUsage.keyAgreement), KeyUsage.keyAgreement, out pubA, out privA);
            Crypto.GenerateKeyPair(Env.Factory, new FixedRand(Hex(yb).Reverse().ToArray()), c.KeyParameters(keyOID, KeyUsage.keyAgreement), KeyUsage.keyAgreement, out pubB, out privB);

            AlgorithmIdentifier parameters = c.AgreementParameters(keyOID, Rand.Instance);
            IKeyAgreement agreement = Create<IKeyAgreement>(parameters.Algorithm.Value, parameters.Parameters);
            // Round trip first: B recovers the content key that A wrapped.
            byte[] encrypted = agreement.Transmit(privA, pubB, null, Key.FromBinary(cek), ukm);
            Assert.Equal(cek, agreement.Recieve(privB, pubA, ukm, encrypted).Value);

            // The agreement's own parameters decode as the AlgorithmIdentifier of the key wrap it
            // applies.
            EncryptedKey encryptedKey = new EncryptedKey(Encodable.Decode(encrypted)); AlgorithmIdentifier wrap = new AlgorithmIdentifier(parameters.Parameters);
            // Rebuilds the wrap input as UKM, wrapped key and MAC, 8 + 32 + 4 = 44 bytes.
            byte[] wrapped = Tools.ArrayConcat(ukm, encryptedKey.Encrypted.Value, encryptedKey.MacKey.Value);
            // Unwrapping with the published KEK recovers the content key only if the agreement
            // derived that same KEK.
            Assert.Equal(cek, Create<IKeyWrap>(wrap.Algorithm.Value, wrap.Parameters).DecryptKey(Key.FromBinary(Hex(kek)), wrapped).Value);
        }

        [Theory] // RFC 4490 key transport with 2012 keys: ephemeral key of the recipient's size, VKO 2012
        [InlineData("1.2.643.7.1.1.1.1")]
        [InlineData("1.2.643.7.1.1.1.2")]
        public void KeyTransport_2012_Transmits(string keyOID)
        {
            // Only the recipient's key pair is made; the sender's ephemeral key comes from
            // Transmit.
            IPublicKey publicKey; IPrivateKey privateKey; AlgorithmIdentifier parameters; ICulture c = Culture2012(keyOID);
            byte[] cek = Enumerable.Range(0, 32).Select(i => (byte)i).ToArray();
            Crypto.GenerateKeyPair(Env.Factory, Rand.Instance, c.KeyParameters(keyOID, KeyUsage.keyEncipherment), KeyUsage.keyEncipherment, out publicKey, out privateKey);

            AlgorithmIdentifier transport = c.TransportParameters(keyOID, Rand.Instance);
            // The ephemeral key is generated with the recipient's key size, 256 or 512 bits.
            byte[] encrypted = Create<IKeyTransmit>(transport.Algorithm.Value, transport.Parameters).Transmit(publicKey, Rand.Instance, Key.FromBinary(cek), out parameters);

            Assert.Equal(cek, Create<IKeyRecieve>(transport.Algorithm.Value, transport.Parameters).Recieve(privateKey, parameters, encrypted).Value);
        }

        [Theory] // GOST R 34.10-2012 over the GOST R 34.11-2012 hash of the culture (256 or 512 bits)
        [InlineData("1.2.643.7.1.1.1.1")]
        [InlineData("1.2.643.7.1.1.1.2")]
        public void SignData_2012_SignsTheCultureHash(string keyOID)
        {
            IPublicKey publicKey; IPrivateKey privateKey; byte[] data = Ascii("signed data"); ICulture c = Culture2012(keyOID);
            GenerateKeyPair(c.KeyParameters(keyOID, KeyUsage.digitalSignature), Rand.Instance, out publicKey, out privateKey);

            // The culture gives both the sign algorithm and the hash it pairs with.
            AlgorithmIdentifier sign = c.SignParameters(keyOID, Rand.Instance), hash = c.HashParameters(Rand.Instance);
            byte[] sig = Crypto.SignData(Create<ISignData>(sign.Algorithm.Value, sign.Parameters), privateKey, Rand.Instance, data, 0, data.Length);

            Assert.True(Crypto.VerifyData(Create<IVerifyData>(sign.Algorithm.Value, sign.Parameters), publicKey, data, 0, data.Length, sig));
            // Hashing the data with the culture's hash and verifying by key OID must accept the
            // same signature, which shows that SignData used that hash.
            Assert.True(Create<IVerifyHash>(keyOID, Null.Instance).Verify(publicKey, null, Crypto.HashData(Create<IHash>(hash.Algorithm.Value, hash.Parameters), data, 0, data.Length), sig));
        }
    }
}
