/*
 * User record holding identity, contact, state, audit and password fields, plus navigation
 * collections to tokens, certificates, keys, accounts, roles and other related items. Bind fills
 * it from one data reader row, and ToLinqImpl turns it into the User data object. Both cover only
 * the scalar fields; no navigation collection passes through either of them.
 */
using System;
using MelmeLin.Admin.Interfaces.DataObject;
using System.Collections.Generic;
using System.Data.Common;

using MelmeLin.Admin.Interfaces.Entities.Linq;

using CommonLinq = MelmeLin.Common;

namespace MelmeLin.Admin.Interfaces.Entities
{
	public class UserEntity : ILinqInheritor<User>, IEntityBase, IAuditableEntity, IDbDataReaderBindable
	{
		/// <summary>
		/// Every collection starts as an empty HashSet, so code can add related items to a new user
		/// without null checks. Tokens and Tokens1 are two separate sets of the same type.
		/// </summary>
		public UserEntity()
		{
			ClientEventLogs = new HashSet<ClientEventLog>();
			TemporaryUserAccesses = new HashSet<TemporaryUserAccess>();
			TokenDocuments = new HashSet<TokenDocument>();
			UserCertificates = new HashSet<UserCertificateEntity>();
			Tokens = new HashSet<Token>();
			Tokens1 = new HashSet<Token>();
			MasterKeys = new HashSet<MasterKeyEntity>();
			MasterKeyCryptoCopies = new HashSet<MasterKeyCryptoCopyEntity>();
			UserAccounts = new HashSet<UserAccountEntity>();
			UserAccountProperties = new HashSet<UserAccountPropertyEntity>();
			UserRoles = new HashSet<UserRoleEntity>();
			CardReaders = new HashSet<CardReader>();
		}

		public int Id { get; set; }
		public string AccountName { get; set; }
		public string FullName { get; set; }
		public string Description { get; set; }
		public string Department { get; set; }
		public string Title { get; set; }
		public string CN { get; set; }
		public string ExternalId { get; set; }
		public string Mail { get; set; }
		public string OtherMailBox { get; set; }
		public bool Enabled { get; set; }
		public int StateMask { get; set; }
		public int? ServerId { get; set; }
		public DateTime? CreatedDate { get; set; }
		public DateTime? ModifiedDate { get; set; }
		public DateTime? DeletedDate { get; set; }
		public byte[] Version { get; set; }
		public DateTime? LastActivityDate { get; set; }
		public int BaseAccountSystemId { get; set; }
		public int? PasswordSecureId { get; set; }
		public DateTime? PasswordExpirationDate { get; set; }
		public DateTime? PasswordCommencementDate { get; set; }
		/// <summary>
		/// BaseAccountSystemId and BaseParentObjectId are kept apart from AccountSystemId and
		/// ParentObjectId declared below, and Bind reads each of the four from its own column.
		/// </summary>
		public string BaseParentObjectId { get; set; }

		public virtual AccountSystem AccountSystem { get; set; }
		public virtual ICollection<ClientEventLog> ClientEventLogs { get; set; }
		public virtual SecureData SecureData { get; set; }
		public virtual ICollection<TemporaryUserAccess> TemporaryUserAccesses { get; set; }
		public virtual ICollection<TokenDocument> TokenDocuments { get; set; }
		public virtual ICollection<UserCertificateEntity> UserCertificates { get; set; }
		public virtual ICollection<Token> Tokens { get; set; }
		public virtual ICollection<Token> Tokens1 { get; set; }
		public virtual ICollection<MasterKeyEntity> MasterKeys { get; set; }
		public virtual ICollection<MasterKeyCryptoCopyEntity> MasterKeyCryptoCopies { get; set; }

		public virtual ICollection<UserAccountEntity> UserAccounts { get; set; }
		public virtual ICollection<UserAccountPropertyEntity> UserAccountProperties { get; set; }
		public virtual ICollection<UserRoleEntity> UserRoles { get; set; }
		public virtual ICollection<CardReader> CardReaders { get; set; }

		/// <summary>
		/// Идентификатор системы учета
		/// </summary>
		public int AccountSystemId { get; set; }
		/// <summary>
		/// Идентификатор родительского объекта пользователей (ou)
		/// </summary>
		public string ParentObjectId { get; set; }
		/// <summary>
		/// Дата окончания срока действия временного доступа
		/// </summary>
		public DateTime? TemporaryAccessExpirationDate { get; set; }
		/// <summary>
		/// Дополнительные свойства пользователя
		/// </summary>
		public CommonLinq.AccountSystem.UserProperty[] Properties { get; set; }

