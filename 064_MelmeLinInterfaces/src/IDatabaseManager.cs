using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Maintenance;
using MelmeLin.Admin.Interfaces.Maintenance.Parameters;
using MelmeLin.Common;
using MelmeLin.Common.SmartList;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces.Licensing;
using Application = MelmeLin.Admin.Interfaces.Entities.Application;

namespace MelmeLin.Interfaces
{
  /// <summary>
  /// Data access contract for roles, certificates, master keys, maintenance plans, crypto settings
  /// and licences.
  /// </summary>
  public interface IDatabaseManager
  {
    #region TransactionScope
    /// <summary>
    /// Create a scope, which suppress ambient transaction.
    /// </summary>
    /// <returns>
    /// The scope.
    /// </returns>
    System.Transactions.TransactionScope GetSuppressTransaction();

    /// <summary>
    /// Create a scope, which transaction isolation level is "read uncommitted".
    /// </summary>
    /// <returns>
    /// The scope.
    /// </returns>
    System.Transactions.TransactionScope GetNoLockTransaction();

    /// <summary>
    /// Create a scope, using default transaction isolation level.
    /// </summary>
    /// <returns>The scope.</returns>
    System.Transactions.TransactionScope GetTransactionScope();

    /// <summary>
    /// Create a scope, using the specified transaction isolation level.
    /// </summary>
    /// <param name="level">
    /// Transaction isolation level to be used.
    /// </param>
    /// <returns>The scope.</returns>
    System.Transactions.TransactionScope GetTransactionScope(System.Transactions.IsolationLevel level);
    #endregion

    #region Columns collections
    /// <summary>
    /// Возвращает версию базы данных.
    /// </summary>
    /// <returns></returns>
    Version GetDatabaseVersion();
    #endregion

    #region Сonfiguration and descriptive data

    #region Managing table lock
    /// <summary>
    /// Если задан шаблон T, захватывает блокировку связанной таблицы, для выбранного типа захвата.
    /// </summary>
    /// <typeparam name="T">Тип сущности связанный с таблицей блокировку которой нужно захватить</typeparam>
    /// <param name="lockType">Тип захвата блокировки</param>
    void AcquireLock<T>(TableLockType lockType) where T : class;


    /// <summary>
    /// Блокировка таблицы с заданным именем на время транзакции.
    /// </summary>
    /// <param name="tableName">Имя таблицы, блокировку которой необходимо захватить.</param>
    /// <param name="isExclusive">
    /// Если True - захватываем эксклюзивную блокировку, обеспечивающую 100% согласованность (SERIALIZABLE).
    /// Иначе - обеспечивающую чтение только COMMITED транзакций (READ COMMITED).
    /// </param>
    void AcquireTableLock(string tableName, bool isExclusive);
    #endregion

    #region Managing certificates

    /// <summary>
    /// Returns certificate by user id and certificate type.
    /// </summary>
    /// <param name="userId">A specified user identifier</param>
    /// <param name="typeId">A specified certificate type</param>
    /// <returns>Сertificate corresponding to specified conditions</returns>
    Certificate GetCertificateByUser(int userId, CertificateTypeMask typeId);

    /// <summary>
    /// Returns list of certificate by thumbprint.
    /// </summary>
    /// <param name="thumbprint">A certificate thumbprint</param>
    /// <returns>Certificates corresponding to specified conditions</returns>
    Certificate[] GetCerfiticates(string thumbprint);

    /// <summary>
    ///Returns certificates by specified certificate type.   
    /// </summary>
    /// <param name="typeId">A specified certificate type</param>
    /// <returns>Сertificates corresponding to specified conditions</returns>
    Certificate[] GetCerfiticates(CertificateTypeMask typeId);

