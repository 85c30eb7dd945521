/*
 * Maps one row of the dbo.MasterKeyCryptoCopy table for LINQ to SQL, holding an encrypted key blob
 * tied to a master key, certificate, crypto setting and user. Scalar setters raise change
 * notifications only when the value differs. Foreign-key id setters refuse direct changes once
 * their association is loaded or assigned. Association setters keep both sides in step: they
 * detach this row from the old parent's MasterKeyCryptoCopies, attach it to the new one, and copy
 * the parent's Id into the key field.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Admin.Interfaces.DataObject
{
	[Table(Name="dbo.MasterKeyCryptoCopy")]
  [DataContract]
	public class MasterKeyCryptoCopy : INotifyPropertyChanging, INotifyPropertyChanged, IEntityBase, IAuditableEntity
	{
		/// <summary>
		/// One shared instance with an empty property name is passed on every PropertyChanging
		/// event, so listeners learn that something is about to change but not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		private int _Id;
		private int _MasterKeyId;
		private Binary _EncryptedKeyData;
		private int _CryptoSettingsId;
		private int _UserId;
		private int _CertificateId;
		private System.Nullable<int> _ServerId;
		private System.Nullable<System.DateTime> _CreatedDate;
		private System.Nullable<System.DateTime> _ModifiedDate;
		private System.Nullable<System.DateTime> _DeletedDate;
		private Binary _Version;
		/// <summary>
		/// A default EntityRef holds no entity and reports HasLoadedOrAssignedValue as false until
		/// the row is loaded or a setter assigns it; the id guards and association setters below
		/// depend on that flag.
		/// </summary>
		private EntityRef<MasterKey> _MasterKey;
		private EntityRef<Certificate> _Certificate;
		private EntityRef<CryptoSetting> _CryptoSetting;
		private EntityRef<User> _User;
		public MasterKeyCryptoCopy() 
		{
			this.Initialize();
		}
	
		/// <summary>
		/// The database generates the identity, and AutoSync.OnInsert reads it back into this
		/// property after the insert.
		/// </summary>
		[Column(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true, UpdateCheck=UpdateCheck.Never)]
    [DataMember(Order=1)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// Comparing first means setting an equal value raises no events, so the entity is
				// not reported as changed.
				if ((this._Id != value))
				{
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[Column(Storage="_MasterKeyId", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
    [DataMember(Order = 2)]
    public int MasterKeyId
		{
			get
			{
				return this._MasterKeyId;
			}
			set
			{
				if ((this._MasterKeyId != value))
				{
					// Once the MasterKey reference is loaded or assigned, it owns the key value,
					// and changing the id here throws; reassign the MasterKey property instead.
					if (this._MasterKey.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._MasterKeyId = value;
					this.SendPropertyChanged("MasterKeyId");
				}
			}
		}

    [Column(Storage="_EncryptedKeyData", DbType="Image NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
    [DataMember(Order = 3)]
    public Binary EncryptedKeyData
		{
			get
			{
				return this._EncryptedKeyData;
			}
			set
			{
				if ((this._EncryptedKeyData != value))
				{
					this.SendPropertyChanging();
					this._EncryptedKeyData = value;
					this.SendPropertyChanged("EncryptedKeyData");
				}
			}
		}
		
		[Column(Storage="_CryptoSettingsId", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
    [DataMember(Order = 4)]
    public int CryptoSettingsId
		{
			get
			{
				return this._CryptoSettingsId;
			}
			set
			{
				if ((this._CryptoSettingsId != value))
				{
					// Same rule as MasterKeyId: after CryptoSetting is loaded or assigned, change
					// the reference rather than this id.
					if (this._CryptoSetting.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CryptoSettingsId = value;
					this.SendPropertyChanged("CryptoSettingsId");
				}
			}
		}
		
		[Column(Storage="_UserId", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
    [DataMember(Order = 5)]
    public int UserId
		{
			get
			{
				return this._UserId;
			}
			set
			{
				if ((this._UserId != value))
				{
					// Throws if User is already loaded or assigned.
					if (this._User.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._UserId = value;
					this.SendPropertyChanged("UserId");
				}
			}
		}
		
		[Column(Storage="_CertificateId", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
    [DataMember(Order = 6)]
    public int CertificateId
		{
			get
			{
				return this._CertificateId;
			}
			set
			{
				if ((this._CertificateId != value))
				{
					// Throws if Certificate is already loaded or assigned.
					if (this._Certificate.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CertificateId = value;
					this.SendPropertyChanged("CertificateId");
				}
			}
		}
		
		/// <summary>
		/// Unlike the other ids this one is nullable and has no association, so it can be set
		/// freely.
		/// </summary>
		[Column(Storage="_ServerId", DbType="Int", UpdateCheck=UpdateCheck.Never)]
    [DataMember(Order = 7)]
    public System.Nullable<int> ServerId
		{
			get
			{
				return this._ServerId;
			}
			set
			{
				if ((this._ServerId != value))
				{
					this.SendPropertyChanging();
					this._ServerId = value;
					this.SendPropertyChanged("ServerId");
				}
			}
		}
		
		[Column(Storage="_CreatedDate", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
    [DataMember(Order = 8)]
    public System.Nullable<System.DateTime> CreatedDate
		{
			get
			{
				return this._CreatedDate;
			}
			set
			{
				if ((this._CreatedDate != value))
				{
					this.SendPropertyChanging();
					this._CreatedDate = value;
					this.SendPropertyChanged("CreatedDate");
				}
			}
		}
		
		[Column(Storage="_ModifiedDate", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
    [DataMember(Order = 9)]
    public System.Nullable<System.DateTime> ModifiedDate
		{
			get
			{
				return this._ModifiedDate;
			}
			set
			{
				if ((this._ModifiedDate != value))
				{
					this.SendPropertyChanging();
					this._ModifiedDate = value;
					this.SendPropertyChanged("ModifiedDate");
				}
			}
		}
		
		[Column(Storage="_DeletedDate", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
    [DataMember(Order = 10)]
    public System.Nullable<System.DateTime> DeletedDate
		{
			get
			{
				return this._DeletedDate;
			}
			set
			{
				if ((this._DeletedDate != value))
				{
					this.SendPropertyChanging();
					this._DeletedDate = value;
					this.SendPropertyChanged("DeletedDate");
				}
			}
		}
		
		/// <summary>
		/// The database produces this rowversion, and AutoSync.Always refreshes it after every
		/// insert and update. Because IsVersion is set and every other column uses
		/// UpdateCheck.Never, this value alone is what LINQ to SQL compares when detecting
		/// concurrent edits.
		/// </summary>
		[Column(Storage="_Version", AutoSync=AutoSync.Always, DbType="rowversion NOT NULL", CanBeNull=false, IsDbGenerated=true, IsVersion=true, UpdateCheck=UpdateCheck.Never)]
    [DataMember(Order = 11)]
    public Binary Version
		{
			get
			{
				return this._Version;
			}
			set
			{
				if ((this._Version != value))
				{
					this.SendPropertyChanging();
					this._Version = value;
					this.SendPropertyChanged("Version");
				}
			}
		}

		[Association(Name="MasterKey_MasterKeyCryptoCopy", Storage="_MasterKey", ThisKey="MasterKeyId", OtherKey="Id", IsForeignKey=true)]
		public MasterKey MasterKey
		{
			get
			{
				return this._MasterKey.Entity;
			}
			set
			{
				MasterKey previousValue = this._MasterKey.Entity;
				// The second test lets the body run even when the value is unchanged but nothing
				// is loaded yet. For example, a first assignment of null still marks the reference
				// assigned and resets MasterKeyId to 0.
				if (((previousValue != value) 
							|| (this._MasterKey.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the old parent's collection is changed,
						// so it is already detached while that removal runs.
						this._MasterKey.Entity = null;
						previousValue.MasterKeyCryptoCopies.Remove(this);
					}
					this._MasterKey.Entity = value;
					if ((value != null))
					{
						value.MasterKeyCryptoCopies.Add(this);
						// The key is written to the field, not the property, which avoids the
						// guard above and raises no MasterKeyId event. Assigning a master key
						// whose Id is 7 sets MasterKeyId to 7; an unsaved parent still has Id 0
						// here.
						this._MasterKeyId = value.Id;
					}
					else
					{
						// Clearing the reference resets the key to 0, which is not a valid
						// identity for the NOT NULL column.
						this._MasterKeyId = default(int);
					}
					this.SendPropertyChanged("MasterKey");
				}
			}
		}
		
		/// <summary>
		/// Follows the same detach, attach and key-copy steps as MasterKey, keeping CertificateId
		/// in step with the assigned certificate.
		/// </summary>
		[Association(Name="Certificate_MasterKeyCryptoCopy", Storage="_Certificate", ThisKey="CertificateId", OtherKey="Id", IsForeignKey=true)]
		public Certificate Certificate
		{
			get
			{
				return this._Certificate.Entity;
			}
			set
			{
				Certificate previousValue = this._Certificate.Entity;
				if (((previousValue != value) 
							|| (this._Certificate.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Certificate.Entity = null;
						previousValue.MasterKeyCryptoCopies.Remove(this);
					}
					this._Certificate.Entity = value;
					if ((value != null))
					{
						value.MasterKeyCryptoCopies.Add(this);
						this._CertificateId = value.Id;
					}
					else
					{
						this._CertificateId = default(int);
					}
					this.SendPropertyChanged("Certificate");
				}
			}
		}
		
		/// <summary>
		/// The key column is CryptoSettingsId, plural, while the reference is CryptoSetting;
		/// ThisKey names the former.
		/// </summary>
		[Association(Name="CryptoSetting_MasterKeyCryptoCopy", Storage="_CryptoSetting", ThisKey="CryptoSettingsId", OtherKey="Id", IsForeignKey=true)]
		public CryptoSetting CryptoSetting
		{
			get
			{
				return this._CryptoSetting.Entity;
			}
			set
			{
				CryptoSetting previousValue = this._CryptoSetting.Entity;
				if (((previousValue != value) 
							|| (this._CryptoSetting.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._CryptoSetting.Entity = null;
						previousValue.MasterKeyCryptoCopies.Remove(this);
					}
					this._CryptoSetting.Entity = value;
					if ((value != null))
					{
						value.MasterKeyCryptoCopies.Add(this);
						this._CryptoSettingsId = value.Id;
					}
					else
					{
						this._CryptoSettingsId = default(int);
					}
					this.SendPropertyChanged("CryptoSetting");
				}
			}
		}
		
		/// <summary>
		/// Keeps UserId in step with the assigned user and updates that user's
		/// MasterKeyCryptoCopies collection.
		/// </summary>
		[Association(Name="User_MasterKeyCryptoCopy", Storage="_User", ThisKey="UserId", OtherKey="Id", IsForeignKey=true)]
		public User User
		{
			get
			{
				return this._User.Entity;
			}
			set
			{
				User previousValue = this._User.Entity;
				if (((previousValue != value) 
							|| (this._User.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._User.Entity = null;
						previousValue.MasterKeyCryptoCopies.Remove(this);
					}
					this._User.Entity = value;
					if ((value != null))
					{
						value.MasterKeyCryptoCopies.Add(this);
						this._UserId = value.Id;
					}
					else
					{
						this._UserId = default(int);
					}
					this.SendPropertyChanged("User");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Called before every field write so that change tracking can capture the original state.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A new argument object is built per call because, unlike the changing event, each one
		/// carries the property name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Resets the four references to the empty state. Deserialization does not run the
		/// constructor, so OnDeserializing calls this too.
		/// </summary>
		private void Initialize()
		{
			this._MasterKey = default(EntityRef<MasterKey>);
			this._Certificate = default(EntityRef<Certificate>);
			this._CryptoSetting = default(EntityRef<CryptoSetting>);
			this._User = default(EntityRef<User>);
		}
		
		/// <summary>
		/// Runs before a DataContract deserializer fills the data members, so the references start
		/// empty.
		/// </summary>
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}

		/// <summary>
		/// Copies the four foreign-key ids, ServerId and the key data from an existing row. Id, the
		/// dates, Version and the loaded references are not copied, so the result can be inserted
		/// as a new row. The id setters do not throw here because a new object has no references
		/// assigned. Passing null throws a NullReferenceException on the first read.
		/// </summary>
		public MasterKeyCryptoCopy(MasterKeyCryptoCopy old_mkcc)
		{
			UserId = old_mkcc.UserId;		
			MasterKeyId = old_mkcc.MasterKeyId;
			ServerId = old_mkcc.ServerId;
			CertificateId = old_mkcc.CertificateId;
			CryptoSettingsId = old_mkcc.CryptoSettingsId;
			EncryptedKeyData = old_mkcc.EncryptedKeyData;
		}
	}
}
