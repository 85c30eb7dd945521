/*
 * LINQ to SQL entity for a row of dbo.Operation that is also a WCF data contract. Every column
 * setter raises PropertyChanging before the write and PropertyChanged after it, and only when the
 * value really differs, so change tracking sees each real edit once. The RoleOperations collection
 * is wired to back-references through attach and detach callbacks. A serializing flag, set and
 * cleared by the serialization hooks, lets the collection getter hide an unloaded set while a
 * contract is written.
 */
namespace MelmeLin.Admin.Interfaces.DataObject
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Runtime.Serialization;
    using System.ComponentModel;

	[Table(Name="dbo.Operation")]
	[DataContractAttribute()]
	public class Operation : INotifyPropertyChanging, INotifyPropertyChanged
	{
        public const string CONTAINER_READ = "CONTAINER_READ";
        public const string CRYPTO_DEVICE_UPDATE = "CRYPTO_DEVICE_UPDATE";
        public const string USER_OPEN_SESSION = "USER_OPEN_SESSION";

		/// <summary>
		/// One shared instance with an empty property name is raised for every change, so handlers
		/// of PropertyChanging cannot tell which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _Id;
		
		private string _Code;
		
		private string _Description;
		
		private string _GroupName;
		
		private int _GroupOrder;
		
		private System.Nullable<int> _OperationOrder;
		
		private bool _IsGlobal;

    	private EntitySet<RoleOperation> _RoleOperations;

		/// <summary>
		/// True only between OnSerializing and OnSerialized; read by the RoleOperations getter.
		/// </summary>
		private bool serializing;

    	public Operation()
		{
			this.Initialize();
		}

		/// <summary>
		/// The database generates the key and AutoSync.OnInsert copies it back after an insert, so
		/// a new Operation keeps Id 0 until it has been submitted.
		/// </summary>
		[Column(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        [DataMember(Order = 1)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				if ((this._Id != value))
				{
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[Column(Storage="_Code", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        [DataMember(Order = 2)]
		public string Code
		{
			get
			{
				return this._Code;
			}
			set
			{
				if ((this._Code != value))
				{
					this.SendPropertyChanging();
					this._Code = value;
					this.SendPropertyChanged("Code");
				}
			}
		}
		
		[Column(Storage="_Description", DbType="NVarChar(500)")]
        [DataMember(Order = 3)]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}
		
		[Column(Storage="_GroupName", DbType="NVarChar(500)")]
        [DataMember(Order = 4)]
		public string GroupName
		{
			get
			{
				return this._GroupName;
			}
			set
			{
				if ((this._GroupName != value))
				{
					this.SendPropertyChanging();
					this._GroupName = value;
					this.SendPropertyChanged("GroupName");
				}
			}
		}
		
		[Column(Storage="_GroupOrder", DbType="Int NOT NULL")]
        [DataMember(Order = 5)]
		public int GroupOrder
		{
			get
			{
				return this._GroupOrder;
			}
			set
			{
				if ((this._GroupOrder != value))
				{
					this.SendPropertyChanging();
					this._GroupOrder = value;
					this.SendPropertyChanged("GroupOrder");
				}
			}
		}
		
		[Column(Storage="_OperationOrder", DbType="Int")]
        [DataMember(Order = 6)]
		public System.Nullable<int> OperationOrder
		{
			get
			{
				return this._OperationOrder;
			}
			set
			{
				// The lifted comparison treats null and 0 as different, so changing null to 0
				// still raises both events.
				if ((this._OperationOrder != value))
				{
					this.SendPropertyChanging();
					this._OperationOrder = value;
					this.SendPropertyChanged("OperationOrder");
				}
			}
		}
		
		[Column(Storage="_IsGlobal", DbType="Bit NOT NULL")]
        [DataMember(Order = 7)]
		public bool IsGlobal
		{
			get
			{
				return this._IsGlobal;
			}
			set
			{
				if ((this._IsGlobal != value))
				{
					this.SendPropertyChanging();
					this._IsGlobal = value;
					this.SendPropertyChanged("IsGlobal");
				}
			}
		}
		
		/// <summary>
		/// EmitDefaultValue=false means a null returned by the getter during serialization leaves
		/// the member out of the contract entirely.
		/// </summary>
		[Association(Name="Operation_RoleOperation", Storage="_RoleOperations", ThisKey="Id", OtherKey="OperationId")]
        [DataMember(Order = 8, EmitDefaultValue = false)]
		public EntitySet<RoleOperation> RoleOperations
		{
			get
			{
                // Returning null for a set that was never loaded or assigned avoids enumerating it
                // during serialization, which would try to load it; once loaded or assigned, the
                // real set is written.
                if (this.serializing && !this._RoleOperations.HasLoadedOrAssignedValues)
                {
                    return null;
                }
                return this._RoleOperations;
			}
			set
			{
				// Assign replaces the set's contents, running the attach and detach callbacks,
				// rather than swapping the field, so _RoleOperations must already exist.
				this._RoleOperations.Assign(value);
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
		
		/// <summary>
		/// Called when a RoleOperation enters the set; pointing its Operation back at this keeps
		/// both sides of the link in step.
		/// </summary>
		private void attach_RoleOperations(RoleOperation entity)
		{
			this.SendPropertyChanging();
			entity.Operation = this;
		}
		
		private void detach_RoleOperations(RoleOperation entity)
		{
			this.SendPropertyChanging();
			entity.Operation = null;
		}

        private void Initialize()
        {
            // The EntitySet is built here, not in a field initializer, so that deserialization,
            // which skips the constructor, can build it again through OnDeserializing.
            this._RoleOperations = new EntitySet<RoleOperation>(this.attach_RoleOperations, this.detach_RoleOperations);
        }

        [System.Runtime.Serialization.OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // Without this the set stays null after deserialization and the RoleOperations setter
            // throws on Assign.
            Initialize();
        }

        [System.Runtime.Serialization.OnSerializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            this.serializing = true;
        }

        [System.Runtime.Serialization.OnSerialized]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            this.serializing = false;
        }
	}
}
