/*
 * Shared fixtures for the STB tests. Factory loads the Elbezo factory by type name with
 * throwOnError set, so a missing assembly fails the first test that touches Env with a
 * TypeInitializationException. It also holds H and its slices, key parameters built from a DSA
 * domain generated once per run, and hex helpers. Static fields initialise in textual order, so
 * Factory exists before KeyParameters is built, and every key pair in a run shares that one
 * domain.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.STB.Elbezo;

namespace Aladdin.CAPI.STB.Tests
{
    // The factory is loaded by class name, the way CryptoEnvironment (014) loads it.
    static class Env
    {
        public static readonly IFactory Factory = new Factories((IFactory)Activator.CreateInstance(
            Type.GetType("Aladdin.CAPI.STB.Elbezo.Factory, Aladdin.CAPI.STB.Elbezo", true)));

        public static readonly IRand Rand = CAPI.Rand.Instance;

        // The substitution table H of STB 34.101.31; the standard's test data are slices of it.
        public static readonly byte[] H = Hex("b194bac80a08f53b366d008e584a5de48504fa9d1bb6c7ac252e72c202fdce0d5be3d61217b96181fe6786ad716b890b5cb0c0ff33c356b835c405aed8e07f99e12bdc1ae28257ec703fccf095ee8df1c1ab76389fe678caf7c6f860d5bb9c4ff33c657b637c306add4ea7799eb23d313e98b56e27d3bccf591e181f4c5ab793e9dee72c8f0c0fa62ddb49f46f73964706075316ed247a3739cba38303a98bf692bd9b1ce5d141015445fbc95e4d0ef2682080aa227d642f2687f93490405511be32971343fc9a48a02a885f194b09a17ecda4d01544af8ca58450bf66d2e88aa2d7465242a8dfb36974c551eb232921d4efd9b43a622875911410ea776cda1d");

        /// <summary>
        /// Slices are half-open [from, to): Slice(128, 160) is 32 bytes, and Take returns fewer
        /// bytes if to runs past H.
        /// </summary>
        public static byte[] Slice(int from, int to) { return H.Skip(from).Take(to - from).ToArray(); }

        // Elbezo key parameters as an explicit parameter list. The published STB 1176.2 sets are not in
        // the tree, so the domain is a DSA domain made here (p of 1024 bits, q of 160 bits, a of order q).
        public static readonly AlgorithmIdentifier KeyParameters = MakeKeyParameters("1.3.6.1.4.1.12656.1.37");

        static AlgorithmIdentifier MakeKeyParameters(string keyOID)
        {
            // Only the public domain values are exported; generating a 1024-bit DSA key can take
            // noticeable time at type initialisation.
            DSAParameters dsa; using (var gen = new DSACryptoServiceProvider(1024)) dsa = gen.ExportParameters(false);

            Math.BigInteger p = new Math.BigInteger(1, dsa.P), q = new Math.BigInteger(1, dsa.Q), g = new Math.BigInteger(1, dsa.G);
            // A fixed 32-byte start value of 0xAA bytes goes into the first parameter set.
            byte[] hashStart = Enumerable.Repeat((byte)0xAA, 32).ToArray();

            // The two OID arcs each get sizes 160 and 1024, p and g; only the first arc also
            // carries q and the start value.
            ParamsList list = new ParamsList(
                new PublicKeyParam("1.3.6.1.4.1.12656.1.31.1", new Integer(160)),
                new PublicKeyParam("1.3.6.1.4.1.12656.1.31.2", new Integer(1024)),
                new PublicKeyParam("1.3.6.1.4.1.12656.1.31.4", new BitString(p, 1024)),
                new PublicKeyParam("1.3.6.1.4.1.12656.1.31.5", new BitString(q, 160)),
                new PublicKeyParam("1.3.6.1.4.1.12656.1.31.6", new BitString(g, 1024)),
                new PublicKeyParam("1.3.6.1.4.1.12656.1.31.7", new BitString(hashStart)),
                new PublicKeyParam("1.3.6.1.4.1.12656.1.32.1", new Integer(160)),
                new PublicKeyParam("1.3.6.1.4.1.12656.1.32.2", new Integer(1024)),
                new PublicKeyParam("1.3.6.1.4.1.12656.1.32.4", new BitString(p, 1024)),
                new PublicKeyParam("1.3.6.1.4.1.12656.1.32.5", new BitString(g, 1024)));

            // Decoding the list's own encoding gives a generic encodable value as the identifier's
            // parameters.
            return new AlgorithmIdentifier(keyOID, Encodable.Decode(list.Encoded));
        }

        public static T Create<T>(string oid, IEncodable parameters = null) where T : class
        {
            // Null parameters become ASN.1 NULL; a result of another type makes the cast throw
            // InvalidCastException.
            return (T)Factory.CreateAlgorithm(new AlgorithmIdentifier(oid, parameters ?? Null.Instance), typeof(T));
        }
        public static byte[] Hex(string hex)
        {
            hex = hex.Replace(" ", "");
            // Spaces are stripped first; an odd final digit is dropped, and non-hex text throws
            // FormatException.
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        }
        public static string Hex(byte[] data)
        {
            // Two uppercase digits per byte match the expected strings in the tests.
            return string.Concat(data.Select(b => b.ToString("X2")));
        }
    }
}
