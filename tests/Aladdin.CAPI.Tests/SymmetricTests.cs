/*
 * Known-answer tests for hashes, HMACs, block ciphers in several modes and key wraps, all created
 * from identifiers through Env. Each table pairs an identifier with its expected lowercase hex,
 * and a loop creates every algorithm and compares its output. Ciphers are also decrypted back to
 * Env.Text. Key wraps that use a random IV cannot be compared to fixed bytes, so they are only
 * round-tripped and tamper-checked.
 */
using System;
using System.Text;
using Aladdin.ASN1;
using Aladdin.ASN1.ANSI;
using Aladdin.ASN1.ANSI.RSA;
using Xunit;

namespace Aladdin.CAPI.Tests
{
    public class SymmetricTests
    {
        [Fact]
        public void HashesMatchKnownVectors()
        {
            var table = new[] {
                new[] { "1.2.840.113549.2.5",     "900150983cd24fb0d6963f7d28e17f72" },
                new[] { "1.3.14.3.2.26",          "a9993e364706816aba3e25717850c26c9cd0d89d" },
                new[] { "2.16.840.1.101.3.4.2.1", "ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad" },
                new[] { "2.16.840.1.101.3.4.2.2", "cb00753f45a35e8bb5a03d699ac65007272c32ab0eded1631a8b605a43ff5bed8086072ba1e7cc2358baeca134c825a7" },
                new[] { "2.16.840.1.101.3.4.2.3", "ddaf35a193617abacc417349ae20413112e6fa4e89a97ea20a9eeee64b55d39a2192992a274fc1a836ba3c23a3feebbd454d4423643ce80e2a9ac94fa54ca49f" },
                new[] { "1.3.36.3.2.1",           "8eb208f7e05d987a9b044a8e98c6b087f15a0bfc" },
            };
            byte[] abc = Encoding.ASCII.GetBytes("abc");
            // Every hash runs over the same three bytes "abc".
            foreach (var row in table)
            {
                IHash hash = Env.Create<IHash>(row[0]);
                Assert.Equal(row[1], Env.Hex(Crypto.HashData(hash, abc, 0, abc.Length)));
            }
        }

        [Fact]
        public void MacsMatchKnownVectors()
        {
            // RFC 2202 / 4231 / 2286, test case 2
            var table = new[] {
                new[] { "1.3.6.1.5.5.8.1.1",  "750c783e6ab0b503eaa86e310a5db738" },
                new[] { "1.3.6.1.5.5.8.1.2",  "effcdf6ae5eb2fa2d27416d5f184df9c259a7c79" },
                new[] { "1.2.840.113549.2.9", "5bdcc146bf60754e6a042426089575c75a003f089d2739839dec58b964ec3843" },
                new[] { "1.2.840.113549.2.10","af45d2e376484031617f78d2b58a6b1b9c7ef464f5a01b47e42ec3736322445e8e2240ca5e69e2c78b3239ecfab21649" },
                new[] { "1.2.840.113549.2.11","164b7a7bfcf819e2e395fbe73b56e0a387bd64222e831fd610270cd7ea2505549758bf75c05a994a6d034f65f8f0e6fdcaeab1a34d4a6b4b636e070a38bce737" },
                new[] { "1.3.6.1.5.5.8.1.4",  "dda6c0213a485a9e24f4742064a7f033b43c4069" },
            };
            byte[] data = Encoding.ASCII.GetBytes("what do ya want for nothing?");
            // The HMAC key and message are the four-byte key "Jefe" and the 28-byte message above,
            // shared by every row.
            IKey key = Key.FromBinary(Encoding.ASCII.GetBytes("Jefe"));
            foreach (var row in table)
            {
                IMac mac = Env.Create<IMac>(row[0]);
                Assert.Equal(row[1], Env.Hex(Crypto.MacData(mac, key, data, 0, data.Length)));
            }
            // CBC-MAC with TDES over PKCS#7-padded data (value from openssl des-ede3-cbc, zero IV)
            IMac cbcmac = new Aladdin.CAPI.ANSI.CBCMACTDES();
            // The result is 8 bytes, one TDES block.
            Assert.Equal("e5239056d8999d9f", Env.Hex(Crypto.MacData(cbcmac,
                Env.Key("0123456789abcdeffedcba987654321089abcdef01234567"), Env.Text, 0, Env.Text.Length)));
        }

