/*
 * An exception type for the database manager, together with a catalogue of string identifiers that
 * callers pass as its ID argument. Each identifier is a public static readonly field whose value
 * is exactly its own field name, so the ID text seen at run time matches the symbol used in code.
 * Every constructor passes its arguments unchanged to EAPLocaleException, so any message building
 * and any use of the ID and arguments happen there. The type adds no instance state or behaviour
 * of its own, and only its type name tells it apart from its base.
 */
using System;
using System.Runtime.Serialization;


namespace MelmeLin.Common.Exceptions
{
    /// <summary>
    /// The [Serializable] attribute and the (SerializationInfo, StreamingContext) constructor at
    /// the end of the class together let runtime formatters rebuild this exception after it has
    /// been serialized.
    /// </summary>
    [Serializable]
    public class DatabaseMgrException : EAPLocaleException
    {
        /// <summary>
        /// The fields are static readonly rather than const, so callers in other assemblies read
        /// the value at run time instead of copying it in at compile time. Editing a value here
        /// therefore changes what those callers pass without rebuilding them. Keep each value equal
        /// to its field name: the whole list follows that rule, and a mismatch would make the ID
        /// shown at run time differ from the field a reader searches for.
        /// </summary>
        public static readonly String E_EAP_DATABASE_CONNECTION_STRING_IS_NULL =
            "E_EAP_DATABASE_CONNECTION_STRING_IS_NULL";

        public static readonly String E_EAP_DATABASE_CRYPTO_SETTINGS_ERROR =
            "E_EAP_DATABASE_CRYPTO_SETTINGS_ERROR";

        public static readonly String E_EAP_DATABASE_PLAN_IS_CANCELLING =
            "E_EAP_DATABASE_PLAN_IS_CANCELLING";

        public static readonly String E_EAP_DATABASE_PLAN_IS_QUEUED =
            "E_EAP_DATABASE_PLAN_IS_QUEUED";

        public static readonly String E_EAP_DATABASE_PLAN_IS_RUNNING =
            "E_EAP_DATABASE_PLAN_IS_RUNNING";

        public static readonly String E_EAP_DATABASE_PLAN_QUEUE_ERROR = "E_EAP_DATABASE_PLAN_QUEUE_ERROR";

        public static readonly String E_EAP_DATABASE_PLAN_DEQUEUE_ERROR = "E_EAP_DATABASE_PLAN_DEQUEUE_ERROR";

        public static readonly String E_EAP_DATABASE_PLAN_GET_STATUS_ERROR = "E_EAP_DATABASE_PLAN_GET_STATUS_ERROR";

        public static readonly String E_EAP_DATABASE_PLAN_HEARTBEAT_ERROR = "E_EAP_DATABASE_PLAN_HEARTBEAT_ERROR";

        public static readonly String E_EAP_DATABASE_PLAN_SET_STATUS_ERROR = "E_EAP_DATABASE_PLAN_SET_STATUS_ERROR";

        public static readonly String E_EAP_DATABASE_PLAN_CANCEL_ERROR = "E_EAP_DATABASE_PLAN_CANCEL_ERROR";

        public static readonly String E_EAP_DATABASE_PLAN_CANCEL_ERROR_INVALID_STATE = "E_EAP_DATABASE_PLAN_CANCEL_ERROR_INVALID_STATE";

        /// <summary>
        /// Numeric suffixes such as _1 and _2 make separate IDs, not variants of one ID.
        /// E_EAP_DATABASE_PLAN_IS_NOT_FOUND_1 and E_EAP_DATABASE_PLAN_IS_NOT_FOUND_2 are different
        /// strings, and they are not declared next to each other.
        /// </summary>
        public static readonly String E_EAP_DATABASE_PLAN_IS_NOT_FOUND_1 = "E_EAP_DATABASE_PLAN_IS_NOT_FOUND_1";

        public static readonly String E_EAP_DATABASE_PLAN_IS_NULL = "E_EAP_DATABASE_PLAN_IS_NULL";

        public static readonly String E_EAP_DATABASE_PLAN_GET_ERROR = "E_EAP_DATABASE_PLAN_GET_ERROR";

        public static readonly String E_EAP_DATABASE_PLAN_LIST_ERROR = "E_EAP_DATABASE_PLAN_LIST_ERROR";

        public static readonly String E_EAP_DATABASE_PLAN_ITEM_LIST_ERROR_1 = "E_EAP_DATABASE_PLAN_ITEM_LIST_ERROR_1";

        public static readonly String E_EAP_DATABASE_PLAN_ITEM_LIST_ERROR_2 = "E_EAP_DATABASE_PLAN_ITEM_LIST_ERROR_2";

        public static readonly String E_EAP_DATABASE_PLAN_ITEM_IS_NOT_FOUND = "E_EAP_DATABASE_PLAN_ITEM_IS_NOT_FOUND";

