/*
 * Declares the exception type for enrollment-manager failures, along with the string keys that
 * identify each failure. These cover profile configuration, applet handling, permissions and
 * licensing. Each key's value is identical to its field name. The five constructors add no logic
 * of their own and forward ID, inner exception, arguments or serialization data directly to
 * EAPLocaleException, which decides how the key becomes a message. Because the keys are static
 * readonly fields and not constants, their values are set when the type initializes and cannot be
 * used where C# requires compile-time constants.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Exceptions
{
    /// <summary>
    /// Класс ошибок менеджера выпуска
    /// </summary>
    [Serializable]
    public class EnrollMgrException : EAPLocaleException
    {
        #region Перечень ошибок
        /// <summary>
        /// Each value repeats the field name exactly, so a key seen in a log or serialized payload
        /// maps straight back to the field that produced it.
        /// </summary>
        public static readonly string E_EAP_EM_GET_ENROLL_CONTEXT_COMMAND = "E_EAP_EM_GET_ENROLL_CONTEXT_COMMAND";
        /// <summary>
        /// Profile errors come in NO_ and MULTIPLE_ pairs for client, enroll and init profiles,
        /// plus a separate READ_ERROR key for each of those three profile kinds.
        /// </summary>
        public static readonly string E_EAP_EM_CONFIG_ERROR_NO_ENROLL_PROFILE = "E_EAP_EM_CONFIG_ERROR_NO_ENROLL_PROFILE";
        public static readonly string E_EAP_EM_CONFIG_ERROR_MULTIPLE_ENROLL_PROFILE = "E_EAP_EM_CONFIG_ERROR_MULTIPLE_ENROLL_PROFILE";
        public static readonly string E_EAP_EM_CONFIG_ERROR_CHANGE_TOKEN_IS_NOT_PERMITTED = "E_EAP_EM_CONFIG_ERROR_CHANGE_TOKEN_IS_NOT_PERMITTED";
        public static readonly string E_EAP_EM_CONFIG_ERROR_NO_CLIENT_PROFILE = "E_EAP_EM_CONFIG_ERROR_NO_CLIENT_PROFILE";
        public static readonly string E_EAP_EM_CONFIG_ERROR_MULTIPLE_CLIENT_PROFILE = "E_EAP_EM_CONFIG_ERROR_MULTIPLE_CLIENT_PROFILE";
        public static readonly string E_EAP_EM_CONFIG_CLIENT_PROFILE_READ_ERROR = "E_EAP_EM_CONFIG_CLIENT_PROFILE_READ_ERROR";
        public static readonly string E_EAP_EM_CONFIG_ENROLL_PROFILE_READ_ERROR = "E_EAP_EM_CONFIG_ENROLL_PROFILE_READ_ERROR";
        public static readonly string E_EAP_EM_CONFIG_INIT_PROFILE_READ_ERROR = "E_EAP_EM_CONFIG_INIT_PROFILE_READ_ERROR";
        public static readonly string E_EAP_EM_CONFIG_ERROR_NO_INIT_PROFILE = "E_EAP_EM_CONFIG_ERROR_NO_INIT_PROFILE";        
        public static readonly string E_EAP_EM_CONFIG_ERROR_MULTIPLE_INIT_PROFILE = "E_EAP_EM_CONFIG_ERROR_MULTIPLE_INIT_PROFILE";
        public static readonly string E_EAP_EM_UNSUPPORTED_APPLET_TYPE = "E_EAP_EM_UNSUPPORTED_APPLET_TYPE";
        public static readonly string E_EAP_EM_APPLET_TYPE_HAS_NO_INIT_PROFILE = "E_EAP_EM_APPLET_TYPE_HAS_NO_INIT_PROFILE";
        public static readonly string E_EAP_EM_SELF_ENROLL_IS_DISABLED = "E_EAP_EM_SELF_ENROLL_IS_DISABLED";
        public static readonly string E_EAP_EM_TOKEN_HAS_EMPTY_APPLETS = "E_EAP_EM_TOKEN_HAS_EMPTY_APPLETS";
        public static readonly string E_EAP_EM_AUTHENTICATOR_PROVIDER_NOT_FOUND = "E_EAP_EM_AUTHENTICATOR_PROVIDER_NOT_FOUND";
        public static readonly string E_EAP_EM_APPLET_ENROLL_WITH_INIT_ERROR = "E_EAP_EM_APPLET_ENROLL_WITH_INIT_ERROR";
        public static readonly string E_EAP_EM_REPLACE_DISABLED_BY_CLIENT_PROFILE = "E_EAP_EM_REPLACE_DISABLED_BY_CLIENT_PROFILE";
        public static readonly string E_EAP_EM_ENROLL_CRYPTO_DEVICE_DISABLED_BY_CLIENT_PROFILE = "E_EAP_EM_ENROLL_CRYPTO_DEVICE_DISABLED_BY_CLIENT_PROFILE";
        public static readonly string E_EAP_EM_USER_HAS_NO_RIGHTS_TO_ENROLL_TOKEN = "E_EAP_EM_USER_HAS_NO_RIGHTS_TO_ENROLL_TOKEN";
        //Ошибка при проверке лицензии
        public static readonly string E_EAP_EM_USER_LICENSE_ERROR = "E_EAP_EM_USER_LICENSE_ERROR";        

        

        #endregion
        #region конструкторы
        /// <summary>
        /// This overload keeps the underlying failure as the inner exception while also forwarding
        /// Args. Use it when rethrowing and the key expects extra values.
        /// </summary>
        public EnrollMgrException(string ID, Exception InnerEx,params object[] Args)
            : base(ID, InnerEx, Args)
        {
        }
        /// <summary>
        /// new EnrollMgrException(id, ex) resolves to the (ID, InnerEx) overload, not this one,
        /// because the non-expanded form wins overload resolution. To place an Exception into Args,
        /// it must be accompanied by another argument or wrapped in an object array.
        /// </summary>
        public EnrollMgrException(string ID, params object[] Args)
            : base(ID, Args)
        {
        }
        public EnrollMgrException(string ID, Exception InnerEx)
            : base(ID, InnerEx)
        {
        }
        public EnrollMgrException(string ID)
            : base(ID)
        {
        }
        /// <summary>
        /// This is the deserialization constructor required by a [Serializable] exception. Removing
        /// it breaks reconstruction of instances from serialized data.
        /// </summary>
        public EnrollMgrException(SerializationInfo info, StreamingContext context)
            : base(info,context)
        { }
        #endregion
    }
}
