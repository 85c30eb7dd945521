/*
 * Carries the filter for a workstation search in an external account system, plus list view
 * options. It has the same shape as the user search filter but without LoadExtendedProperties, and
 * its equality ignores the visible columns entirely.
 */
using System.Runtime.Serialization;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Common.AccountSystem
{
    [DataContract]
    public class ExternalWorkstationSearchParam : 
        IVisibleColumnsSearchParam, ISearchTextParam, IEmptySearchParam, IAccountSystemHierarchySearchParam, IUseVirtualListView
    {
        /// <summary>
        /// Columns start empty and the virtual list view is on by default; the other constructor
        /// chains here to keep those defaults.
        /// </summary>
        public ExternalWorkstationSearchParam()
        {
            VisibleColumns = new string[0];
            UseVirtualListView = true;
        }

        public ExternalWorkstationSearchParam(int accountSystemId,
                                              string parentObjectId, 
                                              bool showAllChildren,
                                              bool excludeRegistered, 
                                              string searchString) : this()
        {
            AccountSystemId = accountSystemId;
            ParentObjectId = parentObjectId;
            ShowAllChildren = showAllChildren;
            ExcludeRegistered = excludeRegistered;
            SearchString = searchString;
        }

        [DataMember]
        public int AccountSystemId { get; set; }
        [DataMember]
        public string ParentObjectId { get; set; }
        [DataMember]
        public string SearchString { get; set; }
        [DataMember]
        public string [] VisibleColumns { get; set; }
        [DataMember]
        public bool ShowAllChildren { get; set; }
        [DataMember]
        public bool ExcludeRegistered { get; set; }
        [DataMember]
        public bool UseVirtualListView {get;set;}

        protected bool Equals(ExternalWorkstationSearchParam other)
        {
            // VisibleColumns and UseVirtualListView are left out, so two filters that differ only
            // in the columns shown or the view mode compare equal. A null SearchString and an
            // empty one compare unequal.
            return AccountSystemId == other.AccountSystemId
                && string.Equals(ParentObjectId, other.ParentObjectId)
                && ShowAllChildren.Equals(other.ShowAllChildren)
                && ExcludeRegistered.Equals(other.ExcludeRegistered)
                && string.Equals(SearchString, other.SearchString);         
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact type match, so a derived instance never equals a base one.
            if (obj.GetType() != GetType()) return false;
            return Equals((ExternalWorkstationSearchParam)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes the same five values that Equals compares, multiplying by 397 and xoring
                // in the next value at each step, with overflow wrapping. Example: id 1, null
                // parent and ShowAllChildren true give 397, then 397*397=157609, xor 1 = 157608.
                var hashCode = AccountSystemId;
                hashCode = (hashCode*397) ^ (ParentObjectId != null ? ParentObjectId.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ ShowAllChildren.GetHashCode();
                hashCode = (hashCode*397) ^ ExcludeRegistered.GetHashCode();
                hashCode = (hashCode*397) ^ (SearchString != null ? SearchString.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
