/*
 * Defines an exception type for token-management failures and about seventy string IDs naming its
 * error cases. A caller picks one of these fields and passes it as ID, optionally with an inner
 * exception and format arguments, to one of four constructors. Every constructor passes its
 * arguments unchanged to EAPLocaleException, so this class adds no state or behaviour of its own
 * beyond the ID fields. Every field's value is exactly the text of its own name. That holds for
 * the E_TOKEN_ fields too, so the value follows the field's name and not a fixed prefix.
 */
namespace MelmeLin.Common.Exceptions
{
    using System;
    using System.Security.Permissions;
    using System.Runtime.Serialization;

    using MelmeLin.Common;

    [Serializable]
    public class TokenMgrException : EAPLocaleException
    {
        /// <summary>
        /// Overload example: new TokenMgrException(TokenMgrException.E_EAP_TM_UNKNOWN_TOKEN, "abc")
        /// binds to the params overload with Args = { "abc" }. With a second argument of type
        /// Exception, the call binds to (ID, InnerEx) instead, so the exception becomes InnerEx
        /// rather than a format argument. To pass both, use this overload with the exception
        /// second.
        /// </summary>
        public TokenMgrException(string ID, Exception InnerEx, params object[] Args)
            : base(ID, InnerEx, Args) { }
        public TokenMgrException(string ID, params object[] Args) : base(ID, Args) { }
        public TokenMgrException(string ID, Exception InnerEx)
            : base(ID, InnerEx) { }
        public TokenMgrException(string ID) : base(ID) { }

        /// <summary>
        /// The .NET serialization runtime calls this constructor when it deserializes the
        /// exception. The type is marked [Serializable] so that it can be serialized at all.
        /// </summary>
        public TokenMgrException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        { } 
		
		#region EAP.Common error messages

        /// <summary>
        /// These fields are static readonly rather than const, so callers read each value from this
        /// assembly at run time instead of compiling it in. It also means they can't appear as
        /// constant case labels or in attribute arguments.
        /// </summary>
        public static readonly string E_EAP_TM_INVALID_TOKEN_STATE = "E_EAP_TM_INVALID_TOKEN_STATE";

        /// <summary>
        /// E_EAP_TM_UNKNOWN_TOKEN_TYPE here and E_EAP_TM_UNKNOWN_TOKEN_TYPE_ID further down are
        /// different strings. Code that compares a caught exception's ID must use the exact field
        /// that was raised.
        /// </summary>
        public static readonly string E_EAP_TM_DUPLICATED_TOKEN_TYPE_GLOBAL_ID = "E_EAP_TM_DUPLICATED_TOKEN_TYPE_GLOBAL_ID";
        public static readonly string E_EAP_TM_UNKNOWN_TOKEN_TYPE = "E_EAP_TM_UNKNOWN_TOKEN_TYPE";
        public static readonly string E_EAP_TM_INVALID_TOKEN_TYPE_GLOBAL_ID = "E_EAP_TM_INVALID_TOKEN_TYPE_GLOBAL_ID";
        public static readonly string E_EAP_TM_INVALID_TOKEN_TYPE_NAME = "E_EAP_TM_INVALID_TOKEN_TYPE_NAME";
        public static readonly string E_EAP_TM_INVALID_APPLET_TYPE_GLOBAL_ID = "E_EAP_TM_INVALID_APPLET_TYPE_GLOBAL_ID";
        public static readonly string E_EAP_TM_INVALID_TOKEN_TYPE_ID = "E_EAP_TM_INVALID_TOKEN_TYPE_ID";
        public static readonly string E_EAP_TM_UNSUPPORTED_TOKEN_TYPE_ID = "E_EAP_TM_UNSUPPORTED_TOKEN_TYPE_ID";

