using System.Linq;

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

        /// <summary>
        /// Comparison ignoring order, of sorted copies; a null array counts as empty.
        /// </summary>
        public static bool SameItems<T>(T[] a, T[] b)
        {
            return (a ?? new T[0]).OrderBy(x => x).SequenceEqual((b ?? new T[0]).OrderBy(x => x));
        }

        /// <summary>
        /// A hash that ignores order, so arrays that SameItems or ArraysEqual calls equal hash alike;
        /// null and empty give 0.
        /// </summary>
        public static int ItemsHashCode<T>(T[] a)
        {
            return a == null ? 0 : a.Aggregate(0, (h, x) => unchecked(h + (x != null ? x.GetHashCode() : 0)));
        }
    }
}
