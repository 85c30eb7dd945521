/*
 * Defines the exception type thrown for EAP failures, along with the ID strings that callers pass
 * into it. Every constructor that takes a message first runs the message through
 * ExceptionHelper.TerminateMessage. It then hands the result, the ID and any inner exception or
 * extra arguments to the SYRERIXException base. The serialization constructor instead rebuilds an
 * instance from stored data. Each static field is an ID value equal to its own field name, except
 * E_EAP_DDS_ERROR.
 */
using System;
using System.Runtime.Serialization;
using SYRERIX.Common;
using SYRERIX.Common.UI;

namespace MelmeLin.Common
{
    /// <summary>
    /// Общее исключение EAP
    /// </summary>
    [Serializable]
    public class EAPException : SYRERIXException
    {
        /// <summary>
        /// This is the full overload. Only the message is altered before reaching the base; the ID,
        /// the inner exception and Args pass through unchanged.
        /// </summary>
        public EAPException(string msg, string ID, System.Exception InnerEx, params object[] Args)
            :base(ExceptionHelper.TerminateMessage(msg), ID, InnerEx, Args)
        {            
        }

        /// <summary>
        /// This overload is chosen only when the arguments after ID are not a single Exception. For
        /// new EAPException(m, id, ex), the InnerEx overload wins, because a normal-form candidate
        /// beats a params expansion. To send an exception as an argument here, wrap it, as in new
        /// object[] { ex }.
        /// </summary>
        public EAPException(string msg, string ID, params object[] Args)
            : base(ExceptionHelper.TerminateMessage(msg), ID, Args)
        {
        }

        /// <summary>
        /// Use this to keep the causing exception attached without any extra arguments.
        /// </summary>
        public EAPException(string msg, string ID, System.Exception InnerEx)
            : base(ExceptionHelper.TerminateMessage(msg), ID, InnerEx)
        {
        }

        /// <summary>
        /// When nothing follows ID, this overload is preferred over the params one with an empty
        /// array.
        /// </summary>
        public EAPException(string msg, string ID)
            : base(ExceptionHelper.TerminateMessage(msg), ID)
        {
        }

        /// <summary>
        /// Needed for the Serializable attribute to round-trip the exception. The message is read
        /// back from info as stored, so TerminateMessage is not applied a second time.
        /// </summary>
        public EAPException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            
        }

        /// <summary>
        /// The IDs below are plain strings, so code matching an exception's ID depends on the exact
        /// value rather than on the field name. Referencing the field keeps the two in step.
        /// </summary>
        public static readonly String E_EAP_COMPONENT_NOT_RUNNING = "E_EAP_COMPONENT_NOT_RUNNING";

        public static readonly String E_EAP_SERVER_NOT_RUNNING = "E_EAP_SERVER_NOT_RUNNING";

        public static readonly String E_EAP_DATABASE_MANAGER_ERROR = "E_EAP_DATABASE_MANAGER_ERROR";

        public static readonly String E_EAP_AUTHORIZATION_MANAGER_ERROR = "E_EAP_AUTHORIZATION_MANAGER_ERROR";

        public static readonly String E_EAP_AUTHORIZATION_MANAGER_CONTAINER_PERMISSION_ERROR = "E_EAP_AUTHORIZATION_MANAGER_CONTAINER_PERMISSION_ERROR";

        public static readonly String E_EAP_ERROR_CONNECTING_ADMIN = "E_EAP_ERROR_CONNECTING_ADMIN";

        public static readonly String E_EAP_ERROR_CONNECTING_DATABASE = "E_EAP_ERROR_CONNECTING_DATABASE";

        public static readonly String E_EAP_ERROR_INVALID_PROVIDER = "E_EAP_ERROR_INVALID_PROVIDER";

        public static readonly String E_EAP_HOST_UNAVAILABLE = "E_EAP_HOST_UNAVAILABLE";

        public static readonly String E_EAP_INTERNAL_ERROR = "E_EAP_INTERNAL_ERROR";

