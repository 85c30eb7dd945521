#region Using directives

using System.ComponentModel;
using MelmeLin.Common.Localization;
using MelmeLin.Common;

#endregion

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Тип сообщения
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum AlertMessageType
    {
        /// <summary>
        /// Неопределено
        /// </summary>
        Unknown = -1,

        #region Активность

        /// <summary>
        /// Устарела последняя активность пользователя
        /// </summary>
        [UseEnterpriseLicense]
        LastActivityDate = 0,

        /// <summary>
        /// Блокировка учетной записи ни разу не использовавшегося пользователя
        /// </summary>
        [UseEnterpriseLicense]
        LockNeverActiveUser = 1,

        /// <summary>
        /// Блокировка учетной записи неактивного пользователя
        /// </summary>
        [UseEnterpriseLicense]
        LockInactiveUser = 2,

        /// <summary>
        /// Пользователь ни разу не использовал свою учетную запись
        /// </summary>
        [UseEnterpriseLicense]
        NeverActiveUser = 3,

        /// <summary>
        /// Пользователь не использует учетную запись
        /// </summary>
        [UseEnterpriseLicense]
        InactiveUser = 4,

        /// <summary>
        /// Ошибка блокировки пользователя
        /// </summary>
        [UseEnterpriseLicense]
        LockUserError = 5,

        /// <summary>
        /// Ошибка аутентификации пользователя в STS
        /// </summary>
        [UseEnterpriseLicense]
        StsAuthenticateError = 6,

        /// <summary>
        /// Ни разу не использовавшаяся рабочая станция заблокрована
        /// </summary>
        [UseEnterpriseLicense]
        LockNeverActiveWorkstation = 101,

        /// <summary>
        /// Неактивная рабочая станция заблокрована
        /// </summary>
        [UseEnterpriseLicense]
        LockInactiveWorkstation = 102,

        /// <summary>
        /// Ни разу не использовалась рабочая станция
        /// </summary>
        [UseEnterpriseLicense]
        NeverActiveWorkstation = 103,

        /// <summary>
        /// Неиспользуемая рабочая станция
        /// </summary>
        [UseEnterpriseLicense]
        InactiveWorkstation = 104,

        /// <summary>
        /// Не используется конфигурация клиента на рабочей станции
        /// </summary>
        [UseEnterpriseLicense]
        NoClientConfiguration = 501,

        /// <summary>
        /// У пользователя отсутствуют роли, для которых разрешено подключение горячего резерва
        /// </summary>
        NoUserRolesHot = 502,

        /// <summary>
        /// У пользователя отсутствуют пользовательские сертификаты, для которых разрешено подключение горячего резерва
        /// </summary>
        NoUserCertificateHot = 503,

        /// <summary>
        /// У оператора отсутствуют действительные сертификаты оператора, для которых разрешено подключение горячего резерва
        /// </summary>
        NoOperatorCertificateHot = 507,

        /// <summary>
        /// Срок действия пользовательского сертификата, для которого разрешено подключение горячего резерва, истек
        /// </summary>
        UserCertificateIsExpiredHot = 504,

        /// <summary>
        /// Срок действия сертификата оператора истек
        /// </summary>
        OperatorCertificateExpired = 505,

        /// <summary>
        /// Срок действия сертификата оператора истекает
        /// </summary>
        OperatorCertificateExpiring = 510,

        /// <summary>
        /// У пользователя нет роли, для которой разрешено подключение горячего резерва
        /// </summary>
        NoUserRoleHot = 508,

        /// <summary>
        /// Запуск задачи горячего резерва запрещен дополнительной политикой доступа
        /// </summary>
        NoMountCryptoStorageRightsHot = 509,

        /// <summary>
        /// Ошибка блокировки рабочей станции
        /// </summary>
        [UseEnterpriseLicense]
        LockWorkstationError = 105,
        #endregion 

        #region Системные

        /// <summary>
        /// Объект такого типа (пользователь, механизм ген. ключей, политика, рабочая станция) нельзя блокировать
        /// </summary>
        ObjectCanNotBeLocked = 1001,

        /// <summary>
        /// Нельзя блокировать отключенный объект
        /// </summary>
        LockDisabledObject = 1002,

        /// <summary>
        /// Объект отключен (возможно, не совпадает с объектом учетной системы и был почищен/синхронизирован)
        /// </summary>
        DisabledObject = 1003,

        /// <summary>
        /// Выполнение задачи синхронизации
        /// </summary>
        Synchronization = 1004,

        /// <summary>
        /// Ошибка выполнения задачи синхронизации
        /// </summary>
        SynchronizationError = 1005,

        /// <summary>
        /// Ошибка синхронизации базы данных
        /// </summary>
        SynchronizationDbError = 1016,

        /// <summary>
        /// У пользователя отсутствует учетная запись учетной системы
        /// </summary>
        UserHasNoLink = 1017,

        /// <summary>
        /// У пользователя неправильно ссылается на учетную запись учетной системы, т.е.
        /// информация о учетной записе учетной системы содержится, но таковой в самой учетной системе не имеется
        /// </summary>
        UserHasInvalidLink = 1018,

        /// <summary>
        /// Выполнение задачи синхронизации свойств учетных записей учетной системы и соответствующих им учетных записей в БД ИКСМ
        /// </summary>
        UserAccountsSynchronization = 1019,

        /// <summary>
        /// Ошибка выполнения задачи синхронизации свойств учетных записей учетной системы и соответствующих им учетных записей в БД ИКСМ
        /// </summary>
        UserAccountsSynchronizationError = 1020,

        /// <summary>
        /// В связанной учетной странице содержится учетная запись на старый каталог
        /// </summary>
        InvalidUserBaseAccountSystemId = 1021,

        /// <summary>
        /// Необходимо запустить задачу обмена информацией
        /// </summary>
        RunMaintenancePlanToSyncUserAccountProperties = 1022,

        /// <summary>
        /// Не используется высокая стойкость пароля подключения
        /// </summary>
        AccountSystemPasswordProtect = 1023,

        /// <summary>
        /// Учетная система отсутствует 
        /// Сообшения больше не используется
        /// </summary>
        AccountSystemNotFound = 1028,

        /// <summary>
        /// Выполнение задачи обмена информации прервано, т.к.
        /// не заданы учетная система и\или учетная страница синхронизации свойств учетных записей
        /// </summary>
        AccountSystemNotInitialized = 1024,

        /// <summary>
        /// Трэй токена отсутствует в каталоге привязки учетной системы
        /// </summary>
        MoveTokenToContainer = 1025,

        /// <summary>
        /// Учетная запись пользователя отсутствует в каталоге привязки учетной системы
        /// </summary>
        MoveUserToContainer = 1026,

        /// <summary>
        /// Учетная запись рабочей станции отсутствует в каталоге привязки учетной системы
        /// </summary>
        MoveWorkstationToContainer = 1027,

        /// <summary>
        /// Учетная система удалена
        /// </summary>
        AccountSystemDeleted = 1029,

        /// <summary>
        /// Учетная система удалена, но информация о привязке учетных записей до сих пор присутствует в БД ИКСМ
        /// </summary>
        AccountSystemBindingDeleted = 1030,

        /// <summary>
        /// Ошибка удаления учетной системы
        /// </summary>
        AccountSystemDeleteError = 1031,

        /// <summary>
        /// Ошибка связывания пользователя с учетной записью учетной системы из-за недостатка свободных связей по лицензии пользователя
        /// </summary>
        LinkingUserAccountLicenseError = 1032,

        /// <summary>
        /// Учетная запись считывателя смарт-карт отсутствует в каталоге привязки учетной системы
        /// </summary>
        MoveCardReaderToContainer = 1033,

        /// <summary>
        /// Необходимо выполнить перепривязку для пользователя, который не связан с учетной записью учетной системы, 
        /// но существует учетная запись учетной системы с требуемым актуальным именем
        /// </summary>
        ReLinkStandaloneUser = 1034,
        #endregion

        #region Уведомления
        /// <summary>
        /// Пользователь 1 не зарегистрирован
        /// </summary>
        [UseEnterpriseLicense]
        NotificationUserIsNotRegistered = 1014,

        /// <summary>
        /// Приложение 3 не зарегистрировано
        /// </summary>
        [UseEnterpriseLicense]
        NotificationApplicationIsNotRegistered = 1015,
        #endregion

        #region Предупреждения 20001
        /// <summary>
        /// Истекает срок действия мастер-ключа
        /// </summary>
        MasterKeyIsExpiring = 20001,

        #endregion

        #region Сообщения об ошибках

        #region Ошибки мастер-ключа 40001

        /// <summary>
        /// Истек срок действия мастер-ключа
        /// </summary>
        MasterKeyIsExpired = 20002,

        #endregion

        #region Ошибки лицензии 30001
        /// <summary>
        /// Истекает срок действия лицензии
        /// </summary>
        LicenseIsExpiring = 30001,

        /// <summary>
        /// Истек срок действия лицензии
        /// </summary>
        LicenseIsExpired = 30002,

        /// <summary>
        /// Неверный тип у счетчика использованных лицензий.
        /// Механизм создания лицензии и ее обновления работает некорректно
        /// </summary>
        LicenseGraceCountError = 30003,

        /// <summary>
        /// Не удалось обновить объект лицензии на учетном сервере
        /// </summary>
        LicenseUpdateFail = 30004,

        /// <summary>
        /// Объект лицензии был успешно обновлен на учетном сервере
        /// </summary>
        LicenseUpdateSucceeded = 30005,

        /// <summary>
        /// Для аутентификации используются разного типа лицензии.
        /// Например, при заведении пользователь был аутентифицирован 
        /// с помощью лицензии, не поддерживающей обработку схемы НСД (лицензии "Crypto" или "User"),
        /// а при входе использовалась лицензия с поддержкой обработки схемы НСД, например, "Admin".
        /// </summary>
        LicenseDifferentFeatureTypes = 30006,
        #endregion

        #region Ошибки рабочих станций 50001
        /// <summary>
        /// Ошибка обновления конфигурации рабочей станции
        /// </summary>
        [UseEnterpriseLicense]
        WorkstationConfigUpdatingError = 50002,

        /// <summary>
        /// Ошибка проверки уведомлений для пользователей
        /// </summary>
        [UseEnterpriseLicense]
        AcceptUserNotificationError = 50003,

        /// <summary>
        /// Ошибка при приеме уведомления от рабочей станции
        /// </summary>
        [UseEnterpriseLicense]
        AcceptNotificationError = 50006,

        /// <summary>
        /// Ошибка при приеме операционного уведомления от рабочей станции
        /// </summary>
        [UseEnterpriseLicense]
        AcceptOperationNotificationError = 50007,

        /// <summary>
        /// Ошибка при получении нотификаций для рабочей станции
        /// </summary>
        [UseEnterpriseLicense]
        GetMessagesError = 50008,

        /// <summary>
        /// Не удалось обработать операционное уведомление 
        /// </summary>
        [UseEnterpriseLicense]
        OperationNotificationProcessError = 50020,

        /// <summary>
        /// Предупреждение об ошибках при обновлении конфигурации рабочей станции
        /// </summary>
        [UseEnterpriseLicense]
        WorkstationConfigUpdatingWarning = 50021,

        /// <summary>
        /// Нерегистрированная рабочая станция
        /// </summary>
        [UseEnterpriseLicense]
        WorkstationIsNotRegistered = 50023,

        /// <summary>
        /// Блокированная рабочая станция
        /// </summary>
        [UseEnterpriseLicense]
        WorkstationIsLocked = 50024,

        /// <summary>
        /// Нерегистрированный пользователь
        /// </summary>
        UserIsNotRegistered = 50025,

        ///<summary>
        ///Заблокированный пользователь
        ///</summary>
        UserIsLocked = 50026,

        ///<summary>
        ///Неавторизованный пользователь
        ///</summary>
        UserIsNotAuthorized = 50027,

        /// <summary>
        /// Учет регистрации рабочей станции не в домене нереализован
        /// </summary>
        [UseEnterpriseLicense]
        NonDomainWorkstationRegistration = 50028,

        /// <summary>
        /// Ошибка регистрации рабочей станции не в домене.
        /// </summary>
        [UseEnterpriseLicense]
        NonDomainWorkstationRegistrationError = 50029,

        #endregion
        #region Ошибки БД и УС

        /// <summary>
        /// Ошибка конфигурации: невозможно подключение к уч.странице открытых ключей по AUID, т.к.
        /// - в учетной системе NT5 задать свойство суффиксов DNS невозможно
        /// - в локальной конфигурации отсутствует AUID основного суффикса DNS
        /// </summary>
        ConfigureDNS = 60000,

        /// <summary>
        /// Текущая среда не поддерживает работу с задачами, вопрос о возможности удаленной установки задач к обсуждению
        /// </summary>
        ConfigureTaskSheduler = 60001,

        /// <summary>
        /// База данных ИКСМ успешно обновлена
        /// </summary>
        DatabaseIsSuccessfullyUpdated = 60002,
        #endregion

        /// <summary>
        /// Добавлена роль для рабочей станции.
        /// </summary>
        NewRoleAdded = 60003,

        /// <summary>
        /// Машинный профиль токена содержит операцию на чтение/запись привязанного ресурса.
        /// Необходимо учитывать и автоматически дополнить профиль для корректной работы подключения с помощью токенов
        /// </summary>
        AddTokenRead2Delegation = 60004,

        #region Мастер-ключ 60100

        /// <summary>
        /// Мастер-ключ изменен
        /// </summary>
        MasterKeyIsChanged = 60100,

        /// <summary>
        /// Произошла ошибка при изменении мастер-ключа
        /// </summary>
        MasterKeyChangeError = 60101,

        /// <summary>
        /// Мастер-ключ отозван
        /// </summary>
        MasterKeyIsRevoked = 60102,

        #endregion

        #region Ведение и обработка журналов 80001

        /// <summary>
        /// Инициализирована новая разделяемая секция журнала событий текущего наблюдения
        /// </summary>
        PartitionInitialization = 80001,

        /// <summary>
        /// Ошибка инициализации новой разделяемой секции журнала событий текущего наблюдения
        /// </summary>
        PartitionInitializationError = 80002,

        /// <summary>
        /// Переинициализирована разделяемая секция журнала событий, помеченная для переинициализации
        /// </summary>
        PartitionRebuilded = 80003,

        /// <summary>
        /// Ошибка перестроения разделяемой секции журнала событий, помеченной для переинициализации
        /// </summary>
        PartitionRebuildError = 80004,

        /// <summary>
        /// Параметры журнала событий, ассоциированного с объектом, переключены на журнал
        /// событий, созданный на основе разделяемой секции, помеченной для переинициализации
        /// </summary>
        PartitionSwitched = 80005,

        /// <summary>
        /// Ошибка переключения параметров журнала событий, ассоциированного с объектом, на журнал
        /// событий, созданный на основе разделяемой секции, помеченной для переинициализации
        /// </summary>
        PartitionSwitchError = 80006,

        /// <summary>
        /// Записи журнала событий удалены
        /// </summary>
        RecordsDeleted = 80007,

        /// <summary>
        /// Ошибка удаления записей журнала событий
        /// </summary>
        RecordsDeletingError = 80008,

        /// <summary>
        /// Для обработки входных запросов не используется перестроение журнала (неверно задано значение периода активности журнала)
        /// </summary>
        LogRotationActivePeriodIsInvalid = 80009,

        /// <summary>
        /// Создана новая разделяемая секция таблицы журнала событий.
        /// </summary>
        PartitionAdded = 80010,

        /// <summary>
        /// Удалена разделяемая секция таблицы журнала событий.
        /// </summary>
        PartitionDeleted = 80011,

        /// <summary>
        /// Ошибка создания новой разделяемой секции таблицы журнала событий.
        /// </summary>
        PartitionAddedError = 80012,

        /// <summary>
        /// Ошибка удаления разделяемой секции таблицы журнала событий.
        /// </summary>
        PartitionDeletedError = 80013,

        #endregion

        #region Недоставленные уведомления

        /// <summary>
        /// Уведомление не было своевременно доставлено клиенту
        /// </summary>
        [UseEnterpriseLicense]
        UndeliveredNotification = 90001,

        #endregion

        #region Ошибки синхронизации ресурсных устройств

        /// <summary>
        /// Несоответствие ресурсных устройств
        /// </summary>
        [UseLicenseFeature("CryptoDevice")]
        CryptoDeviceDiscrepancy = 70001,

        /// <summary>
        /// Несоответствие лицензий для ресурсных устройств
        /// </summary>
        [UseLicenseFeature("CryptoDevice")]
        CryptoDeviceLicenseDiscrepancy = 70002,

        /// <summary>
        /// Ошибка синхронизации рабочей станции
        /// </summary>
        [UseEnterpriseLicense]
        WorkstationSyncError = 70003,

        /// <summary>
        /// Ресурсное устройство на рабочей станции не обнаружено
        /// </summary>
        [UseLicenseFeature("CryptoDevice")]
        CryptoDeviceNotFound = 70006,
        #endregion

        #region Истекающие сертификаты
        /// <summary>
        /// Сертификат истекает и требуется отзыв и регистрация нового
        /// </summary>
        CertificateMarkedForRenewal = 70007,
        #endregion

        #region Ошибка синхронизации данных смарт-карт на рабочей станции
        /// <summary>
        /// Ошибка синхронизации данных смарт-карт
        /// </summary>
        [UseEnterpriseLicense]
        UserStoreSyncError = 70008,
        #endregion

        #region Предупреждение и ошибка об актуальности информации о рабочей станции
        /// <summary>
        /// Ошибка. Информация устарела: Долгое время не было аутентификации 
        /// </summary>
        [UseEnterpriseLicense]
        WorkstationNotAuthenticatedLongPeriodError = 70009,

        /// <summary>
        /// Предупреждение. Информация устарела: Долгое время не было аутентификации 
        /// </summary>
        [UseEnterpriseLicense]
        WorkstationNotAuthenticatedShortPeriodWarning = 700010,

        /// <summary>
        /// Ошибка. Версия клиента не та версия клиента, которая начиналась синхронизация 
        /// клиента с сервером (данные не были получены, т.е. на рабочей стнанции нужно запустить команду синхронизации) 
        /// </summary>
        [UseEnterpriseLicense]
        WorkstationNotActualClientVersionError = 700011,

        #endregion

        /// <summary>
        /// Удаление нотификаций FCM
        /// </summary>
        DeleteNotificationQueueByTransport = 701000,

        /// <summary>
        /// Ошибка удаления нотификаций FCM
        /// </summary>
        DeleteNotificationQueueByTransportError = 701001,

        /// <summary>
        /// Ошибка при добавлении нотификации в очередь сообщений: адрес электронной почты = пустая строка, null
        /// </summary>
        UserNotificationEmailIsEmptyError = 701002,
        #endregion
    }
}
