using System;

namespace Aladdin.Math
{
    /// <summary>
    /// Point of an elliptic curve in affine coordinates; the point at infinity has no coordinates
    /// (both are null).
    /// </summary>
    /// <typeparam name="E">Element type of the curve's field.</typeparam>
    public class Point<E>
    {
        private E x;
        private E y;

        public Point(E x, E y)
        {
            this.x = x;
            this.y = y;
        }

        public E X
        {
            get { return this.x; }
        }

        public E Y
        {
            get { return this.y; }
        }

        public bool IsInfinity()
        {
            return this.x == null && this.y == null;
        }
    }
}
