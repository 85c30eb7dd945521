using System.Runtime.Serialization;

namespace MelmeLin.Transport
{
    /// <summary>
    /// Типы ошибок.
    /// </summary>
    [DataContract]
    public enum ErrorTypes
    {
        /// <summary>
        /// Нет ошибки.
        /// </summary>
        [EnumMember]
        NoError,
        /// <summary>
        /// Не зарегистрирован пользователь.
        /// </summary>
        [EnumMember]
        UserIsntRegister,
        /// <summary>
        /// Пользователь заблокирован.
        /// </summary>
        [EnumMember]
        UserBlocked,
        /// <summary>
        /// Не найден сертификат пользователя.
        /// </summary>
        [EnumMember]
        UserCertNotFound,
        /// <summary>
        /// Истек срок действия сертификата пользователя.
        /// </summary>
        [EnumMember]
        UserCertExpired,
        /// <summary>
        /// Отмена выполнения команды.
        /// </summary>
        [EnumMember]
        CommandCancel,
        /// <summary>
        /// Пользователь не владеет сертификатом.
        /// </summary>
        [EnumMember]
        UserNotOwnerCert,
        /// <summary>
        /// Метод не найден.
        /// </summary>
        [EnumMember]
        MethodNotFound,
        /// <summary>
        /// Выполнение команды не возможно сейчас.
        /// </summary>
        [EnumMember]
        CommandUnableNow,
        /// <summary>
        /// HTTP-обработчик не доступен.
        /// </summary>
        [EnumMember]
        HttpHandlerNotAvailable,
        /// <summary>
        /// Ошибка на стороне HTTP-обработчика.
        /// </summary>
        [EnumMember]
        HttpHandlerError,
        /// <summary>
        /// Ошибка конфигурации HTTP-обработчика.
        /// </summary>
        [EnumMember]
        HttpHandlerConfigError,
        /// <summary>
        /// Служба движка не доступна.
        /// </summary>
        [EnumMember]
        EngineServiceNotAvailable,
        /// <summary>
        /// Внутрення ошибка службы сервера.
        /// </summary>
        [EnumMember]
        EngineServiceInternalError,
        /// <summary>
        /// Внутренняя ошибка рабочей станции.
        /// </summary>
        [EnumMember]
        ClientInternalError,
        /// <summary>
        /// Ошибка конфигурации - ошибка в расположении обработчиков команд.
        /// </summary>
        [EnumMember]
        HttpHandlerLocationError,
        /// <summary>
        /// Криптографическое хранилище не смонтировано.
        /// </summary>
        [EnumMember]
        CryptoStorageNotMount,
        /// <summary>
        /// Рабочая станция не совместима с сервером по версии протокола.
        /// </summary>
        [EnumMember]
        IncompatibleProtocol,
        /// <summary>
        /// Рабочая станция не поддерживает указанный формат передачи данных.
        /// </summary>
        [EnumMember]
        FormatNotSupported,
        /// <summary>
        /// Служба сервера находится в состоянии "пауза".
        /// </summary>
        [EnumMember]
        EngineServicePaused,
        /// <summary>
        /// Уведомление получено, но не может быть обработано получателем.
        /// </summary>
        [EnumMember]
        NotificationAcceptError,
        /// <summary>
        /// Ошибка проверки мастер ключа в криптографическом хранилище - 
        /// указан неверный пароль.
        /// </summary>
        [EnumMember]
        CryptoStorageMasterKeyInvalid,
        /// <summary>
        /// В криптографическом хранилище мастер ключ находился не активном состоянии - 
        /// ошибка смены пароля. 
        /// </summary>
        [EnumMember]
        MasterKeyIsInactive,
        /// <summary>
        /// Рабочая станция не зарегистрирована на сервере.
        /// </summary>
        [EnumMember]
        WrkStationIsntRegister = 100,
        /// <summary>
        /// Рабочая станция была заблокирована администратором (неактивна).
        /// </summary>
        [EnumMember]
        WrkStationBlocked,
        /// <summary>
        /// Рабочая станция уже настроена (привязана).
        /// </summary>
        [EnumMember]
        WrkStationAlreadyLinked,
        /// <summary>
        /// Рабочая станция не настроена (не привязана).
        /// </summary>
        [EnumMember]
        WrkStationNotLinked
    }
}
