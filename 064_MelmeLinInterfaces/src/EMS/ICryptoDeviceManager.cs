using System.ServiceModel;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;
using MelmeLin.Common.SDKBase;
using MelmeLin.Common.SmartList;
using MelmeLin.Admin.Interfaces.Entities.EMS.Events;
using MelmeLin.Admin.Interfaces.Entities.EMS.NormativeDocument;

namespace MelmeLin.Interfaces.EMS
{
    /// <summary>
    /// Провайдер для работы с криптоустройствами
    /// </summary>
    public interface ICryptoDeviceManager
    {
        #region Криптоустройства пользователей

        #region Управление информацией о ключах

        /// <summary>
        /// Создать информацию о ключе
        /// </summary>
        /// <param name="keyInfo">Информация о ключе</param>
        /// <param name="initiator">Пользователь-инициатор действия</param>
        /// <returns>Идентификатор ключа</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        int CreateKeyInformation(CryptoDeviceKeyInformation keyInfo, User initiator);

        /// <summary>
        /// Принять информацию о ключе
        /// </summary>
        /// <param name="keyInfo">Информация о ключе</param>
        /// <param name="initiator">Пользователь-инициатор действия</param>
        /// <returns>Идентификатор ключа</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        int ReceiveKeyInformation(CryptoDeviceKeyInformation keyInfo, User initiator);

        /// <summary>
        /// Опубликовать информацию о ключе
        /// </summary>
        /// <param name="keyInfoId">Идентификатор ключа</param>
        /// <param name="initiator">Пользователь-инициатор действия</param>
        /// <param name="responsible">Ответственный пользователь</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void PublishKeyInformation(int keyInfoId, User initiator, User responsible);

        /// <summary>
        /// Отменить информацию о ключе
        /// </summary>
        /// <param name="keyInfoId">Идентификатор ключа</param>
        /// <param name="initiator">Пользователь-инициатор действия</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void RevokeKeyInformation(int keyInfoId, User initiator);

        /// <summary>
        /// Уничтожить информацию о ключе
        /// </summary>
        /// <param name="keyInfoId">Идентификатор ключа</param>
        /// <param name="initiator">Пользователь-инициатор действия</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DestroyKeyInformation(int keyInfoId, User initiator);

        /// <summary>
        /// Активировать информацию о ключе
        /// </summary>
        /// <param name="keyInfoId">Идентификатор ключа</param>
        /// <param name="initiator">Пользователь-инициатор действия</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void EnableKeyInformation(int keyInfoId, User initiator);

        /// <summary>
        /// Деактивировать информацию о ключе
        /// </summary>
        /// <param name="keyInfoId">Идентификатор ключа</param>
        /// <param name="initiator">Пользователь-инициатор действия</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DisableKeyInformation(int keyInfoId, User initiator);

        /// <summary>
        /// Получить информацию о ключе для объекта криптоустройства
        /// </summary>
        /// <param name="tokenObjectId">Идентификатор объекта</param>
        /// <param name="thumbprint">Ключ</param>
        /// <returns>Информация о ключе</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDeviceKeyInformation GetCryptoDeviceKeyInformation(int tokenObjectId, string thumbprint);

