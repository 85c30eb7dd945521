// Written for this build: the collection form of IWrapping<T>.Wrap that Token and TokenModel call
// on their applet lists.
using System.Collections.Generic;
using System.Linq;
using MelmeLin.Common.Interfaces;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public static class WrappingExtensions
    {
        /// <summary>
        /// Wraps each item; a null collection stays null.
        /// </summary>
        public static T[] Wrap<T>(this IEnumerable<T> items) where T : class, IWrapping<T>
        {
            return items == null ? null : items.Select(item => item == null ? null : item.Wrap()).ToArray();
        }
    }
}