        public static readonly String E_EAP_DATABASE_PLAN_PARAMS_UPDATE_ERROR = "E_EAP_DATABASE_PLAN_PARAMS_UPDATE_ERROR";

        public static readonly String E_EAP_DATABASE_PLAN_UPDATE_ERROR = "E_EAP_DATABASE_PLAN_UPDATE_ERROR";

        public static readonly String E_EAP_DATABASE_PLAN_IS_NOT_FOUND_2 = "E_EAP_DATABASE_PLAN_IS_NOT_FOUND_2";

        public static readonly String E_EAP_DATABASE_PLAN_DELETE_ERROR = "E_EAP_DATABASE_PLAN_DELETE_ERROR";

        /// <summary>
        /// REPORT_ERROR_1 through REPORT_ERROR_4 are four independent IDs. Nothing here builds
        /// these names from a number, so adding a fifth needs its own field with a matching value.
        /// </summary>
        public static readonly String E_EAP_DATABASE_PLAN_REPORT_ERROR_1 = "E_EAP_DATABASE_PLAN_REPORT_ERROR_1";

        public static readonly String E_EAP_DATABASE_PLAN_REPORT_ERROR_2 = "E_EAP_DATABASE_PLAN_REPORT_ERROR_2";

        public static readonly String E_EAP_DATABASE_PLAN_REPORT_ERROR_3 = "E_EAP_DATABASE_PLAN_REPORT_ERROR_3";

        public static readonly String E_EAP_DATABASE_PLAN_REPORT_ERROR_4 = "E_EAP_DATABASE_PLAN_REPORT_ERROR_4";

        /// <summary>
        /// The fields are not ordered alphabetically or by their numeric suffix, so find an ID by
        /// its name rather than by its position in the list.
        /// </summary>
        public static readonly String E_EAP_DATABASE_ROLE_DELETE_ERROR = "E_EAP_DATABASE_ROLE_DELETE_ERROR";

        public static readonly String E_EAP_DATABASE_ROLE_HAS_USERS = "E_EAP_DATABASE_ROLE_HAS_USERS";

        public static readonly String E_EAP_DATABASE_ROLE_UPDATE_ERROR = "E_EAP_DATABASE_ROLE_UPDATE_ERROR";

        public static readonly String E_EAP_DATABASE_OPERATION_LIST_ERROR_2 = "E_EAP_DATABASE_OPERATION_LIST_ERROR_2";

        public static readonly String E_EAP_DATABASE_ROLE_NAME_IS_NULL = "E_EAP_DATABASE_ROLE_NAME_IS_NULL";

        /// <summary>
        /// This _2 ID is declared before its _1 counterpart further down the list. The number is
        /// part of the ID text only and says nothing about order.
        /// </summary>
        public static readonly String E_EAP_DATABASE_BUILT_IN_ROLE_IS_READ_ONLY_2 = "E_EAP_DATABASE_BUILT_IN_ROLE_IS_READ_ONLY_2";

        public static readonly String E_EAP_DATABASE_USER_OPERATION_LIST_ERROR = "E_EAP_DATABASE_USER_OPERATION_LIST_ERROR";

        public static readonly String E_EAP_DATABASE_DISK_USER_LIST_ERROR = "E_EAP_DATABASE_DISK_USER_LIST_ERROR";

        public static readonly String E_EAP_DATABASE_USER_ROLE_LINK_ERROR = "E_EAP_DATABASE_USER_ROLE_LINK_ERROR";

        public static readonly String E_EAP_DATABASE_USER_ROLE_UNLINK_ERROR = "E_EAP_DATABASE_USER_ROLE_UNLINK_ERROR";

        /// <summary>
        /// This is the only ID here with IM in place of DATABASE after the EAP part. It is still
        /// declared on this class, so it is reached as
        /// DatabaseMgrException.E_EAP_IM_USER_IS_LAST_ROLE_MEMBER_1.
        /// </summary>
        public static readonly String E_EAP_IM_USER_IS_LAST_ROLE_MEMBER_1 = "E_EAP_IM_USER_IS_LAST_ROLE_MEMBER_1";

        public static readonly String E_EAP_DATABASE_USER_ROLE_RELINK_ERROR = "E_EAP_DATABASE_USER_ROLE_RELINK_ERROR";

        public static readonly String E_EAP_DATABASE_USER_IS_LAST_ROLE_MEMBER = "E_EAP_DATABASE_USER_IS_LAST_ROLE_MEMBER";

        public static readonly String E_EAP_DATABASE_ROLE_USER_LINK_ERROR = "E_EAP_DATABASE_ROLE_USER_LINK_ERROR";

        public static readonly String E_EAP_DATABASE_ROLE_CHECK_ERROR = "E_EAP_DATABASE_ROLE_CHECK_ERROR";

