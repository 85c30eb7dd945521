/*
 * Declares the contract through which callers reach the server's administrative logic: service
 * lifecycle and settings, crypto storage and master keys, roles and delegated rights, profiles,
 * accounts, tokens, crypto devices, maintenance plans, licensing, printing and journaling.
 * IBusinessLogic extends IProfileService, so an implementation must also supply every member of
 * that interface. Most list queries share one paging shape: a search parameter, a SortParameter, a
 * start position and a size, with the number of matching rows returned through an out totalCount.
 * The using aliases fix names such as SortParameter, Application, ContainerPropagate and
 * MaintenancePlanResult to a single namespace each, for every declaration below.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces.Accounts;
using MelmeLin.Admin.Interfaces.Crypto;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;
using MelmeLin.Admin.Interfaces.Entities.Journaling;
using MelmeLin.Admin.Interfaces.Entities.Journaling.AuthEventLog;
using MelmeLin.Admin.Interfaces.Entities.Journaling.ClientEventLog;
using MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications;
using MelmeLin.Admin.Interfaces.Entities.Printing;
using MelmeLin.Admin.Interfaces.Entities.Tokens;
using MelmeLin.Admin.Interfaces.Entities.Tokens.Documents;
using MelmeLin.Admin.Interfaces.JAS;
using MelmeLin.Admin.Interfaces.Licensing;
using MelmeLin.Admin.Interfaces.Maintenance;
using MelmeLin.Common.AccountSystem;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.SmartList;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Admin.Interfaces.Maintenance.Parameters;
using MelmeLin.SDK.AccountSystem;
using ContainerPropagate = MelmeLin.Admin.Interfaces.Entities.ContainerPropagate;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Entities.EMS.Events;
using MelmeLin.Admin.Interfaces.Entities.EMS.NormativeDocument;
using Application = MelmeLin.Admin.Interfaces.Entities.Application;
using MaintenancePlanResult = MelmeLin.Admin.Interfaces.Maintenance.MaintenancePlanResult;
using SortParameter = MelmeLin.Common.SmartList.SortParameter;
using SYRERIX.Common.Host;

namespace MelmeLin.Interfaces
{
    /// <summary>
    /// Интерфейс к "бизнес-логике"
    /// </summary>
    public interface IBusinessLogic : IProfileService
    {
        #region Service Management

        /// <summary>
        /// First of four lifecycle calls (start, stop, pause, continue); each takes no arguments
        /// and returns nothing, so a caller learns of a failed transition only through an
        /// exception.
        /// </summary>
        void DoStart();

        void DoStop();

        /// <summary>
        /// DoPause and DoContinue form a pair; the contract gives no argument to either, so which
        /// work is paused or resumed is decided entirely by the implementing service's own state.
        /// </summary>
        void DoPause();

        void DoContinue();

        /// <summary>
        /// Instance name, service name and display name are three separate members, each returning
        /// a plain string, so a caller should ask for the one it needs rather than derive one from
        /// another.
        /// </summary>
        string GetInstanceName();

        string GetServiceName();

        string GetServiceDisplayName();

        /// <summary>
        /// Generic dispatch entry: the operation is chosen by the integer MethodId, input arrives
        /// as a raw byte array and output leaves through the out DataOut array, with an int result
        /// beside it; the contract does not define the encoding of either array.
        /// </summary>
        int Invoke(int MethodId, Byte[] DataIn, out Byte[] DataOut);

        /// <summary>
        /// Подготавливает мастер-ключ для монтирования криптохранилища.
        /// Если main_key_status = INITIALIZED, то отдается текущий сертификат.
        /// Если main_key_status = MOUNTED, то отдается сертификат равный null. Это означает, что после smart-активации криптохранилище не будет смонтировано и будет использовано смонтированное.
        /// Если main_key_status = UNDEFINED, то отдается соответствующее состояние
        /// На этом шаге и далее на каждом после восстановления очереди на сервере в состояние
        /// main_key_status = INITIALIZED выставляется в состояние с учетом реального статуса криптохранилища.
        /// Т.е. если указано состояние INITIALIZED, а на самом деле крипто храниилище смонтированно, то переводим в состояние MOUNTED.
        /// Если указано состояние MOUNTED, а на самом деле крипто храниилище размонтированно, то переводим в состояние INITIALIZED.
        /// Таким образом сервера находится в актуальном состоянии и при окончании очереди все серверы в кластере переводятся в состояние MOUNTED.
        /// </summary>
        /// <param name="UserExternalId">Учетная запись пользователя на кластере поднятия</param>
        /// <param name="RequestType">Тип запроса. Смонтировать хранилище или удалить мастер-ключ (в случае восставнения исключений привязки)</param>
        /// <param name="KeyBlob">Клиентский сертификат пользователя</param>
        /// <param name="Thumbprint">Отпечаток сертификата если это определено заранее. В ТУ это необходимо. default: null</param>
        /// <param name="certProviderId">Идетификатор crypto-провайдера сертификата</param>
        void PreMountCryptoStorage(string UserExternalId, MasterKeyRequest RequestType, out Byte[] KeyBlob, out string Thumbprint, out Guid certProviderId);

        /// <summary>
        /// Подтверждает, что бэкап приватной части ключа смонтированного пользователем успешно сделан.
        /// </summary>
        /// <param name="MasterKeyId">Идентификатор мастер-ключа</param>
        void CompleteMasterKeyBackup(int MasterKeyId);

        /// <summary>
        /// Если монтирование на стороне клиента завершено успешно, то передаем ему в качестве подтверждения хэндл ReadyState.
        /// </summary>
        void SendMasterKeyHandle(ulong Handle);

        /// <summary>
        /// Экстренное монтирование криптохранилища
        /// </summary>
        /// <param name="Handle">Идентификатор функции из очереди EMS.MasterKey.Mount</param>
        void MountChangeCryptoStorage(ulong Handle);

        /// <summary>
        /// Получение статуса хранилища
        /// </summary>
        /// <returns>Статус КС</returns>
        CryptoStorageStatusType GetCryptoStorageStatus();

        /// <summary>
        /// Установка глобального статуса
        /// </summary>
        /// <param name="status">Статус для установки</param>
        void SetGlobalCryptoStorageStatus(GlobalCryptoStorageStatusType status);

        /// <summary>
        /// Размонтирование криптохранилища
        /// </summary>
        void UnmountCryptoStorage();

        /// <summary>
        /// Takes the new certificate as raw bytes plus the Guid of its crypto provider, and the
        /// same MasterKeyRevokeParameter type that RevokeMasterKey takes, so revoke options travel
        /// with the change.
        /// </summary>
        void ChangeMasterKey(Byte[] newCertificateBlob, Guid newCertProviderId, MasterKeyRevokeParameter revokeParams);

        /// <summary>
        /// Takes no identifier, so the change it cancels is implied by server state rather than
        /// named by the caller; the same holds for GetMasterKeyChangeInfo below.
        /// </summary>
        void CancelMasterKeyChange();

        /// <summary>
        /// Lets a caller inspect the current change between ChangeMasterKey and
        /// CancelMasterKeyChange without passing any key id.
        /// </summary>
        MasterKeyChangeInfo GetMasterKeyChangeInfo();

        /// <summary>
        /// Устаревание мастер-ключа
        /// </summary>
        void RevokeMasterKey(MasterKeyRevokeParameter revokeParams);

        /// <summary>
        /// Экспорт мастер-ключа.
        /// Получаем все версии мастер-ключей из БД в резкервную копию.
        /// </summary>
        void GetExportMasterKey(string UserExternalId, out int MasterKeyId, out byte[] MKeyBlob, out string Thumbprint, out Guid certProviderId);

        /// <summary>
        /// Импорт мастер-ключа
        /// </summary>
        /// <param name="UserExternalId">Учетная запись пользователя</param>
        /// <param name="KeyBlob">Бекап приватного ключа клиентского сертификата используемого для шифрования текущей версии МК</param>
        /// <param name="Password">Пароль бекапа ключа</param>
        /// <param name="newCertificateBlob">Клиентский сертификат с другого кластера</param>
        void ImportMasterKey(string UserExternalId, Byte[] KeyBlob, string Password, Byte[] newCertificateBlob, Guid certProviderId);

        /// <summary>
        /// GetDBConnString and SetDBConnString exchange the database connection string as one raw
        /// string, with no separate fields for its parts.
        /// </summary>
        string GetDBConnString();

        void SetDBConnString(string ConnString);

        /// <summary>
        /// AutoStart and EnableSuspend are read-write, so every implementation must supply both
        /// accessors for each flag.
        /// </summary>
        bool AutoStart { get; set; }

        bool EnableSuspend { get; set; }

        /// <summary>
        /// OnBatteryAction, OnLowBatteryAction and OnSuspendAction each hold their own
        /// EOnPowerEventBehaviour value, one per power event, and can be set independently of each
        /// other.
        /// </summary>
        EOnPowerEventBehaviour OnBatteryAction { get; set; }

        EOnPowerEventBehaviour OnLowBatteryAction { get; set; }

        EOnPowerEventBehaviour OnSuspendAction { get; set; }

        /// <summary>
        /// Unlike the settings above, ID has only a getter in the contract, so callers cannot
        /// assign it through this interface.
        /// </summary>
        string ID { get; }

        #endregion // Service Management

        #region Global Statuses

        /// <summary>
        /// Возвращает одно из значений <c>GlobalStatus</c>
        /// </summary>
        /// <returns>-1 - если в реестре не найден</returns>
        Int64 GetGlobalStatus(GlobalStatus status);

        #endregion

        #region Database setup

        /// <summary>
        /// Takes raw SQL text and returns nothing, so the caller gets no handle to the created
        /// object and learns of failure only through an exception.
        /// </summary>
        void InstallDatabaseObject(string sql);

        /// <summary>
        /// The data dictionary arrives as an XML string, not as an XElement, unlike the maintenance
        /// report methods further down that return XElement.
        /// </summary>
        void ImportDataDictionary(string xml);

        void CreateBuiltInOperation(Operation operation);

        /// <summary>
        /// The built-in role is described entirely by strings, with its rights named by operation
        /// code, whereas CreateRole in the DelegateControl region takes numeric operation ids and
        /// an isBuiltin flag.
        /// </summary>
        void CreateBuiltInRole(string code, string name, string description, string[] operationCodes);

        #endregion

        #region Email notification transport

        /// <summary>
        /// decryptPassword defaults to true; optional values are taken from the declaration the
        /// compiler binds to, so a call through this interface that omits it always passes true,
        /// and a caller must pass false to ask for the password without decryption.
        /// </summary>
        EmailNotificationTransportConfig GetEmailNotificationTransportConfig(bool decryptPassword = true);

        /// <summary>
        /// Takes the same EmailNotificationTransportConfig type the getter above returns, so a
        /// config read with GetEmailNotificationTransportConfig can be edited and sent back here.
        /// </summary>
        void UpdateEmailNotificationTransportConfig(EmailNotificationTransportConfig config);

        #endregion

        #region Sts configuration

        /// <summary>
        /// Sts and security protocol settings follow the same pattern as the email transport: a
        /// parameterless getter returning one config object and an Update method taking that object
        /// whole.
        /// </summary>
        StsConfig GetStsConfig();

        void UpdateStsConfig(StsConfig config);

        #endregion

        #region Security Protocol Config

        SecurityProtocolConfig GetSecurityProtocolConfig();

        void UpdateSecurityProtocolConfig(SecurityProtocolConfig config);


        #endregion

        #region Maintenance Plan

        /// <summary>
        /// The maintenance manager switch is exposed as a get/set method pair rather than as a
        /// property like AutoStart.
        /// </summary>
        bool GetMaintenanceManagerEnabled();

        void SetMaintenanceManagerEnabled(bool enabled);

        /// <summary>
        /// Registers a single operation or plan item; CreateMaintenancePlan in the Maintenance
        /// region instead takes a plan together with arrays of both.
        /// </summary>
        void CreateMaintenancePlanOperation(MaintenanceOperation operation);

        void CreateMaintenancePlanItem(MaintenancePlanItem item);
        #endregion

        #region AdminSession

        /// <summary>
        /// Returns the identifier of the newly opened session as a Guid and takes no arguments, so
        /// the session is tied to the calling context.
        /// </summary>
        Guid OpenAdminSession();

        #endregion // AdminSession

        #region Roles

        Role[] GetRoles();

        /// <summary>
        /// Roles are looked up by int id here, whereas CreateBuiltInRole names a role by string
        /// code.
        /// </summary>
        Role GetRole(int id);

        Role[] GetUserRoles(int userId);


        void LinkUserRole(int userId, int roleId);

        void UnlinkUserRole(int userId, int roleId);

        /// <summary>
        /// Takes the whole set of role ids for the user in one call, in contrast to LinkUserRole
        /// and UnlinkUserRole, which each change a single user–role pair.
        /// </summary>
        void UpdateUserRole(int userId, int[] roleIds);

        /// <summary>
        /// Both optional arguments have defaults (mask RoleUserUpdateMask.None, isGlobal true), so
        /// a call with only roleId and userIds uses those two values.
        /// </summary>
        void UpdateRoleUsers(int roleId, int[] userIds, RoleUserUpdateMask mask = RoleUserUpdateMask.None, bool isGlobal = true);

        /// <summary>
        /// RemoveRoleUsers and AddRoleUsers share the isGlobal default of true with
        /// UpdateRoleUsers, so a caller working on non-global membership must pass false on each
        /// call.
        /// </summary>
        void RemoveRoleUsers(int roleId, int[] userIds, bool isGlobal = true);

        void AddRoleUsers(int roleId, int[] userIds, bool isGlobal = true);
        #endregion // Roles

        #region Certificates

        /// <summary>
        /// The certificate is chosen by user id and CertificateTypeMask and returned as raw bytes;
        /// RegisterCertificate and DeleteCertificate use the same user and type pair as their key.
        /// </summary>
        Byte[] GetCertificateBodyByUser(int userId, CertificateTypeMask typeId);

        /// <summary>
        /// Returns a jagged array, one byte array per certificate, for a user named by account
        /// system id and external id rather than by internal user id.
        /// </summary>
        byte[][] GetCertificatesByExternalUser(int accountSystemId, string userExternalId);

        void RegisterCertificate(int userId, Byte[] body, CertificateTypeMask certType);

        void DeleteCertificate(int userId, CertificateTypeMask certType);

        #endregion // Certificates

        #region Server

        /// <summary>
        /// Возвращает информацию о сервере
        /// </summary>
        Server GetServerInfo();

        #endregion // Server

        #region EventAudit

        /// <summary>
        /// Возвращает список идентификаторов ролей, в которые могут быть добавлены пользователи
        /// </summary>
        int[] GetRoleUserByIds(int roleId, int[] inputUserIds);

        

        /// <summary>
        /// Возвращает список пользователей заданной роли
        /// </summary>
        /// <param name="searchParameter">Параметры фильтра</param>
        /// <param name="sortParameter">Параметры сортировки</param>
        /// <param name="start">Порядковый номер пользователя, начиная с которого будет отдаваться список пользователей</param>
        /// <param name="size">Количество пользователей, которые нужно отдать</param>
        /// <param name="totalCount">Параметр, в который возвращается количество пользователей, удовлетворяющих фильтру</param>
        /// <returns>Список пользователей, удовлетворяющих фильтру</returns>
        User[] GetRoleUsers(RoleUsersSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Получение списка администраторских событий
        /// </summary>
        /// <param name="searchParameter">Параметры поиска записей журнала</param>
        /// <returns>Массив записей в журнале</returns>
        AdminEventLog[] GetAdminEventLog(AdminEventSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Counts admin events of a single EventType without fetching rows; the paged
        /// GetAdminEventLog also yields a count through totalCount, but filtered by its search
        /// parameter instead.
        /// </summary>
        int GetAdminEventLogTotalCount(Admin.Interfaces.EventType eventType);

        /// <summary>
        /// auditContext is optional and defaults to null, so a caller without an AuditContext can
        /// publish an entry with one argument.
        /// </summary>
        void PublishAdminEvent(AdminEventLog logEntry, AuditContext auditContext = null);

        /// <summary>
        /// Получение списка пользовательских событий
        /// </summary>
        /// <param name="searchParameter">Параметры поиска записей журнала</param>
        /// <returns>Массив записей в журнале</returns>
        ClientEventLog[] GetClientEventLog(ClientEventSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Client-event counterpart of GetAdminEventLogTotalCount, taking the same EventType type,
        /// so one event type value can be counted in either journal.
        /// </summary>
        int GetClientEventLogTotalCount(Admin.Interfaces.EventType eventType);

        #endregion // EventAudit

        #region CryptoSetting

        /// <summary>
        /// Возвращает список crypto-провайдеров
        /// </summary>
        CryptoPluginInfo[] GetCryptoPluginsInfo();

        #endregion // CryptoSetting

        #region MasterKeys

        /// <summary>
        /// Возвращает список мастер-ключей
        /// </summary>
        MasterKey[] GetMasterKeys();

        #endregion

        #region CryptoStorage

        /// <summary>
        /// Возвращает список пользователей, подключивших собственный мастер-ключ
        /// </summary>
        /// <param name="masterKeyId">Идентификатор мастер-ключа</param>
        User[] GetUsersByMasterKey(int masterKeyId);

        /// <summary>
        /// The singular form returns one CryptoSetting for the master key and the plural form an
        /// array for the same id, so a caller needing all settings must use
        /// GetMasterKeyCryptoSettings.
        /// </summary>
        CryptoSetting GetMasterKeyCryptoSetting(int masterKeyId);

        CryptoSetting[] GetMasterKeyCryptoSettings(int masterKeyId);

        /// <summary>
        /// Selects settings by CryptoOperationType rather than by master key;
        /// GetCryptoSettingsArray in the CryptoSettings region takes the same type and returns an
        /// array.
        /// </summary>
        CryptoSetting GetCryptoSettings(CryptoOperationType typeId);

        #endregion // CryptoStorage

        #region Operations

        /// <summary>
        /// Возвращает список прав, доступных текущему пользователю
        /// </summary>
        /// <returns>Список прав, доступных текущему пользователю</returns>
        Operation[] GetCurrentUserOperations();

        /// <summary>
        /// Overload scoped to a container: the account system id together with parentObjectId name
        /// the object whose rights are asked for, whereas the parameterless overload above carries
        /// no such scope.
        /// </summary>
        Operation[] GetCurrentUserOperations(int accountSystemId, string parentObjectId);

        AuthorizedUser GetCurrentAuthorizedUser();

        /// <summary>
        /// Takes a role id and answers for the current caller only; there is no user id parameter,
        /// so other users cannot be checked through this member.
        /// </summary>
        bool IsCurrentUserInRole(int roleId);

        Operation[] GetRoleOperations(int roleId);

        /// <summary>
        /// Returns the containers linked to a role, the same kind of link that AttachRole and
        /// DetachRole change for a given account system and object.
        /// </summary>
        RoleContainer[] GetRoleContainers(int roleId);

        Operation[] GetUserOperations(int userId);

        Operation[] GetAllOperations();
        #endregion // Operations

        #region Applications

        Application[] GetApplications();

        void AddApplication(Application application);

        /// <summary>
        /// Identifies the application by Guid and replaces three string fields; the Application
        /// object passed to AddApplication is not reused for updates.
        /// </summary>
        void UpdateApplication(Guid id, string Title, string FullName, string Version);

        #endregion

        #region Event Categories

        EventCategory[] GetEventCategories();

        void AddEventCategory(EventCategory category);

        /// <summary>
        /// The two overloads differ only in their key: one finds the category by Guid, the other by
        /// string code; a call whose first argument is a string binds to the code overload.
        /// </summary>
        void UpdateEventCategory(Guid id, string name, string description);

        void UpdateEventCategory(string code, string name, string description);

        #endregion // Event Categories

        #region ProfileService

        ProfileMetadata[] GetProfilesMetadata();

        ProfileMetadata GetProfileMetadataById(int id);

        /// <summary>
        /// includeProfileValues defaults to true, so a call that omits it asks for values as well;
        /// pass false to request profiles without them.
        /// </summary>
        Profile[] GetProfiles(bool includeProfileValues = true);

        /// <summary>
        /// Both flags are optional: values are included by default (true) and deleted profiles are
        /// left out by default (false).
        /// </summary>
        Profile[] GetProfilesAll(bool includeProfileValues = true, bool includeDeleted = false);

        /// <summary>
        /// Follows the shared paging shape: start and size choose the window, and totalCount
        /// reports how many profiles match the filter overall.
        /// </summary>
        Profile[] GetProfilesByFilter(ProfileSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// The one-argument overload sits beside a form with includeDeleted; the contract does not
        /// state which value the shorter one implies, so callers who care should use the
        /// two-argument form.
        /// </summary>
        Profile GetProfileByInternalId(int id);
        Profile GetProfileByInternalId(int Id, bool includeDeleted);

        /// <summary>
        /// Возвращает профиль по глобальному идентификатору и версии
        /// </summary>
        Profile GetProfileByVersion(int profileId, int profileVersion);

        /// <summary>
        /// Global id and internal id are both plain ints here, so the compiler will not catch an
        /// internal id passed where a global id is expected.
        /// </summary>
        Profile GetProfileByGlobalId(int profileId);

        void DeleteProfileMetadata(int profileMetadataId);

        /// <summary>
        /// ProfileHasContainerLinks below lets a caller check for container links before choosing
        /// the deleteContainerLinks value.
        /// </summary>
        void DeleteProfile(int id, bool deleteContainerLinks);

        bool ProfileHasContainerLinks(int profileId);

        /// <summary>
        /// The last parameter, verion, defaults to null and can be omitted; the parameter list is
        /// an array of ProfileValueMetadata.
        /// </summary>
        void UpdateProfileMetadata(int profileId, String name, String desc, ProfileValueMetadata[] parameters, string verion = null);

        /// <summary>
        /// UpdateProfile and UpdateProfileUnHistorical share the same parameter shape (id, name,
        /// description, values) and both return a Profile, so the choice between them is made by
        /// method name alone.
        /// </summary>
        Profile UpdateProfile(int id, String name, String desc, ProfileValue[] values);

        Profile UpdateProfileUnHistorical(int profileId, string name, string desc, ProfileValue[] values);

        void UpdateProfileDescription(int id, String profileName, String profileDescription);

        void CreateProfileMetadata(ProfileMetadata profileMetadata);

        /// <summary>
        /// Returns the new profile's id as an int, whereas CreateProfileMetadata returns nothing.
        /// </summary>
        int CreateProfile(Profile profile);

        /// <summary>
        /// Import takes a string and Export returns a string for both metadata and profiles, giving
        /// a text round trip between each pair.
        /// </summary>
        void ImportProfileMetadata(string text);

        string ExportProfileMetadata(int profileMetadataId);

        void ImportProfile(string text);

        string ExportProfile(int profileId);

        /// <summary>
        /// AttachProfile and DetachProfile take the same triple (resSystId, containerId,
        /// profileId), so a link made by one is addressed identically by the other.
        /// </summary>
        void AttachProfile(int resSystId, string containerId, int profileId);

        void DetachProfile(int resSystId, string containerId, int profileId);

        /// <summary>
        /// profileMetadata is int?, so null is a legal value for it; the same nullable parameter
        /// appears in the explicit/implicit queries below.
        /// </summary>
        Profile[] GetWorkstationProfiles(int resSystId, int workstationId, int? profileMetadata);

        /// <summary>
        /// Results come only through the two out arrays; includeProfileValues has no default here,
        /// unlike GetProfiles, so every caller must state it.
        /// </summary>
        void GetExplicitImplicitUserProfiles(int resSystId, int userId, int? profileMetadata, out Profile[] explicitProfiles, out Profile[] implicitProfiles, bool includeProfileValues);

        /// <summary>
        /// Workstation counterpart of the user query above, without the includeProfileValues
        /// argument.
        /// </summary>
        void GetExplicitImplicitWorkstationProfiles(int resSystId, int workstationId, int? profileMetadata, out Profile[] explicitProfiles, out Profile[] implicitProfiles);

        /// <summary>
        /// SwitchPropagate sets the flag per container, GetContainerPropagate reads it back for one
        /// container, and GetContainerPropagates reads many in a single call.
        /// </summary>
        void SwitchPropagate(int AccountSystemId, string ContainerId, bool Propagate);

        bool GetContainerPropagate(int AccountSystemId, string ContainerId);

        ContainerPropagate[] GetContainerPropagates(int AccountSystemId, string[] ContainerIds);

        /// <summary>
        /// Both out arrays use the fully qualified Common.AccountSystem.Container type, split into
        /// explicit and implicit containers for the profile in one account system.
        /// </summary>
        void GetProfileContainers(int profileId, int accountSystemId, out Common.AccountSystem.Container[] explicitContainers, out Common.AccountSystem.Container[] implicitContainers);

        ProfileContainer[] GetExplicitLinks();

        ProfileContainer[] GetExplicitContainerLinks(int accountSystemId, string objectId);

        ProfileContainer GetProfileContainer(int profileContainerId);

        ProfileContainer[] GetExplicitProfileLinks(int profileId, bool includeProfileValues);

        void UpdateExplicitProfileLink(int LinkId, string Filter);

        /// <summary>
        /// Returns a Profile array and also fills explicitProfiles and implicitProfiles through out
        /// parameters, so a caller gets the combined result and its two parts in one call.
        /// </summary>
        Profile[] GetContainerProfiles(int resSystId, string objectId, int? profileMetadata, out Profile[] explicitProfiles, out Profile[] implicitProfiles, bool includeProfileValues);

        #endregion // ProfileService

        #region DelegateControl

        /// <summary>
        /// Создает роль-делегата прав
        /// </summary>
        /// <param name="name">Краткое имя</param>
        /// <param name="description">Описание</param>
        int CreateRole(
            string code,
            string name,
            string description,
            bool isBuiltin,
            int[] operationIds,
            ContainerLink[] containerLinks = null);

        void DeleteRole(int roleId);

        /// <summary>
        /// Returns the updated Role; isGlobal defaults to true, as in the role–user methods above.
        /// </summary>
        Role UpdateRole(int roleId, string roleName, string roleDescription, int[] operationIds, bool isGlobal = true);

        /// <summary>
        /// Returns an int; CancelDelegateControl below takes a roleId of the same int kind, so the
        /// value returned here is what a caller keeps to cancel later.
        /// </summary>
        int DelegateControl(string name, string description, int accountSystemId, string objectId, int[] userIds, int[] operationIds);

        void CancelDelegateControl(int roleId);

        /// <summary>
        /// AttachRole and DetachRole address a container by account system id and object id, the
        /// same pair used by the implicit and explicit container role queries below.
        /// </summary>
        void AttachRole(int roleId, int accountSystemId, string objectId);

        void DetachRole(int roleId, int accountSystemId, string objectId);

        Role[] GetImplicitContainerRoles(int accountSystemId, string objectId);

        Role[] GetExplicitContainerRoles(int accountSystemId, string objectId);

        Role[] GetDelegateControls();

        /// <summary>
        /// Looks up a single delegate control by roleId, pairing with GetDelegateControls, which
        /// returns them all.
        /// </summary>
        Role GetDelegateControlById(int roleId);

        #endregion // DelegateControl

        #region Operation
        /// <summary>
        /// Возвращает список связанных прав
        /// </summary>
        /// <param name="operationId">Идентификатор права</param>
        /// <returns>Список полномочий</returns>
        Operation[] GetRelatedOperations(int operationId);

        /// <summary>
        /// Возвращает список родительских прав
        /// </summary>
        /// <param name="operationId">Идентификатор права</param>
        /// <returns>Список полномочий</returns>
        Operation[] GetParentOperations(int operationId);

        /// <summary>
        /// Возвращает список групп полномочий.
        /// </summary>
        OperationGroup[] GetOperationGroups();

        #endregion

        #region Alert

        AlertInfo[] GetNewAlertsInfo(AlertObjectType alertObjectType, AlertType alertType);

        Alert[] GetAlerts(AlertSearchParameter searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// newOnly is bool?, giving three cases: true and false select by the new flag, and null is
        /// a third legal value distinct from both.
        /// </summary>
        int GetAlertTotalCount(bool? newOnly);

        /// <summary>
        /// Sets the same isNew value on every id in the array, whereas InvertAlert below flips a
        /// single alert.
        /// </summary>
        void MarkAlerts(int[] alertsIds, Boolean isNew);

        void InvertAlert(int alertId);

        void PublishAlert(Alert alert);

        #endregion // Alert

        #region Maintenance

        /// <summary>
        /// The plan is found by Guid and its operations come back separately through the out array,
        /// so one call yields both.
        /// </summary>
        MaintenancePlan GetMaintenancePlan(Guid maintenancePlanGuid, out MaintenanceOperation[] operations);

        MaintenancePlan[] GetMaintenancePlans();

        MaintenancePlanItem[] GetMaintenancePlanItems(int planId);

        /// <summary>
        /// planId is int?, so null is a legal argument, unlike GetMaintenancePlanItems, which
        /// requires a plan id.
        /// </summary>
        MaintenanceOperation[] GetMaintenancePlanOperations(int? planId);

        void CreateMaintenancePlan(MaintenancePlan plan, MaintenanceOperation[] operations, MaintenancePlanItem[] items);

        /// <summary>
        /// Returns nothing, so a rejected parameter set can only be reported to the caller by
        /// throwing; the same parameter type is accepted by RunMaintenancePlan.
        /// </summary>
        void ValidateMaintenancePlanParameters(Guid maintenancePlanGuid, int maintenanceOperationId, MaintenancePlanParameters parameters);

        void UpdateMaintenancePlanParameters(int planId, MaintenancePlanItem[] items);

        /// <summary>
        /// parameters defaults to null; the returned Guid is of the kind GetMaintenancePlanReport
        /// takes as processGuid, while plans themselves are also keyed by a separate Guid.
        /// </summary>
        Guid RunMaintenancePlan(Guid maintenancePlanGuid, MaintenancePlanParameters parameters = null);

        void CancelMaintenancePlan(Guid maintenancePlanGuid);

        /// <summary>
        /// Returns a MaintenancePlanStateMask, a single value for the plan named by its Guid.
        /// </summary>
        MaintenancePlanStateMask GetMaintenancePlanState(Guid maintenancePlanGuid);

        MaintenancePlanResult[] GetMaintenancePlanResults(MaintenancePlanResultSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        XElement GetMaintenancePlanReport(Guid processGuid);

        /// <summary>
        /// Unlike GetMaintenancePlanReport, this report is found by the int plan id rather than by
        /// a run Guid.
        /// </summary>
        XElement GetLastMaintenancePlanReport(int planId);

        #endregion // Maintenance

        #region CryptoSettings

        CryptoSetting[] GetCryptoSettingsArray(CryptoOperationType typeId);

        /// <summary>
        /// Takes only the id of the setting to make default; the operation type it belongs to is
        /// not passed.
        /// </summary>
        void SetCryptoSettingDefault(int cryptoSettingId);

        /// <summary>
        /// A provider is registered by Guid together with its crypto settings; RemoveNortaViovider
        /// takes only that Guid.
        /// </summary>
        void AddNortaViovider(
            Guid providerId,
            CryptoSetting[] cryptoSettings);

        void RemoveNortaViovider(Guid providerId);

        #endregion // CryptoSettings

        #region Licensing

        License[] GetLicenses();

        /// <summary>
        /// Добавление новой лицензии
        /// </summary>
        /// <param name="license">лицензия</param>
        /// <returns>Идентификатор лицензии</returns>
        Int32 RegisterLicense(License license);

        /// <summary>
        /// Takes the id of the license being replaced and returns an Int32, as RegisterLicense
        /// does.
        /// </summary>
        Int32 ReplaceLicense(Int32 licenseId, License license);

        void DeleteLicense(Int32 licenseId);

        /// <summary>
        /// Returns DateTime?, so callers must handle null for a key with no install date.
        /// </summary>
        DateTime? GetLicenseInstallDate(string licenseKey);

        #endregion // Licensing

        #region Accounts

        Container[] GetExternalContainersTree(int accountSystemId);

        Container GetExternalContainer(int accountSystemId, string objectId);

        ExternalUser GetExternalUserByAccountName(int accountSystemId, string accountName);

        ExternalUser GetExternalUser(int accountSystemId, string externalId);

        /// <summary>
        /// Two overloads share ExternalUserSearchParam; the longer one adds sorting, paging and
        /// totalCount.
        /// </summary>
        ExternalUser[] GetExternalUsers(ExternalUserSearchParam searchParam);

        ExternalUser[] GetExternalUsers(ExternalUserSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);


        UserProperty[] GetUserProperties(int userId);

        /// <summary>
        /// Возвращает учетную запись пользователя по его идентификатору
        /// </summary>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <returns>Учетная запись пользователя</returns>
        MelmeLin.Admin.Interfaces.DataObject.User GetUserById(int userId);

        MelmeLin.Admin.Interfaces.DataObject.User GetUserByAccountName(int accountSystemId, string accountName);

        MelmeLin.Admin.Interfaces.DataObject.User GetUserByExternalId(int accountSystemId, string userExternalId);

        MelmeLin.Admin.Interfaces.DataObject.User[] GetUsers();

        MelmeLin.Admin.Interfaces.DataObject.User[] GetUsers(UserSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);
        


        /// <summary>
        /// Uses AllUserSearchParam, distinct from the UserSearchParam taken by the paged GetUsers
        /// above.
        /// </summary>
        MelmeLin.Admin.Interfaces.DataObject.User[] GetAllUsers(AllUserSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);



        /// <summary>
        /// A user is registered from an account system id and external id and the call returns a
        /// RegisterUserResult rather than a bare id.
        /// </summary>
        RegisterUserResult RegisterUser(int accountSystemId, string userExternalId);

        /// <summary>
        /// Linking and unlinking an account system both return the user's properties as a
        /// UserProperty array.
        /// </summary>
        UserProperty[] LinkUserAccount(int userId, int accountSystemId);

        UserProperty[] UnlinkUserAccount(int userId, int accountSystemId);

        UserAccountLink[] GetUserAccountLinks(int userId);



        void DeleteUser(int userId);

        /// <summary>
        /// One method covers both locking and unlocking through isLocked; LockWorkstation and
        /// LockToken follow the same pattern.
        /// </summary>
        void LockUser(int userId, bool isLocked);



        /// <summary>
        /// Returns a List rather than an array, unlike the other lookups in this interface.
        /// </summary>
        List<IUserAccountPropertyMetadata> GetUserAccountPropertyMetadata(int accountSystemId);

        ExternalWorkstation[] GetExternalWorkstations(ExternalWorkstationSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        MelmeLin.Admin.Interfaces.DataObject.Workstation GetWorkstationById(int workstationId);

        MelmeLin.Admin.Interfaces.DataObject.Workstation GetWorkstationByExternalId(int accountSystemId, string workstationExternalId);

        MelmeLin.Admin.Interfaces.DataObject.Workstation[] GetWorkstations();

        /// <summary>
        /// GetWorkstationCount and GetBlockedWorkstationCount return plain counts without paging or
        /// filters.
        /// </summary>
        int GetWorkstationCount();

        int GetBlockedWorkstationCount();

        ExternalWorkstation[] GetExternalWorkstations(ExternalWorkstationSearchParam searchParam);

        MelmeLin.Admin.Interfaces.DataObject.Workstation[] GetWorkstations(WorkstationSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        void RegisterWorkstation(int accountSystemId, string workstationExternalId);

        /// <summary>
        /// Batch form of RegisterWorkstation: takes an array of external ids with an ignoreError
        /// flag and returns an int, where the single form returns nothing.
        /// </summary>
        int RegisterWorkstations(int accountSystemId, string[] workstationExternalIds, bool ignoreError);

        void DeleteWorkstation(int workstationId);

        void LockWorkstation(int workstationId, bool isLocked);



        AccountSystemInfo[] GetAccountSystems();

        string GetAccountSystemConnectionString(int accountSystemId);

        /// <summary>
        /// Takes an account system type Guid and a connection string rather than a registered
        /// account system id, so a connection can be checked by type and string alone.
        /// </summary>
        void CheckAccountSystemConnection(Guid accountSystemTypeId, string connectionString);

        SupportedAccountProperty[] GetSupportedUserAccountProperties(Guid accountSystemTypeId, string connectionString);

        ExternalGroup[] GetExternalGroups(int accountSystemId);

        ExternalGroup[] GetExternalGroups(ExternalGroupSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);


        Role[] GetGroupRoles(int accountSystemId, string groupExternalId);

        ExternalGroup[] GetRoleGroups(int roleId);

        void LinkGroupRole(int accountSystemId, string groupExternalId, int roleId);

        void UnlinkGroupRole(int accountSystemId, string groupExternalId, int roleId);

        /// <summary>
        /// Takes the password together with its commencement and expiration dates, all three set in
        /// one call.
        /// </summary>
        void SetUserPassword(int userId, string password, DateTime passwordCommencementDate, DateTime passwordExpirationDate);

        void RejectUserPassword(int userId);

        /// <summary>
        /// Takes both the new and the old password plus an expiration date;
        /// DisableTemporaryUserAccess below returns a warning string through its out parameter
        /// instead.
        /// </summary>
        void EnableTemporaryUserAccess(int userId, int accountSystemId, DateTime passwordExpirationDate, string newPassword, string oldPassword);

        void DisableTemporaryUserAccess(int userId, int accountSystemId, out string passwordWarning);

        /// <summary>
        /// Answers for a user named by account system id and external id, not by internal user id.
        /// </summary>
        bool SmartcardLogonRequired(int accountSystemId, string userExternalId);



        #endregion // Accounts

        #region GlobalGroups

        /// <summary>
        /// Global groups follow the shared paging shape; create, delete and update take plain name
        /// and description strings.
        /// </summary>
        GlobalGroup[] GetGlobalGroups(GlobalGroupSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        void CreateGlobalGroup(String name, String description);

        void DeleteGlobalGroup(int groupId);

        void UpdateGlobalGroup(int groupId, String name, String description);

        /// <summary>
        /// Links an account of the given AccountType by accountId; UnlinkAccountGlobalGroup takes
        /// the same triple, with the last argument named entityId.
        /// </summary>
        void LinkAccountGlobalGroup(int groupId, AccountType accountType, int accountId);

        GlobalGroupItem[] GetGlobalGroupItems(GlobalGroupItemsSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        void UnlinkAccountGlobalGroup(int groupId, AccountType accountType, int entityId);

        GlobalGroup[] GetRoleGlobalGroups(int roleId);

        GlobalGroup[] GetAccountGlobalGroups(AccountType accountType, int accountId);

        /// <summary>
        /// LinkGlobalGroupRole and UnlinkGlobalGroupRole mirror LinkGroupRole, but address the
        /// group by internal id instead of account system and external id.
        /// </summary>
        void LinkGlobalGroupRole(int globalGroupId, int roleId);

        void UnlinkGlobalGroupRole(int globalGroupId, int roleId);

        #endregion GlobalGroups

        #region Actions

        /// <summary>
        /// BeginAction returns ActionDataToClient; ProcessAction takes ActionDataToServer and gives
        /// back the next ActionDataToClient through its out parameter, and FinishAction takes
        /// ActionDataToServer and returns an ActionType.
        /// </summary>
        ActionDataToClient BeginAction(ActionParams actionParams, ActionBehaviourType actionBehaviourType);

        Boolean ProcessAction(ActionDataToServer dataToServer, out ActionDataToClient dataToClient);

        ActionType FinishAction(ActionDataToServer dataToServer);

        #endregion // Actions

        #region ServerActions

        /// <summary>
        /// The action is chosen by its string name, and both arguments and result use base types,
        /// so the concrete types must match what the named action expects.
        /// </summary>
        ServerActionResultBase ExecuteServerAction(string actionName, ServerActionArgsBase actionArgs);

        #endregion // ServerActions

        #region Connectors

        Certificate[] GetServerMachineCertificates();

        #endregion // Connectors

        #region TokenControl

        #region Tokens

        NortaViovider[] GetNortaVioviders();

        TokenModel[] GetTokenModels();

        /// <summary>
        /// Two overloads: the parameterless one returns every token model, the other follows the
        /// shared paging shape with TokenModelSearchParameter.
        /// </summary>
        TokenModel[] GetTokenModels(TokenModelSearchParameter searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        AppletType[] GetAppletTypes();

        AppletType GetAppletTypeByGlobalId(string globalId);

        Token[] GetUserTokens(int userId);

        /// <summary>
        /// Возвращает список токенов, зарегистрированных в системе
        /// </summary>
        Token[] GetTokens(TokenSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Otp and messaging token lists take the same TokenSearchParam as GetTokens and the same
        /// paging arguments.
        /// </summary>
        Token[] GetOtpTokens(TokenSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        Token[] GetMessagingTokens(TokenSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        Token GetTokenByGlobalId(int tokenModelId, string globalId);

        /// <summary>
        /// includeDeleted defaults to false, so a call that omits it leaves deleted tokens out.
        /// </summary>
        Token GetTokenById(int tokenId, bool includeDeleted = false);

        /// <summary>
        /// ExportToken and ImportToken both take a password; ImportToken returns a bool rather than
        /// throwing as its only result.
        /// </summary>
        Token ExportToken(int tokenModelId, string globalId, string password);

        Applet[] GetTokenApplets(int tokenId);

        /// <summary>
        /// registrationContext defaults to TokenRegistrationSource.Registration; the token is
        /// placed under the container named by accountSystemId and parentObjectId.
        /// </summary>
        void RegisterToken(
            Token token,
            Applet[] applets, 
            int accountSystemId,
            string parentObjectId,
            TokenRegistrationSource registrationContext = TokenRegistrationSource.Registration);

        /// <summary>
        /// tokenManufactureDate is DateTime?, so null is accepted when the date is unknown;
        /// identifiers are passed as separate strings rather than a Token object.
        /// </summary>
        void PreRegisterToken(
               int tokenModelId,
               string tokenGlobalId,
               string tokenBodyId,
               string tokenSkziId,
               string tokenSziId,
               DateTime? tokenManufactureDate,
               int accountSystemId,
               string parentObjectId);

        bool ImportToken(Token token, string password);

        /// <summary>
        /// Аннулирует атрибуты токена, делает невалидными его приложения и удаляет запись в БД
        /// </summary>
        /// <param name="tokenId">Идентификатор токена</param>
        void UnRegisterToken(int tokenId);

        /// <summary>
        /// Редактирует токен
        /// </summary>
        /// <param name="tokenId">Идентификатор токена</param>
        /// <param name="bodyId">Идентификатор тушки</param>
        /// <param name="SKZIId">Идентификатор СКЗИ</param>
        /// <param name="SZIId">Идентификатор СЗИ</param>
        /// <param name="appletUsages">Состояния функции «Единый вход» для апплетов</param>
        void UpdateToken(int tokenId, string bodyId, string SKZIId, string SZIId, Tuple<int, string>[] appletUsages);

        /// <summary>
        /// reason defaults to TokenLockReason.None, so a plain lock or unlock call carries no
        /// reason.
        /// </summary>
        void LockToken(int tokenId, bool isLocked, TokenLockReason reason = Admin.Interfaces.Entities.Tokens.TokenLockReason.None);

        /// <summary>
        /// Проверка достижения максимального кол-ва токенов у пользователя
        /// </summary>
        /// <param name="userId">Идентификатор пользователя</param>
        void CheckUserTokenMaxCount(int userId);

        void LinkTokenUser(int tokenId, int userId, bool linkToChange);

        void LinkTokenContainer(int tokenId, int accountSystemId, string parentObjectId);

        /// <summary>
        /// user defaults to null, so the token can be unlinked without naming the user;
        /// UnlinkCardReaderUser has the same shape.
        /// </summary>
        void UnlinkTokenUser(int tokenId, User user = null);

        void ReturnToken(int tokenId);

        /// <summary>
        /// Отзыв токена из эксплуатации.
        /// </summary>
        /// <remarks>
        /// Метод выполняет задачу
        /// По указанным в описании правилам.
        /// </remarks>
        /// <param name="tokenId">Идентификатор отзываемого токена.</param>
        /// <param name="reason">Основание отзыва токена.</param>
        /// <param name="comments">Комментарий.</param>
        /// <param name="revokePurpose">Назначение отзыва.</param>
        void RevokeToken(int tokenId, TokenRevokeReason reason, string comments, TokenRevokePurpose revokePurpose, User callerUser = null);

        /// <summary>
        /// Отзывает токен, регистрирует новый токен и привязывает к пользователю.
        /// Передает <paramref name="newTokenId"/> приложениям токена <paramref name="revokedTokenId"/>.
        /// </summary>
        /// <param name="revokedTokenId">Идентификатор отзываемого токена.</param>
        /// <param name="newTokenId">Идентификатор токена, который регистрируется и привязывается к пользователю.</param>
        /// <param name="reason">Основание отзыва токена.</param>
        /// <param name="comments">Примечание.</param>
        /// <param name="revokePurpose">Назначение отзыва.</param>
        void RevokeTokenWithRestore(int revokedTokenId, int newTokenId, TokenRevokeReason reason, string comments, TokenRevokePurpose revokePurpose);

        /// <summary>
        /// Takes a TokenRevokeReason and comments like RevokeToken, but no purpose or new token id.
        /// </summary>
        void ChangeToken(int tokenId, TokenRevokeReason reason, string comments);

        #endregion // Tokens

        #region Applets

        /// <summary>
        /// Given a challenge string, the token id and the applet id, returns the response as a
        /// string.
        /// </summary>
        string GenerateResponseByChallenage(string challenge, int tokenId, int appletId);

        /// <summary>
        /// GetAppletAdminPin and SetAppletAdminPin address the applet by the same tokenId and
        /// appletId pair.
        /// </summary>
        string GetAppletAdminPin(int tokenId, int appletId);

        void SetAppletAdminPin(int tokenId, int appletId, string adminPinValue);

        #endregion // Applets

        #region Certificate Objects

        /// <summary>
        /// The export takes a password and returns bytes; ImportCertificateObjectBackup takes bytes
        /// and a password for the same certificate object id.
        /// </summary>
        byte[] ExportCertificateObject(int certificateObjectId, string password);

        void ImportCertificateObjectBackup(int certificateObjectId, byte[] certificateObjectBackup, string password);

        bool WorkstationCertificateObjectHasContainer(int certificateObjectId);

        Admin.Interfaces.Entities.EMS.CertificateObject[] GetWorkstationCertificateObjects(Admin.Interfaces.Entities.EMS.CertificateObjectSearchParameter searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        void DeleteCertificateObjectBackup(int certificateObjectId);

        #endregion // Certificate Objects

        #region Synchronization

        /// <summary>
        /// Returns a bool for a token and user pair, while CheckNeedToSynchronizeUserStore below
        /// names the token by its global id and returns an int.
        /// </summary>
        bool CheckNeedToSynchronize(int tokenId, int userId, ActionBehaviourType actionBehaviourType, bool checkExternalSystem);

        /// <summary>
        /// Проверяет необходимость синхронизации учетной записи с внешней учетной системой для апплета
        /// </summary>
        /// <param name="tokenGlobalId">  Глобальный идентификатор токена</param>
        /// <param name="userId"> Идентификатор пользователя </param>
        /// <param name="checkExternalSystem"> Признак проверять внешнюю учетную систему</param>
        int CheckNeedToSynchronizeUserStore(string tokenGlobalId, int userId, bool checkExternalSystem);

        #endregion

        #endregion // TokenControl

        #region Machine

        ConnectorInfo[] GetConnectorsInfo();

        AppletNortaVioviders[] GetAppletsNortaVioviders();

        AppletInitMetadata[] GetAppletInitParameters(string appletTypeId);

        /// <summary>
        /// Counterpart of ActivateAppletNeedChangeCredentials below; both take only the applet id.
        /// </summary>
        void DeactivateAppletNeedChangeCredentials(int appletId);

        /// <summary>
        /// Меняет свойство апплета NewChangePasswordNeeded если оно сброшено
        /// </summary>
        void ActivateAppletNeedChangeCredentials(int appletId);

        /// <summary>
        /// Applets are found by object type, account system id and external id, so the same call
        /// serves any AccountType.
        /// </summary>
        AppletInfo[] GetObjectApplets(AccountType objectType, int accountSystemId, string externalId);

        #endregion // Machine

        #region Journaling

        NotificationInfo[] GetUserAdminEventMessageTypes();

        NotificationInfo[] GetAdminEventMessageTypes();

        /// <summary>
        /// transport is NotificationTransport?, so null is a legal argument.
        /// </summary>
        NotificationTemplate[] GetNotificationTemplates(NotificationTransport? transport);

        NotificationTemplate GetNotificationTemplateById(int templateId);

        /// <summary>
        /// Templates and rules each have create, update and delete; create and update take the
        /// whole object and delete takes its id.
        /// </summary>
        void CreateNotificationTemplate(NotificationTemplate template);

        void UpdateNotificationTemplate(NotificationTemplate template);

        void DeleteNotificationTemplate(int templateId);

        NotificationRule[] GetNotificationRules();

        void CreateNotificationRule(NotificationRule rule);

        void UpdateNotificationRule(NotificationRule rule);

        void DeleteNotificationRule(int ruleId);

        #endregion // Journaling

        #region EMSOBJECTS

        #region CryptoDeviceTypes

        CryptoDeviceType[] GetCryptoDeviceTypes(CryptoDeviceTypeSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// The parameter is named type but is an int id, the same kind CreateCryptoDeviceType
        /// returns.
        /// </summary>
        CryptoDeviceType GetCryptoDeviceTypeById(int type);

        Int32 CreateCryptoDeviceType(CryptoDeviceType type);

        void UpdateCryptoDeviceType(CryptoDeviceType type);

        void DeleteCryptoDeviceType(Int32 typeId);

        /// <summary>
        /// Besides the key document, takes a receivedFrom string.
        /// </summary>
        void UpdateKeyDocument(CryptoDeviceKeyDocument keyDocument, string receivedFrom);

        #endregion // CryptoDeviceTypes

        #region CryptoDevices

        CryptoDevice[] GetCryptoDevices(CryptoDeviceSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        CryptoDevice GetCryptoDeviceById(int deviceId);

        /// <summary>
        /// Three flags default to true: allowTypesWithApplet, checkContainerPermission and
        /// checkCountLicense; a caller must pass false explicitly to turn any of them off.
        /// </summary>
        int CreateCryptoDevice(CryptoDevice device, bool allowTypesWithApplet = true, bool checkContainerPermission = true, bool checkCountLicense = true);

        /// <summary>
        /// Which fields of the device are applied is chosen by the CryptoDeviceUpdateFlag argument.
        /// </summary>
        void UpdateCryptoDevice(CryptoDevice device, CryptoDeviceUpdateFlag flags, bool allowTypesWithApplet = true, bool checkContainerPermission = true);

        /// <summary>
        /// Most state-change methods below share the allowTypesWithApplet and
        /// checkContainerPermission defaults of true.
        /// </summary>
        void DeleteCryptoDevice(int deviceId, bool allowTypesWithApplet = true, bool checkContainerPermission = true);

        void AssignCryptoDeviceToUser(int deviceId, int userId, bool allowTypesWithApplet = true, bool checkContainerPermission = true);

        void PublishCryptoDevice(int deviceId, bool allowTypesWithApplet = true, bool checkContainerPermission = true);

        void RevokeCryptoDevice(int deviceId, bool allowTypesWithApplet = true, bool checkContainerPermission = true);

        void ReturnCryptoDevice(int deviceId, bool allowTypesWithApplet = true, bool checkContainerPermission = true);

        void DestroyCryptoDevice(int deviceId, bool allowTypesWithApplet = true, bool checkContainerPermission = true);

        void DisableCryptoDevice(int deviceId, bool allowTypesWithApplet = true, bool checkContainerPermission = true);

        /// <summary>
        /// Takes only allowTypesWithApplet; it is the one state change here without a
        /// checkContainerPermission argument.
        /// </summary>
        void EnableCryptoDevice(int deviceId, bool allowTypesWithApplet = true);

        void UnassignCryptoDeviceFromUser(int deviceId, bool allowTypesWithApplet = true, bool checkContainerPermission = true);

        /// <summary>
        /// Answers for one user id with a bool.
        /// </summary>
        bool IsResponsibleCryptoDeviceObjectUser(int userId);

        #endregion // CryptoDevices

        #region NormativeDocumentTypes

        NormativeDocumentType[] GetNormativeDocumentTypes();

        /// <summary>
        /// Updates a document type with the whole NormativeDocumentType object; there are no create
        /// or delete members for types.
        /// </summary>
        void UpdateNormativeDocumentType(NormativeDocumentType documentType);

        #endregion

        #region NormativeDocuments

        NormativeDocument[] GetNormativeDocuments(NormativeDocumentSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        NormativeDocument GetNormativeDocumentById(int documentId);

        /// <summary>
        /// Returns the links of one normative document as an array.
        /// </summary>
        NormativeDocumentLink[] GetNormativeDocumentLinks(int documentId);

        #endregion // NormativeDocuments

        #region CryptoObjectEventLog

        /// <summary>
        /// Получение списка событий для устройств с ключами
        /// </summary>
        /// <param name="searchParameter">Параметры поиска записей журнала</param>
        /// <returns>Массив записей в журнале</returns>
        CryptoObjectEventLog[] GetCryptoObjectEventLog(CryptoObjectEventLogSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Counts crypto object events of one EventType, like the other journal total-count
        /// methods.
        /// </summary>
        int GetCryptoObjectEventLogTotalCount(Admin.Interfaces.EventType eventType);

        #endregion // CryptoObjectEventLog

        #region CryptoDeviceKeyDocument

        CryptoDeviceKeyDocument[] GetCryptoDeviceKeyDocuments(CryptoDeviceKeyDocumentSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        #endregion // CryptoDeviceKeyDocument

        #region CryptoDeviceKeyInformation

        CryptoDeviceKeyInformation[] GetCryptoDeviceKeyInformations(CryptoDeviceKeyInformationSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        #endregion // CryptoDeviceKeyInformation

        #region CryptoDevicePackages

        CryptoDevicePackage[] GetCryptoDevicePackages(CryptoDevicePackageSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// CreateCryptoDevicePackage returns the new package id; Attach and Detach then bind it to
        /// a crypto device or release it.
        /// </summary>
        int CreateCryptoDevicePackage(CryptoDevicePackage package);

        void UpdateCryptoDevicePackage(CryptoDevicePackage package);

        void AttachCryptoDevicePackage(int packageId, int cryptoDeviceId);

        void DetachCryptoDevicePackage(int packageId);

        void DeleteCryptoDevicePackage(int packageId);

        CryptoDevicePackage GetCryptoDevicePackageById(int packageId);

        /// <summary>
        /// Returns an int for the clone made from sourcePackageId, with mediaType supplied as a
        /// string.
        /// </summary>
        int CloneCryptoDevicePackage(int sourcePackageId, string mediaType);

        /// <summary>
        /// Export takes a userName string and returns the package object itself.
        /// </summary>
        CryptoDevicePackage ExportCryptoDevicePackage(int packageId, string userName);

        #endregion // CryptoDevicePackages

        #region CryptoDeviceLicenses

        CryptoDeviceLicense[] GetCryptoDeviceLicenses(CryptoDeviceLicenseSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// autoCreateCryptoDevice defaults to true, so a caller that omits it gets the value true.
        /// </summary>
        int CreateCryptoDeviceLicense(CryptoDeviceLicense license, bool autoCreateCryptoDevice = true);

        void UpdateCryptoDeviceLicense(CryptoDeviceLicense license);

        void DeleteCryptoDeviceLicense(int licenseId);

        CryptoDeviceLicense GetCryptoDeviceLicenseById(int licenseId);

        void AttachCryptoDeviceLicense(int licenseId, int cryptoDeviceId);

        void DetachCryptoDeviceLicense(int licenseId);

        /// <summary>
        /// Same shape as ExportCryptoDevicePackage: an id and a userName in, the license object
        /// out.
        /// </summary>
        CryptoDeviceLicense ExportCryptoDeviceLicense(int licenseId, string userName);

        #endregion // CryptoDeviceLicenses

        #endregion // EMSOBJECTS

        #region DocumentPrinting

        PrintTemplateType[] GetPrintTemplateTypes();

        /// <summary>
        /// Template data travels as a separate byte array beside PrintTemplateInfo; the int
        /// returned is the new template's id.
        /// </summary>
        int CreatePrintTemplate(PrintTemplateInfo template, Byte[] data);

        PrintTemplateInfo[] GetPrintTemplates();

        PrintTemplateInfo[] GetPrintTemplatesOfType(string printTemplateTypeCode);

        PrintTemplateInfo GetPrintTemplateById(int printTemplateId);

        /// <summary>
        /// Template content is fetched separately from its info, so GetPrintTemplates and
        /// GetPrintTemplateById return no data bytes.
        /// </summary>
        Byte[] GetPrintTemplateData(int printTemplateId);

        void UpdatePrintTemplate(PrintTemplateInfo template, Byte[] data);

        void DeletePrintTemplate(int printTemplateId);

        /// <summary>
        /// Two overloads both return a string: one fills a print template from bookmark values, the
        /// other takes only a normative document id.
        /// </summary>
        string MakeDocument(int printTemplateId, BookmarkValue[] bookmarks);

        string MakeDocument(int normativeDocumentId);

        #endregion // DocumentPrinting

        #region TokenDocuments

        /// <summary>
        /// Takes the token together with an array of per-applet enroll parameters.
        /// </summary>
        void EnrollToken(Token token, Admin.Interfaces.Actions.Enroll.EnrollAppletParams[] enrollAppletParams);

        TokenDocument GetTokenDocumentById(int tokenDocumentId);

        TokenDocument[] GetTokenDocuments(TokenDocumentSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        #endregion

        #region CardReaders

        /// <summary>
        /// Card readers follow the shared paging shape with CardReaderSearchParam.
        /// </summary>
        CardReader[] GetCardReaders(CardReaderSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// для диалога редактирования считывателя
        /// </summary>
        CardReader GetCardReaderById(int cardReaderId);

        /// <summary>
        /// поиск считывателя для регистрации его в дополнение к токену
        /// </summary>
        CardReader GetCardReaderByGlobalId(int tokenModelId, string globalId);

        /// <summary>
        /// Получение списка считывателей, зарегистрированных для пользователя
        /// </summary>
        CardReader[] GetUserCardReaders(int userId);

        /// <summary>
        /// Зарегистрировать считыватель карт
        /// </summary>
        void RegisterCardReader(CardReader cardReader, int accountSystemId, string parentObjectId);

        /// <summary>
        /// Unregisters by card reader id alone, while registration takes the reader object and its
        /// account system and parent object.
        /// </summary>
        void UnRegisterCardReader(int cardReaderId);

        /// <summary>
        /// привязывает считыватель к пользователю
        /// !!!ВАЖНО проверять наличие считывателя на другого пользователя и известить это клиента!!!
        /// </summary>
        void LinkCardReaderUser(int cardReaderId, int userId);

        /// <summary>
        /// Places the reader under the container named by accountSystemId and parentObjectId,
        /// matching LinkTokenContainer for tokens.
        /// </summary>
        void LinkCardReaderContainer(int cardReaderId, int accountSystemId, string parentObjectId);

        void UnlinkCardReaderUser(int cardReaderId, User user = null);

        /// <summary>
        /// ImportCardReader returns a bool, and ExportCardReader finds the reader by token model id
        /// and global id.
        /// </summary>
        bool ImportCardReader(CardReader cardReader);

        CardReader ExportCardReader(int tokenModelId, string globalId);

        #endregion

        #region GlobalCache

        /// <summary>
        /// Takes the same GlobalStatus enum as GetGlobalStatus, so the cache to clear is chosen by
        /// a status value.
        /// </summary>
        void ClearGlobalCache(GlobalStatus status);

        /// <summary>
        /// Refreshes the container named by account system id and container id.
        /// </summary>
        void RefreshCachedContainers(int accountSystemId, string containerId);

        #endregion // GlobalCache

        #region ClientSettings

        /// <summary>
        /// Get and update exchange the same ClientEventLogFilterConfig object.
        /// </summary>
        ClientEventLogFilterConfig GetClientEventLogFilterConfig();

        void UpdateClientEventLogFilterConfig(ClientEventLogFilterConfig config);

        #endregion // ClientSettings

        #region JmsSettings

        /// <summary>
        /// decryptPassword defaults to true, as in GetEmailNotificationTransportConfig.
        /// </summary>
        Admin.Interfaces.Entities.JAS.JasConnectionSettings GetJasConnectionSettings(bool decryptPassword = true);

        /// <summary>
        /// OTP tokens are addressed by external id string, not by the int token id used in the
        /// TokenControl region.
        /// </summary>
        OtpToken GetOtpToken(string externalId);

        void UpdateOtpToken(OtpToken otpToken);

        void UpdateOtpPin(string externalId, string newOtpPin);

        /// <summary>
        /// Takes two OTP passwords for one token and returns a bool.
        /// </summary>
        bool SyncOtpTokenCounters(string externalId, string otpPassword1, string otpPassword2);

        void UpdateMessagingToken(MessagingToken token);

        void UpdateMessagingTokenPin(string externalId, string newPin);

        OtpAlgorithmInfo[] GetSupportedOtpAlgorithms();

        #endregion // JmsSettings

        #region AuthenticationDevices

        U2fToken[] GetU2fTokens(JmsU2fTokenSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        U2fToken GetU2fToken(string externalId);

        /// <summary>
        /// Update and Enable return the resulting U2fToken; Delete returns a bool.
        /// </summary>
        U2fToken UpdateU2fToken(U2fToken u2fToken);

        U2fToken EnableU2fToken(string externalId, bool enable);

        bool DeleteU2fToken(string externalId);

        U2fSettings GetU2fTokenSettings();
        #endregion // AuthenticationDevices

        #region AuthEventLog

        /// <summary>
        /// Authentication events follow the same paged search shape as the admin and client event
        /// logs.
        /// </summary>
        AuthEventLog[] GetAuthEventLog(AuthEventSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);

        int GetAuthEventLogTotalCount(Admin.Interfaces.EventType eventType);

        #endregion // AuthEventLog

        #region Properties

        /// <summary>
        /// Syslog transport settings use the same get/update shape as the email transport settings.
        /// </summary>
        SyslogNotificationTransportConfig GetSyslogNotificationTransportConfig();

        void UpdateSyslogNotificationTransportConfig(SyslogNotificationTransportConfig config);

        AppletTypeConfig GetAppletTypeConfig();

        void UpdateAppletTypeConfig(AppletTypeConfig config);

        /// <summary>
        /// Returns nothing, so a rejected config can only be reported to the caller by throwing; it
        /// takes the same AppletTypeConfig type as UpdateAppletTypeConfig.
        /// </summary>
        void ValidateAppletTypeConfig(AppletTypeConfig newConfig);

        #endregion
    }
}
