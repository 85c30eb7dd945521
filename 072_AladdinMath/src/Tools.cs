using System;

namespace Aladdin.Math
{
    internal static class Tools
    {
        /// <summary>
        /// Number of significant bits: 0 for 0, 32 when the top bit is set.
        /// </summary>
        public static int BitLength(uint value)
        {
            int length = 0;
            for (; value != 0; value >>= 1) length++;
            return length;
        }
    }
}