        public static readonly String E_EAP_DATABASE_MK_CC_DELETE_ERROR = "E_EAP_DATABASE_MK_CC_DELETE_ERROR";

        public static readonly String E_EAP_DATABASE_USER_IS_IN_ROLE = "E_EAP_DATABASE_USER_IS_IN_ROLE";

        public static readonly String E_EAP_DATABASE_ROLE_LIST_ERROR = "E_EAP_DATABASE_ROLE_LIST_ERROR";

        public static readonly String E_EAP_DATABASE_USER_ROLES_LIST_ERROR = "E_EAP_DATABASE_USER_ROLES_LIST_ERROR";

        public static readonly String E_EAP_DATABASE_ROLE_USERS_LIST_ERROR = "E_EAP_DATABASE_ROLE_USERS_LIST_ERROR";

        public static readonly String E_EAP_DATABASE_OPERATION_LIST_ERROR_1 = "E_EAP_DATABASE_OPERATION_LIST_ERROR_1";

        public static readonly String E_EAP_DATABASE_CONTAINER_LIST_ERROR_1 = "E_EAP_DATABASE_CONTAINER_LIST_ERROR_1";

        public static readonly String E_EAP_DATABASE_OPERATION_LIST_ERROR_3 = "E_EAP_DATABASE_OPERATION_LIST_ERROR_3";

        public static readonly String E_EAP_DATABASE_ROLE_NAME_IS_TOO_LONG = "E_EAP_DATABASE_ROLE_NAME_IS_TOO_LONG";

        public static readonly String E_EAP_DATABASE_ROLE_DESCR_IS_TOO_LONG = "E_EAP_DATABASE_ROLE_DESCR_IS_TOO_LONG";

        public static readonly String E_EAP_DATABASE_OPERATION_LIST_IS_NULL = "E_EAP_DATABASE_OPERATION_LIST_IS_NULL";

        public static readonly String E_EAP_DATABASE_ROLE_IS_EXIST = "E_EAP_DATABASE_ROLE_IS_EXIST";

        public static readonly String E_EAP_DATABASE_OPERATION_IS_EXIST = "E_EAP_DATABASE_OPERATION_IS_EXIST";

        public static readonly String E_EAP_DATABASE_ROLE_CREATE_ERROR = "E_EAP_DATABASE_ROLE_CREATE_ERROR";

        public static readonly String E_EAP_DATABASE_ROLE_BY_ID_ERROR = "E_EAP_DATABASE_ROLE_BY_ID_ERROR";

        public static readonly String E_EAP_DATABASE_BUILT_IN_ROLE_IS_READ_ONLY_1 = "E_EAP_DATABASE_BUILT_IN_ROLE_IS_READ_ONLY_1";

        public static readonly String E_EAP_DATABASE_USER_IS_NOT_REGISTERED = "E_EAP_DATABASE_USER_IS_NOT_REGISTERED";

        public static readonly String E_EAP_DATABASE_WS_IS_NOT_REGISTERED = "E_EAP_DATABASE_WS_IS_NOT_REGISTERED";

        public static readonly String E_EAP_DATABASE_WS_IS_LOCKED = "E_EAP_DATABASE_WS_IS_LOCKED";

        /// <summary>
        /// This is the only ID in this class that starts with I_ instead of E_. The exception type
        /// and constructors used with it are the same as for every other ID.
        /// </summary>
        public static readonly String I_EAP_DATABASE_UNPROCESSED_MSGS = "I_EAP_DATABASE_UNPROCESSED_MSGS";

        public static readonly String E_EAP_DATABASE_USER_POLICY_LIST_ERROR = "E_EAP_DATABASE_USER_POLICY_LIST_ERROR";

        public static readonly String E_EAP_DATABASE_USER_POLICY_UPDATE_ERROR = "E_EAP_DATABASE_USER_POLICY_UPDATE_ERROR";

        public static readonly String E_EAP_DATABASE_USER_POLICY_DELETE_ERROR = "E_EAP_DATABASE_USER_POLICY_DELETE_ERROR";

        public static readonly String E_EAP_DATABASE_USER_POLICY_IS_EXIST = "E_EAP_DATABASE_USER_POLICY_IS_EXIST";

        public static readonly String E_EAP_DATABASE_ADDED_USER_IS_NOT_REGISTERED =
            "E_EAP_DATABASE_ADDED_USER_IS_NOT_REGISTERED";

        public static readonly String E_EAP_DATABASE_REMOVED_USER_IS_NOT_REGISTERED =
            "E_EAP_DATABASE_REMOVED_USER_IS_NOT_REGISTERED";

        public static readonly String E_EAP_DATABASE_ADDED_ROLE_IS_NOT_REGISTERED =
            "E_EAP_DATABASE_ADDED_ROLE_IS_NOT_REGISTERED";

