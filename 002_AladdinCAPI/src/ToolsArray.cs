namespace Aladdin.CAPI
{
    public static partial class Tools
    {
        /// <summary>
        /// Compares len elements of two arrays starting at the given offsets.
        /// </summary>
        public static bool ArrayEquals<T>(T[] arr1, int off1, T[] arr2, int off2, int len)
        {
            // Compare elements.
            for (int i = 0; i < len; i++)
            {
                if (!System.Collections.Generic.EqualityComparer<T>.Default.Equals(
                    arr1[off1 + i], arr2[off2 + i])) return false;
            }
            return true;
        }
    }
}
