/*
 * Maps the dbo.Application table for LINQ to SQL and also serves as a data contract, so one object
 * can be tracked by a DataContext and sent over the wire. Each scalar setter raises
 * PropertyChanging before it stores a new value and PropertyChanged after, and change tracking
 * relies on these events to learn the row is dirty. MaintenancePlans is an EntitySet whose add and
 * remove callbacks keep each plan's back reference pointing at this object. The serialization
 * callbacks rebuild that EntitySet before deserialization and, while serializing, hide a
 * collection that was never loaded.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Maintenance;
using SYRERIX.Common;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Application")]
    [global::System.Runtime.Serialization.DataContractAttribute()]
    public class Application : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// Shared by every SendPropertyChanging call; its empty property name tells listeners only
        /// that something on this object is about to change, not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private System.Guid _Id;
        
        private string _FullName;
        
        private string _Title;
        
        private string _Version;
        
        private System.DateTime _CreatedDate;
        
        private System.Nullable<System.DateTime> _ModifiedDate;
        
        private System.Nullable<System.DateTime> _DeletedDate;
        
        private EntitySet<MaintenancePlan> _MaintenancePlans;

        /// <summary>
        /// True only between OnSerializing and OnSerialized; the MaintenancePlans getter reads it
        /// so that it does not hand back an unloaded collection during serialization.
        /// </summary>
        private bool serializing;

        public Application()
        {
            this.Initialize();
        }
        
        /// <summary>
        /// The key is a Guid with no database-generated flag, so its value is assigned in code
        /// before the row is inserted.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
        [DataMemberAttribute(Order = 1)]
        public System.Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                // An unchanged value raises no events, so assigning the same Id again leaves the
                // entity unmarked; every setter below follows the same rule.
                if ((this._Id != value))
                {
                    this.SendPropertyChanging();
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FullName", DbType="NVarChar(255)")]
        [DataMemberAttribute(Order = 2)]
        public string FullName
        {
            get
            {
                return this._FullName;
            }
            set
            {
                if ((this._FullName != value))
                {
                    this.SendPropertyChanging();
                    this._FullName = value;
                    this.SendPropertyChanged("FullName");
                }
            }
        }
        
        /// <summary>
        /// CanBeNull=false matches the NOT NULL column; unlike FullName, a null Title is rejected
        /// when the row is written.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Title", DbType="NVarChar(128) NOT NULL", CanBeNull=false)]
        [DataMemberAttribute(Order = 3)]
        public string Title
        {
            get
            {
                return this._Title;
            }
            set
            {
                if ((this._Title != value))
                {
                    this.SendPropertyChanging();
                    this._Title = value;
                    this.SendPropertyChanged("Title");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Version", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        [DataMemberAttribute(Order = 4)]
        public string Version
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", DbType="DateTime NOT NULL")]
        [DataMemberAttribute(Order = 5)]
        public System.DateTime CreatedDate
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedDate", DbType="DateTime")]
        [DataMemberAttribute(Order = 6)]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeletedDate", DbType="DateTime")]
        [DataMemberAttribute(Order = 7)]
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
        /// One-to-many link that matches this Id against each plan's ApplicationId. With
        /// EmitDefaultValue=false, a null returned by the getter during serialization leaves the
        /// member out of the output entirely.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Application_MaintenancePlan", Storage="_MaintenancePlans", ThisKey="Id", OtherKey="ApplicationId")]
        [DataMemberAttribute(Order = 8, EmitDefaultValue = false)]
        public EntitySet<MaintenancePlan> MaintenancePlans
        {
            get
            {
                // Reading an unloaded EntitySet would start a deferred load; returning null
                // instead keeps serialization from querying the database and sends only plans that
                // were already loaded or assigned.
                if (serializing && !_MaintenancePlans.HasLoadedOrAssignedValues)
                {
                    return null;
                }
        
                return this._MaintenancePlans;
            }
            set
            {
                // Assign replaces the set's contents rather than the EntitySet instance, so the
                // attach and detach callbacks wired in Initialize stay attached.
                this._MaintenancePlans.Assign(value);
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
        /// Called by the EntitySet when a plan is added; setting the plan's Application keeps both
        /// sides of the relation consistent, and the changing notice marks this parent as modified.
        /// </summary>
        private void attach_MaintenancePlans(MaintenancePlan entity)
        {
            this.SendPropertyChanging();
            entity.Application = this;
        }
        
        /// <summary>
        /// Counterpart for removal: clearing the plan's Application drops its link to this parent.
        /// </summary>
        private void detach_MaintenancePlans(MaintenancePlan entity)
        {
            this.SendPropertyChanging();
            entity.Application = null;
        }

        private void Initialize()
        {
            // Must run before MaintenancePlans is touched; the constructor and OnDeserializing
            // both call it because DataContract deserialization skips constructors.
            this._MaintenancePlans = new EntitySet<MaintenancePlan>(new Action<MaintenancePlan>(this.attach_MaintenancePlans), new Action<MaintenancePlan>(this.detach_MaintenancePlans));
        }

        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        [OnSerializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            // Set before the serializer reads members and cleared in OnSerialized once it has
            // finished.
            serializing = true;
        }

        [OnSerialized]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            serializing = false;
        }

    }
}
#pragma warning restore 1591