        public static readonly String E_EAP_NO_CONFIG_PARAMETER = "E_EAP_NO_CONFIG_PARAMETER";

        public static readonly String E_EAP_READCONFIGURATION = "E_EAP_READCONFIGURATION";

        public static readonly String E_EAP_WRITECONFIGURATION = "E_EAP_WRITECONFIGURATION";

        public static readonly String E_EAP_CRYPTOGRAPHY_ERROR = "E_EAP_CRYPTOGRAPHY_ERROR";

        public static readonly String E_EAP_CRYPTOGRAPHIC_MANAGER_ERROR = "E_EAP_CRYPTOGRAPHIC_MANAGER_ERROR";

        public static readonly String E_EAP_MAINTENANCE_MANAGER_ERROR = "E_EAP_MAINTENANCE_MANAGER_ERROR";

        public static readonly String E_EAP_LOG_ROTATION_ERROR = "E_EAP_LOG_ROTATION_ERROR";

        public static readonly String E_EAP_BUSINESS_LOGIC_ERROR = "E_EAP_BUSINESS_LOGIC_ERROR";

        public static readonly String E_EAP_INVALID_SQL_TRANSACTION = "E_EAP_INVALID_SQL_TRANSACTION";

        public static readonly String E_EAP_AGENT_ERROR = "E_EAP_AGENT_ERROR";

        public static readonly String E_EAP_ACTIVE_DIRECTORY_MANAGER_ERROR = "E_EAP_ACTIVE_DIRECTORY_MANAGER_ERROR";

        public static readonly String E_EAP_INTEGRATION_MANAGER_ERROR = "E_EAP_INTEGRATION_MANAGER_ERROR";

        /// <summary>
        /// The three licence IDs share a prefix but are distinct values, so a check for one does
        /// not match the others.
        /// </summary>
        public static readonly String E_EAP_INVALID_LICENSE = "E_EAP_INVALID_LICENSE";
        
        public static readonly String E_EAP_INVALID_LICENSE_FEATURE = "E_EAP_INVALID_LICENSE_FEATURE";

        public static readonly String E_EAP_INVALID_LICENSE_TYPE = "E_EAP_INVALID_LICENSE_TYPE";

        public static readonly String E_EAP_CERTIFICATE_NOT_VALID = "E_EAP_CERTIFICATE_NOT_VALID";

        public static readonly String E_EAP_CERTIFICATE_NOT_CONTAINS_EKU = "E_EAP_CERTIFICATE_NOT_CONTAINS_EKU";

        public static readonly String E_EAP_CRYPTOGRAPHY_PIN_CANCEL = "E_EAP_CRYPTOGRAPHY_PIN_CANCEL";

        public static readonly String E_EAP_CRYPTOGRAPHY_CERT_NOT_FOUND = "E_EAP_CRYPTOGRAPHY_CERT_NOT_FOUND";

        public static readonly String E_EAP_CRYPTOGRAPHY_IMPORT_KEY_FAILED = "E_EAP_CRYPTOGRAPHY_IMPORT_KEY_FAILED";

        public static readonly String E_EAP_CRYPTOGRAPHY_CHECK_CONTROL_BLOB_FAILED = "E_EAP_CRYPTOGRAPHY_CHECK_CONTROL_BLOB_FAILED";

        public static readonly String E_EAP_CRYPTOGRAPHY_SUB_MASTER_KEY_ABSENT = "E_EAP_CRYPTOGRAPHY_SUB_MASTER_KEY_ABSENT";

        /// <summary>
        /// Unlike its neighbours, this field is not readonly and can be reassigned at run time. Its
        /// value also differs from its name, so an ID test must compare with
        /// "E_EAP_DDS_PROXY_ERROR" or with the field itself.
        /// </summary>
        public static String E_EAP_DDS_ERROR = "E_EAP_DDS_PROXY_ERROR";

        public static readonly String E_EAP_MASTER_KEY_UTILS_ERROR = "E_EAP_MASTER_KEY_UTILS_ERROR";

