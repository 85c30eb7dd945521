/*
 * Checks binary polynomial arithmetic on values built from shifted Ones. The product is checked
 * first, then that division of product plus remainder gives back both factors, through PZ and
 * through the / and % operators. Then a modular inverse and field division modulo a degree-163
 * polynomial, the failure of an inverse that does not exist, and comparison with null.
 */
using System;
using Xunit;

namespace Aladdin.Math.Tests
{
    public class PolynomTests
    {
        [Fact]
        public void MultiplyDivideRemainderInverse()
        {
            // (x^40 + x^33 + x + 1) * (x^35 + x^2) + (x^34 + x) spans word boundaries.
            Polynom a = (Polynom.One << 40) + (Polynom.One << 33) + Polynom.Two + Polynom.One;
            Polynom b = (Polynom.One << 35) + (Polynom.One << 2);
            Polynom c = (Polynom.One << 34) + Polynom.Two;
            // Expands to x^75 + x^42 + x^68 + x^35 + x^36 + x^3 + x^35 + x^2.
            Polynom product = a * b;
            // The two x^35 terms cancel.
            Assert.Equal((Polynom.One << 75) + (Polynom.One << 68) + (Polynom.One << 42) + (Polynom.One << 36)
                + (Polynom.One << 3) + (Polynom.One << 2), product);

            // deg c = 34 is below deg b = 35, so c is the exact remainder and a the quotient
            // (qr[0] quotient, qr[1] remainder).
            Polynom[] qr = PZ.Instance.DivideAndRemainder(product + c, b);
            Assert.Equal(a, qr[0]);
            Assert.Equal(c, qr[1]);
            Assert.Equal(a, (product + c) / b);
            Assert.Equal(c, (product + c) % b);

            // Inverse modulo the irreducible x^163 + x^7 + x^6 + x^3 + 1.
            Polynom f = (Polynom.One << 163) + (Polynom.One << 7) + (Polynom.One << 6) + (Polynom.One << 3) + Polynom.One;
            Assert.Equal(Polynom.One, (a * PZ.Instance.ModInverse(a, f)) % f);
            // c·a mod f divided by a in the field gives back c.
            Assert.Equal(c, new F2m.Field(f).Divide(c * a % f, a));

            // x^2 + 1 = (x + 1)^2 has no inverse modulo x^3 + x.
            Polynom g = (Polynom.One << 3) + Polynom.Two;
            // x^3 + x = x(x + 1)^2 shares the factor x + 1 with x^2 + 1.
            Assert.Throws<ArithmeticException>(() => PZ.Instance.ModInverse((Polynom.One << 2) + Polynom.One, g));
        }

        [Fact]
        public void ComparesWithNull()
        {
            // Comparing with null must give a result instead of throwing.
            Assert.False(Polynom.One == null);
            Assert.True(Polynom.One != null);
        }
    }
}
