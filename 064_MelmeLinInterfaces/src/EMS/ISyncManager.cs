using System.ServiceModel;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using MelmeLin.Common.SDKBase;

namespace MelmeLin.Interfaces.EMS
{
    /// <summary>
    /// Провайдер логики sync-процесса
    /// </summary>
    public interface ISyncManager
    {
        /// <summary>
        /// Начало sync-сессии
        /// </summary>
        /// <param name="syncActionParams">Параметры синхронизации</param>
        /// <param name="restrictions">Ограничения синхронизации</param>
        /// <param name="actionBehaviourType">Вид работ над токеном. Под токеном понимается закупоренное устройство или СП. Если действие актуально только для одного - используется вид работ с данным устройством</param>
        /// <returns>Данные, которые необходимо получить от токена, и данные для профиля</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        ActionDataToClient StartSync(SyncActionParams syncActionParams, SyncRestriction restrictions, ActionBehaviourType actionBehaviourType);

        /// <summary>
        /// Обработка данных, полученных от токена процессом синхронизации
        /// </summary>
        /// <param name="dataToServer">Полученные данные</param>
        /// <param name="dataToClient">Данные токену</param>
        /// <returns>Признак возможности/невозможности выполнения синхронизации на устройстве</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        bool ProcessSync(ActionDataToServer dataToServer, out ActionDataToClient dataToClient);

        /// <summary>
        /// Закончить синхронизацию
        /// </summary>
        /// <param name="dataToServer">Полученные данные</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void FinishSync(ActionDataToServer dataToServer);

        /// <summary>
        /// Проверить на необходимость произведения синхронизации
        /// </summary>
        /// <param name="tokenId">Идентификатор устройства</param>
        /// <param name="externalTokenId">Внешний идентификатор устройства</param>
        /// <param name="userId">Идентификатор владельца</param>
        /// <param name="actionBehaviourType">Поведение действия</param>
        /// <param name="checkExternalSystem">Включить проверку ресурсов для стороннего ПО</param>
        /// <param name="restrictions">Ограничения действия</param>
        /// <returns>True - нужно, false - не нужно</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        bool CheckNeedToSynchronize(int tokenId, string externalTokenId, int userId, ActionBehaviourType actionBehaviourType, bool checkExternalSystem, SyncRestriction restrictions);

        /// <summary>
        /// Проверить на необходимость произведения синхронизации хранилища пользователей (не актуально для МС)
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <returns>True - нужно, false - не нужно</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        bool CheckNeedToSynchronizeUserStore(User user);

        /// <summary>
        /// Проверить на необходимость произведения синхронизации устройства
        /// </summary>
        /// <param name="tokenId">Идентификатор устройства</param>
        /// <returns>Зарегистрированное в системе
        /// </returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        Token CheckToken(int tokenId);

        /// <summary>
        /// Получить необходимость и возможность синхронизации с токеном
        /// </summary>
        /// <param name="token">Токен</param>
        /// <param name="userId">Идентификатор владельца</param>
        /// <param name="actionMode">Поведение действия</param>
        /// <returns>Необходимость и возможность синхронизации с токеном</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        SyncRestriction GetSyncRestriction(Token token, int userId, ActionBehaviourType actionMode);
        
        /// <summary>
        /// Получить названия профилей пользователя по списку имен апплетов
        /// </summary>
        /// <param name="tokenAppletNames">Список имен апплетов устройства</param>
        /// <param name="user">Владелец</param>
        /// <returns>Массив названий профилей пользователя</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        string[] GetUserProfileNames(string[] tokenAppletNames, User user);

        /// <summary>
        /// Отозвать объекты устройства
        /// </summary>
        /// <param name="tokenId">Идентификатор устройства</param>
        /// <param name="revokeReason">Причина для отзыва</param>
        [FaultContract(typeof (FaultInf))]
        [OperationContract]
        void RevokeTokenObjects(int tokenId, TokenObjectRevokeReason revokeReason);

        /// <summary>
        /// Заблокировать объекты устройства
        /// </summary>
        /// <param name="tokenId">Идентификатор устройства</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void BlockTokenObjects(int tokenId);

        /// <summary>
        /// Разблокировать объекты устройства
        /// </summary>
        /// <param name="tokenId">Идентификатор устройства</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void UnBlockTokenObjects(int tokenId);

        /// <summary>
        /// Отозвать объект устройства
        /// </summary>
        /// <param name="tokenObject">Объект устройства</param>
        /// <param name="revokeReason">Причина для отзыва</param>
        [FaultContract(typeof (FaultInf))]
        [OperationContract]
        void RevokeTokenObject(TokenObject tokenObject, TokenObjectRevokeReason revokeReason);

        /// <summary>
        /// Заблокировать объект устройства
        /// </summary>
        /// <param name="tokenObject">Объект устройства</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void BlockTokenObject(TokenObject tokenObject);

        /// <summary>
        /// Разблокировать объект устройства
        /// </summary>
        /// <param name="tokenObject">Объект устройства</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        void UnBlockTokenObject(TokenObject tokenObject);
    
        /// <summary>
        /// Экспортировать объект устройства
        /// </summary>
        /// <param name="tokenObject">Объект устройства</param>
        /// <param name="args">Параметры экспорта</param>
        /// <returns>Бинарные данные объекта</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        object ExportTokenObjectBackup(TokenObject tokenObject, params object[] args);

        /// <summary>
        /// Импортировать объект устройства
        /// </summary>
        /// <param name="tokenObject">Объект устройства</param>
        /// <param name="args">Параметры импорта</param>
        /// <returns>Результат выполнения</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        object ImportTokenObjectBackup(TokenObject tokenObject, params object[] args);

        /// <summary>
        /// Установить объектам устройства признак необходимости обновления при изменении атрибутов пользователя
        /// </summary>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <param name="changedProperties">Измененные свойства пользователя</param>
        /// <returns>Результат выполнения</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        TokenObject[] SetNeedRenewByUserAttributesChange(int userId, UserAccountChangedProperties changedProperties);
                                                         

        #region СКЗИ

        /// <summary>
        /// Удалить бэкап криптообъекта и связанные с ним записи из журнала событий
        /// </summary>
        /// <param name="tokenObject">Объект устройства</param>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        TokenObject DeleteTokenObjectBackup(TokenObject tokenObject);
        #endregion
    }
}
