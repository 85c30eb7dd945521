/*
 * Maps one row of dbo.MaintenancePlanResult for LINQ to SQL and exposes it as a WCF data contract,
 * holding a plan run's timing, result code, error counts and XML report. Three foreign-key columns
 * each pair with an EntityRef. Once the related entity is loaded or assigned, the raw key can no
 * longer be changed, and the MaintenancePlan setter keeps both sides of its association and the
 * key column in step. Application and EventCategoryOld are serialized only if already loaded,
 * under the same serializing flag pattern as the other entities, while MaintenancePlan is never
 * serialized. EventType turns the counts and result code into a severity, and SortParameters lists
 * the columns offered for sorting.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.Linq.SqlClient;
using System.Linq.Expressions;
using MelmeLin.Common.SmartList;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Admin.Interfaces.Maintenance;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
	[Table(Name="dbo.MaintenancePlanResult")]
	[DataContract]
	public class MaintenancePlanResult : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _MaintenancePlanId;
		
		private System.Guid _MaintenancePlanGuid;
		
		private System.Guid _ProcessGuid;
		
		private System.DateTime _StartDate;
		
		private System.DateTime _EndDate;
		
		private int _RunResult;
		
		private int _ErrorCount;
		
		private int _FatalErrorCount;
		
		private System.Xml.Linq.XElement _Report;
		
		private System.Nullable<System.Guid> _ApplicationId;
		
		private string _EventCategoryCode;
		
		private string _Hostname;
		
		private EntityRef<Application> _Application;
		
		private EntityRef<EventCategoryOld> _EventCategory;
		
		private EntityRef<MaintenancePlan> _MaintenancePlan;

        public MaintenancePlanResult()
		{
			this.Initialize();
		}
		
		/// <summary>
		/// Id and StartDate both carry IsPrimaryKey, so LINQ to SQL identifies a row by the pair,
		/// not by Id alone.
		/// </summary>
		[Column(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        [DataMember(Order=1)]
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
		
		[Column(Storage="_MaintenancePlanId", DbType="Int NOT NULL")]
        [DataMember(Order=2)]
		public int MaintenancePlanId
		{
			get
			{
				return this._MaintenancePlanId;
			}
			set
			{
				if ((this._MaintenancePlanId != value))
				{
					// Once the MaintenancePlan reference has been loaded or assigned, changing the
					// raw key throws ForeignKeyReferenceAlreadyHasValueException; change the plan
					// through the MaintenancePlan property instead.
					if (this._MaintenancePlan.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._MaintenancePlanId = value;
					this.SendPropertyChanged("MaintenancePlanId");
				}
			}
		}
		
		[Column(Storage="_MaintenancePlanGuid", DbType="UniqueIdentifier NOT NULL")]
        [DataMember(Order=3)]
		public System.Guid MaintenancePlanGuid
		{
			get
			{
				return this._MaintenancePlanGuid;
			}
			set
			{
				if ((this._MaintenancePlanGuid != value))
				{
					this.SendPropertyChanging();
					this._MaintenancePlanGuid = value;
					this.SendPropertyChanged("MaintenancePlanGuid");
				}
			}
		}
		
		[Column(Storage="_ProcessGuid", DbType="UniqueIdentifier NOT NULL")]
        [DataMember(Order=4)]
		public System.Guid ProcessGuid
		{
			get
			{
				return this._ProcessGuid;
			}
			set
			{
				if ((this._ProcessGuid != value))
				{
					this.SendPropertyChanging();
					this._ProcessGuid = value;
					this.SendPropertyChanged("ProcessGuid");
				}
			}
		}
		
		[Column(Storage="_StartDate", DbType="DateTime NOT NULL", IsPrimaryKey=true)]
        [DataMember(Order=5)]
		public System.DateTime StartDate
		{
			get
			{
				return this._StartDate;
			}
			set
			{
				if ((this._StartDate != value))
				{
					this.SendPropertyChanging();
					this._StartDate = value;
					this.SendPropertyChanged("StartDate");
				}
			}
		}
		
		[Column(Storage="_EndDate", DbType="DateTime NOT NULL")]
        [DataMember(Order=6)]
		public System.DateTime EndDate
		{
			get
			{
				return this._EndDate;
			}
			set
			{
				if ((this._EndDate != value))
				{
					this.SendPropertyChanging();
					this._EndDate = value;
					this.SendPropertyChanged("EndDate");
				}
			}
		}
		
		[Column(Storage="_RunResult", DbType="Int NOT NULL")]
        [DataMember(Order=7)]
		public int RunResult
		{
			get
			{
				return this._RunResult;
			}
			set
			{
				if ((this._RunResult != value))
				{
					this.SendPropertyChanging();
					this._RunResult = value;
					this.SendPropertyChanged("RunResult");
				}
			}
		}
		
		[Column(Storage="_ErrorCount", DbType="Int NOT NULL")]
        [DataMember(Order=8)]
		public int ErrorCount
		{
			get
			{
				return this._ErrorCount;
			}
			set
			{
				if ((this._ErrorCount != value))
				{
					this.SendPropertyChanging();
					this._ErrorCount = value;
					this.SendPropertyChanged("ErrorCount");
				}
			}
		}
		
		[Column(Storage="_FatalErrorCount", DbType="Int NOT NULL")]
        [DataMember(Order=9)]
		public int FatalErrorCount
		{
			get
			{
				return this._FatalErrorCount;
			}
			set
			{
				if ((this._FatalErrorCount != value))
				{
					this.SendPropertyChanging();
					this._FatalErrorCount = value;
					this.SendPropertyChanged("FatalErrorCount");
				}
			}
		}
		
		[Column(Storage="_Report", DbType="Xml", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=10)]
		public System.Xml.Linq.XElement Report
		{
			get
			{
				return this._Report;
			}
			set
			{
				if ((this._Report != value))
				{
					this.SendPropertyChanging();
					this._Report = value;
					this.SendPropertyChanged("Report");
				}
			}
		}
		
		[Column(Storage="_ApplicationId", DbType="UniqueIdentifier")]
        [DataMember(Order=11)]
		public System.Nullable<System.Guid> ApplicationId
		{
			get
			{
				return this._ApplicationId;
			}
			set
			{
				if ((this._ApplicationId != value))
				{
					// Same guard as MaintenancePlanId: the nullable key can only be set while the
					// Application reference is untouched.
					if (this._Application.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ApplicationId = value;
					this.SendPropertyChanged("ApplicationId");
				}
			}
		}
		
		[Column(Storage="_EventCategoryCode", DbType="NVarChar(200)")]
        [DataMember(Order=12)]
		public string EventCategoryCode
		{
			get
			{
				return this._EventCategoryCode;
			}
			set
			{
				if ((this._EventCategoryCode != value))
				{
					// The key matches EventCategoryOld on Code, a string, so a null here means no
					// category.
					if (this._EventCategory.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._EventCategoryCode = value;
					this.SendPropertyChanged("EventCategoryCode");
				}
			}
		}
		
		[Column(Storage="_Hostname", DbType="NVarChar(256)")]
        [DataMember(Order=13)]
		public string Hostname
		{
			get
			{
				return this._Hostname;
			}
			set
			{
				if ((this._Hostname != value))
				{
					this.SendPropertyChanging();
					this._Hostname = value;
					this.SendPropertyChanged("Hostname");
				}
			}
		}
		
		[Association(Name="Application_MaintenancePlanResult", Storage="_Application", ThisKey="ApplicationId", OtherKey="Id", IsForeignKey=true)]
        [DataMember(Order=14, EmitDefaultValue=false)]
		public Application Application
		{
			get
			{
                // While serializing, an unloaded reference is returned as null, so no deferred
                // load runs and EmitDefaultValue=false drops the member from the output.
                if (this.serializing && !this._Application.HasLoadedOrAssignedValue)
                    return null;
                else
				    return this._Application.Entity;
			}
			set
			{
				// Compares by reference through object casts. This setter only swaps the reference
				// and raises notifications; it does not write ApplicationId itself.
				if (((object)this._Application.Entity != (object)value))
				{
					this.SendPropertyChanging();
					this._Application.Entity = value;
					this.SendPropertyChanged("Application");
				}
			}
		}

        [Association(Name = "EventCategoryOld_MaintenancePlanResult", Storage = "_EventCategory", ThisKey = "EventCategoryCode", OtherKey = "Code", IsForeignKey = true)]
        [DataMember(Order=15, EmitDefaultValue=false)]
		public EventCategoryOld EventCategoryOld
		{
			get
			{
                if (this.serializing && !this._EventCategory.HasLoadedOrAssignedValue)
                    return null;
                else
    				return this._EventCategory.Entity;
			}
			set
			{
				if (((object)this._EventCategory.Entity != (object)value))
				{
					this.SendPropertyChanging();
					this._EventCategory.Entity = value;
					this.SendPropertyChanged("EventCategoryOld");
				}
			}
		}

        /// <summary>
        /// Set by OnSerializing and cleared by OnSerialized; the Application and EventCategoryOld
        /// getters read it.
        /// </summary>
        private bool serializing = false;

		/// <summary>
		/// No DataMember attribute, so the plan entity never travels over the wire; clients get
		/// MaintenancePlanId and MaintenancePlanName instead.
		/// </summary>
		[Association(Name="MaintenancePlan_MaintenancePlanResult", Storage="_MaintenancePlan", ThisKey="MaintenancePlanId", OtherKey="Id", IsForeignKey=true)]
		public MaintenancePlan MaintenancePlan
		{
			get
			{
				return this._MaintenancePlan.Entity;
			}
			set
			{
				MaintenancePlan previousValue = this._MaintenancePlan.Entity;
				// The second test makes the first assignment run even when the value equals the
				// current one, for example null onto a never-loaded reference.
				if (((previousValue != value) 
							|| (this._MaintenancePlan.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing the reference before Remove matters: if Remove calls back into
						// this setter with null, previousValue is already null and the reference
						// counts as assigned, so the condition fails and nothing repeats.
						this._MaintenancePlan.Entity = null;
						previousValue.MaintenancePlanResults.Remove(this);
					}
					this._MaintenancePlan.Entity = value;
					if ((value != null))
					{
						value.MaintenancePlanResults.Add(this);
						// The key field is written directly, bypassing the MaintenancePlanId guard
						// that would otherwise throw now that the reference is assigned; no
						// MaintenancePlanId change event is raised. Assigning a plan with Id 7
						// stores 7.
						this._MaintenancePlanId = value.Id;
					}
					else
					{
						// Detaching from any plan leaves the key at 0.
						this._MaintenancePlanId = default(int);
					}
					this.SendPropertyChanged("MaintenancePlan");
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
			// Called from the constructor and from OnDeserializing, since deserialization skips
			// the constructor and the references must start empty.
			this._Application = default(EntityRef<Application>);
			this._EventCategory = default(EntityRef<EventCategoryOld>);
			this._MaintenancePlan = default(EntityRef<MaintenancePlan>);
		}

        /// <summary>
        /// Has no Column attribute, so it is not stored in the table and is carried only in the
        /// data contract. Having no Order, it is written before the ordered members.
        /// </summary>
        [DataMember]
        public string MaintenancePlanName { get; set; }

        [System.Runtime.Serialization.OnDeserializing, EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

        [System.Runtime.Serialization.OnSerializing, EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            this.serializing = true;
        }

        [System.Runtime.Serialization.OnSerialized, EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            this.serializing = false;
        }

        public EventType EventType
        {
            get
            {
                // Fatal errors take precedence. FatalErrorCount 1 with RunResult 11 gives Error;
                // FatalErrorCount 0 with RunResult 11 or 0 gives Warning; RunResult 1 with no
                // fatal errors gives Info. ErrorCount is never consulted.
                if (FatalErrorCount > 0 || RunResult == 100)
                    return EventType.Error;
                if (RunResult == 11 || RunResult == 0)
                    return EventType.Warning;
                return EventType.Info;
            }
        }

        /// <summary>
        /// Offers a single sortable column, StartDate, paired with the localized message used as
        /// its label.
        /// </summary>
        public static readonly SortPropertyInfo[] SortParameters = new SortPropertyInfo[]
        {
            new SortPropertyInfo("StartDate", Messages.I_EAP_MP_PLAN_RUN_TIME),
        };
	}
}
