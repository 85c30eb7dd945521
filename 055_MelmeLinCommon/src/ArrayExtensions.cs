namespace MelmeLin.Common
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Element-by-element comparison; two nulls are equal, null and an array are not.
        /// </summary>
        public static bool ArraysEqual<T>(T[] a, T[] b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a == null || b == null || a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (!Equals(a[i], b[i])) return false;
            }
            return true;
        }
    }
}
