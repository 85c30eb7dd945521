/*
 * Serializable workstation search request that stands alone rather than extending the base search
 * parameters, holding its own account system, parent object, child flag, search string, visible
 * columns, recent-additions flag and filters. Its default columns come from the string-typed sort
 * parameters of Workstation, computed once when the type is first used. The typed Equals compares
 * every field, with both arrays compared as item sets, and GetHashCode combines the same seven
 * fields so equal instances hash alike.
 */
namespace MelmeLin.Admin.Interfaces.DataObject
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using MelmeLin.Common;
    using MelmeLin.Common.AccountSystem;
    using MelmeLin.Common.SmartList;

    [DataContract]
    public class WorkstationSearchParam : IEquatable<WorkstationSearchParam>
    {
        /// <summary>
        /// Keeps only sort parameters whose property type is string and takes their property names,
        /// so non-text properties are never searched by default.
        /// </summary>
        public static readonly string[] FixedSearchColumns = Workstation.SortParameters
                              .Where(info => info.PropertyType == typeof(string))
                              .Select(info => info.PropertyName)
                              .ToArray();


        /// <summary>
        /// Chains to the parameterless constructor first, so VisibleColumns and FilterParameter
        /// already hold their defaults when these fields are set.
        /// </summary>
        public WorkstationSearchParam(int accountSystemId, string parentObjectId, bool showAllChildren, string filter):this()
        {
            AccountSystemId = accountSystemId;
            ParentObjectId = parentObjectId;
            ShowAllChildren = showAllChildren;
            SearchString = filter;            
        }

        public WorkstationSearchParam()
        {
            // Every default instance shares the FixedSearchColumns array itself, so replace
            // VisibleColumns rather than editing its elements.
            VisibleColumns = FixedSearchColumns;
            FilterParameter = new FilterParameter[0];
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
        public string[] VisibleColumns { get; set; }

        [DataMember]
        public bool LastAdded { get; set; }

        [DataMember]
        public FilterParameter[] FilterParameter { get; set; }

        /// <summary>
        /// Every field must match. VisibleColumns and FilterParameter are compared ignoring order,
        /// so {"B", "A"} equals {"A", "B"}. A missing array counts as empty.
        /// </summary>
        public bool Equals(WorkstationSearchParam other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The nested checks stop at the first differing field; the array comparisons, the
            // costliest steps, run only after every scalar field has matched.
            if ((AccountSystemId == other.AccountSystemId) && (string.Equals(ParentObjectId, other.ParentObjectId)))
            {
                if ((ShowAllChildren.Equals(other.ShowAllChildren)) && (string.Equals(SearchString, other.SearchString)))
                {
                    if ((LastAdded.Equals(other.LastAdded)))
                    {
                        if (ArrayExtensions.SameItems(VisibleColumns, other.VisibleColumns))
                        {
                            return ArrayExtensions.SameItems(FilterParameter, other.FilterParameter);
                        }
                    }
                }
            }

            return false;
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

            // Exact runtime type matching keeps Equals symmetric if a derived type is ever
            // compared with this one.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((WorkstationSearchParam) obj);
        }

        public override int GetHashCode()
        {
            // Overflow wraps instead of throwing; with AccountSystemId 2 and a null ParentObjectId
            // the first step gives (2*397)^0 = 794, and each later field is folded in the same
            // way.
            unchecked
            {
                var hashCode = AccountSystemId;

                hashCode = (hashCode*397) ^ (ParentObjectId != null ? ParentObjectId.GetHashCode() : 0);

                hashCode = (hashCode*397) ^ ShowAllChildren.GetHashCode();

                hashCode = (hashCode*397) ^ (SearchString != null ? SearchString.GetHashCode() : 0);

                hashCode = (hashCode*397) ^ ArrayExtensions.ItemsHashCode(VisibleColumns);

                hashCode = (hashCode*397) ^ LastAdded.GetHashCode();

                hashCode = (hashCode * 397) ^ ArrayExtensions.ItemsHashCode(FilterParameter);

                return hashCode;
            }
        }
    }
}
