using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Localization;
using MelmeLin.Common.UI.Extensions;
using SYRERIX.Common.UI;

namespace MelmeLin.Client.UI
{
    /// <summary>
    /// Клиентская форма, показывающая состояние агента, списки объектов и содержащая
    /// кнопки запуска действий
    /// </summary>
    public partial class MainForm : SPIForm, IClientUIExtensionSite
    {
        #region Handlers
        /// <summary>
        /// Обработка отчета синхронизации
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="reportEventArgs">Параметры события</param>
        private void OnSyncReportArrivedHandler(object sender, SyncReportEventArgs reportEventArgs)
        {
            // A null argument leaves the last stored report unchanged.
            if (reportEventArgs == null) return;
            var report = reportEventArgs.Report;
            m_LastSyncReport = report;
        }
        #endregion
        #region Private methods

        /// <summary>
        /// Установка значений в метках состояния для значения по умолчанию
        /// </summary>
        private void SetLabelsNA()
        {
            SetLabelsNA(Messages.E_EAP_AGENT_UNKNOWN);
        }

        /// <summary>
        /// Установка значений в метках состояния
        /// </summary>
        /// <param name="clientState">Строка состояния</param>
        private void SetLabelsNA(string clientState)
        {
            ResetStatusLabels(clientState);
        }

