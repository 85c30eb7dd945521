/*
 * Describes one member of a global group as a data contract: ids, two generic name fields, an
 * account type, an arbitrary payload object and an enabled flag. The read-only properties give
 * Name1 and Name2 different meanings by role. AccountName and NetBIOSName both return Name1, while
 * FullName and DnsName both return Name2. ObjectFullName builds a display name that depends on the
 * account type, and TypeString returns the localized text of that type.
 */
#region

using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common.AccountSystem;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;

#endregion

namespace MelmeLin.Admin.Interfaces.DataObject
{
	[DataContract]
	public class GlobalGroupItem
	{
		#region Public

		[DataMember]
		public int Id { get; set; }
		[DataMember]
		public int SystemId { get; set; }
		[DataMember]
		public string ObjectId { get; set; }
		[DataMember]
		public string Name1 { get; set; }
		[DataMember]
		public string Name2 { get; set; }
		[DataMember]
		public AccountType AccountType { get; set; }
		/// <summary>
		/// AccountTypeInt has no DataMember, so it is not serialized. SortParameters maps the
		/// AccountType column to this property for sorting.
		/// </summary>
		public int AccountTypeInt { get; set; }
		[DataMember]
		public object Item { get; set; }
		[DataMember]
		public bool Enabled { get; set; }

		#endregion

		#region Constructors

		public GlobalGroupItem()
		{

		}

		#endregion

		#region Public properties

		public string AccountName
		{
			get { return Name1; }
		}

		public string FullName
		{
			get { return Name2; }
		}

		public string NetBIOSName
		{
			get { return Name1; }
		}

		public string DnsName
		{
			get { return Name2; }
		}

		public string ObjectFullName
		{
			get
			{
				if (AccountType == AccountType.User)
				{
					if (string.IsNullOrEmpty(Name2))
					{
						return Name1;
					}
					// For example, Name1 "u1" and Name2 "Full" give "u1 (Full)"; an empty or null
					// Name2 returns Name1 alone.
					return string.Format("{0} ({1})", Name1, Name2);
				}
				if (AccountType == AccountType.Workstation)
				{
					return Name1;
				}
				// Any type other than User and Workstation yields an empty string.
				return string.Empty;
			}
		}

		public string TypeString
		{
			get { return LocalizedEnumConverter.ConvertToString(AccountType); }
		}

		#endregion

		/// <summary>
		/// Параметры сортировки возвращаемых объектов.
		/// </summary>
		public static readonly SortPropertyInfo[] SortParameters = new[]
																		 {
																			 new SortPropertyInfo("Name1", "Name1", DisplayNames.GLOBAL_GROUP_ITEM_NAME, typeof(string)) { VisibleIndex = 1, DefaultSort = true},
																			 new SortPropertyInfo("AccountType", "AccountTypeInt", DisplayNames.GLOBAL_GROUP_ITEM_TYPE, typeof(AccountType)) { VisibleIndex = 2},
																			 new SortPropertyInfo("Enabled", "Enabled", DisplayNames.STATUS, typeof(bool)) { VisibleIndex = 3},
																		 };
	}
}
