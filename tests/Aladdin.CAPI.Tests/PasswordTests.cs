/*
 * Checks password-based key derivation, encryption and MACs against fixed expected outputs. Fixed
 * salts, iteration counts and IVs make every output deterministic, so exact hex can be compared.
 * Pbkdf2 builds the PBKDF2 identifier with HMAC-SHA1 as its function, and it is reused as the
 * derivation step inside PBES2 and PBMAC1. Each cipher row encrypts Env.Text, compares the exact
 * hex and then decrypts back to the plaintext.
 */
using System.Text;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS.PKCS5;
using Xunit;

namespace Aladdin.CAPI.Tests
{
    // Expected values come from python hashlib (PBKDF2, PKCS#12 KDF) and openssl enc.
    public class PasswordTests
    {
        /// <summary>
        /// The password is the raw ASCII bytes. The PKCS#12 cases use Culture.EncodePassword
        /// instead, which gives them a key of their own.
        /// </summary>
        static readonly IKey Password = Key.FromBinary(Encoding.ASCII.GetBytes("password"));
        static readonly OctetString Salt = new OctetString(Env.Hex("0102030405060708"));
        static readonly AlgorithmIdentifier HmacSHA1 = Env.Id("1.2.840.113549.2.7");

        /// <summary>
        /// The salt, iteration count and requested key length go into the parameters, with
        /// HMAC-SHA1 fixed as the function.
        /// </summary>
        static AlgorithmIdentifier Pbkdf2(OctetString salt, int iterations, int keyLength)
        {
            return Env.Id("1.2.840.113549.1.5.12",
                new PBKDF2Parameter(salt, new Integer(iterations), new Integer(keyLength), HmacSHA1));
        }

        [Fact]
        public void PasswordEncryptionMatchesReferenceValues()
        {
            // PBKDF2 (RFC 6070)
            IKeyDerive kdf = (IKeyDerive)Env.Factory.CreateAlgorithm(
                Pbkdf2(new OctetString(Encoding.ASCII.GetBytes("salt")), 1, 20), typeof(IKeyDerive));
            // One iteration and a 20-byte output are requested both in the parameters and in the
            // DeriveKey call.
            Assert.Equal("0c0420aeb2698345cf5eac70bf2d83c965ad8ee6", Env.Hex(kdf.DeriveKey(Password, 20).Value));

            // PBES2 = PBKDF2 + TDES-CBC, PBES1 = PBKDF1(SHA-1) + DES-CBC, PKCS#12 PBE SHA-1 + 3-key TDES
            var pbes2 = new PBES2Parameter(Pbkdf2(Salt, 1000, 24),
                Env.Id("1.2.840.113549.3.7", new OctetString(Env.Hex("1234567890abcdef"))));
            // The same salt and 1000 iterations serve both the PBES1 row and the PKCS#12 row.
            var pbe = new PBEParameter(Salt, new Integer(1000));
            var table = new[] {
                new object[] { "1.2.840.113549.1.5.13", pbes2, Password,
                    "3cb0a1001704ad4267b1eb93aa0f15f154a982aa6d361f28e2458fecc1f83f1933b826e60fbb29de" },
                new object[] { "1.2.840.113549.1.5.10", pbe, Password,
                    "2c647c659acd9b0170714b3674e35843a33496185123a529bc5e1a9715022987793c9ed5070ab106" },
                new object[] { "1.2.840.113549.1.12.1.3", pbe, Env.Culture.EncodePassword("password"),
                    "55963fe0b47de1c41444c3d456b18ac66deeff8af2cae0fd37c4d5f5a60bf16d59b858f6206e733f" },
            };
            foreach (var row in table)
            {
                // Each row gives the scheme OID, its parameters, the password key and the expected
                // ciphertext; the object array is cast back per column.
                ICipher cipher = Env.Create<ICipher>((string)row[0], (IEncodable)row[1]);
                byte[] encrypted = Crypto.EncryptData(cipher, (IKey)row[2], Env.Text, 0, Env.Text.Length);
                Assert.Equal((string)row[3], Env.Hex(encrypted));
                Assert.Equal(Env.Text, Crypto.DecryptData(cipher, (IKey)row[2], encrypted, 0, encrypted.Length));
            }
        }

        [Fact]
        public void PasswordMacsMatchReferenceValues()
        {
            // PKCS#12 MAC (culture), PBMAC1 (PBKDF2 + HMAC-SHA1), PKIX PasswordBasedMac (2 iterations)
            IMac pkcs12 = Env.Culture.GetPBMACPKCS12(Env.Create<IHash>("1.3.14.3.2.26"), Salt.Value, 1000);
            Assert.Equal("b22111db8bf23d6b1b42a33d953b824712116eb7", Env.Hex(Crypto.MacData(
                pkcs12, Env.Culture.EncodePassword("password"), Env.Text, 0, Env.Text.Length)));

            IMac pbmac1 = Env.Create<IMac>("1.2.840.113549.1.5.14",
                new PBMAC1Parameter(Pbkdf2(Salt, 1000, 20), HmacSHA1));
            Assert.Equal("59317c522f4a234686698182618cd61bd9b9778b",
                Env.Hex(Crypto.MacData(pbmac1, Password, Env.Text, 0, Env.Text.Length)));

            // The parameters are the salt, a hash identifier, an iteration count of 2 and a MAC
            // identifier; the MAC uses the raw password bytes.
            IMac pbm = Env.Create<IMac>("1.2.840.113533.7.66.13", new PBMParameter(Salt,
                Env.Id("1.3.14.3.2.26"), new Integer(2), Env.Id("1.3.6.1.5.5.8.1.2")));
            Assert.Equal("cbaea214ed2c8fa375ec4a849e9cf3eec089b274",
                Env.Hex(Crypto.MacData(pbm, Password, Env.Text, 0, Env.Text.Length)));
        }
    }
}
