namespace Aladdin.EMS.Common.Exceptions {
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CryptoDeviceManagerMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CryptoDeviceManagerMessages() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Aladdin.EMS.Common.Exceptions.CryptoDeviceManagerMessages", typeof(CryptoDeviceManagerMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурсов со строгой типизацией.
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
        
        internal static string E_EMS_CRYPTO_DEVICE_ALREADY_LICENSED {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_ALREADY_LICENSED", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_COUNT_LIMIT_EXCEEDED {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_COUNT_LIMIT_EXCEEDED", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_DISABLED_INSTALL_USER {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_DISABLED_INSTALL_USER", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_DISABLED_USER {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_DISABLED_USER", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_DISABLED_WORKSTATION {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_DISABLED_WORKSTATION", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_EMPTY_NUMBER {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_EMPTY_NUMBER", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_INSTALL_USER_OVERRIDE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_INSTALL_USER_OVERRIDE", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_INVALID_INITIAL_STATE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_INVALID_INITIAL_STATE", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_INVALID_STATE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_INVALID_STATE", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_IS_NOT_LICENSED {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_IS_NOT_LICENSED", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_IS_NOT_LICENSES {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_IS_NOT_LICENSES", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_KEY_DOCUMENT_INVALID_STATE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_KEY_DOCUMENT_INVALID_STATE", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_KEY_DOCUMENT_INVALID_TOKEN_LINKED {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_KEY_DOCUMENT_INVALID_TOKEN_LINKED", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_KEY_DOCUMENT_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_KEY_DOCUMENT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_KEY_INFORMATION_INVALID_STATE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_KEY_INFORMATION_INVALID_STATE", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_KEY_INFORMATION_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_KEY_INFORMATION_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_LICENSE_DELETE_ATTACHED {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_LICENSE_DELETE_ATTACHED", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_LICENSE_DISABLED_USER {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_LICENSE_DISABLED_USER", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_LICENSE_EMPTY_NUMBER {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_LICENSE_EMPTY_NUMBER", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_LICENSE_EXPORT_ATTACHED {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_LICENSE_EXPORT_ATTACHED", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_LICENSE_IS_USED {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_LICENSE_IS_USED", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_LICENSE_NON_UNIQUE_NUMBER {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_LICENSE_NON_UNIQUE_NUMBER", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_LICENSE_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_LICENSE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_LICENSE_OVERRIDE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_LICENSE_OVERRIDE", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_NON_UNIQUE_NUMBER {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_NON_UNIQUE_NUMBER", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_DISABLED_USER {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_DISABLED_USER", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_DOUBLE_CLONE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_DOUBLE_CLONE", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_EMPTY_NUMBER {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_EMPTY_NUMBER", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_EMPTY_ORIGINAL_NUMBER {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_EMPTY_ORIGINAL_NUMBER", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_EXPORT_ATTACHED {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_EXPORT_ATTACHED", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_INVALID_ORIGINAL_NUMBER {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_INVALID_ORIGINAL_NUMBER", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_INVALID_ORIGINAL_TYPE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_INVALID_ORIGINAL_TYPE", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_IS_ATTACHED_TO_PKG {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_IS_ATTACHED_TO_PKG", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_IS_NOT_ATTACHED_TO_PKG {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_IS_NOT_ATTACHED_TO_PKG", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_IS_USED {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_IS_USED", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_NON_UNIQUE_NUMBER {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_NON_UNIQUE_NUMBER", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_ORIGINAL_IS_COPY {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_ORIGINAL_IS_COPY", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_OVERRIDE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_OVERRIDE", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PACKAGE_SELF_ORIGINAL_NUMBER {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PACKAGE_SELF_ORIGINAL_NUMBER", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_PREVIOUS_STATE_IS_NOT_SET {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_PREVIOUS_STATE_IS_NOT_SET", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_RESPONSIBLE_USER_IS_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_RESPONSIBLE_USER_IS_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_TOKEN_ALREADY_HAS_CRYPTO_DEVICE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_TOKEN_ALREADY_HAS_CRYPTO_DEVICE", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_TYPE_INVALID_FSB_CERT {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_TYPE_INVALID_FSB_CERT", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_TYPE_INVALID_SUPPORT_CERT {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_TYPE_INVALID_SUPPORT_CERT", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_TYPE_IS_BUILTIN {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_TYPE_IS_BUILTIN", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_TYPE_IS_USED_BY_CRYPTO_DEVICE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_TYPE_IS_USED_BY_CRYPTO_DEVICE", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_TYPE_IS_USED_BY_CRYPTO_LICENSE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_TYPE_IS_USED_BY_CRYPTO_LICENSE", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_TYPE_IS_USED_BY_CRYPTO_PACKAGE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_TYPE_IS_USED_BY_CRYPTO_PACKAGE", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_TYPE_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_TYPE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_TYPE_NOT_USER_LICENSE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_TYPE_NOT_USER_LICENSE", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_WITH_APPLET_FORBID {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_WITH_APPLET_FORBID", resourceCulture);
            }
        }
        
        internal static string E_EMS_CRYPTO_DEVICE_WORKSTATION_OVERRIDE {
            get {
                return ResourceManager.GetString("E_EMS_CRYPTO_DEVICE_WORKSTATION_OVERRIDE", resourceCulture);
            }
        }
        
        internal static string E_EMS_NORMATIVE_DOC_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EMS_NORMATIVE_DOC_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EMS_NORMATIVE_DOC_TYPE_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EMS_NORMATIVE_DOC_TYPE_NOT_FOUND", resourceCulture);
            }
        }
    }
}
