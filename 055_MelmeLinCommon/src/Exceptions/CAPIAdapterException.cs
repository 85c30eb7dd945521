/*
 * Defines one exception type that carries a string ID chosen from the public fields below, plus
 * optional format arguments and an inner exception, all handed unchanged to the EAPLocaleException
 * base. Callers pick a field such as E_EAP_CAPI_TOKEN_NOT_FOUND and pass it as ID to one of the
 * constructors, along with any cause and argument list. The class keeps no state of its own beyond
 * what the base holds. The last constructor lets the type be rebuilt by runtime serialization,
 * which works together with the Serializable attribute.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Exceptions
{
    /// <summary>
    /// The attribute marks the type for runtime serialization. SerializableAttribute is not
    /// inherited from a base class, so each exception subclass must carry it itself for its
    /// instances to cross a serialization boundary.
    /// </summary>
    [Serializable]
    public class CAPIAdapterException : EAPLocaleException
    {
        /// <summary>
        /// Every ID field holds a string equal to its own field name, so the ID text in a thrown
        /// exception points straight back to the field that produced it. The fields are static
        /// readonly rather than const, so they are read at run time and cannot be used as switch
        /// case labels or attribute arguments; compare against them with if statements or when
        /// guards instead.
        /// </summary>
        public static readonly string E_EAP_CAPI_GENERIC = "E_EAP_CAPI_GENERIC";
        public static readonly string E_EAP_CAPI_INIT_ERROR = "E_EAP_CAPI_INIT_ERROR";
        public static readonly string E_EAP_CAPI_CONFIG_FILE_NOT_FOUND = "E_EAP_CAPI_CONFIG_FILE_NOT_FOUND";
        public static readonly string E_EAP_CAPI_APPLET_INIT_NOT_SUPPORTED = "E_EAP_CAPI_APPLET_INIT_NOT_SUPPORTED";
        public static readonly string E_EAP_CAPI_APPLET_NOT_FOUND = "E_EAP_CAPI_APPLET_NOT_FOUND";
        public static readonly string E_EAP_CAPI_APPLET_INIT_ERROR = "E_EAP_CAPI_APPLET_INIT_ERROR";
        public static readonly string E_EAP_CAPI_TOKEN_ENUM_ERROR = "E_EAP_CAPI_TOKEN_ENUM_ERROR";
        public static readonly string E_EAP_CAPI_SUPPORTED_APPLETS_ENUM_ERROR = "E_EAP_CAPI_SUPPORTED_APPLETS_ENUM_ERROR";
        public static readonly string E_EAP_CAPI_SUPPORTED_MODELS_ENUM_ERROR = "E_EAP_CAPI_SUPPORTED_MODELS_ENUM_ERROR";
        public static readonly string E_EAP_CAPI_APPLET_ENUM_ERROR = "E_EAP_CAPI_APPLET_ENUM_ERROR";
        public static readonly string E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND = "E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND";
        public static readonly string E_EAP_CAPI_READER_NOT_FOUND = "E_EAP_CAPI_READER_NOT_FOUND";
        public static readonly string E_EAP_CAPI_CRYPTO_PROVIDER_NOT_FOUND = "E_EAP_CAPI_CRYPTO_PROVIDER_NOT_FOUND";
        public static readonly string E_EAP_CAPI_TOKEN_DEFAULT_CRYPTO_PROVIDER_NOT_FOUND = "E_EAP_CAPI_TOKEN_DEFAULT_CRYPTO_PROVIDER_NOT_FOUND";
        public static readonly string E_EAP_CAPI_TOKEN_DEFAULT_APPLET_NOT_FOUND = "E_EAP_CAPI_TOKEN_DEFAULT_APPLET_NOT_FOUND";
        public static readonly string E_EAP_CAPI_KEY_PAIR_NOT_FOUND = "E_EAP_CAPI_KEY_PAIR_NOT_FOUND";
        public static readonly string E_EAP_CAPI_TOKEN_NOT_FOUND = "E_EAP_CAPI_TOKEN_NOT_FOUND";
        public static readonly string E_EAP_CAPI_TOKEN_IS_LOCKED_ERROR = "E_EAP_CAPI_TOKEN_IS_LOCKED_ERROR";
        public static readonly string E_EAP_CAPI_TOKEN_UNLOCK_CR_ERROR = "E_EAP_CAPI_TOKEN_UNLOCK_CR_ERROR";
        public static readonly string E_EAP_CAPI_NO_APPLETS_FOUND = "E_EAP_CAPI_NO_APPLETS_FOUND";
        public static readonly string E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE = "E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE";
        public static readonly string E_EAP_CAPI_APPLET_DOESNT_HAVE_PKCS11_AUTH_SERVICE = "E_EAP_CAPI_APPLET_DOESNT_HAVE_PKCS11_AUTH_SERVICE";
        public static readonly string E_EAP_CAPI_APPLET_DOESNT_HAVE_INFO_SERVICE = "E_EAP_CAPI_APPLET_DOESNT_HAVE_INFO_SERVICE";
        public static readonly string E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CR = "E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CR";
        public static readonly string E_EAP_CAPI_OPEN_ADMIN_SESSION_CR = "E_EAP_CAPI_OPEN_ADMIN_SESSION_CR";
        public static readonly string E_EAP_CAPI_OPEN_ADMIN_SESSION = "E_EAP_CAPI_OPEN_ADMIN_SESSION";
        public static readonly string E_EAP_CAPI_OPEN_READ_SESSION = "E_EAP_CAPI_OPEN_READ_SESSION";
        public static readonly string E_EAP_CAPI_NO_READERS = "E_EAP_CAPI_NO_READERS";
        public static readonly string E_EAP_CAPI_CHANGE_USER_PIN_FAILED = "E_EAP_CAPI_CHANGE_USER_PIN_FAILED";
        public static readonly string E_EAP_CAPI_GENERATE_RESPONSE_FAILED = "E_EAP_CAPI_GENERATE_RESPONSE_FAILED";
        public static readonly string E_EAP_CAPI_GET_AVAILABLE_PROVIDERS_ERROR = "E_EAP_CAPI_GET_AVAILABLE_PROVIDERS_ERROR";
        public static readonly string E_EAP_CAPI_PKCS12_CONTAINS_NO_CERTIFICATE = "E_EAP_CAPI_PKCS12_CONTAINS_NO_CERTIFICATE";
        public static readonly string E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CHANGING_USER_CREDENTIALS_BY_ADMIN = "E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CHANGING_USER_CREDENTIALS_BY_ADMIN";
        public static readonly string E_EAP_CAPI_PRIORITY_APPLET_NOT_FOUND_BY_PROVIDER = "E_EAP_CAPI_PRIORITY_APPLET_NOT_FOUND_BY_PROVIDER";
        public static readonly string E_EAP_CAPI_APPLET_NOT_FOUND_BY_ID = "E_EAP_CAPI_APPLET_NOT_FOUND_BY_ID";
        public static readonly string E_EAP_CAPI_ENUM_CERT_ERROR = "E_EAP_CAPI_ENUM_CERT_ERROR";
        public static readonly string E_EAP_CAPI_ENUM_KEY_PAIRS_ERROR = "E_EAP_CAPI_ENUM_KEY_PAIRS_ERROR";
        public static readonly string E_EAP_CAPI_ENUM_CONTAINERS_ERROR = "E_EAP_CAPI_ENUM_CONTAINERS_ERROR";
        public static readonly string E_EAP_CAPI_GENERATE_KEY_PAIR_ERROR = "E_EAP_CAPI_GENERATE_KEY_PAIR_ERROR";
        public static readonly string E_EAP_CAPI_GENERATE_KEY_PAIR_WITH_EXPORT_ERROR = "E_EAP_CAPI_GENERATE_KEY_PAIR_WITH_EXPORT_ERROR";
        public static readonly string E_EAP_CAPI_CREATE_CERT_REQUEST_ERROR = "E_EAP_CAPI_CREATE_CERT_REQUEST_ERROR";
        public static readonly string E_EAP_CAPI_SET_CERT_ERROR = "E_EAP_CAPI_SET_CERT_ERROR";
        public static readonly string E_EAP_CAPI_IMPORT_CERT_BACKUP_ERROR = "E_EAP_CAPI_IMPORT_CERT_BACKUP_ERROR";
        public static readonly string E_EAP_CAPI_EXPORT_CERT_BACKUP_ERROR = "E_EAP_CAPI_EXPORT_CERT_BACKUP_ERROR";
        public static readonly string E_EAP_CAPI_GET_CERT_FROM_PKCS12_ERROR = "E_EAP_CAPI_GET_CERT_FROM_PKCS12_ERROR";
        public static readonly string E_EAP_CAPI_EXPORT_KEYS_BACKUP_FROM_PKCS12_ERROR = "E_EAP_CAPI_EXPORT_KEYS_BACKUP_FROM_PKCS12_ERROR";
        public static readonly string E_EAP_CAPI_EXPORT_CERT_ERROR = "E_EAP_CAPI_EXPORT_CERT_ERROR";
        public static readonly string E_EAP_CAPI_DELETE_CONTAINER_ERROR = "E_EAP_CAPI_DELETE_CONTAINER_ERROR";
        public static readonly string E_EAP_CAPI_DELETE_KEY_PAIR_ERROR = "E_EAP_CAPI_DELETE_KEY_PAIR_ERROR";
        public static readonly string E_EAP_CAPI_DELETE_CERT_ERROR = "E_EAP_CAPI_DELETE_CERT_ERROR";
        public static readonly string E_EAP_CAPI_DELETE_ALL_CONTAINERS_ERROR = "E_EAP_CAPI_DELETE_ALL_CONTAINERS_ERROR";
        public static readonly string E_EAP_CAPI_SET_LABEL_ERROR = "E_EAP_CAPI_SET_LABEL_ERROR";
        public static readonly string E_EAP_CAPI_SET_ENFORCE_PIN_CHANGE_ERROR = "E_EAP_CAPI_SET_ENFORCE_PIN_CHANGE_ERROR";
        public static readonly string E_EAP_CAPI_ENUM_DIRS_ERROR = "E_EAP_CAPI_ENUM_DIRS_ERROR";
        public static readonly string E_EAP_CAPI_ENUM_FILES_ERROR = "E_EAP_CAPI_ENUM_FILES_ERROR";
        public static readonly string E_EAP_CAPI_READ_FILE_ERROR = "E_EAP_CAPI_READ_FILE_ERROR";
        public static readonly string E_EAP_CAPI_CREATE_DIR_ERROR = "E_EAP_CAPI_CREATE_DIR_ERROR";
        public static readonly string E_EAP_CAPI_CREATE_FILE_ERROR = "E_EAP_CAPI_CREATE_FILE_ERROR";
        public static readonly string E_EAP_CAPI_DELETE_FILE_ERROR = "E_EAP_CAPI_DELETE_FILE_ERROR";
        public static readonly string E_EAP_CAPI_DELETE_DIR_ERROR = "E_EAP_CAPI_DELETE_DIR_ERROR";
        public static readonly string E_EAP_CAPI_NO_ENROLLED_FINGERS = "E_EAP_CAPI_NO_ENROLLED_FINGERS";
        /// <summary>
        /// Several IDs separate a locked state (token, user PIN, bio, user auth, PUK, DS PIN,
        /// template) from a failed attempt (user auth failed, PUK invalid, template auth failed).
        /// The caller decides which one to raise, since this class does not inspect the condition
        /// itself.
        /// </summary>
        public static readonly string E_EAP_CAPI_USER_PIN_IS_LOCKED = "E_EAP_CAPI_USER_PIN_IS_LOCKED";
        public static readonly string E_EAP_CAPI_USER_BIO_IS_LOCKED = "E_EAP_CAPI_USER_BIO_IS_LOCKED";
        public static readonly string E_EAP_CAPI_UNKNOWN_AUTH_TYPE = "E_EAP_CAPI_UNKNOWN_AUTH_TYPE";
        public static readonly string E_EAP_CAPI_USER_AUTH_IS_LOCKED = "E_EAP_CAPI_USER_AUTH_IS_LOCKED";
        public static readonly string E_EAP_CAPI_FINGERPRINT_READERS_ENUM_ERROR = "E_EAP_CAPI_FINGERPRINT_READERS_ENUM_ERROR";
        public static readonly string E_EAP_CAPI_PUK_IS_LOCKED = "E_EAP_CAPI_PUK_IS_LOCKED";
        public static readonly string E_EAP_CAPI_PUK_IS_INVALID = "E_EAP_CAPI_PUK_IS_INVALID";
        public static readonly string E_EAP_CAPI_DS_PIN_IS_LOCKED = "E_EAP_CAPI_DS_PIN_IS_LOCKED";
        public static readonly string E_EAP_CAPI_USER_AUTH_FAILED = "E_EAP_CAPI_USER_AUTH_FAILED";
        public static readonly string E_EAP_CAPI_CHANGE_ADMIN_PIN_FAILED = "E_EAP_CAPI_CHANGE_ADMIN_PIN_FAILED";
        public static readonly string E_EAP_CAPI_CHANGE_CONTAINER_PIN_FAILED = "E_EAP_CAPI_CHANGE_CONTAINER_PIN_FAILED";
        public static readonly string E_EAP_CAPI_PROVIDER_DOESNT_SUPPORT_CHANGING_CONTAINER_PIN = "E_EAP_CAPI_PROVIDER_DOESNT_SUPPORT_CHANGING_CONTAINER_PIN";
        public static readonly string E_EAP_CAPI_TEMPLATE_NOT_FOUND = "E_EAP_CAPI_TEMPLATE_NOT_FOUND";
        public static readonly string E_EAP_CAPI_TEMPLATE_LOCKED = "E_EAP_CAPI_TEMPLATE_LOCKED";
        public static readonly string E_EAP_CAPI_TEMPLATE_AUTH_FAILED = "E_EAP_CAPI_TEMPLATE_AUTH_FAILED";
        public static readonly string E_EAP_CAPI_GENERIC_TEMPLATE_MATCH_FAILED = "E_EAP_CAPI_GENERIC_TEMPLATE_MATCH_FAILED";
        public static readonly string E_EAP_CAPI_TEMPLATE_NOT_SPECIFIED = "E_EAP_CAPI_TEMPLATE_NOT_SPECIFIED";
        public static readonly string E_EAP_CAPI_CKO_DATA_OBJECT_ENUM_ERROR = "E_EAP_CAPI_CKO_DATA_OBJECT_ENUM_ERROR";
        public static readonly string E_EAP_CAPI_APPLET_DOESNT_HAVE_DATA_OBJECT_SERVICE = "E_EAP_CAPI_APPLET_DOESNT_HAVE_DATA_OBJECT_SERVICE";
        public static readonly string E_EAP_CAPI_CKO_DATA_OBJECT_CREATE_ERROR = "E_EAP_CAPI_CKO_DATA_OBJECT_CREATE_ERROR";
        public static readonly string E_EAP_CAPI_CKO_DATA_OBJECT_DELETE_ERROR = "E_EAP_CAPI_CKO_DATA_OBJECT_DELETE_ERROR";
        public static readonly string E_EAP_CAPI_CKO_DATA_OBJECT_MODIFY_ERROR = "E_EAP_CAPI_CKO_DATA_OBJECT_MODIFY_ERROR";
        public static readonly string E_EAP_CAPI_CKO_DATA_OBJECT_EMPTY_ENUM_CRITERIA = "E_EAP_CAPI_CKO_DATA_OBJECT_EMPTY_ENUM_CRITERIA";
        public static readonly string E_EAP_CAPI_CKO_DATA_OBJECT_NOT_FOUND = "E_EAP_CAPI_CKO_DATA_OBJECT_NOT_FOUND";
        public static readonly string E_EAP_CAPI_CKO_DATA_OBJECT_CREATED_NOT_FOUND = "E_EAP_CAPI_CKO_DATA_OBJECT_CREATED_NOT_FOUND";
        public static readonly string E_EAP_CAPI_CKO_DATA_OBJECT_MODIFY_FOUND_GREATE_ONE = "E_EAP_CAPI_CKO_DATA_OBJECT_MODIFY_FOUND_GREATE_ONE";
        public static readonly string E_EAP_CAPI_LASERBIO_REQUIRES_NORTAVIO_CSP = "E_EAP_CAPI_LASERBIO_REQUIRES_NORTAVIO_CSP";
        public static readonly string E_EAP_CAPI_TOKEN_INCORRECT_PLUGGED = "E_EAP_CAPI_TOKEN_INCORRECT_PLUGGED";
        /// <summary>
        /// The SECUR_LOGON IDs form their own group, separate from the general applet IDs above
        /// even where they sound alike. For example,
        /// E_EAP_CAPI_SECUR_LOGON_PRIORITY_APPLET_NOT_FOUND is a different string from
        /// E_EAP_CAPI_PRIORITY_APPLET_NOT_FOUND_BY_PROVIDER, so a check for one never matches the
        /// other.
        /// </summary>
        public static readonly string E_EAP_CAPI_SECUR_LOGON_APPLET_DOESNT_HAVE_SERVICE = "E_EAP_CAPI_SECUR_LOGON_APPLET_DOESNT_HAVE_SERVICE";
        public static readonly string E_EAP_CAPI_SECUR_LOGON_CREATE_AUTHENTICATOR_ERROR = "E_EAP_CAPI_SECUR_LOGON_CREATE_AUTHENTICATOR_ERROR";
        public static readonly string E_EAP_CAPI_SECUR_LOGON_PRIORITY_APPLET_NOT_FOUND = "E_EAP_CAPI_SECUR_LOGON_PRIORITY_APPLET_NOT_FOUND";
        public static readonly string E_EAP_CAPI_SECUR_LOGON_NO_AUTHENTICATORS = "E_EAP_CAPI_SECUR_LOGON_NO_AUTHENTICATORS";
        public static readonly string E_EAP_CAPI_SECUR_LOGON_AUTHENTICATOR_NOT_FOUND_BY_ID = "E_EAP_CAPI_SECUR_LOGON_AUTHENTICATOR_NOT_FOUND_BY_ID";
        public static readonly string E_EAP_CAPI_SECUR_LOGON_UNKNOWN_PROFILE_TYPE = "E_EAP_CAPI_SECUR_LOGON_UNKNOWN_PROFILE_TYPE";
        public static readonly string E_EAP_CAPI_SECUR_LOGON_GET_PRIORITY_APPLET_FAIL = "E_EAP_CAPI_SECUR_LOGON_GET_PRIORITY_APPLET_FAIL";
        public static readonly string E_EAP_CAPI_SECUR_LOGON_ENUM_FAIL = "E_EAP_CAPI_SECUR_LOGON_ENUM_FAIL";
        public static readonly string E_EAP_CAPI_SECUR_LOGON_CREATE_ACTION_FAIL = "E_EAP_CAPI_SECUR_LOGON_CREATE_ACTION_FAIL";
        public static readonly string E_EAP_CAPI_SECUR_LOGON_UPDATE_ACTION_FAIL = "E_EAP_CAPI_SECUR_LOGON_UPDATE_ACTION_FAIL";
        public static readonly string E_EAP_CAPI_SECUR_LOGON_DELETE_ACTION_FAIL = "E_EAP_CAPI_SECUR_LOGON_DELETE_ACTION_FAIL";
        public static readonly string E_EAP_CAPI_NO_CERTIFICATE_FOUND_IN_PKCS7_FORMAT = "E_EAP_CAPI_NO_CERTIFICATE_FOUND_IN_PKCS7_FORMAT";
        public static readonly string E_EAP_CAPI_NO_KRA_CERTIFICATE_FIT = "E_EAP_CAPI_NO_KRA_CERTIFICATE_FIT";
        public static readonly string E_EAP_CAPI_GET_CERT_BACKUP_FROM_ARCHIVE_FAILED = "E_EAP_CAPI_GET_CERT_BACKUP_FROM_ARCHIVE_FAILED";
        /// <summary>
        /// New IDs can go anywhere in the list, because nothing in this class indexes, enumerates
        /// or orders the fields; only the string value each field holds matters.
        /// </summary>
        public static readonly string E_EAP_CAPI_USER_CANCEL_DS_PIN_SET = "E_EAP_CAPI_USER_CANCEL_DS_PIN_SET";

        /// <summary>
        /// The most general constructor passes ID, the wrapped cause and the format arguments
        /// straight to the base. For a call such as new
        /// CAPIAdapterException(E_EAP_CAPI_READ_FILE_ERROR, ioEx, path), ioEx becomes InnerEx and
        /// Args is a one-element array holding path.
        /// </summary>
        public CAPIAdapterException(string ID, Exception InnerEx, params object[] Args)
            : base(ID, InnerEx, Args)
        {
        }

        /// <summary>
        /// Use this overload when there is no cause to wrap. A literal null as the second argument
        /// matches both this overload and the (string, Exception) one, so the compiler reports an
        /// ambiguous call; cast the null to Exception or to object[] to choose one. A call with
        /// only an ID, as in new CAPIAdapterException(E_EAP_CAPI_NO_READERS), binds to the
        /// single-string overload instead, because C# prefers an exact match to an empty params
        /// expansion.
        /// </summary>
        public CAPIAdapterException(string ID, params object[] Args)
            : base(ID, Args)
        {
        }

        /// <summary>
        /// C# chooses this overload over the params one whenever the second argument is an
        /// Exception and nothing follows it, because a normal-form match beats an expanded params
        /// match. As a result, an exception meant only as a format argument ends up as InnerEx
        /// here. To pass it as an argument instead, put it after a cause in the three-argument
        /// overload or wrap it in an explicit object[].
        /// </summary>
        public CAPIAdapterException(string ID, Exception InnerEx)
            : base(ID, InnerEx)
        {
        }

        /// <summary>
        /// Carries only the ID, for conditions that need neither arguments nor a cause.
        /// </summary>
        public CAPIAdapterException(string ID)
            : base(ID)
        {
        }

        /// <summary>
        /// The serialization runtime calls this constructor, not the code that throws the error, to
        /// rebuild an instance from SerializationInfo. The class adds no fields, so restoring the
        /// base's data is all it has to do. Without it, deserializing this type would have no
        /// matching constructor to call and would fail.
        /// </summary>
        public CAPIAdapterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
