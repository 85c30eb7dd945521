/*
 * Adds the local machine name as a MachineName header to every outgoing WCF client request, and
 * records the MachineName header of each reply. Both names are held in a lazily created shared
 * context, and a configurable endpoint behavior installs the inspector that does this work.
 * Alongside are data contracts for client profile settings with factory defaults and for
 * notifications, and a singleton holding the client transport version and workstation SID. There
 * are also event argument types for method and authentication errors, and the user data returned
 * by STS authentication, whose FullName joins account system and user name.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Localization;
using MelmeLin.Common.Versioning;
using MelmeLin.Common.WCF.Extensions;
using log4net;

namespace MelmeLin.Transport
{
  /// <summary>
  /// Endpoint behavior that can also be registered as a configuration extension; only the client
  /// hook does work, while the binding, dispatch and validation hooks are left empty.
  /// </summary>
  public class ClientMachineNameBehavior : BehaviorExtensionElement, IEndpointBehavior
  {
    public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
    {
    }
    public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
    {
      // Each client runtime built on this endpoint gets its own inspector instance; the inspector
      // holds no state of its own, since all names go through the shared context.
      clientRuntime.MessageInspectors.Add(new ClientMachineNameMessageInspector());
    }

    public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
    {
    }

    public void Validate(ServiceEndpoint endpoint)
    {
    }

    public override Type BehaviorType
    {
      get { return typeof (ClientMachineNameBehavior); }
    }

    /// <summary>
    /// The configuration system calls this to obtain the behavior object, so every configured
    /// endpoint gets a fresh instance.
    /// </summary>
    protected override object CreateBehavior()
    {
      return new ClientMachineNameBehavior();
    }
  }

  /// <summary>
  /// Client message inspector retrieves client machine name.
  /// </summary>
  public class ClientMachineNameMessageInspector : IClientMessageInspector
  {
    #region IClientMessageInspector
    /// <summary>
    /// Looks for the reply header by the same name and namespace that BeforeSendRequest writes;
    /// both literal pairs must stay in step or the remote name is never found.
    /// </summary>
    public void AfterReceiveReply(ref Message reply, object correlationState)
    {
      string headerNameSpace = "http://vendor.example/schemas/EAP";
      string headerName = "MachineName";
      // FindHeader gives a negative index when the reply has no such header, and then the stored
      // remote name keeps its previous value.
      int id = reply.Headers.FindHeader(headerName, headerNameSpace);
      if (id >= 0)
      {
        var clientMachine = reply.Headers.GetHeader<string>(id);
        // Overwritten on every reply that carries the header, so the shared value reflects the
        // last such reply received through any channel in the process.
        ClientMachineNameContext.GetInstance().RemoteMachineName = clientMachine;
      }
    }

    public object BeforeSendRequest(ref Message request, IClientChannel channel)
    {
      AddHeadersToMessage(request);
      // No correlation state is needed, so AfterReceiveReply receives null.
      return null;
    }
    #endregion

    #region HelperMethods
	#region ClientMessageHeaders
    /// <summary>
    /// Built anew on every read from the machine name in the context at that moment, so each
    /// request gets its own header object.
    /// </summary>
    static MessageHeader ClientMachineNameHeader
	{
	    get
	    {
	        return CreateMessageHeader(ClientMachineNameContext.GetInstance().MachineName, 
                       headerTextId: "MachineName", 
                       nameSpace: "http://vendor.example/schemas/EAP");
	    }
	}
	#endregion

    private void AddHeadersToMessage(Message message)
    {
        // Every header in the array is added to the outgoing message, so sending another header
        // only needs another array entry.
        new[] { ClientMachineNameHeader }.ForEach(h => message.Headers.Add(h));
    }

    private static MessageHeader CreateMessageHeader<T>(T value, string headerTextId, string nameSpace)
    {
      var headerInstance = new MessageHeader<T>(value);
      // Wraps the typed value into an untyped header with the given local name and namespace,
      // which is the form the message header collection takes.
      return headerInstance.GetUntypedHeader(headerTextId, nameSpace);
    }
    #endregion
  }

  /// <summary>
  /// Process-wide holder of the local and remote machine names used by the inspector.
  /// </summary>
  public sealed class ClientMachineNameContext : MachineNameContext
  {
    private static ClientMachineNameContext _context;
    public static ClientMachineNameContext GetInstance()
    {
      // Created on the first call and returned from then on.
      return _context ?? (_context= new ClientMachineNameContext());
    }
  }

	/// <summary>
	/// Client profile settings exchanged as a data contract: self-enrollment modes, sync triggers
	/// and timeouts, token operation switches and applet credential change periods.
	/// </summary>
	[DataContract]
	public class ClientProfileSettings
	{
      [DataMember]
	  public Common.Crypto.SelfEnrollTypes SelfPublishNotRegistered;
	  [DataMember]
	  public Common.Crypto.SelfEnrollTypes SelfPublishRegistered;
	  [DataMember]
      public Common.Crypto.SelfEnrollTypes SelfPublishAssigned;
	  [DataMember]
      public Common.Crypto.SelfEnrollTypes SelfAssignmentNotRegisteredReaders;
	  [DataMember]
      public Common.Crypto.SelfEnrollTypes SelfAssignmentRegisteredReaders;
	  [DataMember]
      public Int32 TimerEventTimeoutSec;
	  [DataMember]
      public Int32 TimerEventFastTimeoutSec;
	  [DataMember]
      public Int32 MaxSyncFaultAttempsCount;
	  [DataMember]
      public Boolean RunSyncAfterDeviceConnected;
	  [DataMember]
      public Boolean RunSyncAfterTimer;
	  [DataMember]
      public Boolean RunSyncAfterAppStart;
	  [DataMember]
      public Boolean RunSyncAfterSessionUnlocked;
	  [DataMember]
      public Boolean EnableSyncForLockedToken;
	  [DataMember]
      public Boolean EnableSyncForRevokedToken;
	  [DataMember]
      public Boolean EnableAutoPhysicalUnlock;
	  [DataMember]
      public Boolean EnableReplace;
	  [DataMember]
      public Boolean EnableLock;
	  [DataMember]
      public Boolean EnableDamageLossReport;
	  [DataMember]
      public Boolean EnablePhysicalUnlock;
	  [DataMember]
      public Int32 ChangeAppletCredentialsPeriod;
	  [DataMember]
      public Int32 ChangeAppletCredentialsLegalPeriod;
	  [DataMember]
      public Int32 ChangeAppletCredentialsExpiredPeriod;

      /// <summary>
      /// Builds a new object on every read, so a caller may change the defaults it got without
      /// affecting other callers.
      /// </summary>
      public static ClientProfileSettings DefaultClientProfileSettings
      {
          get
          {
              var settings = new ClientProfileSettings() {
                  MaxSyncFaultAttempsCount = 5 //максимальное количество попыток синхронизации токена, если синхронизация закончилась ошибкой.
                  , TimerEventTimeoutSec = 60 //Время через которое сработает обработчик RunSyncTimerEvent при последней неудачной попытке синхронизации.
                  , TimerEventFastTimeoutSec = 5 //Время через которое сработает обработчик RunSyncTimerEvent при произошедшей ошибке синхронизации.
                  , RunSyncAfterAppStart = true //запускать синхронизацию после старта клиента.
                  , RunSyncAfterDeviceConnected = true //запускать синхронизацию, когда подключается считыватель.
                  , RunSyncAfterTimer = true //запускать синхронизацию по таймеру через определённые промежутки времени.
                  , RunSyncAfterSessionUnlocked = true //запускать синхронизацию после того, как рабочая сессия выведена из блокировки.
                  , EnableSyncForLockedToken = true  //разрешить синхронизацию токенов, лоторые заблокированы.
                  , EnableSyncForRevokedToken = true  //разрешить синхронизацию утерянных и не найденых токенов.
                  , EnableAutoPhysicalUnlock = false  //автоматически физически разблокировать токен при удачной аутентификации.
                  , SelfPublishAssigned = SelfEnrollTypes.Disable
                  , SelfPublishNotRegistered = SelfEnrollTypes.Disable
                  , SelfPublishRegistered = SelfEnrollTypes.Disable
                  , EnableReplace = false
                  , EnableLock = false
                  , EnableDamageLossReport= false
                  , EnablePhysicalUnlock = true
                  , ChangeAppletCredentialsPeriod = 24
                  , ChangeAppletCredentialsLegalPeriod = 60
                  , ChangeAppletCredentialsExpiredPeriod = 30
                  , SelfAssignmentNotRegisteredReaders = Common.Crypto.SelfEnrollTypes.Disable
                  , SelfAssignmentRegisteredReaders = Common.Crypto.SelfEnrollTypes.Disable
              };
              return settings;
          }
      }
	}//end ClientProfileSettings

  /// <summary>
  /// Data contract wrapper around the profile settings.
  /// </summary>
  [DataContract]
  public class ClientSettings
  {
    [DataMember]
    public ClientProfileSettings ClientProfileSettings;

      /// <summary>
      /// Also new on each read, each with its own fresh profile defaults.
      /// </summary>
      public static ClientSettings DefaultClientSettings
      {
          get
          {
              ClientSettings settings = new ClientSettings()
              {
                  ClientProfileSettings = ClientProfileSettings.DefaultClientProfileSettings
              };
              return settings;
          }
      }
  }

  /// <summary>
  /// Singleton describing this client to the transport: its transport version, the older transport
  /// versions it still supports, its assembly version and the workstation SID.
  /// </summary>
  public sealed class ClientVersionContext : TransportVersionContext
  {
    private static readonly ILog logger = LogManager.GetLogger(typeof(ClientVersionContext));
    private static ClientVersionContext _context = null;

    private string m_WorkstationSid;
    /// <summary>
    /// True when the stored SID is the current user's instead of the computer's, which makes the
    /// next read try the computer SID again.
    /// </summary>
    private bool m_IsWorkstationSidFallBack;

    public readonly string WORKSTATION_ID_HEADER = "WorkstationId";

    /// <summary>
    /// A public mutable array, so a change made through it is seen by every user of the singleton.
    /// </summary>
    public Version[] PreviousSupportedTransportVersions = new[]
                                                            {
                                                              new Version(2, 5, 2),
                                                              new Version(3, 1, 1),
                                                              new Version(3, 3, 0),
                                                              new Version(3, 5, 0)
                                                            };

    public static ClientVersionContext GetInstance()
    {
      return _context ?? (_context = new ClientVersionContext());
    }

    /// <summary>
    /// Fixed value that overrides the transport version of the base context.
    /// </summary>
    protected override Version _TransportVersion
    {
      get { return new Version(3, 7, 0); }
    }

    public Version ClientAssemblyVersion
    {
      // Version of the assembly containing this code, not of the host executable.
      get { return Assembly.GetExecutingAssembly().GetName().Version; }
    }

    public string ClientAssemblyVersionStr
    {
      get { return ClientAssemblyVersion.ToString(); }
    }

    /// <summary>
    /// Cached after a successful read of the computer SID. Example: if the first read fails, the
    /// current user's SID is returned and flagged as a fallback; the next read tries the computer
    /// SID again and, on success, replaces the value and clears the flag.
    /// </summary>
    public string WorkstationSid
    {
      get
      {
        if (string.IsNullOrEmpty(m_WorkstationSid) || m_IsWorkstationSidFallBack)
        {
          try
          {
            logger.Debug("Try to get workstation SID");
            SecurityIdentifier sid = Helpers.LocalComputerSid;
            m_WorkstationSid = sid.Value;
            m_IsWorkstationSidFallBack = false;
          }
          catch (Exception ex)
          {
            logger.Error("Error at getting workstation SID", ex);
            // Used on any failure of the computer SID lookup; if this call fails too, its
            // exception leaves the getter.
            m_WorkstationSid = WindowsIdentity.GetCurrent().User.Value;
            m_IsWorkstationSidFallBack = true;
          }
          logger.DebugFormat("Workstation SID: '{0}'", m_WorkstationSid);
        }
        return m_WorkstationSid;
      }
    }
  }//end ClientVersionContext

	/// <summary>
	/// Event record sent as a data contract, with its creation time kept in UTC.
	/// </summary>
	[DataContract]
	public class Notification
	{
      [DataMember]
	  public String EventCategotyCode;
      [DataMember]
      public int Type;
      [DataMember]
      public String ExceptionDetails;
      [DataMember]
      public DateTime Created;
      [DataMember]
      public String UserExternalId;
      [DataMember]
      public String ApplicationId;
      [DataMember]
      public String Description;
      [DataMember]
      public String EventData;
      [DataMember]
      public String Arg1;
      [DataMember]
      public String Arg2;
      [DataMember]
      public String Arg3;
      [DataMember]
      public String Arg4;
      [DataMember]
      public int EventType;
      [DataMember]
      public String ClientHostname;

      public Notification()
      {
          // The data contract serializer does not run constructors, so a deserialized notification
          // keeps the Created value it was sent with.
          Created = DateTime.UtcNow;
      }
	}//end Notification
}

namespace MelmeLin.Transport.STS
{
  /// <summary>
  /// Event data naming the method that failed and, optionally, its error.
  /// </summary>
  public class MethodErrorEventArgs : EventArgs, IEquatable<MethodErrorEventArgs>
  {
    private readonly string _methodName;
    public MethodErrorEventArgs(string method)
    {
      // The method name is checked once here and cannot change afterwards.
      SYRERIX.Common.Helpers.CheckNullOrEmpty(method, "Method");
      _methodName = method;
    }
    
    public string MethodName
    {
      get { return _methodName; }
    }
    /// <summary>
    /// Set after construction and may stay null.
    /// </summary>
    public Exception Error;
    
    /// <summary>
    /// Equal when the method names match and either both errors are null or their messages match;
    /// exception types are not compared. Example: same method with two errors of different types,
    /// both with message "timeout", are equal; one with a null error and one with an error are not.
    /// </summary>
    public bool Equals(MethodErrorEventArgs other)
    {
      if(other == null)
      {
        return false;
      }
      if(MethodName != other.MethodName)
      {
        return false;
      }
      if(Error == null || other.Error == null)
      {
        return Error == other.Error;
      }
      return Error.Message == other.Error.Message;
    }
  }//end MethodErrorEventArgs

  /// <summary>
  /// Authentication failure data; Reason keeps the enum's default value unless the two-argument
  /// constructor sets it.
  /// </summary>
  public class AuthErrorEventArgs : EventArgs
  {
    public Exception Error;
    public EAuthErrorReason Reason;
    public AuthErrorEventArgs()
    {
    }
    public AuthErrorEventArgs(Exception error)
    {
      Error = error;
    }
    public AuthErrorEventArgs(Exception error, EAuthErrorReason reason)
    {
      Error = error;
      Reason = reason;
    }
  }//end AuthErrorEventArgs

  /// <summary>
  /// Info stays null when the parameterless constructor is used.
  /// </summary>
  public class AuthEventArgs:EventArgs
  {
    public AuthEventArgs()
    {
    }
    public AuthEventArgs(StsAuthenticateInfo info)
    {
      Info = info;
    }
    public StsAuthenticateInfo Info { get; private set; }
  }//end AuthEventArgs

  /// <summary>
  /// Данные об аутентификации клиента, полученные от STS - Security Token Server'а
  /// </summary>
  public sealed class StsAuthenticateInfo
  {
    /// <summary>
    /// Идентификатор пользователя
    /// </summary>
    public string UserExternalId { get; set; }
    /// <summary>
    /// Имя пользователя
    /// </summary>
    public string UserName { get; set; }
    /// <summary>
    /// Наименование системы аккаунта, в которой хранится учетная запись
    /// </summary>
    public string AccountSystemName { get; set; }

    /// <summary>
    /// Полное имя пользователя
    /// </summary>
    public string FullName
    {
        get
        {
            string[] _names = new String[]{this.AccountSystemName, this.UserName};
            return String.Join(@"\", _names.Where(i => !String.IsNullOrWhiteSpace(i)));
        }
    }
    /// <summary>
    /// Тип аутентифицированных учетных данных
    /// </summary>
    public EClientCredentialType CredentialType { get; set; }
    /// <summary>
    /// Имя типа аутентифицированных учетных данных
    /// </summary>
    public string CredentialTypeStr { get
    {
        // Localized display text for CredentialType.
        return LocalizedEnumConverter.ConvertToString(CredentialType);
    } }
  }//end StsAuthenticateInfo
}
