/*
 * Maps one row of dbo.MaintenanceOperation for LINQ to SQL and also serves as a WCF data contract,
 * raising change notifications from every column setter so a DataContext can track edits. The
 * operation owns a one-to-many set of MaintenancePlanItem rows, whose attach and detach callbacks
 * point each item back at this operation. A serializing flag, set and cleared by the serialization
 * callbacks, lets the item set go out as null when it was never loaded. Initialize has to run both
 * in the constructor and before deserialization, since the item set is not created anywhere else.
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

namespace MelmeLin.Admin.Interfaces.Maintenance
{
	[Table(Name="dbo.MaintenanceOperation")]
	[DataContract]
	public class MaintenanceOperation : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance is enough because the changing event never names the property, so no
		/// allocation is needed per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private string _Code;
		
		private string _Name;
		
		private string _Description;
		
		private System.Xml.Linq.XElement _ParametersPattern;
		
		private EntitySet<MaintenancePlanItem> _MaintenancePlanItems;

        public MaintenanceOperation()
		{
			// Creates the item set with its callbacks; without it the MaintenancePlanItems getter
			// and setter would dereference a null field.
			this.Initialize();
		}

        /// <summary>
        /// Fixed integer identifiers kept on the type; the numbering skips 3 and 4.
        /// </summary>
        public const int EAP_ACCOUNT_SYNCHRONIZATION = 1;
        public const int EAP_CHECK_CERT = 2;
        public const int EAP_CHECK_EXPIRED_MASTER_KEY = 5;
        public const int EAP_CHECK_IDLE_USER = 6;
        public const int EAP_CHECK_IDLE_WORKSTATION = 7;
        public const int EAP_CHECK_LICENSE = 8;
        public const int EAP_CHECK_PROFILES = 9;
        public const int EAP_LOG_ROTATION = 10;
		
        /// <summary>
        /// The database generates the identity, and AutoSync.OnInsert copies the new value back
        /// into _Id after an insert is submitted.
        /// </summary>
        [Column(Storage = "_Id", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        [DataMember(Order=1)]
        public int Id
        {
            get { return this._Id; }
            set
            {
                // Setting the same value raises nothing. Otherwise changing fires before the field
                // moves, so a tracking DataContext can record the old state, and changed fires
                // after.
                if ((this._Id != value))
                {
                    this.SendPropertyChanging();
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }

        [Column(Storage = "_Code", DbType = "NVarChar(250) NOT NULL", CanBeNull = false)]
        [DataMember(Order=2)]
        public string Code
        {
            get { return this._Code; }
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

        [Column(Storage = "_Name", DbType = "NVarChar(500) NOT NULL", CanBeNull = false)]
        [DataMember(Order=3)]
        public string Name
        {
            get { return this._Name; }
            set
            {
                if ((this._Name != value))
                {
                    this.SendPropertyChanging();
                    this._Name = value;
                    this.SendPropertyChanged("Name");
                }
            }
        }

        [Column(Storage = "_Description", DbType = "NVarChar(500)")]
        [DataMember(Order=4)]
        public string Description
        {
            get { return this._Description; }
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

        /// <summary>
        /// UpdateCheck.Never keeps this XML column out of the optimistic concurrency check on
        /// updates. The setter compares XElement references, so assigning a new element with equal
        /// content still counts as a change.
        /// </summary>
        [Column(Storage = "_ParametersPattern", DbType = "Xml", UpdateCheck = UpdateCheck.Never)]
        [DataMember(Order=5)]
        public System.Xml.Linq.XElement ParametersPattern
        {
            get { return this._ParametersPattern; }
            set
            {
                if ((this._ParametersPattern != value))
                {
                    this.SendPropertyChanging();
                    this._ParametersPattern = value;
                    this.SendPropertyChanged("ParametersPattern");
                }
            }
        }

        /// <summary>
        /// True only between OnSerializing and OnSerialized; read by the MaintenancePlanItems
        /// getter.
        /// </summary>
        private bool serializing = false;
		
        [Association(Name = "MaintenanceOperation_MaintenancePlanItem", Storage = "_MaintenancePlanItems", ThisKey = "Id", OtherKey = "MaintenanceOperationId")]
        [DataMember(Order=6, EmitDefaultValue=false)]
        public EntitySet<MaintenancePlanItem> MaintenancePlanItems
        {
            get
            {
                // While serializing, an unloaded set is reported as null instead of being
                // enumerated, which would trigger a deferred load. Because of
                // EmitDefaultValue=false, the member is then left out of the output entirely.
                if (this.serializing && !this._MaintenancePlanItems.HasLoadedOrAssignedValues)
                    return null;
                else
                    return this._MaintenancePlanItems;
            }
            // Assign replaces the set's contents, running the attach and detach callbacks for
            // items added and removed.
            set { this._MaintenancePlanItems.Assign(value); }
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
		
		private void attach_MaintenancePlanItems(MaintenancePlanItem entity)
		{
			// Signals a change on this operation, then sets the item's MaintenanceOperation
			// back-reference to this one.
			this.SendPropertyChanging();
			entity.MaintenanceOperation = this;
		}
		
		private void detach_MaintenancePlanItems(MaintenancePlanItem entity)
		{
			this.SendPropertyChanging();
			// Clears the item's back-reference after it leaves the set.
			entity.MaintenanceOperation = null;
		}

        private void Initialize()
        {
            // The two delegates are what keep each item's MaintenanceOperation in step with
            // membership in this set.
            this._MaintenancePlanItems = new EntitySet<MaintenancePlanItem>(new Action<MaintenancePlanItem>(this.attach_MaintenancePlanItems), new Action<MaintenancePlanItem>(this.detach_MaintenancePlanItems));
        }

        [System.Runtime.Serialization.OnDeserializing, EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // DataContractSerializer does not run constructors, so the item set must be rebuilt
            // here or the deserialized object would hold a null set.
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
	}
}
