/*
 * Starts the Windows Forms client. It registers global error and exit handlers, applies the
 * culture read from the registry, and reads the first argument as an instance name, setup mode or
 * a switch that skips the single-instance check. It then either runs the main form under a
 * single-instance guard, or hands over to the copy already running. When the message loop ends it
 * forces garbage collection and then terminates its own process.
 */
using System;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility;
using log4net;
using MelmeLin.Common;
using MelmeLin.Common.UI.Extensions;
using System.Drawing.Imaging;
using SYRERIX.Common;
using SYRERIX.Common.UI;
using MelmeLin.Transport;
using Helpers = MelmeLin.Common.Helpers;

namespace MelmeLin.Client.UI
{
    internal static class Program
    {
        #region (-) Static Methods (-)

        /// <summary>
        /// Главная функция программы.
        /// </summary>
        /// <param name="args">args[0] = setup - запуск в режиме SETUP</param>
        [STAThread]
        static void Main(string[] args)
        {

            //ошибка не поймана внутри приложения
            Application.ThreadException += Application_ThreadException;
            //ошибка не поймана в домене приложения
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            //обработчик события закрытия приложения
            Application.ApplicationExit += ApplicationOnApplicationExit;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Sets the banner picture once, so every error dialog shown later, including those
            // from the handlers above, carries it.
            ErrorMessageBox.SetPicture(EPictureType.Top, Localization.Images.HorizontalBanner);

            // выставляем текущую и текущую UI культуру
            var cultureInfo = Helpers.GetCultureNameFromRegistry("Software\\Aladdin\\Enterprise Application Platform Client", "SOFTWARE\\Aladdin\\Enterprise Application Platform Client");
            // Culture is applied before any form is created, so localized resources load in the
            // chosen language.
            Helpers.SetCurrentUICulture(cultureInfo);
            Helpers.SetCurrentCulture(cultureInfo);

            //инициализация прокси с именем агента
            if (args.Length > 0 && args[0].StartsWith("instance=") && args[0].Length > 9)
            {
                // Only args[0] is checked, so one option per launch; for example "instance=Lab"
                // gives the name "Lab".
                Proxy.InstanceName = args[0].Replace("instance=", "");
            }
            else
            {
                // Used when there is no argument, another option is given, or the argument is
                // exactly "instance=" (length 9) with no name.
                Proxy.InstanceName = "Default";
            }

            //при первом включении выводим активную вкладку
            if (args.Length > 0 && (args[0].ToLower() == "setup"))
            {
                // Matched case-insensitively; since it occupies args[0], a setup launch always
                // uses the "Default" instance name.
                Proxy.IsSetup = true;
            }

            //запуск без проверки на одиночный запуск программы
            bool ignoreSingleInstance = false;
            // Also only honoured as args[0], so it too runs under the "Default" instance name.
            if (args.Length > 0 && (args[0].ToLower() == "ignoresingleinstance"))
            {
                ignoreSingleInstance = true;
            }


            MainForm form;
            //проверка на одиночный запуск программы
            using (var singleProgramInstance = new SingleProgramInstance("AEFC1814-2133-4EC3-85C8-E4467BE4F196_" + Proxy.InstanceName))
            {
                // The guard name includes the instance name, so differently named instances can
                // run side by side while duplicates of one name are refused.
                if (singleProgramInstance.IsSingleInstance || ignoreSingleInstance)
                {
                    #region Создание главной формы

                    try
                    {
                        form = new MainForm(singleProgramInstance);
                    }
                    catch (Exception exception)
                    {
                        // On construction failure nothing is shown; the error is logged and Main
                        // returns, disposing the guard.
                        Logger.Error("Error at creating main form intstance", exception);
                        return;
                    }
                    #endregion

                    // Blocks until the main form closes.
                    Application.Run(form);

                    // Collects and runs pending finalizers before the hard termination below,
                    // which skips normal runtime shutdown.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    // Opens the current process with terminate rights so it can end itself with
                    // exit code 0.
                    var handle = Helpers.OpenProcess((int)ProcessAccessFlags.Terminate, false, System.Diagnostics.Process.GetCurrentProcess().Id);

                    if (handle != IntPtr.Zero)
                    {
                        if (!Helpers.TerminateProcess(handle, 0))
                        {
                            int error = Marshal.GetLastWin32Error();
                            Logger.DebugFormat("TerminateProcess error code: '{0}'", error);
                        }
                    }
                    else
                    {
                        Logger.Debug("Process Handle is null");
                    }
                }
                else // Уже есть запущенный экземпляр
                {
                    // The second copy only signals the owner and then falls out of Main.
                    singleProgramInstance.NotifyOwnerProcess();
                }
            }
        }

        /// <summary>
        /// Sends a ClientAgentFinish notification only while the client is connected; any exception
        /// is swallowed so exit is never interrupted.
        /// </summary>
        private static void ApplicationOnApplicationExit(object sender, EventArgs eventArgs)
        {
            try
            {
                Notification notification = new Notification
                {
                    EventCategotyCode = EventCategoriesMap.CLIENT_UI,
                    Type = (int)NotificationType.ClientAgentFinish

                };

                if (Proxy.Client.Connected)
                    Proxy.Client.AddNotifications(new[] { notification });
            }
            catch (Exception)
            {

            }
        }

        [DllImport("kernel32.dll")]
        public static extern void ExitProcess(int uExitCode);

        /// <summary>
        /// The logger is named after MainForm, not Program.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(MainForm).Name);

        /// <summary>
        /// Because of the "as" cast, a thrown object that is not an Exception reaches the dialog as
        /// null.
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ErrorMessageBox.Show(e.ExceptionObject as Exception, Localization.Messages.Program_UnexpectedError,
                Localization.Messages.E_EAP_AGENT_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);

        }

        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            ErrorMessageBox.Show(e.Exception, Localization.Messages.Program_UnexpectedError, Localization.Messages.E_EAP_AGENT_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);

        }

        #endregion
    }
}
