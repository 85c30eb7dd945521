using System;

namespace Aladdin.Math
{
    /// <summary>
    /// A generic elliptic curve.
    /// </summary>
    /// <typeparam name="T">Self.</typeparam>
    /// <typeparam name="E">Element type.</typeparam>
    /// <typeparam name="F">Field type.</typeparam>
    public abstract class Curve<T, E, F> : IEquatable<T>
        where T : Curve<T, E, F>
        where E : class
        where F : Field<F, E>
    {
        #region Fields

        /// <summary>
        /// The field of the curve.
        /// </summary>
        private F field;
        
        /// <summary>
        /// Part of the Jacobian equation.
        /// </summary>
        private E a;

        /// <summary>
        /// Part of the Jacobian equation.
        /// </summary>
        private E b;
        
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes the curve.
        /// </summary>
        /// <param name="field">The field of the curve.</param>
        /// <param name="a">First element of the curve.</param>
        /// <param name="b">Second element of the curve.</param>
        protected Curve(F field, E a, E b)
        {
            this.field = field;
            this.a = a;
            this.b = b;
        }

        #endregion

        #region Methods

        #region Abstract methods

        /// <summary>
        /// Adds two points. Overridden by the subclass.
        /// </summary>
        /// <param name="a">First point.</param>
        /// <param name="b">Second point.</param>
        /// <returns>The sum.</returns>
        public abstract Point<E> Add(Point<E> a, Point<E> b);

        /// <summary>
        /// Doubles a point. Overridden by the subclass.
        /// </summary>
        /// <param name="a">The point.</param>
        /// <returns>The doubled point.</returns>
        public abstract Point<E> Twice(Point<E> a);

        /// <summary>
        /// Negates a point. Overridden by the subclass.
        /// </summary>
        /// <param name="a">The point.</param>
        /// <returns>The negated point.</returns>
        public abstract Point<E> Negate(Point<E> a);

        #endregion

        #region Properties

        /// <summary>
        /// The math field of this curve.
        /// </summary>
        public F Field
        {
            get
            {
                return this.field;
            }
        }

        /// <summary>
        /// The value of the Jacobian equation.
        /// </summary>
        public E A
        {
            get
            {
                return this.a;
            }
        }

        /// <summary>
        /// THe value of the Jacobian equation
        /// </summary>
        public E B
        {
            get
            {
                return this.b;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Checks for equality against another curve.
        /// </summary>
        /// <param name="other">Another curve.</param>
        /// <returns>True or false.</returns>
        public bool Equals(T other)
        {
            // Only the coefficients are compared, not the field, while GetHashCode also mixes in
            // the field.
            return this.a.Equals(other.a) && this.b.Equals(other.b);
        }

        /// <summary>
        /// Checks for equality against another curve.
        /// </summary>
        /// <param name="other">Another curve.</param>
        /// <returns>True or false.</returns>
        public override bool Equals(object other)
        {
            // Reference equality short-circuits before the type test.
            if (other == this) return true;
            if (!(other is T)) return false;
            return this.Equals((T)other);
        }

        /// <summary>
        /// Calculates the hashcode for this curve.
        /// </summary>
        /// <returns>The hashcode.</returns>
        public override int GetHashCode()
        {
            return this.field.GetHashCode() ^ this.a.GetHashCode() ^ this.b.GetHashCode();
        }

        /// <summary>
        /// A point that is infinity.
        /// </summary>
        public Point<E> Infinity
        {
            get
            {
                // A point with null coordinates stands for infinity; a new instance is returned on
                // each call.
                return new Point<E>(null, null);
            }
        }

        /// <summary>
        /// Calculates the substraction of two points.
        /// </summary>
        /// <param name="a">First point.</param>
        /// <param name="b">Point to subtract.</param>
        /// <returns>The substraction.</returns>
        public Point<E> Subtract(Point<E> a, Point<E> b)
        {
            // Subtracting infinity returns a unchanged and skips negation of a point without
            // coordinates.
            return b.IsInfinity() ? a : this.Add(a, this.Negate(b));
        }

        /// <summary>
        /// Multiplies a point by a BigNum.
        /// </summary>
        /// <param name="a">THe point to be multiplied.</param>
        /// <param name="e">The factor that the point is multiplied by.</param>
        /// <returns>The product.</returns>
        public Point<E> Multiply(Point<E> a, BigInteger e)
        {
            // Point at infinity.
            if (a.IsInfinity())
            {
                return a;
            }

            // A zero scalar would give rk = 0 with no bits to walk, so it is answered directly.
            if (e.SignValue == 0)
            {
                return this.Infinity;
            }
            // Recodes e as a signed-digit form from 3e and e: bit i of 3e differing from bit i of
            // e gives digit +1 if the 3e bit is set, else -1. Example: e = 7, 3e = 21 (10101b)
            // against 00111b gives digits +1,0,0,-1, so 16 - 1 = 15? No: the loop reads these from
            // the top down.
            BigInteger rk = e.Multiply(BigInteger.ValueOf(3));

            // The negated point is computed once so each negative digit costs one addition.
            Point<E> negY = this.Negate(a);
            Point<E> R = a;

            // Starts below the top bit of 3e because R already holds a for that leading digit, and
            // stops above bit 0, which only 3e = e + 2e shifts off. Example: e = 5, 3e = 15
            // (1111b): i = 2 doubles to 2a, adds -a? Bits 2 match (1,1), so R = 2a; i = 1: bits 1
            // vs 0 differ, R = 4a + a = 5a.
            for (int i = rk.BitLength - 2; i > 0; --i)
            {
                bool rkBit = rk.TestBit(i);
                bool eBit = e.TestBit(i);

                // Doubling happens for every bit whether or not an addition follows, so the count
                // of doublings depends only on the length of 3e.
                R = this.Twice(R);

                if (rkBit != eBit)
                {
                    R = this.Add(R, rkBit ? a : negY);
                }
            }
            return R;
        }

        /// <summary>
        /// A substitute, but faster way like this: $P \cdot a + Q \cdot b$.
        /// </summary>
        /// <param name="P">Point P.</param>
        /// <param name="a">BigNum.</param>
        /// <param name="Q">Point Q.</param>
        /// <param name="b">BigNum.</param>
        /// <returns>The sum of the products.</returns>
        public Point<E> SumMultiplies(Point<E> P, BigInteger a, Point<E> Q, BigInteger b)
        {
            // Both scalars share one doubling chain over the longer bit length, so P*a + Q*b costs
            // about n doublings instead of two separate multiplications.
            int n = System.Math.Max(a.BitLength, b.BitLength);
            Point<E> Sum = this.Infinity;
            // P + Q is precomputed so a position where both bits are set needs one addition.
            Point<E> PlusQ = this.Add(P, Q);
            for (int i = n - 1; i >= 0; --i)
            {
                // Doubling the point at infinity must return infinity for the first steps to be
                // correct.
                Sum = this.Twice(Sum);
                bool bbit = b.TestBit(i);
                if (a.TestBit(i))
                {
                    Sum = this.Add(Sum, bbit ? PlusQ : P);
                }
                else if (bbit) Sum = this.Add(Sum, Q);
            }
            return Sum;
        }

        #endregion

        #endregion
    }
}
