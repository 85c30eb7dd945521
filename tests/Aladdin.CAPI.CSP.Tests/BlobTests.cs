/*
 * Checks the Microsoft CSP blob codec against blobs that the runtime's RSACryptoServiceProvider
 * and DSACryptoServiceProvider export. Keys are built from the exported parameters and encoded
 * with MsProvider, then compared with ExportCspBlob byte for byte. Blobs are also decoded and
 * compared as SubjectPublicKeyInfo through PKI.EncodePublicKey. DSS signatures are converted
 * between the provider's form and DER through subclasses that expose the protected steps.
 */
using System;
using System.Security.Cryptography;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.Math;
using Xunit;
using MsProvider = Aladdin.CAPI.ANSI.Microsoft.CSP.Provider;

namespace Aladdin.CAPI.CSP.Tests
{
    // CryptoAPI key blobs and DSS signatures, checked against the blobs Mono's managed CSP classes write.
    public class BlobTests
    {
        /// <summary>
        /// The parameter arrays are big-endian and unsigned, so each is read as a positive number.
        /// </summary>
        static BigInteger Int(byte[] value) { return new BigInteger(1, value); }

        [Fact]
        public void RsaKeysAsPublicAndPrivateKeyBlobs()
        {
            using (var rsa = new RSACryptoServiceProvider(512))
            {
                RSAParameters p = rsa.ExportParameters(true); var keyFactory = new ANSI.RSA.KeyFactory();
                var publicKey = new ANSI.RSA.PublicKey(keyFactory, Int(p.Modulus), Int(p.Exponent));
                // Constructor order: modulus, exponent, D, P, Q, DP, DQ, InverseQ.
                var privateKey = new ANSI.RSA.PrivateKey(ANSI.Factory.Instance, keyFactory, Int(p.Modulus), Int(p.Exponent),
                    Int(p.D), Int(p.P), Int(p.Q), Int(p.DP), Int(p.DQ), Int(p.InverseQ));

                // 0xA400 goes into the blob header, and the result must equal the runtime's export
                // byte for byte.
                Assert.Equal(rsa.ExportCspBlob(false), MsProvider.EncodePublicKeyBlob(0xA400, publicKey));
                // The private blob is built from both keys.
                Assert.Equal(rsa.ExportCspBlob(true), MsProvider.EncodePrivateKeyBlob(0xA400, privateKey, publicKey));
                Assert.Equal(PKI.EncodePublicKey(publicKey).Encoded, MsProvider.DecodePublicKeyBlob(rsa.ExportCspBlob(false)).Encoded);

                // a private blob is no public blob
                Assert.Throws<System.IO.InvalidDataException>(() => MsProvider.DecodePublicKeyBlob(rsa.ExportCspBlob(true)));
            }
        }

        [Fact]
        public void DssPublicKeyBlobCarriesParametersAndKey()
        {
            using (var dsa = new DSACryptoServiceProvider(512))
            {
                DSAParameters p = dsa.ExportParameters(false);
                var keyFactory = new ANSI.DSA.KeyFactory(new ASN1.ANSI.X957.DssParms(new Integer(Int(p.P)), new Integer(Int(p.Q)), new Integer(Int(p.G))));
                var publicKey = new ANSI.DSA.PublicKey(keyFactory, Int(p.Y));

                // Decoding this blob and decoding the runtime's blob must give the same key info,
                // so p, q, g and y survive both encoders.
                byte[] blob = MsProvider.EncodePublicKeyBlob(0x2200, publicKey);
                Assert.Equal(PKI.EncodePublicKey(publicKey).Encoded, MsProvider.DecodePublicKeyBlob(blob).Encoded);
                Assert.Equal(PKI.EncodePublicKey(publicKey).Encoded, MsProvider.DecodePublicKeyBlob(dsa.ExportCspBlob(false)).Encoded);
            }
        }

        // the provider's r||s (little-endian halves) and the DER DssSigValue
        class Sign : ANSI.Microsoft.CSP.DSA.SignHash
        {
            /// <summary>
            /// A null base argument is enough; the key factory passed with each call supplies q.
            /// </summary>
            public Sign() : base(null) {}
            public byte[] Encode(IKeyFactory keyFactory, byte[] signature) { return EncodeSignature(keyFactory, signature); }
        }
        class Verify : ANSI.Microsoft.CSP.DSA.VerifyHash
        {
            public Verify() : base(null) {}
            public byte[] Decode(IKeyFactory keyFactory, byte[] signature) { return DecodeSignature(keyFactory, signature); }
        }

        [Fact]
        public void DssSignatureToDerAndBack()
        {
            // q is 20 bytes, and the halves of the signature are sized by q.
            byte[] q = new byte[20]; q[0] = 0x80; q[19] = 1;
            var keyFactory = new ANSI.DSA.KeyFactory(new ASN1.ANSI.X957.DssParms(new Integer(BigInteger.ValueOf(23)), new Integer(Int(q)), new Integer(BigInteger.ValueOf(2))));

            // r is bytes 0 to 19 and s is bytes 20 to 39, each little-endian. So r = 5 +
            // 0x7F·2^152 and s = 1 + 0x10·2^152.
            byte[] blob = new byte[40]; blob[0] = 5; blob[19] = 0x7F; blob[20] = 1; blob[39] = 0x10;
            var value = new ASN1.ANSI.X957.DssSigValue(Encodable.Decode(new Sign().Encode(keyFactory, blob)));
            Assert.Equal((BigInteger.ValueOf(0x7F) << 152) + BigInteger.ValueOf(5), value.R.Value);
            Assert.Equal((BigInteger.ValueOf(0x10) << 152) + BigInteger.ValueOf(1), value.S.Value);

            // Decoding the DER gives back the same 40 bytes, each half padded to q's 20 bytes. A
            // 20-byte input holds no s and is refused.
            Assert.Equal(blob, new Verify().Decode(keyFactory, value.Encoded));
            // a blob no longer than q holds no s
            Assert.Throws<System.IO.InvalidDataException>(() => new Sign().Encode(keyFactory, new byte[20]));
        }
    }
}
