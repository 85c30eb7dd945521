namespace MelmeLin.Common.Exceptions {
    /// <summary>
    ///   Class designed for localizing resources used into CAPIAdapter exceptions.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CAPIAdapterMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CAPIAdapterMessages() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelmeLin.Common.Exceptions.CAPIAdapterMessages", typeof(CAPIAdapterMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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

        internal static string E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE", resourceCulture);
            }
        }

        internal static string E_EAP_CAPI_APPLET_DOESNT_HAVE_DATA_OBJECT_SERVICE {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_APPLET_DOESNT_HAVE_DATA_OBJECT_SERVICE", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_APPLET_DOESNT_HAVE_INFO_SERVICE {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_APPLET_DOESNT_HAVE_INFO_SERVICE", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_APPLET_DOESNT_HAVE_PKCS11_AUTH_SERVICE {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_APPLET_DOESNT_HAVE_PKCS11_AUTH_SERVICE", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CHANGING_USER_CREDENTIALS_BY_ADMIN {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CHANGING_USER_CREDENTIALS_BY_ADMIN", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_APPLET_ENUM_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_APPLET_ENUM_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_APPLET_INIT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_APPLET_INIT_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_APPLET_INIT_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_APPLET_INIT_NOT_SUPPORTED", resourceCulture);
            }
        }

        internal static string E_EAP_CAPI_APPLET_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_APPLET_NOT_FOUND", resourceCulture);
            }
        }

        internal static string E_EAP_CAPI_APPLET_NOT_FOUND_BY_ID {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_APPLET_NOT_FOUND_BY_ID", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CHANGE_ADMIN_PIN_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CHANGE_ADMIN_PIN_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CHANGE_CONTAINER_PIN_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CHANGE_CONTAINER_PIN_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CHANGE_USER_PIN_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CHANGE_USER_PIN_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CKO_DATA_OBJECT_CREATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CKO_DATA_OBJECT_CREATE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CKO_DATA_OBJECT_CREATED_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CKO_DATA_OBJECT_CREATED_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CKO_DATA_OBJECT_DELETE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CKO_DATA_OBJECT_DELETE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CKO_DATA_OBJECT_EMPTY_ENUM_CRITERIA {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CKO_DATA_OBJECT_EMPTY_ENUM_CRITERIA", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CKO_DATA_OBJECT_ENUM_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CKO_DATA_OBJECT_ENUM_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CKO_DATA_OBJECT_MODIFY_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CKO_DATA_OBJECT_MODIFY_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CKO_DATA_OBJECT_MODIFY_FOUND_GREATE_ONE {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CKO_DATA_OBJECT_MODIFY_FOUND_GREATE_ONE", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CKO_DATA_OBJECT_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CKO_DATA_OBJECT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CONFIG_FILE_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CONFIG_FILE_NOT_FOUND", resourceCulture);
            }
        }

        internal static string E_EAP_CAPI_CREATE_CERT_REQUEST_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CREATE_CERT_REQUEST_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CREATE_DIR_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CREATE_DIR_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CREATE_FILE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CREATE_FILE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_CRYPTO_PROVIDER_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CRYPTO_PROVIDER_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_DELETE_ALL_CONTAINERS_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_DELETE_ALL_CONTAINERS_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_DELETE_CERT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_DELETE_CERT_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_DELETE_CONTAINER_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_DELETE_CONTAINER_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_DELETE_DIR_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_DELETE_DIR_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_DELETE_FILE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_DELETE_FILE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_DELETE_KEY_PAIR_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_DELETE_KEY_PAIR_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_DS_PIN_IS_LOCKED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_DS_PIN_IS_LOCKED", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_ENUM_CERT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_ENUM_CERT_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_ENUM_CONTAINERS_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_ENUM_CONTAINERS_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_ENUM_DIRS_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_ENUM_DIRS_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_ENUM_FILES_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_ENUM_FILES_ERROR", resourceCulture);
            }
        }

        internal static string E_EAP_CAPI_ENUM_KEY_PAIRS_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_ENUM_KEY_PAIRS_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_EXPORT_CERT_BACKUP_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_EXPORT_CERT_BACKUP_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_EXPORT_CERT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_EXPORT_CERT_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_EXPORT_KEYS_BACKUP_FROM_PKCS12_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_EXPORT_KEYS_BACKUP_FROM_PKCS12_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_FINGERPRINT_READERS_ENUM_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_FINGERPRINT_READERS_ENUM_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_GENERATE_KEY_PAIR_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_GENERATE_KEY_PAIR_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_GENERATE_KEY_PAIR_WITH_EXPORT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_GENERATE_KEY_PAIR_WITH_EXPORT_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_GENERATE_RESPONSE_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_GENERATE_RESPONSE_FAILED", resourceCulture);
            }
        }

        internal static string E_EAP_CAPI_GENERIC {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_GENERIC", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_GENERIC_TEMPLATE_MATCH_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_GENERIC_TEMPLATE_MATCH_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_GET_AVAILABLE_PROVIDERS_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_GET_AVAILABLE_PROVIDERS_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_GET_CERT_BACKUP_FROM_ARCHIVE_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_GET_CERT_BACKUP_FROM_ARCHIVE_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_GET_CERT_FROM_PKCS12_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_GET_CERT_FROM_PKCS12_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_IMPORT_CERT_BACKUP_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_IMPORT_CERT_BACKUP_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_INIT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_INIT_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_KEY_PAIR_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_KEY_PAIR_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_LASERBIO_REQUIRES_NORTAVIO_CSP {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_LASERBIO_REQUIRES_NORTAVIO_CSP", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_NO_APPLETS_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_NO_APPLETS_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_NO_CERTIFICATE_FOUND_IN_PKCS7_FORMAT {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_NO_CERTIFICATE_FOUND_IN_PKCS7_FORMAT", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_NO_ENROLLED_FINGERS {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_NO_ENROLLED_FINGERS", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_NO_KRA_CERTIFICATE_FIT {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_NO_KRA_CERTIFICATE_FIT", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_NO_READERS {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_NO_READERS", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_OPEN_ADMIN_SESSION {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_OPEN_ADMIN_SESSION", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_OPEN_ADMIN_SESSION_CR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_OPEN_ADMIN_SESSION_CR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_OPEN_READ_SESSION {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_OPEN_READ_SESSION", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_PKCS12_CONTAINS_NO_CERTIFICATE {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_PKCS12_CONTAINS_NO_CERTIFICATE", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_PRIORITY_APPLET_NOT_FOUND_BY_PROVIDER {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_PRIORITY_APPLET_NOT_FOUND_BY_PROVIDER", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_PROVIDER_DOESNT_SUPPORT_CHANGING_CONTAINER_PIN {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_PROVIDER_DOESNT_SUPPORT_CHANGING_CONTAINER_PIN", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_PUK_IS_INVALID {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_PUK_IS_INVALID", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_PUK_IS_LOCKED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_PUK_IS_LOCKED", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_READ_FILE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_READ_FILE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_READER_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_READER_NOT_FOUND", resourceCulture);
            }
        }

        internal static string E_EAP_CAPI_SECUR_LOGON_APPLET_DOESNT_HAVE_SERVICE {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SECUR_LOGON_APPLET_DOESNT_HAVE_SERVICE", resourceCulture);
            }
        }

        internal static string E_EAP_CAPI_SECUR_LOGON_AUTHENTICATOR_NOT_FOUND_BY_ID {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SECUR_LOGON_AUTHENTICATOR_NOT_FOUND_BY_ID", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_SECUR_LOGON_CREATE_ACTION_FAIL {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SECUR_LOGON_CREATE_ACTION_FAIL", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_SECUR_LOGON_CREATE_AUTHENTICATOR_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SECUR_LOGON_CREATE_AUTHENTICATOR_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_SECUR_LOGON_DELETE_ACTION_FAIL {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SECUR_LOGON_DELETE_ACTION_FAIL", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_SECUR_LOGON_ENUM_FAIL {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SECUR_LOGON_ENUM_FAIL", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_SECUR_LOGON_GET_PRIORITY_APPLET_FAIL {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SECUR_LOGON_GET_PRIORITY_APPLET_FAIL", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_SECUR_LOGON_NO_AUTHENTICATORS {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SECUR_LOGON_NO_AUTHENTICATORS", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_SECUR_LOGON_PRIORITY_APPLET_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SECUR_LOGON_PRIORITY_APPLET_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_SECUR_LOGON_UNKNOWN_PROFILE_TYPE {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SECUR_LOGON_UNKNOWN_PROFILE_TYPE", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_SECUR_LOGON_UPDATE_ACTION_FAIL {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SECUR_LOGON_UPDATE_ACTION_FAIL", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_SET_CERT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SET_CERT_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_SET_ENFORCE_PIN_CHANGE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SET_ENFORCE_PIN_CHANGE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_SET_LABEL_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SET_LABEL_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_SUPPORTED_APPLETS_ENUM_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SUPPORTED_APPLETS_ENUM_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_SUPPORTED_MODELS_ENUM_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SUPPORTED_MODELS_ENUM_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_TEMPLATE_AUTH_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_TEMPLATE_AUTH_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_TEMPLATE_LOCKED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_TEMPLATE_LOCKED", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_TEMPLATE_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_TEMPLATE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_TEMPLATE_NOT_SPECIFIED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_TEMPLATE_NOT_SPECIFIED", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_TOKEN_DEFAULT_APPLET_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_TOKEN_DEFAULT_APPLET_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_TOKEN_DEFAULT_CRYPTO_PROVIDER_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_TOKEN_DEFAULT_CRYPTO_PROVIDER_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_TOKEN_ENUM_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_TOKEN_ENUM_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_TOKEN_INCORRECT_PLUGGED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_TOKEN_INCORRECT_PLUGGED", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_TOKEN_IS_LOCKED_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_TOKEN_IS_LOCKED_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_TOKEN_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_TOKEN_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_TOKEN_UNLOCK_CR_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_TOKEN_UNLOCK_CR_ERROR", resourceCulture);
            }
        }

        internal static string E_EAP_CAPI_UNKNOWN_AUTH_TYPE {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_UNKNOWN_AUTH_TYPE", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_USER_AUTH_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_USER_AUTH_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_USER_AUTH_IS_LOCKED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_USER_AUTH_IS_LOCKED", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_USER_BIO_IS_LOCKED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_USER_BIO_IS_LOCKED", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_USER_CANCEL_DS_PIN_SET {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_USER_CANCEL_DS_PIN_SET", resourceCulture);
            }
        }
        
        internal static string E_EAP_CAPI_USER_PIN_IS_LOCKED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_USER_PIN_IS_LOCKED", resourceCulture);
            }
        }
    }
}
