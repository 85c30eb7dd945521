/*
 * LINQ to SQL entity and WCF data contract for a row of dbo.RoleContainer, keyed by role, account
 * system and object id together, with nullable created, modified and deleted dates for auditing.
 * The Role association and the RoleId column describe the same link: the Role setter keeps RoleId
 * in step and adds or removes this row in the role's RoleContainers, while the RoleId setter
 * refuses a change once a Role is loaded or assigned. Role is not a data member, so only the key
 * and dates travel over serialization, and OnDeserializing resets the empty reference.
 */
namespace MelmeLin.Admin.Interfaces.DataObject
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Data;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using MelmeLin.Common.AccountSystem;
    using MelmeLin.Admin.Interfaces.Entities;

    [Table(Name="dbo.RoleContainer")]
    [DataContractAttribute()]
	public class RoleContainer : IAuditableEntity, INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		/// <summary>
		/// RoleId, AccountSystemId and ObjectId together form the primary key; rows differing in
		/// any one of them are separate rows.
		/// </summary>
		private int _RoleId;
        private int _AccountSystemId;
        private string _ObjectId;

		private System.Nullable<System.DateTime> _CreatedDate;

        private System.Nullable<System.DateTime> _ModifiedDate;

        private System.Nullable<System.DateTime> _DeletedDate;

    	private EntityRef<Role> _Role;

        public RoleContainer()
		{
			this.Initialize();
		}

		[Column(Storage="_RoleId", DbType="Int NOT NULL", IsPrimaryKey=true)]
        [DataMember(Order = 1)]
		public int RoleId
		{
			get
			{
				return this._RoleId;
			}
			set
			{
				if ((this._RoleId != value))
				{
					// Once a Role entity is loaded or assigned, changing the foreign key directly
					// would leave it pointing at another role, so the setter throws and the change
					// must go through Role instead.
					if (this._Role.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._RoleId = value;
					this.SendPropertyChanged("RoleId");
				}
			}
		}

        [Column(Storage="_AccountSystemId", DbType="Int NOT NULL", IsPrimaryKey=true)]
        [DataMember(Order = 2)]
        public int AccountSystemId
        {
        	get
        	{
        		return this._AccountSystemId;
        	}
        	set
        	{
        		if ((this._AccountSystemId != value))
        		{
        			this.SendPropertyChanging();
        			this._AccountSystemId = value;
        			this.SendPropertyChanged("AccountSystemId");
        		}
        	}
        }
		
        [Column(Storage="_ObjectId", DbType="VarChar(50) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
        [DataMember(Order = 3)]
		public string ObjectId
		{
			get
			{
				return this._ObjectId;
			}
			set
			{
				if ((this._ObjectId != value))
				{
					this.SendPropertyChanging();
					this._ObjectId = value;
					this.SendPropertyChanged("ObjectId");
				}
			}
		}
		
		[Column(Storage="_CreatedDate", DbType="DateTime")]
        [DataMember(Order = 4)]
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
		
        [Column(Storage="_ModifiedDate", DbType="DateTime")]
        [DataMember(Order = 5)]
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
		
		[Column(Storage="_DeletedDate", DbType="DateTime")]
        [DataMember(Order = 6)]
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
		
		[Association(Name="Role_RoleContainer", Storage="_Role", ThisKey="RoleId", OtherKey="Id", IsForeignKey=true)]
		public Role Role
		{
			get
			{
				return this._Role.Entity;
			}
			set
			{
				Role previousValue = this._Role.Entity;
				// Runs on a real change, and also on a first assignment of the same value, for
				// example null, so that the reference becomes marked as assigned.
				if (((previousValue != value) 
							|| (this._Role.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove, so any Role set made again
						// during Remove sees null as the previous value and returns without
						// further work.
						this._Role.Entity = null;
						previousValue.RoleContainers.Remove(this);
					}
					this._Role.Entity = value;
					if ((value != null))
					{
						value.RoleContainers.Add(this);
						// The key field is written directly, bypassing the RoleId setter, which
						// would throw now that a Role is assigned; for a role with Id 7 this sets
						// RoleId to 7.
						this._RoleId = value.Id;
					}
					else
					{
						// Clearing the role resets RoleId to 0 rather than leaving the old key
						// behind.
						this._RoleId = default(int);
					}
					this.SendPropertyChanged("Role");
				}
			}
		}

        public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
            if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

        private void Initialize()
        {
            // Deserialization skips the constructor, so this must also run from OnDeserializing to
            // give the reference its empty default state.
            this._Role = default(EntityRef<Role>);
        }

        [System.Runtime.Serialization.OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
	}
}