        /// <summary>
        /// Получить информации о ключах для криптоустройств по параметрам
        /// </summary>
        /// <param name="searchParameter">Параметры фильтра</param>
        /// <param name="sortParameter">Параметры сортировки</param>
        /// <param name="start">Индекс начала запрашиваемого диапазона</param>
        /// <param name="size">Размер запрашиваемого диапазона</param>
        /// <param name="totalCount">Общее количество найденных объектов</param>
        /// <returns>Массив информации о ключах</returns>
        [FaultContract(typeof(FaultInf))]
        CryptoDeviceKeyInformation[] GetCryptoDeviceKeyInformations
            (CryptoDeviceKeyInformationSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        #endregion

        #region Управление ключевыми документами

        /// <summary>
        /// Создать ключевой документ
        /// </summary>
        /// <param name="keyDocument">Ключевой документ</param>
        /// <param name="token">Криптоустройство</param>
        /// <param name="initiator">Пользователь-инициатор действия</param>
        /// <returns></returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        int CreateKeyDocument(CryptoDeviceKeyDocument keyDocument, MelmeLin.Admin.Interfaces.Entities.Token token, User initiator);

        /// <summary>
        /// Обновить ключевой документ
        /// </summary>
        /// <param name="keyDocument">Ключевой документ</param>
        /// <param name="receivedFrom">Наименование ответственного из которого пришла информация</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void UpdateKeyDocument(CryptoDeviceKeyDocument keyDocument, string receivedFrom);

        /// <summary>
        /// Принять ключевой документ для выпуска
        /// </summary>
        /// <param name="keyDocument">Ключевой документ</param>
        /// <param name="token">Криптоустройство</param>
        /// <param name="initiator">Пользователь-инициатор действия</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        int ReceiveKeyDocument(CryptoDeviceKeyDocument keyDocument, MelmeLin.Admin.Interfaces.Entities.Token token, User initiator);

        /// <summary>
        /// Передать ключевой документ
        /// </summary>
        /// <param name="keyDocumentId">Идентификатор ключевого документа</param>
        /// <param name="token">Криптоустройство</param>
        /// <param name="initiator">Пользователь-инициатор действия</param>
        /// <param name="responsible">Ответственный сотрудник</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void TransferKeyDocument(int keyDocumentId, MelmeLin.Admin.Interfaces.Entities.Token token,
            User initiator, User responsible);

        /// <summary>
        /// Активировать ключевой документ
        /// </summary>
        /// <param name="keyDocumentId">Идентификатор ключевого документа</param>
        /// <param name="initiator">Пользователь-инициатор действия</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void EnableKeyDocument(int keyDocumentId, User initiator);

        /// <summary>
        /// Деактивировать ключевой документ
        /// </summary>
        /// <param name="keyDocumentId">Идентификатор ключевого документа</param>
        /// <param name="initiator">Пользователь-инициатор действия</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DisableKeyDocument(int keyDocumentId, User initiator);

        /// <summary>
        /// Уничтожить ключевой документ
        /// </summary>
        /// <param name="keyDocumentId">Идентификатор ключевого документа</param>
        /// <param name="token">Криптоустройство</param>
        /// <param name="initiator">Инициатор</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DestroyKeyDocument(int keyDocumentId, MelmeLin.Admin.Interfaces.Entities.Token token, User initiator);

        /// <summary>
        /// Получить ключевой документ начитанного на устройстве криптообъекта
        /// </summary>
        /// <param name="tokenId">Идентификатор сетевого устройства</param>
        /// <param name="thumbprint">Сертификат</param>
        /// <returns>Ключевой документ</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDeviceKeyDocument GetCryptoDeviceKeyDocument(int tokenId, string thumbprint);

