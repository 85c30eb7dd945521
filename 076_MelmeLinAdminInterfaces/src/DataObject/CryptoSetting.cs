/*
 * Maps one row of the dbo.CryptoSettings table to a LINQ to SQL entity that raises change
 * notifications, serializes through hand-written XML and serialization callbacks, and compares by
 * value. Every scalar setter does the same thing in the same order: skip if the value is
 * unchanged, raise PropertyChanging, store the value, then raise PropertyChanged. Three EntitySet
 * collections hold child rows whose CryptoSettingsId matches Id. Initialize builds these
 * collections with attach and detach callbacks, and it runs from both the constructor and the
 * deserializing callback. A serializing flag, set only between OnSerializing and OnSerialized,
 * makes unloaded collections read as null.
 */
#pragma warning disable 1591

namespace MelmeLin.Admin.Interfaces.DataObject
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.ComponentModel;
    using System;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using System.Xml;
    using System.Xml.Schema;
    using MelmeLin.Admin.Interfaces.Entities;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.CryptoSettings")]
    public class CryptoSetting: INotifyPropertyChanging, INotifyPropertyChanged, IEntityBase, IAuditableEntity, IXmlSerializable, IEquatable<CryptoSetting>
	{
		
		/// <summary>
		/// One instance is reused for every PropertyChanging event, so raising it allocates
		/// nothing; as a result the event never says which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private string _Description;

        private int _CryptoActionTypeId;

        private System.Guid _ProviderId;

        private string _CryptoPluginName;

        private string _AlgorithmName;

        private string _DisplayAlgorithmName;

        private int _KeyLength;

        private int _DefaultKeyLifetime;

        private System.Nullable<int> _ServerId;

        private System.Nullable<System.DateTime> _CreatedDate;

        private System.Nullable<System.DateTime> _ModifiedDate;

        private System.Nullable<System.DateTime> _DeletedDate;

        private System.Data.Linq.Binary _Version;

        private bool _IsDefault;

        private EntitySet<MasterKeyCryptoCopy> _MasterKeyCryptoCopies;

        private EntitySet<MasterKey> _MasterKeys;

        private EntitySet<SubMasterKey> _SubMasterKeys;

        /// <summary>
        /// True only between the OnSerializing and OnSerialized callbacks; the collection getters
        /// read it to decide whether to hide unloaded sets.
        /// </summary>
        private bool serializing;

		/// <summary>
		/// Initialize must run here because the collection getters and setters dereference the
		/// EntitySet fields without a null check.
		/// </summary>
		public CryptoSetting()
		{
            this.Initialize();
		}

        /// <summary>
        /// The database assigns Id as an identity value, and AutoSync.OnInsert copies it back after
        /// an insert. Every column uses UpdateCheck.Never, so Version is the only column used for
        /// concurrency checks.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true, UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=1)]
        public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// The equality check keeps a same-value assignment from raising events and marking
				// the entity as changed. SendPropertyChanging has to come before the store so a
				// listener sees the entity while it still holds its old value.
				if ((this._Id != value))
				{
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(500)", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=2)]
        public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				// String != compares by content, so assigning equal text held in a different
				// string instance raises no events.
				if ((this._Description != value))
				{
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CryptoActionTypeId", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=3)]
        public int CryptoActionTypeId
        {
            get
            {
                return this._CryptoActionTypeId;
            }
            set
            {
                if ((this._CryptoActionTypeId != value))
                {
                    this.SendPropertyChanging();
                    this._CryptoActionTypeId = value;
                    this.SendPropertyChanged("CryptoActionTypeId");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProviderId", DbType="UniqueIdentifier NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=4)]
        public System.Guid ProviderId
        {
            get
            {
                return this._ProviderId;
            }
            set
            {
                if ((this._ProviderId != value))
                {
                    this.SendPropertyChanging();
                    this._ProviderId = value;
                    this.SendPropertyChanged("ProviderId");
                }
            }
        }
		
		/// <summary>
		/// The column is NOT NULL, but the field starts as null on a new object, so it has to be
		/// given a value before the row is inserted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CryptoPluginName", DbType="NVarChar(500) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=5)]
        public string CryptoPluginName
        {
            get
            {
                return this._CryptoPluginName;
            }
            set
            {
                if ((this._CryptoPluginName != value))
                {
                    this.SendPropertyChanging();
                    this._CryptoPluginName = value;
                    this.SendPropertyChanged("CryptoPluginName");
                }
            }
        }

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlgorithmName", DbType="NVarChar(500) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=6)]
        public string AlgorithmName
		{
			get
			{
				return this._AlgorithmName;
			}
			set
			{
				if ((this._AlgorithmName != value))
				{
					this.SendPropertyChanging();
					this._AlgorithmName = value;
					this.SendPropertyChanged("AlgorithmName");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayAlgorithmName", DbType="NVarChar(500) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=7)]
        public string DisplayAlgorithmName
        {
            get
            {
                return this._DisplayAlgorithmName;
            }
            set
            {
                if ((this._DisplayAlgorithmName != value))
                {
                    this.SendPropertyChanging();
                    this._DisplayAlgorithmName = value;
                    this.SendPropertyChanged("DisplayAlgorithmName");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_KeyLength", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=8)]
        public int KeyLength
        {
            get
            {
                return this._KeyLength;
            }
            set
            {
                if ((this._KeyLength != value))
                {
                    this.SendPropertyChanging();
                    this._KeyLength = value;
                    this.SendPropertyChanged("KeyLength");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DefaultKeyLifetime", DbType="Int NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=9)]
        public int DefaultKeyLifetime
        {
            get
            {
                return this._DefaultKeyLifetime;
            }
            set
            {
                if ((this._DefaultKeyLifetime != value))
                {
                    this.SendPropertyChanging();
                    this._DefaultKeyLifetime = value;
                    this.SendPropertyChanged("DefaultKeyLifetime");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerId", DbType="Int", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=10)]
        public System.Nullable<int> ServerId
        {
            get
            {
                return this._ServerId;
            }
            set
            {
                // Lifted != on a nullable treats null and null as equal, so assigning null to an
                // already-null ServerId raises nothing.
                if ((this._ServerId != value))
                {
                    this.SendPropertyChanging();
                    this._ServerId = value;
                    this.SendPropertyChanged("ServerId");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=11)]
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
        [DataMember(Order=12)]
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
        [DataMember(Order=13)]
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
        /// The database generates this rowversion. IsVersion makes LINQ to SQL compare it when it
        /// updates or deletes the row, and AutoSync.Always refreshes it after each insert and
        /// update.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Version", AutoSync=AutoSync.Always, DbType="rowversion NOT NULL", CanBeNull=false, IsDbGenerated=true, IsVersion=true, UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=14)]
        public System.Data.Linq.Binary Version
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsDefault", DbType="Bit NOT NULL", UpdateCheck=UpdateCheck.Never)]
        [DataMember(Order=15)]
        public bool IsDefault
        {
            get
            {
                return this._IsDefault;
            }
            set
            {
                if ((this._IsDefault != value))
                {
                    this.SendPropertyChanging();
                    this._IsDefault = value;
                    this.SendPropertyChanged("IsDefault");
                }
            }
        }

        /// <summary>
        /// The association joins this Id to CryptoSettingsId on each child row. With
        /// EmitDefaultValue=false, a null from the getter during serialization leaves the member
        /// out of the output.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="CryptoSetting_MasterKeyCryptoCopy", Storage="_MasterKeyCryptoCopies", ThisKey="Id", OtherKey="CryptoSettingsId")]
        [DataMember(Order=16, EmitDefaultValue=false)]
        public EntitySet<MasterKeyCryptoCopy> MasterKeyCryptoCopies
        {
            get
            {
                // While serializing, a set that has been neither loaded nor assigned is reported
                // as null, so writing the object does not start a deferred load. At all other
                // times the real set is returned, and enumerating it may load the rows.
                if (serializing && !_MasterKeyCryptoCopies.HasLoadedOrAssignedValues)
                    return null;
                else
                    return this._MasterKeyCryptoCopies;
            }
            set
            {
                // Assign replaces the set's contents. Each removed item goes through the detach
                // callback and each added item through the attach callback that Initialize wired
                // up.
                this._MasterKeyCryptoCopies.Assign(value);
            }
        }
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="CryptoSetting_MasterKey", Storage="_MasterKeys", ThisKey="Id", OtherKey="CryptoSettingsId")]
        [DataMember(Order=17, EmitDefaultValue=false)]
        public EntitySet<MasterKey> MasterKeys
        {
            get
            {
                // Same rule as MasterKeyCryptoCopies: an untouched set reads as null only while
                // serializing.
                if (serializing && !_MasterKeys.HasLoadedOrAssignedValues) 
                    return null;
                else
                    return this._MasterKeys;
            }
            set
            {
                this._MasterKeys.Assign(value);
            }
        }
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="CryptoSetting_SubMasterKey", Storage="_SubMasterKeys", ThisKey="Id", OtherKey="CryptoSettingsId")]
        [DataMember(Order=18, EmitDefaultValue=false)]
        public EntitySet<SubMasterKey> SubMasterKeys
        {
            get
            {
                // Same rule as the other two sets, so a serialized object carries only the child
                // sets that were already in memory.
                if (serializing && !_SubMasterKeys.HasLoadedOrAssignedValues)
                    return null;
                else
                    return this._SubMasterKeys;
            }
            set
            {
                this._SubMasterKeys.Assign(value);
            }
        }

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Virtual so a subclass can change how the notification is raised. The null check skips
		/// the event when nobody has subscribed.
		/// </summary>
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
				// Unlike the changing event, each call allocates fresh args carrying the property
				// name, so handlers can tell which property changed.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
        
        /// <summary>
        /// The EntitySet calls this when a MasterKeyCryptoCopy is added. It raises PropertyChanging
        /// on this parent and then points the child's CryptoSetting reference back at this object,
        /// so both ends of the link agree.
        /// </summary>
        private void attach_MasterKeyCryptoCopies(MasterKeyCryptoCopy entity)
		{
			this.SendPropertyChanging();
			entity.CryptoSetting = this;
		}
		
		/// <summary>
		/// The EntitySet calls this when an item is removed. It clears the child's back-reference
		/// so the child no longer points at this setting.
		/// </summary>
		private void detach_MasterKeyCryptoCopies(MasterKeyCryptoCopy entity)
		{
			this.SendPropertyChanging();
			entity.CryptoSetting = null;
		}

        /// <summary>
        /// Same attach pattern for MasterKey children.
        /// </summary>
        private void attach_MasterKeys(MasterKey entity)
		{
			this.SendPropertyChanging();
			entity.CryptoSetting = this;
		}
		
		/// <summary>
		/// Same detach pattern for MasterKey children.
		/// </summary>
		private void detach_MasterKeys(MasterKey entity)
		{
			this.SendPropertyChanging();
			entity.CryptoSetting = null;
		}

        /// <summary>
        /// Same attach pattern for SubMasterKey children.
        /// </summary>
        private void attach_SubMasterKeys(SubMasterKey entity)
		{
			this.SendPropertyChanging();
			entity.CryptoSetting = this;
		}
		
		/// <summary>
		/// Same detach pattern for SubMasterKey children.
		/// </summary>
		private void detach_SubMasterKeys(SubMasterKey entity)
		{
			this.SendPropertyChanging();
			entity.CryptoSetting = null;
		}

        /// <summary>
        /// Each set is paired with its own attach and detach methods. Calling this again replaces
        /// all three sets, so any items already in them are dropped without their detach callbacks
        /// running.
        /// </summary>
        private void Initialize()
        {
            this._MasterKeyCryptoCopies = new EntitySet<MasterKeyCryptoCopy>(new Action<MasterKeyCryptoCopy>(this.attach_MasterKeyCryptoCopies), new Action<MasterKeyCryptoCopy>(this.detach_MasterKeyCryptoCopies));
            this._MasterKeys = new EntitySet<MasterKey>(new Action<MasterKey>(this.attach_MasterKeys), new Action<MasterKey>(this.detach_MasterKeys));
            this._SubMasterKeys = new EntitySet<SubMasterKey>(new Action<SubMasterKey>(this.attach_SubMasterKeys), new Action<SubMasterKey>(this.detach_SubMasterKeys));
        }

        #region Serialization Code

        /// <summary>
        /// Runs Initialize when a serializer invokes this callback before filling the object. A
        /// serializer may create the object without running the constructor, and the collections
        /// must exist before anything reads them.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

        /// <summary>
        /// From here until OnSerialized runs, the collection getters return null for sets that hold
        /// nothing loaded or assigned.
        /// </summary>
        [OnSerializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            this.serializing = true;
        }

        /// <summary>
        /// Clears the flag so normal code sees the real sets again, including deferred loading.
        /// </summary>
        [OnSerialized]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            this.serializing = false;
        }

        #endregion

        #region Xml Serialization

        /// <summary>
        /// Returns null, which IXmlSerializable accepts when no schema is supplied.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the elements in the exact order WriteXml writes them; an element out of order or
        /// missing makes the read fail. Version and the three collections are not read, so they
        /// keep whatever they held before the call.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // Consumes the wrapper element's start tag, which WriteXml never writes; the caller
            // supplies it when writing.
            reader.ReadStartElement();

            // Values go through the public setters, so listeners receive change events for each
            // field as it is read.
            this.Id = reader.ReadNullableContentAs<int>("Id");
            this.Description = reader.ReadNullableContentAs<string>("Description");
            this.CryptoActionTypeId = reader.ReadNullableContentAs<int>("CryptoActionTypeId");
            // Guid.Parse throws FormatException if the text is not a GUID. WriteXml produces this
            // text with Guid.ToString, which Guid.Parse accepts.
            this.ProviderId = Guid.Parse(reader.ReadElementString("ProviderId"));
            this.CryptoPluginName = reader.ReadNullableContentAs<string>("CryptoPluginName");
            this.AlgorithmName = reader.ReadNullableContentAs<string>("AlgorithmName");
            this.DisplayAlgorithmName = reader.ReadNullableContentAs<string>("DisplayAlgorithmName");
            this.KeyLength = reader.ReadNullableContentAs<int>("KeyLength");
            this.DefaultKeyLifetime = reader.ReadNullableContentAs<int>("DefaultKeyLifetime");
            this.ServerId = reader.ReadNullableContentAs<int?>("ServerId");
            this.CreatedDate = reader.ReadNullableContentAs<DateTime?>("CreatedDate");
            this.ModifiedDate = reader.ReadNullableContentAs<DateTime?>("ModifiedDate");
            this.DeletedDate = reader.ReadNullableContentAs<DateTime?>("DeletedDate");
            this.IsDefault = reader.ReadNullableContentAs<bool>("IsDefault");

            // Consumes the wrapper's end tag, which leaves the reader just past this object.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only child elements into a wrapper element the caller has already opened. Version
        /// and the child collections are left out, which matches what ReadXml reads back.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // Non-nullable values are written as an explicit start tag, value and full end tag.
            // For example, an Id of 5 produces <Id>5</Id> and never a self-closing tag.
            writer.WriteStartElement("Id");
            writer.WriteValue(this.Id);
            writer.WriteFullEndElement();
            writer.WriteNullable("Description", this.Description);
            writer.WriteStartElement("CryptoActionTypeId");
            writer.WriteValue(this.CryptoActionTypeId);
            writer.WriteFullEndElement();
            // Guid.ToString gives the hyphenated form, which Guid.Parse in ReadXml reads back.
            writer.WriteElementString("ProviderId", this.ProviderId.ToString());
            writer.WriteNullable("CryptoPluginName", this.CryptoPluginName);
            writer.WriteNullable("AlgorithmName", this.AlgorithmName);
            writer.WriteNullable("DisplayAlgorithmName", this.DisplayAlgorithmName);
            writer.WriteStartElement("KeyLength");
            writer.WriteValue(this.KeyLength);
            writer.WriteFullEndElement();
            writer.WriteStartElement("DefaultKeyLifetime");
            writer.WriteValue(this.DefaultKeyLifetime);
            writer.WriteFullEndElement();
            writer.WriteNullable("ServerId", this.ServerId);
            writer.WriteNullable("CreatedDate", this.CreatedDate);
            writer.WriteNullable("ModifiedDate", this.ModifiedDate);
            writer.WriteNullable("DeletedDate", this.DeletedDate);
            // XmlWriter.WriteValue(bool) writes the XML lowercase form, either true or false.
            writer.WriteStartElement("IsDefault");
            writer.WriteValue(this.IsDefault);
            writer.WriteFullEndElement();
        }

        #endregion

        #region IEquatable<CryptoSetting> Members
        
        /// <summary>
        /// Compares all fourteen scalar columns but not Version or the child sets, so two copies of
        /// a row that differ only in rowversion or loaded children are equal. Strings compare by
        /// content, and nullable fields compare with lifted ==, so two nulls count as equal.
        /// </summary>
        public bool Equals(CryptoSetting other)
        {
            if (other == null) return false;

            return this.Id == other.Id
                && this.Description == other.Description 
                && this.CryptoActionTypeId == other.CryptoActionTypeId
                && this.ProviderId == other.ProviderId
                && this.CryptoPluginName == other.CryptoPluginName 
                && this.AlgorithmName == other.AlgorithmName
                && this.DisplayAlgorithmName == other.DisplayAlgorithmName
                && this.KeyLength == other.KeyLength
                && this.DefaultKeyLifetime == other.DefaultKeyLifetime
                && this.ServerId == other.ServerId
                && this.CreatedDate == other.CreatedDate
                && this.ModifiedDate == other.ModifiedDate
                && this.DeletedDate == other.DeletedDate
                && this.IsDefault == other.IsDefault;
        }

        /// <summary>
        /// Routes through the typed overload. For an object of another type, as CryptoSetting
        /// yields null, and the typed Equals then returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            return this.Equals(obj as CryptoSetting);
        }

        /// <summary>
        /// Equal objects always share an Id, so hashing only Id stays consistent with Equals.
        /// Unsaved objects that all still hold the default Id of 0 share one hash value.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        #endregion
    }
}
#pragma warning restore 1591
