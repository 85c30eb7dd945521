// Stand-in for SYRERIX.Common.Helpers (SYRERIX framework, not in the tree): argument checks.
using System;

namespace SYRERIX.Common
{
    public static class Helpers
    {
        /// <summary>Throws ArgumentNullException when the value is null.</summary>
        public static void CheckNull(this object value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name);
        }

        /// <summary>Throws ArgumentNullException when the string is null, ArgumentException when it is empty.</summary>
        public static void CheckNullOrEmpty(this string value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name);
            if (value.Length == 0)
                throw new ArgumentException("Value must not be empty.", name);
        }
    }
}
