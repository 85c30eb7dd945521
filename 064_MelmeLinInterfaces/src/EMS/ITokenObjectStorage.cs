using System.ServiceModel;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using MelmeLin.Common.SDKBase;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Interfaces.EMS
{
    /// <summary>
    /// Провайдер для работы с объектами устройств
    /// </summary>
    public interface ITokenObjectStorage
    {
        /// <summary>
        /// Получить список эмитентов сертификатов объектов на устройствах
        /// </summary>
        /// <returns>Массив строк названий эмитентов</returns>
        [FaultContract(typeof (FaultInf))]
        [OperationContract]
        string[] GetCertificateObjectIssuers();

        /// <summary>
        /// Получить массив объектов по параметрам
        /// </summary>
        /// <param name="searchParam">Параметры фильтра</param>
        /// <param name="sortParameter">Параметры сортировки</param>
        /// <param name="start">Индекс начала запрашиваемого диапазона</param>
        /// <param name="size">Размер запрашиваемого диапазона</param>
        /// <param name="totalCount">Общее количество найденных объектов</param>
        /// <returns>Массив объектов</returns>
        [FaultContract(typeof(FaultInf))]
        TokenObjectWrapper[] GetTokenObjectWrappers(TokenObjectWrapperSearchParameter searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Получить массив объектов по идентификатору устройства
        /// </summary>
        /// <param name="tokenId">Идентификатор устройства</param>
        /// <param name="includeDeleted">Признак необходимости выборки удаленных объектов</param>
        /// <returns>Массив объектов</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        TokenObject[] GetTokenObjects(int tokenId, bool includeDeleted = false);

        /// <summary>
        /// Получить массив объектов по внешнему идентификатору устройства
        /// </summary>
        /// <param name="externalId">Внешний идентификатор устройства</param>
        /// <param name="includeDeleted">Признак необходимости выборки удаленных объектов</param>
        /// <returns>Массив объектов</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        TokenObject[] GetTokenObjectsByExternalId(string externalId, bool includeDeleted = false);
        
        /// <summary>
        /// Получить объект по идентификатору
        /// </summary>
        /// <param name="tokenObjectId">Идентификатор объекта</param>
        /// <returns>Объект</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        TokenObject GetTokenObject(int tokenObjectId);

        /// <summary>
        /// Создать объект
        /// </summary>
        /// <param name="tokenObject">Объект устройства</param>
        /// <returns>Идентификатор объекта</returns>
        [FaultContract(typeof (FaultInf))]
        [OperationContract]
        int CreateTokenObject(TokenObject tokenObject);

        /// <summary>
        /// Изменить объект
        /// </summary>
        /// <param name="tokenObject">Объект устройства</param>
        /// <param name="existenceСheck">Вызывать системное исключение при отсутствии объекта для изменения</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void UpdateTokenObject(TokenObject tokenObject, bool existenceСheck = true);

        /// <summary>
        /// Удалить объект
        /// </summary>
        /// <param name="tokenObjectId">Идентификатор объекта</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void RemoveTokenObject(int tokenObjectId);

        /// <summary>
        /// Удалить объект без отзыва
        /// </summary>
        /// <param name="tokenObjectId">Идентификатор объекта</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void DeleteTokenObject(int tokenObjectId);

        /// <summary>
        /// Удалить все объекты
        /// </summary>
        void RemoveAllTokenObjects();

        /// <summary>
        /// Восстановить объекты отозванного устройства на выпущенном устройстве
        /// </summary>
        /// <param name="revokedTokenId">Идентификатор отозванного устройства</param>
        /// <param name="newTokenId">Идентификатор выпущенного устройства</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void RestoreTokenObjects(int revokedTokenId, int newTokenId);

        /// <summary>
        /// Проверить объект на наличие у него контейнера
        /// </summary>
        /// <param name="certificateObjectId">Идентификатор объекта</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        bool WorkstationCertificateObjectHasContainer(int certificateObjectId);

        /// <summary>
        /// Получить массив объектов по параметрам
        /// </summary>
        /// <param name="searchParam">Параметры фильтра</param>
        /// <param name="sortParameter">Параметры сортировки</param>
        /// <param name="start">Индекс начала запрашиваемого диапазона</param>
        /// <param name="size">Размер запрашиваемого диапазона</param>
        /// <param name="totalCount">Общее количество найденных объектов</param>
        /// <returns>Массив объектов</returns>
        [FaultContract(typeof(FaultInf))]
        CertificateObject[] GetWorkstationCertificateObjects(CertificateObjectSearchParameter searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Получить список отозванных объектов на рабочем месте
        /// </summary>
        /// <param name="workstation">Идентификатор рабочего места</param>
        /// <param name="store">Хранилище</param>
        /// <param name="userName">Имя пользователя</param>
        /// <returns>Список отозванных объектов на рабочем месте</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CertificateObject[] GetRevokedWorkstationCertificateObjects(int workstation, CertificateObjectStore store, string userName = null);

        /// <summary>
        /// Отозвать объект
        /// </summary>
        /// <param name="tokenObjectId">Идентификатор объекта</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void RevokeWorkstationCertificateObject(int tokenObjectId);

        /// <summary>
        /// Проверить существование объекта в хранилище пользователей
        /// </summary>
        /// <param name="workstationId">Идентификатор рабочего места</param>
        /// <param name="userName">Доменное имя пользователя</param>
        /// <param name="thumbprint">Отпечаток</param>
        /// <returns>Да - существует, Нет - не существует</returns>
        [FaultContract(typeof (FaultInf))]
        [OperationContract]
        bool UserStoreCertificateObjectExists(int workstationId, string userName, string thumbprint);

        /// <summary>
        /// Проверить существование объекта в хранилище пользователей без учета имени пользователя
        /// </summary>
        /// <param name="workstationId">Идентификатор рабочего места</param>
        /// <param name="thumbprint">Отпечаток</param>
        /// <returns>Да - существует, Нет - не существует</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        bool WorkstationUserCertificateObjectExists(int workstationId, string thumbprint);

        /// <summary>
        /// Получить количество объектов принадлежащих пользователю созданных на основе профиля
        /// </summary>
        /// <param name="profileMetadataId">Идентификатор объекта профиля</param>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <returns>Количество объектов</returns>
        [FaultContract(typeof (FaultInf))]
        [OperationContract]
        int GetProfileMetadataTokenObjectCount(int profileMetadataId, int userId);

        /// <summary>
        /// Получить новые сертификаты по идентификатору профиля
        /// </summary>
        /// <param name="profileId">Идентификатор профиля</param>
        /// <returns>Массив сертификатов</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        CertificateObject[] GetNewCertificateObjectsByProfileId(int profileId);
    }
}