    /// <summary>
    /// Registers new certificate.
    /// </summary>    
    /// <param name="userId">Subject identifier</param>
    /// <param name="body">Сertificate body</param>
    /// <param name="certType">A type of a certificate</param>
    /// <param name="certProviderId">Сertificate provider identifier</param>    
    /// <returns>A new certificate registered</returns>
    int RegisterCertificate(int userId, byte[] body, CertificateTypeMask certType, Guid certProviderId);

    /// <summary>
    /// Deletes certificates and all references to it in a database by user id and certificate type.
    /// </summary>
    /// <param name="userId">Subject identifier</param>    
    /// <param name="certType">A specified certificate type</param>
    void DeleteCertificate(int userId, CertificateTypeMask certType);

    #endregion

    #region Managing master keys

    /// <summary>
    /// Deletes master key and all its references from a database.
    /// </summary>
    /// <param name="masterKeyId">A masterKeyId identifier</param>
    /// <param name="newMasterKeyState">New masterKey state</param>
    /// <param name="revokeParam">System state revocation parameters.</param>
    void DeleteMasterKey(int masterKeyId, MasterKeyStateMask newMasterKeyState, MasterKeyRevokeParameter revokeParam);

    /// <summary>
    /// Creates new master key.
    /// </summary>
    /// <param name="cryptoSetting">Crypto provider and algorithm settings</param>
    /// <param name="subMasterKeys">List of sub master keys in BLOB format</param>
    /// <returns>A identifier of new master key</returns>
    int CreateMasterKey(CryptoSetting cryptoSetting, SubMasterKey[] subMasterKeys);

    /// <summary>
    /// Deletes user crypto-copy of master key.
    /// </summary>
    /// <param name="masterKeyCryptoCopyId">Crypto-copy identifier</param>
    void DeleteMasterKeyCryptoCopy(int masterKeyCryptoCopyId);

    /// <summary>
    /// Creates crypto-copy of master key.
    /// </summary>
    /// <param name="defaultCryptoSetting">Crypto setting</param>
    /// <param name="userId">User id</param>
    /// <param name="newMasterKeyId">Masterkey id</param>
    /// <param name="masterKeyBody">Masterkey body (blob)</param>
    /// <param name="certificateId">Сertificate id</param>
    void CreateMasterKeyCryptoCopy(CryptoSetting defaultCryptoSetting, int userId, int newMasterKeyId, byte[] masterKeyBody, int certificateId);

    /// <summary>
    /// Revokes masterkey and create new masterkey with given settings.
    /// </summary>
    /// <param name="revokeParams">master key revocation parameters.</param>
    void RevokeMasterKey(MasterKeyRevokeParameter revokeParams);

    /// <summary>
    /// Determines if crypto-copy of masterkey owned by globally logged user is a last existing masterkey in system.
    /// </summary>
    /// <param name="userId">User id</param>
    /// <returns><c>true</c> if crypto-copy of masterkey is a last existing masterkey in system; <c>false</c> otherwise</returns>
    bool UserIsLastMasterKeyOwner(int userId);

    /// <summary>
    /// Gets user crypto-copy of masterkey.
    /// </summary>
    /// <param name="operatorId">Windows domain user security identifier</param>
    /// <returns>User crypto-copy of masterkey</returns>
    MasterKeyCryptoCopy GetMasterKeyCryptoCopy(int operatorId);

    /// <summary>
    /// Completes master key backup.
    /// </summary>
    /// <param name="masterKeyId">Master key identifier</param>
    void CompleteMasterKeyBackup(int masterKeyId);

    /// <summary>
    /// Returns user master key crypto copies.
    /// </summary>
    /// <param name="currentMasterKeyId">A current masterkey identifier</param>
    /// <returns>List of user masterkey crypto copies</returns>
    MasterKeyCryptoCopyInfo[] GetMasterKeyCryptoCopies(int currentMasterKeyId);

