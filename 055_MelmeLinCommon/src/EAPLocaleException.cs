/*
 * Defines an exception whose identifier doubles as the key for a localized message. Callers throw
 * it with one of the string constants below plus optional format arguments and an inner exception.
 * Reading Message looks the text up in the shared LocaleMessages instance by the exception's
 * runtime type, that key and the arguments, and falls back to the key when nothing is found. The
 * serialization constructor restores the exception from serialized data.
 */
using System;
using System.Text;
using SYRERIX.Common;
using System.Runtime.Serialization;
namespace MelmeLin.Common
{
[Serializable]
    public class EAPLocaleException:EAPException
    {
        /// <summary>
        /// Each constant's value equals its own name, so the identifier passed to a constructor is
        /// also the lookup key; changing a value changes the key that Message searches for.
        /// </summary>
        public static readonly string E_EAP_HOST_READCONFIGURATION1="E_EAP_HOST_READCONFIGURATION1";
        public static readonly string E_EAP_TYPELOCALIZER_ERROR1="E_EAP_TYPELOCALIZER_ERROR1";
        public static readonly string E_EAP_HOSTCFG_PLATFORMNAME_MISSING = "E_EAP_HOSTCFG_PLATFORMNAME_MISSING";
        public static readonly string E_EAP_HOSTCFG_APPLICATIONNAME_MISSING = "E_EAP_HOSTCFG_APPLICATIONNAME_MISSING";
        public static readonly string E_EAP_DNS_QUERY_FAILED = "E_EAP_DNS_QUERY_FAILED";
        public static readonly string E_EAP_TOO_LARGE_MESSAGE = "E_EAP_TOO_LARGE_MESSAGE";
        public static readonly string E_EAP_CERT_NOT_FOUND_AT_MACHINE_STORAGE = "E_EAP_CERT_NOT_FOUND_AT_MACHINE_STORAGE";
        public static readonly string E_EAP_CERT_NOT_FOUND_AT_USER_STORAGE = "E_EAP_CERT_NOT_FOUND_AT_USER_STORAGE";
        public static readonly string E_EAP_CERT_NOT_FOUND_AT_UNKNOWN_STORAGE = "E_EAP_CERT_NOT_FOUND_AT_UNKNOWN_STORAGE";
public static readonly string E_EAP_CRYPTODEVICE_LICENSE_INVALID_IMPORT_FILE="E_EAP_CRYPTODEVICE_LICENSE_INVALID_IMPORT_FILE";
        public static readonly string E_EAP_CRYPTODEVICE_PACKAGE_INVALID_IMPORT_FILE="E_EAP_CRYPTODEVICE_PACKAGE_INVALID_IMPORT_FILE";
        public static readonly string E_EAP_CERT_FOUND_BY_THUMBPRINT_INVALID = "E_EAP_CERT_FOUND_BY_THUMBPRINT_INVALID";
        public static readonly string E_EAP_CERT_FOUND_BY_ISSUER_INVALID = "E_EAP_CERT_FOUND_BY_ISSUER_INVALID";

        public static readonly string E_EAP_MAINTENANCE_ACTION_PARAMETERS_IS_NULL="E_EAP_MAINTENANCE_ACTION_PARAMETERS_IS_NULL";
        public static readonly string E_EAP_MAINTENANCE_PLAN_PARAMETERS_TYPE_INVALID = "E_EAP_MAINTENANCE_PLAN_PARAMETERS_TYPE_INVALID";
        public static readonly string E_EAP_MAINT_PLAN_PARAMETER_NOT_FOUND = "E_EAP_MAINT_PLAN_PARAMETER_NOT_FOUND";
        public static readonly string E_EAP_MAINT_PLAN_ACCOUNT_SYSTEM_ID_INVALID = "E_EAP_MAINT_PLAN_ACCOUNT_SYSTEM_ID_INVALID";
        public static readonly string E_EAP_MAINT_PLAN_USER_ID_INVALID = "E_EAP_MAINT_PLAN_USER_ID_INVALID";
        public static readonly string E_EAP_MAINT_PLAN_PARAMETER_IS_EMPTY = "E_EAP_MAINT_PLAN_PARAMETER_IS_EMPTY";
        public static readonly string E_EAP_MAINT_PLAN_ACCOUNT_SYSTEM_NOT_FOUND = "E_EAP_MAINT_PLAN_ACCOUNT_SYSTEM_NOT_FOUND";
        public static readonly string E_EAP_MAINT_PLAN_SYNC_OBJECT_NOT_FOUND = "E_EAP_MAINT_PLAN_SYNC_OBJECT_NOT_FOUND";
        public static readonly string E_EAP_MAINT_PLAN_WS_PERIODS_INVALID = "E_EAP_MAINT_PLAN_WS_PERIODS_INVALID";

        public static readonly string E_EAP_MAINT_OPERATION_NOT_FOUND = "E_EAP_MAINT_OPERATION_NOT_FOUND";



        /// <summary>
        /// Every constructor passes the same ID to both of the base class's first two parameters,
        /// and Args is handed on unformatted so that formatting happens later, when Message is
        /// read.
        /// </summary>
        public EAPLocaleException(String ID, Exception InnerEx, params object[] Args) 
            : base(ID, ID, InnerEx, Args) { }
        public EAPLocaleException(String ID, params object[] Args) 
            : base(ID, ID, Args) { }
        public EAPLocaleException(String ID, Exception InnerEx) 
            : base(ID, ID, InnerEx) { }
        public EAPLocaleException(String ID) : base(ID, ID) { }
        /// <summary>
        /// Works together with the Serializable attribute so the exception can be deserialized; all
        /// state is rebuilt by the base class from info.
        /// </summary>
        public EAPLocaleException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Identifiers for one-time-password errors, used exactly like the keys declared above the
        /// constructors.
        /// </summary>
        public static readonly string E_EAP_OTP_IMPORT_ERROR = "E_EAP_OTP_IMPORT_ERROR";
        public static readonly string E_EAP_OTP_INVALID_IMPORT_FILE = "E_EAP_OTP_INVALID_IMPORT_FILE";
        public static readonly string E_EAP_OTP_ANCIENT_SYNC_DATE_TIME = "E_EAP_OTP_ANCIENT_SYNC_DATE_TIME";
        public static readonly string E_EAP_OTP_ALGORITHM_CODE_NOT_FOUND = "E_EAP_OTP_ALGORITHM_CODE_NOT_FOUND"; 



        public override String Message
        {
            get
            {
                // GetType() yields the runtime type, so a subclass has its messages looked up
                // under its own type rather than this class.
                String s = LocaleMessages.GlobalInstance.GetString(this.GetType(), this.ID, this.Args);
                // A null or empty result falls back to the raw ID; for example, an ID with no
                // stored text reads as "E_EAP_DNS_QUERY_FAILED" instead of a blank message.
                if (string.IsNullOrEmpty(s))
                {
                    s = this.ID;
                }
                return s;
            }
        }
    }
}
