/*
 * Adapts Polynom to the generic Ring<Polynom> contract, so code written against rings can work on
 * binary polynomials. Each member forwards to the matching Polynom operator or method, and
 * Instance supplies one shared object because the class holds no state.
 */
using System;

namespace Aladdin.Math
{
    public class PZ : Ring<Polynom>
    {
        public override bool IsZero(Polynom a)
        {
            return a.IsZero();
        }

        public override Polynom Zero
        {
            get { return Polynom.Zero; }
        }

        public override Polynom One
        {
            get { return Polynom.One; }
        }

        public override Polynom Add(Polynom a, Polynom b)
        {
            return a + b;
        }

        /// <summary>
        /// Polynom's minus operator also XORs, so Subtract returns the same value as Add.
        /// </summary>
        public override Polynom Subtract(Polynom a, Polynom b)
        {
            return a - b;
        }

        public override Polynom Multiply(Polynom a, Polynom b)
        {
            return a * b;
        }

        public override Polynom Divide(Polynom a, Polynom b)
        {
            return a / b;
        }

        public override Polynom Remainder(Polynom a, Polynom b)
        {
            return a % b;
        }

        public override Polynom[] DivideAndRemainder(Polynom a, Polynom b)
        {
            return a.DivideAndRemainder(b);
        }

        public static readonly PZ Instance = new PZ();
    }
}
