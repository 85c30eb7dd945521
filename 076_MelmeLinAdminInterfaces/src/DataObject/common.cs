/*
 * Holds the data contracts and small helpers used by the admin interface. Server is a LINQ to SQL
 * row: each property setter runs a partial hook, raises PropertyChanging, stores the value, raises
 * PropertyChanged and runs a second hook. The reader helpers turn missing or mistyped columns into
 * defaults. OperationGroup and OperationView hold a selectable list of operations. A per-thread
 * context id is set by AdminClientContextScope, written into a header on each outgoing WCF request
 * and replaced from the reply header. The Actions types pair client and server data that share one
 * Context and parameters whose constructors set ActionType.
 */
namespace MelmeLin.Admin.Interfaces.DataObject {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Linq;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Server")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class Server : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name is raised for every property, so
		/// PropertyChanging listeners cannot tell from the args which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private System.Guid _InstanceId;
		
		private string _InstanceName;
		
		private string _ServerVersion;
		
		private string _DatabaseVersion;
		
		private string _MasterKeyPassword;
		
		private System.DateTime _CreatedDate;
		
		private string _DatabaseCulture;
		
		/// <summary>
		/// The mapping sets no CanBeNull here, so State may hold null.
		/// </summary>
		private System.Data.Linq.Binary _State;

		/// <summary>
		/// This is a fixed value in code, unlike ProductVersion, which is read from the assembly
		/// file at run time.
		/// </summary>
		public static readonly Version CurrentDatabaseVersion = new Version("3.7.0.21");
        public static readonly Version ProductVersion;
		public static readonly string ProductMajorMinorVersion;

		/// <summary>
		/// Runs once per AppDomain, before any member of Server is used, and fills both read-only
		/// fields.
		/// </summary>
		static Server()
		{
			try
			{
				// Reads the product version resource of the file that holds the assembly defining
				// Server.
				global::System.Diagnostics.FileVersionInfo info = global::System.Diagnostics.FileVersionInfo.GetVersionInfo(typeof(Server).Assembly.Location);
				ProductVersion = new Version(info.ProductMajorPart, info.ProductMinorPart, info.ProductBuildPart, info.ProductPrivatePart);
				ProductMajorMinorVersion = string.Format("{0}.{1}", ProductVersion.Major, ProductVersion.Minor);
			}
			catch
			{
				// Any exception while reading the file leaves ProductVersion null and the string
				// empty, so callers must allow for a null version.
				ProductVersion = null;
				ProductMajorMinorVersion = string.Empty;
			}
		}

		public Server()
		{
			// The same Initialize call runs from OnDeserializing, so the OnCreated hook runs
			// whether the object is built in code or by the serializer.
			this.Initialize();
		}

