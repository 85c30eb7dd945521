/*
 * Makes the client service controllable over WCF. The single component instance hosts itself in a
 * ServiceHost at the configured address and passes most calls on to the dispatcher, the
 * notification store or the host, each taken from the command context. The constructor registers
 * the address config. OnInitialize must open the host before any remote call can arrive, and
 * OnShutdown closes it. Only the four name and ID getters go through DoWithValidation, which logs
 * an error and rethrows it as a fault. The other operations let exceptions reach WCF directly.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using SYRERIX.Common.Host;
using SYRERIX.Common.Host.Interfaces;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common;
using MelmeLin.Transport;
using MelmeLin.Common.WCF;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Client.Components
{
    /// <summary>
    /// Single instance mode is required because OnInitialize passes this object itself to
    /// ServiceHost, and WCF rejects a ready-made service instance under any other mode.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ControlManager : UnboundComponentWithEvents, Interfaces.IControlManager
    {
        private readonly ICommandContext m_Context;
        private readonly ITransportManager m_TransportManager;
        private readonly ControlManagerConfig m_Config;
        private readonly IConfigManager m_ConfigManager;
        private ServiceHost cmHost;

        public static string c_Name = "ControlManager";

		#region Public methods.

		public ControlManager()
		{
		}

		public ControlManager(ICommandContext context, IConfigManager configManager, ISettingsStorage storage)
		{
			m_Context = context;
			m_ConfigManager = configManager;
			// The config is built on the same config manager and registered with the given
			// storage, so Address later reads from that storage-backed store.
			m_Config = new ControlManagerConfig(configManager);
			configManager.AddConfig(m_Config, storage);
			m_TransportManager = m_Context.GetComponent<ITransportManager>();
		}

		public EComponentStatus GetStatus()
		{
			return m_Context.Status;
		}

		public EAuthState WorkstationAuthState()
        {
            // The auth state is read fresh on each call rather than from the cached transport
            // manager field.
            return m_Context.GetComponent<ITransportManager>().AuthState;
        }

		#endregion

        #region Interfaces.IControlManager

        void Interfaces.IControlManager.Start()
        {
            // This starts the whole host, not only this component.
            m_Context.Host.Start();
        }

        void Interfaces.IControlManager.Stop()
        {
            m_Context.Host.Stop();
        }

        void Interfaces.IControlManager.Pause()
        {
        }

        void Interfaces.IControlManager.Continue()
        {
        }

        void Interfaces.IControlManager.PrepareUpdate()
        {
            m_Context.GetComponent<IDispatcher>().PrepareUpdate();
        }

        void Interfaces.IControlManager.PerformUpdate(string userName)
        {
            m_Context.GetComponent<IDispatcher>().PerformUpdate(userName);
        }

        void Interfaces.IControlManager.CancelUpdate(string userName)
        {
            m_Context.GetComponent<IDispatcher>().CancelUpdate(userName);
        }

        UpdateInfo Interfaces.IControlManager.GetUpdateInfo()
        {
            return m_Context.GetComponent<IDispatcher>().GetUpdateInfo();
        }

        void Interfaces.IControlManager.CheckUpdates()
        {
            m_Context.GetComponent<IDispatcher>().CheckUpdates();
        }

        void Interfaces.IControlManager.ResetManualUpdateCheck()
        {
            m_Context.GetComponent<IDispatcher>().ResetManualUpdateCheck();
        }

        #endregion

        #region Component

        public override string Name
        {
            get { return c_Name; }
        }

        /// <summary>
        /// Performes component initialization.
        /// </summary>
        public override void OnInitialize()
        {
            Logger.DebugFormat("Url: {0}", m_Config.Address);
            var baseAddress = new Uri(m_Config.Address);

            // Because the host wraps this existing instance, every endpoint call runs on the same
            // object as the component methods.
            cmHost = new ServiceHost(this, baseAddress);

            // This allows up to 500 concurrent calls, instances and sessions, so many clients can
            // be served at once.
            var throttling = new ServiceThrottlingBehavior
            {
                MaxConcurrentCalls = 500,
                MaxConcurrentInstances = 500,
                MaxConcurrentSessions = 500
            };
            cmHost.Description.Behaviors.Add(throttling);

            Binding binding = null;
            switch (baseAddress.Scheme)
            {
                case "net.tcp":
                    binding = RemoteClientBase.GetConfiguredNetTcpBinding(true);
                    break;
                case "net.pipe":
                    binding = RemoteClientBase.GetConfiguredNamedPipeBinding(true);
                    break;
                case "http":
                    binding = RemoteClientBase.GetConfiguredBasicHttpBinding(true);
                    break;
                default:
                    throw new EAPException("Incorrect base address", EAPException.E_EAP_COMPONENT_NOT_RUNNING);
            }

            // The empty relative address places the endpoint at the base address itself.
            cmHost.AddServiceEndpoint(typeof(Interfaces.IControlManager), binding, "");
            // Mono's WCF takes no [ServiceKnownType]: the contract's known types go to its serializers.
            OperationKnownTypesBehavior.Apply(cmHost.Description.Endpoints[0]);

            // The host is opened only after the endpoint and behaviors are added, because a
            // ServiceHost description cannot be changed once it is open.
            cmHost.Open();

            Logger.Debug("Servicehost opened");
        }

        /// <summary>
        /// Close all opened handles and objects.
        /// </summary>
        public override void OnShutdown()
        {
            // The host exists only after OnInitialize has run, so shutdown before initialization
            // skips closing it.
            if (cmHost != null)
            {
                cmHost.Close();
            }
        }
        #endregion

        #region WCF

        /// <summary>
        /// Runs the delegate and returns its value. Any exception is logged and wrapped so the
        /// client receives a typed fault carrying the exception's details.
        /// </summary>
        protected TResult DoWithValidation<TResult>(Func<TResult> action)
        {
            try
            {
                return action.Invoke();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // The fault reason is the original message, and ExceptionDetail carries its type,
                // stack trace and inner exceptions.
                throw new FaultException<ExceptionDetail>(new ExceptionDetail(ex), ex.Message);
            }
        }

        #endregion

        #region ClientService.Interfaces.IControlManager

        public string GetInstanceName()
        {
            return DoWithValidation(() =>
            {
                return m_Context.InstanceName;
            });
        }

        public string GetServiceName()
        {
            return DoWithValidation(() =>
            {
                return m_Context.Service.ServiceName;
            });
        }

        public string GetServiceDisplayName()
        {
            return DoWithValidation(() =>
            {
                return m_Context.Service.ServiceDisplayName;
            });
        }

        public string GetInstanceID()
        {
            return DoWithValidation(() =>
            {
                // This reads the service config from the config manager given to the constructor. If
                // the lookup fails, the call throws, and DoWithValidation turns that into a fault.
                return (m_ConfigManager.GetConfig("ClientService") as IServiceConfig).ID;
            });
        }

        public void AddNotifications(Notification[] notifiactions)
        {
            m_Context.GetComponent<INotificationStore>().AddNotifications(notifiactions);
        }

        public Profile[] GetWorkstationProfiles()
        {
            return m_Context.GetComponent<IDispatcher>().GetWorkstationProfiles();
        }

        public void SetUserSession(string externalId)
        {
            m_Context.GetComponent<IDispatcher>().SetUserSession(externalId);
        }

        public void StartWorkstationSync()
        {
            m_Context.GetComponent<IDispatcher>().StartWorkstationSync();
        }

        public int? GetWorkstationAccountId()
        {
			try
			{
				// An account ID is requested from the dispatcher only when the transport reports
				// Authenticated. Otherwise, or if either call throws, the exception is logged and
				// null is returned, so callers see no error.
				if (WorkstationAuthState() == EAuthState.Authenticated)
					return m_Context.GetComponent<IDispatcher>().GetWorkstationAccountId();
				else
					return null;
			}
			catch (Exception e)
			{
				Logger.Error("Workstation is not authenticated.", e);
				return null;
			}
        }

        /// <summary>
        /// The correlation ID returned here is the one to pass back with the matching
        /// SendWorkstationCommandResult call.
        /// </summary>
        public WorkstationCommand GetWorkstationCommand(string userName, out Guid correlationId)
        {
            return m_Context.GetComponent<IDispatcher>().GetWorkstationCommand(userName, out correlationId);
        }

        public void SendWorkstationCommandResult(WorkstationCommandResult result, Guid correlationId)
        {
            m_Context.GetComponent<IDispatcher>().SendWorkstationCommandResult(result, correlationId);
        }

		public void SetConnectedServerName(string serverName)
		{
			m_Context.GetComponent<IDispatcher>().SetConnectedServerName(serverName);
		}
        #endregion
    }
}
