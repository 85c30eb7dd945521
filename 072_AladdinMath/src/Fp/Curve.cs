/*
 * Implements the group law on a prime-field curve y^2 = x^3 + A x + B, building its Field from the
 * modulus q and doing every coordinate operation through it. Add falls back to Twice when both
 * points are equal, and Negate reflects a point across the x-axis.
 */
namespace Aladdin.Math.Fp
{
    public class Curve : Curve<Curve, BigInteger, Field>
    {
        public Curve(BigInteger q, BigInteger a, BigInteger b) : base(new Field(q), a, b) {}

        public override Point<BigInteger> Add(Point<BigInteger> a, Point<BigInteger> b)
        {
            if (b.IsInfinity()) return a;
            if (a.IsInfinity()) return b;
            if (a.X.Equals(b.X))
            {
                // Same x with a different y means b is the negative of a, so the sum is the
                // identity.
                if (!a.Y.Equals(b.Y)) return Infinity;
                return this.Twice(a);
            }
            var h = this.Field.Subtract(b.X, a.X);
            var x = this.Field.Subtract(b.Y, a.Y);
            var lambda = this.Field.Divide(x, h);
            var xx = this.Field.Subtract(this.Field.Subtract(this.Field.Multiply(lambda, lambda), a.X), b.X);
            var yy = this.Field.Subtract(this.Field.Multiply(lambda, this.Field.Subtract(a.X, xx)), a.Y);
            return new Point<BigInteger>(xx, yy);
        }

        public override Point<BigInteger> Twice(Point<BigInteger> a)
        {
            if (a.IsInfinity()) return a;
            // y = 0 marks a point that is its own negative; returning here also avoids dividing by
            // 2y = 0.
            if (this.Field.IsZero(a.Y)) return Infinity;
            // Tangent slope (3x^2 + A)/(2y); for example, mod 17 with A = 2 and the point (5, 1):
            // lambda = 77/2 = 13, x3 = 169 - 10 = 6, y3 = 13(5 - 6) - 1 = 3, giving (6, 3).
            var lambda = this.Field.Add(this.Field.Multiply(this.Field.Multiply(a.X, a.X), E3), A);
            lambda = this.Field.Divide(lambda, this.Field.Multiply(a.Y, E2));
            var xx = this.Field.Subtract(this.Field.Multiply(lambda, lambda), this.Field.Multiply(a.X, E2));
            var yy = this.Field.Subtract(this.Field.Multiply(lambda, this.Field.Subtract(a.X, xx)), a.Y);
            return new Point<BigInteger>(xx, yy);
        }

        public override Point<BigInteger> Negate(Point<BigInteger> a)
        {
            return new Point<BigInteger>(a.X, this.Field.Negate(a.Y));
        }

        private static readonly BigInteger E2 = BigInteger.ValueOf(2);
        private static readonly BigInteger E3 = BigInteger.ValueOf(3);
    }
}