        public static readonly String E_EAP_DATABASE_REMOVED_ROLE_IS_NOT_REGISTERED =
            "E_EAP_DATABASE_REMOVED_ROLE_IS_NOT_REGISTERED";

        public static readonly String E_EAP_DATABASE_ROLE_IS_NOT_REGISTERED = "E_EAP_DATABASE_ROLE_IS_NOT_REGISTERED";

        public static readonly String E_EAP_DATABASE_GLOBAL_ROLE = "E_EAP_DATABASE_GLOBAL_ROLE";

        public static readonly String E_EAP_DATABASE_BUILT_IN_ROLE_ATTACH = "E_EAP_DATABASE_BUILT_IN_ROLE_ATTACH";

        public static readonly String E_EAP_DATABASE_ROLE_IS_ALREADY_ATTACHED = "E_EAP_DATABASE_ROLE_IS_ALREADY_ATTACHED";

        public static readonly String E_EAP_DATABASE_ROLE_IS_NOT_ATTACHED = "E_EAP_DATABASE_ROLE_IS_NOT_ATTACHED";

        public static readonly String E_EAP_DATABASE_GLOBAL_AND_LOCAL_OPERATION = "E_EAP_DATABASE_GLOBAL_AND_LOCAL_OPERATION";

        public static readonly String E_EAP_DATABASE_DELEGATION_IS_NOT_REGISTERED =
            "E_EAP_DATABASE_DELEGATION_IS_NOT_REGISTERED";

        public static readonly String E_EAP_DATABASE_USER_IS_LAST_DELEGATION_MEMBER =
            "E_EAP_DATABASE_USER_IS_LAST_DELEGATION_MEMBER";

        public static readonly String E_EAP_DATABASE_DELEGATION_USER_LINK_ERROR =
            "E_EAP_DATABASE_DELEGATION_USER_LINK_ERROR";

        public static readonly String E_EAP_DATABASE_DELEGATION_NAME_IS_TOO_LONG =
            "E_EAP_DATABASE_DELEGATION_NAME_IS_TOO_LONG";

        public static readonly String E_EAP_DATABASE_DELEGATION_DESCR_IS_TOO_LONG =
            "E_EAP_DATABASE_DELEGATION_DESCR_IS_TOO_LONG";

        public static readonly String E_EAP_DATABASE_DELEGATION_IS_EXIST = "E_EAP_DATABASE_DELEGATION_IS_EXIST";

        public static readonly String E_EAP_DATABASE_DELEGATION_CREATE_ERROR = "E_EAP_DATABASE_DELEGATION_CREATE_ERROR";

        public static readonly String E_EAP_DATABASE_DELEGATION_NAME_IS_NULL = "E_EAP_DATABASE_DELEGATION_NAME_IS_NULL";

        public static readonly String E_EAP_DATABASE_DELEGATION_BY_ID_ERROR = "E_EAP_DATABASE_DELEGATION_BY_ID_ERROR";

        public static readonly String E_EAP_DATABASE_DELEGATION_UPDATE_ERROR = "E_EAP_DATABASE_DELEGATION_UPDATE_ERROR";

        /// <summary>
        /// This field is declared with the string keyword while the others use String. Both name
        /// System.String, so the field behaves the same way.
        /// </summary>
        public static readonly string E_EAP_DATABASE_PLAN_IS_REQUIRED_PARAMETERS = "E_EAP_DATABASE_PLAN_IS_REQUIRED_PARAMETERS";



        /// <summary>
        /// This overload takes both an inner exception and format arguments. Args is a params
        /// array, so callers may list values directly after the inner exception, and all three
        /// parts go to the base constructor exactly as given.
        /// </summary>
        public DatabaseMgrException(String ID, Exception InnerEx, params Object[] Args) : base(ID, InnerEx, Args) { }

        /// <summary>
        /// This overload takes arguments but no inner exception. C# prefers an exact-type parameter
        /// over params expansion, so a call with an ID and a single Exception binds to the (ID,
        /// InnerEx) overload below, not to this one.
        /// </summary>
        public DatabaseMgrException(String ID, params Object[] Args) : base(ID, Args) { }

        /// <summary>
        /// This overload takes an inner exception but no format arguments, and both values are
        /// forwarded to the base unchanged.
        /// </summary>
        public DatabaseMgrException(String ID, Exception InnerEx) : base(ID, InnerEx) { }

        /// <summary>
        /// A call with only an ID binds here rather than to the params overload with an empty
        /// array. C# prefers the non-expanded form when both overloads apply.
        /// </summary>
        public DatabaseMgrException(String ID) : base(ID) { }

        /// <summary>
        /// Formatters call this constructor to rebuild an ISerializable object such as an
        /// Exception. It hands info to the base, because this class has no instance fields of its
        /// own to restore.
        /// </summary>
        public DatabaseMgrException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
