/*
 * Main window of the client UI, created as a single-instance form, which sets up logging,
 * localized messages, the service proxy, the shared CurrentContext and several background
 * monitors. Setup order matters: Proxy.Init runs before anything that reads Proxy members, and the
 * two refresh timeouts are loaded before InitCurrentContext and InitConnectivityMonitor copy them
 * into settings objects. CurrentContext is initialized before its state and session managers are
 * subscribed to. After setup, a double-click on the tray icon or the Open menu item shows the
 * window, and a resume from sleep can request that a session be reopened.
 */
namespace MelmeLin.Client.UI
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Reflection;
	using System.Threading;
	using System.Windows.Forms;

	using MelmeLin.Admin.Interfaces;
	using MelmeLin.Admin.Interfaces.Actions.Sync;
	using MelmeLin.Client;
	using MelmeLin.Client.Interfaces;
	using MelmeLin.Client.UI.Extensibility;
	using MelmeLin.Client.UI.Extensibility.StateManager;
	using MelmeLin.Client.UI.Extensibility.UpdateManager;
	using MelmeLin.Common;
	using MelmeLin.Common.UI;
	using MelmeLin.Common.UI.Extensions;
	using MelmeLin.Transport;
	using MelmeLin.Transport.STS;
	using MelmeLin.Transport.STS.Proxies;

	using PostSharp.Aspects;

	using SYRERIX.Common;
	using SYRERIX.Common.Host;
	using SYRERIX.Common.UI;

	using log4net;

	using Microsoft.TeamFoundation.Samples.Ticker;
	using Microsoft.Win32;
	using Helpers = MelmeLin.Common.Helpers;


	public partial class MainForm : SPIForm, IClientUIExtensionSite, IDisposable
	{
		#region static fields

		/// <summary>
		/// One logger shared by every MainForm instance, used here to record constructor failures.
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(typeof(MainForm));

		#endregion

		#region Fields

		private static readonly TimeSpan ManualUpdateWaitTimeout = TimeSpan.FromSeconds(120);

		/// <summary>
		/// Both timeouts stay 0 until InitConnectivityTimeout and InitSessionTimeout set them;
		/// their values are copied into settings objects at init time, so later changes do not
		/// reach the session manager or the connectivity monitor.
		/// </summary>
		private int m_RefreshConnectivityTimeout;
		private int m_RefreshSessionTimeout;

		private Microsoft.TeamFoundation.Samples.Ticker.SysTray m_SysTray;

		private ConnectivityMonitor _monitor;
		private UpdateMonitor _updateMonitor;
		private ChangeAppletCredentialsMonitor _changeCredentialsMonitor;
		private WorkstationCommandMonitor _workstationCommandMonitor;

		private Exception m_LastError;
		private string m_LastErrorMessage = "";
		private bool m_LastErrorShown;
		private DateTime m_LastErrorCreated;

		private SyncReport m_LastSyncReport;

		/// <summary>
		/// Starts as an empty list, not null.
		/// </summary>
		private List<Notification> m_NotificationsToSend = new List<Notification>();

		/// <summary>
		/// Log name and source are assigned in the constructor, before the event log is used.
		/// </summary>
		private readonly EventLog AgentEventLog = new EventLog();

		private bool _closed;
		private ClientBaloonHelper _baloonHelper;
		private Extensibility.StateManager.StateInfo _lastState;
		private MethodErrorEventArgs _lastMethodErrorInfo;
		private bool _isShowAuthDialog;

		private bool _manualUpdateCheckInProgress;
		private bool _showUpdateDialog;

		#endregion

		#region Designer fields

		private IContainer components;
		private NotifyIcon notifyTrayIcon;
		private ContextMenuStrip contextMenuTray;
		private ToolStripMenuItem toolStripMenuItemOpen;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem toolStripMenuItemAbout;
		private ToolStripMenuItem toolStripMenuItemQuit;
		private Button btnRefresh;
		private Panel panel1;
		private Panel panel2;
		private Button btnClose;
		private BindingSource bsDisks;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private Label labelVersion;
		private LinkLabel linkLabelAbout;
		private ContextMenuStrip contextMenuUsers;
		private ColumnHeader columnHeader6;
		private TokensContainer tokensContainer;
		private ToolStripMenuItem ToolStripMenuItemLastError;
		private ToolStripMenuItem ToolStripMenuItemLastSyncReport;
		private ToolStripMenuItem toolStripMenuItemEventLog;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripSeparator toolStripSeparator3;
		private BackgroundWorker backgroundWorker1;
		private ToolStripMenuItem сессияToolStripMenuItem;
		private ToolStripMenuItem stripOpenSession;
		private ToolStripMenuItem stripCloseSession;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripMenuItem ToolStripMenuItemShowMessage;
		private ToolStripMenuItem ToolStripMenuItemInfo;
		private ToolStripMenuItem ToolStripMenuItemWarning;
		private ToolStripMenuItem ToolStripMenuItemError;
		private TabControl tabControl1;
		private TabPage tabTokens;
		private TabPage tabPage1;
		private GroupBox groupBox2;
		private Label lbSession;
		private Label label11;
		private Label lmClientMode;
		private Label lbUserStatus;
		private Label label5;
		private Label label8;
		private PictureBox pictureBox1;
		private Label labelStatusDescription;
		private Label lbUser;
		private Label label4;
		private Label lbLinked;
		private Label lbStationStatus;
		private Label label7;
		private Label label3;
		private GroupBox groupBox1;
		private PictureBox pictureBox2;
		private Label label2;
		private Label lbServerConnected;
		private Label lbClientServiceStatus;
		private Label label1;
		private Label lblAuthType;
		private Label lbAccountSystem;
		private Label label9;
		private Label label6;
		private LinkLabel llOpenCloseSession;
		private Label lbStationAuthState;
		private Label label12;
		private ToolStripMenuItem menuPerformUpdate;
		private Label lblServerNode;
		private Label lblServerNodeValue;
		private ToolStripMenuItem menuCheckUpdate;

		#endregion

		/// <summary>
		/// Any exception during setup is logged, shown in a message box owned by this form, and
		/// rethrown with "throw;" so the original stack trace is kept and the caller never receives
		/// a half-built form.
		/// </summary>
		public MainForm(SingleProgramInstance spi)
			: base(spi)
		{
			try
			{
				// log4net is configured first so that a failure in any later step can still be
				// logged by the catch block.
				Helpers.ConfigureLog4Net();

				// Registers the assemblies that define EAuthState, EComponentStatus and
				// EObjectStatus, so LocaleMessages can resolve localized texts for their types.
				LocaleMessages.GlobalInstance.RegisterAssembly(Assembly.GetAssembly(typeof(EAuthState)));
				LocaleMessages.GlobalInstance.RegisterAssembly(Assembly.GetAssembly(typeof(EComponentStatus)));
				LocaleMessages.GlobalInstance.RegisterAssembly(Assembly.GetAssembly(typeof(EObjectStatus)));

				this.InitializeComponent();
				this.InitBaloonManager();
				this.InitialDisplayLogic();
				// Lets queued window messages, such as painting, run before the longer service and
				// monitor setup.
				Application.DoEvents();
				this.Resize += MainForm_Resize;

				this.AgentEventLog.Log = this.EventLogName;
				this.AgentEventLog.Source = "JMS Client Log";

				this.InitSecurityProtocol();
				// Must precede InitCurrentContext and the monitor setup, which read Proxy.Client,
				// Proxy.WsClient and other Proxy members.
				Proxy.Init(this);

				// Timeouts are read here because InitCurrentContext and InitConnectivityMonitor
				// copy them.
				this.InitConnectivityTimeout();
				this.InitSessionTimeout();

				// CurrentContext.Init must run before InitStateManager and InitSessionManager
				// subscribe to its managers.
				this.InitCurrentContext();
				this.InitStateManager();
				this.InitSessionManager();
				this.InitProxy(); //подписываемся на обработку событий сервиса

				this.InitSysTray();
				this.InitEventDispatcher();
				this.InitTokensContainer();
				this.InitConnectivityMonitor();
				this.InitChangeCredentialsMonitor();
				this.InitWorkstationCommandMonitor();
				this.InitUpdateManager();
				this.InitUpdateMonitor();

				this.AddClientStartNotification();
				this.SubscribeOpenFormItems();

				// SystemEvents is static, so this subscription keeps a reference to the form.
				SystemEvents.PowerModeChanged += SystemEventsOnPowerModeChanged;
			}
			catch (Exception x)
			{
				Logger.Error("Error at MainForm ctr", x);
				ErrorMessageBox.Show(this, x, UI.Localization.Messages.MainForm_InitializationFailed, this.Text, MessageBoxButtons.OK,
									 MessageBoxIcon.Hand);
				throw;
			}
		}

		/// <summary>
		/// Only PowerModes.Resume is handled; a session reopen is requested with reason ByResume,
		/// and only when Config.OpenSessionOnResume is set. All other power modes are ignored.
		/// </summary>
		private void SystemEventsOnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
		{
			if (e.Mode == PowerModes.Resume)
			{
				if (Config.OpenSessionOnResume)
				{
					CurrentContext.SessionManager.NeedOpenSession(Extensibility.SessionManager.EOpenSessionReason.ByResume);
				}
			}
		}

		protected short EVENTLOG_CATEGORY_ID { get => 9; }

		protected string EventLogName { get => "JMSClient"; }

		#region Private Methods

		#region SubscribeOpenFormItems

		/// <summary>
		/// Both the tray icon double-click and the Open menu item go to the same handler,
		/// ShowClientUIClick.
		/// </summary>
		private void SubscribeOpenFormItems()
		{
			notifyTrayIcon.DoubleClick += ShowClientUIClick;
			toolStripMenuItemOpen.Click += ShowClientUIClick;
		}

		#endregion

		#region Initialization

		/// <summary>
		/// Builds settings for the session manager, event dispatcher and update manager, then
		/// passes them to CurrentContext.Init with Proxy.WsClient cast to IAuth. That cast throws
		/// InvalidCastException if WsClient does not implement IAuth.
		/// </summary>
		private void InitCurrentContext()
		{
			var sessionManagerSettings = new Extensibility.SessionManager.SessionManagerSettings();

			// Takes whatever value m_RefreshSessionTimeout holds now, so InitSessionTimeout must
			// already have run.
			sessionManagerSettings.Timeout = m_RefreshSessionTimeout;
			sessionManagerSettings.MainWindowHandle = this;
			sessionManagerSettings.WsClient = Proxy.WsClient;

			// Hands the dispatcher the client, the client manager and the extension manager from
			// Proxy, and this form as its window.
			var eventDispatcherConfig =
				new Extensibility.TokenInventory.EventDispatcher.EventDispatcherConfig()
				{
					Client = Proxy.Client,
					ClientManager = Proxy.WsClientManager,
					ExtensionManager = Proxy.ExtensionManager,
					Window = this
				};

			var updateManagerSettings = new UpdateManagerSettings()
			{
				Client = Proxy.Client,
				NotificationInterval = Config.UpdateNotificationInterval
			};

			CurrentContext.Init(sessionManagerSettings, eventDispatcherConfig,
				(IAuth)Proxy.WsClient, updateManagerSettings);
		}

		private void InitStateManager()
		{
			CurrentContext.StateManager.OnStateChanged += StateManagerOnStateChanged;
		}

		/// <summary>
		/// Routes five session-manager events to this form: state change, enable, disable, notify
		/// and auth-dialog state change.
		/// </summary>
		private void InitSessionManager()
		{
			CurrentContext.SessionManager.OnSessionStateChanged += SessionManagerOnSessionStateChanged;
			CurrentContext.SessionManager.OnSessionEnabled += SessionManagerOnSessionEnabled;
			CurrentContext.SessionManager.OnSessionDisabled += SessionManagerOnSessionDisabled;
			CurrentContext.SessionManager.OnSessionNotify += SessionManagerOnSessionNotify;
			CurrentContext.SessionManager.OnAuthDialogStateChanged += SessionManagerOnAuthDialogStateChanged;
		}

		/// <summary>
		/// Casts WsClient to WsTrustAuthProxy&lt;IClientManager&gt; so failed service calls reach
		/// WsClientOnInvokeFailed. The cast throws if the proxy is of a different type.
		/// </summary>
		private void InitProxy()
		{
			((WsTrustAuthProxy<IClientManager>)Proxy.WsClient).InvokeFailed += WsClientOnInvokeFailed;
		}

		/// <summary>
		/// Builds the connectivity monitor from the connectivity timeout and the Proxy clients,
		/// passing Proxy.GetLocalName as GetLocalStatusName, and routes the monitor's OnAppStart
		/// event to MonitorOnAppStart.
		/// </summary>
		private void InitConnectivityMonitor()
		{
			var settings = new ConnectivityMonitorSettings()
			{
				Timeout = m_RefreshConnectivityTimeout,
				Client = Proxy.Client,
				WsClient = Proxy.WsClientManager,
				ConnectClient = Proxy.ConnectClient,
				GetLocalStatusName = Proxy.GetLocalName
			};

			_monitor = new ConnectivityMonitor(settings);
			_monitor.OnAppStart += MonitorOnAppStart;
		}

		#endregion

		#endregion
	}
}
