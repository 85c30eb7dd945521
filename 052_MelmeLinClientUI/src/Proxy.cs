/*
 * Holds the UI's client state in static members. Init must run first: it hooks logging of
 * unhandled exceptions, takes the extension manager from ControlClient, registers known types with
 * it and builds the WS-Trust client from the main form. The control and connectivity clients are
 * created on first access and then reused. The service address and refresh intervals are read from
 * app settings again on every access. GetLocalName turns a nullable component status into a
 * localized display string.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.UI;
using MelmeLin.Common.WCF;
using SYRERIX.Common.Tracing;
using MelmeLin.Client.ControlRemoteClient;
using MelmeLin.Client.UI.Extensibility;
using log4net;


namespace MelmeLin.Client.UI
{
    public static partial class Proxy
    {
        private static IExtensionManager m_ExtensionManager;
        
        /// <summary>
        /// Entries are written under the MainForm logger name, not under Proxy.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(MainForm));

        /// <summary>
        /// Fallback endpoint, used only when the ServiceUrl app setting is absent.
        /// </summary>
        private static string cServiceUrl = "net.pipe://localhost/EAPClient/";

        private static string m_ServiceUrl;



        private static string m_InstanceName = "Default";

        private static ControlClient m_AdminClient;

        private static WsTrustUserClientManagerProxy _wsClient;

        private static bool m_IsSetup;

        [Trace(TraceLevel.OnlyErrors)]
        public static void Init(Form mainForm)
        {
            try
            {
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                // The extension manager must be set before KnownTypeHelper is initialized with it,
                // and the WS client is built last, so if an earlier step throws, WsClient stays
                // null.
                m_ExtensionManager = ControlClient.ExtensionManager;
                KnownTypeHelper.Initialize(m_ExtensionManager);
                _wsClient = CreateWsClient(mainForm);
                
            }
            catch (Exception)
            {
                // Rethrows with the original stack, so callers of Init see the failure unchanged.
                throw;
            }

        }

        [Trace(TraceLevel.OnlyErrors, SuppressMethodArgumentValues = true)]
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Only logs. Raising this event does not stop the runtime from terminating the
            // process.
            Logger.Error("AppDomain Error", (Exception)e.ExceptionObject);
        }

        [Trace(TraceLevel.OnlyErrors)]
        public static string InstanceName
        {
            get { return m_InstanceName; }
            set { m_InstanceName = value; }
        }

        [Trace(TraceLevel.OnlyErrors)]
        private static string ServiceUrl
        {
            get
            {
                // A present setting wins even when it is an empty string, and m_ServiceUrl is
                // overwritten on every read.
                if (ConfigurationManager.AppSettings["ServiceUrl"] != null)
                    m_ServiceUrl = ConfigurationManager.AppSettings["ServiceUrl"];
                else
                    m_ServiceUrl = cServiceUrl;
                return m_ServiceUrl;
            }
        }

        [Trace(TraceLevel.OnlyErrors)]
        public static int ConnectivityRefreshInterval
        {
            get
            {
                // The default is kept only when the key is missing. If the key holds a non-number
                // such as "abc", TryParse sets the value to 0 and 0 is returned.
                int refreshInterval = 300000;
                if (ConfigurationManager.AppSettings["AutoRefreshInterval"] != null)
                    int.TryParse(ConfigurationManager.AppSettings["AutoRefreshInterval"], out refreshInterval);
                return refreshInterval;
            }
        }

        [Trace(TraceLevel.OnlyErrors)]
        public static int SessionRefreshInterval
        {
            get
            {
                // Same rule as the connectivity interval: missing key gives 5000, an unparsable
                // value gives 0.
                int refreshInterval = 5000;
                if (ConfigurationManager.AppSettings["SessionRefreshInterval"] != null)
                    int.TryParse(ConfigurationManager.AppSettings["SessionRefreshInterval"], out refreshInterval);
                return refreshInterval;
            }
        }

        [Trace(TraceLevel.OnlyErrors)]
        public static bool IsSetup
        {
            get { return m_IsSetup; }
            set { m_IsSetup = value; }
        }

        [Trace(TraceLevel.OnlyErrors)]
        public static ControlClient Client
        {
            // ServiceUrl is read once, when the client is first created. Later changes to the
            // setting do not reach the existing client.
            get { return m_AdminClient ?? (m_AdminClient = new ControlClient(ServiceUrl)); }
        }

        private static ConnectivityClient m_ConnectClient;


        [Trace(TraceLevel.OnlyErrors)]
        public static ConnectivityClient ConnectClient
        {
            // Addressed from Config.ServiceAddressConnectivity, independent of ServiceUrl and its
            // fallback.
            get { return m_ConnectClient ?? (m_ConnectClient = new ConnectivityClient(Config.ServiceAddressConnectivity)); }
        }

        [Trace(TraceLevel.OnlyErrors)]
        public static WsTrustUserClientManagerProxy WsClient
        {
            // Null until Init has completed.
            get { return _wsClient; }
        }


        [Trace(TraceLevel.OnlyErrors)]
        public static Transport.IClientManager WsClientManager
        {
            // Returns the same WS-Trust proxy instance, typed as the transport interface.
            get { return WsClient;}
        }



        [Trace(TraceLevel.OnlyErrors)]
        private static WsTrustUserClientManagerProxy CreateWsClient(Form mainForm)
        {           
            return new WsTrustUserClientManagerProxy(GetWsTrustUserProxyConfig(mainForm));
        }

        private static TokenAuthHelper _tokenAuthHelper;

        public static IExtensionManager ExtensionManager
        {
            [Trace(TraceLevel.OnlyErrors)]
            get { return m_ExtensionManager; }
        }

        [Trace(TraceLevel.OnlyErrors)]
        public static string GetLocalName(SYRERIX.Common.Host.EComponentStatus? Status)
        {
			string name;
			// A null status maps to the not-available message before the switch is reached.
			if (!Status.HasValue)
			{
				name = Localization.Messages.E_EAP_AGENT_NA;
				return name;
			}
			switch (Status.Value)
			{
				case SYRERIX.Common.Host.EComponentStatus.Error:
					name = Localization.Messages.EComponentStatus_Error;
					break;
				case SYRERIX.Common.Host.EComponentStatus.Paused:
					name = Localization.Messages.EComponentStatus_Paused;
					break;
				case SYRERIX.Common.Host.EComponentStatus.Running:
					name = Localization.Messages.EComponentStatus_Running;
					break;
				case SYRERIX.Common.Host.EComponentStatus.Starting:
					name = Localization.Messages.EComponentStatus_Starting;
					break;
				case SYRERIX.Common.Host.EComponentStatus.Stopped:
					name = Localization.Messages.EComponentStatus_Stopped;
					break;
				default:
					// Enum values not listed above also fall back to the not-available message.
					name = Localization.Messages.E_EAP_AGENT_NA;
					break;
			}
			return name;
        }
    }
}
