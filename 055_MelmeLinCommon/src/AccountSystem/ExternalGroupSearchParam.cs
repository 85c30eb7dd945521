/*
 * Carries the filter for a group search in an external account system: which system, which parent
 * object, whether all descendants are included, a text filter and an optional set of external ids.
 * Equality compares all five values, so two filters built separately can be matched. The hash is
 * built from four of them.
 */
using System.Runtime.Serialization;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Common.AccountSystem
{
    [DataContract]
    public class ExternalGroupSearchParam : ISearchTextParam, IEmptySearchParam, IAccountSystemHierarchySearchParam
    {
        public ExternalGroupSearchParam()
        {
        }

        [DataMember]
        public int AccountSystemId { get; set; }
        [DataMember]
        public string ParentObjectId { get; set; }
        [DataMember]
        public bool ShowAllChildren { get; set; }
        [DataMember]
        public string SearchString { get; set; }
        [DataMember]
        public string[] ExternalIds { get; set; }

        protected bool Equals(ExternalGroupSearchParam other)
        {
            // ExternalIds is compared through ArrayExtensions.ArraysEqual; the strings use
            // ordinal, case-sensitive equality, so a null SearchString and an empty one are not
            // equal.
            return AccountSystemId == other.AccountSystemId
                && string.Equals(ParentObjectId, other.ParentObjectId)
                && ArrayExtensions.ArraysEqual(ExternalIds, other.ExternalIds)
                && ShowAllChildren.Equals(other.ShowAllChildren)
                && string.Equals(SearchString, other.SearchString);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact type match, so an instance of a derived class never equals a base
            // instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((ExternalGroupSearchParam)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // ExternalIds is left out of the hash, which keeps equal objects hashing alike;
                // filters that differ only in their ids share a hash. Example: id 2, null parent
                // and ShowAllChildren false give 2*397=794, then 794*397=315218, before
                // SearchString is mixed in.
                var hashCode = AccountSystemId;
                hashCode = (hashCode * 397) ^ (ParentObjectId != null ? ParentObjectId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ ShowAllChildren.GetHashCode();
                hashCode = (hashCode * 397) ^ (SearchString != null ? SearchString.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
