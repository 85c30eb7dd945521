/*
 * Starts the diagnostics tool: it hooks unhandled-exception handlers, configures logging, and sets
 * thread cultures from the registry. It then either shows the wizard window or, when given
 * command-line arguments, runs the wizard unattended and uses its return value as the process exit
 * code. The culture is read once, cached in ApplicationCulture, and applied to both formatting and
 * UI culture before the wizard is constructed.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using SYRERIX.Common.UI;
using log4net;
using MelmeLin.Common;
using MelmeLin.DiagInfo.Localization;

namespace MelmeLin.DiagInfo
{
    static class Program
    {
        private static ILog Logger = LogManager.GetLogger(typeof(Program));
        private static CultureInfo _applicationCulture = null;
        /// <summary>
        /// Loaded lazily on first read; later reads return the cached value even if the registry
        /// setting has since changed.
        /// </summary>
        public static CultureInfo ApplicationCulture
        {
            get
            {
                if (_applicationCulture == null)
                {
                    InitializeApplicationCulture();
                }

                return _applicationCulture;
            }
        }

        [STAThread]
        private static void Main(string[] args)
        {
            try
            {
                // Registered before anything else: ThreadException covers exceptions raised in
                // Windows Forms event handlers, and UnhandledException covers those from other
                // threads.
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                // Конфигурируем лог4нет
                Helpers.ConfigureLog4Net();

                ErrorMessageBox.SetPicture(EPictureType.Banner, Resources.HorizontalBanner);

                // The culture is set before the wizard is created, so resource lookups whose
                // Culture is null use the chosen UI culture.
                SetCulture();

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                var wizard = new MelmeLin.DiagInfo.DiagInfoWizard.DiagInfoWizard();

                // With no arguments the wizard runs as a window; otherwise RunUnattended's return
                // value becomes the process exit code.
                if (args.Length == 0)
                {
                    Application.Run(wizard);
                }
                else
                {
                    Environment.ExitCode = wizard.RunUnattended(args);
                }
            }
            catch (Exception exception)
            {
                // Startup failures are logged and then shown in an error box.
                Logger.Error(exception);
                ErrorMessageBox.Show(exception, Messages.E_EAP_DIAG_ERROR_INITIALIZE, Messages.I_EAP_DIAG_ERROR_TITLE);
            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Exception objects that are not of type Exception are ignored, neither logged nor
            // shown.
            if (e.ExceptionObject is Exception)
            {
                Logger.ErrorFormat("CurrentDomain.UnhandledException was raised: {0}", e.ExceptionObject as Exception);
                using (ThreadExceptionDialog dlg = new ThreadExceptionDialog(e.ExceptionObject as Exception))
                {
                    dlg.ShowDialog();
                }
            }
        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Logger.ErrorFormat("Application.ThreadException was raised: {0}", e.Exception);
            using (ThreadExceptionDialog dlg = new ThreadExceptionDialog(e.Exception))
            {
                dlg.ShowDialog();
            }
        }

        private static void SetCulture()
        {
            Helpers.SetCurrentCulture(ApplicationCulture);
            Helpers.SetCurrentUICulture(ApplicationCulture);
        }

        private static void InitializeApplicationCulture(bool forceUpdate = false)
        {
            // forceUpdate re-reads the registry even when a culture is already cached; the only
            // call, from ApplicationCulture, does not pass it.
            if (_applicationCulture == null | forceUpdate)
            {
                _applicationCulture = Helpers.GetCultureNameFromCommonRegistry();
            }
        }
    }
}
