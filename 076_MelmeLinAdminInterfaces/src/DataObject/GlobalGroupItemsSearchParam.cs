/*
 * Holds the criteria for listing the members of one global group: the group id, filter parameters
 * and a search parameter. Unlike the search parameters built on BaseSearchParam, it carries no
 * search text or visible columns. Equality and hashing cover exactly these three values, and the
 * filter array is compared item by item.
 */
#region

using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Common;
using MelmeLin.Common.SmartList;

#endregion

namespace MelmeLin.Admin.Interfaces.DataObject
{
	[DataContract]
	public class GlobalGroupItemsSearchParam : IFilterSearchParam, IEmptySearchParam
	{
		#region Constructors

		public GlobalGroupItemsSearchParam()
		{
			// Starts with an empty array; Equals treats a missing array as empty.
			FilterParameter = new FilterParameter[0];
		}

		#endregion

		#region Public properties

		[DataMember]
		public int GlobalGroupId { get; set; }
		/// <summary>
		/// Список свойств для фильтрации данных.
		/// </summary>
		[DataMember]
		public FilterParameter[] FilterParameter { get; set; }

		[DataMember]
		public SearchParameter Search { get; set; }

		#endregion

		#region Private methods

		protected bool Equals(GlobalGroupItemsSearchParam other)
		{
			return GlobalGroupId == other.GlobalGroupId &&
				   ArrayExtensions.SameItems(FilterParameter, other.FilterParameter) &&
				   Search == other.Search;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			// The runtime types must match exactly, so a derived instance with equal values is
			// still unequal.
			if (obj.GetType() != GetType())
				return false;
			return Equals((GlobalGroupItemsSearchParam)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// The group id seeds the hash, and a null Search later adds 0.
				var result = GlobalGroupId;
				result = (result * 397) ^ ArrayExtensions.ItemsHashCode(FilterParameter);
				result = (result * 397) ^ (Search != null ? Search.GetHashCode() : 0);
				return result;
			}
		}

		#endregion
	}
}
