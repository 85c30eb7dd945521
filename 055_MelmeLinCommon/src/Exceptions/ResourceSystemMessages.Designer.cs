#pragma warning disable 1591

namespace MelmeLin.Common.Exceptions {
    /// <summary>
    ///   Класс ресурса со строгим типом для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан средством StronglyTypedResourceBuilder
    // класс с помощью таких средств, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ResourceSystemMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceSystemMessages() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelmeLin.Common.Exceptions.ResourceSystemMessages", typeof(ResourceSystemMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   подстановок ресурсов с помощью этого класса ресурса со строгой типизацией.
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

        internal static string E_EAP_AD_CONNECTION_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_AD_CONNECTION_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_CONTAINER_FIND_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_AD_CONTAINER_FIND_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_CONTAINER_IS_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_AD_CONTAINER_IS_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_DUPLICATED_DOMAIN {
            get {
                return ResourceManager.GetString("E_EAP_AD_DUPLICATED_DOMAIN", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_FORCE_SMART_LOGON_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_AD_FORCE_SMART_LOGON_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_GET_USER_SCHEMA_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_AD_GET_USER_SCHEMA_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_GROUP_FIND_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_AD_GROUP_FIND_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_GROUPS_LOAD_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_AD_GROUPS_LOAD_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_INVALID_LOGIN_OR_PASSWORD {
            get {
                return ResourceManager.GetString("E_EAP_AD_INVALID_LOGIN_OR_PASSWORD", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_NON_UNIQUE_PRIMARY_KEY {
            get {
                return ResourceManager.GetString("E_EAP_AD_NON_UNIQUE_PRIMARY_KEY", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_PROTECTED_PASSWORD_STORAGE {
            get {
                return ResourceManager.GetString("E_EAP_AD_PROTECTED_PASSWORD_STORAGE", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_PROTECTED_PASSWORD_STORAGE_IS_NOT_DECRYPTED {
            get {
                return ResourceManager.GetString("E_EAP_AD_PROTECTED_PASSWORD_STORAGE_IS_NOT_DECRYPTED", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_SUBTREE_LOAD_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_AD_SUBTREE_LOAD_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_TREE_LOAD_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_AD_TREE_LOAD_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_UNSUPPORTED_CRITICAL_EXTENSIONS {
            get {
                return ResourceManager.GetString("E_EAP_AD_UNSUPPORTED_CRITICAL_EXTENSIONS", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_USER_CHANGE_PASSWORD_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_AD_USER_CHANGE_PASSWORD_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_USER_FIND_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_AD_USER_FIND_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_USER_GET_PASSWORD_SET_TIME_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_AD_USER_GET_PASSWORD_SET_TIME_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_USER_INVALID_OLD_PASSWORD {
            get {
                return ResourceManager.GetString("E_EAP_AD_USER_INVALID_OLD_PASSWORD", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_USER_LIST_SEARCH_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_AD_USER_LIST_SEARCH_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_USER_MIN_PASSWORD_LENGTH_USED_BEFORE {
            get {
                return ResourceManager.GetString("E_EAP_AD_USER_MIN_PASSWORD_LENGTH_USED_BEFORE", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_USER_NO_SECURE_CONN_FOR_PASSWORD {
            get {
                return ResourceManager.GetString("E_EAP_AD_USER_NO_SECURE_CONN_FOR_PASSWORD", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_USER_PASSWORD_CLEAR_TEXT {
            get {
                return ResourceManager.GetString("E_EAP_AD_USER_PASSWORD_CLEAR_TEXT", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_USER_PASSWORD_IS_NOT_RESET {
            get {
                return ResourceManager.GetString("E_EAP_AD_USER_PASSWORD_IS_NOT_RESET", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_USER_PASSWORD_NOT_COMPLEX {
            get {
                return ResourceManager.GetString("E_EAP_AD_USER_PASSWORD_NOT_COMPLEX", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_USER_PASSWORD_VALIDATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_AD_USER_PASSWORD_VALIDATE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_USER_RESET_PASSWORD_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_AD_USER_RESET_PASSWORD_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_WS_FIND_BY_SID_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_AD_WS_FIND_BY_SID_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_AD_WS_LIST_SEARCH_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_AD_WS_LIST_SEARCH_FAILED", resourceCulture);
            }
        }
        
        internal static string E_EAP_AM_USER_CHANGE_PASSWORD_WITH_SMARTCARDLOGON {
            get {
                return ResourceManager.GetString("E_EAP_AM_USER_CHANGE_PASSWORD_WITH_SMARTCARDLOGON", resourceCulture);
            }
        }
        
        internal static string E_EAP_AM_USER_NOT_FOUND_BY_SID {
            get {
                return ResourceManager.GetString("E_EAP_AM_USER_NOT_FOUND_BY_SID", resourceCulture);
            }
        }
        
        internal static string E_EAP_AM_WORKSTATION_NOT_FOUND_BY_SID {
            get {
                return ResourceManager.GetString("E_EAP_AM_WORKSTATION_NOT_FOUND_BY_SID", resourceCulture);
            }
        }
    }
}
