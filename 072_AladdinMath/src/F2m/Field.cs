/*
 * Gives GF(2^m) arithmetic on Polynom values: each operation works on the polynomials and then
 * reduces the result modulo the stored modulus, so inputs need not be reduced beforehand.
 */
using System;

namespace Aladdin.Math.F2m
{
    /// <summary>
    /// Binary field GF(2^m) as binary polynomials modulo an irreducible polynomial of degree m;
    /// results are reduced below degree m.
    /// </summary>
    public class Field : Field<Field, Polynom>
    {
        private Polynom modulus;

        public Field(Polynom modulus)
        {
            this.modulus = modulus;
        }

        public override bool IsZero(Polynom a)
        {
            // Reducing first makes any multiple of the modulus count as zero.
            return (a % this.modulus).IsZero();
        }

        public override Polynom Add(Polynom a, Polynom b)
        {
            return (a + b) % this.modulus;
        }

        public override Polynom Subtract(Polynom a, Polynom b)
        {
            return (a - b) % this.modulus;
        }

        public override Polynom Multiply(Polynom a, Polynom b)
        {
            return (a * b) % this.modulus;
        }

        public override Polynom Divide(Polynom a, Polynom b)
        {
            return (a * PZ.Instance.ModInverse(b, this.modulus)) % this.modulus;
        }

        public override Polynom Negate(Polynom a)
        {
            // In characteristic 2 each element is its own negative, so negation only reduces.
            return a % this.modulus;
        }
    }
}
