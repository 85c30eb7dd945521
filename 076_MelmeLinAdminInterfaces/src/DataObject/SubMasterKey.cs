/*
 * Maps one row of the dbo.SubMasterKey table for LINQ to SQL and lets it be serialized as a data
 * contract. When a setter gets a different value, it raises PropertyChanging before storing it and
 * PropertyChanged after, which is how a change-tracking context learns of edits. The integer keys
 * MasterKeyId and CryptoSettingsId are tied to the MasterKey and CryptoSetting references. Once a
 * reference is loaded or assigned, its raw key can no longer be set. Setting a reference updates
 * the key and the related object's SubMasterKeys collection.
 */
namespace MelmeLin.Admin.Interfaces.DataObject
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Runtime.Serialization;

    /// <summary>
    /// SubMasterKeys table main class
    /// </summary>
    [Table(Name="dbo.SubMasterKey")]
    [DataContract]
    public class SubMasterKey : INotifyPropertyChanging, INotifyPropertyChanged, MelmeLin.Admin.Interfaces.DataObject.IEntityBase, MelmeLin.Admin.Interfaces.Entities.IAuditableEntity
    {

        /// <summary>
        /// One shared args instance with an empty property name is reused for every
        /// PropertyChanging event, so listeners learn only that this object is about to change, not
        /// which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _Id;

        private int _MasterKeyId;

        private int _CryptoSettingsId;

        private System.Data.Linq.Binary _ControlData;

        private System.Nullable<int> _ServerId;

        private System.Nullable<System.DateTime> _CreatedDate;

        private System.Nullable<System.DateTime> _ModifiedDate;

        private System.Nullable<System.DateTime> _DeletedDate;

        /// <summary>
        /// Row version kept by the database. Because every other column uses UpdateCheck.Never,
        /// this value is the only concurrency check on updates and deletes.
        /// </summary>
        private System.Data.Linq.Binary _Version;

        /// <summary>
        /// Lazy holder for the related MasterKey. Its HasLoadedOrAssignedValue flag decides whether
        /// MasterKeyId may still be set directly.
        /// </summary>
        private EntityRef<MasterKey> _MasterKey;

        private EntityRef<CryptoSetting> _CryptoSetting;


        /// <summary>
        /// default constructor
        /// </summary>
        public SubMasterKey()
        {
            // Initialize is shared with OnDeserializing, so both creation paths start with the two
            // references in the same default state.
            this.Initialize();
        }


        /// <summary>
        /// Id property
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
                // Writing an equal value returns without raising events, so no-op writes are not
                // recorded as changes. After an insert, AutoSync.OnInsert writes the
                // database-generated identity back through this property.
                if ((this._Id != value))
                {
                    this.SendPropertyChanging();
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }


        /// <summary>
        /// MasterKeyId property
        /// </summary>
        [Column(Storage="_MasterKeyId", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=2)]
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
                    // After the reference is loaded or assigned, a direct key change throws
                    // ForeignKeyReferenceAlreadyHasValueException, so the key and the referenced
                    // object cannot disagree. Example: after MasterKey = mk with mk.Id 7, setting
                    // 8 throws, but setting 7 passes because the equality check comes first.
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


        /// <summary>
        /// CryptoSettingsId property
        /// </summary>
        [Column(Storage="_CryptoSettingsId", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=3)]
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
                    // Same guard as MasterKeyId: once CryptoSetting is loaded or assigned, change
                    // the reference, not this key.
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


        /// <summary>
        /// ControlData property
        /// </summary>
        [Column(Storage="_ControlData", DbType="Image NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=4)]
        public System.Data.Linq.Binary ControlData
        {
            get
            {
                return this._ControlData;
            }
            set
            {
                if ((this._ControlData != value))
                {
                    this.SendPropertyChanging();
                    this._ControlData = value;
                    this.SendPropertyChanged("ControlData");
                }
            }
        }


        /// <summary>
        /// ServerId property
        /// </summary>
        [Column(Storage="_ServerId", DbType="Int", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=5)]
        public System.Nullable<int> ServerId
        {
            get
            {
                return this._ServerId;
            }
            set
            {
                // Nullable comparison: null to a value, or a value to null, counts as a change;
                // null to null does not.
                if ((this._ServerId != value))
                {
                    this.SendPropertyChanging();
                    this._ServerId = value;
                    this.SendPropertyChanged("ServerId");
                }
            }
        }


        /// <summary>
        /// CreatedDate property
        /// </summary>
        [Column(Storage="_CreatedDate", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=6)]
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


        /// <summary>
        /// ModifiedDate property
        /// </summary>
        [Column(Storage="_ModifiedDate", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=7)]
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


        /// <summary>
        /// DeletedDate property
        /// </summary>
        [Column(Storage="_DeletedDate", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=8)]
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
        /// Version property
        /// </summary>
        [Column(Storage="_Version", AutoSync=AutoSync.Always, DbType="rowversion NOT NULL", CanBeNull=false, IsDbGenerated=true, IsVersion=true, UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=9)]
        public System.Data.Linq.Binary Version
        {
            // AutoSync.Always refreshes this value from the database after each insert and update,
            // so the next concurrency check uses the current row version.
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


        /// <summary>
        /// MasterKey association property
        /// </summary>
        [Association(Name="MasterKey_SubMasterKey", Storage="_MasterKey", ThisKey="MasterKeyId", OtherKey="Id", IsForeignKey=true)]
        public MasterKey MasterKey
        {
            get
            {
                return this._MasterKey.Entity;
            }
            set
            {
                MasterKey previousValue = this._MasterKey.Entity;
                // The second test lets the first assignment through even when it equals the
                // current entity, such as null on a fresh object. That marks the reference as
                // assigned and resets the key.
                if (((previousValue != value) 
                            || (this._MasterKey.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The reference is cleared before removing this object from the old
                        // parent's collection. If that removal calls back into this setter with
                        // null, the condition then sees no change and stops.
                        this._MasterKey.Entity = null;
                        previousValue.SubMasterKeys.Remove(this);
                    }
                    this._MasterKey.Entity = value;
                    if ((value != null))
                    {
                        // Adding to the new parent's collection keeps both sides linked. If that
                        // add calls back into this setter with the same value, the condition stops
                        // it because the reference is already assigned.
                        value.SubMasterKeys.Add(this);
                        // The key is written to the field, not the property, so the guard that
                        // blocks key changes on an assigned reference is bypassed. No separate
                        // MasterKeyId event is raised. Example: value.Id 7 gives MasterKeyId 7.
                        this._MasterKeyId = value.Id;
                    }
                    else
                    {
                        // Clearing the reference sets the key to 0, which is only the integer
                        // default, not a known row.
                        this._MasterKeyId = default(int);
                    }
                    this.SendPropertyChanged("MasterKey");
                }
            }
        }


        /// <summary>
        /// CryptoSetting association property
        /// </summary>
        [Association(Name="CryptoSetting_SubMasterKey", Storage="_CryptoSetting", ThisKey="CryptoSettingsId", OtherKey="Id", IsForeignKey=true)]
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
                        // Same order as MasterKey: clear the reference first, then detach from the
                        // old parent's collection.
                        previousValue.SubMasterKeys.Remove(this);
                    }
                    this._CryptoSetting.Entity = value;
                    if ((value != null))
                    {
                        value.SubMasterKeys.Add(this);
                        // The key is copied from the new CryptoSetting's Id straight into the
                        // field, bypassing the CryptoSettingsId guard.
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

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                // Invoked only when there are subscribers, and always with the shared empty-name
                // args.
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                // Unlike the changing event, this one carries the property name, so listeners can
                // tell which value changed.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void Initialize()
        {
            // Resetting both references to default leaves them neither loaded nor assigned, so the
            // key setters accept values again.
            this._MasterKey = default(EntityRef<MasterKey>);
            this._CryptoSetting = default(EntityRef<CryptoSetting>);
        }

        /// <summary>
        /// DataContractSerializer does not run the constructor, so this hook resets the references
        /// before members are filled. The association properties have no DataMember, so only the
        /// integer keys are serialized.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable( EditorBrowsableState.Never )]
        public void OnDeserializing( StreamingContext context )
        {
            this.Initialize();
        }
    }
}
