/*
 * Serializable user search request built on the base search parameters, adding an account system,
 * a parent object, a flag for showing all children and a flag for recently added users. The
 * parameterless constructor sets the searched columns to a fixed list and the filters to an empty
 * array, and the four-argument constructor chains to it before filling its own fields. Equals
 * compares the base state, these fields and SearchString; GetHashCode folds in the same fields
 * except SearchString.
 */
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    using System.Runtime.Serialization;

    [DataContract]
    [KnownType(typeof(BaseSearchParam))]
    public class UserSearchParam : BaseSearchParam
    {
        /// <summary>
        /// Column names searched by default; one static array shared by every instance, so replace
        /// VisibleColumns rather than writing into its elements.
        /// </summary>
        public static readonly string[] FixedSearchColumns = new[]
                                                         {
                                                             "FullName",
                                                             "AccountName",
                                                             "Description",
                                                             "Department",
                                                             "Title",
                                                             "Mail",
                                                             "CN"
                                                         };

        /// <summary>
        /// The chained this() runs first, so the default columns and empty filters are in place
        /// before these fields are assigned.
        /// </summary>
        public UserSearchParam(int accountSystemId, string parentObjectId, bool showAllChildren, string searchString) : this()
        {
            AccountSystemId = accountSystemId;
            ParentObjectId = parentObjectId;
            ShowAllChildren = showAllChildren;            
            SearchString = searchString;                        
        }
        public UserSearchParam()
        {
            VisibleColumns = FixedSearchColumns;
            // An empty array rather than null, so code reading the filters can iterate without a
            // null check.
            FilterParameter = new FilterParameter[0];
        }

        [DataMember]
        public int AccountSystemId { get; set; }

        [DataMember]
        public string ParentObjectId { get; set; }

        [DataMember]
        public bool ShowAllChildren { get; set; }

        [DataMember]
        public bool LastAdded { get; set; }

        protected bool Equals(UserSearchParam other)
        {
            // SearchString is compared here but left out of GetHashCode; equal instances still
            // hash equally, since every hashed field is also compared.
            return base.Equals(other) && AccountSystemId == other.AccountSystemId &&
                   string.Equals(ParentObjectId, other.ParentObjectId) && ShowAllChildren == other.ShowAllChildren &&
                   LastAdded == other.LastAdded && SearchString == other.SearchString;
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

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((UserSearchParam) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Example: base hash 0, AccountSystemId 3 and a null ParentObjectId give (0*397)^3
                // = 3, then 3*397 = 1191 xor 0 = 1191, and the two flags follow the same way.
                var hashCode = base.GetHashCode();
                
                hashCode = (hashCode*397) ^ AccountSystemId;

                hashCode = (hashCode*397) ^ (ParentObjectId != null ? ParentObjectId.GetHashCode() : 0);

                hashCode = (hashCode*397) ^ ShowAllChildren.GetHashCode();                
            
                hashCode = (hashCode*397) ^ LastAdded.GetHashCode();

                return hashCode;
            }
        }
    }
}
