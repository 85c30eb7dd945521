/*
 * Runs in one of two modes chosen by the command-line arguments: an update mode that replaces the
 * installed client through msiexec, and a progress mode that shows a window while the update runs
 * and then reports the outcome. Update mode starts an EventService and publishes each step to it
 * as an UpdateProgress. The steps are: stop the client processes and the client Windows service,
 * uninstall the old product, install the package, restore the culture setting and delete the
 * package; finally the service is started again. A failed uninstall or install step is retried or
 * abandoned depending on what PublishProgress returns. Step outcomes are written to
 * UpdateResult.xml, and progress mode copies installer and application logs into a Results folder
 * for its error dialog.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Threading;
using log4net;
using System.ServiceProcess;
using System.Windows.Forms;
using MelmeLin.Client.Updater.Localization;
using System.Globalization;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Xml.Xsl;
using System.Reflection;

namespace MelmeLin.Client.Updater
{
    static class Program
    {
        /// <summary>
        /// Windows Installer exit code for a product that is not installed; UnInstall accepts it as
        /// success, so an update still goes ahead when no old client is present.
        /// </summary>
        private const int MSI_ERROR_UNKNOWN_PRODUCT = 1605;

        /// <summary>
        /// Native message-box flag that MessageBoxOptions has no member for, cast so the success
        /// box in progress mode opens above other windows.
        /// </summary>
        private const MessageBoxOptions MB_TOPMOST = (MessageBoxOptions)0x40000;

        /// <summary>
        /// Only progress mode assigns this field; update mode reads the language into a local
        /// variable of the same name, so this field and Language stay null there.
        /// </summary>
        private static string language;

        /// <summary>
        /// Product codes used by UnInstall; the choice depends only on whether the operating system
        /// is 64-bit, not on which package is being installed.
        /// </summary>
        internal const string JMS_CLIENT_X86_PRODUCT_CODE = "{B8940FF5-5889-409B-96B4-ED80C354AB64}";
        internal const string JMS_CLIENT_X64_PRODUCT_CODE = "{D4BD0613-45EE-4655-A1EE-9955D117D7F9}";

        private static ILog Logger = LogManager.GetLogger("Updater");


        /// <summary>
        /// Windows Forms needs a single-threaded apartment, and both progress mode and ShowUsage
        /// use it.
        /// </summary>
        [STAThread]
        static void Main(params string[] args)
        {
            ConfigureLog4Net();

            //Check if main process and show mode
            if (args.Length >= 4 && args[0] == "-update")
            {
                string package = args[1];
                string version = args[2];
                string language = args[3];
                string userName = args.Length > 4 ? args[4] : "-";

                Logger.DebugFormat("Update mode: Package={0}, Version={1}, Language={2}, UserName={3}", package, version, language, userName);

                // The culture is set before any step, so texts and formats built afterwards on
                // this thread follow the requested language.
                SetCurrentThreadCulture(language);

                PerformUpdate(package, version, language, userName);
                return;
            }

            // Progress mode needs exactly four arguments: the mode, the client executable to start
            // afterwards, the target version and the language.
            if (args.Length == 4 && args[0] == "-progress")
            {
                string client = args[1];
                string version = args[2];
              
                language = args[3];

                Logger.DebugFormat("Progress mode: Client={0}, Version={1}, Language={2}", client, version, language);

                SetCurrentThreadCulture(language);
                
                ShowUpdateProgress(client, version);
                
                return;
            }

            // Any other combination of arguments, including none at all, only shows the usage
            // text.
            ShowUsage();
        }


        private static void ConfigureLog4Net()
        {
            // Stored before configuring, so log layouts can include the id of the process that
            // wrote each line.
            log4net.GlobalContext.Properties["ProcessId"] = Process.GetCurrentProcess().Id;
            // Reads the log4net settings from the application configuration file.
            log4net.Config.XmlConfigurator.Configure();
        }


        //определение свойства доступного только для чтения, которое
        //будет возвращать значения переменной language
        public static string Language
        {
            get
            {
                return language;
            }
        }

        /// <summary>
        /// Установка текущего языка пользовательского интерфейса потока
        /// </summary>
        /// <param name="language">(string) параметр будет содержать значение language</param>
		public static void SetCurrentThreadCulture(string language)
        {
            // Null or empty leaves the thread culture unchanged. An unknown culture name makes the
            // CultureInfo constructor throw, and nothing here catches it.
            if (!string.IsNullOrEmpty(language))
            {
                CultureInfo newCulture = new CultureInfo(language);

                Thread.CurrentThread.CurrentUICulture = newCulture;
                Thread.CurrentThread.CurrentCulture = newCulture;

                Logger.DebugFormat("Current Thread culture is {0}", language);
            }
        }

        /// <summary>
        /// Установка текущего языка реестровой записи
        /// </summary>
        /// <param name="language">(string) параметр будет содержать значение переданного language</param>
        public static void SetCurrentRegisterCulture(string language)
        {
            if (!string.IsNullOrEmpty(language))
            {
                // CreateSubKey opens the key, or creates it when missing; writing under
                // HKEY_LOCAL_MACHINE normally needs administrative rights.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Aladdin\Enterprise Application Platform Client\Settings"))
                {
                    key.SetValue("Culture", language);

                    Logger.DebugFormat("Current client culture is {0}", language);
                }
            }
        }

        /// <summary>
        /// Пример для вызова из командной строки exe файла
        /// </summary>
        private static void ShowUsage()
        {
            // The text is shown in a message box and also written to the log as a warning.
            string usage =
@"
MelmeLin.ClientSTS.Updater.exe -update C:\JMS\PROD\Aladdin.JMS.Client.STS-3.3.0.220-x64.ru.msi 3.4.0.0 ru user
MelmeLin.ClientSTS.Updater.exe -progress C:\BUILD_ROOT\Aladdin\PROGRAM\EAP\REL_3.2.0\OUTPUT\Bin\Debug\AnyCPU\MelmeLin.ClientSTS.UI.exe 3.4.0.0 ru";

            MessageBox.Show(usage);

            Logger.Warn("Invalid mode");
            Logger.Warn(usage);
        }

        /// <summary>
        /// Основная процедура обновления
        /// </summary>
        /// <param name="package">(string) параметр будет содержать путь к исполнительному файлу, который необходимо установить</param>
        /// <param name="version">(string) параметр будет содержать новую версию</param>
        /// <param name="language">(string) параметр будет содержать код языка</param>
        /// <param name="userName">(string) параметр будет содержать имя пользователя из командной строки</param>
        public static void PerformUpdate(string package, string version, string language, string userName)
        {
            // Declared outside the try block so that the catch and finally blocks can reach it.
            EventService eventService = null;
            try
            {
                Logger.Debug("Starting Event Service");


                eventService = new EventService();
                // Started before any check, so every outcome below, including the first package
                // check, can be published through it.
                eventService.StartService();

                Logger.Debug("Performing update");

                // A missing package ends the run at once with an error result; the finally block
                // still restarts the service.
                if (!File.Exists(package))
                {
                    UpdateProgress updateProgress = new UpdateProgress(Messages.Program_Install_Client_Error,
                            string.Format(Messages.Program_Package_Not_Exists_Error, package), false);
                    eventService.PublishProgress(updateProgress);

                    PublishUpdateResult(version, userName, updateProgress.Exception);

                    return;
                }

                Thread.Sleep(2000);
                eventService.PublishProgress(new UpdateProgress(Messages.Program_Stop_Clients));
                // Client processes are killed before the service is stopped and before msiexec
                // runs.
                KillClients();

                Thread.Sleep(2000);
                eventService.PublishProgress(new UpdateProgress(Messages.Program_Stop_Service));
                StopService();
                Thread.Sleep(2000);

                // The package is checked again after the clients and the service are stopped,
                // about six seconds later, and before anything is uninstalled.
                if (!File.Exists(package))
                {
                    UpdateProgress updateProgress = new UpdateProgress(Messages.Program_Install_Client_Error,
                            string.Format(Messages.Program_Package_Not_Exists_Error, package), false);
                    eventService.PublishProgress(updateProgress);

                    PublishUpdateResult(version, userName, updateProgress.Exception);

                    return;
                }

                // Retry loop: UnInstall is repeated while PublishProgress returns true for the
                // retryable error. A false answer publishes a final failure, writes the result
                // file and returns, and the finally block then restarts the service.
                while (true)
                {
                    try
                    {
                        eventService.PublishProgress(new UpdateProgress(Messages.Program_Uninstall_Client));
                        UnInstall(package);
                        break;
                    }
                    catch (UpdateException ex)
                    {
                        if (!eventService.PublishProgress(new UpdateProgress(Messages.Program_Uninstall_Client_Error, ex, true)))
                        {
                            eventService.PublishProgress(new UpdateProgress(Messages.Program_Update_Finish, ex, false));
                            PublishUpdateResult(version, userName, ex);
                            return;
                        }
                    }
                }
               
                // Install and the culture restore are retried together as one unit, so the culture
                // is written only after the package has installed.
                while (true)
                {
                    try
                    {
                        eventService.PublishProgress(new UpdateProgress(Messages.Program_Install_Client));
                        Install(package);

                        eventService.PublishProgress(new UpdateProgress(Messages.Program_Restore_Client_Settings));
                        // Writes the language from the command line into the client's registry
                        // settings once the new install is in place.
                        SetCurrentRegisterCulture(language);

                        Thread.Sleep(2000);
                        break;
                    }
                    catch (UpdateException ex)
                    {
                        if (!eventService.PublishProgress(new UpdateProgress(Messages.Program_Install_Client_Error, ex, true)))
                        {
                            eventService.PublishProgress(new UpdateProgress(Messages.Program_Update_Finish, ex, false));
                            PublishUpdateResult(version, userName, ex);
                            return;
                        }
                    }                    
                }

                // A failed deletion only logs a warning; the update still counts as successful.
                try
                {
                    eventService.PublishProgress(new UpdateProgress(Messages.Program_Delete_Package));
                    DeletePackage(package);
                }
                catch (UpdateException ex)
                {
                    Logger.Warn("Unexpected exception on package deletion", ex);
                }

                // On success the final progress carries no exception, and the result file gets a
                // null exception message.
                eventService.PublishProgress(new UpdateProgress(Messages.Program_Update_Finish, true));
                PublishUpdateResult(version, userName);
                Thread.Sleep(2000);
            }
            catch (Exception ex)
            {
                // Any other exception is logged and published, but no UpdateResult.xml is written
                // for it.
                Logger.Error("PerformUpdate: Unexpected exception", ex);

                if (eventService != null)
                {
                    eventService.PublishProgress(new UpdateProgress(string.Format(Messages.Program_Update_UnexpectedError, ex.Message), ex, false));
                }
            }
            finally
            {
                Logger.Debug("Trying to start service");

                // Runs on every exit path, so the client service is started again whether the
                // update succeeded, failed or stopped early.
                StartService();

                Logger.Debug("Stopping Event Service");
                Thread.Sleep(2000);
                // The event service is stopped last, two seconds after the client service start.
                eventService.StopService();
            }
        }

        /// <summary>
        /// Запись результата обновления в файл UpdateResult.xml
        /// </summary>
        /// <param name="version">(string) параметр будет содержать значение версии, на которую происходит обновление</param>
        /// <param name="userName">(string) параметр будет содержать имя пользователя</param>
        /// <param name="exceptionMessage">(string) параметр будет содержать сообщение об исключении (по умолчанию null)</param>
        private static void PublishUpdateResult(string version, string userName, string exceptionMessage = null)
        {
            // The file is deleted and rewritten on each call, so it holds only the latest outcome.
            UpdateResult updateResult = new UpdateResult();
            updateResult.EventDate = DateTime.Now;
            updateResult.Version = version;
            updateResult.Exception = exceptionMessage;
            updateResult.UserName = userName;
            // OldVersion records the version of this updater assembly itself.
            updateResult.OldVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            
            // CodeBase is a file URI. UriBuilder and UnescapeDataString turn it into a local path
            // (for example, %20 back into a space), so the file lands in the executable's folder.
            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            string path = Path.Combine(Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path)), "UpdateResult.xml");
            
            //Пересоздаем файл UpdateResult.xml с актуальными данными
            if (File.Exists(path)) 
            {
                File.Delete(path);
            }

      	    //Сериализируем объект UpdateResult, и записываем в файл UpdateResult.xml
            XmlSerializer xSer = new XmlSerializer(typeof(UpdateResult));
            // A null exception message leaves the exception element out of the XML, because
            // XmlSerializer skips null members.
            using (StreamWriter sw = new StreamWriter(path))
            {
                xSer.Serialize(sw, updateResult);
                sw.Flush();
            }
        }

        private static void PublishUpdateResult(string version, string userName, Exception ex)
        {
            // Reduces the exception to its Message; a null exception becomes a null message.
            PublishUpdateResult(version, userName, ex != null ? ex.Message : (string)null);
        }

        /// <summary>
        /// Остановка процесса с именем MelmeLin.ClientSTS.UI
        /// </summary>
        private static void KillClients()
        {
            //Получаем все процессы с именем MelmeLin.ClientSTS.UI
            Process[] processes = Process.GetProcessesByName("MelmeLin.ClientSTS.UI");

            //В цикле проходимся по всем найденным процессам
            foreach (Process process in processes)
            {
                //Пробуем завершить работу процесса с именем MelmeLin.ClientSTS.UI
                try
                {
                    // GetProcessesByName takes the name without .exe. A failed kill is logged, and
                    // the loop moves on to the next process.
                    Logger.DebugFormat("Killing client process Id={0}", process.Id);
                    process.Kill();
                    Logger.Debug("Done");
                }
                catch (Exception ex)
                {
                    Logger.Error("Error while killing client process", ex);
                }
            }
        }

        /// <summary>
        /// Остановка службы клиента
        /// </summary>
        private static void StopService()
        {
            try
            {
                Logger.Debug("Stopping client service");
                // Only a Running service is stopped. Other states change nothing, and a missing
                // service makes the lookup throw; either way the error is logged and the update
                // continues.
                ServiceController sc = new ServiceController("EAPClientSvc_default");

                if (sc.Status == ServiceControllerStatus.Running)
                {
                    sc.Stop();
                    // WaitForStatus throws a TimeoutException after one minute, and the catch
                    // below logs it.
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMinutes(1.0));
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error while stopping client service", ex);
            }
        }

        /// <summary>
        /// Запуск службы клиента
        /// </summary>
        private static void StartService()
        {
            try
            {
                Logger.Debug("Starting client service");
                ServiceController sc = new ServiceController("EAPClientSvc_default");

                // Only a Stopped service is started; failures such as a removed service or the
                // one-minute timeout are logged and swallowed.
                if (sc.Status == ServiceControllerStatus.Stopped)
                {
                    sc.Start();
                    sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMinutes(1.0));
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error while starting client service", ex);
            }
        }

        /// <summary>
        /// Установка исполнительного файла
        /// </summary>
        /// <param name="package">(string) Исполнительный файл который нужно установить</param>
        private static void Install(string package)
        {
            try
            {
                Logger.DebugFormat("Installing package {0}", package);

                // /I installs the package, /QN runs without any UI, /L*V writes a verbose log
                // named Install.log, and DONT_LAUNCH_AGENT=1 is passed to the package as a public
                // property.
                ProcessStartInfo info = new ProcessStartInfo("msiexec.exe", string.Format(
                    "/I \"{0}\" /QN /L*V \"Install.log\" DONT_LAUNCH_AGENT=1", package));

                // The working directory is the package's folder.
                info.WorkingDirectory = new FileInfo(package).DirectoryName;

                Process process = Process.Start(info);
                // Waits at most 600000 ms, which is ten minutes.
                bool exited = process.WaitForExit(600000);

                Logger.DebugFormat("Installing finished: {0}, return code: {1}", exited, process.ExitCode);

                // A timeout or any nonzero exit code becomes an UpdateException carrying the exit
                // code, which PerformUpdate treats as retryable.
                if (!exited || process.ExitCode != 0)
                {
                    throw new UpdateException(
                        string.Format(Messages.Program_InstallError, process.ExitCode));
                }
            }
            catch (UpdateException ex)
            {
                Logger.Error("Update exception", ex);
                throw;
            }
            catch (Exception ex)
            {
                // Other failures, such as msiexec not starting, are wrapped so that callers only
                // ever see UpdateException.
                Logger.Error("Unknown exception", ex);
                throw new UpdateException(Messages.Program_FatalInstallError, ex);
            }
        }

        /// <summary>
        /// Удаление/очистка файлов по имени package
        /// </summary>
        /// <param name="package">(string) Имя файла</param>
        private static void DeletePackage(string package)
        {
            try
            {
                Logger.DebugFormat("Deleting package {0}", package);
                File.Delete(package);
            }
            catch (Exception ex)
            {
                // Wrapped so that the UpdateException catch in PerformUpdate logs it as a warning
                // instead of aborting.
                throw new UpdateException(Messages.Program_Delete_Package_Error, ex);
            }
        }

        /// <summary>
        /// Удаление исполнительного файла
        /// </summary>
        /// <param name="package">(string) Исполнительный файл который нужно удалить</param>
        private static void UnInstall(string package)
        {
            try
            {
                Logger.DebugFormat("Uninstalling package");

                /***************************************
                 * https://msdn.microsoft.com/en-us/library/windows/desktop/aa372379(v=vs.85).aspx
https://msdn.microsoft.com/en-us/library/windows/desktop/aa368573(v=vs.85).aspx
Error 1605 "This action is only valid for products that are currently installed." + ERROR_UNKNOWN_PRODUCT
                 ***********************/
                string productId = Environment.Is64BitOperatingSystem ? JMS_CLIENT_X64_PRODUCT_CODE : JMS_CLIENT_X86_PRODUCT_CODE;
                // The product code, not the package path, decides what gets removed; the package
                // only supplies the working folder for UnInstall.log.
                Logger.DebugFormat("ProductId: {0}", productId);

                ProcessStartInfo info = new ProcessStartInfo("msiexec.exe", string.Format("/X {0} /QN /L*V \"UnInstall.log\"", productId));
                info.WorkingDirectory = new FileInfo(package).DirectoryName;

                Process process = Process.Start(info);
                bool exited = process.WaitForExit(600000);

                Logger.DebugFormat("Uninstalling finished: {0}, return code: {1}", exited, process.ExitCode);

                // Exit code 0 or 1605 passes; any other code, for example 1603, throws with that
                // code.
                if (!exited || (process.ExitCode != 0 && process.ExitCode != MSI_ERROR_UNKNOWN_PRODUCT))
                {
                    throw new UpdateException(string.Format(Messages.Program_UnInstallError, process.ExitCode));
                }

                //Waiting for service removal
                for (int i = 0; i < 300; i++)
                {
                    // Polls once a second, up to 300 times (about five minutes), until the
                    // service's registry entry is gone, so Install never runs while the old
                    // service is still registered.
                    Logger.DebugFormat("Client service removal pending...");

                    if (!ServiceExists())
                    {
                        return;
                    }

                    Thread.Sleep(1000);
                }

                Logger.Error("Failed to uninstall service");
                // Reached only if the service entry is still present after every poll.
                throw new UpdateException(Messages.Program_UnInstall_ServiceStopError);
            }
            catch (UpdateException ex)
            {
                Logger.Error("Update exception", ex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("Unknown exception", ex);
                throw new UpdateException(Messages.Program_FatalUnInstallError, ex);
            }
        }

        /// <summary>
        /// Проверка наличия службы
        /// </summary>
        private static bool ServiceExists()
        {
            // True while the service still has a key under the Services registry branch.
            return Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\EAPClientSvc_default") != null;
        }

        /// <summary>
        /// Отображение формы о процессе обновления клиента
        /// </summary>
        /// <param name="client">(string) клиент</param>
        /// <param name="version">(string) версия клиента</param>
        public static void ShowUpdateProgress(string client, string version)
        {
            try
            {
                // Visual styles must be enabled before the first form is created.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                using (FrmUpdateProgress frmUpdateProgress = new FrmUpdateProgress(version))
                {
                    // Blocks until the progress form closes; its Exception text then decides
                    // between the success path and the error path.
                    Application.Run(frmUpdateProgress);

                    // Logs are collected in both cases, but only the error dialog uses the
                    // returned folder path, which is null if collection failed.
                    string logFiles = CollectLogFiles(version);

                    if (string.IsNullOrEmpty(frmUpdateProgress.Exception))
                    {
                        // The client executable from the command line is started only on success,
                        // and only if the file exists.
                        if (File.Exists(client))
                        {
                            Logger.Debug("Starting Client Agent");
                            Process.Start(client);
                        }
                        else
                        {
                            Logger.Warn("Client Agent was not found");
                        }

                        MessageBox.Show(Messages.Program_Update_Success,
                            Messages.Program_Update_Title,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button1,
                            MB_TOPMOST);
                    }
                    else
                    {
                        using (FrmUpdateError frmUpdateError = new FrmUpdateError(
                            string.Format(Messages.Program_Update_Error, frmUpdateProgress.Exception),
                            logFiles))
                        {
                            frmUpdateError.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged, and the process then exits.
                Logger.Error("Error on ShowUpdateProgress", ex);
            }
        }

        /// <summary>
        /// Opens the collected folder through the shell; a null path from a failed collection is
        /// ignored.
        /// </summary>
        private static void ShowLogFiles(string version)
        {
            string path = CollectLogFiles(version);

            if (!string.IsNullOrEmpty(path))
            {
                Process.Start(path);
            }
        }

        public static string CollectLogFiles(string version)
        {
            try
            {
                Logger.Debug("Collecting log files");

                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                string updater = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
                string results = Path.Combine(updater, string.Format("Results-{0}", version));

                Directory.CreateDirectory(results);

                // Polls up to ten times at 100 ms for the folder to appear before copying into it.
                for (int i = 0; i < 10; i++)
                {
                    if (Directory.Exists(results))
                    {
                        break;
                    }

                    Thread.Sleep(100);
                }

                Logger.DebugFormat("Log directory: {0}", results);

                // The installer logs get an MSI_ prefix in the results folder.
                CopyFile(updater, results, "Install.log", "MSI_Install.log");
                CopyFile(updater, results, "UnInstall.log", "MSI_UnInstall.log");

                // Copies the two most recently created files from the updater's Logs folder.
                CopyLastFiles(Path.Combine(updater, "Logs"), results, 2);

                // If ALLUSERSPROFILE is unset, the empty string makes this path relative to the
                // current directory.
                string installLogs = Path.Combine(Environment.GetEnvironmentVariable("ALLUSERSPROFILE") ?? "", @"Aladdin\Enterprise Application Platform\InstallLogs\Client");
                CopyFile(installLogs, results, "InstallHelper.log");
                CopyLastFiles(installLogs, results, 2);

                return results;
            }
            catch (Exception ex)
            {
                Logger.Error("Error while collecting log files", ex);
                // Null tells callers that no folder was produced.
                return null;
            }
        }

        private static void CopyFile(string source, string destination, string fileName, string copyFileName = null)
        {
            try
            {
                // A null or empty copy name keeps the original file name.
                if (string.IsNullOrEmpty(copyFileName))
                {
                    copyFileName = fileName;
                }

                source = Path.Combine(source, fileName);
                destination = Path.Combine(destination, copyFileName);

                Logger.DebugFormat("CopyFile: {0}->{1}", source, destination);

                // A missing source is skipped silently; an existing destination is overwritten.
                if (File.Exists(source))
                {
                    File.Copy(source, destination, true);
                    FileAttributes attributes = File.GetAttributes(destination);
                    // Clearing read-only lets a later collection overwrite this copy, since
                    // File.Copy with overwrite fails on a read-only destination.
                    File.SetAttributes(destination, attributes & ~FileAttributes.ReadOnly);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error while copying the file", ex);
            }
        }

        /// <summary>
        /// A missing source folder copies nothing.
        /// </summary>
        private static void CopyLastFiles(string source, string destination, int count)
        {
            if(Directory.Exists(source))
            {
                // Sorted newest first by creation time. For example, five files with count 2 copy
                // the two newest, and fewer files than count copy them all.
                FileInfo[] sources = new DirectoryInfo(source)
                    .GetFiles()
                    .OrderByDescending(f => f.CreationTime)
                    .Take(count)
                    .ToArray();

                foreach (FileInfo file in sources)
                {
                    try
                    {
                        string copySource = file.FullName;
                        string copyDestination = Path.Combine(destination, file.Name);

                        Logger.DebugFormat("CopyFile: {0}->{1}", copySource, copyDestination);
                        // Unlike CopyFile, this keeps read-only attributes; a failure on one file
                        // is logged and the rest are still copied.
                        File.Copy(copySource, copyDestination, true);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Error while copying the file", ex);
                    }
                }
            }
        }
    }
}