		/// <summary>
		/// Because Storage names the backing field, LINQ to SQL reads and writes _Id directly.
		/// Values it loads or syncs back after an insert therefore skip the setter and raise no
		/// change events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// Assigning the current value does nothing. Otherwise the order is: hook with the
				// new value, PropertyChanging, store, PropertyChanged, hook. Change tracking needs
				// the Changing event before the store so it can record the old state.
				if ((this._Id != value))
				{
					this.OnIdChanging(value);
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
					this.OnIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InstanceId", DbType="UniqueIdentifier NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
		public System.Guid InstanceId
		{
			get
			{
				return this._InstanceId;
			}
			set
			{
				if ((this._InstanceId != value))
				{
					this.OnInstanceIdChanging(value);
					this.SendPropertyChanging();
					this._InstanceId = value;
					this.SendPropertyChanged("InstanceId");
					this.OnInstanceIdChanged();
				}
			}
		}
		
		/// <summary>
		/// Length and non-null limits exist only in the mapping. The setter accepts any string, and
		/// the database applies the limits when changes are submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InstanceName", DbType="NVarChar(500) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
		public string InstanceName
		{
			get
			{
				return this._InstanceName;
			}
			set
			{
				// String inequality compares text, so setting an equal string held in another
				// instance raises no events.
				if ((this._InstanceName != value))
				{
					this.OnInstanceNameChanging(value);
					this.SendPropertyChanging();
					this._InstanceName = value;
					this.SendPropertyChanged("InstanceName");
					this.OnInstanceNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerVersion", DbType="NVarChar(10) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
		public string ServerVersion
		{
			get
			{
				return this._ServerVersion;
			}
			set
			{
				if ((this._ServerVersion != value))
				{
					this.OnServerVersionChanging(value);
					this.SendPropertyChanging();
					this._ServerVersion = value;
					this.SendPropertyChanged("ServerVersion");
					this.OnServerVersionChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DatabaseVersion", DbType="NVarChar(10) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
		public string DatabaseVersion
		{
			get
			{
				return this._DatabaseVersion;
			}
			set
			{
				if ((this._DatabaseVersion != value))
				{
					this.OnDatabaseVersionChanging(value);
					this.SendPropertyChanging();
					this._DatabaseVersion = value;
					this.SendPropertyChanged("DatabaseVersion");
					this.OnDatabaseVersionChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MasterKeyPassword", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=6)]
		public string MasterKeyPassword
		{
			get
			{
				return this._MasterKeyPassword;
			}
			set
			{
				if ((this._MasterKeyPassword != value))
				{
					this.OnMasterKeyPasswordChanging(value);
					this.SendPropertyChanging();
					this._MasterKeyPassword = value;
					this.SendPropertyChanged("MasterKeyPassword");
					this.OnMasterKeyPasswordChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatedDate", DbType="DateTime NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=7)]
		public System.DateTime CreatedDate
		{
			get
			{
				return this._CreatedDate;
			}
			set
			{
				// DateTime inequality compares ticks only, so a value that differs only in Kind
				// counts as unchanged and raises no events.
				if ((this._CreatedDate != value))
				{
					this.OnCreatedDateChanging(value);
					this.SendPropertyChanging();
					this._CreatedDate = value;
					this.SendPropertyChanged("CreatedDate");
					this.OnCreatedDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DatabaseCulture", DbType="NVarChar(10) NOT NULL", CanBeNull=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=8)]
		public string DatabaseCulture
		{
			get
			{
				return this._DatabaseCulture;
			}
			set
			{
				if ((this._DatabaseCulture != value))
				{
					this.OnDatabaseCultureChanging(value);
					this.SendPropertyChanging();
					this._DatabaseCulture = value;
					this.SendPropertyChanged("DatabaseCulture");
					this.OnDatabaseCultureChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_State", DbType="Image")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=9)]
		public System.Data.Linq.Binary State
		{
			get
			{
				return this._State;
			}
			set
			{
				// Binary compares contents, so a new Binary holding the same bytes raises no
				// events.
				if ((this._State != value))
				{
					this.OnStateChanging(value);
					this.SendPropertyChanging();
					this._State = value;
					this.SendPropertyChanged("State");
					this.OnStateChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Virtual so a derived class can replace how the notification is raised. With no
		/// subscribers nothing is sent.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the Changing side, each call builds new args that carry the property name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void Initialize()
		{
			OnCreated();
		}

		/// <summary>
		/// The serializer calls this before any member is filled and without running a constructor,
		/// so OnCreated sees default field values here as well.
		/// </summary>
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
		{
			Initialize();
		}

		/// <summary>
		/// Partial hooks. If no other part of Server implements one, calls to it have no effect and
		/// their arguments are not evaluated.
		/// </summary>
		partial void OnCreated();
		partial void OnIdChanging(int value);
		partial void OnIdChanged();
		partial void OnInstanceIdChanging(System.Guid value);
		partial void OnInstanceIdChanged();
		partial void OnInstanceNameChanging(string value);
		partial void OnInstanceNameChanged();
		partial void OnServerVersionChanging(string value);
		partial void OnServerVersionChanged();
		partial void OnDatabaseVersionChanging(string value);
		partial void OnDatabaseVersionChanged();
		partial void OnMasterKeyPasswordChanging(string value);
		partial void OnMasterKeyPasswordChanged();
		partial void OnCreatedDateChanging(System.DateTime value);
		partial void OnCreatedDateChanged();
		partial void OnDatabaseCultureChanging(string value);
		partial void OnDatabaseCultureChanged();
		partial void OnStateChanging(System.Data.Linq.Binary value);
		partial void OnStateChanged();
	}
}
namespace MelmeLin.Admin.Interfaces {
using System;
using System.Data.Common;

/// <summary>
/// Extension methods for reading named columns from a DbDataReader without exceptions reaching the
/// caller.
/// </summary>
public static class SqlReaderBindingHelper
{
	/// <summary>
	/// Returns the column value only if it already is a T, with no conversion. DBNull gives
	/// default(T), as does a type mismatch (an Int32 column read as long gives 0). A missing column
	/// name makes the indexer throw, which is caught and also gives default(T). Callers cannot tell
	/// a stored default from an absent value.
	/// </summary>
	public static T GetT<T>(this DbDataReader rec, string fieldName)
	{
		try
		{
			object value = rec[fieldName];
			if (value is T)
				return (T)value;
			else
				return default(T);
		}
		catch
		{
			return default(T);
		}
	}

	/// <summary>
	/// Nullable form of GetT for value types. For an Int32 column holding 5,
	/// GetNullableT&lt;int&gt; gives 5. DBNull, a different stored type or an unknown column name
	/// gives null.
	/// </summary>
	public static T? GetNullableT<T>(this DbDataReader rec, string fieldName)
		where T : struct
	{
		try
		{
			object value = rec[fieldName];
			if (value is T)
				return (T)value;
			else
				return default(T?);
		}
		catch
		{
			return default(T?);
		}
	}
}

}
namespace MelmeLin.Admin.Interfaces {
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using log4net;
	using System.Linq;

	/// <summary>
	/// The serializer works on the private fields marked DataMember, so Name and Order have only
	/// getters.
	/// </summary>
	[DataContract]
	public class OperationGroup
	{
		/// <summary>
		/// The logger is named by the short type name, not the full name.
		/// </summary>
		private static readonly ILog logger = LogManager.GetLogger(typeof(OperationGroup).Name);

		[DataMember(Name = "Name")]
		private string name;

		[DataMember(Name = "Order")]
		private int order;

		[DataMember(Name = "OperationViews")]
		private List<Admin.Interfaces.OperationView> operationViews = new List<Admin.Interfaces.OperationView>();

		/// <summary>
		/// Wraps each operation in an OperationView, in array order, with none selected. No
		/// AllOperationView entry is added here, and a null array throws in the foreach.
		/// </summary>
		public OperationGroup(string name, int order, Admin.Interfaces.DataObject.Operation[] operations)
		{
			this.name = name;
			this.order = order;
			foreach (Admin.Interfaces.DataObject.Operation current in operations)
			{
				this.operationViews.Add(new Admin.Interfaces.OperationView(current));
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public int Order
		{
			get
			{
				return this.order;
			}
		}

		/// <summary>
		/// Returns a new array on each call, but it holds the same view objects, so setting
		/// IsSelected on them changes this group.
		/// </summary>
		public Admin.Interfaces.OperationView[] DisplayOperations
		{
			get
			{
				return this.operationViews.ToArray();
			}
		}

		/// <summary>
		/// AllOperationView entries are left out; their Operation is null. Example: A (Id 1,
		/// selected), B (Id 2) and a selected All entry give [1].
		/// </summary>
		public int[] GetSelectedOperationsIds()
		{
			return this.operationViews.Where((Admin.Interfaces.OperationView o) => o.IsSelected && !(o is Admin.Interfaces.AllOperationView)).Select((Admin.Interfaces.OperationView o) => o.Operation.Id).ToArray();
		}

		/// <summary>
		/// Selection only adds: views that are already selected stay selected, and only a null or
		/// empty argument clears every view. An AllOperationView argument selects all views and
		/// ends the loop, so later entries are ignored.
		/// </summary>
		public void SelectOperations(params Admin.Interfaces.OperationView[] selectedOperations)
		{
			OperationGroup.logger.Debug("SelectOperations begin.");
			if (selectedOperations == null || selectedOperations.Length == 0)
			{
				this.operationViews.ForEach(delegate(Admin.Interfaces.OperationView o)
				{
					o.IsSelected = false;
				});
				OperationGroup.logger.Debug("selectedOperations is null or empty");
			}
			else
			{
				OperationGroup.logger.DebugFormat("selectedOperations.Length:{0}", selectedOperations.Length);
				Admin.Interfaces.OperationView[] array = selectedOperations;
				for (int i = 0; i < array.Length; i++)
				{
					Admin.Interfaces.OperationView operationView = array[i];
					if (operationView is Admin.Interfaces.AllOperationView)
					{
						this.operationViews.ForEach(delegate(Admin.Interfaces.OperationView o)
						{
							o.IsSelected = true;
						});
						break;
					}
					// Matches by Operation.Id, and unknown ids are skipped. SingleOrDefault throws
					// if two views in the group share the id.
					Admin.Interfaces.OperationView operationView2 = this.operationViews.SingleOrDefault((Admin.Interfaces.OperationView o) => o.Operation.Id == operationView.Operation.Id);
					if (operationView2 != null)
					{
						operationView2.IsSelected = true;
					}
				}
			}
			OperationGroup.logger.Debug("SelectOperations end.");
		}

		/// <summary>
		/// Same rules as the view-based overload, but there is no select-all case. For ids [3, 99],
		/// the view with Id 3 is selected and 99 is ignored.
		/// </summary>
		public void SelectOperations(params int[] selectedOperationIds)
		{
			OperationGroup.logger.Debug("SelectOperations begin.");
			if (selectedOperationIds == null || selectedOperationIds.Length == 0)
			{
				this.operationViews.ForEach(delegate(Admin.Interfaces.OperationView o)
				{
					o.IsSelected = false;
				});
				OperationGroup.logger.Debug("selectedOperationIds is null or empty");
			}
			else
			{
				OperationGroup.logger.DebugFormat("selectedOperationIds.Length:{0}", selectedOperationIds.Length);
				int[] array = selectedOperationIds;
				for (int i = 0; i < array.Length; i++)
				{
					int num = array[i];
					// The lambda captures num, which is declared inside the loop, so each search
					// uses that pass's id.
					Admin.Interfaces.OperationView operationView = this.operationViews.SingleOrDefault((Admin.Interfaces.OperationView o) => o.Operation.Id == num);
					if (operationView != null)
					{
						operationView.IsSelected = true;
					}
				}
			}
			OperationGroup.logger.Debug("SelectOperations end.");
		}
	}
}
namespace MelmeLin.Admin.Interfaces {
	using System.Runtime.Serialization;

	/// <summary>
	/// KnownType lets a serialized list typed as OperationView carry AllOperationView entries.
	/// </summary>
	[DataContract]
	[KnownType(typeof(Admin.Interfaces.AllOperationView))]
	public class OperationView
	{
		[DataMember(Name = "Operation")]
		private Admin.Interfaces.DataObject.Operation operation;

		/// <summary>
		/// Protected so AllOperationView can set its own label.
		/// </summary>
		[DataMember(Name = "Text")]
		protected string text;

		[DataMember]
		public bool IsSelected
		{
			get;
			set;
		}

		public Admin.Interfaces.DataObject.Operation Operation
		{
			get
			{
				return this.operation;
			}
		}

		public string Text
		{
			get
			{
				return this.text;
			}
		}

		/// <summary>
		/// Text is copied once from Description, so later changes to the operation do not show. A
		/// null operation leaves Text null.
		/// </summary>
		public OperationView(Admin.Interfaces.DataObject.Operation operation)
		{
			this.operation = operation;
			if (operation != null)
			{
				this.text = operation.Description;
			}
		}
	}
}
namespace MelmeLin.Admin.Interfaces {
using System.Runtime.Serialization;

[DataContract]
public class AllOperationView : Admin.Interfaces.OperationView
{
	/// <summary>
	/// The argument is not used. The base receives null, so Operation stays null, and the label
	/// comes from the localized messages.
	/// </summary>
	public AllOperationView(Admin.Interfaces.DataObject.Operation operation) : base(null)
	{
		this.text = MelmeLin.Admin.Interfaces.Localization.Messages.I_EAP_COMMON_SELECT_ALL;
	}
}

}
namespace MelmeLin.Admin.Interfaces {
	using MelmeLin.Admin.Interfaces.Maintenance;
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	/// <summary>
	/// Carries no serialization attributes, unlike the contracts around it.
	/// </summary>
	public class MasterKeyCryptoCopyInfo
	{
		public int MasterKeyCryptoCopyId { get; set; }
		public int UserId { get; set; }
		public int CertificateId { get; set; }
		public int CryptoSettingsId { get; set; }
		public byte[] EncryptedKeyData { get; set; }
		public byte[] CertificateBody { get; set; }
		public Guid CertificateProviderId { get; set; }
	}

	/// <summary>
	/// Holds processed, error and total counts for two groups, plus the state flags and an error
	/// text.
	/// </summary>
	[DataContract]
	public class MasterKeyChangeInfo
	{
		[DataMember]
		public int MasterKeyProcessed;
		[DataMember]
		public int MasterKeyError;
		[DataMember]
		public int MasterKeysTotal;

		[DataMember]
		public int SecureDataProcessed;
		[DataMember]
		public int SecureDataError;
		[DataMember]
		public int SecureDataTotal;

		[DataMember]
		public MelmeLin.Admin.Interfaces.Maintenance.MaintenancePlanStateMask State;
		[DataMember]
		public string Error;
	}

	[DataContract]
	public class MasterKeyRevokeParameter
	{
		[DataMember]
		public DateTime Date;

		[DataMember]
		public int UserId;

		[DataMember]
		public string Comment;

		/// <summary>
		/// The initializer sets Other only for objects built in code. A deserialized message that
		/// lacks Reason keeps the enum's default value.
		/// </summary>
		[DataMember]
		public MelmeLin.Admin.Interfaces.DataObject.MasterKeyRevokeReason Reason = DataObject.MasterKeyRevokeReason.Other;
	}

	public class SubMasterKeyData
	{
		public byte[] KeyBlob { get; set; }
		public string Password { get; set; }
		public Guid ProviderId { get; set; }
	}

	public class CompositeMasterKeyData
	{
		public Version Version { get; set; }
		public byte[] IntermediateKeyBlob { get; set; }
		/// <summary>
		/// No initializer, so SubKeys is null until it is assigned.
		/// </summary>
		public List<byte[]> SubKeys { get; set; }
		public Guid IntermediateKeyProviderId { get; set; }
		public string Password { get; set; }
	}
}
namespace MelmeLin.Admin.Interfaces{
using System.Runtime.Serialization;

[DataContract]
public class WorkstationInfo
{
	[DataMember]
	public string SID { get; set; }
	[DataMember]
	public string OSName { get; set; }
	[DataMember]
	public string OSVersion { get; set; }
	[DataMember]
	public string Platform { get; set; }
	[DataMember]
	public string ClientVersion { get; set; }
}
}
namespace MelmeLin.Admin.Interfaces.DataObject
{
    using System.Data.Linq.Mapping;
    using System.Runtime.Serialization;

    /// <summary>
    /// The setters only skip equal values and raise no change events, so LINQ to SQL cannot track
    /// changes to these rows.
    /// </summary>
    [DataContract]
    public class iter_charlist_to_tableResult
    {
        private int _listpos;

        private string _str;

        public iter_charlist_to_tableResult()
        {
        }

        /// <summary>
        /// AutoSync.Always has LINQ to SQL refresh this database-generated value after every insert
        /// or update.
        /// </summary>
        [Column(Storage="_listpos", AutoSync=AutoSync.Always, DbType="Int NOT NULL IDENTITY", IsDbGenerated=true)]
        [DataMember(Order=1)]
        public int listpos
        {
            get
            {
                return this._listpos;
            }
            set
            {
                if ((this._listpos != value))
                {
                    this._listpos = value;
                }
            }
        }

        [Column(Storage="_str", DbType="VarChar(100)")]
        [DataMember(Order=2)]
        public string str
        {
            get
            {
                return this._str;
            }
            set
            {
                if ((this._str != value))
                {
                    this._str = value;
                }
            }
        }
    }
}
namespace MelmeLin.Admin.Interfaces.Context {
	using System;
	using System.ServiceModel.Dispatcher;
	using System.ServiceModel.Channels;
	using System.ServiceModel;
	using MelmeLin.Common;
	using MelmeLin.Common.Context;

	//To INSERT between methods invocations
	internal class AdminClientContextContainer : ContextContainerBase
	{
		/// <summary>
		/// ThreadStatic gives each thread its own container, created lazily by Instance. Context
		/// ids set on one thread are not seen on another.
		/// </summary>
		[ThreadStatic]
		private static AdminClientContextContainer _instance;

		internal static AdminClientContextContainer Instance
		{
			// Creates the container on this thread's first access and returns the same one
			// afterwards.
			get { return _instance ?? (_instance = new AdminClientContextContainer()); }
		}

		public Guid StartOperationContext()
		{
			// These methods write to _instance directly, so they rely on Instance having already
			// been read on the same thread, as the scope constructors do.
			Guid guid = Guid.NewGuid();
			_instance.CurrentContextId = guid;
			return guid;
		}

		public Guid StartOperationContext(Guid contextId)
		{
			_instance.CurrentContextId = contextId;
			return contextId;
		}
	}

	/// <summary>
	/// A using block sets a context id on the current thread for the calls inside it. Dispose sets
	/// the id to null instead of restoring any earlier one, so ending an inner scope also clears
	/// the outer one.
	/// </summary>
	public class AdminClientContextScope : IDisposable
	{
		public AdminClientContextScope()
		{
			AdminClientContextContainer.Instance.StartOperationContext();
		}

		public AdminClientContextScope(Guid contextId)
		{
			AdminClientContextContainer.Instance.StartOperationContext(contextId);
		}

		/// <summary>
		/// Reads the value through the container at call time, so a reply header that
		/// AfterReceiveReply processes can change it while the scope is open.
		/// </summary>
		public Guid? CurrentContextId
		{
			get { return AdminClientContextContainer.Instance.CurrentContextId; }
		}

		public void Dispose()
		{
			AdminClientContextContainer.Instance.CurrentContextId = null;
		}
	}

	public class ContextClientMessageInspector : IClientMessageInspector
	{
		//To PROCESS after messages invocation
		#region IClientMessageInspector Members

		public void AfterReceiveReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
		{
			// FindHeader returns -1 when the reply has no header with this name and namespace.
			int currentContextIdIndex = reply.Headers.FindHeader("CurrentContextId", "http://aladdin.example/schemas/EAP");
			string messageIdStr = currentContextIdIndex != -1 ? reply.Headers.GetHeader<string>(currentContextIdIndex) : null;
			Guid messageId;

			// The id from the reply header replaces the thread's id. A missing or empty header, or
			// one that is not a GUID, clears it to null.
			if (!string.IsNullOrEmpty(messageIdStr) && Guid.TryParse(messageIdStr, out messageId))
			{
				AdminClientContextContainer.Instance.CurrentContextId = messageId;
			}
			else
			{
				AdminClientContextContainer.Instance.CurrentContextId = null;
			}
		}

		/// <summary>
		/// Returns no correlation state, because AfterReceiveReply does not use it.
		/// </summary>
		public object BeforeSendRequest(ref System.ServiceModel.Channels.Message request, System.ServiceModel.IClientChannel channel)
		{
			AddHeadersToMessage(request);
			return null;
		}

		#endregion

		//To ADD to messages
		private static void AddHeadersToMessage(Message message)
		{
			// The array holds only the context header, which is added to each outgoing request.
			new[] { ContextHeader }.ForEach(h => message.Headers.Add(h));
		}
		private static MessageHeader ContextHeader
		{
			get
			{
				// A new header is built on each read, from the thread's id at send time. It uses
				// the same name and namespace that AfterReceiveReply looks for, so the id makes a
				// round trip.
				return CreateMessageHeader(AdminClientContextContainer.Instance.CurrentContextIdStr, "CurrentContextId", "http://aladdin.example/schemas/EAP");
			}
		}

		private static MessageHeader CreateMessageHeader<T>(T value, string HeaderTextId, string NameSpace)
		{
			// Wraps the typed value in a header, then turns it into an untyped MessageHeader under
			// the given name and namespace so it can be added to the message.
			MessageHeader<T> messageHeader = new MessageHeader<T>(value);
			MessageHeader messageHeaderUntyped = messageHeader.GetUntypedHeader(HeaderTextId, NameSpace);
			return messageHeaderUntyped;
		}
	}
}
namespace MelmeLin.Admin.Interfaces.Actions {
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// An empty base type. The KnownType list lets contexts of these derived types travel through
	/// members declared as ActionContext.
	/// </summary>
	[Serializable]
	[DataContract]
	[KnownType(typeof(Enroll.EnrollTokenActionContext))]
	[KnownType(typeof(Sync.SyncTokenActionContext))]
	[KnownType(typeof(WorkstationSync.WorkstationActionContext))]
	[KnownType(typeof(Cleanup.TokenCleanupActionContext))]
	public class ActionContext
	{
		
	}
}
namespace MelmeLin.Admin.Interfaces.Actions {
	using System;
	using System.Text;
	using System.Linq;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[Serializable]
	[DataContract]
	[KnownType(typeof(ActionDataToServer))]
	[KnownType(typeof(ActionDataToClient))]
	[KnownType(typeof(WorkstationSync.WorkstationActionDataToClient))]
	[KnownType(typeof(WorkstationSync.WorkstationActionDataToServer))]
    public abstract class ActionData
	{
		[DataMember]
		public ActionType ActionType { get; set; }

		[DataMember]
		public ActionContext Context { get; set; }

		/// <summary>
		/// The cast goes through object so any T compiles. A mismatched T throws
		/// InvalidCastException. A null Context gives null for a reference T and throws for a value
		/// type.
		/// </summary>
		public T TypedContext<T>()
		{
			return (T)(object)Context;
		}

		public ActionData()
		{
			// New objects start with a plain ActionContext instead of null, which the serializer
			// replaces with data on deserialization.
			Context = new ActionContext();
		}
	}
}
namespace MelmeLin.Admin.Interfaces.Actions {
	using System;
	using System.Text;
	using System.Linq;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[Serializable]
	[DataContract]
	public class ActionDataToServer : ActionData
	{
		[DataMember]
		public TokenCommandResult[] Results
		{
			get;
			set;
		}

		public override string ToString()
		{
			string resultsText = null;
			if (Results != null && Results.Length > 0)
			{
				var sb = new StringBuilder();
				sb.AppendLine("   ");
				// Each result goes on its own line, after a first line of padding.
				Results.ToList().ForEach(c => { sb.AppendFormat("Command Result: {{ {0} }}\n", c.ToString()); });
				resultsText = sb.ToString();
			}

			// Absent parts are shown as the literal text "null".
			return string.Format("ActionType: '{0}',\r\nContext: '{1}',\r\nResults: '{2}'", ActionType, Context != null ? Context.ToString() : "null", resultsText ?? "null");
		}

		/// <summary>
		/// The new object shares the same Context instance, not a copy, and starts with an empty
		/// Results array rather than null.
		/// </summary>
		public static ActionDataToServer FromDataToClient(ActionDataToClient dataToClient)
		{
			ActionDataToServer dataToServer = new ActionDataToServer();
			dataToServer.ActionType = dataToClient.ActionType;
			dataToServer.Context = dataToClient.Context;
			dataToServer.Results = new TokenCommandResult[0];

			return dataToServer;
		}
	}
}
namespace MelmeLin.Admin.Interfaces.Actions {
	using System;
	using System.Text;
	using System.Linq;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[Serializable]
	[DataContract]
	public class ActionDataToClient : ActionData
	{
		[DataMember]
		public TokenCommand[] Commands
		{
			get;
			set;
		}

		public override string ToString()
		{
			string commandsText = null;
			if (Commands != null && Commands.Length > 0)
			{
				var sb = new StringBuilder();
				sb.AppendLine("   ");
				Commands.ToList().ForEach(c => sb.AppendFormat("Command: {{ {0} }}\n", c.ToString()));
				commandsText = sb.ToString();
			}

			return string.Format("ActionType: '{0}',\r\nContext: '{1}',\r\nCommands: '{2}'", ActionType, Context != null ? Context.ToString() : "null", commandsText ?? "null");
		}

		/// <summary>
		/// Mirror of FromDataToClient: it shares the Context and starts with an empty Commands
		/// array.
		/// </summary>
		public static ActionDataToClient FromDataToServer(ActionDataToServer dataToServer)
		{
			ActionDataToClient dataToClient = new ActionDataToClient();
			dataToClient.ActionType = dataToServer.ActionType;
			dataToClient.Context = dataToServer.Context;
			dataToClient.Commands = new TokenCommand[0];

			return dataToClient;
		}
	}
}
namespace MelmeLin.Admin.Interfaces.Actions {
	using System;
	using System.Linq;
	using System.Runtime.Serialization;

	[Serializable]
	[DataContract]
	[KnownType(typeof(EnrollActionParams))]
	[KnownType(typeof(SyncActionParams))]
	[KnownType(typeof(AdminSyncActionParams))]
	[KnownType(typeof(WorkstationSyncActionParams))]
	[KnownType(typeof(TokenCleanupActionParams))]
	public abstract class ActionParams
	{
		/// <summary>
		/// The setter is protected, so each derived constructor fixes the type; the serializer can
		/// still set it from data.
		/// </summary>
		[DataMember]
		public ActionType ActionType
		{
			get;
			protected set;
		}
	}
}
namespace MelmeLin.Admin.Interfaces.Actions {
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[Serializable]
	[DataContract]
	public class WorkstationSyncActionParams : ActionParams
	{
		[DataMember]
		public int? UserId
		{
			get;
			set;
		}

		/// <summary>
		/// Until UserId is assigned it stays null.
		/// </summary>
		public WorkstationSyncActionParams()
		{
			ActionType = ActionType.WorkstationSync;
		}
	}
}

namespace MelmeLin.Admin.Interfaces.Actions {
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Entities;

	[Serializable]
	[DataContract]
	public class EnrollActionParams : ActionParams
	{
		public EnrollActionParams()
		{
			ActionType = ActionType.Enroll;
			// CryptoDeviceNumber starts as null and is assigned only by the token-based
			// constructor.
			CryptoDeviceNumber = null;
		}
		/// <summary>
		/// The this() call runs first and sets ActionType. The token's Applets collection is
		/// shared, not copied, and a null token throws.
		/// </summary>
		public EnrollActionParams(Token token, int userId)
			: this()
		{
			TokenGlobalId = token.GlobalId;
			TokenModelId = token.TokenModelId;
			Applets = token.Applets;
			TokenState = token.State;
			UserId = userId;
			CryptoDeviceNumber = token.SkziId;
		}

		[DataMember]
		public int TokenModelId
		{
			get;
			set;
		}

		[DataMember]
		public string TokenGlobalId
		{
			get;
			set;
		}

		[DataMember]
		public ICollection<Applet> Applets
		{
			get;
			set;
		}

		[DataMember]
		public TokenStateMask TokenState
		{
			get;
			set;
		}

		[DataMember]
		public int UserId
		{
			get;
			set;
		}

		[DataMember]
		public bool EnrollForChange
		{
			get;
			set;
		}

		[DataMember]
		public Guid? ClientContextId
		{
			get;
			set;
		}

		[DataMember]
		public string CryptoDeviceNumber
		{
			get;
			set;
		}
	}
}
namespace MelmeLin.Admin.Interfaces.Actions {
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[Serializable]
	[DataContract]
	public class SyncActionParams : ActionParams
	{
		public SyncActionParams()
		{
			// AdminSyncActionParams inherits this constructor, so it also reports ActionType.Sync.
			ActionType = ActionType.Sync;
			ClientContextId = null;
		}
		[DataMember]
		public string ExternalTokenId
		{
			get;
			set;
		}

		[DataMember]
		public int InternalTokenId
		{
			get;
			set;
		}

		[DataMember]
		public int UserId
		{
			get;
			set;
		}

		[DataMember]
		public Guid? ClientContextId
		{
			get;
			set;
		}

		[DataMember]
		public int? WorkstationId
		{
			get;
			set;
		}

		[DataMember]
		public string[] InitializedApplets
		{
			get;
			set;
		}

		public override string ToString()
		{
			// An absent WorkstationId prints as "null". With ids 7 and "T1", user 3 and no
			// workstation, the text is: InternalTokenId: '7', ExternalTokenId: 'T1', UserId: '3',
			// WorkstationId: 'null'.
			return string.Format("InternalTokenId: '{0}', ExternalTokenId: '{1}', UserId: '{2}', WorkstationId: '{3}'",
				InternalTokenId, ExternalTokenId ?? "null", UserId, WorkstationId.HasValue ? WorkstationId.Value.ToString() : "null");
		}
	}
}
namespace MelmeLin.Admin.Interfaces.Actions {
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Admin.Interfaces.Actions.Sync;

	[Serializable]
	[DataContract]
	public class AdminSyncActionParams : SyncActionParams
	{
		[DataMember]
		public SyncRestriction SyncRestrictions
		{
			get;
			set;
		}

		public override string ToString()
		{
			// Replaces WorkstationId in the base text with SyncRestrictions.
			return string.Format("InternalTokenId: '{0}', ExternalTokenId: '{1}', UserId: '{2}', SyncRestrictions: '{3}'",
				InternalTokenId, ExternalTokenId ?? "null", UserId, SyncRestrictions.ToString());
		}
	}
}
namespace MelmeLin.Admin.Interfaces.Actions {
	using System;
	using System.Runtime.Serialization;
	using Cleanup;

	[Serializable]
	[DataContract]
	public class TokenCleanupActionParams : ActionParams
	{
		public TokenCleanupActionParams()
		{
			ActionType = ActionType.TokenCleanup;
			// Starts with an empty array so AppletClearParams is not null before it is set.
			// TokenModelId here is a string, while in EnrollActionParams it is an int.
			AppletClearParams = new AppletClearParams[0];
		}

		[DataMember]
		public string TokenModelId
		{
			get;
			set;
		}

		[DataMember]
		public int InternalTokenId
		{
			get;
			set;
		}
		[DataMember]
		public string ExternalTokenId
		{
			get;
			set;
		}
		[DataMember]
		public AppletClearParams[] AppletClearParams
		{
			get;
			set;
		}
		[DataMember]
		public Guid? ClientContextId
		{
			get;
			set;
		}
	}
}
