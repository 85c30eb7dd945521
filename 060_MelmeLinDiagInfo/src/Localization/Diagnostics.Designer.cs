namespace MelmeLin.DiagInfo.Localization {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан при помощи StronglyTypedResourceBuilder
    // класс при помощи таких средств, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Diagnostics {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Diagnostics() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelmeLin.DiagInfo.Localization.Diagnostics", typeof(Diagnostics).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка копирования файла конфигурации {0} в нужную папку..
        /// </summary>
        internal static string ConfigFilesDiagStep_Execute_ConfigFileCopy_Error {
            get {
                return ResourceManager.GetString("ConfigFilesDiagStep_Execute_ConfigFileCopy_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Файл конфигурации {0} скопирован в {1}..
        /// </summary>
        internal static string ConfigFilesDiagStep_Execute_ConfigFileCopy_Success {
            get {
                return ResourceManager.GetString("ConfigFilesDiagStep_Execute_ConfigFileCopy_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось определить расположение файла конфигурации {0}..
        /// </summary>
        internal static string ConfigFilesDiagStep_Execute_ConfigFileNotDefined_Error {
            get {
                return ResourceManager.GetString("ConfigFilesDiagStep_Execute_ConfigFileNotDefined_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при обработке файла конфигурации {0}..
        /// </summary>
        internal static string ConfigFilesDiagStep_Execute_ConfigFileProcess_Error {
            get {
                return ResourceManager.GetString("ConfigFilesDiagStep_Execute_ConfigFileProcess_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось запустить обработку файла конфигурации {0}. Подробности смотрите в журнале..
        /// </summary>
        internal static string ConfigFilesDiagStep_Execute_Step_Error {
            get {
                return ResourceManager.GetString("ConfigFilesDiagStep_Execute_Step_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбор информации о файлах конфигурации.
        /// </summary>
        internal static string ConfigFilesDiagStep_Name {
            get {
                return ResourceManager.GetString("ConfigFilesDiagStep_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка копирования архива журнала событий {0} в нужную папку..
        /// </summary>
        internal static string EventLogDiagStep_Execute_EventLogBackup_Error {
            get {
                return ResourceManager.GetString("EventLogDiagStep_Execute_EventLogBackup_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка копирования файла журнала событий {0} в нужную папку..
        /// </summary>
        internal static string EventLogDiagStep_Execute_EventLogCopy_Error {
            get {
                return ResourceManager.GetString("EventLogDiagStep_Execute_EventLogCopy_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Файл журнала событий {0} скопирован в {1}..
        /// </summary>
        internal static string EventLogDiagStep_Execute_EventLogCopy_Success {
            get {
                return ResourceManager.GetString("EventLogDiagStep_Execute_EventLogCopy_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не определено имя журнала событий..
        /// </summary>
        internal static string EventLogDiagStep_Execute_EventLogNameNotDefined_Error {
            get {
                return ResourceManager.GetString("EventLogDiagStep_Execute_EventLogNameNotDefined_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден файл с журналом событий {0}..
        /// </summary>
        internal static string EventLogDiagStep_Execute_EventLogNotFound_Error {
            get {
                return ResourceManager.GetString("EventLogDiagStep_Execute_EventLogNotFound_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось открыть журнал событий {0}..
        /// </summary>
        internal static string EventLogDiagStep_Execute_EventLogOpen_Error {
            get {
                return ResourceManager.GetString("EventLogDiagStep_Execute_EventLogOpen_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось запустить сбор информации о журнале событий {0}. Подробности смотрите в журнале..
        /// </summary>
        internal static string EventLogDiagStep_Execute_Step_Error {
            get {
                return ResourceManager.GetString("EventLogDiagStep_Execute_Step_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбор информации о журнале событий.
        /// </summary>
        internal static string EventLogDiagStep_Name {
            get {
                return ResourceManager.GetString("EventLogDiagStep_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В папке {0} нет файлов для сбора информации..
        /// </summary>
        internal static string FileInfoDiagStep_Execute_FilesNotFoundInFolder_Error {
            get {
                return ResourceManager.GetString("FileInfoDiagStep_Execute_FilesNotFoundInFolder_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не определено имя папки со списком логов, для которых будет собираться информация..
        /// </summary>
        internal static string FileInfoDiagStep_Execute_FolderNameNotDefined_Error {
            get {
                return ResourceManager.GetString("FileInfoDiagStep_Execute_FolderNameNotDefined_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена папка {0}, для которой планировалось собрать информацию..
        /// </summary>
        internal static string FileInfoDiagStep_Execute_FolderNameNotFound_Error {
            get {
                return ResourceManager.GetString("FileInfoDiagStep_Execute_FolderNameNotFound_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При работе со списком файлов в папке возникла ошибка(папка: {0})..
        /// </summary>
        internal static string FileInfoDiagStep_Execute_GettingFilesInfo_Error {
            get {
                return ResourceManager.GetString("FileInfoDiagStep_Execute_GettingFilesInfo_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запись об информации о файлах сохранена..
        /// </summary>
        internal static string FileInfoDiagStep_Execute_SaveInforAbountFiles_Success {
            get {
                return ResourceManager.GetString("FileInfoDiagStep_Execute_SaveInforAbountFiles_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось запустить сбор информации об указанных файлах. Подробности смотрите в журнале..
        /// </summary>
        internal static string FileInfoDiagStep_Execute_Step_Error {
            get {
                return ResourceManager.GetString("FileInfoDiagStep_Execute_Step_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбор информации о файлах.
        /// </summary>
        internal static string FileInfoDiagStep_Name {
            get {
                return ResourceManager.GetString("FileInfoDiagStep_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка копирования папки {0}. Причина: {1}.
        /// </summary>
        internal static string LogDiagStep_Execute_FolderNotCopied_Error {
            get {
                return ResourceManager.GetString("LogDiagStep_Execute_FolderNotCopied_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена папка с файлами {0}..
        /// </summary>
        internal static string LogDiagStep_Execute_FolderNotFound_Error {
            get {
                return ResourceManager.GetString("LogDiagStep_Execute_FolderNotFound_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Папка {0} успешно скопирована в {1}..
        /// </summary>
        internal static string LogDiagStep_Execute_FolderSuccessfullyCopied {
            get {
                return ResourceManager.GetString("LogDiagStep_Execute_FolderSuccessfullyCopied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось запустить сбор информации из папки {0}. Подробности смотрите в журнале..
        /// </summary>
        internal static string LogDiagStep_Execute_Step_Error {
            get {
                return ResourceManager.GetString("LogDiagStep_Execute_Step_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбор логов.
        /// </summary>
        internal static string LogDiagStep_Name {
            get {
                return ResourceManager.GetString("LogDiagStep_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запись об информации об операционной системы сохранена..
        /// </summary>
        internal static string MainInfoDiagStep_Execute_SaveOperationSystemInfo_Success {
            get {
                return ResourceManager.GetString("MainInfoDiagStep_Execute_SaveOperationSystemInfo_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось запустить сбор основной информации. Подробности смотрите в журнале..
        /// </summary>
        internal static string MainInfoDiagStep_Execute_Step_Error {
            get {
                return ResourceManager.GetString("MainInfoDiagStep_Execute_Step_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбор основной информации.
        /// </summary>
        internal static string MainInfoDiagStep_Name {
            get {
                return ResourceManager.GetString("MainInfoDiagStep_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Процесс reg.exe завершил свою работу с ошибкой {0} примерно через {1:0.##} с для {2}..
        /// </summary>
        internal static string RegistryDiagStep_Execute_RegExeReturnCodeIsNotZero_Error {
            get {
                return ResourceManager.GetString("RegistryDiagStep_Execute_RegExeReturnCodeIsNotZero_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поток чтения =&gt; консоль не стартовал, ошибка = {0}, время старта = {1:0.##} с..
        /// </summary>
        internal static string RegistryDiagStep_Execute_RegExeThreadIsNotStarted_Error {
            get {
                return ResourceManager.GetString("RegistryDiagStep_Execute_RegExeThreadIsNotStarted_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не определен путь в реестре для ключа {0}..
        /// </summary>
        internal static string RegistryDiagStep_Execute_RegistryPathNotDefined_Error {
            get {
                return ResourceManager.GetString("RegistryDiagStep_Execute_RegistryPathNotDefined_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден путь {0} в реестре por ключа  {1}..
        /// </summary>
        internal static string RegistryDiagStep_Execute_RegistryPathNotFound_Error {
            get {
                return ResourceManager.GetString("RegistryDiagStep_Execute_RegistryPathNotFound_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка сохранения ключа {0} в файл {1}..
        /// </summary>
        internal static string RegistryDiagStep_Execute_RegistryPathSave_Error {
            get {
                return ResourceManager.GetString("RegistryDiagStep_Execute_RegistryPathSave_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ключ {0} сохранен в файл {1}..
        /// </summary>
        internal static string RegistryDiagStep_Execute_RegistryPathSave_Success {
            get {
                return ResourceManager.GetString("RegistryDiagStep_Execute_RegistryPathSave_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось запустить сбор реестра. Подробности смотрите в журнале..
        /// </summary>
        internal static string RegistryDiagStep_Execute_Step_Error {
            get {
                return ResourceManager.GetString("RegistryDiagStep_Execute_Step_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбор реестра.
        /// </summary>
        internal static string RegistryDiagStep_Name {
            get {
                return ResourceManager.GetString("RegistryDiagStep_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на \n.
        /// </summary>
        internal static string RegistryDiagStep_RegistryImplNewLine_Text {
            get {
                return ResourceManager.GetString("RegistryDiagStep_RegistryImplNewLine_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка создания архива с логом(s) {0}..
        /// </summary>
        internal static string ZipStep_Execute_ArchieveCreate_Error {
            get {
                return ResourceManager.GetString("ZipStep_Execute_ArchieveCreate_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отчет сформирован успешно..
        /// </summary>
        internal static string ZipStep_Execute_ArchieveCreate_Success {
            get {
                return ResourceManager.GetString("ZipStep_Execute_ArchieveCreate_Success", resourceCulture);
            }
        }
    }
}
