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
    internal class DatabaseMgrMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DatabaseMgrMessages() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelmeLin.Common.Exceptions.DatabaseMgrMessages", typeof(DatabaseMgrMessages).Assembly);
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

        internal static string E_EAP_DATABASE_ADDED_ROLE_IS_NOT_REGISTERED {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ADDED_ROLE_IS_NOT_REGISTERED", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ADDED_USER_IS_NOT_REGISTERED {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ADDED_USER_IS_NOT_REGISTERED", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_BUILT_IN_ROLE_ATTACH {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_BUILT_IN_ROLE_ATTACH", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_BUILT_IN_ROLE_IS_READ_ONLY_1 {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_BUILT_IN_ROLE_IS_READ_ONLY_1", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_BUILT_IN_ROLE_IS_READ_ONLY_2 {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_BUILT_IN_ROLE_IS_READ_ONLY_2", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_CONNECTION_STRING_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_CONNECTION_STRING_IS_NULL", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_CONTAINER_LIST_ERROR_1 {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_CONTAINER_LIST_ERROR_1", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_CRYPTO_SETTINGS_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_CRYPTO_SETTINGS_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_DELEGATION_BY_ID_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_DELEGATION_BY_ID_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_DELEGATION_CREATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_DELEGATION_CREATE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_DELEGATION_DESCR_IS_TOO_LONG {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_DELEGATION_DESCR_IS_TOO_LONG", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_DELEGATION_IS_EXIST {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_DELEGATION_IS_EXIST", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_DELEGATION_IS_NOT_REGISTERED {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_DELEGATION_IS_NOT_REGISTERED", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_DELEGATION_NAME_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_DELEGATION_NAME_IS_NULL", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_DELEGATION_NAME_IS_TOO_LONG {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_DELEGATION_NAME_IS_TOO_LONG", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_DELEGATION_UPDATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_DELEGATION_UPDATE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_DELEGATION_USER_LINK_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_DELEGATION_USER_LINK_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_DISK_IS_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_DISK_IS_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_DISK_USER_LIST_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_DISK_USER_LIST_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_GLOBAL_AND_LOCAL_OPERATION {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_GLOBAL_AND_LOCAL_OPERATION", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_GLOBAL_ROLE {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_GLOBAL_ROLE", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_MK_CC_DELETE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_MK_CC_DELETE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_OPERATION_IS_EXIST {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_OPERATION_IS_EXIST", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_OPERATION_LIST_ERROR_1 {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_OPERATION_LIST_ERROR_1", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_OPERATION_LIST_ERROR_2 {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_OPERATION_LIST_ERROR_2", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_OPERATION_LIST_ERROR_3 {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_OPERATION_LIST_ERROR_3", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_OPERATION_LIST_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_OPERATION_LIST_IS_NULL", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_CANCEL_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_CANCEL_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_CANCEL_ERROR_INVALID_STATE {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_CANCEL_ERROR_INVALID_STATE", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_DELETE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_DELETE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_DEQUEUE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_DEQUEUE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_GET_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_GET_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_GET_STATUS_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_GET_STATUS_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_HEARTBEAT_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_HEARTBEAT_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_IS_CANCELLING {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_IS_CANCELLING", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_IS_NOT_FOUND_1 {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_IS_NOT_FOUND_1", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_IS_NOT_FOUND_2 {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_IS_NOT_FOUND_2", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_IS_NULL", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_IS_QUEUED {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_IS_QUEUED", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_IS_REQUIRED_PARAMETERS {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_IS_REQUIRED_PARAMETERS", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_IS_RUNNING {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_IS_RUNNING", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_ITEM_IS_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_ITEM_IS_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_ITEM_LIST_ERROR_1 {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_ITEM_LIST_ERROR_1", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_ITEM_LIST_ERROR_2 {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_ITEM_LIST_ERROR_2", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_LIST_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_LIST_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_PARAMS_UPDATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_PARAMS_UPDATE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_QUEUE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_QUEUE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_REPORT_ERROR_1 {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_REPORT_ERROR_1", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_REPORT_ERROR_2 {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_REPORT_ERROR_2", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_REPORT_ERROR_3 {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_REPORT_ERROR_3", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_REPORT_ERROR_4 {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_REPORT_ERROR_4", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_SET_STATUS_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_SET_STATUS_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_PLAN_UPDATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_PLAN_UPDATE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_REMOVED_ROLE_IS_NOT_REGISTERED {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_REMOVED_ROLE_IS_NOT_REGISTERED", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_REMOVED_USER_IS_NOT_REGISTERED {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_REMOVED_USER_IS_NOT_REGISTERED", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_BY_ID_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_BY_ID_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_CHECK_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_CHECK_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_CREATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_CREATE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_DELETE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_DELETE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_DESCR_IS_TOO_LONG {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_DESCR_IS_TOO_LONG", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_HAS_USERS {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_HAS_USERS", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_IS_ALREADY_ATTACHED {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_IS_ALREADY_ATTACHED", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_IS_EXIST {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_IS_EXIST", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_IS_NOT_ATTACHED {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_IS_NOT_ATTACHED", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_IS_NOT_REGISTERED {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_IS_NOT_REGISTERED", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_LIST_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_LIST_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_NAME_IS_NULL {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_NAME_IS_NULL", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_NAME_IS_TOO_LONG {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_NAME_IS_TOO_LONG", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_UPDATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_UPDATE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_USER_LINK_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_USER_LINK_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_ROLE_USERS_LIST_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_ROLE_USERS_LIST_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_USER_IS_IN_ROLE {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_USER_IS_IN_ROLE", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_USER_IS_LAST_DELEGATION_MEMBER {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_USER_IS_LAST_DELEGATION_MEMBER", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_USER_IS_LAST_ROLE_MEMBER {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_USER_IS_LAST_ROLE_MEMBER", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_USER_IS_NOT_REGISTERED {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_USER_IS_NOT_REGISTERED", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_USER_OPERATION_LIST_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_USER_OPERATION_LIST_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_USER_POLICY_DELETE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_USER_POLICY_DELETE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_USER_POLICY_IS_EXIST {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_USER_POLICY_IS_EXIST", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_USER_POLICY_LIST_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_USER_POLICY_LIST_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_USER_POLICY_UPDATE_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_USER_POLICY_UPDATE_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_USER_ROLE_LINK_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_USER_ROLE_LINK_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_USER_ROLE_RELINK_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_USER_ROLE_RELINK_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_USER_ROLE_UNLINK_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_USER_ROLE_UNLINK_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_USER_ROLES_LIST_ERROR {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_USER_ROLES_LIST_ERROR", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_WS_IS_LOCKED {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_WS_IS_LOCKED", resourceCulture);
            }
        }
        
        internal static string E_EAP_DATABASE_WS_IS_NOT_REGISTERED {
            get {
                return ResourceManager.GetString("E_EAP_DATABASE_WS_IS_NOT_REGISTERED", resourceCulture);
            }
        }
        
        internal static string E_EAP_IM_USER_IS_LAST_ROLE_MEMBER_1 {
            get {
                return ResourceManager.GetString("E_EAP_IM_USER_IS_LAST_ROLE_MEMBER_1", resourceCulture);
            }
        }
        
        internal static string I_EAP_DATABASE_UNPROCESSED_MSGS {
            get {
                return ResourceManager.GetString("I_EAP_DATABASE_UNPROCESSED_MSGS", resourceCulture);
            }
        }
    }
}
