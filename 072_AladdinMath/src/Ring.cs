using System;

namespace Aladdin.Math
{
    /// <summary>
    /// A Euclidean ring; the operations are given by the subclass, the inverse is derived from
    /// them.
    /// </summary>
    /// <typeparam name="T">Element type.</typeparam>
    public abstract class Ring<T>
    {
        public abstract bool IsZero(T a);

        public abstract T Zero { get; }

        public abstract T One { get; }

        public abstract T Add(T a, T b);

        public abstract T Subtract(T a, T b);

        public abstract T Multiply(T a, T b);

        public abstract T Divide(T a, T b);

        public abstract T Remainder(T a, T b);

        /// <summary>
        /// Quotient at index 0, remainder at index 1.
        /// </summary>
        public abstract T[] DivideAndRemainder(T a, T b);

        /// <summary>
        /// Inverse of a modulo m by the extended Euclidean algorithm: the u with a*u = 1 (mod m).
        /// Throws ArithmeticException when a and m have a common factor.
        /// </summary>
        public T ModInverse(T a, T m)
        {
            // Invariants: r0 = u0 * a (mod m) and r1 = u1 * a (mod m).
            T r0 = this.Remainder(a, m), r1 = m;
            T u0 = this.One, u1 = this.Zero;
            while (!this.IsZero(r1))
            {
                T[] qr = this.DivideAndRemainder(r0, r1);
                T u = this.Subtract(u0, this.Multiply(qr[0], u1));
                r0 = r1; r1 = qr[1];
                u0 = u1; u1 = u;
            }
            // r0 is now the greatest common divisor; over GF(2)[x] and Z a unit gcd is 1.
            if (!this.IsZero(this.Subtract(r0, this.One))) throw new ArithmeticException("Not invertible.");
            return this.Remainder(u0, m);
        }
    }
}
