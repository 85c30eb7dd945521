/*
 * Carries the filter for a user search in an external account system, plus list view options:
 * which columns are visible and whether a virtual list view is used. Equality covers the filter
 * values and the column set, ignoring column order. UseVirtualListView takes no part in equality
 * or the hash.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Common.SmartList;


namespace MelmeLin.Common.AccountSystem
{
    [DataContract]
    public class ExternalUserSearchParam : IVisibleColumnsSearchParam, ISearchTextParam, IEmptySearchParam, IAccountSystemHierarchySearchParam, IUseVirtualListView
    {
        public ExternalUserSearchParam()
        {
            // Columns start as an empty array rather than null, because Equals sorts this array
            // and cannot handle null.
            VisibleColumns = new string[0];
            UseVirtualListView = true;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so VisibleColumns and UseVirtualListView
        /// keep their defaults. It then fills in the filter and turns extended properties off.
        /// </summary>
        public ExternalUserSearchParam(int accountSystemId, string parentObjectId, bool showAllChildren, bool excludeRegistered, string searchString) : this()
        {
            AccountSystemId = accountSystemId;
            ParentObjectId = parentObjectId;
            ShowAllChildren = showAllChildren;
            ExcludeRegistered = excludeRegistered;
            SearchString = searchString;
            LoadExtendedProperties = false;
        }


        [DataMember]
        public int AccountSystemId { get; set; }
        [DataMember]
        public string ParentObjectId { get; set; }
        [DataMember]
        public bool ShowAllChildren { get; set; }
        [DataMember]
        public bool ExcludeRegistered { get; set; }
        [DataMember]
        public bool LoadExtendedProperties { get; set; }
        [DataMember]
        public string SearchString { get; set; }
        [DataMember]
        public string[] VisibleColumns { get; set; }
        [DataMember]
        public bool UseVirtualListView { get; set; }


        protected bool Equals(ExternalUserSearchParam other)
        {
            // Both column arrays are sorted before comparing, so ["b","a"] equals ["a","b"], but
            // ["a","a"] does not equal ["a"]. A null array on either side makes OrderBy throw.
            return AccountSystemId == other.AccountSystemId
                && string.Equals(ParentObjectId, other.ParentObjectId)
                && ShowAllChildren.Equals(other.ShowAllChildren)
                && ExcludeRegistered.Equals(other.ExcludeRegistered)
                && VisibleColumns.OrderBy(x => x).SequenceEqual(other.VisibleColumns.OrderBy(x => x))
                && LoadExtendedProperties.Equals(other.LoadExtendedProperties)
                && string.Equals(SearchString, other.SearchString);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((ExternalUserSearchParam)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // VisibleColumns is not hashed, so equal objects still hash alike even though
                // Equals ignores column order. Each step multiplies by 397 and xors in the next
                // value, with overflow wrapping inside unchecked.
                var hashCode = AccountSystemId;
                hashCode = (hashCode * 397) ^ (ParentObjectId != null ? ParentObjectId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ ShowAllChildren.GetHashCode();
                hashCode = (hashCode * 397) ^ ExcludeRegistered.GetHashCode();
                hashCode = (hashCode * 397) ^ LoadExtendedProperties.GetHashCode();
                hashCode = (hashCode * 397) ^ (SearchString != null ? SearchString.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
