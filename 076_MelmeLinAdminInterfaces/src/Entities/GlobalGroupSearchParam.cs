/*
 * Search criteria for global groups, sent as a data contract and compared by value. Equals and
 * GetHashCode work over the same four fields. FixedSearchColumns lists the string-typed sortable
 * columns.
 */
using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities
{
    [DataContract]
    public class GlobalGroupSearchParam: BaseSearchParam
    {
        [DataMember]
        public string Filter { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string[] ObjectIds { get; set; }

        protected bool Equals(GlobalGroupSearchParam other)
        {
            // Two null ObjectIds arrays count as equal without calling ArraysEqual, and every
            // other pairing is left to ArraysEqual. The three strings are compared ordinally and
            // case-sensitively.
            return
                (ObjectIds == null && other.ObjectIds == null || ArrayExtensions.ArraysEqual(ObjectIds, other.ObjectIds)) && 
                string.Equals(Filter, other.Filter) && 
                string.Equals(Name, other.Name) && 
                string.Equals(Description, other.Description);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The types must match exactly, so an instance of a derived class never equals a
            // GlobalGroupSearchParam.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((GlobalGroupSearchParam) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Uses the same fields as Equals. Inside unchecked, the multiply-by-397 and XOR
                // chain wraps on overflow instead of throwing.
                int hashCode = ArrayExtensions.ItemsHashCode(ObjectIds);
                hashCode = (hashCode*397) ^ (Filter != null ? Filter.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Description != null ? Description.GetHashCode() : 0);
                return hashCode;
            }
        }
        /// <summary>
        /// Names of the GlobalGroup sort parameters whose property type is string, computed once
        /// when the type is initialized.
        /// </summary>
        public static readonly string[] FixedSearchColumns = GlobalGroup.SortParameters.Where(info => info.PropertyType == typeof (string)).Select(info => info.PropertyName).ToArray();

    }
}
