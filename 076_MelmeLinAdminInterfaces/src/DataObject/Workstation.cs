/*
 * Represents one workstation row of the dbo.Workstation table as a LINQ to SQL entity that is also
 * a WCF data contract. Each mapped property wraps a private field: the setter compares the old and
 * new values, raises PropertyChanging, stores the value and then raises PropertyChanged with the
 * property's name. An instance is filled in one of three ways: LINQ to SQL writes the Storage
 * fields directly, the ExternalWorkstation constructor copies an external record, or Bind copies a
 * data reader row through the setters. Read-only members derive enum statuses, drive letters, user
 * SIDs and alerts from the stored integers and the Configuration XML, and SortParameters lists the
 * columns a sortable list can offer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Accounts;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common;
using MelmeLin.Common.Localization;
using Messages = MelmeLin.Common.Localization.Messages;
using MelmeLin.Common.SmartList;
using MelmeLin.Common.AccountSystem;
using MelmeLin.Admin.Interfaces.Localization;

namespace MelmeLin.Admin.Interfaces.DataObject
{
	[Table(Name = "dbo.Workstation")]
	[DataContract]
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	public class Workstation : INotifyPropertyChanging, INotifyPropertyChanged, IEntityBase, IAuditableEntity, IDataReaderBindable, IParentObjectNameTranslator, IDbDataReaderBindable
	{
		/// <summary>
		/// One shared instance is passed for every PropertyChanging event, so no arguments are
		/// allocated per change. Because its property name is empty, handlers learn that something
		/// is about to change but not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		#region Sort Parameters

		/// <summary>
		/// Each entry pairs a display name and a type with two names. These names are the same
		/// except for the two status entries: there the first names the enum-typed getter and the
		/// second names the int property that holds the stored value. Only the first five entries
		/// have a VisibleIndex, numbered 1 to 5, and only NetBIOSName is marked as the default
		/// sort.
		/// </summary>
		public static readonly SortPropertyInfo[] SortParameters = new SortPropertyInfo[]
		    {
		        new SortPropertyInfo("NetBIOSName", "NetBIOSName", Messages.I_EAP_COMMON_NETBIOS, typeof (String)){VisibleIndex = 1, DefaultSort = true},
                new SortPropertyInfo("DnsName", "DnsName", Messages.I_EAP_COMMON_DNS, typeof (String)){VisibleIndex = 2},
				new SortPropertyInfo("CN", "CN", DisplayNames.CN, typeof (String)){VisibleIndex = 3},
                new SortPropertyInfo("OSName", "OSName", DisplayNames.WORKSTATION_OS_NAME, typeof (String)){VisibleIndex = 4},
                new SortPropertyInfo("Enabled", "Enabled", DisplayNames.STATUS, typeof (bool)){VisibleIndex = 5},
				new SortPropertyInfo("Description", "Description", Messages.I_EAP_COMMON_DESCRIPTION, typeof (String)),
				new SortPropertyInfo("OSVersion", "OSVersion", DisplayNames.WORKSTATION_OS_VERSION, typeof (String)),
				new SortPropertyInfo("LastActivityDate", "LastActivityDate", DisplayNames.LAST_ACTIVITY_DATE, typeof (DateTime?)),
				new SortPropertyInfo("ClientVersion", "ClientVersion", DisplayNames.CLIENT_VERSION, typeof (String)),
				new SortPropertyInfo("ActualAuthenticateStatus", "ActualAuthenticate", DisplayNames.ACTUAL_AUTHENTICATE, typeof (EWorkstationActualAuthenticateStatus)),
				new SortPropertyInfo("ActualClientVersionStatus", "ActualClientVersion", DisplayNames.ACTUAL_CLIENT_VERSION, typeof (EWorkstationActualClientVersionStatus)),
				new SortPropertyInfo("CreatedDate", "CreatedDate", DisplayNames.CREATED_DATE, typeof (DateTime)),
                new SortPropertyInfo("ModifiedDate", "ModifiedDate", DisplayNames.MODIFIED_DATE, typeof (DateTime?)),
		    }; 

		#endregion

	    /// <summary>
	    /// These fields are the Storage targets named in the Column attributes. When LINQ to SQL
	    /// materializes a row it writes them directly, so no change events fire during loading.
	    /// </summary>
	    private int _Id;
		private string _NetBIOSName;
		private string _DnsName;
		private string _Description;
		private string _CN;
		/// <summary>
		/// This field backs ExternalId. The Column attribute gives no Name, so the column name
		/// comes from the property, which matches the "ExternalId" column read in Bind.
		/// </summary>
		private string _SID;
		private bool _Enabled;
		private int _StateMask;
		private XElement _Configuration;
		private DateTime? _ConfigurationDate;
		private string _ParentObjectId;
		private bool _CacheEnabled;
		private long _CacheVersion;
		private int? _ServerId;
		private string _OSName;
		private string _OSVersion;
		private string _Platform;
		private DateTime? _CreatedDate;
		private DateTime? _ModifiedDate;
		private DateTime? _DeletedDate;
		private Binary _Version;
		private DateTime? _LastActivityDate;
		private string _ClientVersion;
		private int _ActualAuthenticate;
		private int _ActualClientVersion;
		private int? _InactivityDaysCount;
		private int? _AccountSystemId;

		/// <summary>
		/// Names of child elements under the Configuration root, read by FreeDriveLetters and
		/// LastLoggedOnUsersSIDs.
		/// </summary>
		public const string FreeDriveLettersConfig = "FreeDriveLetters";
		public const string LastLoggedOnUsersConfig = "LastLoggedOnUsers";

	    #region Constructors

		/// <summary>
		/// Initialize is also called from OnDeserializing, because the data contract serializer
		/// creates instances without running this constructor. Any setup added to Initialize then
		/// applies to both paths.
		/// </summary>
		public Workstation()
		{
			this.Initialize();
		}

	    #endregion
		
		#region Properties

		/// <summary>
		/// The database generates the identity, and AutoSync.OnInsert copies the new value back
		/// into _Id after an insert. A value set here before insert is not what gets stored.
		/// </summary>
		[Column(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true, UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order = 1)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// This pattern is repeated by every mapped setter. Assigning an equal value raises
				// no events, so the entity is not marked as changed. PropertyChanging must fire
				// before the field is overwritten so that a change tracker can record the old
				// value.
				if ((this._Id != value))
				{
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[Column(Storage="_NetBIOSName", DbType="NVarChar(500) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=2)]
		public string NetBIOSName
		{
			get
			{
				return this._NetBIOSName;
			}
			set
			{
				if ((this._NetBIOSName != value))
				{
					this.SendPropertyChanging();
					this._NetBIOSName = value;
					this.SendPropertyChanged("NetBIOSName");
				}
			}
		}
		
		[Column(Storage="_DnsName", DbType="NVarChar(500)", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=3)]
		public string DnsName
		{
			get
			{
				return this._DnsName;
			}
			set
			{
				if ((this._DnsName != value))
				{
					this.SendPropertyChanging();
					this._DnsName = value;
					this.SendPropertyChanged("DnsName");
				}
			}
		}
		
		[Column(Storage="_Description", DbType="NVarChar(500)", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=4)]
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
		
		[Column(Storage="_CN", DbType="NVarChar(4000)", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=5)]
		public string CN
		{
			get
			{
				return this._CN;
			}
			set
			{
				if ((this._CN != value))
				{
					this.SendPropertyChanging();
					this._CN = value;
					this.SendPropertyChanged("CN");
				}
			}
		}
		
		/// <summary>
		/// The public name ExternalId differs from the field name _SID. Code in this class uses
		/// ExternalId: the constructor, Bind and the "ExternalId" reader column.
		/// </summary>
		[Column(Storage="_SID", DbType="VarChar(50) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=6)]
		public string ExternalId
		{
			get
			{
				return this._SID;
			}
			set
			{
				if ((this._SID != value))
				{
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("ExternalId");
				}
			}
		}
		
		[Column(Storage="_Enabled", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=7)]
		public bool Enabled
		{
			get
			{
				return this._Enabled;
			}
			set
			{
				if ((this._Enabled != value))
				{
					this.SendPropertyChanging();
					this._Enabled = value;
					this.SendPropertyChanged("Enabled");
				}
			}
		}
		
		[Column(Storage="_StateMask", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=8)]
		public int StateMask
		{
			get
			{
				return this._StateMask;
			}
			set
			{
				if ((this._StateMask != value))
				{
					this.SendPropertyChanging();
					this._StateMask = value;
					this.SendPropertyChanged("StateMask");
				}
			}
		}
		
		/// <summary>
		/// XElement is a reference type, so this check compares references. Editing the existing
		/// element in place raises no events and is not seen as a change; only assigning a
		/// different instance is.
		/// </summary>
		[Column(Storage="_Configuration", DbType="Xml", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=9)]
        public XElement Configuration
        {
			get
			{
				return this._Configuration;
			}
			set
			{
				if ((this._Configuration != value))
				{
					this.SendPropertyChanging();
					this._Configuration = value;
					this.SendPropertyChanged("Configuration");
				}
			}
		}
		
		[Column(Storage="_ConfigurationDate", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=10)]
		public DateTime? ConfigurationDate
		{
			get
			{
				return this._ConfigurationDate;
			}
			set
			{
				if ((this._ConfigurationDate != value))
				{
					this.SendPropertyChanging();
					this._ConfigurationDate = value;
					this.SendPropertyChanged("ConfigurationDate");
				}
			}
		}
		
		[Column(Storage="_ParentObjectId", DbType="VarChar(50)", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=11)]
		public string ParentObjectId
		{
			get
			{
				return this._ParentObjectId;
			}
			set
			{
				if ((this._ParentObjectId != value))
				{
					this.SendPropertyChanging();
					this._ParentObjectId = value;
					this.SendPropertyChanged("ParentObjectId");
				}
			}
		}
		
		[Column(Storage="_CacheEnabled", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=12)]
		public bool CacheEnabled
		{
			get
			{
				return this._CacheEnabled;
			}
			set
			{
				if ((this._CacheEnabled != value))
				{
					this.SendPropertyChanging();
					this._CacheEnabled = value;
					this.SendPropertyChanged("CacheEnabled");
				}
			}
		}
		
		[Column(Storage="_CacheVersion", DbType="BigInt NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order = 13)]
		public long CacheVersion
		{
			get
			{
				return this._CacheVersion;
			}
			set
			{
				if ((this._CacheVersion != value))
				{
					this.SendPropertyChanging();
					this._CacheVersion = value;
					this.SendPropertyChanged("CacheVersion");
				}
			}
		}
		
		[Column(Storage="_ServerId", DbType="Int", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=14)]
		public int? ServerId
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
		
		[Column(Storage="_OSName", DbType="NVarChar(500)", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=15)]
		public string OSName
		{
			get
			{
				return this._OSName;
			}
			set
			{
				if ((this._OSName != value))
				{
					this.SendPropertyChanging();
					this._OSName = value;
					this.SendPropertyChanged("OSName");
				}
			}
		}
		
		[Column(Storage="_OSVersion", DbType="NVarChar(500)", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=16)]
		public string OSVersion
		{
			get
			{
				return this._OSVersion;
			}
			set
			{
				if ((this._OSVersion != value))
				{
					this.SendPropertyChanging();
					this._OSVersion = value;
					this.SendPropertyChanged("OSVersion");
				}
			}
		}
		
		[Column(Storage="_Platform", DbType="NVarChar(250)", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=17)]
		public string Platform
		{
			get
			{
				return this._Platform;
			}
			set
			{
				if ((this._Platform != value))
				{
					this.SendPropertyChanging();
					this._Platform = value;
					this.SendPropertyChanged("Platform");
				}
			}
		}
		
		[Column(Storage="_CreatedDate", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=18)]
		public DateTime? CreatedDate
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
        [DataMember(Order=19)]
		public DateTime? ModifiedDate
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
        [DataMember(Order=20)]
		public DateTime? DeletedDate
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
		/// The rowversion column is database-generated and marked IsVersion, so LINQ to SQL uses it
		/// for concurrency checks and refreshes it after every insert and update (AutoSync.Always).
		/// Every other column has UpdateCheck.Never, which leaves this value as the only conflict
		/// check.
		/// </summary>
		[Column(Storage="_Version", AutoSync=AutoSync.Always, DbType="rowversion NOT NULL", CanBeNull=false, IsDbGenerated=true, IsVersion=true, UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=21)]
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
		
		[Column(Storage="_LastActivityDate", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=22)]
		public DateTime? LastActivityDate
		{
			get
			{
				return this._LastActivityDate;
			}
			set
			{
				if ((this._LastActivityDate != value))
				{
					this.SendPropertyChanging();
					this._LastActivityDate = value;
					this.SendPropertyChanged("LastActivityDate");
				}
			}
		}
		
		[Column(Storage="_ClientVersion", DbType="NVarChar(250)", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=23)]
		public string ClientVersion
		{
			get
			{
				return this._ClientVersion;
			}
			set
			{
				if ((this._ClientVersion != value))
				{
					this.SendPropertyChanging();
					this._ClientVersion = value;
					this.SendPropertyChanged("ClientVersion");
				}
			}
		}

		/// <summary>
		/// Like most properties, this setter compares values and raises PropertyChanging and
		/// PropertyChanged. The same holds for ActualClientVersion and InactivityDaysCount.
		/// </summary>
		[Column(Storage = "_ActualAuthenticate", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
		[DataMember(Order = 27)]
		public int ActualAuthenticate
		{
			get
			{
				return _ActualAuthenticate;
			}
			set
			{
				if ((this._ActualAuthenticate != value))
				{
					this.SendPropertyChanging();
					this._ActualAuthenticate = value;
					this.SendPropertyChanged("ActualAuthenticate");
				}
			}
		}

		[Column(Storage = "_ActualClientVersion", DbType = "Int NOT NULL", UpdateCheck = UpdateCheck.Never)]
		[DataMember(Order = 28)]
		public int ActualClientVersion
		{
			get
			{
				return _ActualClientVersion;
			}
			set
			{
				if ((this._ActualClientVersion != value))
				{
					this.SendPropertyChanging();
					this._ActualClientVersion = value;
					this.SendPropertyChanged("ActualClientVersion");
				}
			}
		}
	    
		/// <summary>
		/// Nullable, unlike the two int status columns above it. A database NULL stays null rather
		/// than becoming zero.
		/// </summary>
		[Column(Storage="_InactivityDaysCount", DbType="Int NULL", UpdateCheck=UpdateCheck.Never)]
		[DataMember(Order=29)]
		public int? InactivityDaysCount
	    {
	        get 
	        { 
	            return _InactivityDaysCount;
	        }
	        set
	        {
	            if ((this._InactivityDaysCount != value))
	            {
	                this.SendPropertyChanging();
	                this._InactivityDaysCount = value;
	                this.SendPropertyChanged("InactivityDaysCount");
	            }
	        }
	    }

        /// <summary>
        /// The serialization order is 24 here but 27 to 29 for the three properties declared above,
        /// so this member is written before them even though it is declared after.
        /// </summary>
        [Column(Storage = "_AccountSystemId", DbType = "Int NULL", UpdateCheck = UpdateCheck.Never)]
		[DataMember(Order = 24)]
        public int? AccountSystemId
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

		#endregion
		
		#region INotifyPropertyChanging Members

		public event PropertyChangingEventHandler PropertyChanging;

		/// <summary>
		/// Called by every mapped setter before the new value is stored. It always sends the shared
		/// empty-name arguments.
		/// </summary>
		protected virtual void SendPropertyChanging()
        {
			if ((this.PropertyChanging != null))
            {
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		#endregion

			#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Sends the property changed.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
	    protected virtual void SendPropertyChanged(String propertyName)
		{
			// Unlike SendPropertyChanging, this allocates new arguments carrying the property
			// name, so listeners can tell which property changed.
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
			
		#region Workaround for serialization bug with enums in Linq to SQL entities

		/// <summary>
		/// Runs before members are filled during deserialization, standing in for the parameterless
		/// constructor that the serializer skips.
		/// </summary>
		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}

		/// <summary>
		/// True only between OnSerializing and OnSerialized, that is, while the serializer is
		/// writing this instance.
		/// </summary>
		private bool serializing ;
		[OnSerializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnSerializing(StreamingContext context)
		{
			this.serializing = true;
		}

		[OnSerialized]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnSerialized(StreamingContext context)
		{
			this.serializing = false;
		}

		private void Initialize()
		{
		    
		} 
		#endregion
	    
        #region Methods

        
        /// <summary>
        /// Not a mapped column: it is only a data contract member and starts as an empty string.
        /// Its setter raises no change events, so assigning it never marks the entity as changed.
        /// </summary>
        private string _parentObjectName = String.Empty;
        [DataMember]
        public string ParentObjectName
        {
			get { return _parentObjectName; }
            set{ _parentObjectName = value; }
        }

	    /// <summary>
        /// Initializes a new instance of the <see cref="Workstation"/> class.
        /// </summary>
        /// <param name="accountSystemId">The account system id.</param>
        /// <param name="externalWs">The external ws.</param>
        public Workstation(int? accountSystemId, ExternalWorkstation externalWs)
            : this()
        {
            // The chained this() call has already run Initialize. Id and Version keep their
            // defaults until an insert fills them from the database.
            ExternalId = externalWs.ExternalId;
            NetBIOSName = externalWs.NetBIOSName;
            // An empty DnsName is stored as null, so an external record with "" and one with no
            // DNS name both give a NULL column.
            DnsName = String.IsNullOrEmpty(externalWs.DnsName) ? null : externalWs.DnsName;
            CN = externalWs.CN;
            Description = externalWs.Description;
            // A workstation created from an external record always starts enabled, with StateMask
            // 1 and no parent object. The remaining fields keep their defaults until set
            // elsewhere.
            Enabled = true;
            OSName = externalWs.OSName;
            OSVersion = externalWs.OSVersion;
            StateMask = 1;
            ParentObjectId = null;
            AccountSystemId = accountSystemId;
        }

        /// <summary>
        /// Binds the specified rec.
        /// </summary>
        /// <param name="rec">The rec.</param>
        public void Bind(SqlDataReader rec)
        {
            ((IDbDataReaderBindable)this).Bind(rec);
        }

        #endregion

        #region IDbDataReaderBindable Members

        void IDbDataReaderBindable.Bind(System.Data.Common.DbDataReader rec)
        {
            // Assigns through the public setters, so each value that differs raises both change
            // events. Reader columns are looked up by the property names. Nullable columns use
            // GetNullableT, so NULL becomes null instead of a default value.
            Id = SqlReaderBindingHelper.GetT<Int32>(rec, "Id");
            NetBIOSName = SqlReaderBindingHelper.GetT<String>(rec, "NetBIOSName");
            DnsName = SqlReaderBindingHelper.GetT<String>(rec, "DnsName");
            Description = SqlReaderBindingHelper.GetT<String>(rec, "Description");
            CN = SqlReaderBindingHelper.GetT<String>(rec, "CN");
            ExternalId = SqlReaderBindingHelper.GetT<String>(rec, "ExternalId");
            Enabled = SqlReaderBindingHelper.GetT<Boolean>(rec, "Enabled");
            StateMask = SqlReaderBindingHelper.GetT<Int32>(rec, "StateMask");
            // Configuration is parsed only when the column text is non-empty. For NULL or "", the
            // property keeps its current value, which is null on a fresh instance. Text that is
            // not well-formed XML makes XElement.Parse throw partway through binding, after the
            // earlier columns are already assigned.
            string conf = SqlReaderBindingHelper.GetT<String>(rec, "Configuration");
            if (!string.IsNullOrEmpty(conf))
            Configuration = XElement.Parse(conf);
            ConfigurationDate = SqlReaderBindingHelper.GetNullableT<DateTime>(rec, "ConfigurationDate");
            ParentObjectId = SqlReaderBindingHelper.GetT<String>(rec, "ParentObjectId");
            CacheEnabled = SqlReaderBindingHelper.GetT<Boolean>(rec, "CacheEnabled");
            CacheVersion = SqlReaderBindingHelper.GetT<Int64>(rec, "CacheVersion");
            ServerId = SqlReaderBindingHelper.GetNullableT<Int32>(rec, "ServerId");
            CreatedDate = SqlReaderBindingHelper.GetNullableT<DateTime>(rec, "CreatedDate");
            ModifiedDate = SqlReaderBindingHelper.GetNullableT<DateTime>(rec, "ModifiedDate");
            DeletedDate = SqlReaderBindingHelper.GetNullableT<DateTime>(rec, "DeletedDate");
            // The raw rowversion bytes are wrapped in a Binary so they match the type used by the
            // LINQ to SQL mapping.
            Version = new Binary(SqlReaderBindingHelper.GetT<Byte[]>(rec, "Version"));
            LastActivityDate = SqlReaderBindingHelper.GetNullableT<DateTime>(rec, "LastActivityDate");
            OSName = SqlReaderBindingHelper.GetT<String>(rec, "OSName");
            OSVersion = SqlReaderBindingHelper.GetT<String>(rec, "OSVersion");
            Platform = SqlReaderBindingHelper.GetT<String>(rec, "Platform");
            ClientVersion = SqlReaderBindingHelper.GetT<String>(rec, "ClientVersion");
            // The stored integers are read as they are. The enum views below are computed on each
            // read and are not stored.
            ActualAuthenticate = SqlReaderBindingHelper.GetT<Int32>(rec, "ActualAuthenticate");
            ActualClientVersion = SqlReaderBindingHelper.GetT<Int32>(rec, "ActualClientVersion");
            InactivityDaysCount = SqlReaderBindingHelper.GetNullableT<Int32>(rec, "InactivityDaysCount");
            AccountSystemId = SqlReaderBindingHelper.GetNullableT<Int32>(rec, "AccountSystemId");
	    }
        #endregion

        [IgnoreDataMember]
        public EWorkstationActualAuthenticateStatus ActualAuthenticateStatus
        {
            get
            {
                // A plain cast: an integer that matches no named member still converts, producing
                // an unnamed enum value instead of throwing. IgnoreDataMember keeps this view out
                // of serialization, because the underlying int is already serialized.
                return (EWorkstationActualAuthenticateStatus)ActualAuthenticate;
            }
        }

        [IgnoreDataMember]
        public EWorkstationActualClientVersionStatus ActualClientVersionStatus
        {
            get
            {
                return (EWorkstationActualClientVersionStatus)ActualClientVersion;
            }
        }

        /// <summary>
        /// Gets the free drive letters.
        /// </summary>
        /// <value>The free drive letters.</value>
        public string[] FreeDriveLetters
        {
			get
			{
				// Returns null when there is no Configuration, no FreeDriveLetters child, or the
				// child has empty text. Otherwise the text is split on ';' with empty entries
				// kept. For example, "E;F;" gives the three entries "E", "F" and "".
				if (Configuration == null)
					return null;

				const string nodeName = FreeDriveLettersConfig;
				var node = Configuration.Element(nodeName);
				return (node != null && !String.IsNullOrEmpty(node.Value)) ? node.Value.Split(new[] { ';' }) : null;
			}
        }

        /// <summary>
        /// Gets the last logged on users SIDs.
        /// </summary>
        /// <value>The last logged on users SI ds.</value>
        public string[] LastLoggedOnUsersSIDs
        {
			get
			{
				if (Configuration == null)
					return null;

				const string nodeName = LastLoggedOnUsersConfig;
				var node = Configuration.Element(nodeName);
				// Only null is checked here, not empty text. An empty LastLoggedOnUsers element
				// therefore yields a one-entry array holding "" rather than null, unlike
				// FreeDriveLetters. A missing element or a missing Configuration still yields
				// null.
				return (node != null && node.Value != null) ? node.Value.Split(new[] { ';' }) : null;
			}
        }

		/// <summary>
		/// Caches the result of the first HotAlerts read. The field is not a data member, so a
		/// deserialized copy starts with no cache.
		/// </summary>
		private string[] _hotAlerts;        
        /// <summary>
        /// Gets the hot alerts.
        /// </summary>
        /// <value>The hot alerts.</value>
        public string[] HotAlerts
        {
			get
			{
				// Once computed, the array is reused for the life of the instance. Assigning
				// Configuration later does not recompute it, so the alert reflects Configuration
				// as it was at the first read.
				if (_hotAlerts != null)
					return _hotAlerts;

				var alerts = new List<string>();
				// A missing Configuration is the only condition checked. It adds one localized
				// NoClientConfiguration message; otherwise the result is an empty array, not null.
				if (Configuration == null)
				{
                    alerts.Add(LocalizedEnumConverter.ConvertToString(AlertMessageType.NoClientConfiguration));
				}

				_hotAlerts = alerts.ToArray();
				return _hotAlerts;
			}
        }

	}
}