		/// <summary>
		/// The User constructor receives AccountSystemId and ExternalId, and the initializer then
		/// assigns both again with the same values. Properties is an array, so the result shares
		/// the same array instance rather than a copy. Version is passed through as is. The
		/// navigation collections, AccountSystem and SecureData are not converted.
		/// </summary>
		public User ToLinqImpl()
		{
			return new User(AccountSystemId, ExternalId)
					{
						AccountName = AccountName,
						BaseAccountSystemId = BaseAccountSystemId,
						BaseParentObjectId = BaseParentObjectId,
						CN = CN,
						CreatedDate = CreatedDate,
						DeletedDate = DeletedDate,
						Department = Department,
						Description = Description,
						Enabled = Enabled,
						FullName = FullName,
						Id = Id,
						LastActivityDate = LastActivityDate,
						Mail = Mail,
						ModifiedDate = ModifiedDate,
						OtherMailBox = OtherMailBox,
						PasswordCommencementDate = PasswordCommencementDate,
						PasswordExpirationDate = PasswordExpirationDate,
						PasswordSecureId = PasswordSecureId,
						Properties = Properties,
						ServerId = ServerId,
						StateMask = StateMask,
						Title = Title,
						Version = Version,
						ExternalId = ExternalId,
						AccountSystemId = AccountSystemId,
						ParentObjectId = ParentObjectId,
						TemporaryAccessExpirationDate = TemporaryAccessExpirationDate
					};
		}

		/// <summary>
		/// Fills the scalar fields from the reader's current row, so the caller advances the reader
		/// with Read() before each call. Columns are looked up by name, so the query must return
		/// every name used here. Properties and the navigation collections are left untouched and
		/// keep whatever they held, such as the empty sets from the constructor.
		/// </summary>
		public void Bind(DbDataReader rec)
		{
			this.Id = rec.GetT<int>("Id");
			this.AccountName = rec.GetT<string>("AccountName");
			this.FullName = rec.GetT<string>("FullName");
			this.Description = rec.GetT<string>("Description");
			this.Department = rec.GetT<string>("Department");
			this.Title = rec.GetT<string>("Title");
			this.CN = rec.GetT<string>("CN");
			this.Mail = rec.GetT<string>("Mail");
			this.OtherMailBox = rec.GetT<string>("OtherMailBox");
			this.Enabled = rec.GetT<bool>("Enabled");
			this.StateMask = rec.GetT<int>("StateMask");
			// ServerId and the date fields go through GetNullableT, so a missing value stays null
			// instead of becoming a default.
			this.ServerId = rec.GetNullableT<int>("ServerId");
			this.CreatedDate = rec.GetNullableT<DateTime>("CreatedDate");
			this.ModifiedDate = rec.GetNullableT<DateTime>("ModifiedDate");
			this.DeletedDate = rec.GetNullableT<DateTime>("DeletedDate");
			this.Version = rec.GetT<byte[]>("Version");
			this.LastActivityDate = rec.GetNullableT<DateTime>("LastActivityDate");
			this.BaseAccountSystemId = rec.GetT<int>("BaseAccountSystemId");
			this.BaseParentObjectId = rec.GetT<string>("BaseParentObjectId");
			this.PasswordSecureId = rec.GetNullableT<int>("PasswordSecureId");
			this.PasswordCommencementDate = rec.GetNullableT<DateTime>("PasswordCommencementDate");
			this.PasswordExpirationDate = rec.GetNullableT<DateTime>("PasswordExpirationDate");
			this.TemporaryAccessExpirationDate = rec.GetNullableT<DateTime>("TemporaryAccessExpirationDate");
			// AccountSystemId read here is the value ToLinqImpl later passes to the User
			// constructor, together with ExternalId.
			this.AccountSystemId = rec.GetT<int>("AccountSystemId");
			this.ParentObjectId = rec.GetT<string>("ParentObjectId");
            // ExternalId comes from the column named UserAccountExternalId rather than ExternalId,
            // so the query has to supply it under that name.
            this.ExternalId = rec.GetT<string>("UserAccountExternalId");

		}
	}
}