    /// <summary>
    /// Creates crypto-copy of masterkey owned by globally logged user.
    /// </summary>
    /// <param name="operatorId">Windows domain user security identifier</param>
    /// <param name="masterKeyId">Master key identifier</param>
    /// <param name="certificateId">Certificate identifier</param>
    /// <param name="cryptoSettingId">Crypto setting identifier</param>
    /// <param name="body">Crypto-copy of masterkey</param>
    void CreateMasterCryptoCopy(int operatorId, int masterKeyId, int certificateId, int cryptoSettingId, byte[] body);

    /// <summary>
    /// Returns crypto-copy of masterkey owned by globally logged user, and master key identifier.
    /// </summary>
    /// <param name="operatorId">Windows domain user security identifier</param>
    /// <param name="masterKeyId">Master key identifier</param>
    /// <returns>Crypto-copy of masterkey owned by globally logged user</returns>
    byte[] ExportMasterKeyCryptoCopy(int operatorId, out int masterKeyId);

    /// <summary>
    /// Imports crypto-copy of masterkey owned by globally logged user.
    /// </summary>
    /// <param name="currentMK">Master key</param>
    /// <param name="operatorId">Windows domain user security identifier</param>
    /// <param name="body">Crypto-copy of masterkey</param>
    /// <param name="newCertificateBody">User certificate body</param>
    /// <param name="certProviderId">Certificate provider id</param>
    /// <param name="cryptoSetting">Crypto setting</param>
    void ImportMasterKeyCryptoCopy(MasterKey currentMK, int operatorId, byte[] body, byte[] newCertificateBody, Guid certProviderId, CryptoSetting cryptoSetting);

    /// <summary>
    /// Returns certificate body by user id and certificate type.
    /// </summary>
    /// <param name="userId">Certificate Owner identifier</param>
    /// <param name="typeId">Type of certificate</param>
    /// <returns>Certificate body</returns>
    byte[] GetCertificateBodyByUser(int userId, CertificateTypeMask typeId);

    /// <summary>
    /// Returns certificate body by user id and thumbprint.
    /// </summary>
    /// <param name="userId">Certificate Owner identifier</param>
    /// <param name="typeId">Type of certificate</param>
    /// <param name="thumbprint">A certificate thumbprint</param>
    /// <returns>Certificate body</returns>
    byte[] GetCertificateBodyByUserAndThumbprint(int userId, CertificateTypeMask typeId, string thumbprint);

    /// <summary>
    /// Returns masterkeys of a system.
    /// </summary>
    /// <returns>List of a masterkeys</returns>
    MasterKey[] GetMasterKeys();

    /// <summary>
    /// Returns masterkey by its id.
    /// </summary>
    /// <param name="masterKeyId">Master key id</param>
    /// <returns>A master key</returns>
    MasterKey GetMasterKeyById(int masterKeyId);

    /// <summary>
    /// Returns current masterkey of a system.
    /// </summary>
    /// <returns>A current masterkey</returns>
    MasterKey GetCurrentMasterKey();

    /// <summary>
    /// Returns users by masterkey id.
    /// </summary>
    /// <param name="masterKeyId">Masterkey id</param>
    /// <returns>List of users crypto-copies of masterkey</returns>
    User[] GetUsersByMasterKey(int masterKeyId);

    /// <summary>
    /// Returns masterkey crypto settings
    /// </summary>
    /// <returns>List of crypto settings</returns>
    CryptoSetting[] GetMasterKeyCryptoSettings(int masterKeyId);
    #endregion

    #region Managing roles

    /// <summary>
    /// Returns all available roles.
    /// </summary>
    /// <returns>List of roles</returns>
    Role[] GetRoles();

    /// <summary>
    /// Returns role by its unique id.
    /// </summary>
    /// <param name="id">Role id</param>
    /// <returns>Role or <c>null</c> if not exists</returns>
    Role GetRole(int id);

    /// <summary>
    /// Returns all roles for a given user.
    /// </summary>
    /// <param name="userId">User id</param>
    /// <returns>List of roles</returns>
    Role[] GetUserRoles(int userId);

