using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Exceptions
{
    /// <summary>
    /// Исключение, срабатывающее при любмх ошибках, которые связаны с бизнес-логикой: 
    /// некорректные действия в зависимости от состояния серверных объектов, запрет действий в многопользовательской
    /// системе и т.п.
    /// </summary>
    [Serializable]
    public class BusinessLogicException : EAPLocaleException
    {
        #region Конструкторы

        /// <summary>
        /// Срабатывает при ошибках, связанных с бизнес-логикой: некорректные действия в зависимости от состояния серверных 
        /// объектов, запрет действий в многопользовательской системе и т.п.
        /// </summary>
        /// <param name="ID">Идентификатор ошибки</param>
        /// <param name="InnerEx">Внутреннее исключение</param>
        /// <param name="Args">Форматные аргументы локализованной ошибки</param>
        public BusinessLogicException(string ID, Exception InnerEx, params object[] Args)
            : base(ID, InnerEx, Args)
        { }

        /// <summary>
        /// Срабатывает при ошибках, связанных с бизнес-логикой: некорректные действия в зависимости от состояния серверных 
        /// объектов, запрет действий в многопользовательской системе и т.п.
        /// </summary>
        /// <param name="ID">Идентификатор ошибки</param>
        /// <param name="Args">Форматные аргументы локализованной ошибки</param>
        public BusinessLogicException(string ID, params object[] Args)
            : base(ID, Args)
        { }

        /// <summary>
        /// Срабатывает при ошибках, связанных с бизнес-логикой: некорректные действия в зависимости от состояния серверных 
        /// объектов, запрет действий в многопользовательской системе и т.п.
        /// </summary>
        /// <param name="ID">Идентификатор ошибки</param>
        /// <param name="InnerEx">Внутреннее исключение</param>
        public BusinessLogicException(string ID, Exception InnerEx)
            : base(ID, InnerEx)
        { }

        /// <summary>
        /// Срабатывает при ошибках, связанных с бизнес-логикой: некорректные действия в зависимости от состояния серверных 
        /// объектов, запрет действий в многопользовательской системе и т.п.
        /// </summary>
        /// <param name="ID">Идентификатор ошибки</param>
        public BusinessLogicException(string ID)
            : base(ID)
        { }

        /// <summary>
        /// Конструктор, необходимый для возможности сериализации объекта BusinessLogicException 
        /// для проброса через WCF/.NET Remoting.
        /// </summary>
        /// <param name="info">Объект для сериализации любого API, точнее говоря коллекция свойство/значение 
        /// для десериализации исключения</param>
        /// <param name="context">Контекст проброса исключения (локальный AppDomain, Remoting, etc.)</param>
        public BusinessLogicException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
        #endregion

        #region Идентификаторы локализованных ошибок
        /// <summary>
        /// NO_BACKUP and HAS_BACKUP describe opposite states; raise the one naming the state that
        /// blocks the requested action, not the state the action expects.
        /// </summary>
        public static readonly string E_EAP_BL_TOKEN_OBJECT_NO_BACKUP = "E_EAP_BL_TOKEN_OBJECT_NO_BACKUP";
        public static readonly string E_EAP_BL_TOKEN_OBJECT_NOT_CERTIFICATE = "E_EAP_BL_TOKEN_OBJECT_NOT_CERTIFICATE";
        public static readonly string E_EAP_BL_TOKEN_OBJECT_HAS_BACKUP = "E_EAP_BL_TOKEN_OBJECT_HAS_BACKUP";
        public static readonly string E_EAP_BL_TOKEN_OBJECT_STATE_NOT_FOR_IMPORT_FORMAT = "E_EAP_BL_TOKEN_OBJECT_STATE_NOT_FOR_IMPORT_FORMAT";

        /// <summary>
        /// These two keys report a failed import or delete of a backup, as distinct from the state
        /// checks above, which reject the action before it runs.
        /// </summary>
        public static readonly string E_EAP_BL_TOKEN_OBJECT_BACKUP_NOT_IMPORTED = "E_EAP_BL_TOKEN_OBJECT_BACKUP_NOT_IMPORTED";
        public static readonly string E_EAP_BL_TOKEN_OBJECT_BACKUP_NOT_DELETED = "E_EAP_BL_TOKEN_OBJECT_BACKUP_NOT_DELETED";

        /// <summary>
        /// The first two keys name specific unsupported kinds, and the third covers any other
        /// object type. These values keep mixed case, so a case-sensitive lookup must use exactly
        /// this spelling.
        /// </summary>
        public static readonly string E_EAP_BL_GetObjectApplets_GroupNotSupported = "E_EAP_BL_GetObjectApplets_GroupNotSupported";
        public static readonly string E_EAP_BL_GetObjectApplets_WorkstationNotSupported = "E_EAP_BL_GetObjectApplets_WorkstationNotSupported";
        public static readonly string E_EAP_BL_GetObjectApplets_ObjectTypeNotSupported = "E_EAP_BL_GetObjectApplets_ObjectTypeNotSupported";

        /// <summary>
        /// These keys carry the IM prefix while living in this class, and the prefix is part of the
        /// string itself. Moving them to another class leaves the key unchanged only if the string
        /// is copied as is.
        /// </summary>
        public static readonly string E_EAP_IM_SSL_CERT_ERROR = "E_EAP_IM_SSL_CERT_ERROR";
        /// <summary>
        /// This is a narrower case of the key above, for when no thumbprint value is given at all.
        /// </summary>
        public static readonly string E_EAP_IM_SSL_CERT_THUMB_NOT_SPECIFIED = "E_EAP_IM_SSL_CERT_THUMB_NOT_SPECIFIED";
        #endregion
    }
}
