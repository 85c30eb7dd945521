using System;
using System.Numerics;
using Aladdin.Logging;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.Math;

namespace Aladdin.CAPI
{
	#region Tools

    /// <summary>
    /// A collection of utility methods.
    /// </summary>
    public static partial class Tools
    {
        #region Methods
        
        /// <summary>
        /// Compares two arrays.
        /// </summary>
        /// <param name="arr1">The first array.</param>
        /// <param name="arr2">The second array.</param>
        /// <returns><c>True</c> if arrays are equals.</returns>
        /// <example>
        /// <code>
        /// // Constant.
        /// bool flag = ArrayEquals(arr1, arr2);
        /// </code>
        /// </example>
        [DebugAspect]
        public static bool ArrayEquals<T>(T[] arr1, T[] arr2)
        {
            // Check for null.
            if (arr1 == null && arr2 == null) return true;
            // Exactly one null array counts as unequal, while two null arrays count as equal.
            if (arr1 == null && arr2 != null) return false;
            if (arr1 != null && arr2 == null) return false;
            // Arrays of different lengths are unequal, which also keeps the range comparison
            // within bounds.
            if (arr1.Length != arr2.Length) return false;

            // Compare arrays.
            return ArrayEquals(arr1, 0, arr2, 0, arr1.Length);
        }

        /// <summary>
        /// Concatenates arrays.
        /// </summary>
        /// <param name="arrays">The arrays to concatenate.</param>
        /// <returns>The concatenated array.</returns>
        /// <example>
        /// <code>
        /// // Constant.
        /// TValue[] arr = ArrayConcat(arr1, arr2);
        /// </code>
        /// </example>
        [DebugAspect]
        public static T[] ArrayConcat<T>(params T[][] arrays)
        {
            // Compute total length.
            int q = 0, p = 0;
            // Every element of arrays must be non-null, because each one's Length is read; with no
            // arguments the result is an empty array.
            for (int i = 0; i < arrays.Length; i++) q += arrays[i].Length;

            // Construct buffer.
            T[] arr = new T[q];
            // The index advances only after its length has been added to the offset, so p always
            // marks where the next array starts.
            for (int j = 0; j < arrays.Length; )
            {
                // Copy data.
                Array.Copy(
                    arrays[j], 0,
                    arr, p, arrays[j].Length
                    );

                // Increase size.
                p += arrays[j++].Length;
            }

            // Return buffer.
            return arr;
        }

        #endregion
	}

	#endregion
}
