/*
 * Exercises point arithmetic on a prime-field curve over BigInteger and on a binary-field curve
 * over Polynom, with the curve constants given as hex. Multiplying the generator by n must give
 * the point at infinity, and multiplying by n - 1 must give its negative. The two-scalar
 * SumMultiplies must agree with a single multiplication.
 */
using System;
using Xunit;

namespace Aladdin.Math.Tests
{
    public class CurveTests
    {
        /// <summary>
        /// The hex is read as unsigned big-endian bytes. An odd-length string loses its last digit
        /// because Length / 2 rounds down.
        /// </summary>
        private static BigInteger Hex(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            return new BigInteger(1, bytes);
        }

        // Polynom bytes are little-endian.
        private static Polynom Poly(string hex)
        {
            // ToByteArrayU drops leading zero bytes, so the Polynom gets exactly as many bytes as
            // the value needs, lowest byte first after the reverse.
            byte[] bytes = Hex(hex).ToByteArrayU(); Array.Reverse(bytes);
            return new Polynom(bytes);
        }

        [Fact]
        public void PrimeCurveP256()
        {
            BigInteger p = Hex("FFFFFFFF00000001000000000000000000000000FFFFFFFFFFFFFFFFFFFFFFFF");
            BigInteger n = Hex("FFFFFFFF00000000FFFFFFFFFFFFFFFFBCE6FAADA7179E84F3B9CAC2FC632551");
            // The a coefficient is p - 3, which is -3 in the field.
            Fp.Curve curve = new Fp.Curve(p, p.Subtract(BigInteger.ValueOf(3)),
                Hex("5AC635D8AA3A93E7B3EBBD55769886BC651D06B0CC53B0F63BCE3C3E27D2604B"));
            Point<BigInteger> g = new Point<BigInteger>(
                Hex("6B17D1F2E12C4247F8BCE6E563A440F277037D812DEB33A0F4A13945D898C296"),
                Hex("4FE342E2FE1A7F9B8EE7EB4A7C0F9E162BCE33576B315ECECBB6406837BF51F5"));

            Point<BigInteger> g2 = curve.Multiply(g, BigInteger.ValueOf(2));
            Assert.Equal(Hex("7CF27B188D034F7E8A52380304B51AC3C08969E277F21B35A60B48FC47669978"), g2.X);
            Assert.Equal(Hex("07775510DB8ED040293D9AC69F7430DBBA7DADE63CE982299E04B79D227873D1"), g2.Y);

            // n times g reaches infinity, so n is the order of g or a multiple of it.
            Assert.True(curve.Multiply(g, n).IsInfinity());
            Point<BigInteger> minusG = curve.Multiply(g, n.Subtract(BigInteger.One));
            Assert.Equal(g.X, minusG.X);
            // (n - 1)G equals -G, which has the same X and a Y negated in the field.
            Assert.Equal(curve.Field.Negate(g.Y), minusG.Y);

            // Shamir's trick against two single multiplications: 5G + 7(2G) = 19G.
            Point<BigInteger> sum = curve.SumMultiplies(g, BigInteger.ValueOf(5), g2, BigInteger.ValueOf(7));
            Point<BigInteger> g19 = curve.Multiply(g, BigInteger.ValueOf(19));
            Assert.Equal(g19.X, sum.X);
            Assert.Equal(g19.Y, sum.Y);
        }

        [Fact]
        public void BinaryCurveK163()
        {
            // x^163 + x^7 + x^6 + x^3 + 1, y^2 + xy = x^3 + x^2 + 1.
            Polynom f = (Polynom.One << 163) + (Polynom.One << 7) + (Polynom.One << 6) + (Polynom.One << 3) + Polynom.One;
            // Both coefficient arguments are Polynom.One, which makes the x^2 and constant terms
            // of the equation 1.
            F2m.Curve curve = new F2m.Curve(new F2m.Field(f), Polynom.One, Polynom.One);
            Point<Polynom> g = new Point<Polynom>(
                Poly("02FE13C0537BBC11ACAA07D793DE4E6D5E5C94EEE8"),
                Poly("0289070FB05D38FF58321F2E800536D538CCDAA3D9"));
            BigInteger n = Hex("04000000000000000000020108A2E0CC0D99F8A5EF");

            Assert.True(curve.Multiply(g, n).IsInfinity());
            Point<Polynom> minusG = curve.Multiply(g, n.Subtract(BigInteger.One));
            Assert.Equal(g.X, minusG.X);
            // On this curve form the negative of (x, y) is (x, x + y), with coefficient-wise
            // addition mod 2, so the Y of (n - 1)G is g.X + g.Y.
            Assert.Equal(g.X + g.Y, minusG.Y);
        }
    }
}
