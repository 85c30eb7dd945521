/*
 * Serializable search request for the users of one role, carrying a role id, filter parameters and
 * an optional search. Equals and GetHashCode work as a pair over the same three parts so instances
 * can serve as dictionary or cache keys.
 */
namespace MelmeLin.Admin.Interfaces.DataObject
{
    using System.Linq;
    using System.Runtime.Serialization;
    using MelmeLin.Common;
    using MelmeLin.Common.SmartList;

    [DataContract]
    public class RoleUsersSearchParam : IFilterSearchParam, IEmptySearchParam
    {
        /// <summary>
        /// Starts with an empty array; Equals treats a missing array as empty.
        /// </summary>
        public RoleUsersSearchParam()
        {
            FilterParameter = new FilterParameter[0];
        }

        [DataMember]
        public int RoleId { get; set; }

        [DataMember]
        public FilterParameter[] FilterParameter { get; set; }

        [DataMember]
        public SearchParameter Search { get; set; }

        protected bool Equals(RoleUsersSearchParam other)
        {
            return RoleId == other.RoleId &&
                   ArrayExtensions.SameItems(FilterParameter, other.FilterParameter) &&
                   Search == other.Search;
        }
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Comparing exact runtime types means an instance of a derived class never equals an
            // instance of this class, even with identical fields.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((RoleUsersSearchParam) obj);
        }

        public override int GetHashCode()
        {
            // Overflow wraps instead of throwing under checked builds; with RoleId 5, an items
            // hash of 0 and Search null, the result is (5*397)^0 = 1985, then (1985*397)^0 =
            // 788045.
            unchecked
            {
                var hashCode = RoleId;

                hashCode = (hashCode * 397) ^ ArrayExtensions.ItemsHashCode(FilterParameter);

                hashCode = (hashCode * 397) ^ (Search != null ? Search.GetHashCode() : 0);

                return hashCode;
            }
        }
    }
}
