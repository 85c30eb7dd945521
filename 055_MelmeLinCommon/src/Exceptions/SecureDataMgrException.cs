/*
 * Declares the exception type for secure-data and crypto-storage failures, along with the string
 * keys that identify them. The keys fall into two groups: operations on stored data, and missing
 * or unmounted crypto settings, master keys and storage. Every key holds a string equal to its
 * field name. Each constructor forwards its arguments unchanged to EAPLocaleException.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Exceptions
{
    /// <summary>
    /// Класс ошибок менеджера защищённых данных
    /// </summary>
    [Serializable]
    public class SecureDataMgrException : EAPLocaleException
    {
        #region Перечень ошибок
        //Ошибки SecureData
        public static readonly string E_EAP_SECUREDATA_REGISTER_FAILED = "E_EAP_SECUREDATA_REGISTER_FAILED";
        /// <summary>
        /// All keys in this file share the E_EAP_SECUREDATA_ prefix, including the crypto-storage
        /// group below. Prefix matching alone cannot separate the two groups.
        /// </summary>
        public static readonly string E_EAP_SECUREDATA_UNREGISTER_FAILED = "E_EAP_SECUREDATA_UNREGISTER_FAILED";
        public static readonly string E_EAP_SECUREDATA_UPDATE_FAILED = "E_EAP_SECUREDATA_UPDATE_FAILED";
        public static readonly string E_EAP_SECUREDATA_GET_FAILED = "E_EAP_SECUREDATA_GET_FAILED";
        public static readonly string E_EAP_SECUREDATA_GET_COUNT_FAILED = "E_EAP_SECUREDATA_GET_COUNT_FAILED";
        public static readonly string E_EAP_SECUREDATA_NOT_EXIST = "E_EAP_SECUREDATA_NOT_EXIST";
        public static readonly string E_EAP_SECUREDATA_ALREADY_DELETED = "E_EAP_SECUREDATA_ALREADY_DELETED";
        //Ошибки CryptoStorage
        public static readonly string E_EAP_SECUREDATA_NO_DEFAULT_CRYPTOSETTING = "E_EAP_SECUREDATA_NO_DEFAULT_CRYPTOSETTING";
        public static readonly string E_EAP_SECUREDATA_NO_CURRENT_MASTERKEY = "E_EAP_SECUREDATA_NO_CURRENT_MASTERKEY";
        public static readonly string E_EAP_SECUREDATA_NO_CRYPTOSETTING = "E_EAP_SECUREDATA_NO_CRYPTOSETTING";
        public static readonly string E_EAP_SECUREDATA_CRYPTOSTORAGE_NOT_MOUNTED = "E_EAP_SECUREDATA_CRYPTOSTORAGE_NOT_MOUNTED";
        #endregion
        #region конструкторы
        /// <summary>
        /// This overload carries both an inner exception and Args to the base class. Passing just
        /// an ID and one Exception selects the two-parameter overload instead.
        /// </summary>
        public SecureDataMgrException(string ID, Exception InnerEx,params object[] Args)
            : base(ID, InnerEx, Args)
        {
        }
        public SecureDataMgrException(string ID, params object[] Args)
            : base(ID, Args)
        {
        }
        public SecureDataMgrException(string ID, Exception InnerEx)
            : base(ID, InnerEx)
        {
        }
        public SecureDataMgrException(string ID)
            : base(ID)
        {
        }
        /// <summary>
        /// This is the deserialization constructor expected for a [Serializable] exception type.
        /// </summary>
        public SecureDataMgrException(SerializationInfo info, StreamingContext context)
            : base(info,context)
        { }
        #endregion
    }
}
