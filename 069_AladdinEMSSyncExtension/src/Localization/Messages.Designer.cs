using System.Resources;
using System.Globalization;
using System.ComponentModel;
using System.Diagnostics;

namespace Aladdin.EMS.SyncExtension.Localization {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // (с параметром /str) или перестройте свой VS-проект.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Messages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Messages() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Aladdin.EMS.SyncExtension.Localization.Messages", typeof(Messages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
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
        ///   Ищет локализованную строку, похожую на Package component for token manager..
        /// </summary>
        internal static string AssemblyDescription {
            get {
                return ResourceManager.GetString("AssemblyDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не определен список приложений токена..
        /// </summary>
        internal static string CRUDDataObjectHandler_NoApplets {
            get {
                return ResourceManager.GetString("CRUDDataObjectHandler_NoApplets", resourceCulture);
            }
        }

        internal static string NortaVioClientAdapter_GetExpirationDateError {
            get {
                return ResourceManager.GetString("NortaVioClientAdapter_GetExpirationDateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Команда не содержит информацию о записи SecurLogon..
        /// </summary>
        internal static string DeleteSecurLogonDataCommandHandler_NullSecurLogonProfileInCommand_Error {
            get {
                return ResourceManager.GetString("DeleteSecurLogonDataCommandHandler_NullSecurLogonProfileInCommand_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запись SecurLogon не найдена на токене или смарт-карте..
        /// </summary>
        internal static string DeleteSecurLogonDataCommandHandler_TokenSecurLogon_NotFound_Error {
            get {
                return ResourceManager.GetString("DeleteSecurLogonDataCommandHandler_TokenSecurLogon_NotFound_Error", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при попытке получения размера файла..
        /// </summary>
        internal static string FileCertificateHelper_CantGetFileSize {
            get {
                return ResourceManager.GetString("FileCertificateHelper_CantGetFileSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при попытке установки сертификата из файла на крипто средство..
        /// </summary>
        internal static string FileCertificateHelper_CertFileImportError {
            get {
                return ResourceManager.GetString("FileCertificateHelper_CertFileImportError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пустой results.xml..
        /// </summary>
        internal static string FileCertificateHelper_FileEmptyContentError {
            get {
                return ResourceManager.GetString("FileCertificateHelper_FileEmptyContentError", resourceCulture);
            }
        }

        internal static string FileCertificateHelper_WorkstationCertificateDirectoryReadError {
            get {
                return ResourceManager.GetString("FileCertificateHelper_WorkstationCertificateDirectoryReadError", resourceCulture);
            }
        }

        internal static string FileCertificateHelper_WorkstationCertificateFileReadError {
            get {
                return ResourceManager.GetString("FileCertificateHelper_WorkstationCertificateFileReadError", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на GenKeyPair. DSPIN Setting. Error.
        /// </summary>
        internal static string GenKeyPair_DSPINSetting {
            get {
                return ResourceManager.GetString("GenKeyPair_DSPINSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В после операции восстановления ключевого контейнера не найден сертификат..
        /// </summary>
        internal static string ImportCertBackupHandler_NoCertificateAfterRestore {
            get {
                return ResourceManager.GetString("ImportCertBackupHandler_NoCertificateAfterRestore", resourceCulture);
            }
        }
    }
}
