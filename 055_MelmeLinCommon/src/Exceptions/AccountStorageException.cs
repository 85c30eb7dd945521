using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Exceptions
{
    /// <summary>
    /// Исключение, генерируемое в случае внутренних ошибок хранилища учётных записей 
    /// (в данной реализации учётки находятся в БД и в Microsoft Active Directory). 
    /// </summary>
    [Serializable]
    public class AccountStorageException : EAPLocaleException
    {
        #region Конструкторы
        /// <summary>
        /// Срабатывает при внутренней ошибке в хранилище учётных записей
        /// </summary>
        /// <param name="ID">Идентификатор ошибки</param>
        /// <param name="InnerEx">Внутреннее исключение: для сборки стека для отладки</param>
        /// <param name="Args">Форматные аргументы для локализованной ошибки</param>
        public AccountStorageException(string ID, Exception InnerEx, params object[] Args)
            : base(ID, InnerEx, Args)
        { }

        /// <summary>
        /// Срабатывает при внутренней ошибке в хранилище учётных записей
        /// </summary>
        /// <param name="ID">Идентификатор ошибки</param>
        /// <param name="Args">Форматные аргументы для локализованной ошибки</param>
        public AccountStorageException(string ID, params object[] Args)
            : base(ID, Args)
        { }

        /// <summary>
        /// Срабатывает при внутренней ошибке в хранилище учётных записей
        /// </summary>
        /// <param name="ID">Идентификатор ошибки</param>
        /// <param name="InnerEx">Внутреннее исключение: для сборки стека для отладки</param>
        public AccountStorageException(string ID, Exception InnerEx)
            : base(ID, InnerEx)
        { }

        /// <summary>
        /// Срабатывает при внутренней ошибке в хранилище учётных записей
        /// </summary>
        /// <param name="ID">Идентификатор ошибки</param>
        public AccountStorageException(string ID)
            : base(ID)
        { }

        /// <summary>
        /// Конструктор, необходимый для возможности сериализации объекта AccountStorageException 
        /// для проброса через WCF/.NET Remoting.
        /// </summary>
        /// <param name="info">Объект для сериализации любого API, точнее говоря коллекция свойство/значение 
        /// для десериализации исключения</param>
        /// <param name="context">Контекст проброса исключения (локальный AppDomain, Remoting, etc.)</param>
        public AccountStorageException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        #endregion

        #region Идентификаторы локализованных ошибок
        /// <summary>
        /// Each value repeats its field name, and it is the string, not the field name, that
        /// reaches the base constructor as ID. When renaming a field, change both together, or the
        /// new name will carry the old key.
        /// </summary>
        public static readonly string E_EAP_AM_SM_USER_BY_ID_GET_ERROR = "E_EAP_AM_SM_USER_BY_ID_GET_ERROR";
        public static readonly string E_EAP_AM_SM_USER_BY_ACCOUNT_NAME_GET_ERROR = "E_EAP_AM_SM_USER_BY_ACCOUNT_NAME_GET_ERROR";

        /// <summary>
        /// These three keys are kept apart so the message can name which query failed: a full list,
        /// a single page, or only the count.
        /// </summary>
        public static readonly string E_EAP_AM_SM_USER_LIST_ERROR = "E_EAP_AM_SM_USER_LIST_ERROR";
        public static readonly string E_EAP_AM_SM_USER_PAGED_LIST_ERROR = "E_EAP_AM_SM_USER_PAGED_LIST_ERROR";
        public static readonly string E_EAP_AM_SM_USER_COUNT_GET_ERROR = "E_EAP_AM_SM_USER_COUNT_GET_ERROR";
        
        public static readonly string E_EAP_AM_SM_USER_GET_BY_SID_ERROR = "E_EAP_AM_SM_USER_GET_BY_SID_ERROR";

        /// <summary>
        /// Creating a user and creating a user account have separate keys, so a failure in one step
        /// is not reported as a failure in the other.
        /// </summary>
        public static readonly string E_EAP_AM_SM_USER_CREATE_ERROR = "E_EAP_AM_SM_USER_CREATE_ERROR";
        public static readonly string E_EAP_AM_SM_USER_ACCOUNT_CREATE_ERROR = "E_EAP_AM_SM_USER_ACCOUNT_CREATE_ERROR";
        public static readonly string E_EAP_AM_SM_USER_ACCOUNT_DELETE_ERROR = "E_EAP_AM_SM_USER_ACCOUNT_DELETE_ERROR";
        public static readonly string E_EAP_AM_SM_USER_UPDATE_ERROR = "E_EAP_AM_SM_USER_UPDATE_ERROR";
        public static readonly string E_EAP_AM_SM_USER_LOCK_UNLOCK_ERROR = "E_EAP_AM_SM_USER_LOCK_UNLOCK_ERROR";
        /// <summary>
        /// Unlike the *_ERROR keys around it, this key names a state rather than a failed
        /// operation. It fits the ID-only or ID-and-Args constructors, which take no inner
        /// exception.
        /// </summary>
        public static readonly string E_EAP_AM_SM_USER_IS_NOT_REGISTERED = "E_EAP_AM_SM_USER_IS_NOT_REGISTERED";

        public static readonly string E_EAP_AM_SM_USER_DELETE_ERROR = "E_EAP_AM_SM_USER_DELETE_ERROR";
                
        /// <summary>
        /// These are static readonly fields, not const. Their values are read at run time, so
        /// assemblies that reference them see a changed value without being rebuilt. The same rule
        /// means they cannot be used as switch case labels or attribute arguments.
        /// </summary>
        public static readonly string E_EAP_AM_SM_WS_LIST_ERROR = "E_EAP_AM_SM_WS_LIST_ERROR";
        public static readonly string E_EAP_AM_SM_WS_COUNT_GET_ERROR = "E_EAP_AM_SM_WS_COUNT_GET_ERROR";
        public static readonly string E_EAP_AM_SM_WS_LOCKED_COUNT_GET_ERROR = "E_EAP_AM_SM_WS_LOCKED_COUNT_GET_ERROR";
        
        public static readonly string E_EAP_AM_SM_WS_BY_SIDS_LIST_ERROR = "E_EAP_AM_SM_WS_BY_SIDS_LIST_ERROR";

        public static readonly string E_EAP_AM_SM_WS_GET_BY_SID_ERROR = "E_EAP_AM_SM_WS_GET_BY_SID_ERROR";
        public static readonly string E_EAP_AM_SM_WS_GET_BY_ID_ERROR = "E_EAP_AM_SM_WS_GET_BY_ID_ERROR";

        public static readonly string E_EAP_AM_SM_WS_BY_CONTAINER_LIST_ERROR = "E_EAP_AM_SM_WS_BY_CONTAINER_LIST_ERROR";

        public static readonly string E_EAP_AM_SM_WS_CREATE_ERROR = "E_EAP_AM_SM_WS_CREATE_ERROR";
        public static readonly string E_EAP_AM_SM_WS_UPDATE_ERROR = "E_EAP_AM_SM_WS_UPDATE_ERROR";
        /// <summary>
        /// Two not-registered keys exist for WS, one for lookup by ID and one general; keep them
        /// distinct so the message matches how the lookup was made.
        /// </summary>
        public static readonly string E_EAP_AM_SM_WS_ID_IS_NOT_REGISTERED = "E_EAP_AM_SM_WS_ID_IS_NOT_REGISTERED";
        public static readonly string E_EAP_AM_SM_WS_IS_NOT_REGISTERED = "E_EAP_AM_SM_WS_IS_NOT_REGISTERED";

        public static readonly string E_EAP_AM_SM_WS_DELETE_ERROR = "E_EAP_AM_SM_WS_DELETE_ERROR";
        public static readonly string E_EAP_AM_SM_WS_LOCK_ERROR = "E_EAP_AM_SM_WS_LOCK_ERROR";
        

        public static readonly string E_EAP_AM_SM_USER_BY_SIDS_LIST_ERROR = "E_EAP_AM_SM_USER_BY_SIDS_LIST_ERROR";
        public static readonly string E_EAP_AM_SM_USER_BY_CONTAINER_LIST_ERROR = "E_EAP_AM_SM_USER_BY_CONTAINER_LIST_ERROR";

        public static readonly string E_EAP_AM_SM_AD_CACHE_UPDATE_ERROR = "E_EAP_AM_SM_AD_CACHE_UPDATE_ERROR";

        public static readonly string E_EAP_AM_UNACTIVE_USER_LIST_ERROR = "E_EAP_AM_UNACTIVE_USER_LIST_ERROR";
        public static readonly string E_EAP_AM_UNACTIVE_WS_LIST_ERROR = "E_EAP_AM_UNACTIVE_WS_LIST_ERROR";

        public static readonly string E_EAP_AM_INVALID_DAYS_COUNT = "E_EAP_AM_INVALID_DAYS_COUNT";

        /// <summary>
        /// These three keys describe link states rather than failed calls: already linked, not
        /// linked, and a standalone user found.
        /// </summary>
        public static readonly string E_EAP_AM_SM_USER_ACCOUNT_IS_ALREADY_LINKED = "E_EAP_AM_SM_USER_ACCOUNT_IS_ALREADY_LINKED";
        public static readonly string E_EAP_AM_SM_USER_ACCOUNT_STANDALONE_USER_FOUND = "E_EAP_AM_SM_USER_ACCOUNT_STANDALONE_USER_FOUND";
        public static readonly string E_EAP_AM_SM_USER_ACCOUNT_IS_NOT_LINKED = "E_EAP_AM_SM_USER_ACCOUNT_IS_NOT_LINKED";

        public static readonly string E_EAP_AM_DELEGATE_CONRTOL_EMPTY_NAME = "E_EAP_AM_DELEGATE_CONRTOL_EMPTY_NAME";
        public static readonly string E_EAP_AM_DELEGATE_CONRTOL_EMPTY_OPERATIONS = "E_EAP_AM_DELEGATE_CONRTOL_EMPTY_OPERATIONS";

        #endregion
    }
}
