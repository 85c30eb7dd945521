/*
 * Maps the dbo.MaintenancePlanItems table for LINQ to SQL and also serves as a data contract,
 * linking one maintenance plan to one maintenance operation with an execution order, failure
 * policy, state mask, optional server and XML parameters. Scalar setters raise PropertyChanging
 * and PropertyChanged only when the value actually changes, which feeds the DataContext's change
 * tracking. The two EntityRef associations keep the integer foreign keys and the related objects'
 * MaintenancePlanItems collections in step. On top of the mapped columns, TypedParameters parses
 * the Parameters XML into a cached array, AcceptTypedParameters writes that array back as XML, and
 * RolbackItemParameters restores earlier XML and drops the cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml.Linq;
using SYRERIX.Common;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MaintenancePlanItems")]
    [global::System.Runtime.Serialization.DataContractAttribute()]
    public class MaintenancePlanItem : INotifyPropertyChanging, INotifyPropertyChanged, IEntityBase, IAuditableEntity
    {
        
        /// <summary>
        /// One instance shared by all change notices; the empty name tells listeners only that this
        /// item is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        private int _Id;
        
        private int _MaintenancePlanId;
        
        private int _MaintenanceOperationId;
        
        private int _ExecutionOrder;
        
        private int _FailurePolicy;
        
        private System.Xml.Linq.XElement _Parameters;
        
        private int _StateMask;
        
        private System.Nullable<int> _ServerId;
        
        private System.Nullable<System.DateTime> _CreatedDate;
        
        private System.Nullable<System.DateTime> _ModifiedDate;
        
        private System.Nullable<System.DateTime> _DeletedDate;
        
        private global::System.Data.Linq.Binary _Version;
        
        private EntityRef<MaintenanceOperation> _MaintenanceOperation;
        
        /// <summary>
        /// Hold the related rows; the integer key fields above are the stored columns, and the
        /// association setters keep these references in step with them.
        /// </summary>
        private EntityRef<MaintenancePlan> _MaintenancePlan;

        public const int DefaultFailurePolicy = 1;

        public MaintenancePlanItem()
        {
            this.Initialize();
        }
        
        /// <summary>
        /// Identity column filled in by the database: AutoSync.OnInsert copies the generated value
        /// back into Id after the insert, so a new item reads 0 until it is submitted.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true, UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 1)]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MaintenancePlanId", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 2)]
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
                    // Once the MaintenancePlan reference has been loaded or assigned, the key can
                    // change only through that property; writing the raw id would leave the object
                    // and the key disagreeing, so the setter throws instead.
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MaintenanceOperationId", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 3)]
        public int MaintenanceOperationId
        {
            get
            {
                return this._MaintenanceOperationId;
            }
            set
            {
                if ((this._MaintenanceOperationId != value))
                {
                    // Same guard as MaintenancePlanId: after MaintenanceOperation is loaded or
                    // assigned, change the operation through the reference.
                    if (this._MaintenanceOperation.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._MaintenanceOperationId = value;
                    this.SendPropertyChanged("MaintenanceOperationId");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExecutionOrder", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 4)]
        public int ExecutionOrder
        {
            get
            {
                return this._ExecutionOrder;
            }
            set
            {
                if((this._ExecutionOrder != value))
                {
                    this.SendPropertyChanging();
                    this._ExecutionOrder = value;
                    this.SendPropertyChanged("ExecutionOrder");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FailurePolicy", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 5)]
        public int FailurePolicy
        {
            get
            {
                return this._FailurePolicy;
            }
            set
            {
                if ((this._FailurePolicy != value))
                {
                    this.SendPropertyChanging();
                    this._FailurePolicy = value;
                    this.SendPropertyChanged("FailurePolicy");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Parameters", DbType="Xml NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 6)]
        public System.Xml.Linq.XElement Parameters
        {
            get
            {
                return this._Parameters;
            }
            set
            {
                // XElement does not overload equality, so this compares references: assigning a
                // new element with identical content still raises both events and marks the item
                // changed.
                if ((this._Parameters != value))
                {
                    this.SendPropertyChanging();
                    // TypedParameters is not cleared here, so a cached array keeps reflecting the
                    // earlier XML until RolbackItemParameters resets it.
                    this._Parameters = value;
                    this.SendPropertyChanged("Parameters");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StateMask", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 7)]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerId", DbType="Int", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 8)]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 9)]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModifiedDate", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 10)]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeletedDate", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 11)]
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
        /// SQL Server rowversion, regenerated by the database on each write; AutoSync.Always
        /// reloads it after inserts and updates, and because every other column is marked
        /// UpdateCheck.Never, this column alone decides whether an update hits a concurrency
        /// conflict.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Version", AutoSync=AutoSync.Always, DbType="rowversion NOT NULL", CanBeNull=false, IsDbGenerated=true, IsVersion=true, UpdateCheck=UpdateCheck.Never)]
        [DataMemberAttribute(Order = 12)]
        public global::System.Data.Linq.Binary Version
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
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MaintenanceOperation_MaintenancePlanItem", Storage="_MaintenanceOperation", ThisKey="MaintenanceOperationId", OtherKey="Id", IsForeignKey=true)]
        public MaintenanceOperation MaintenanceOperation
        {
            get
            {
                return this._MaintenanceOperation.Entity;
            }
            set
            {
                MaintenanceOperation previousValue = this._MaintenanceOperation.Entity;
                // Also runs when the values are equal but the reference was never loaded or
                // assigned, so the first assignment, even of null, marks the reference as assigned
                // and syncs the key.
                if (((previousValue != value) 
                            || (this._MaintenanceOperation.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The reference is cleared before the item is removed from the old
                        // operation's collection, so if that removal sets this property back to
                        // null, the re-entrant call sees no change and returns.
                        this._MaintenanceOperation.Entity = null;
                        previousValue.MaintenancePlanItems.Remove(this);
                    }
                    this._MaintenanceOperation.Entity = value;
                    if ((value != null))
                    {
                        value.MaintenancePlanItems.Add(this);
                        // The key is copied from the new operation's Id without going through its
                        // guarded setter; for example, assigning an operation with Id 7 sets
                        // MaintenanceOperationId to 7.
                        this._MaintenanceOperationId = value.Id;
                    }
                    else
                    {
                        // A null operation leaves the key at 0 rather than keeping the old id.
                        this._MaintenanceOperationId = default(int);
                    }
                    this.SendPropertyChanged("MaintenanceOperation");
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MaintenancePlan_MaintenancePlanItem", Storage="_MaintenancePlan", ThisKey="MaintenancePlanId", OtherKey="Id", IsForeignKey=true)]
        public MaintenancePlan MaintenancePlan
        {
            get
            {
                return this._MaintenancePlan.Entity;
            }
            set
            {
                MaintenancePlan previousValue = this._MaintenancePlan.Entity;
                // Same pattern as MaintenanceOperation: detach from the old plan's
                // MaintenancePlanItems, attach to the new one, and copy its Id into
                // MaintenancePlanId, or 0 when set to null.
                if (((previousValue != value) 
                            || (this._MaintenancePlan.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._MaintenancePlan.Entity = null;
                        previousValue.MaintenancePlanItems.Remove(this);
                    }
                    this._MaintenancePlan.Entity = value;
                    if ((value != null))
                    {
                        value.MaintenancePlanItems.Add(this);
                        this._MaintenancePlanId = value.Id;
                    }
                    else
                    {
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
            // EntityRef is a struct; resetting it to default leaves both references unloaded and
            // unassigned, so the key setters accept values again and the association setters treat
            // the next assignment as the first.
            this._MaintenanceOperation = default(EntityRef<MaintenanceOperation>);
            this._MaintenancePlan = default(EntityRef<MaintenancePlan>);
        }

        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // DataContract deserialization bypasses the constructor, so this resets the references
            // before any members are read.
            Initialize();
        }

        #region Additional Contracts

        /// <summary>
        /// Cache behind TypedParameters; it is not a data member, so it is null after
        /// deserialization and is rebuilt from Parameters on the first read.
        /// </summary>
        private MaintenancePlanItemParameter[] _typedParameters;

        /// <summary>
        /// Serialized with the item but not mapped to any column, so the DataContext neither loads
        /// nor saves it.
        /// </summary>
        [DataMember]
        public Guid MaintenancePlanGlobalId { get; set; }

        [DataMember]
        public string MaintenanceOperationCode { get; set; }


        public MaintenancePlanItemParameter[] TypedParameters
        {
            get
            {
                // Built once per cache lifetime; later reads return the same array, so edits to
                // its elements persist until AcceptTypedParameters writes them back or
                // RolbackItemParameters discards them.
                if (_typedParameters == null)
                {
                    XElement pr = this.Parameters;
                    if (pr == null)
                    {
                        // With no XML at all, the item gets a single default parameter from
                        // GetEnabledParameter; an empty Parameters element, by contrast, yields an
                        // empty array.
                        _typedParameters = new MaintenancePlanItemParameter[] { MaintenancePlanItemParameter.GetEnabledParameter() };
                    }
                    else
                    {
                        // Elements() is enumerated twice, once to size the array and once to fill
                        // it in document order; for example, three child elements give an array of
                        // length 3 with indexes 0 to 2.
                        _typedParameters = new MaintenancePlanItemParameter[pr.Elements().Count()];
                        int j = 0;
                        foreach (XElement xElement in pr.Elements())
                        {
                            _typedParameters[j] = new MaintenancePlanItemParameter(xElement);
                            j++;
                        }
                    }
                }
                return _typedParameters;
            }
        }

        public void AcceptTypedParameters()
        {
            // A fresh root is built each time, so the setter's reference check always sees a
            // change and the item is marked modified even if the content is the same.
            var parametersXml = new XElement("Parameters");
            // Reading TypedParameters here builds the cache if needed, so with null Parameters
            // this writes one element for the enabled default.
            foreach (var pr in this.TypedParameters)
            {
                parametersXml.Add(pr.ConvertToXmlParameter());
            }
            // The cache is left in place, so TypedParameters keeps returning the same objects that
            // produced this XML.
            this.Parameters = parametersXml;
        }

        public void RolbackItemParameters(XElement originalParameters)
        {
            // Puts back XML saved by the caller and drops the cache, so the next TypedParameters
            // read reparses that XML instead of returning edited objects; passing null leads to
            // the single enabled default on that read.
            this.Parameters = originalParameters;
            this._typedParameters = null;
        }

        #endregion

    }
}
#pragma warning restore 1591
