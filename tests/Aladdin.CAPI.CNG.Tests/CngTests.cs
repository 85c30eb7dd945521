/*
 * Tests the CNG binding on a machine without the CNG providers. Loading the environment from the
 * store config must skip the CNG factory and log a warning, and opening a provider directly must
 * fail with the expected codes. The blob tests build BCrypt key blobs by hand, a header of 32-bit
 * words followed by the key fields as unsigned byte arrays. They check that Blob decodes them into
 * BigInteger values and encodes keys back to the same bytes. Decoding reads the key type from the
 * magic word, so each decoder refuses the others' blobs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Aladdin.Math;
using Aladdin.CAPI.ANSI.Microsoft.CNG;
using Xunit;

namespace Aladdin.CAPI.CNG.Tests
{
    // CNG as the environment loads it, on a machine without the CNG providers (stubs/bcrypt).
    public class ProviderTests
    {
        /// <summary>
        /// Keeps each entry as "level message", so the warning can be matched by its prefix.
        /// </summary>
        class Log : ILog
        {
            public readonly List<string> Lines = new List<string>();
            public void Write(string source, LogLevel level, string message) { Lines.Add(level + " " + message); }
        }

        [Fact]
        public void EnvironmentSkipsFactoryWhenKeyStorageProviderIsNotInstalled()
        {
            var log = new Log();
            // The config is read from the test output folder, and the log receives a warning for
            // each factory that fails to load.
            var environment = new CryptoEnvironment(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Aladdin.CAPI.Store.config"), log);

            Assert.DoesNotContain(((Factories)environment.Factories), factory => factory is ANSI.Microsoft.CNG.Factory);
            // The level enum prints by name, here "Warn".
            Assert.Contains(log.Lines, line => line.StartsWith("Warn Skipped loading crypto factory CNG"));

            // the reason: opening the software key storage provider answers NTE_BAD_PROVIDER
            var e = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(
                Type.GetType("Aladdin.CAPI.ANSI.Microsoft.CNG.Factory, Aladdin.CAPI.ANSI.Microsoft.CNG", true)));
            // Activator wraps the constructor's exception in a TargetInvocationException. The
            // inner CryptographicException carries HRESULT 0x80090013.
            Assert.Equal(unchecked((int)0x80090013), Assert.IsType<CryptographicException>(e.InnerException).HResult);
        }

        [Fact]
        public void PrimitiveProviderIsNotFound()
        {
            // BProviderHandle throws already in its constructor.
            var e = Assert.Throws<CryptographicException>(() => new BProviderHandle(NS.MS_PRIMITIVE_PROVIDER, "SHA1"));
            Assert.Equal(unchecked((int)0xC0000225), e.HResult);
        }
    }

    // BCrypt key blobs <-> keys, on blobs built here.
    public class BlobTests
    {
        /// <summary>
        /// These helpers build the blobs: U32 writes each value with BitConverter, in the machine's
        /// byte order, and Big reads a byte array as a positive number.
        /// </summary>
        static byte[] Join(params byte[][] parts) { return parts.SelectMany(part => part).ToArray(); }
        static byte[] U32(params uint[] values) { return values.SelectMany(BitConverter.GetBytes).ToArray(); }
        static byte[] Bytes(int length, byte value) { return Enumerable.Repeat(value, length).ToArray(); }
        static BigInteger Big(byte[] bytes) { return new BigInteger(1, bytes); }

        [Fact]
        public void RsaPublicBlob()
        {
            // n is 64 bytes (512 bits), and its top byte 0xC1 sets the high bit. e is 0x010001 =
            // 65537 in three bytes.
            byte[] n = Join(new byte[] { 0xC1 }, Bytes(63, 0x35)); byte[] e = { 0x01, 0x00, 0x01 };
            // Header words: magic, bit length 512, exponent size 3, modulus size 64, and two prime
            // sizes of 0, since a public blob has no primes. Then come e and n.
            byte[] blob = Join(U32(0x31415352, 512, 3, 64, 0, 0), e, n);

            // DecodeRSA gives the modulus first, then the exponent, the reverse of the blob order.
            BigInteger[] v = Blob.DecodeRSA(blob);
            Assert.Equal(new[] { Big(n), Big(e) }, v);

            var key = new ANSI.RSA.PublicKey(new ANSI.RSA.KeyFactory(), v[0], v[1]);
            // Encoding must derive the header sizes from the key's values, such as 3 bytes for
            // 65537.
            Assert.Equal(blob, Blob.EncodeRSAPublic(key));
        }

        [Fact]
        public void RsaFullPrivateBlobRoundTrip()
        {
            // In constructor order: modulus, public exponent, private exponent, p, q, dp, dq,
            // coefficient. p and dp take 32 bytes, q and dq 31.
            var values = new[] { Big(Bytes(64, 0xE7)), Big(new byte[] { 3 }), Big(Bytes(64, 0x15)), Big(Bytes(32, 0xF1)), 
                Big(Bytes(31, 0xE3)), Big(Bytes(32, 0x11)), Big(Bytes(31, 0x12)), Big(new byte[] { 0x13 }) };
            var key = new ANSI.RSA.PrivateKey(ANSI.Factory.Instance, new ANSI.RSA.KeyFactory(), 
                values[0], values[1], values[2], values[3], values[4], values[5], values[6], values[7]);

            byte[] blob = Blob.EncodeRSAPrivate(key);
            // header: magic RSA3, bits, sizes of e, n, p, q; fields sized by n, p and q (coefficient padded to p)
            Assert.Equal(U32(0x33415352, 512, 1, 64, 32, 31), blob.Take(24));
            // 24 header + e 1 + n 64 + p 32 + q 31 + dp 32 + dq 31 + coefficient 32 (its one byte
            // padded to p's size) + private exponent 64 (padded to n's size) = 311.
            Assert.Equal(24 + 1 + 64 + 32 + 31 + 32 + 31 + 32 + 64, blob.Length);
            // Decoding gives all eight values back in constructor order.
            Assert.Equal(values, Blob.DecodeRSA(blob));
        }

        [Fact]
        public void DsaBlobs()
        {
            // p, g and y take 128 bytes, and q and x take 20.
            byte[] p = Bytes(128, 0xA5), q = Bytes(20, 0x9B), g = Bytes(128, 0x02), y = Bytes(128, 0x77), x = Bytes(20, 0x05);
            var parameters = new ANSI.DSA.KeyFactory(new ASN1.ANSI.X957.DssParms(
                new ASN1.Integer(Big(p)), new ASN1.Integer(Big(q)), new ASN1.Integer(Big(g))));

            // unseeded: Count and Seed all 0xFF
            byte[] publicBlob = Join(U32(0x42505344, 128), Bytes(24, 0xFF), q, p, g, y);
            // A null x gives the public form: magic, key size 128 in bytes, then 24 bytes of 0xFF
            // for count and seed, then q, p, g and y.
            Assert.Equal(publicBlob, Blob.EncodeDSA(parameters, Big(y), null));
            // DecodeDSA gives p first, although the blob puts q first.
            Assert.Equal(new[] { Big(p), Big(q), Big(g), Big(y) }, Blob.DecodeDSA(publicBlob));

            byte[] privateBlob = Join(U32(0x56505344, 128), Bytes(24, 0xFF), q, p, g, y, x);
            // With x given, the private magic is used and x is appended.
            Assert.Equal(privateBlob, Blob.EncodeDSA(parameters, Big(y), Big(x)));
            Assert.Equal(Big(x), Blob.DecodeDSA(privateBlob)[4]);

            // The parameters blob starts with its total length, 12 + 24 + 20 + 256 = 312: three
            // header words, count and seed, q, then p and g at 128 bytes each.
            Assert.Equal(Join(U32(12 + 24 + 20 + 256, 0x4d505344, 128), Bytes(24, 0xFF), q, p, g), Blob.EncodeDSAParameters(parameters));
        }

        [Fact]
        public void DhBlobsAndWrongMagic()
        {
            // g is 2 and x a 16-byte value, both left-padded with zeros to the 96-byte key size.
            byte[] p = Bytes(96, 0xC3), g = Join(Bytes(95, 0), new byte[] { 2 }), y = Bytes(96, 0x42), x = Join(Bytes(80, 0), Bytes(16, 0x24));
            // Magic and key size 96, then p, g, y and x at 96 bytes each.
            byte[] blob = Join(U32(0x56504844, 96), p, g, y, x);

            Assert.Equal(new[] { Big(p), Big(g), Big(y), Big(x) }, Blob.DecodeDH(blob));
            // the key type is read from the magic: a DH blob is no DSA or RSA key, a cut blob is refused
            Assert.Throws<InvalidDataException>(() => Blob.DecodeDSA(blob));
            Assert.Throws<InvalidDataException>(() => Blob.DecodeRSA(blob));
            // 100 bytes leave 92 after the 8-byte header, fewer than the 96 that p alone needs.
            Assert.Throws<InvalidDataException>(() => Blob.DecodeDH(blob.Take(100).ToArray()));
        }
    }
}