        [Fact]
        // CFB is the platform's 8-bit CFB (openssl -cfb8); OFB and CBC use whole blocks
        public void CiphersMatchOpensslInEveryMode()
        {
            // An 8-byte IV serves the DES-family ciphers and a 16-byte IV the AES ones.
            OctetString iv8 = new OctetString(Env.Hex("1234567890abcdef"));
            OctetString iv16 = new OctetString(Env.Hex("0f0e0d0c0b0a09080706050403020100"));
            string des = "0123456789abcdef", tdes = "0123456789abcdeffedcba987654321089abcdef01234567";
            // Each key extends the previous one, giving keys of 16, 24 and 32 bytes.
            string k16 = "009e604a6e419cd6a010ed980eea3d8a", k24 = k16 + "1011121314151617", k32 = k24 + "18191a1b1c1d1e1f";
            // Each row is an OID, its parameters, the key in hex and the expected ciphertext. Null
            // parameters become NULL through Env.Id.
            var table = new[] {
                Tuple.Create("1.3.14.3.2.6",  (IEncodable)null, des, "a3c6e831ad654880167e47ec24f71d632c1a917234425365743a56f54ad72d0f086f9a1d74c94d4e"),
                Tuple.Create("1.3.14.3.2.7",  (IEncodable)iv8, des, "33d21ca3eebde709ec40331bc453d5f8b193481acff2385f563fd2050dad667cdfc49d7403142ac5"),
                Tuple.Create("1.3.14.3.2.8",  (IEncodable)new FBParameter(iv8, new Integer(64)), des, "e9ac0228a7f48ff2761957b17fdb852138c9e308e388c9cc0f087f50e4b7d696"),
                Tuple.Create("1.3.14.3.2.9",  (IEncodable)new FBParameter(iv8, new Integer(64)), des, "e90e7049dff2274636b7082228f1363f3d6d51e32e43f9930bd815fb08d752d7"),
                Tuple.Create("1.3.14.3.2.17", (IEncodable)null, tdes, "5de3127f7a416b4db4d2e7fe238e09eb1fc955bfe20eb75c79b3875bc403c6ea455cf52f367d3b35"),
                Tuple.Create("1.2.840.113549.3.7", (IEncodable)iv8, tdes, "c64e358b46fa685a2783f59e8981b90aa69317b82599d940096587fa34a1a0915ac4dd499c0426f2"),
                Tuple.Create("2.16.840.1.101.3.4.1.1",  (IEncodable)null, k16, "f7021c01de43c8147cd2477a7eba55b3698dc29f6db0d5eda4eec682b3393abb954f64f2e4e86e9eee82d20216684899"),
                Tuple.Create("2.16.840.1.101.3.4.1.2",  (IEncodable)iv16, k16, "6f40de04ce96f3426280fc4c87d9209aa2112afaf1970696d85445e1ff6817db44bc012a95fa8b6b7fc387e0b123ac1c"),
                Tuple.Create("2.16.840.1.101.3.4.1.23", (IEncodable)iv16, k24, "7ee4a2af4d109669289ca4ae44cd7e912c1e09f82f33be9cb555a716f7e09797"),
                Tuple.Create("2.16.840.1.101.3.4.1.44", (IEncodable)new FBParameter(iv16, new Integer(128)), k32, "26d986183d062648188aa6b8e535eb816e5732f7a68b6a2f3979bdbb6cf53483"),
                Tuple.Create("1.2.840.113549.3.2", (IEncodable)new RC2CBCParameter(128, iv8), k16, "4b29fb2b4d53fd89ca4d1a9ca50a5ebb797b9a54e3fa11436d435e290983ab88e51153a5a47290d1"),
            };
            foreach (var row in table)
            {
                ICipher cipher = Env.Create<ICipher>(row.Item1, row.Item2);
                IKey key = Env.Key(row.Item3);
                byte[] encrypted = Crypto.EncryptData(cipher, key, Env.Text, 0, Env.Text.Length);
                // The OID is prefixed to both sides, so a mismatch shows which row failed.
                Assert.Equal(row.Item1 + ":" + row.Item4, row.Item1 + ":" + Env.Hex(encrypted));
                Assert.Equal(Env.Text, Crypto.DecryptData(cipher, key, encrypted, 0, encrypted.Length));
            }
        }

