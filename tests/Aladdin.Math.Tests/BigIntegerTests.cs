/*
 * Checks BigInteger against hand-computed values. It covers random construction from a
 * caller-supplied GenerateRandomBytes delegate, the sign-and-magnitude and two's-complement byte
 * encodings, and bit access. It also covers modular operations, where the Montgomery results are
 * compared with ModPow and with Multiply followed by Mod.
 */
using System;
using Xunit;

namespace Aladdin.Math.Tests
{
    public class BigIntegerTests
    {
        [Fact]
        public void RandomNumbersComeFromTheByteSource()
        {
            int calls = 0;
            GenerateRandomBytes ones = delegate(byte[] data, int off, int len)
            {
                // Calls are counted so the test can show that a 63-bit number takes a single fill.
                calls++; for (int i = 0; i < len; i++) data[off + i] = 0xFF;
            };
            // The bits above the requested length are cleared.
            Assert.Equal(BigInteger.ValueOf(long.MaxValue), new BigInteger(63, ones));
            // 63 bits fit in 8 bytes. All-ones bytes with bit 63 cleared give 0x7FFFFFFFFFFFFFFF,
            // which is long.MaxValue.
            Assert.Equal(1, calls);

            // Draws above the range are redrawn: 0xFF, 0xFE, ... against [10, 10 + 0x1F0].
            byte next = 0xFF;
            GenerateRandomBytes falling = delegate(byte[] data, int off, int len)
            {
                // next is captured across calls, so every byte written is one less than the one
                // before and a redraw never sees the same bytes again.
                for (int i = 0; i < len; i++) data[off + i] = next--;
            };
            BigInteger min = BigInteger.ValueOf(10), max = BigInteger.ValueOf(10 + 0x1F0);
            BigInteger r = new BigInteger(min, max, falling);
            // The result equals max itself, which shows that the upper bound of the range can be
            // returned.
            Assert.Equal(BigInteger.ValueOf(10 + 0x1F0), r);
        }

        [Fact]
        public void EncodingRules()
        {
            // Sign and big-endian magnitude; leading zero bytes do not count.
            BigInteger x = new BigInteger(1, new byte[] { 0, 0x80, 0x01 });
            // The leading zero byte is skipped, so {0, 0x80, 0x01} reads as 0x8001 = 32769.
            Assert.Equal(BigInteger.ValueOf(0x8001), x);
            Assert.Equal(BigInteger.ValueOf(-0x8001), new BigInteger(-1, new byte[] { 0x80, 0x01 }));
            // Sign 0 is accepted only with an all-zero magnitude; the next line shows that sign 0
            // with a non-zero byte throws FormatException.
            Assert.Equal(BigInteger.Zero, new BigInteger(0, new byte[] { 0, 0 }));
            Assert.Throws<FormatException>(() => new BigInteger(0, new byte[] { 1 }));
            // Offset 1 and length 2 read only 0x80 0x01, so the surrounding 9s are ignored.
            Assert.Equal(BigInteger.ValueOf(0x8001), new BigInteger(1, new byte[] { 9, 0x80, 0x01, 9 }, 1, 2));

            // ToByteArrayU has no sign byte, ToByteArray is two's complement.
            Assert.Equal(new byte[] { 0x80, 0x01 }, x.ToByteArrayU());
            // The top bit of 0x80 is set, so the two's-complement form needs a leading 0x00 to
            // stay positive.
            Assert.Equal(new byte[] { 0x00, 0x80, 0x01 }, x.ToByteArray());
            // ~0x008001 = 0xFF7FFE, and adding 1 gives 0xFF7FFF; three bytes keep the sign bit
            // set.
            Assert.Equal(new byte[] { 0xFF, 0x7F, 0xFF }, BigInteger.ValueOf(-0x8001).ToByteArray());
            Assert.Empty(BigInteger.Zero.ToByteArrayU());
            // The one-argument constructor reads two's complement, so the bytes produced above
            // give -0x8001 back.
            Assert.Equal(BigInteger.ValueOf(-0x8001), new BigInteger(new byte[] { 0xFF, 0x7F, 0xFF }));

            Assert.Equal(16, x.BitLength);
            Assert.True(x.TestBit(15) && x.TestBit(0) && !x.TestBit(1));
            // Shifting by 48 moves 0x8001 above the low 32 bits, and the OR puts 0x89ABCDEF below
            // it. IntValue yields only that low word, read as a signed int.
            Assert.Equal(unchecked((int)0x89ABCDEF), (x << 48 | BigInteger.ValueOf(0x89ABCDEF)).IntValue);
        }

        [Fact]
        public void ModularRules()
        {
            BigInteger m = BigInteger.ValueOf(97);
            // Mod returns a value in [0, m), so -2 becomes 95.
            Assert.Equal(BigInteger.ValueOf(95), BigInteger.ValueOf(-2).Mod(m));
            // % keeps the dividend's sign: -99 = -1 * 97 - 2.
            Assert.Equal(BigInteger.ValueOf(-2), BigInteger.ValueOf(-99) % m);
            Assert.Equal(BigInteger.ValueOf(89), BigInteger.ValueOf(12).ModInverse(m)); // 12 * 89 = 1068 = 11 * 97 + 1
            // gcd(6, 9) = 3, so no inverse exists and ArithmeticException is thrown.
            Assert.Throws<ArithmeticException>(() => BigInteger.ValueOf(6).ModInverse(BigInteger.ValueOf(9)));
            // Exponent -1 takes the inverse, matching ModInverse's 89.
            Assert.Equal(BigInteger.ValueOf(89), BigInteger.ValueOf(12).ModPow(BigInteger.ValueOf(-1), m));

            // Montgomery arithmetic agrees with ModPow for odd moduli of several word lengths and
            // for an even one.
            BigInteger b = new BigInteger(1, new byte[] { 0xC3, 0x5A, 0x11, 0x07, 0xE9, 0x42, 0x3D, 0x8B, 0x01 });
            BigInteger e = new BigInteger(1, new byte[] { 0x7F, 0x00, 0x13, 0x99, 0xAB });
            // 97 and 0xFFFFFFFB fit in 32 bits, 2^127 - 1 needs 127 bits, and 1000 is the even
            // case.
            foreach (BigInteger mod in new[] { m, BigInteger.ValueOf(0xFFFFFFFB), (BigInteger.One << 127) - BigInteger.One, BigInteger.ValueOf(1000) })
            {
                Assert.Equal(b.ModPow(e, mod), b.MontgomeryPower(e, mod));
                Assert.Equal(b.Multiply(e).Mod(mod), b.MontgomeryMultiply(e, mod));
            }
            // Exponent zero gives One whatever the base.
            Assert.Equal(BigInteger.One, b.MontgomeryPower(BigInteger.Zero, m));
        }
    }
}
