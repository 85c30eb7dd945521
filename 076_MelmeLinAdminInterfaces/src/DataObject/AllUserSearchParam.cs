/*
 * Carries the criteria for a user search within one account system id. It holds the inherited
 * search text, column and filter settings, plus a parent object id and flags for including deleted
 * objects and showing all children. The constructor sets the five values it takes, and the base
 * constructor has already set the column and filter arrays to empty ones. Equality and hashing are
 * value based, so two instances built from the same arguments compare equal and hash alike. The
 * static SortParameters table lists the sortable columns; only the first five of its ten entries
 * get a VisibleIndex.
 */
#region

using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;
using Messages = MelmeLin.Common.Localization.Messages;

#endregion

namespace MelmeLin.Admin.Interfaces.DataObject
{
	/// <summary>
	/// KnownType registers BaseSearchParam with the data contract serializer alongside this type.
	/// </summary>
	[DataContract]
	[KnownType(typeof(BaseSearchParam))]
	public class AllUserSearchParam : BaseSearchParam, IIncludeDeletedSearchParam, IEmptySearchParam
	{
		#region Constructors

		/// <summary>
		/// VisibleColumns and FilterParameter are not taken here, so they keep the empty arrays
		/// from the base constructor until they are assigned.
		/// </summary>
		public AllUserSearchParam(int accountSystemId, string parentObjectId, bool showAllChildren, string searchString, bool includeDeleted)
		{
			AccountSystemId = accountSystemId;
			ParentObjectId = parentObjectId;
			ShowAllChildren = showAllChildren;
			// SearchString is the inherited base property, and a null value is accepted because
			// the base Equals and GetHashCode both handle null.
			SearchString = searchString;
			IncludeDeleted = includeDeleted;
		}

		#endregion

		#region Public properties

		[DataMember]
		public int AccountSystemId { get; set; }

		[DataMember]
		public string ParentObjectId { get; set; }

		[DataMember]
		public bool IncludeDeleted { get; set; }

		/// <summary>
		/// Признак - отображать всех детей.
		/// </summary>
		[DataMember]
		public bool ShowAllChildren { get; set; }
		#endregion

		#region Equals & GetHashCode

		/// <summary>
		/// Adds AccountSystemId, ParentObjectId, IncludeDeleted and ShowAllChildren to the base
		/// comparison. GetHashCode mixes the same four values.
		/// </summary>
		protected bool Equals(AllUserSearchParam other)
		{
			return base.Equals(other) && AccountSystemId == other.AccountSystemId && string.Equals(ParentObjectId, other.ParentObjectId) && IncludeDeleted == other.IncludeDeleted && ShowAllChildren == other.ShowAllChildren;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// The runtime types must match exactly, so an instance of a derived class never equals
			// an AllUserSearchParam, even when all values match.
			if (obj.GetType() != GetType()) return false;
			return Equals((AllUserSearchParam)obj);
		}

		public override int GetHashCode()
		{
			// unchecked lets the multiplications by 397 wrap on overflow instead of throwing. For
			// example, with a base hash of 0 and AccountSystemId 5, the first step gives 0 * 397 ^
			// 5 = 5.
			unchecked
			{
				var result = base.GetHashCode();
				result = (result * 397) ^ AccountSystemId.GetHashCode();
				// A null ParentObjectId contributes 0, which is consistent with Equals, where
				// string.Equals treats two nulls as equal.
				result = (result * 397) ^ (ParentObjectId != null ? ParentObjectId.GetHashCode() : 0);
				result = (result * 397) ^ IncludeDeleted.GetHashCode();
				result = (result * 397) ^ ShowAllChildren.GetHashCode();
				return result;
			}
		}

		#endregion

		/// <summary>
		/// Параметры сортировки возвращаемых объектов.
		/// </summary>
		public static readonly SortPropertyInfo[] SortParameters = new[]
																		 {
																			 new SortPropertyInfo("AccountName", "AccountName", Messages.I_EAP_COMMON_ACCOUNT_NAME, typeof(string))
																			 {VisibleIndex = 1, DefaultSort = true},
																			 new SortPropertyInfo("FullName", "FullName", Messages.I_EAP_COMMON_FULL_NAME, typeof(string))
																			 {VisibleIndex = 2},
																			 new SortPropertyInfo("Mail", "Mail", Messages.I_EAP_COMMON_ADDRESS, typeof(string))
																			 {VisibleIndex = 3},
																			 new SortPropertyInfo("CN", "CN", DisplayNames.CN, typeof(string))
																			 {VisibleIndex = 4},
																			 new SortPropertyInfo("Enabled", "Enabled", DisplayNames.STATUS, typeof(bool))
																			 {VisibleIndex = 5},

																			 new SortPropertyInfo("Department", "Department", Messages.I_EAP_COMMON_DEPARTAMENT, typeof(string)),
																			 new SortPropertyInfo("Title", "Title", Messages.I_EAP_COMMON_TITLE, typeof(string)),
																			 new SortPropertyInfo("CreatedDate", "CreatedDate", DisplayNames.CREATED_DATE, typeof(System.DateTime)),
																			 new SortPropertyInfo("ModifiedDate", "ModifiedDate", DisplayNames.MODIFIED_DATE, typeof(System.DateTime?)),
																			 new SortPropertyInfo("DeletedDate", "DeletedDate", DisplayNames.DELETED_DATE, typeof(System.DateTime?))
																		 };
	}
}
