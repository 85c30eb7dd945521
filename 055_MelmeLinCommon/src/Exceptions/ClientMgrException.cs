/*
 * Declares the exception type for client-manager failures, along with the string keys that
 * identify each failure. Every key field holds a string equal to its own field name. Every
 * constructor passes its arguments unchanged to EAPLocaleException, so any message text or
 * formatting is handled by that base class. A caller picks a key, then throws with a constructor
 * that matches whether it has an inner exception, extra arguments, or both.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Exceptions
{
    /// <summary>
    /// Класс ошибок менеджера клиентов
    /// </summary>
    [Serializable]
    public class ClientMgrException : EAPLocaleException
    {
        #region Перечень ошибок
        /// <summary>
        /// The keys are static readonly rather than const, so they cannot be used as switch case
        /// labels or attribute arguments and must be compared with equality checks.
        /// </summary>
        public static readonly string E_EAP_CM_USER_NOT_HAVE_RIGTH_REVOKE = "E_EAP_CM_USER_NOT_HAVE_RIGTH_REVOKE";
        public static readonly string E_EAP_CM_USER_NOT_HAVE_RIGTH_PHYSICAL_UNLOCK = "E_EAP_CM_USER_NOT_HAVE_RIGTH_PHYSICAL_UNLOCK";
        public static readonly string E_EAP_CM_USER_NOT_HAVE_RIGTH_AUTO_PHYSICAL_UNLOCK = "E_EAP_CM_USER_NOT_HAVE_RIGTH_AUTO_PHYSICAL_UNLOCK";
        public static readonly string E_EAP_CM_USER_NOT_HAVE_RIGTH_LOCK = "E_EAP_CM_USER_NOT_HAVE_RIGTH_LOCK";
        public static readonly string E_EAP_CM_USER_NOT_HAVE_RIGHT_REPLACE = "E_EAP_CM_USER_NOT_HAVE_RIGHT_REPLACE";
        public static readonly string E_EAP_CM_TOKEN_NOT_ASSIGN_TO_USER = "E_EAP_CM_TOKEN_NOT_ASSIGN_TO_USER";
        public static readonly string E_EAP_CM_SSL_CERT_ERROR = "E_EAP_CM_SSL_CERT_ERROR";
        public static readonly string E_EAP_CM_SSL_CERT_THUMB_NOT_SPECIFIED = "E_EAP_CM_SSL_CERT_THUMB_NOT_SPECIFIED";
        public static readonly string E_EAP_CM_CERT_SEARCH_ERROR_FORMAT = "E_EAP_CM_CERT_SEARCH_ERROR_FORMAT";
        public static readonly string E_EAP_CM_USER_SESSION_NOT_OPENED = "E_EAP_CM_USER_SESSION_NOT_OPENED";
        public static readonly string E_EAP_CM_USER_NOT_HAVE_RIGHT_ASSIGN_CARD_READER = "E_EAP_CM_USER_NOT_HAVE_RIGHT_ASSIGN_CARD_READER";
        #endregion
        #region конструкторы
        /// <summary>
        /// A call with only an ID and one Exception binds to the (ID, InnerEx) overload, not this
        /// one. C# prefers the normal form over the expanded params form, so an exception passed
        /// alone never lands in Args.
        /// </summary>
        public ClientMgrException(string ID, Exception InnerEx,params object[] Args)
            : base(ID, InnerEx, Args)
        {
        }
        public ClientMgrException(string ID, params object[] Args)
            : base(ID, Args)
        {
        }
        public ClientMgrException(string ID, Exception InnerEx)
            : base(ID, InnerEx)
        {
        }
        public ClientMgrException(string ID)
            : base(ID)
        {
        }
        /// <summary>
        /// This is the deserialization constructor for the [Serializable] type. Without it,
        /// instances cannot be rebuilt from serialized data.
        /// </summary>
        public ClientMgrException(SerializationInfo info, StreamingContext context)
            : base(info,context)
        { }
        #endregion
    }
}
