/*
 * Carries the criteria for listing token object wrappers across a data contract: account system,
 * parent object, child and deleted-object flags, free search text and an optional token. The
 * constructors preset the visible columns to the string column names from
 * TokenObjectWrapper.SortParameters and start with an empty filter list. Equality and the hash
 * code build on the base class's versions.
 */
using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
	[DataContract]
	public class TokenObjectWrapperSearchParameter : BaseSearchParam, ISearchTextParam, IEmptySearchParam
	{
		/// <summary>
		/// Evaluated at type initialization, which also runs TokenObjectWrapper's static setup. The
		/// result is the six string column names, such as "Owner" and "Issuer".
		/// </summary>
		public static readonly string[] FixedSearchColumns = TokenObjectWrapper.SortParameters.Where(info => info.PropertyType == typeof(string)).Select(info => info.PropertyName).ToArray();
		/// <summary>
		/// Идентификатор информационной системы
		/// </summary>
		[DataMember]
		public int AccountSystemId { get; set; }

		/// <summary>
		/// Идентификатор родительского объекта
		/// </summary>
		[DataMember]
		public string ParentObjectId { get; set; }

		/// <summary>
		/// Флаг, указывающий необходимо ли в результатах запроса возвращать все дочерние объекты
		/// </summary>
		[DataMember]
		public bool ShowAllChildren { get; set; }

		/// <summary>
		/// Флаг, указывающий необходимо ли в результатах запроса возвращать удаленные объекты
		/// </summary>
		[DataMember]
		public bool IncludeDeleted { get; set; }

		/// <summary>
		/// Строка для последующего поиск 
		/// </summary>
		[DataMember]
		public string SearchString { get; set; }

	    [DataMember]
		public int? TokenId { get; set; }

	    public TokenObjectWrapperSearchParameter()
		{
			VisibleColumns = FixedSearchColumns;
			FilterParameter = new FilterParameter[] { };
			IncludeDeleted = false;
		}

		/// <summary>
		/// Chains to the parameterless constructor so the column and filter defaults are set first;
		/// filter ends up in SearchString.
		/// </summary>
		public TokenObjectWrapperSearchParameter(int accountSystemId, string parentObjectId, bool showAllChildren, bool includeDeleted, string filter) : this()
		{
			AccountSystemId = accountSystemId;
			ParentObjectId = parentObjectId;
			ShowAllChildren = showAllChildren;
			IncludeDeleted = includeDeleted;
			SearchString = filter;
		}

		/// <summary>
		/// TokenId is not compared, so two parameters that differ only in TokenId count as equal.
		/// </summary>
		protected bool Equals(TokenObjectWrapperSearchParameter other)
		{
			return base.Equals(other) && AccountSystemId == other.AccountSystemId && string.Equals(ParentObjectId, other.ParentObjectId) && ShowAllChildren == other.ShowAllChildren && IncludeDeleted == other.IncludeDeleted && SearchString == other.SearchString;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) 
				return false;

			if (ReferenceEquals(this, obj)) 
				return true;

			if (obj.GetType() != GetType()) 
				return false;

			return Equals((TokenObjectWrapperSearchParameter) obj);
		}

		/// <summary>
		/// SearchString and TokenId are left out; equal objects still get equal hashes. Each step
		/// multiplies by 397 and XORs in the next field, and unchecked lets the product wrap on
		/// overflow.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = base.GetHashCode();
				hashCode = (hashCode*397) ^ AccountSystemId;
				hashCode = (hashCode*397) ^ (ParentObjectId != null ? ParentObjectId.GetHashCode() : 0);
				hashCode = (hashCode*397) ^ ShowAllChildren.GetHashCode();
				hashCode = (hashCode*397) ^ IncludeDeleted.GetHashCode();
				return hashCode;
			}
		}
	}
}