        /// <summary>
        /// Получить ключевые документы по параметрам
        /// </summary>
        /// <param name="searchParameter">Параметры фильтра</param>
        /// <param name="sortParameter">Параметры сортировки</param>
        /// <param name="start">Индекс начала запрашиваемого диапазона</param>
        /// <param name="size">Размер запрашиваемого диапазона</param>
        /// <param name="totalCount">Общее количество найденных объектов</param>
        /// <returns>Массив ключевых документов</returns>
        [FaultContract(typeof(FaultInf))]
        CryptoDeviceKeyDocument[] GetCryptoDeviceKeyDocuments(CryptoDeviceKeyDocumentSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Получить ключевые документы криптообъекта начитанного на устройстве
        /// </summary>
        /// <param name="tokenId">Идентификатор криптоустройства</param>
        /// <param name="tokenObjectId">Идентификатор криптообъекта. Если криптообъект не указан, объекты не имеющие криптообъекта вернутся также</param>
        /// <returns>Массив ключевых документов</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDeviceKeyDocument[] GetCryptoDeviceKeyDocumentsByToken(int tokenId, int? tokenObjectId);

        #endregion

        #region Управление шаблонами криптоустройств и балансом

        /// <summary>
        /// Получить тип криптоустройства по идентификатору
        /// </summary>
        /// <param name="typeId">Идентификатор типа криптоустройства</param>
        /// <returns>Тип криптоустройства</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDeviceType GetCryptoDeviceTypeById(int typeId);

        /// <summary>
        /// Получить все типы криптоустройств
        /// </summary>
        /// <returns>Массив типов криптоустройств</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDeviceType[] GetCryptoDeviceTypes();

        /// <summary>
        /// Получить массив типов криптоустройств по параметрам
        /// </summary>
        /// <param name="searchParameter">Параметры фильтра</param>
        /// <param name="sortParameter">Параметры сортировки</param>
        /// <param name="start">Индекс начала запрашиваемого диапазона</param>
        /// <param name="size">Размер запрашиваемого диапазона</param>
        /// <param name="totalCount">Общее количество найденных объектов</param>
        /// <returns>Массив типов криптоустройств</returns>
        [FaultContract(typeof(FaultInf))]
        CryptoDeviceType[] GetCryptoDeviceTypes(CryptoDeviceTypeSearchParam searchParameter,
            SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Создать тип криптоустройства
        /// </summary>
        /// <param name="type">Тип криптоустройства</param>
        /// <returns>Идентификатор типа криптоустройства</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        int CreateCryptoDeviceType(CryptoDeviceType type);

        /// <summary>
        /// Обновить тип криптоустройства
        /// </summary>
        /// <param name="type">Тип криптоустройства</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void UpdateCryptoDeviceType(CryptoDeviceType type);

        /// <summary>
        /// Удалить тип криптоустройства
        /// </summary>
        /// <param name="type">Тип криптоустройства</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DeleteCryptoDeviceType(CryptoDeviceType type);

        /// <summary>
        /// Получить тип криптоустройства по его кодовому обозначению
        /// </summary>
        /// <param name="typeCode">Кодовое обозначение типа криптоустройства</param>
        /// <returns>Тип криптоустройства</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDeviceType GetCryptoDeviceTypeByCode(string typeCode);

        #endregion

        #region Управление криптоустройствами и их владельцами (по рабочим местам)

        /// <summary>
        /// Получить массив криптоустройств по параметрам
        /// </summary>
        /// <param name="searchParameter">Параметры фильтра</param>
        /// <param name="sortParameter">Параметры сортировки</param>
        /// <param name="start">Индекс начала запрашиваемого диапазона</param>
        /// <param name="size">Размер запрашиваемого диапазона</param>
        /// <param name="totalCount">Общее количество найденных объектов</param>
        /// <returns>Массив криптоустройств</returns>
        [FaultContract(typeof(FaultInf))]
        CryptoDevice[] GetCryptoDevices(CryptoDeviceSearchParam searchParameter, SortParameter sortParameter,
            int start, int size, out int totalCount);

        /// <summary>
        /// Получить список всех криптоустройств рабочего места
        /// </summary>
        /// <param name="workstationId">Идентификатор рабочего места</param>
        /// <returns>Список криптоустройств</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDevice[] GetCryptoDevicesByWorkstation(int workstationId);

        /// <summary>
        /// Получить криптоустройство по идентификатору
        /// </summary>
        /// <param name="deviceId">Идентификатор криптоустройства</param>
        /// <returns>Криптоустройство</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDevice GetCryptoDeviceById(int deviceId);

        /// <summary>
        ///     Поиск криптоустройства по его серийному номеру
        /// </summary>
        /// <param name="number">Серийный номер</param>
        /// <param name="includeDeleted">Включать удаленные устройства</param>
        /// <returns>Криптоустройство</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDevice GetCryptoDeviceByNumber(string number, bool includeDeleted = false);

        /// <summary>
        /// Создать криптоустройство
        /// </summary>
        /// <param name="device">Криптоустройство</param>
        /// <param name="allowTypesWithApplet">Разрешить продажу типов с апплетами</param>
        /// <param name="checkCountLicense">Проверять лицензию на количество</param>
        /// <returns>Идентификатор криптоустройства</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        int CreateCryptoDevice(CryptoDevice device, bool allowTypesWithApplet = true, bool checkCountLicense = true);

        /// <summary>
        /// Обновить криптоустройство
        /// </summary>
        /// <param name="device">Криптоустройство</param>
        /// <param name="flags">Флаги обновления</param>
        /// <param name="allowTypesWithApplet">Разрешить продажу типов с апплетами</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void UpdateCryptoDevice(CryptoDevice device, CryptoDeviceUpdateFlag flags, bool allowTypesWithApplet = true);

        /// <summary>
        /// Удалить криптоустройство
        /// </summary>
        /// <param name="device">Криптоустройство</param>
        /// <param name="allowTypesWithApplet">Разрешить продажу типов с апплетами</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DeleteCryptoDevice(CryptoDevice device, bool allowTypesWithApplet = true);

        /// <summary>
        /// Отключить криптоустройства пользователя
        /// </summary>
        /// <param name="userId">Идентификатор пользователя</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DisableUserCryptoDevices(int userId);

        /// <summary>
        /// Удалить криптоустройства пользователя
        /// </summary>
        /// <param name="userId">Идентификатор пользователя</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DeleteUserCryptoDevices(int userId);

        /// <summary>
        /// Проверить ограничения на количество криптоустройств
        /// </summary>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void CheckCryptoDeviceCountLimit();

        /// <summary>
        /// Назначить криптоустройство пользователю
        /// </summary>
        /// <param name="device">Криптоустройство</param>
        /// <param name="user">Пользователь, которому назначается устройство</param>
        /// <param name="allowTypesWithApplet">Разрешить продажу типов с апплетами</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void AssignCryptoDeviceToUser(CryptoDevice device, User user, bool allowTypesWithApplet = true);

        /// <summary>
        /// Опубликовать криптоустройство
        /// </summary>
        /// <param name="device">Криптоустройство</param>
        /// <param name="allowTypesWithApplet">Разрешить продажу типов с апплетами</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void PublishCryptoDevice(CryptoDevice device, bool allowTypesWithApplet = true);

        /// <summary>
        /// Отменить криптоустройство
        /// </summary>
        /// <param name="device">Криптоустройство</param>
        /// <param name="allowTypesWithApplet">Разрешить продажу типов с апплетами</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void RevokeCryptoDevice(CryptoDevice device, bool allowTypesWithApplet = true);

        /// <summary>
        /// Вернуть криптоустройство
        /// </summary>
        /// <param name="device">Криптоустройство</param>
        /// <param name="allowTypesWithApplet">Разрешить продажу типов с апплетами</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void ReturnCryptoDevice(CryptoDevice device, bool allowTypesWithApplet = true);

        /// <summary>
        /// Уничтожить криптоустройство
        /// </summary>
        /// <param name="device">Криптоустройство</param>
        /// <param name="allowTypesWithApplet">Разрешить продажу типов с апплетами</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DestroyCryptoDevice(CryptoDevice device, bool allowTypesWithApplet = true);

        /// <summary>
        /// Отключить криптоустройство
        /// </summary>
        /// <param name="device">Криптоустройство</param>
        /// <param name="allowTypesWithApplet">Разрешить продажу типов с апплетами</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DisableCryptoDevice(CryptoDevice device, bool allowTypesWithApplet = true);

        /// <summary>
        /// Активизировать криптоустройство
        /// </summary>
        /// <param name="device">Криптоустройство</param>
        /// <param name="allowTypesWithApplet">Разрешить продажу типов с апплетами</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void EnableCryptoDevice(CryptoDevice device, bool allowTypesWithApplet = true);

        /// <summary>
        /// Убрать привязку криптоустройства к пользователю
        /// </summary>
        /// <param name="device">Криптоустройство</param>
        /// <param name="allowTypesWithApplet">Разрешить продажу типов с апплетами</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void UnassignCryptoDeviceFromUser(CryptoDevice device, bool allowTypesWithApplet = true);

        /// <summary>
        /// Получить количество выпущенных криптоустройств
        /// </summary>
        /// <returns>Количество криптоустройств</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        int GetCryptoDeviceCount();

        /// <summary>
        /// Задать текущего ответственного
        /// </summary>
        /// <param name="user">Пользователь</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void SetCurrentResponsibleUser(User user);

        /// <summary>
        /// Получить текущего ответственного
        /// </summary>
        /// <returns>Ответственный</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        ResponsibleUser GetCurrentResponsibleUser();

        #endregion

        #region Работа с нормативными документами

        /// <summary>
        /// Получить список типов нормативных документов
        /// </summary>
        /// <returns></returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        NormativeDocumentType[] GetNormativeDocumentTypes();

        /// <summary>
        /// Получить тип нормативного документа по идентификатору
        /// </summary>
        /// <param name="typeId">Идентификатор типа нормативного документа</param>
        /// <returns>Тип нормативного документа</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        NormativeDocumentType GetNormativeDocumentTypeById(int typeId);

        /// <summary>
        /// Создать тип нормативного документа
        /// </summary>
        /// <param name="documentType">Тип нормативного документа</param>
        /// <returns>Идентификатор типа нормативного документа</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        int CreateNormativeDocumentType(NormativeDocumentType documentType);

        /// <summary>
        /// Обновить тип нормативного документа
        /// </summary>
        /// <param name="documentType">Тип нормативного документа</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void UpdateNormativeDocumentType(NormativeDocumentType documentType);

        /// <summary>
        /// Получить массив нормативных документов по параметрам
        /// </summary>
        /// <param name="searchParameter">Параметры фильтра</param>
        /// <param name="sortParameter">Параметры сортировки</param>
        /// <param name="start">Индекс начала запрашиваемого диапазона</param>
        /// <param name="size">Размер запрашиваемого диапазона</param>
        /// <param name="totalCount">Общее количество найденных объектов</param>
        /// <returns>Массив нормативных документов</returns>
        [FaultContract(typeof(FaultInf))]
        NormativeDocument[] GetNormativeDocuments(NormativeDocumentSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Получить нормативный документ по идентификатору
        /// </summary>
        /// <param name="documentId">Идентификатор нормативного документа</param>
        /// <returns>Нормативный документ</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        NormativeDocument GetNormativeDocumentById(int documentId);

        /// <summary>
        /// Получить список связок документов
        /// </summary>
        /// <param name="documentId">Идентификатор документа-результата</param>
        /// <returns>Список связок документов</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        NormativeDocumentLink[] GetNormativeDocumentLinks(int documentId);

        /// <summary>
        /// Обновить нормативный документ
        /// </summary>
        /// <param name="document">Нормативный документ</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void UpdateNormativeDocument(NormativeDocument document);

        /// <summary>
        /// Удалить нормативный документ
        /// </summary>
        /// <param name="documentId">Идентификатор нормативного документа</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DeleteNormativeDocument(int documentId);

        #endregion

        #region Управление журналом событий криптообъекта

        /// <summary>
        /// Создать запись в журнале событий криптообъекта
        /// </summary>
        /// <param name="log">Запись журнала событий</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void CreateCryptoObjectEventLog(CryptoObjectEventLog log);

        /// <summary>
        /// Получить массив записей журнала событий криптообъекта по параметрам
        /// </summary>
        /// <param name="searchParameter">Параметры фильтра</param>
        /// <param name="sortParameter">Параметры сортировки</param>
        /// <param name="start">Индекс начала запрашиваемого диапазона</param>
        /// <param name="size">Размер запрашиваемого диапазона</param>
        /// <param name="totalCount">Общее количество найденных объектов</param>
        /// <returns>Массив записей</returns>
        [FaultContract(typeof(FaultInf))]
        CryptoObjectEventLog[] GetCryptoObjectEventLog
            (CryptoObjectEventLogSearchParam searchParameter, SortParameter sortParameter, int start,
                                                int size, out int totalCount);

        /// <summary>
        /// Получить общее количество записей с типом eventType
        /// </summary>
        /// <param name="eventType">Тип события</param>
        /// <returns>Количество записей</returns>
        int GetCryptoObjectEventLogTotalCount(EventType eventType);

        #endregion

        #region Управление пакетами продукции

        /// <summary>
        /// Получить пакет продукции с идентификатором
        /// </summary>
        /// <param name="packageId">Идентификатор пакета</param>
        /// <returns>Пакет продукции</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDevicePackage GetCryptoDevicePackageById(int packageId, bool useLock = false);

        /// <summary>
        /// Получить список пакетов продукции
        /// </summary>
        /// <param name="searchParameter">Поисковые параметры</param>
        /// <param name="sortParameter">Сортировка</param>
        /// <param name="start">Начало интервала</param>
        /// <param name="size">Конец интервала</param>
        /// <param name="totalCount">Общее количество записей</param>
        /// <returns>Список пакетов продукции</returns>
        [FaultContract(typeof(FaultInf))]
        CryptoDevicePackage[] GetCryptoDevicePackages(CryptoDevicePackageSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Создать пакет продукции
        /// </summary>
        /// <param name="package">Пакет продукции</param>
        /// <returns>Идентификатор пакета продукции</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        int CreateCryptoDevicePackage(CryptoDevicePackage package);

        /// <summary>
        /// Обновить пакета продукции
        /// </summary>
        /// <param name="package">Пакет продукции</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void UpdateCryptoDevicePackage(CryptoDevicePackage package);

        /// <summary>
        /// Добавить пакет продукции к существующему криптоустройству
        /// </summary>
        /// <param name="package">Пакет продукции</param>
        /// <param name="cryptoDevice">Криптоустройство</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void AttachCryptoDevicePackage(CryptoDevicePackage package, CryptoDevice cryptoDevice);

        /// <summary>
        /// Отсоединить пакет продукции от определенных устройств 
        /// </summary>
        /// <param name="package">Пакет продукции</param>
        /// <param name="cryptoDevices">Устройства</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DetachCryptoDevicePackage(CryptoDevicePackage package, CryptoDevice[] cryptoDevices);

        /// <summary>
        /// Удалить пакет продукции
        /// </summary>
        /// <param name="package">Пакет продукции</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DeleteCryptoDevicePackage(CryptoDevicePackage package);

        /// <summary>
        /// Создать копию пакета продукции
        /// </summary>
        /// <param name="sourcePackage">Исходный пакет продукции</param>
        /// <param name="user">Пользователь</param>
        /// <param name="mediaType">Носитель</param>
        /// <returns>Идентификатор созданного пакета продукции</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        int CloneCryptoDevicePackage(CryptoDevicePackage sourcePackage,
            MelmeLin.Admin.Interfaces.DataObject.User user, string mediaType);

        /// <summary>
        /// Экспортировать выгрузку продукции
        /// </summary>
        /// <param name="package">Пакет продукции</param>
        /// <param name="userName">Имя пользователя-инициатора действия</param>
        /// <returns>Пакет продукции</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDevicePackage ExportCryptoDevicePackage(CryptoDevicePackage package, string userName);

        #endregion

        #region Управление лицензиями

        /// <summary>
        /// Получить лицензию по идентификатору
        /// </summary>
        /// <param name="licenseId">Идентификатор лицензии</param>
        /// <returns>Лицензия</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDeviceLicense GetCryptoDeviceLicenseById(int licenseId);

        /// <summary>
        /// Получить лицензию по серийному номеру
        /// </summary>
        /// <param name="serialNumber">Серийный номер лицензии</param>
        /// <returns>Лицензия</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDeviceLicense GetCryptoDeviceLicenseBySerialNumber(string serialNumber);

        /// <summary>
        /// Получить массив лицензий по параметрам
        /// </summary>
        /// <param name="searchParameter">Параметры фильтра</param>
        /// <param name="sortParameter">Параметры сортировки</param>
        /// <param name="start">Индекс начала запрашиваемого диапазона</param>
        /// <param name="size">Размер запрашиваемого диапазона</param>
        /// <param name="totalCount">Общее количество найденных объектов</param>
        /// <returns>Массив лицензий</returns>
        [FaultContract(typeof(FaultInf))]
        CryptoDeviceLicense[] GetCryptoDeviceLicenses(CryptoDeviceLicenseSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Создать лицензию для криптоустройства
        /// </summary>
        /// <param name="license">Лицензия</param>
        /// <returns>Идентификатор лицензии</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        int CreateCryptoDeviceLicense(CryptoDeviceLicense license);

        /// <summary>
        /// Обновить лицензию
        /// </summary>
        /// <param name="license">Лицензия</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void UpdateCryptoDeviceLicense(CryptoDeviceLicense license);

        /// <summary>
        /// Удалить лицензию(освободить слот). Привязать её можно только отвязанную.
        /// </summary>
        /// <param name="license">Лицензия</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DeleteCryptoDeviceLicense(CryptoDeviceLicense license);

        /// <summary>
        /// Привязать лицензию к криптоустройству
        /// </summary>
        /// <param name="license">Лицензия</param>
        /// <param name="cryptoDevice">Криптоустройство</param>
        [FaultContract(typeof (FaultInf))]
        [OperationContract]
        void AttachCryptoDeviceLicense(CryptoDeviceLicense license, CryptoDevice cryptoDevice);

        /// <summary>
        /// Отвязать лицензию от криптоустройства
        /// </summary>
        /// <param name="license">Лицензия</param>
        /// <param name="cryptoDevice">Криптоустройство</param>
        [FaultContract(typeof (FaultInf))]
        [OperationContract]
        void DetachCryptoDeviceLicense(CryptoDeviceLicense license, CryptoDevice cryptoDevice);

        /// <summary>
        /// Экспортировать выгрузку лицензий
        /// </summary>
        /// <param name="licenseId">Идентификаторов лицензии</param>
        /// <param name="userName">Имя пользователя-инициатора действия</param>
        /// <returns>Серийный номер лицензии и байты печатей</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDeviceLicense ExportCryptoDeviceLicense(CryptoDeviceLicense licenseId, string userName);

        /// <summary>
        /// Возвращает лицензию по типу
        /// </summary>
        /// <param name="cryptoDeviceTypeId">Идентификатор типа криптоустройства</param>
        /// <returns>Лицензия</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDeviceLicense GetDetachedCryptoDeviceLicenseByType(int cryptoDeviceTypeId);

        /// <summary>
        /// Возвращает криптоустройство по типу
        /// </summary>
        /// <param name="cryptoDeviceTypeId">Идентификатор типа криптоустройства</param>
        /// <param name="workstationId">Идентификатор владельца криптоустройства</param>
        /// <returns>Криптоустройство</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CryptoDevice GetDetachedCryptoDeviceByType(int cryptoDeviceTypeId, int workstationId);
        #endregion

        #region Методы инфраструктуры

        /// <summary>
        /// Является ли пользователь ответственным для криптообъекта
        /// </summary>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <returns>Да - является, Нет - не является</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        bool IsResponsibleCryptoDeviceObjectUser(int userId);

        #endregion

        #endregion
    }
}