        /// <summary>
        /// These fields cover duplicate and invalid identifiers for tokens and applets. Each
        /// duplicate case has its own field rather than one shared duplicate ID.
        /// </summary>
        public static readonly string E_EAP_TM_DUPLICATED_TOKEN_GLOBAL_ID = "E_EAP_TM_DUPLICATED_TOKEN_GLOBAL_ID";
        public static readonly string E_EAP_TM_DUPLICATED_TOKEN_BODY_ID = "E_EAP_TM_DUPLICATED_TOKEN_BODY_ID";
        public static readonly string E_EAP_TM_DUPLICATED_TOKEN_SKZI_ID = "E_EAP_TM_DUPLICATED_TOKEN_SKZI_ID";
        public static readonly string E_EAP_TM_DUPLICATED_APPLET_SERIAL_NUMBER = "E_EAP_TM_DUPLICATED_APPLET_SERIAL_NUMBER";
        public static readonly string E_EAP_TM_INVALID_TOKEN_SERIALNUMBER = "E_EAP_TM_INVALID_TOKEN_SERIALNUMBER";
        public static readonly string E_EAP_TM_INVALID_APPLET_SERIALNUMBER = "E_EAP_TM_INVALID_APPLET_SERIALNUMBER";
        public static readonly string E_EAP_TM_INVALID_TOKEN_NAME = "E_EAP_TM_INVALID_TOKEN_NAME";
        public static readonly string E_EAP_TM_UNKNOWN_TOKEN = "E_EAP_TM_UNKNOWN_TOKEN";
        public static readonly string E_EAP_TM_UNKNOWN_APPLET = "E_EAP_TM_UNKNOWN_APPLET";
        public static readonly string E_EAP_TM_UNKNOWN_USER = "E_EAP_TM_UNKNOWN_USER";
        public static readonly string E_EAP_TM_TOKEN_IS_NOT_ASSIGNED = "E_EAP_TM_TOKEN_IS_NOT_ASSIGNED";
        public static readonly string E_EAP_TM_LINK_USER_IS_DISABLED = "E_EAP_TM_LINK_USER_IS_DISABLED";
        public static readonly string E_EAP_TM_ENROLL_USER_IS_DISABLED = "E_EAP_TM_ENROLL_USER_IS_DISABLED";
        public static readonly string E_EAP_TM_TOKEN_IS_LINKED_TO_ANOTHER_USER = "E_EAP_TM_TOKEN_IS_LINKED_TO_ANOTHER_USER";
        public static readonly string E_EAP_TM_TOKEN_IS_LINKED_TO_ANOTHER_CONTAINER = "E_EAP_TM_TOKEN_IS_LINKED_TO_ANOTHER_CONTAINER";

        public static readonly string E_EAP_TM_INVALID_BODY_ID = "E_EAP_TM_INVALID_BODY_ID";
        public static readonly string E_EAP_TM_INVALID_SKZI_ID = "E_EAP_TM_INVALID_SKZI_ID";
        /// <summary>
        /// E_EAP_TM_INVALID_SZI_ID differs by one letter from E_EAP_TM_INVALID_SKZI_ID on the line
        /// above. Both compile, so choosing the wrong one produces no error.
        /// </summary>
        public static readonly string E_EAP_TM_INVALID_SZI_ID = "E_EAP_TM_INVALID_SZI_ID";
        public static readonly string E_EAP_TM_SKZI_ID_ALREADY_ASSIGNED = "E_EAP_TM_SKZI_ID_ALREADY_ASSIGNED";

