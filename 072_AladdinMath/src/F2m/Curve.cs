/*
 * Implements point addition, doubling and negation on a binary-field curve y^2 + xy = x^3 + A x^2
 * + B, with Polynom coordinates and all arithmetic done through the curve's Field. Add hands a
 * pair with equal x to Twice, and both methods treat the base class's Infinity as the identity.
 */
namespace Aladdin.Math.F2m
{
    public class Curve : Curve<Curve, Polynom, Field>
    {
        public Curve(Field field, Polynom a, Polynom b) : base(field, a, b) {}

        public override Point<Polynom> Add(Point<Polynom> a, Point<Polynom> b)
        {
            if (b.IsInfinity()) return a;
            if (a.IsInfinity()) return b;
            // Equal x leaves two cases: the same point, which needs the tangent, or its negative
            // (x, x + y), whose sum is the identity.
            if (a.X.Equals(b.X))
            {
                if (!a.Y.Equals(b.Y)) return Infinity;
                return this.Twice(a);
            }
            var h = this.Field.Add(b.X, a.X);
            var x = this.Field.Add(b.Y, a.Y);
            var lambda = this.Field.Divide(x, h);
            // Chord formulas: lambda = (y1 + y2)/(x1 + x2), x3 = lambda^2 + lambda + x1 + x2 + A,
            // y3 = lambda(x1 + x3) + x3 + y1; only Add appears because subtraction equals addition
            // in characteristic two.
            var xx = this.Field.Add(this.Field.Add(this.Field.Add(this.Field.Multiply(lambda, lambda), lambda), h), A);
            var yy = this.Field.Add(this.Field.Add(this.Field.Multiply(lambda, this.Field.Add(a.X, xx)), xx), a.Y);
            return new Point<Polynom>(xx, yy);
        }

        public override Point<Polynom> Twice(Point<Polynom> a)
        {
            if (a.IsInfinity()) return a;
            // A point with x = 0 is its own negative, so doubling gives the identity; the check
            // also keeps Divide from dividing by zero.
            if (this.Field.IsZero(a.X)) return Infinity;
            var lambda = this.Field.Add(a.X, this.Field.Divide(a.Y, a.X));
            var xx = this.Field.Add(this.Field.Add(this.Field.Multiply(lambda, lambda), lambda), A);
            var yy = this.Field.Add(this.Field.Add(this.Field.Multiply(a.X, a.X), this.Field.Multiply(lambda, xx)), xx);
            return new Point<Polynom>(xx, yy);
        }

        public override Point<Polynom> Negate(Point<Polynom> a)
        {
            return new Point<Polynom>(a.X, this.Field.Add(a.X, a.Y));
        }
    }
}
