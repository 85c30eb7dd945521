using System;
using System.IO;
using Microsoft.Win32;
using System.Reflection;
using System.Runtime.Serialization;



namespace MelmeLin.Client.Interfaces 
{
    /// <summary>
    /// Информация об обновлении.
    /// </summary>
    [DataContract]
    public class UpdateInfo
    {
        /// <summary>
        /// Временная директория.
        /// </summary>
        private static string _tempPath;

        /// <summary>
        /// Конструктор по умочанию.
        /// </summary>
        public UpdateInfo()
        {
            UpdateRequired = false;
        }

        /// <summary>
        /// Путь до временной директории, относительно который работает модуль обновления ПО.
        /// </summary>
        public static string TempPath
        {
            // Computed once per process and cached; later calls return the cached value even if
            // the registry setting changes.
            get
            {
                if (_tempPath == null)
                {
                    // The default under the common application data folder is used when the
                    // registry value is absent, empty or cannot be read.
                    _tempPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        @"Aladdin\Enterprise Application Platform\Updater");
                    try
                    {
                        // The path comes from the local machine hive; an existing but empty value
                        // keeps the default.
                        using (RegistryKey settings = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default).
                            OpenSubKey(@"SOFTWARE\Aladdin\Enterprise Application Platform Client\Default\Dispatcher"))
                        {
                            if (settings != null)
                            {
                                string dirPath = (string) settings.GetValue("UpdateMonitorTempDirectory");
                                if (!string.IsNullOrEmpty(dirPath))
                                {
                                    if (!Directory.Exists(dirPath))
                                    {
                                        // The configured directory is created before it is cached,
                                        // so callers may assume it exists; if creation throws, the
                                        // default path is kept.
                                        Directory.CreateDirectory(dirPath);
                                    }

                                    _tempPath = dirPath;
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }
                return _tempPath;
            }
        }

        /// <summary>
        /// Версия обновления.
        /// </summary>
        [DataMember]
        public string Version { get; set; }

        /// <summary>
        /// Ссылка на пакет обновления.
        /// </summary>
        [DataMember]
        public string Package { get; set; }

        /// <summary>
        /// Нужно ли обновляться.
        /// </summary>
        [DataMember]
        public bool UpdateRequired { get; set; }

        /// <summary>
        /// Интервал уведомления, который вернул сервер 
        /// </summary>
        [DataMember]
        public int NotificationInterval { get; set; }

        #region IsManualCheck

        /// <summary>
        /// Является ли проверка обновлений сигналом (true), или таймером (false)
        /// </summary>
        [DataMember]
        public bool IsManualCheck { get; set; }

        #endregion

        /// <summary>
        /// В случае ошибки проверки обновления - строка с сообщением об ошибке
        /// </summary>
        [DataMember]
        public string Exception { get; set; }

        /// <summary>
        /// Возвращает информацию о доступном обновлении.
        /// </summary>
        /// <returns>Информация о обновлении.</returns>
        public override string ToString()
        {
            return $@"UpdateRequired={UpdateRequired}, Version={Version}, Package={Package}, ScheduleCheckInterval={NotificationInterval} hour(s)";
        }

        /// <summary>
        /// Copies the updater, its config, its English satellite resources and log4net from this
        /// assembly's folder into TempPath, so the updater can run from outside the install folder.
        /// Existing files are overwritten; a missing source file throws from File.Copy.
        /// </summary>
        public static void CopyUpdater()
        {
            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);

            var thisPath = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));

            CopyFile(thisPath, TempPath, @"MelmeLin.ClientSTS.Updater.exe");

            CopyFile(thisPath, TempPath, @"MelmeLin.ClientSTS.Updater.exe.config");

            // Gives "MelmeLin.ClientSTS.Updater.resources.dll", which goes into an "en"
            // subfolder to match the satellite assembly layout.
            CopyFile(Path.Combine(thisPath, "en"), Path.Combine(TempPath, "en"),
                @"MelmeLin.ClientSTS.Updater.exe".Replace("exe", "resources.dll"));

            // log4net is taken from the "CAPI" subfolder but placed directly beside the updater
            // executable.
            CopyFile(Path.Combine(thisPath, "CAPI"), TempPath, @"log4net.dll");
        }

        private static void CopyFile(string sourcePath, string destinationPath, string fileName)
        {
            // The destination is created first because File.Copy does not create missing
            // directories.
            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }

            var srcFile = Path.Combine(sourcePath, fileName);

            var destFile = Path.Combine(destinationPath, fileName);

            File.Copy(srcFile, destFile, true);
        }
    }

}
