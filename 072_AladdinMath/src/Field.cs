using System;

namespace Aladdin.Math
{
    /// <summary>
    /// A finite field with the operations that the curves need.
    /// </summary>
    /// <typeparam name="F">Self.</typeparam>
    /// <typeparam name="E">Element type.</typeparam>
    public abstract class Field<F, E>
        where F : Field<F, E>
    {
        public abstract bool IsZero(E a);

        public abstract E Add(E a, E b);

        public abstract E Subtract(E a, E b);

        public abstract E Multiply(E a, E b);

        /// <summary>
        /// a * b^-1; b must not be zero.
        /// </summary>
        public abstract E Divide(E a, E b);

        public abstract E Negate(E a);
    }
}
