#region

using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Common;
using MelmeLin.Common.SmartList;

#endregion

namespace MelmeLin.Admin.Interfaces.DataObject
{
	/// <summary>
	/// Базовый класс для параметра поиска.
	/// </summary>
	[DataContract]
	public class BaseSearchParam : IFilterSearchParam, IEmptySearchParam, IVisibleColumnsSearchParam, ISearchTextParam
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseSearchParam"/> class.
		/// </summary>
		public BaseSearchParam()
		{
			// Empty arrays by default. Equals treats a null array assigned later
			// as empty.
			VisibleColumns = new string[0];
			FilterParameter = new FilterParameter[0];
		}

		/// <summary>
		/// Условия текстового поиска.
		/// </summary>
		[DataMember]
		public string SearchString { get; set; }
		/// <summary>
		/// Массив имен свойств, которые нужно возвращать из Get-методов сервиса. Имена свойств должны быть согласованы с именами свойств в DataContract.
		/// </summary>
		[DataMember]
		public string[] VisibleColumns { get; set; }
		/// <summary>
		/// Список свойств для фильтрации данных.
		/// </summary>
		[DataMember]
		public FilterParameter[] FilterParameter { get; set; }

		/// <summary>
		/// Null-tolerant comparison: two nulls are equal, and exactly one null is not.
		/// </summary>
		public static bool Equals(BaseSearchParam first, BaseSearchParam second)
		{
			if (first == null && second == null)
				return true;
			if (first == null || second == null)
				return false;
			return first.Equals(second);
		}

		#region Private methods

		protected bool Equals(BaseSearchParam other)
		{
			// Order is ignored because both sides are sorted first, so columns {"B","A"} equal
			// {"A","B"}. Sorting filters with the default comparer requires FilterParameter to be
			// comparable.
			return string.Equals(SearchString, other.SearchString) &&
				   ArrayExtensions.SameItems(VisibleColumns, other.VisibleColumns) &&
				   ArrayExtensions.SameItems(FilterParameter, other.FilterParameter);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			// Types must match exactly, so a subclass instance never equals a plain
			// BaseSearchParam with the same values.
			if (obj.GetType() != GetType())
				return false;
			return Equals((BaseSearchParam)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				var result = (SearchString != null ? SearchString.GetHashCode() : 0);
				result = (result * 397) ^ ArrayExtensions.ItemsHashCode(VisibleColumns);
				result = (result * 397) ^ ArrayExtensions.ItemsHashCode(FilterParameter);
				return result;
			}
		}

		#endregion
	}
}