        [Fact]
        public void KeyWrapsMatchRfcVectorsAndRoundTrip()
        {
            // RFC 3394 4.1 and RFC 5649 6
            IKeyWrap aes = Env.Create<IKeyWrap>("2.16.840.1.101.3.4.1.5");
            // Wrapping a 16-byte key adds one 8-byte integrity block, giving 24 bytes (48 hex
            // digits).
            byte[] wrapped = aes.EncryptKey(Rand.Instance, Env.Key("009e604a6e419cd6a010ed980eea3d8a"), Env.Key("00112233445566778899aabbccddeeff"));
            Assert.Equal("1fa68b0a8112b447aef34bd8fb5a7b829d3e862371d2cfe5", Env.Hex(wrapped));

            IKeyWrap aesPad = Env.Create<IKeyWrap>("2.16.840.1.101.3.4.1.28");
            IKey kek = Env.Key("5840df6e29b02af1ab493b705bf16ea1ae8338f4dcc176a8");
            // The 20-byte key is padded to 24 bytes and an 8-byte block is added, giving 32 bytes.
            wrapped = aesPad.EncryptKey(Rand.Instance, kek, Env.Key("c3fe6451fac55a80bbf9bb0d038a2a27d84ff3a9"));
            Assert.Equal("138bdeaa9b8fa7fc61f97742e72248ee5ae6ae5360d1ae6a5f54f373fa543b6a", Env.Hex(wrapped));
            // Unwrapping must strip the padding and return exactly the original 20 bytes.
            Assert.Equal("c3fe6451fac55a80bbf9bb0d038a2a27d84ff3a9", Env.Hex(aesPad.DecryptKey(kek, wrapped).Value));

            // CMS TDES and RC2 key wrap (RFC 3217) use a random IV: round trip and tamper check
            string tdesKey = "0123456789abcdeffedcba987654321089abcdef01234567"; // DES parity set
            foreach (var row in new[] { Tuple.Create("1.2.840.113549.1.9.16.3.6", tdesKey),
                Tuple.Create("1.2.840.113549.1.9.16.3.7", tdesKey.Substring(0, 32)) })
            {
                IKeyWrap wrap = Env.Create<IKeyWrap>(row.Item1);
                // The wrapping key is random and sized by the wrap's KeySize. The second row wraps
                // only the first 16 bytes of the hex, 32 characters.
                IKey key = Crypto.GenerateKey(Rand.Instance, wrap.KeySize);
                IKey cek = Env.Key(row.Item2);
                wrapped = wrap.EncryptKey(Rand.Instance, key, cek);
                Assert.Equal(cek.Value, wrap.DecryptKey(key, wrapped).Value);
                // Toggling one bit of the last byte must make DecryptKey throw; ThrowsAny accepts
                // any exception type.
                wrapped[wrapped.Length - 1] ^= 1;
                Assert.ThrowsAny<Exception>(() => wrap.DecryptKey(key, wrapped));
            }
        }
    }
}
