/*
 * Holds the events, the shared fields and the one-time setup of a client extension that runs STS
 * commands and reports to the main window. Initialize checks its arguments, stores the services,
 * and fills a synchronized table that maps each supported command type to its token command
 * handler. It also creates the sync correlator and hooks the main form's Resize event. From then
 * on, the progress dialog is shown when the window is restored and hidden when it is minimized.
 */
#region using

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Windows.Forms;
using MelmeLin.Client.ControlRemoteClient;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using Helpers = MelmeLin.Common.Helpers;
using MelmeLin.Common.Tokens;
using MelmeLin.Transport;
using Aladdin.EMS.Client.UI.Controls;
using SYRERIX.Common;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Actions;
using log4net;

#endregion

namespace Aladdin.EMS.Client.UI.Extensions
{
    public partial class ClientSTSCommandExecuterExtension : IClientSTSCommandExecuterExtension
    {
        #region static

        /// <summary>
        /// The logger is named after this class, because the method running the static field
        /// initializer belongs to this class.
        /// </summary>
        static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion

        #region events

        public event EventHandler<ExtensionInfoEventArgs> OnStateChanged;
        public event EventHandler OnRefreshTokens;
        public event EventHandler<SyncReportEventArgs> OnSyncReportArrived;
        public event EventHandler<TokenUpdateEventArgs> OnTokenUpdate;
        public event EventHandler<CommandEventArgs> OnGenericCommand;
        public event EventHandler<TimerSettingsEventArgs> OnTimerSettings;
        public event EventHandler OnAddObjectState;
        /// <summary>
        /// Биндинг для события ReLaunch
        /// </summary>
        public event EventHandler OnReLaunch;
        /// <summary>
        /// Because this is a multicast Func, invoking it with several subscribers returns only the
        /// last handler's string.
        /// </summary>
        public event Func<string> OnGetState;
        #endregion //events

        #region private methods

        /// <summary>
        /// Отображаем или скрываем окно ожидания, если пользователь свернул приложение
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ClientSTSCommandExecuterExtension_Resize(object sender, EventArgs e)
        {
            // The field is copied into a local, so a change to m_ProgressDialog between the null
            // check and the calls cannot cause a null dereference.
            var m = m_ProgressDialog;
            if (m != null)
            {
                // The cast requires the main window to be a Form. A Maximized window matches
                // neither branch, so the dialog's visibility stays as it was.
                if (((Form)mainHandle).WindowState == FormWindowState.Normal)
                    m.ShowProgressForm();
                if (((Form)mainHandle).WindowState == FormWindowState.Minimized)
                    m.HideProgressForm();
            }
        }

        #endregion //private methods

        #region IClientSTSCommandExecuterExtension realization

        /// <summary>
        /// Инициализация плагина.
        /// </summary>
        /// <param name="controlclient">Контрол клиент</param>
        /// <param name="clientManager">Клиент менеджер</param>
        /// <param name="getSettings">Метод получения настроек</param>
        /// <param name="main">Главное окно, для того, чтобы привязаться к событиям.</param>
        /// <param name="tokenService">Сервис токенов</param>
        /// <param name="cryptoService">Сервис криптографии</param>
        public void Initialize(ControlClient controlclient, IClientManager clientManager, Func<ClientSettings> getSettings, IWin32Window main, ITokenService tokenService, ICryptoService cryptoService)
        {
            Helpers.CheckNull(controlclient, "ControlClient");
            Helpers.CheckNull(clientManager, "clientManager");
            Helpers.CheckNull(main, "Main window handle");
            Helpers.CheckNull(tokenService, "Token service");
            Helpers.CheckNull(getSettings, "getSettings");

            // A repeated Initialize call still runs the argument checks above, but it keeps the
            // first stored services and does not subscribe to Resize a second time.
            if (!isInitialized)
            {
                // The Hashtable wrapper serializes each single call, but enumeration still needs
                // outside locking.
                m_TokenCommandHandlers = Hashtable.Synchronized(new Hashtable());
                m_ServerClient = controlclient;
                m_clientManager = clientManager;
                m_GetSettings = getSettings;
                mainHandle = main;
                isInitialized = true;
                m_TokenService = tokenService;
                m_CryptoService = cryptoService;
                _correlator = new ClientSyncCorrelator(BatchProcessComplete);
                // Handlers come from the static ControlClient.ExtensionManager, not from the
                // controlclient argument. If two handlers report the same SupportedCommandType,
                // Hashtable.Add throws an ArgumentException.
                foreach (ITokenCommandHandler handler in ControlClient.ExtensionManager.GetExtensions<ITokenCommandHandler>())
                {
                    m_TokenCommandHandlers.Add(handler.SupportedCommandType, handler);
                }

                ((Form)main).Resize += ClientSTSCommandExecuterExtension_Resize;
            }

        }

        /// <summary>
        /// This flag becomes true on the first Initialize call that passes the null checks.
        /// </summary>
        private bool isInitialized;
        private ControlClient m_ServerClient;
        private IClientManager m_clientManager;
        private IWin32Window mainHandle;
        private ITokenService m_TokenService;
        private ICryptoService m_CryptoService;
        private Hashtable m_TokenCommandHandlers;
        private Func<ClientSettings> m_GetSettings;
        private ClientSyncCorrelator _correlator;
        /// <summary>
        /// While this field is null, the Resize handler does nothing.
        /// </summary>
        private ProgressDialog m_ProgressDialog;

        /// <summary>
        /// This concurrent dictionary maps a string key to a DateTime. Being readonly, it is
        /// created once with the instance and is never replaced.
        /// </summary>
        private readonly
            ConcurrentDictionary<string, DateTime>
            _changeAppletCredentialsAttempts =
                new ConcurrentDictionary<string, DateTime>();

        #endregion //IClientSTSCommandExecuterExtension realization
    }
}
