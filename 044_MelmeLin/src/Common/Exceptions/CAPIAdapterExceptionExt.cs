using Aladdin.CAPI;
using MelmeLin.Common.Exceptions;
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Exceptions
{
    /// <summary>
    /// Класс исключения, генерируемого провайдером CAPI.
    /// </summary>
    public class CAPIAdapterExceptionExt : CAPIAdapterException
    {
        #region Статические члены

        /// <summary>Ошибка смены ПИН-кода при синхронизации.</summary>
        public static readonly string E_EAP_CAPI_CHANGE_PIN_FAILED = "E_EAP_CAPI_CHANGE_PIN_FAILED";
        /// <summary>Ошибка установки ПИН-кода при синхронизации.</summary>
        public static readonly string E_EAP_CAPI_SET_PIN_FAILED = "E_EAP_CAPI_SET_PIN_FAILED";
        /// <summary>
        /// Identifier for a failure while reading the journal. Each identifier's value matches its
        /// field name and is passed as ID to the constructors below.
        /// </summary>
        public static readonly string E_EAP_CAPI_READ_JOURNAL = "E_EAP_CAPI_READ_JOURNAL";
        /// <summary>
        /// Identifier for a journal that holds no entries. It is kept separate from
        /// E_EAP_CAPI_READ_JOURNAL so that an empty journal is not reported as a read failure.
        /// </summary>
        public static readonly string E_EAP_CAPI_JOURNAL_EMPTY = "E_EAP_CAPI_JOURNAL_EMPTY";
        /// <summary>Неверный формат журнала.</summary>
        public static readonly string E_EAP_CAPI_BAD_JOURNAL_FORMAT = "E_EAP_CAPI_BAD_JOURNAL_FORMAT";
        /// <summary>
        /// Identifier for a journal cursor that fails validation.
        /// </summary>
        public static readonly string E_EAP_CAPI_JOURNAL_CURSOR_VALIDATION = "E_EAP_CAPI_JOURNAL_CURSOR_VALIDATION";
        /// <summary>Ошибка сериализации контейнера пользователя (не указан PIN-код).</summary>
        public static readonly string E_EAP_CAPI_NEED_MORE_DATA_FOR_SERIALIZATION = "E_EAP_CAPI_NEED_MORE_DATA_FOR_SERIALIZATION";
        /// <summary>
        /// Identifier for a journal service that cannot be reached.
        /// </summary>
        public static readonly string E_EAP_CAPI_JOURNAL_SERVICE_UNAVAILABLE = "E_EAP_CAPI_JOURNAL_SERVICE_UNAVAILABLE";
        /// <summary>
        /// Identifier for an internal failure while parsing a container. It is kept separate from
        /// E_EAP_CAPI_BAD_CONTAINER, which covers a badly formatted container data string.
        /// </summary>
        public static readonly string E_EAP_CAPI_CONTAINER_PARSE_INTERNAL = "E_EAP_CAPI_CONTAINER_PARSE_INTERNAL";
        /// <summary>Ошибка неверный формат строки с данными контейнера</summary>
        public static readonly string E_EAP_CAPI_BAD_CONTAINER = "E_EAP_CAPI_BAD_CONTAINER";
        /// <summary>Ошибка публикации сертификата</summary>
        public static readonly string E_EAP_CAPI_CERT_PUBLISHING_FAILED = "E_EAP_CAPI_CERT_PUBLISHING_FAILED ";

        #endregion





        #region Конструкторы и финализаторы

        /// <summary>
        /// Создает исключение с идентификатором.
        /// </summary>
        /// <param name="ID">Идентификатор ошибки.</param>
        public CAPIAdapterExceptionExt(string ID) : base(ID) { }

        /// <summary>
        /// Создает исключение с идентификатором.
        /// </summary>
        /// <param name="ID">Идентификатор ошибки.</param>
        /// <param name="Args">Список аргументов.</param>
        public CAPIAdapterExceptionExt(string ID, params object[] Args) : base(ID, Args) { }

        /// <summary>
        /// Создает исключение с вложенным исключением.
        /// </summary>
        /// <param name="ID">Идентификатор ошибки.</param>
        /// <param name="InnerEx">Вложенное исключение.</param>
        public CAPIAdapterExceptionExt(string ID, Exception InnerEx) : base(ID, InnerEx) { }

        /// <summary>
        /// Создает исключение на основе потока данных.
        /// </summary>
        /// <param name="info">Информация исключения.</param>
        /// <param name="context">Потоковый контекст.</param>
        public CAPIAdapterExceptionExt(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Создает исключение с вложенным исключением.
        /// </summary>
        /// <param name="ID">Идентификатор ошибки.</param>
        /// <param name="InnerEx">Вложенное исключение.</param>
        /// <param name="Args">Список аргументов.</param>
        public CAPIAdapterExceptionExt(string ID, Exception InnerEx, params object[] Args)
            : base(ID, InnerEx, Args) { }
        
        #endregion
    }
}
