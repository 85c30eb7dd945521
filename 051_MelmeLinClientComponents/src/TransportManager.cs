/*
 * Keeps one WS-Trust client manager proxy for the workstation and exposes it through Proxy and
 * AuthState. OnInitialize registers known types, enables the configured security protocol and
 * builds the proxy from a config snapshot made by GetConfig. GetConfig is also handed to the proxy
 * as its ReloadConfig callback, so later snapshots come from the same method. OnStart creates a
 * separate WCF client from the server URL, and stopping cancels any live authentication before
 * dropping both the proxy and the client. Failed proxy calls go to the event log, with
 * back-to-back repeats of the same error suppressed.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.WCF;
using MelmeLin.Transport;
using SYRERIX.Common;
using SYRERIX.Common.Host;
using SYRERIX.Common.Host.Interfaces;
using SYRERIX.Common.Tracing;
using SYRERIX.Common.UI;
using System.Diagnostics;
using MelmeLin.Client.TransportManager.Localization;
using MelmeLin.Transport.STS;
using MelmeLin.Transport.STS.Proxies;
using MelmeLin.Transport.STS.ProxyConfig;
using MelmeLin.Common.Versioning;
using Helpers = MelmeLin.Common.Helpers;

namespace MelmeLin.Client.Components
{
    [Trace]
    public class TransportManager : UnboundComponentWithEvents, ITransportManager
    {
        #region Fields

        /// <summary>
        /// Set by the static constructor and returned by Name.
        /// </summary>
        public static string c_Name;
        protected readonly ICommandContext m_Context;

        protected TransportManagerConfig m_Config;
        protected WCFClient m_Client;

        private WsTrustWorkstationClientManagerProxy _wsProxy;

        private string _workstationNonDomainExternalId;
        
        /// <summary>
        /// Holds the arguments of the last failure that was logged, so WsProxyOnInvokeFailed can
        /// skip an identical repeat.
        /// </summary>
        private MethodErrorEventArgs _lastMethodErrorInfo;
		
		private StsAuthenticateInfo _lastAuthInfo;

        private readonly IExtensionManager m_ExtensionManager;

        #endregion

        #region Constructors

        static TransportManager()
        {
            c_Name = "TransportManager";
        }

        /// <summary>
        /// Registering the config with the config manager ties its loading to the given storage.
        /// The extension manager is resolved here but only used later, in OnInitialize.
        /// </summary>
        public TransportManager(
            ICommandContext context, 
            IConfigManager configManager, 
            ISettingsStorage storage)
        {
            m_Context = context;

            //Configuration
            m_Config = new TransportManagerConfig(configManager);
            configManager.AddConfig(m_Config, storage);

            m_ExtensionManager = context.GetComponent<IExtensionManager>();
        }

        #endregion

        #region Properties

        public override string Name
        {
            get { return c_Name; }
        }

        public override SYRERIX.Common.Host.Interfaces.IComponentConfig Config
        {
            get { return m_Config; }
        }
        public IClientManager Proxy
        {
            get { return _wsProxy; }
        }
        /// <summary>
        /// Reading this property is not free of side effects, because it calls AuthenticateIsNeed
        /// on the proxy before reading IsAuthenticated. With no proxy, before initialization or
        /// after a stop, it reports NotAuthenticated.
        /// </summary>
        public EAuthState AuthState
        {
            get
            {
                if(_wsProxy != null)
                {
                    _wsProxy.AuthenticateIsNeed();
                    return _wsProxy.IsAuthenticated ? EAuthState.Authenticated : EAuthState.NotAuthenticated;
                }
                return EAuthState.NotAuthenticated;
            }
        }

        #endregion

        #region UnboundComponentWithEvents

        public override void OnInitialize()
        {
            // Runs before the proxy is created, so the known types are registered before any proxy
            // exists.
            KnownTypeHelper.Initialize(m_ExtensionManager);

            SecurityProtocolType securityProtocol = m_Config.SecurityProtocol;
            // The configured protocol is enabled before the proxy or client can open a connection.
            SecurityProtocolHelper.EnableSecurityProtocol(Logger, securityProtocol);

            try
            {
                CreateClientProxy();
            }
            catch (Exception ex)
            {
                // Wrapping the error makes initialization fail and keeps the original cause as the
                // inner exception.
                throw new Exception("Unable to initialize transport proxy", ex);
            }
        }

        public override void OnStart()
        {
            InternalStart();
        }

        public override void OnStop()
        {
            InternalStop();
        }

        public override void OnShutdown()
        {
            // Skips InternalStop when OnStop already ran, so authentication is not cancelled
            // twice.
            if (Status != EComponentStatus.Stopped)
                InternalStop();
        }

        private void InternalStart()
        {
            Logger.InfoFormat("OnStart() begin.");

            try
            {
                Logger.InfoFormat("Using serverUrl: '{0}'", m_Config.ServerUrl);
                // A new client replaces the old one on each start. A failure is logged and
                // rethrown so the start fails, and the end message is still written by the finally
                // block.
                m_Client = new WCFClient(m_Config.ServerUrl);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
            finally
            {
                Logger.InfoFormat("OnStart() end.");
            }
        }

        private void InternalStop()
        {
            // Only an authenticated proxy is cancelled. A cancel failure is logged and swallowed
            // so the references below are still cleared.
            if (_wsProxy != null && _wsProxy.IsAuthenticated)
            {
                try
                {
                    _wsProxy.CancelAuthentication();
                }
                catch (Exception ex)
                {
                    Logger.Error("Failed to cancel proxy authentication", ex);
                }
            }

            // After this, the proxy stays null until CreateClientProxy runs again, and only
            // OnInitialize calls it; OnStart recreates only m_Client.
            _wsProxy = null;
            m_Client = null;                
        }

        #endregion

        #region Overrides of ItemWithStatus

        public override string[] Events
        {
            get { return new string[0]; }
        }

        #endregion

        #region ClientNetwork

        private void DumpClientProxyConfig(WsTrustWorkstationProxyConfig cfg)
        {
            if (cfg != null)
            {
                Logger.Debug("WsTrustWorkstationProxyConfig config:");
                Logger.DebugFormat("\tStsAddress: {0}", cfg.StsAddress);
                Logger.DebugFormat("\tServerAddress: {0}", cfg.BlServiceAddress);
                Logger.DebugFormat("\tClientAssemblyVersion: {0}", cfg.ClientAssemblyVersion);
                Logger.DebugFormat("\tClientTransportVersion: {0}", cfg.ClientTransportVersion);
                Logger.DebugFormat("\tPriorityCredentialType: {0}", cfg.PriorityCredentialType);
                Logger.DebugFormat("\tDisableCrlValidation: {0}", cfg.DisableCrlValidation);
            }
        }

        private WsTrustWorkstationProxyConfig GetConfig()
        {
            // The domain path needs both real domain membership and the force flag to be off.
            bool isDomain = Helpers.IsComputerInDomain() && !m_Config.ForceNonDomainAuthentication;

            // Reloading here lets every snapshot, including the ones the proxy requests through
            // ReloadConfig, reflect the current settings.
            m_Config.Reload();
            
            // The credential callback ignores its type argument and always returns the workstation
            // user name from GetUserNameAndPassword.
            var cfg = new WsTrustWorkstationProxyConfig
            {
                StsAddress = m_Config.StsAddress,
                BlServiceAddress = m_Config.ServerAddress,
                EstablishSecurityContext = m_Config.EstablishSecurityContext,
                UseLegacyEndpoint = m_Config.UseLegacyEndpoint,
                ClientAssemblyVersion = ClientVersionContext.GetInstance().ClientAssemblyVersionStr,
                ClientTransportVersion = ClientVersionContext.GetInstance().ClientTransportVersionStr,
                GetUserNameAndPassword = type => GetUserNameAndPassword(),
                PriorityCredentialType = isDomain ? EClientCredentialType.Token : EClientCredentialType.Token,
                WorkstationFullName = Helpers.GetWorkStationFullName(),
                DnsName = Helpers.DnsName,
                OSVersion = Environment.OSVersion.ToString(),
                OSName = Helpers.OSFriendlyName,
                DisableCrlValidation = m_Config.DisableCrlValidation,
                NeedReconfiguration = m_Config.NeedReconfiguration
            };

            DumpClientProxyConfig(cfg);

            return cfg;
        }

        private void CreateClientProxy()
        {
            _wsProxy = new WsTrustWorkstationClientManagerProxy(GetConfig());
            // The first snapshot comes from the direct call above, and any further ones come
            // through this callback.
            _wsProxy.ReloadConfig = GetConfig;
            _wsProxy.InvokeFailed += WsProxyOnInvokeFailed;

            Logger.Debug("ClientManager proxy has been initialized");
        }

        private void WsProxyOnInvokeFailed(object sender, MethodErrorEventArgs args)
        {
            // The message is built for every failure, even one that ends up suppressed.
            string msg = string.Format(Messages.TransportManager_MethodCallError, args.MethodName, ExceptionHelper.GetExceptionMessage(args.Error));

            // Only consecutive equal failures are skipped, using the Equals of the event
            // arguments. For example, errors A, A, B, A log A, B, A.
            if (_lastMethodErrorInfo == null)
            {
                _lastMethodErrorInfo = args;

                m_Context.GetComponent<IDispatcher>().AddRecordToEventlog(EventLogEntryType.Error, msg);
            }
            else
            {
                if(!_lastMethodErrorInfo.Equals(args))
                {
                    _lastMethodErrorInfo = args;

                    m_Context.GetComponent<IDispatcher>().AddRecordToEventlog(EventLogEntryType.Error, msg);
                }
            }
        }

        private PasswordCredentials GetUserNameAndPassword()
        {
            // Only the user name is set, and it is the workstation identifier rather than a
            // person's name.
            var credentials = new PasswordCredentials { UserName = WorkstationExternalId};

            return credentials;
        }

        private string WorkstationExternalId
        {
            get 
            {
                // A domain member is identified by its local computer SID, and any other machine
                // by an identifier taken from the service config.
                if (Helpers.IsComputerInDomain())
                    return Helpers.LocalComputerSidAsString;
                
                return WorkstationNonDomainExternalId;
            }
        }

        private string WorkstationNonDomainExternalId
        {
            get
            {
                // Computed once on first use and then cached. The cache is not reset if the
                // service config changes.
                return _workstationNonDomainExternalId ?? (_workstationNonDomainExternalId = GetWorkstationNonDomainExternalId());                
            }
        }

        private string GetWorkstationNonDomainExternalId()
        {
            // Guid.Parse throws on a null or non-GUID ID. Parsing and re-formatting turns inputs
            // such as a braced or upper-case GUID into the lower-case hyphenated form.
            Guid id = Guid.Parse(m_Context.Service.Config.ID);
            return id.ToString();
        }

        #endregion
    }
}
