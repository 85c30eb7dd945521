using System.ComponentModel;
using System.Runtime.Serialization;
using MelmeLin.Common.Localization;
namespace MelmeLin.Transport
{
    /// <summary>
    /// Типы уведомлений.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum NotificationType
    {
        /// <summary>
        /// Запуск службы рабочей станции.
        /// </summary>
        [EnumMember]
        ClientServiceStart = 1,
        /// <summary>
        /// Остановка службы рабочей станции.
        /// </summary>
        [EnumMember]
        ClientServiceFinish = 2,
        /// <summary>
        /// Вход пользователя.
        /// </summary>
        [EnumMember]
        UserLogIn = 7,
        /// <summary>
        /// Выход пользователя.
        /// </summary>
        [EnumMember]
        UserLogOut = 8,
        /// <summary>
        /// Ошибка входа пользователя.
        /// </summary>
        [EnumMember]
        UserLogInFailed = 9,
        /// <summary>
        /// Запуск агента рабочей станции.
        /// </summary>
        [EnumMember]
        ClientAgentStart = 10,
        /// <summary>
        /// Остановка агента рабочей станции.
        /// </summary>
        [EnumMember]
        ClientAgentFinish = 11,
        /// <summary>
        /// Подключение токена.
        /// </summary>
        [EnumMember]
        TokenConnected = 12,
        /// <summary>
        /// Отключение токена.
        /// </summary>
        [EnumMember]
        TokenDisconnected = 13,
        /// <summary>
        /// Подключены токены.
        /// </summary>
        [EnumMember]
        TokensConnected = 14,
        /// <summary>
        /// Отключены токены.
        /// </summary>
        [EnumMember]
        TokensDisconnected = 15,
        /// <summary>
        /// Синхронизация рабочей станции происходила успешно.
        /// </summary>
        [EnumMember]
        WorkstationSync = 16,

        // Обновление рабочей станции.

        /// <summary>
        /// Обновление версии рабочей станции к которой пытаемся обновиться завершилось успешно.
        /// </summary>
        [EnumMember]
        ClientUpdateFinished = 17,
        /// <summary>
        /// Обновление версии рабочей станции с ошибкой.
        /// </summary>
        [EnumMember]
        ClientUpdateFailed = 18,
        /// <summary>
        /// Начато обновление версии рабочей станции к которой пытаемся обновиться.
        /// </summary>
        [EnumMember]
        ClientUpdateStarted = 19,
        /// <summary>
        /// Обновление отменено пользователем.
        /// </summary>
        [EnumMember]
        ClientUpdateCanceled = 20,
        /// <summary>
        /// Обновление не может быть завершено - ошибка скачивания пакета обновления.
        /// </summary>
        [EnumMember]
        ClientUpdateDownloadFailed = 21
    }
}