        public static readonly String E_EAP_MASTER_KEY_INVALID_DATA = "E_EAP_MASTER_KEY_INVALID_DATA";

        public static readonly String E_EAP_DELEGATION_ERROR = "E_EAP_DELEGATION_ERROR";

        public static readonly String E_EAP_CHECK_CONTAINER_PERMISSION_ERROR = "E_EAP_CHECK_CONTAINER_PERMISSION_ERROR";

        public static readonly string E_EAP_USER_PASSWORD_AUTH_FAILED = "E_EAP_USER_PASSWORD_AUTH_FAILED";

        public static readonly string E_EAP_ERROR_WORKSTATION_COUNT = "E_EAP_ERROR_WORKSTATION_COUNT";

        /// <summary>
        /// These mount and unmount IDs are separate values; a handler that needs all of them must
        /// list each one.
        /// </summary>
        public static readonly String E_EAP_CRYPTOSTORAGE_UNMOUNT = "E_EAP_CRYPTOSTORAGE_UNMOUNT";

        public static readonly String E_EAP_CRYPTOSTORAGE_ALREADY_MOUNT = "E_EAP_CRYPTOSTORAGE_ALREADY_MOUNT";

        public static readonly String E_EAP_CRYPTOSTORAGE_ALREADY_UNMOUNT = "E_EAP_CRYPTOSTORAGE_ALREADY_UNMOUNT";

		public static readonly String E_EAP_WORKSTATION_NOT_FOUND_ERROR = "E_EAP_WORKSTATION_NOT_FOUND_ERROR";

		public static readonly String E_EAP_WORKSTATION_LOCKED_ERROR = "E_EAP_WORKSTATION_LOCKED_ERROR";

		public static readonly String E_EAP_USER_NOT_FOUND_ERROR = "E_EAP_USER_NOT_FOUND_ERROR";

		public static readonly String E_EAP_USER_LOCKED_ERROR = "E_EAP_USER_LOCKED_ERROR";

		public static readonly String E_EAP_USER_ISNT_AUTHORIZED = "E_EAP_USER_ISNT_AUTHORIZED";

		public static readonly String E_EAP_USER_SETTINGS_ERROR = "E_EAP_USER_SETTINGS_ERROR";

		public static readonly String E_EAP_USER_CERT_NOT_FOUND = "E_EAP_USER_CERT_NOT_FOUND";

		public static readonly String E_EAP_USER_CERT_EXPIRED = "E_EAP_USER_CERT_EXPIRED";

		public static readonly String E_EAP_ACCEPT_OPERATION_NOTIFICATION_ERROR = "E_EAP_ACCEPT_OPERATION_NOTIFICATION_ERROR";

		public static readonly String E_EAP_CRYPTOSTORAGE_MASTER_KEY_INVALID = "E_EAP_CRYPTOSTORAGE_MASTER_KEY_INVALID";

		public static readonly String E_EAP_MASTER_KEY_IS_INACTIVE = "E_EAP_MASTER_KEY_IS_INACTIVE";

		public static readonly String E_EAP_WORKSTATION_ID_IS_NOT_DEFINED = "E_EAP_WORKSTATION_ID_IS_NOT_DEFINED";

		/// <summary>
		/// The trailing 1 is part of both the name and the value, and must be kept as it stands
		/// when matching.
		/// </summary>
		public static readonly String E_EAP_PROTOCOL_IS_NOT_SUPPORTED1 = "E_EAP_PROTOCOL_IS_NOT_SUPPORTED1";

		/// <summary>
		/// The client timeout, general and connection IDs are distinct strings; none is a
		/// prefix-match target for the others.
		/// </summary>
		public static readonly String E_EAP_CLIENT_TIMEOUT_ERROR = "E_EAP_CLIENT_TIMEOUT_ERROR";

		public static readonly String E_EAP_CLIENT_ERROR = "E_EAP_CLIENT_ERROR";

		public static readonly String E_EAP_CLIENT_CONN_ERROR = "E_EAP_CLIENT_CONN_ERROR";

    }
}
