namespace MelmeLin.Cryptography {
    ///<summary>
    ///  Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    ///</summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью таких средств, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str, или перестройте проект VS.
    public class Messages {
        private static System.Globalization.CultureInfo resourceCulture;
        
        private static System.Resources.ResourceManager resourceMan;
        
        ///<summary>
        ///  Возвращает или задает перезаписывающие значения текущего потока для свойства ResourceManager текущего класса со строгой типизацией.
        ///</summary>
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        ///<summary>
        ///  Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        ///</summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("MelmeLin.Cryptography.Messages", typeof(Messages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        public static string E_EAP_CRYPTO_UNKNOWN_DIALOG_TYPE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_UNKNOWN_DIALOG_TYPE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPRO_ERROR_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPRO_ERROR_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPRO_ALG_INTERFACE_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPRO_ALG_INTERFACE_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPRO_ALG_SYSTEM {
            get {
                return ResourceManager.GetString("E_EAP_CRYPRO_ALG_SYSTEM", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPRO_ALG_CREATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPRO_ALG_CREATE_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEY_GEN_SESSION_KEY_IS_NOT_AGREED {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEY_GEN_SESSION_KEY_IS_NOT_AGREED", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEY_GEN_INVALID_ARGUMENT {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEY_GEN_INVALID_ARGUMENT", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEY_GEN_OUT_OF_MEMORY {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEY_GEN_OUT_OF_MEMORY", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEY_GEN_NO_ETOKEN {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEY_GEN_NO_ETOKEN", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEY_GEN_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEY_GEN_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEY_GEN_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEY_GEN_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_INTERFACE_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_INTERFACE_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_CREATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_CREATE_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_ARG {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_ARG", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_EXPORT_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_EXPORT_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_EXPORT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_EXPORT_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_SHOW_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_SHOW_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_SHOW_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_SHOW_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERTIFICATE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERTIFICATE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PRIVATE_KEY_CHECK_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PRIVATE_KEY_CHECK_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_PROV_CALLBACK_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_PROV_CALLBACK_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_RES_FILE_NAME_INVALID {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_RES_FILE_NAME_INVALID", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_OBSOLETE_PLUGIN {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_OBSOLETE_PLUGIN", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SCARD_AUTH_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SCARD_AUTH_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_PROV_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_PROV_FAILED", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PIN_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PIN_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PIN_CACHE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PIN_CACHE_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SESSION_IS_OPEN {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SESSION_IS_OPEN", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SESSION_OPEN_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SESSION_OPEN_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SESSION_OPEN_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SESSION_OPEN_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_SRV_PROV {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_SRV_PROV", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SESSION_IS_CLOSED {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SESSION_IS_CLOSED", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SESSION_CLOSE_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SESSION_CLOSE_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SESSION_CLOSE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SESSION_CLOSE_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SESSION_KEY_IS_AGREEDED {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SESSION_KEY_IS_AGREEDED", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_CERTIFICATE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_CERTIFICATE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_PIN {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_PIN", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_ETOKEN_IS_LOCKED {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_ETOKEN_IS_LOCKED", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_ETOKEN_DATA_ARE_UNAVAILABLE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_ETOKEN_DATA_ARE_UNAVAILABLE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_ETOKEN_BAD_KEYSET {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_ETOKEN_BAD_KEYSET", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SESSION_AGREE_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SESSION_AGREE_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SESSION_AGREE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SESSION_AGREE_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PIN_CANCELLED {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PIN_CANCELLED", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_CERT_BODY {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_CERT_BODY", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_IMPORT_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_IMPORT_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_IMPORT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_IMPORT_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEY_BODY_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEY_BODY_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PASSWORD_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PASSWORD_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_KEY_BODY_OR_PASSWORD {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_KEY_BODY_OR_PASSWORD", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_KEY_PWD_IMPORT_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_KEY_PWD_IMPORT_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_KEY_PWD_IMPORT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_KEY_PWD_IMPORT_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SESSION_KEY_IS_NOT_AGREEDED {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SESSION_KEY_IS_NOT_AGREEDED", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_KEY_BODY_OR_CERTIFICATE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_KEY_BODY_OR_CERTIFICATE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_KEY_CERT_IMPORT_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_KEY_CERT_IMPORT_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_KEY_CERT_IMPORT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_KEY_CERT_IMPORT_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEY_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEY_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_IMPORTED_KEY_BODY_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_IMPORTED_KEY_BODY_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_IMPORTED_KEY_BODY_OR_KEY {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_IMPORTED_KEY_BODY_OR_KEY", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_GET_KEY_INFO_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_GET_KEY_INFO_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_GET_KEY_INFO_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_GET_KEY_INFO_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_ALG_LIST_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_ALG_LIST_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_LIST_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_LIST_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_X509_CERT_LIST_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_X509_CERT_LIST_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_KEY_INTERFACE_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_KEY_INTERFACE_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_KEY_CREATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_KEY_CREATE_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_PASSWORD {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_PASSWORD", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_PWD_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_PWD_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_PWD_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_PWD_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_CERT_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_CERT_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_CERT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_CERT_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_CLI_KEY {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_CLI_KEY", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_KEY_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_KEY_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_KEY_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_KEY_EXPORT_BY_KEY_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_HANDLE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_HANDLE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_KEY_HANDLE_GET_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_KEY_HANDLE_GET_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_KEY_HANDLE_GET_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_KEY_HANDLE_GET_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_IMPORT_KEY_BY_KEY_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_IMPORT_KEY_BY_KEY_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_IMPORT_KEY_BY_KEY_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_IMPORT_KEY_BY_KEY_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_ISCARD_AUTH_CALLBACK_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_ISCARD_AUTH_CALLBACK_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PLUGIN_PATH_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PLUGIN_PATH_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_RES_PLUGIN_PATH_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_RES_PLUGIN_PATH_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INSTANCE_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INSTANCE_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PLUGIN_LOAD_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PLUGIN_LOAD_FAILED", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_PLUGIN_PATH {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_PLUGIN_PATH", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PLUGIN_LOAD_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PLUGIN_LOAD_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PLUGIN_UNLOAD_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PLUGIN_UNLOAD_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PLUGIN_INIT_OUT_OF_MEMORY {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PLUGIN_INIT_OUT_OF_MEMORY", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PLUGIN_INIT_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PLUGIN_INIT_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CLI_PROV_INTERFACE_GET_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CLI_PROV_INTERFACE_GET_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_PROV_INTERFACE_GET_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_PROV_INTERFACE_GET_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_PROV_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_PROV_FAILED", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CACHED_PIN_RESET_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CACHED_PIN_RESET_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEY_EXPORT_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEY_EXPORT_FAILED_CODE", resourceCulture);
            }
        }

        public static string E_EAP_CRYPTO_KEYS_EXPORT_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEYS_EXPORT_FAILED_CODE", resourceCulture);
            }
        }

        public static string E_EAP_CRYPTO_KEY_EXPORT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEY_EXPORT_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_NEW_KEY_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_NEW_KEY_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_OLD_KEY_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_OLD_KEY_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEYS_IMPORT_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEYS_IMPORT_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEYS_IMPORT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEYS_IMPORT_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_PROV_INTERFACE_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_PROV_INTERFACE_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_DRIVER {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_DRIVER", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_DRIVER_LINK_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_DRIVER_LINK_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_DRIVER_BIND_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_DRIVER_BIND_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEY_NOT_FOUND_ON_SRV {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEY_NOT_FOUND_ON_SRV", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEY_GET_ON_SRV_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEY_GET_ON_SRV_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEY_INTERFACE_GET_ON_SRV_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEY_INTERFACE_GET_ON_SRV_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_KEY_GET_ON_SRV_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_KEY_GET_ON_SRV_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_SET_FAILDED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_SET_FAILDED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_SET_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_SET_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERTIFICATE_IS_NOT_VALID {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERTIFICATE_IS_NOT_VALID", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_VALIDATE_FAILDED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_VALIDATE_FAILDED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_VALIDATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_VALIDATE_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_PROV_REQUEST_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_PROV_REQUEST_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_KEY_INTERFACE_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_KEY_INTERFACE_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_KEY_CREATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_KEY_CREATE_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_KEY_EXPORT_BY_CERT_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_KEY_EXPORT_BY_CERT_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_KEY_EXPORT_BY_CERT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_KEY_EXPORT_BY_CERT_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_KEY_INITCRYPTO_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_KEY_INITCRYPTO_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_KEY_BUFFER_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_KEY_BUFFER_IS_NULL", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_KEY_BUFFER_WRONG_SIZE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_KEY_BUFFER_WRONG_SIZE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_KEY_CRYPTO_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_KEY_CRYPTO_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_SRV_KEY_REQUEST_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_SRV_KEY_REQUEST_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_EXPORT_BY_PWD_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_EXPORT_BY_PWD_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_EXPORT_BY_PWD_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_EXPORT_BY_PWD_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_SELECT_CERT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_SELECT_CERT_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_ENUM_CERT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_ENUM_CERT_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_SHOW_CERT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_SHOW_CERT_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_KEY_VALIDATOR_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_KEY_VALIDATOR_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_VARIABLE_POINTER {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_VARIABLE_POINTER", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_ALG_NAME_GET_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_ALG_NAME_GET_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_ALG_NAME_GET_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_ALG_NAME_GET_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_IS_OBSOLETE_FLAG_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_IS_OBSOLETE_FLAG_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_IS_SYSVOL_FLAG_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_IS_SYSVOL_FLAG_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_INVALID_LEN_VARIABLE_POINTER {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_INVALID_LEN_VARIABLE_POINTER", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_ALG_LEN_GET_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_ALG_LEN_GET_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_ALG_LEN_GET_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_ALG_LEN_GET_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_ISSUER_GET_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_ISSUER_GET_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_ISSUER_GET_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_ISSUER_GET_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_SUBJECT_GET_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_SUBJECT_GET_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_SUBJECT_GET_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_SUBJECT_GET_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_EXPIRE_GET_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_EXPIRE_GET_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_CERT_EXPIRE_GET_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_CERT_EXPIRE_GET_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PROV_NAME_GET_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PROV_NAME_GET_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PROV_NAME_GET_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PROV_NAME_GET_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PROV_TYPE_GET_FAILED_CODE {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PROV_TYPE_GET_FAILED_CODE", resourceCulture);
            }
        }
        
        public static string E_EAP_CRYPTO_PROV_TYPE_GET_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CRYPTO_PROV_TYPE_GET_ERROR", resourceCulture);
            }
        }
        
        public static string E_EAP_PIN_IS_EXPIRED {
            get {
                return ResourceManager.GetString("E_EAP_PIN_IS_EXPIRED", resourceCulture);
            }
        }
        
        public Messages() {
        }
        
        static Messages() {
        }
    }
}
