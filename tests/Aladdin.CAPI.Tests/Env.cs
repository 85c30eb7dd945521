/*
 * Shared fixtures for every test class: the factory and culture loaded by reflection, a fixed
 * plaintext, and helpers that build identifiers, create algorithms and convert hex. Every test
 * reaches its algorithms through Factory, so a load failure here fails them all.
 */
using System;
using System.Linq;
using System.Text;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.Tests
{
    // The factory and culture are loaded by class name, the way CryptoEnvironment (014) loads them.
    static class Env
    {
        /// <summary>
        /// With throwOnError set to true, a missing assembly or type throws during type
        /// initialization instead of yielding null. The loaded factory is then wrapped in
        /// Factories.
        /// </summary>
        public static readonly IFactory Factory = new Factories((IFactory)Activator.CreateInstance(
            Type.GetType("Aladdin.CAPI.ANSI.Factory, Aladdin.CAPI.ANSI", true)));

        public static readonly ICulture Culture = (ICulture)Activator.CreateInstance(
            Type.GetType("Aladdin.CAPI.ANSI.Culture, Aladdin.CAPI.ANSI", true));

        /// <summary>
        /// These are 32 ASCII bytes, a whole number of 8-byte and 16-byte blocks. A padded DES
        /// cipher therefore gives 40 bytes (80 hex digits), a padded AES cipher 48 bytes, and an
        /// unpadded feedback mode 32 bytes.
        /// </summary>
        public static readonly byte[] Text = Encoding.ASCII.GetBytes("The quick brown fox jumps over t");

        public static AlgorithmIdentifier Id(string oid, IEncodable parameters = null)
        {
            // Missing parameters become ASN.1 NULL rather than being left absent.
            return new AlgorithmIdentifier(oid, parameters ?? Null.Instance);
        }
        public static T Create<T>(string oid, IEncodable parameters = null) where T : class
        {
            return (T)Factory.CreateAlgorithm(Id(oid, parameters), typeof(T));
        }
        public static byte[] Hex(string hex)
        {
            // Each pair of digits becomes one byte. An odd trailing digit is dropped because
            // hex.Length / 2 rounds down, so "abc" gives the single byte 0xab.
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        }
        public static string Hex(byte[] data)
        {
            // Bytes become two lowercase digits each, the form every expected value in the tests
            // is written in.
            return string.Concat(data.Select(b => b.ToString("x2")));
        }
        public static IKey Key(string hex) { return CAPI.Key.FromBinary(Hex(hex)); }
    }
}
