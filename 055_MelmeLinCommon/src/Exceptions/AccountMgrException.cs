/*
 * Defines one serializable exception type for account-management failures and a catalogue of
 * string IDs for it. Each public static readonly field holds an ID whose text equals the field's
 * own name. Callers pass one of these IDs, with optional format arguments and an optional inner
 * exception, to a constructor. Every constructor forwards its arguments unchanged to
 * EAPLocaleException, so all message handling happens in that base class. The class adds no
 * instance state of its own.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Exceptions {
    /// <summary>
    /// The Serializable attribute is not inherited from the base class, so this derived type needs
    /// its own to stay serializable; it works together with the SerializationInfo constructor
    /// further down.
    /// </summary>
    [Serializable]
    public class AccountMgrException : EAPLocaleException{
        /// <summary>
        /// Each ID's value is spelled exactly like its field, so renaming only the field keeps the
        /// ID that reaches the base class, while editing the string changes it. These are static
        /// readonly rather than const, so they cannot be used as switch case labels or attribute
        /// arguments.
        /// </summary>
        public static readonly string E_EAP_AM_CANNOT_LOAD_ACCOUNT_TYPE = "E_EAP_AM_CANNOT_LOAD_ACCOUNT_TYPE";
        public static readonly string E_EAP_AM_ACCOUNT_SYSTEM_FACTORY_IS_NULL = "E_EAP_AM_ACCOUNT_SYSTEM_FACTORY_IS_NULL";
        public static readonly string E_EAP_AM_ACCOUNT_REGISTER_IS_NOT_INITIALIZED = "E_EAP_AM_ACCOUNT_REGISTER_IS_NOT_INITIALIZED";
        public static readonly string E_EAP_AM_ACCOUNT_SYSTEM_NAME_IS_NULL = "E_EAP_AM_ACCOUNT_SYSTEM_NAME_IS_NULL";
        public static readonly string E_EAP_AM_ACCOUNT_CONNECTION_STRING_IS_NULL = "E_EAP_AM_ACCOUNT_CONNECTION_STRING_IS_NULL";
        public static readonly string E_EAP_AM_ACCOUNT_SYSTEM_IS_NOT_REGISTERED = "E_EAP_AM_ACCOUNT_SYSTEM_IS_NOT_REGISTERED";
        public static readonly string E_EAP_AM_ACCOUNT_NAME_IS_NULL = "E_EAP_AM_ACCOUNT_NAME_IS_NULL";
        public static readonly string E_EAP_AM_ACCOUNT_NAME_IS_EMPTY_GUID = "E_EAP_AM_ACCOUNT_NAME_IS_EMPTY_GUID";
        /// <summary>
        /// Like the rest of the catalogue, this ID is only a string; nothing in this class checks
        /// that the name is actually unique.
        /// </summary>
        public static readonly string E_EAP_AM_ACCOUNT_NAME_IS_NOT_UNIQUE = "E_EAP_AM_ACCOUNT_NAME_IS_NOT_UNIQUE";
        public static readonly string E_EAP_AM_ACCOUNT_SYSTEM_IS_NULL = "E_EAP_AM_ACCOUNT_SYSTEM_IS_NULL";
        public static readonly string E_EAP_AM_ACCOUNT_SYSTEM_ID_IS_NOT_REGISTERED = "E_EAP_AM_ACCOUNT_SYSTEM_ID_IS_NOT_REGISTERED";
        public static readonly string E_EAP_AM_ACCOUNT_SYSTEM_NAME_IS_NOT_REGISTERED = "E_EAP_AM_ACCOUNT_SYSTEM_NAME_IS_NOT_REGISTERED";
        public static readonly string E_EAP_AM_ACCOUNT_SYSTEM_INTERFACE_V2_IS_NOT_SUPPORTED = "E_EAP_AM_ACCOUNT_SYSTEM_INTERFACE_V2_IS_NOT_SUPPORTED";
        public static readonly string E_EAP_AM_OBJECT_SID_IS_NULL = "E_EAP_AM_OBJECT_SID_IS_NULL";
        public static readonly string E_EAP_AM_OBJECT_NOT_FOUND_IN_ACCOUNT_SYSTEM = "E_EAP_AM_OBJECT_NOT_FOUND_IN_ACCOUNT_SYSTEM";
        public static readonly string E_EAP_AM_INVALID_SORT_PARAM = "E_EAP_AM_INVALID_SORT_PARAM";
		
		/// <summary>
		/// The IDs restart here with a USER-prefixed run; the blank lines only group the fields
		/// visually and have no effect on the values.
		/// </summary>
		public static readonly string E_EAP_AM_USER_IS_LOCKED = "E_EAP_AM_USER_IS_LOCKED";
        public static readonly string E_EAP_AM_USER_IS_LOCKED_IN_ACS = "E_EAP_AM_USER_IS_LOCKED_IN_ACS";
        public static readonly string E_EAP_AM_USER_IS_NOT_REGISTERED = "E_EAP_AM_USER_IS_NOT_REGISTERED";
        public static readonly string E_EAP_AM_INVALID_USER_SCOPE = "E_EAP_AM_INVALID_USER_SCOPE";
        public static readonly string E_EAP_AM_INVALID_USER_EMAIL = "E_EAP_AM_INVALID_USER_EMAIL";
        public static readonly string E_EAP_AM_USER_IS_REGISTERED = "E_EAP_AM_USER_IS_REGISTERED";
        public static readonly string E_EAP_AM_USER_CANNOT_DELETE_SELF = "E_EAP_AM_USER_CANNOT_DELETE_SELF";
        /// <summary>
        /// The numeric suffixes are part of the ID text itself, so
        /// E_EAP_AM_USER_IS_LAST_ROLE_MEMBER_2 and its _3 counterpart below are two separate keys,
        /// not one key with a parameter.
        /// </summary>
        public static readonly string E_EAP_AM_USER_IS_LAST_ROLE_MEMBER_2 = "E_EAP_AM_USER_IS_LAST_ROLE_MEMBER_2";
        public static readonly string E_EAP_AM_USER_IS_LAST_MK_OWNER_2 = "E_EAP_AM_USER_IS_LAST_MK_OWNER_2";
        public static readonly string E_EAP_AM_USER_CANNOT_LOCK_SELF = "E_EAP_AM_USER_CANNOT_LOCK_SELF";
        public static readonly string E_EAP_AM_USER_CANNOT_UNLOCKED_AD = "E_EAP_AM_USER_CANNOT_UNLOCKED_AD";
        public static readonly string E_EAP_AM_USER_IS_LAST_MK_OWNER_3 = "E_EAP_AM_USER_IS_LAST_MK_OWNER_3";
        public static readonly string E_EAP_AM_USER_IS_LAST_ROLE_MEMBER_3 = "E_EAP_AM_USER_IS_LAST_ROLE_MEMBER_3";

		/// <summary>
		/// A run of workstation-related IDs. Both E_EAP_AM_AD_WORKSTATION_IS_LOCKED and
		/// E_EAP_AM_WORKSTATION_IS_LOCKED exist as separate keys, so code that catches by ID must
		/// compare against the exact one that was thrown.
		/// </summary>
		public static readonly string E_EAP_AM_AD_WORKSTATION_IS_LOCKED = "E_EAP_AM_AD_WORKSTATION_IS_LOCKED";
        public static readonly string E_EAP_AM_AD_WORKSTATION_IS_NOT_FOUND = "E_EAP_AM_AD_WORKSTATION_IS_NOT_FOUND";
        public static readonly string E_EAP_AM_INVALID_WORKSTATION_SCOPE = "E_EAP_AM_INVALID_WORKSTATION_SCOPE";
        public static readonly string E_EAP_AM_WORKSTATION_IS_REGISTERED = "E_EAP_AM_WORKSTATION_IS_REGISTERED";
        public static readonly string E_EAP_AM_WORKSTATION_IS_LOCKED = "E_EAP_AM_WORKSTATION_IS_LOCKED";
        public static readonly string E_EAP_AM_SM_WS_IS_NOT_REGISTERED = "E_EAP_AM_SM_WS_IS_NOT_REGISTERED";
        public static readonly string E_EAP_AM_WS_NETBIOS_IS_NULL = "E_EAP_AM_WS_NETBIOS_IS_NULL";
        public static readonly string E_EAP_AM_WS_CANNOT_UNLOCKED_AD = "E_EAP_AM_WS_CANNOT_UNLOCKED_AD";

		/// <summary>
		/// Global-group and group-role IDs follow. They contain no placeholders here, so any name
		/// or length they report has to come from the Args passed to the constructor.
		/// </summary>
		public static readonly string E_EAP_AM_GLOBAL_GROUP_NOT_FOUND = "E_EAP_AM_GLOBAL_GROUP_NOT_FOUND";
        public static readonly string E_EAP_AM_GLOBAL_GROUP_LINK_NOT_FOUND = "E_EAP_AM_GLOBAL_GROUP_LINK_NOT_FOUND";
        public static readonly string E_EAP_AM_GROUP_ROLE_LINK_ERROR = "E_EAP_AM_GROUP_ROLE_LINK_ERROR";
        public static readonly string E_EAP_AM_GROUP_ROLE_UNLINK_ERROR = "E_EAP_AM_GROUP_ROLE_UNLINK_ERROR";
        public static readonly string E_EAP_AM_INVALID_ACCOUNT_SYSTEM = "E_EAP_AM_INVALID_ACCOUNT_SYSTEM";
        public static readonly string E_EAP_AM_INVALID_GROUP = "E_EAP_AM_INVALID_GROUP";
        public static readonly string E_EAP_AM_ACCOUNT_SYSTEM_TYPE_IS_NULL = "E_EAP_AM_ACCOUNT_SYSTEM_TYPE_IS_NULL";
        public static readonly string E_EAP_AM_GLOBAL_GROUP_NAME_IS_TOO_LONG = "E_EAP_AM_GLOBAL_GROUP_NAME_IS_TOO_LONG";
        public static readonly string E_EAP_AM_GLOBAL_GROUP_DESCR_IS_TOO_LONG = "E_EAP_AM_GLOBAL_GROUP_DESCR_IS_TOO_LONG";
        public static readonly string E_EAP_AM_DUPLICATED_GLOBALGROUP_NAME = "E_EAP_AM_DUPLICATED_GLOBALGROUP_NAME";
		public static readonly string E_EAP_AM_GLOBAL_GROUP_ROLE_LINK_ERROR = "E_EAP_AM_GLOBAL_GROUP_ROLE_LINK_ERROR";
        public static readonly string E_EAP_AM_GLOBAL_GROUP_ROLE_UNLINK_ERROR = "E_EAP_AM_GLOBAL_GROUP_ROLE_UNLINK_ERROR";
        public static readonly string E_EAP_AM_INVALID_GLOBAL_GROUP_ID = "E_EAP_AM_INVALID_GLOBAL_GROUP_ID";
        public static readonly string E_EAP_AM_INVALID_GLOBAL_ACCOUNT_TYPE = "E_EAP_AM_INVALID_GLOBAL_ACCOUNT_TYPE";
        public static readonly string E_EAP_AM_GLOBAL_USING_IN_PROFILES = "E_EAP_AM_GLOBAL_USING_IN_PROFILES";
        public static readonly string E_EAP_AM_GLOBAL_GROUP_LIST_ERROR = "E_EAP_AM_GLOBAL_GROUP_LIST_ERROR";
		
		/// <summary>
		/// The two license-related IDs are kept apart from the group IDs above, but they are still
		/// ordinary members of the same catalogue.
		/// </summary>
		public static readonly string E_EAP_AM_USER_REGISTRATION_LICENSE_ERROR = "E_EAP_AM_USER_REGISTRATION_LICENSE_ERROR";

        public static readonly string E_EAP_AM_ACCOUNT_LINKING_LICENSE_ERROR = "E_EAP_AM_ACCOUNT_LINKING_LICENSE_ERROR";

		/// <summary>
		/// This overload takes the ID, an inner exception and format arguments. For example, new
		/// AccountMgrException(id, ex, "name") binds ex to InnerEx and passes a one-element Args
		/// array.
		/// </summary>
		public AccountMgrException(string ID, Exception InnerEx, params object[] Args) : base(ID, InnerEx, Args) { }
        /// <summary>
        /// This overload is chosen when the second argument is not an Exception. For example, (id,
        /// "a", 5) expands to Args = { "a", 5 }. An Exception passed as the only extra argument
        /// binds to the (string, Exception) overload below, so it becomes InnerEx, not a format
        /// argument.
        /// </summary>
        public AccountMgrException(string ID, params object[] Args) : base(ID, Args) { }
        /// <summary>
        /// This overload is chosen over the params form for (id, ex), because C# prefers a
        /// non-expanded match. The exception is therefore chained as InnerEx rather than formatted
        /// into the message.
        /// </summary>
        public AccountMgrException(string ID, Exception InnerEx) : base(ID, InnerEx) { }
        /// <summary>
        /// This overload forwards only the ID, with no inner exception and no format arguments.
        /// </summary>
        public AccountMgrException(string ID) : base(ID) { }
        /// <summary>
        /// The deserialization constructor is used when a serialized instance is read back. It only
        /// forwards to the base, since this type stores no extra fields that would need restoring.
        /// </summary>
        public AccountMgrException(SerializationInfo info, StreamingContext context) : base(info, context) { }

    
        /// <summary>
        /// The ID fields continue after the constructors. Static field initializers run in textual
        /// order, but none of these depends on another, so where a field sits in the class does not
        /// change its value.
        /// </summary>
        public static readonly string E_EAP_AM_ACCOUNT_SYSTEM_INFO_IS_NULL = "E_EAP_AM_ACCOUNT_SYSTEM_INFO_IS_NULL";

        public static readonly string E_EAP_AM_USER_IS_NOT_EXIST = "E_EAP_AM_USER_IS_NOT_EXIST";

        public static readonly string E_EAP_AM_USER_IS_NOT_REGISTERED_IN_ACS = "E_EAP_AM_USER_IS_NOT_REGISTERED_IN_ACS";

        public static readonly string E_EAP_AM_PRIMARY_KEY_NOT_DEFINED = "E_EAP_AM_PRIMARY_KEY_NOT_DEFINED";

        public static readonly string E_EAP_AM_CHILD_PRIMARY_KEY_NOT_DEFINED = "E_EAP_AM_CHILD_PRIMARY_KEY_NOT_DEFINED";

        public static readonly string E_EAP_AM_PRIMARY_KEY_IS_NULL = "E_EAP_AM_PRIMARY_KEY_IS_NULL";

        /// <summary>
        /// E_EAP_AM_ERROR_GET_PRIMARY_ACS and the other ACS-named IDs below are plain strings like
        /// the rest; the class attaches no behaviour to them.
        /// </summary>
        public static readonly string E_EAP_AM_ERROR_GET_PRIMARY_ACS = "E_EAP_AM_ERROR_GET_PRIMARY_ACS";

        public static readonly string E_EAP_AM_BINDING_INTERSECTION = "E_EAP_AM_BINDING_INTERSECTION";

        public static readonly string E_EAP_AM_NEW_ACS_BINDING_INTERSECTION = "E_EAP_AM_NEW_ACS_BINDING_INTERSECTION";

        public static readonly string E_EAP_AM_DELETING_ATTRIBUTE_IS_PK = "E_EAP_AM_DELETING_ATTRIBUTE_IS_PK";

        public static readonly string E_EAP_AM_USER_ACCOUNT_IS_BASE = "E_EAP_AM_USER_ACCOUNT_IS_BASE";

        public static readonly string E_EAP_AM_USER_IS_OUT_OF_SCOPE_ACS = "E_EAP_AM_USER_IS_OUT_OF_SCOPE_ACS";

        public static readonly string E_EAP_AM_BASE_USER_ACCOUNT_UNBIND_ERROR = "E_EAP_AM_BASE_USER_ACCOUNT_UNBIND_ERROR";

        public static readonly string E_EAP_AM_INCORRECT_BASE_ACCOUNT_SYSTEM = "E_EAP_AM_INCORRECT_BASE_ACCOUNT_SYSTEM";

        public static readonly string E_EAP_AM_UNKNOWN_USER = "E_EAP_AM_UNKNOWN_USER";

        public static readonly string E_EAP_AM_UNKNOWN_ACCOUNT_SYSTEM_BINDING = "E_EAP_AM_UNKNOWN_ACCOUNT_SYSTEM_BINDING";


        /// <summary>
        /// A run of password-related IDs. This class ties no format arguments to them, so whatever
        /// a caller passes in Args goes straight to the base class.
        /// </summary>
        public static readonly string E_EAP_AM_USER_PASSWORD_NOT_FOUND = "E_EAP_AM_USER_PASSWORD_NOT_FOUND";

        public static readonly string E_EAP_AM_USER_PASSWORD_IS_INVALID = "E_EAP_AM_USER_PASSWORD_IS_INVALID";

        public static readonly string E_EAP_AM_USER_PASSWORD_SET_ERROR = "E_EAP_AM_USER_PASSWORD_SET_ERROR";

        public static readonly string E_EAP_AM_USER_PASSWORD_REJECT_ERROR = "E_EAP_AM_USER_PASSWORD_REJECT_ERROR";



        /// <summary>
        /// E_EAP_AM_USER_HAS_TEMP_ACCESS and E_EAP_AM_USER_HAS_NO_TEMP_ACCESS are opposite
        /// conditions under separate keys, so a handler that distinguishes them must compare the
        /// exact ID.
        /// </summary>
        public static readonly string E_EAP_AM_USER_HAS_TEMP_ACCESS = "E_EAP_AM_USER_HAS_TEMP_ACCESS";

        public static readonly string E_EAP_AM_USER_HAS_NO_TEMP_ACCESS = "E_EAP_AM_USER_HAS_NO_TEMP_ACCESS";

        public static readonly string E_EAP_AM_TEMP_ACCESS_USER_IS_LOCKED = "E_EAP_AM_TEMP_ACCESS_USER_IS_LOCKED";

		public static readonly string E_EAP_AM_TEMP_ACCESS_USER_IS_DELETED = "E_EAP_AM_TEMP_ACCESS_USER_IS_DELETED";

        public static readonly string E_EAP_AM_TEMP_ACCESS_IS_NOT_SUPPORTED = "E_EAP_AM_TEMP_ACCESS_IS_NOT_SUPPORTED";

        public static readonly string E_EAP_AM_USER_CHANGE_PASSWORD_WITH_SMARTCARDLOGON = "E_EAP_AM_USER_CHANGE_PASSWORD_WITH_SMARTCARDLOGON";
 
		public static readonly string E_EAP_AM_TEMP_ACCESS_NO_PASSWORD = "E_EAP_AM_TEMP_ACCESS_NO_PASSWORD";


        /// <summary>
        /// A run of IDs about loading and caching follows. They are distinguished only by their
        /// text, for example E_EAP_AM_CACHE_NOT_INITIALIZED versus
        /// E_EAP_AM_CACHE_NOT_INITIALIZED_MOUNT_CS.
        /// </summary>
        public static readonly string E_EAP_AM_STANDALONE_ACS_IS_NOT_LOADED = "E_EAP_AM_STANDALONE_ACS_IS_NOT_LOADED";

		public static readonly string E_EAP_AM_CACHE_NOT_INITIALIZED = "E_EAP_AM_CACHE_NOT_INITIALIZED";

        public static readonly string E_EAP_AM_CACHE_NOT_INITIALIZED_MOUNT_CS = "E_EAP_AM_CACHE_NOT_INITIALIZED_MOUNT_CS";

        /// <summary>
        /// This ID is one of the longest in the catalogue. The class enforces no length limit on
        /// IDs, so any limit would have to come from where the base class or its callers use them.
        /// </summary>
        public static readonly string E_EAP_AM_ACCOUNT_SYSTEM_CONTAINER_SUBTREE_UPDATE_IS_NOT_SUPPORTED = "E_EAP_AM_ACCOUNT_SYSTEM_CONTAINER_SUBTREE_UPDATE_IS_NOT_SUPPORTED";

        public static readonly string E_EAP_AM_ACCOUNT_SYSTEM_CONTAINER_MOVED_ANOTHER_SUBTREE = "E_EAP_AM_ACCOUNT_SYSTEM_CONTAINER_MOVED_ANOTHER_SUBTREE";

        public static readonly string E_EAP_AM_CACHE_CONTAINER_NOT_FOUND = "E_EAP_AM_CACHE_CONTAINER_NOT_FOUND";


		/// <summary>
		/// The final IDs cover deleting ACS entries. A new ID added here needs only a new field
		/// with a matching string, because the constructors accept any string as the ID.
		/// </summary>
		public static readonly string E_EAP_AM_DELETE_ACS_IS_RUNNING = "E_EAP_AM_DELETE_ACS_IS_RUNNING";

        public static readonly string E_EAP_AM_CANNOT_DELETE_PARENT_ACS = "E_EAP_AM_CANNOT_DELETE_PARENT_ACS";

        public static readonly string E_EAP_AM_CANNOT_DELETE_OWNER_ACS = "E_EAP_AM_CANNOT_DELETE_OWNER_ACS";

		public static readonly string E_EAP_AM_CANNOT_INVALID_BINDING_AND_ACS = "E_EAP_AM_CANNOT_INVALID_BINDING_AND_ACS";

    }
}
