/*
 * Declares the exception type for security-token-service failures, along with the keys that name
 * each failure. The keys cover service start and stop, initialization and certificates,
 * workstation registration, and user authentication. Every key's value equals its field name. All
 * constructors forward their arguments directly to EAPLocaleException, which owns the ID, inner
 * exception and formatting arguments. The two _FORMAT keys are the only ones documented as taking
 * positional values.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Exceptions
{
    /// <summary>
    /// Класс EAP ошибок
    /// </summary>
    [Serializable]
    public class StsMgrException : EAPLocaleException
    {
        #region Перечень ошибок
        //Ошибки старта и остановки сервиса
        public static readonly string E_EAP_STS_START_FAILED = "E_EAP_STS_START_FAILED";
        /// <summary>
        /// These keys are static readonly, not const, so switch statements over them need if/else
        /// or pattern checks rather than case labels.
        /// </summary>
        public static readonly string E_EAP_STS_STOP_FAILED = "E_EAP_STS_STOP_FAILED";
        //Ошибки инициализации
        public static readonly string E_EAP_STS_NO_CERT = "E_EAP_STS_NO_CERT";
        public static readonly string E_EAP_STS_CERT_ISNOT_VALID = "E_EAP_STS_CERT_ISNOT_VALID";
        public static readonly string E_EAP_STS_ALREADY_INITIALIZED = "E_EAP_STS_ALREADY_INITIALIZED";
        //Ошибки регистрации рабочей станции
        public static readonly string E_EAP_STS_NO_AUTH = "E_EAP_STS_NO_AUTH";
        public static readonly string E_EAP_STS_SERVER_NOT_READY = "E_EAP_STS_SERVER_NOT_READY";
        public static readonly string E_EAP_STS_INVALID_LICENSE = "E_EAP_STS_INVALID_LICENSE";
        public static readonly string E_EAP_STS_WORKSTATION_NOT_REGISTERED = "E_EAP_STS_WORKSTATION_NOT_REGISTERED";
        public static readonly string E_EAP_STS_WORKSTATION_ACCOUNT_SYSTEM_NOT_FOUND = "E_EAP_STS_WORKSTATION_ACCOUNT_SYSTEM_NOT_FOUND";
        /// <summary>
        /// Values for the _FORMAT keys reach the base class only through an overload that takes
        /// Args. Supply the SID first and the name second; reversing them swaps the %1 and %2
        /// values.
        /// </summary>
        public static readonly string E_EAP_STS_WORKSTATION_NOT_REGISTERED_FORMAT = "E_EAP_STS_WORKSTATION_NOT_REGISTERED_FORMAT"; //%1 - WorkstaionSID, %2 - WorkstationName
        public static readonly string E_EAP_STS_AUTOREGISTERED_WORKSTATION_FAILED = "E_EAP_STS_AUTOREGISTERED_WORKSTATION_FAILED";
        public static readonly string E_EAP_STS_WORKSTATION_LOCKED_FORMAT = "E_EAP_STS_WORKSTATION_LOCKED_FORMAT"; //%1 - WorkstationSID, %2 - WorkstationName

        /// <summary>
        /// These two keys start with E_EAP_WORKSTATION_STS_ instead of E_EAP_STS_, so filtering on
        /// the E_EAP_STS_ prefix would miss them.
        /// </summary>
        public static readonly string E_EAP_WORKSTATION_STS_SID_NOT_FOUND = "E_EAP_WORKSTATION_STS_SID_NOT_FOUND";
        public static readonly string E_EAP_WORKSTATION_STS_SID_INCORRECT_FORMAT = "E_EAP_WORKSTATION_STS_SID_INCORRECT_FORMAT";
        //Ошибки аутентификации
        public static readonly string E_EAP_STS_CLIENT_PROTOCOL_NOT_SUPPORTED = "E_EAP_STS_CLIENT_PROTOCOL_NOT_SUPPORTED";
        public static readonly string E_EAP_STS_INCORRECT_LOGIN_FORMAT = "E_EAP_STS_INCORRECT_LOGIN_FORMAT";
        public static readonly string E_EAP_STS_WRONG_USERPASSWORD = "E_EAP_STS_WRONG_USERPASSWORD";
        public static readonly string E_EAP_STS_USER_IS_LOCKED = "E_EAP_STS_USER_IS_LOCKED";
        public static readonly string E_EAP_STS_ENDPOINT_NOT_FOUND = "E_EAP_STS_ENDPOINT_NOT_FOUND";        
        #endregion       

        #region конструкторы
        /// <summary>
        /// A call with an ID and a lone Exception binds to the (ID, InnerEx) overload. Use this one
        /// when both an inner exception and format arguments must be passed on.
        /// </summary>
        public StsMgrException(string ID, Exception InnerEx,params object[] Args)
            : base(ID, InnerEx, Args)
        {
        }
        public StsMgrException(string ID, params object[] Args)
            : base(ID, Args)
        {
        }
        public StsMgrException(string ID, Exception InnerEx)
            : base(ID, InnerEx)
        {
        }
        public StsMgrException(string ID)
            : base(ID)
        {
        }
        /// <summary>
        /// This is the deserialization constructor needed to rebuild this [Serializable] exception
        /// from serialized data.
        /// </summary>
        public StsMgrException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
        #endregion
    }
}
