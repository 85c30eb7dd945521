/*
 * Does arithmetic modulo q on BigInteger values: each operation computes the plain result first
 * and then reduces it with Mod.
 */
using System;

namespace Aladdin.Math.Fp
{
    /// <summary>
    /// Prime field GF(q); results are reduced to [0, q).
    /// </summary>
    public class Field : Field<Field, BigInteger>
    {
        private BigInteger q;

        public Field(BigInteger q)
        {
            this.q = q;
        }

        public override bool IsZero(BigInteger a)
        {
            return a.Mod(this.q).SignValue == 0;
        }

        public override BigInteger Add(BigInteger a, BigInteger b)
        {
            return a.Add(b).Mod(this.q);
        }

        public override BigInteger Subtract(BigInteger a, BigInteger b)
        {
            return a.Subtract(b).Mod(this.q);
        }

        public override BigInteger Multiply(BigInteger a, BigInteger b)
        {
            return a.Multiply(b).Mod(this.q);
        }

        public override BigInteger Divide(BigInteger a, BigInteger b)
        {
            // Divides by multiplying with the inverse of b modulo q. With q = 7, Divide(3, 2) uses
            // 2^-1 = 4, giving 12 mod 7 = 5, and 5·2 = 10 ≡ 3 confirms it.
            return a.Multiply(b.ModInverse(this.q)).Mod(this.q);
        }

        public override BigInteger Negate(BigInteger a)
        {
            // With q = 7, Negate(3) is (0 − 3) mod 7 = 4.
            return BigInteger.Zero.Subtract(a).Mod(this.q);
        }
    }
}