        /// <summary>
        /// Открыть журнал событий
        /// </summary>
        private void OpenEventLog()
        {
            try
            {
                // Получаем имя компьютера
                string computerName = System.Net.Dns.GetHostName();
                // A host reported as "localhost" becomes an empty string, so eventvwr opens the
                // local machine. Any other host name is passed as the first argument.
                computerName =
                    string.Compare(computerName, "localhost", true) != 0
                    ? string.Format(@"{0}", computerName)
                    : string.Empty;
                // The result has the form "<host> "/c:<log>"". For a host named "ws01" and a log
                // named "App", that gives ws01 "/c:App".
                computerName = string.Format(
                    @"{0} ""/c:{1}""", computerName, EventLogName);
                Process.Start("eventvwr.exe", computerName);
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                ErrorMessageBox.Show(this, exception,
                    MelmeLin.Client.UI.Localization.Messages.E_EAP_CLIENT_OPEN_EVENTLOG,
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void StopEventDispatcherMonitoring()
        {
            if (CurrentContext.EventDispatcher != null)
                CurrentContext.EventDispatcher.SuspendMonitoring();
        }

        /// <summary>
        /// Application.Exit is tried first. If it throws, the failure is logged and the process is
        /// killed, so no finalization in this process runs.
        /// </summary>
        private void HardKill()
        {
            try
            {
                Application.Exit();
            }
            // Безусловное завершение программы, Exit не сработал.
            catch (Exception exception)
            {
                Logger.Error("Application.Exit failed", exception);
                Process.GetCurrentProcess().Kill();
            }
        }

        private void InitialDisplayLogic()
        {
            Visible = false;
            ShowInTaskbar = false;
            WindowState = FormWindowState.Minimized;
            notifyTrayIcon.Visible = true;
        }
        private void MinimizeToTray()
        {
            Visible = false;
            ShowInTaskbar = false;
            // WindowState is set only when it differs, because MinimizeToTray also runs from
            // Resize and setting it again would raise Resize once more.
            if (FormWindowState.Minimized != WindowState)
                WindowState = FormWindowState.Minimized;
            notifyTrayIcon.Visible = true;
        }
        #endregion


        #region Event handlers

        /// <summary>
        /// The monitors start before the window hides, and the rest of the UI is filled in after
        /// that, so the form runs from the tray without ever being shown.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            SetTitle(String.Empty);
            StartConnectivityMonitor(); //(Отслеживает состояние связи клиента с сервером. )
            StartSessionManager(); //Проверяет состояние сессии агента на сервере
            StartChangeCredentialMonitor();//Мониторит состояние флага ChangeCredentialsFlag и вызывает методы для аутентификации администратора
            StartWorkstationCommandMonitor(); //Запуск мониторинга команд сервера на выполнение операций над рабочими станциями на клиенте.
            StartUpdateMonitor();
            Hide();

            #region Pre-initializes UI

            //Перед показом главного окна нужно отобразить окна для загрузки модулей на клиенте
            //Версия в labelVersion
            var appVersion = Assembly.GetExecutingAssembly().GetName().Version;
            labelVersion.Text = String.Format(CultureInfo.CurrentCulture, labelVersion.Text,
                new object[] { appVersion.ToString() });

            //Загрузка модулей клиентской программы
            LoadExtensions();

            //Устанавливает начальные значения свойств для объектов формы
            SetLabelsNA();

            //Устанавливает начальные значения для статуса агента на панели внизу программы
            UpdateSessionLabels(CurrentContext.SessionManager.Session);

            #endregion
        }

        private void ShowClientUIClick(object sender, EventArgs e)
        {
            //Если предыдущий диалог окна запроса, то игнорируем запрос по нажатию на трей
            if(_isShowAuthDialog == true)
                return;
            //Выполняем действия при втором запуске программы
            ActionOn2ndInstanceLaunch();
            Activate();
            // Setting TopMost on and then off raises the window above other applications without
            // leaving it always on top.
            TopMost = true;
            BringToFront();
            TopMost = false;
        }

        private void MainForm_Resize(object sender, EventArgs e)
        {
            if (FormWindowState.Minimized == WindowState)
                MinimizeToTray();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Logger.DebugFormat("e.CloseReason: {0}", e.CloseReason);
            // Only a user close is turned into hiding to the tray. Any other reason, such as
            // Windows shutdown or Application.Exit, lets the close go ahead and stops every
            // monitor.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Отменяем закрытие
                e.Cancel = true;
                MinimizeToTray();
            }
            else
                InternalCloseImpl(onDisposing: false);
        }
        #endregion

        /// <summary>
        /// Устанавливает состояние окна в состояние закрытия и выключает функции управления этим окном
        /// </summary>
        private void PrepareClosing()
        {
            // Скрываем окно
            Hide();

            // Выключаем функции управления окном, в котором возможно получение события закрытия
            contextMenuTray.Enabled = false;
            // The original handler is removed, so a double click during shutdown only shows a
            // warning balloon and never brings the form back.
            notifyTrayIcon.DoubleClick -= ShowClientUIClick;
            notifyTrayIcon.DoubleClick += (x, args) =>
                ShowSmartBalloonTip(Messages.MainForm_OperationNotAvaliable, ToolTipIcon.Warning);

            // Сообщаем пользователю, что производится закрытие окна
            TrayToolTip = Messages.MainForm_ClosingProgram;
        }

        /// <summary>
        /// Runs at most once: both FormClosing and disposal can reach it, and _closed makes the
        /// second call return before any monitor is stopped again.
        /// </summary>
        private void InternalCloseImpl(bool onDisposing)
        {
            if (_closed)
                return;

            // The window is hidden and its tray controls are disabled first, so no tray action can
            // reopen or re-close the form while the monitors shut down.
            PrepareClosing();

            // Event dispatch is suspended before the monitors stop, so no event reaches a monitor
            // that has already stopped.
            StopEventDispatcherMonitoring();
            StopSessionManager();
            StopUpdateMonitor();
            StopConnectivityMonitor();
            StopChangeCredentialsMonitor();
            StopWorkstationCommandMonitor();

            // Больше ничего не надо выключать. MainForm закрыта. Работе приложения конец
            _closed = true;
        }

        /// <summary>
        /// Заглушить мониторинг смены пароля
        /// </summary>
        private void StopChangeCredentialsMonitor()
        {
            if (_changeCredentialsMonitor != null)
                _changeCredentialsMonitor.Stop();
        }

        /// <summary>
        /// Заглушить мониторинг связи с сервером
        /// </summary>
        private void StopConnectivityMonitor()
        {
            if (null != _monitor)
            {
                // Events are unsubscribed before Stop, so the monitor's last events do not reach a
                // form that is closing.
                UnSubscribeConnetcivityMonitorEvents();
                _monitor.Stop();
            }
        }
    }
}