        /// <summary>
        /// There are five separate license IDs, split by token, external token, user, family, and
        /// model-or-family.
        /// </summary>
        public static readonly string E_EAP_TM_TOKEN_LICENSE_ERROR = "E_EAP_TM_TOKEN_LICENSE_ERROR";
        public static readonly string E_EAP_TM_EXTERNAL_TOKEN_LICENSE_ERROR = "E_EAP_TM_EXTERNAL_TOKEN_LICENSE_ERROR";
        public static readonly string E_EAP_TM_USER_LICENSE_ERROR = "E_EAP_TM_USER_LICENSE_ERROR";
        public static readonly string E_EAP_TM_TOKEN_FAMILY_LICENSE_ERROR = "E_EAP_TM_TOKEN_FAMILY_LICENSE_ERROR";
        public static readonly string E_EAP_TM_TOKEN_MODEL_OR_FAMILY_LICENSE_ERROR = "E_EAP_TM_TOKEN_MODEL_OR_FAMILY_LICENSE_ERROR";

        public static readonly string E_EAP_TM_TOKEN_OR_APPLET_IS_NULL = "E_EAP_TM_TOKEN_OR_APPLET_IS_NULL";
        public static readonly string E_EAP_TM_INVALID_APPLET_COUNT = "E_EAP_TM_INVALID_APPLET_COUNT";
        public static readonly string E_EAP_TM_UNKNOWN_TOKEN_TYPE_ID = "E_EAP_TM_UNKNOWN_TOKEN_TYPE_ID";
        /// <summary>
        /// E_EAP_TM_INVALID_APPLET_TYPE and E_TOKEN_INVALID_APPLET_TYPE further down have different
        /// values, so they never match each other.
        /// </summary>
        public static readonly string E_EAP_TM_INVALID_APPLET_TYPE = "E_EAP_TM_INVALID_APPLET_TYPE";

        /// <summary>
        /// Fields in this group use the E_TOKEN_ prefix, and their values use that prefix too, not
        /// E_EAP_TM_.
        /// </summary>
        public static readonly string E_TOKEN_ENROLL_POLICY_NOT_FOUND = "E_TOKEN_ENROLL_POLICY_NOT_FOUND";
        public static readonly string E_TOKEN_MULTIPLE_POLICY = "E_TOKEN_MULTIPLE_POLICY";
        public static readonly string E_TOKEN_ENROLL_POLICY_MAX_USER_TOKENS = "E_TOKEN_ENROLL_POLICY_MAX_USER_TOKENS";
        public static readonly string E_TOKEN_ENROLL_POLICY_MAX_UNLOCK_COUNT = "E_TOKEN_ENROLL_POLICY_MAX_UNLOCK_COUNT";
        public static readonly string E_TOKEN_ADMIN_PIN_NOT_FOUND = "E_TOKEN_ADMIN_PIN_NOT_FOUND";
        public static readonly string E_TOKEN_ENROLL_FOREIGN_TOKEN = "E_TOKEN_ENROLL_FOREIGN_TOKEN";
        public static readonly string E_TOKEN_SELF_ENROLL_UNREGISTERED = "E_TOKEN_SELF_ENROLL_UNREGISTERED";
        public static readonly string E_TOKEN_SELF_ENROLL_REGISTERED = "E_TOKEN_SELF_ENROLL_REGISTERED";
        public static readonly string E_TOKEN_SELF_ENROLL_ASSIGNED = "E_TOKEN_SELF_ENROLL_ASSIGNED";
        public static readonly string E_TOKEN_ENROLL_CS_NOT_MOUNTED = "E_TOKEN_ENROLL_CS_NOT_MOUNTED";
        public static readonly string E_TOKEN_INVALID_APPLET_TYPE = "E_TOKEN_INVALID_APPLET_TYPE";


        /// <summary>
        /// E_TOKEN_ALIEN in this group is another value without the E_EAP_TM_ prefix.
        /// </summary>
        public static readonly string E_EAP_TM_UNKNOWN_TOKEN_USER = "E_EAP_TM_UNKNOWN_TOKEN_USER";
        public static readonly string E_EAP_TM_USER_NOT_HAVE_RIGHT_REVOKE_OTHER_USERTOKEN = "E_EAP_TM_USER_NOT_HAVE_RIGHT_REVOKE_OTHER_USERTOKEN";
        public static readonly string E_TOKEN_ALIEN = "E_TOKEN_ALIEN";
        public static readonly string E_EAP_TM_APPLET_UNABLE_TURNOFF_NEEDCHANDECREDENTIALS = "E_EAP_TM_APPLET_UNABLE_TURNOFF_NEEDCHANDECREDENTIALS";