    /// <summary>
    /// Returns user operations.
    /// </summary>
    /// <param name="userId">User id</param>
    /// <returns>List of user operations</returns>
    Role[] GetUserDelegateControls(int userId);

    /// <summary>
    /// Finds users in role by a set of users.
    /// </summary>
    /// <param name="roleId">Role id</param>
    /// <param name="inputUserIds">List of user ids</param>
    /// <returns>List of found user ids</returns>
    int[] GetRoleUserByIds(int roleId, int[] inputUserIds);

    /// <summary>
    /// Returns all users in a given role.
    /// </summary>
    /// <param name="searchParameter"></param>
    /// <param name="sortParameter"></param>
    /// <param name="start">Start from record number</param>
    ///<param name="size">Count of records to skip</param>
    /// <param name="totalCount">Count of records that match criteria</param>
    /// <returns>List of users</returns>
    User[] GetRoleUsers(RoleUsersSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

    /// <summary>
    /// Returns all operations for a given role.
    /// </summary>
    /// <param name="roleId">Role id</param>
    /// <returns>List of operations</returns>
    Operation[] GetRoleOperations(int roleId);

    /// <summary>
    /// Returns all containers for a given role.
    /// </summary>
    /// <param name="roleId">Role id</param>
    /// <returns>List of containers</returns>
    RoleContainer[] GetRoleContainers(int roleId);

    /// <summary>
    /// Returns all operations allowed for a given user
    /// </summary>
    /// <param name="userId">User id</param>
    /// <returns>List of operations</returns>
    Operation[] GetUserOperations(int userId);

    /// <summary>
    /// Проверяет чтоо пользователь входит роль.
    /// </summary>
    /// <param name="azUser">Пользователь, </param>
    /// <param name="roleId"></param>
    /// <returns></returns>
    bool IsCurrentUserInRole(AuthorizedUser azUser, int roleId);

    /// <summary>
    /// Returns operations with role
    /// </summary>
    /// <param name="roleIds">role ids</param>
    /// <returns>List of operations</returns>
    int[] GetRoleOperationIds(int[] roleIds);

    /// <summary>
    /// Creates new role.
    /// </summary>
    /// <param name="code">Unique role code</param>
    /// <param name="name">Unique role name</param>
    /// <param name="description">Role description</param>
    /// <param name="operationIds">List of allowed operations ids</param>
    /// <param name="containerLinks">Container and product link for allowed operations</param>
    /// <returns>A newly created role identifier</returns>
    int CreateRole(string code, string name, string description, bool isBuiltin, int[] operationIds, ContainerLink[] containerLinks = null);

    /// <summary>
    /// Registers an operation that roles can later reference through their operation ids.
    /// </summary>
    void CreateOperation(Operation operation);

    /// <summary>
    /// Deletes role and all references to it from a database.
    /// </summary>
    /// <param name="roleId">Role Id</param>
    void DeleteRole(int roleId);

    /// <summary>
    /// Updates role.
    /// </summary>
    /// <param name="roleId">Role id</param>
    /// <param name="roleName">Role name</param>
    /// <param name="roleDescription">Role description</param>
    /// <param name="operationIds">List of allowed operations ids</param>
    /// <returns></returns>
    Role UpdateRole(int roleId, string roleName, string roleDescription, int[] operationIds, bool isGlobal = true);

    /// <summary>
    /// Вернет записи о допустимых контейнерах и операциях зарегистрированного в системе продукта 
    /// с точки зрения текущего клиентского приложения.
    /// </summary>
    /// <returns>Сведения о продуктах</returns>
    Operation[] GetUserOperations();

    /// <summary>
    /// Returns container id, associated user roles, allowed operation ids by external user identifier
    ///  in the specified user account system.
    /// </summary>
    /// <param name="accountSystemId">A specified user account system identifier</param>
    /// <param name="userExternalId">An external user identifier</param>
    /// <returns>
    /// List of container id, associated user roles, allowed operation ids matches to specified 
    /// account system and user identifier
    /// </returns>
    Dictionary<int, List<ContainerLink>> GetUserOperations(int accountSystemId, string userExternalId);
    #endregion

    /// <summary>
    /// Выдает пользователю роль.
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="roleId"></param>
    /// <returns></returns>
    bool LinkUserRole(int userId, int roleId);

    /// <summary>
    /// Removes a role from a user; the result reports whether a link was actually removed.
    /// </summary>
    bool UnlinkUserRole(int userId, int roleId);

    /// <summary>
    /// Removes the excluded roles and adds the included ones for a user in one call.
    /// </summary>
    void UpdateUserRole(int userId, int[] excludeRoleIds, int[] includeRoleIds);
    /// <summary>
    /// Removes the excluded users from a role and adds the included ones; isGlobal selects whether
    /// the change applies globally.
    /// </summary>
    void UpdateRoleUsers(int roleId, int[] excludeUserIds, int[] includeUserIds, bool isGlobal = true);

    /// <summary>
    /// Checks that the current caller may manage the given role within the supplied context.
    /// </summary>
    void CheckDelegateControlPermission(ICommonDbContext context, int roleId);

    /// <summary>
    /// Reports whether the user is the last member of the given role, or of any role when no role
    /// id is given; the names of the affected roles are returned through roleNames.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:AvoidTypeNamesInParameters", MessageId = "return")]
    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
    bool UserIsLastRoleMember(int userId, int? roleIdToCheck, out string roleNames);

    #endregion

    #region Server management API

    /// <summary>
    /// Returns information about Server.
    /// </summary>
    /// <returns>Server info</returns>
    Server GetServerInfo();

    /// <summary>
    /// Updates server state.
    /// </summary>
    /// <param name="serverState"></param>
    void UpdateServerState(byte[] serverState);



    #endregion

    #region EventJournal management API

    /// <summary>
    /// Возвращает название операции записанной в журнал.
    /// </summary>
    /// <param name="roleId">Уникальный признак операции</param>
    /// <returns>Название операции</returns>
    string GetRoleInfo(int roleId);

    /// <summary>
    /// Returns MaintenancePlan info as string for EventLog.
    /// </summary>
    /// <param name="planGuid">MaintenancePlan guid</param>
    /// <param name="planId">MaintenancePlan id</param>
    /// <returns>MaintenancePlan info</returns>
    string GetMaintenancePlanInfo(Guid planGuid, out int planId);

    /// <summary>
    /// Returns MaintenancePlan info as string for EventLog.
    /// </summary>
    /// <param name="planId">MaintenancePlan id</param>
    /// <returns></returns>
    string GetMaintenancePlanInfo(int planId);

    #endregion

    #region Applications API
    /// <summary>
    /// Application registry, keyed by application Guid, that maintenance plans are queued against.
    /// </summary>
    Application[] GetApplications();
    void AddApplication(Application application);
    void UpdateApplication(Guid id, string Title, string FullName, string Version);
    #endregion

    #region MaintenancePlan API

    /// <summary>
    /// Получает планируемую операцию обслуживания по id
    /// </summary>
    /// <param name="id">Id планируемой операции</param>
    /// <returns>Планируемая операция обслуживания</returns>
    MaintenancePlan GetMaintenancePlan(int id);

    /// <summary>
    /// Поставить MaintenancePlan в очередь на исполнение.
    /// </summary>
    /// <param name="userName">Имя пользователя</param>
    /// <param name="userExternalId">Внешний ID пользователя</param>
    /// <param name="processGuid">GUID процесса обслуживания</param>
    /// <param name="maintenancePlanGuid">MaintenancePlanguid</param>
    void MaintenancePlanEnqueue(string userName, string userExternalId, Guid processGuid, Guid maintenancePlanGuid);

    /// <summary>
    /// Помещает плановую задачу в очередь для исполнения.
    /// </summary>
    /// <param name="userName">Имя пользователя инициировавшего задачу</param>
    /// <param name="userExternalId">Внешний ID пользователя</param>
    /// <param name="processGuid">Идентификатор процесса</param>
    /// <param name="maintenancePlanGuid">MaintenancePlan guid</param>
    /// <param name="parameters">Параметры планируемой операции</param>
    void MaintenancePlanEnqueue(string userName, string userExternalId, Guid processGuid, Guid maintenancePlanGuid, MaintenancePlanParameters parameters);
    /// <summary>
    /// Отменить MaintenancePlan. Отмена заключается в изменении статуса MaintenancePlan с InProgress на Cancel.
    /// При этом MaintenancePlan продолжиться после текущей
    /// MaintenancePlanItem в зависимости из ItemFailAction.
    /// </summary>
    /// <param name="maintenancePlanGuid">GUID процесса обслуживания</param>
    /// <returns></returns>
    MaintenancePlanStateMask? CancelMaintenancePlan(Guid maintenancePlanGuid);
    /// <summary>
    /// Marks the plan as still running, so a plan that has stopped sending heartbeats can be told
    /// apart from a live one.
    /// </summary>
    void HeartbeatMaintenancePlan(int planId);

    /// <summary>
    /// Plan state is read and set by plan Guid, while the heartbeat above takes the numeric id.
    /// </summary>
    MaintenancePlanStateMask GetMaintenancePlanState(Guid maintenancePlanGuid);
    void SetMaintenancePlanStateMask(Guid maintenancePlanGuid, MaintenancePlanStateMask state);

    /// <summary>
    /// Извлечь запись об обслуживании из расписания для обработки.
    /// В извлечении может быть отказано, если достигнуто одно из ограничений
    /// на выполнение обслуживания:
    /// 1. Параллельно не могут исполняться два обслуживания относящиеся к одному и тому же приложению.
    /// 2. Если осуществляется обслуживание одного из компонентов приложения, обслуживание остальных
    /// компонентов данного приложения будет отложено до окончания обслуживания текущего компонента.
    /// </summary>
    /// <param name="applicationId">GUID приложения</param>
    /// <returns>Обнаруженная запись в расписании обслуживания</returns>
    MaintenancePlanQueue MaintenancePlanDequeue(Guid applicationId);
    /// <summary>
    /// Loads the plan together with its operations in a single call.
    /// </summary>
    MaintenancePlan GetMaintenancePlan(Guid maintenancePlanGuid, out MaintenanceOperation[] operations);

    /// <summary>
    /// Возвращает все спланированные операции обслуживания.
    /// </summary>
    /// <returns>
    /// Все спланированные операции обслуживания
    /// </returns>
    MaintenancePlan[] GetMaintenancePlans();

    /// <summary>
    /// Возвращает элементы плановой задачи.
    /// </summary>
    /// <param name="planId">Уникальный номер задачи</param>
    /// <returns>Элемента плановой задачи</returns>
    MaintenancePlanItem[] GetMaintenancePlanItems(int planId);

    /// <summary>
    /// A null plan id is allowed here.
    /// </summary>
    MaintenanceOperation[] GetMaintenancePlanOperations(int? planId);
    /// <summary>
    /// Replaces the stored parameters of the plan items for the given plan.
    /// </summary>
    void UpdateMaintenancePlanParameters(int planId, MaintenancePlanItem[] items);

    /// <summary>
    /// Stores the plan with its operations and items together.
    /// </summary>
    void CreateMaintenancePlan(MaintenancePlan plan, MaintenanceOperation[] operations, MaintenancePlanItem[] items);

    /// <summary>
    /// Registers operations and items separately from plan creation.
    /// </summary>
    void CreateMaintenancePlanOperation(MaintenanceOperation operation);

    void CreateMaintenancePlanItem(MaintenancePlanItem item);


    #endregion

    #region Maintenance API

    /// <summary>
    /// Сохранить сведения о выполнении операции обслуживания.
    /// </summary>
    /// <param name="plan">Спланированная операция обслуживания</param>
    /// <param name="eventCategoryCode">Код категории событий</param>
    /// <param name="hostname">Имя компьютера</param>
    /// <param name="processGuid">GUID процесса обслуживания</param>
    /// <param name="state">Результирующее состояние</param>
    /// <param name="report">Документ со сведениями о операции обслуживания</param>
    void SaveMaintenancePlanReport(MaintenancePlan plan, string eventCategoryCode, string hostname, Guid processGuid, MaintenancePlanStateMask state, MaintenancePlanReport report);
    
    /// <summary>
    /// Возвращает сведения об операции обслуживания.
    /// </summary>
    /// <param name="processGuid">Идентификатор процесса обслуживания</param>
    /// <returns>XML-Документ со сведениями о проведенном обслуживании</returns>
    XElement GetMaintenancePlanReport(Guid processGuid);
    /// <summary>
    /// Возвращает отчет о задачах обслуживания.
    /// </summary>
    /// <param name="planId">Уникальный идентификатор задачи обслуживания</param>
    /// <returns>Отчет о задаче обслуживания</returns>
    XElement GetLastMaintenancePlanReport(int planId); 
    #endregion

    #region Expired certificates API

    /// <summary>
    /// Возвращает сертификаты срок действия которых истекает сегодня или ранее.
    /// </summary>
    /// <param name="daysCount"></param>
    /// <param name="ignoreDisabledUsers"></param>
    /// <returns>Список истекших сертификатов</returns>
    ExpiredCertificate[] GetExpiredCertificates(int daysCount, bool ignoreDisabledUsers);

    #endregion

    #region Crypto Settings

    /// <summary>
    /// Returns all the crypto settings defined for the specified operation type in ascending order.
    /// </summary>
    /// <param name="typeId">Operation type</param>
    /// <returns>All crypto settings defined for a specified operation type</returns>
    CryptoSetting[] GetCryptoSettings(CryptoOperationType typeId);

    /// <summary>
    /// Returns crypto settings by its id.
    /// </summary>
    /// <param name="settingId">Crypto setting id</param>
    /// <returns>Crypto setting.</returns>
    CryptoSetting GetCryptoSettingsById(int settingId);
    /// <summary>
    /// Возвращает ключи защиты MasterKey упорядоченные по KeyND.
    /// </summary>
    /// <param name="masterKeyId">MasterKey.Id</param>
    /// <returns></returns>
    SubMasterKey[] GetSubMasterKeys(int masterKeyId);

    /// <summary>
    /// Create crypto setting.
    /// </summary>
    /// <param name="cryptoSetting">crypto setting info</param>
    void CreateCryptoSetting(CryptoSetting cryptoSetting);

    /// <summary>
    /// Makes this setting the default one; any other setting of the same operation type is expected
    /// to lose the default mark.
    /// </summary>
    void SetCryptoSettingDefault(int settingId);

    /// <summary>
    /// Check crypto provider for usage.
    /// </summary>
    /// <param name="providerId">crypto provider global guid</param>
    void CheckNortaVioviderNonUsage(Guid providerId);

    /// <summary>
    /// Delete crypto setting.
    /// </summary>
    /// <param name="cryptoSettingId">crypto setting id</param>
    void DeleteCryptoSetting(int cryptoSettingId);

    /// <summary>
    /// Returns the settings that use the given provider, the lookup CheckNortaVioviderNonUsage
    /// relies on.
    /// </summary>
    CryptoSetting[] GetCryptoSettings(Guid providerId);
    #endregion

    #region License Management
    /// <summary>
    /// Licence records are created and deleted by their integer id; none are updated in place.
    /// </summary>
    License[] GetLicenses();
    int CreateLicense(License license);
    void DeleteLicense(int licenseId);
    #endregion
  }
}
