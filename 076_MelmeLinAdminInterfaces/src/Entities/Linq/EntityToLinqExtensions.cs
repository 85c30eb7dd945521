/*
 * Extension methods that turn entities implementing ILinqInheritor<T> into their LINQ objects
 * through ToLinqImpl. They cover single items, arrays, collections and sequences, and can gather
 * the results into an EntitySet. A null input gives null.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;


namespace MelmeLin.Admin.Interfaces.Entities.Linq
{
    public static class EntityToLinqExtensions
    {
        public static T ToLinq<T>(this ILinqInheritor<T> entity) where T : class
        {
            if (entity == null)
                return null;

            return entity.ToLinqImpl();
        }

        public static T[] ToLinq<T>(this ILinqInheritor<T>[] entity) where T : class
        {
            if (entity == null)
                return null;

            // ToLinqImpl is called on each element directly, so a null element throws
            // NullReferenceException. The IEnumerable overload maps a null element to null
            // instead.
            return entity.Select(e => e.ToLinqImpl()).ToArray();
        }

        public static T[] ToLinq<T>(this ICollection<ILinqInheritor<T>> entity) where T : class
        {
            if (entity == null)
                return null;

            return entity.ToArray().ToLinq();
        }

        public static IEnumerable<T> ToLinq<T>(this IEnumerable<ILinqInheritor<T>> entities) where T : class
        {
            if (entities == null)
                return null;

            // Select is deferred, so the conversion runs only when the result is enumerated, as
            // AddRange does in ToEntitySet.
            return entities.Select(ToLinq);
        }

        public static EntitySet<T> ToEntitySet<T>(this IEnumerable<ILinqInheritor<T>> entities) where T : class
        {
            if (entities == null)
                return null;

            var set = new EntitySet<T>();
            set.AddRange(entities.ToLinq());

            return set;
        }
    }
}