        public static readonly string E_EAP_TM_LOCKED = "E_EAP_TM_LOCKED";

        public static readonly string E_EAP_TM_INVALID_USER_STORE_TOKEN_MODEL_ID = "E_EAP_TM_INVALID_USER_STORE_TOKEN_MODEL_ID";

        /// <summary>
        /// Card-reader IDs repeat the token IDs' names with CARD_READER in place of TOKEN, for
        /// example E_EAP_TM_CARD_READER_IS_NOT_ASSIGNED beside E_EAP_TM_TOKEN_IS_NOT_ASSIGNED. Each
        /// one is a separate string.
        /// </summary>
        public static readonly string E_EAP_TM_UNKNOWN_CARD_READER_TYPE_ID = "E_EAP_TM_UNKNOWN_CARD_READER_TYPE_ID";
        public static readonly string E_EAP_TM_CARD_READER_IS_NOT_ASSIGNED = "E_EAP_TM_CARD_READER_IS_NOT_ASSIGNED";
        public static readonly string E_EAP_TM_CARD_READER_LINK_USER_IS_DISABLED = "E_EAP_TM_CARD_READER_LINK_USER_IS_DISABLED";
        public static readonly string E_EAP_TM_INVALID_CARD_READER_GLOBAL_ID = "E_EAP_TM_INVALID_CARD_READER_GLOBAL_ID";
        public static readonly string E_EAP_TM_INVALID_CARD_READER_STATE = "E_EAP_TM_INVALID_CARD_READER_STATE";
        public static readonly string E_EAP_TM_UNKNOWN_CARD_READER = "E_EAP_TM_UNKNOWN_CARD_READER";
        public static readonly string E_EAP_TM_CARD_READER_IS_LINKED_TO_ANOTHER_USER = "E_EAP_TM_CARD_READER_IS_LINKED_TO_ANOTHER_USER";
        public static readonly string E_EAP_TM_CARD_READER_IS_LINKED_TO_ANOTHER_CONTAINER = "E_EAP_TM_CARD_READER_IS_LINKED_TO_ANOTHER_CONTAINER";

        /// <summary>
        /// To add an ID, declare another public static readonly string whose value repeats its
        /// field name, as every field in this class does.
        /// </summary>
        public static readonly string E_EAP_TM_MSG_TOKEN_PROFILE_NOT_SET = "E_EAP_TM_MSG_TOKEN_PROFILE_NOT_SET";
        public static readonly string E_EAP_TM_APPLET_TYPE_IS_NOT_SUPPORTED_ERROR = "E_EAP_TM_APPLET_TYPE_IS_NOT_SUPPORTED_ERROR";
        public static readonly string E_EAP_TM_APPLET_TYPE_TOKEN_INSTANCE_ERROR = "E_EAP_TM_APPLET_TYPE_TOKEN_INSTANCE_ERROR";
        public static readonly string E_EAP_TM_APPLET_TYPE_INIT_PROFILE_INSTANCE_ERROR = "E_EAP_TM_APPLET_TYPE_INIT_PROFILE_INSTANCE_ERROR";
        public static readonly string E_EAP_TM_APPLET_TYPE_CARD_READER_INSTANCE_ERROR = "E_EAP_TM_APPLET_TYPE_CARD_READER_INSTANCE_ERROR";
        public static readonly string E_EAP_TM_APPLET_TYPE_INIT_PROFILE_FILTER_INSTANCE_ERROR = "E_EAP_TM_APPLET_TYPE_INIT_PROFILE_FILTER_INSTANCE_ERROR";
		
		#endregion
  
    }
}
