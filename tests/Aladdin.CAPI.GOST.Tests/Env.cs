using System;
using System.Linq;
using System.Text;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;

namespace Aladdin.CAPI.GOST.Tests
{
    // Shared helpers: the factory as the program takes it, hex input and a rand that replays given bytes.
    static class Env
    {
        public static readonly Aladdin.CAPI.GOST.NortaVio.Factory Factory = Aladdin.CAPI.GOST.NortaVio.Factory.Instance;

        public static byte[] Hex(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }
        public static byte[] Ascii(string text) { return Encoding.ASCII.GetBytes(text); }

        public static T Create<T>(string oid, IEncodable parameters) where T : class
        {
            return (T)Factory.CreateAlgorithm(new AlgorithmIdentifier(oid, parameters), typeof(T));
        }
    }

    // Replays fixed bytes (a published k or d), so a signature or key can be checked against a test vector.
    sealed class FixedRand : IRand
    {
        private readonly byte[] bytes; private int offset;

        public FixedRand(byte[] bytes) { this.bytes = bytes; }

        public void Generate(byte[] data, int dataOff, int dataLen)
        {
            Array.Copy(bytes, offset, data, dataOff, dataLen); offset += dataLen;
        }
    }
}
