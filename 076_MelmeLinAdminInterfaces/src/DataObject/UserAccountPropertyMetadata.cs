/*
 * Maps a row of dbo.UserAccountPropertyMetadata for LINQ to SQL and doubles as a data contract.
 * Each setter returns early when the value is unchanged. Otherwise it raises PropertyChanging,
 * stores the value and raises PropertyChanged with the property name, which is how LINQ to SQL
 * learns the object changed. Initialize creates the UserAccountProperties EntitySet with attach
 * and detach callbacks that set or clear each child's back reference. The data contract serializer
 * does not run constructors, so OnDeserializing calls Initialize again. The serializing flag, set
 * between OnSerializing and OnSerialized, hides an unloaded child set from the serializer.
 */
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;
using MelmeLin.Common.AccountSystem;

namespace MelmeLin.Admin.Interfaces.DataObject
{
	[Table(Name = "dbo.UserAccountPropertyMetadata")]
	[DataContract]
	public class UserAccountPropertyMetadata : IUserAccountPropertyMetadata, INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name is passed with every PropertyChanging
		/// event, avoiding an allocation per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

		private int _Id;
		private int _AccountSystemId;
		private string _FieldName;
		private string _VisualName;
		private string _Description;
		private bool _PrimaryKey;
		private EntitySet<UserAccountProperty> _UserAccountProperties;
		/// <summary>
		/// True only between OnSerializing and OnSerialized; read by the UserAccountProperties
		/// getter.
		/// </summary>
		private bool serializing;

		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;

		public UserAccountPropertyMetadata()
		{
			Initialize();
		}

		public override string ToString()
		{
			return VisualName;
		}

		/// <summary>
		/// The database generates Id on insert, and AutoSync.OnInsert copies the generated value
		/// back into this property afterwards.
		/// </summary>
		[Column(Storage = "_Id", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
		[DataMember(Order = 1)]
		public int Id
		{
			get { return _Id; }
			set
			{
				// Assigning an equal value raises no change events.
				if (_Id == value)
					return;
				SendPropertyChanging();
				_Id = value;
				SendPropertyChanged("Id");
			}
		}

		[Column(Storage = "_AccountSystemId", DbType = "Int NOT NULL")]
		[DataMember(Order = 2)]
		public int AccountSystemId
		{
			get { return _AccountSystemId; }
			set
			{
				if (_AccountSystemId == value)
					return;
				SendPropertyChanging();
				_AccountSystemId = value;
				SendPropertyChanged("AccountSystemId");
			}
		}

		[Column(Storage = "_FieldName", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
		[DataMember(Order = 3)]
		public string FieldName
		{
			get { return _FieldName; }
			set
			{
				if (_FieldName == value)
					return;
				SendPropertyChanging();
				_FieldName = value;
				SendPropertyChanged("FieldName");
			}
		}

		[Column(Storage = "_VisualName", DbType = "NVarChar(500) NOT NULL", CanBeNull = false)]
		[DataMember(Order = 4)]
		public string VisualName
		{
			get { return _VisualName; }
			set
			{
				if (_VisualName == value)
					return;
				SendPropertyChanging();
				_VisualName = value;
				SendPropertyChanged("VisualName");
			}
		}

		[Column(Storage = "_Description", DbType = "NVarChar(500)")]
		[DataMember(Order = 5)]
		public string Description
		{
			get { return _Description; }
			set
			{
				if (_Description == value)
					return;
				SendPropertyChanging();
				_Description = value;
				SendPropertyChanged("Description");
			}
		}

		[Column(Storage = "_PrimaryKey", DbType = "Bit NOT NULL")]
		[DataMember(Order = 6)]
		public bool PrimaryKey
		{
			get { return _PrimaryKey; }
			set
			{
				if (_PrimaryKey == value)
					return;
				SendPropertyChanging();
				_PrimaryKey = value;
				SendPropertyChanged("PrimaryKey");
			}
		}

		/// <summary>
		/// Joins this row's Id to MetadataId on UserAccountProperty. With EmitDefaultValue false,
		/// the serializer leaves the member out when the getter returns null.
		/// </summary>
		[Association(Name = "UserAccountPropertyMetadata_UserAccountProperty", Storage = "_UserAccountProperties", ThisKey = "Id", OtherKey = "MetadataId")]
		[DataMember(Order = 7, EmitDefaultValue = false)]
		public EntitySet<UserAccountProperty> UserAccountProperties
		{
			get
			{
				// While serializing, a set that has neither loaded nor been assigned values
				// returns null, so the serializer does not enumerate it and trigger a load of the
				// children.
				if (serializing && !_UserAccountProperties.HasLoadedOrAssignedValues)
					return null;
				return _UserAccountProperties;
			}
			// Assign replaces the contents of the existing EntitySet rather than the instance, so
			// the attach and detach callbacks stay in place.
			set { _UserAccountProperties.Assign(value); }
		}

		protected virtual void SendPropertyChanging()
		{
			var handler = PropertyChanging;
			if (handler != null)
				handler(this, emptyChangingEventArgs);
		}

		protected virtual void SendPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// The EntitySet calls this when a child is added. Raising PropertyChanging first marks
		/// this object as changing before the child's back reference is set.
		/// </summary>
		private void attach_UserAccountProperties(UserAccountProperty entity)
		{
			SendPropertyChanging();
			entity.UserAccountPropertyMetadata = this;
		}

		private void detach_UserAccountProperties(UserAccountProperty entity)
		{
			SendPropertyChanging();
			entity.UserAccountPropertyMetadata = null;
		}

		private void Initialize()
		{
			_UserAccountProperties = new EntitySet<UserAccountProperty>(attach_UserAccountProperties, detach_UserAccountProperties);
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
