/*
 * Declares the account-management contract: account systems and their connections, container
 * visibility, users, workstations, groups, delegated roles, passwords, caches and user count
 * limits. It declares signatures only, so it imposes no call order. Most members name an account
 * system by an int accountSystemId and an object inside it by a string external or object id, so
 * callers pass the two together. Several searches share one shape: a search parameter object, a
 * SortParameter, start and size, and an out totalCount.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;

using MelmeLin.Admin.Interfaces.Accounts;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common;
using MelmeLin.Common.AccountSystem;
using MelmeLin.Common.SmartList;
using MelmeLin.SDK.AccountSystem;

namespace MelmeLin.Interfaces
{
    public interface IAccountManager
    {
        #region Account systems

        AccountSystemTypeInfo[] GetAccountSystemTypes();
        AccountSystemInfo[] GetAccountSystems();
        AccountSystemInfo GetAccountSystemInfo(int accountSystemId);

        /// <summary>
        /// Returns the string for an account system that already has an id, while the register,
        /// reinitialize and existence calls below take a connection string as an explicit argument.
        /// </summary>
        string GetConnectionString(int accountSystemId);

        /// <summary>
        /// Takes the AccountSystemInfo and a separate connection string, but
        /// UnregisterAccountSystemInstance needs only the int id, so that id is all a caller must
        /// keep to undo it.
        /// </summary>
        void RegisterAccountSystemInstance(AccountSystemInfo accountSystem, string connectionString);
        void UnregisterAccountSystemInstance(int accountSystemId);
        void ReInitializeAccountSystem(AccountSystemInfo accountSystem, string connectionString);

        bool IsAccountSystemExists(AccountSystemInfo accountSystemInfo, string connectionString);
        /// <summary>
        /// Takes a type Guid rather than an account system id, so it needs no registered system; it
        /// returns nothing, so a failed check can only surface as an exception.
        /// </summary>
        void CheckAccountSystemConnection(Guid accountSystemTypeId, string connectionString);

        /// <summary>
        /// Like CheckAccountSystemConnection, this is keyed by type Guid and connection string, not
        /// by an account system id.
        /// </summary>
        SupportedAccountProperty[] GetSupportedUserAccountProperties(Guid accountSystemTypeId, string connectionString);

        #endregion

        #region Visibility

        /// <summary>
        /// Read-only; being an int, it can be passed to any accountSystemId parameter in this
        /// interface.
        /// </summary>
        int StandaloneAccountSystemId { get; }

        IAccountSystem GetAccountSystem(int accountSystemId);

        Container[] GetExternalContainersTree(int accountSystemId);
        /// <summary>
        /// Returns one string, not an array, so callers and implementation must agree on its
        /// layout; showAllChildren is the only flag that changes the result.
        /// </summary>
        string GetParentObjectIds(int accountSystemId, string parentObjectId, bool showAllChildren);
        /// <summary>
        /// Generic over any type implementing IParentObjectNameTranslator and returns an array of
        /// that same type, so one method serves every entity that implements the interface.
        /// </summary>
        T[] SetParentObjectName<T>(int accountSystemId, T[] ts) where T : IParentObjectNameTranslator;

        Container GetExternalContainer(int accountSystemId, string objectId);

        #endregion

        #region Accounts

        bool CheckCurrentUser(int userId);

        ExternalUser GetExternalUser(int accountSystemId, string externalId);
        ExternalUser GetExternalUserByAccountName(int accountSystemId, string accountName);
        ExternalUser[] GetExternalUsers(ExternalUserSearchParam searchParam);
        /// <summary>
        /// This overload returns a slice chosen by sort, start and size; totalCount is an out
        /// parameter, so any implementation must assign it before returning, even when the array is
        /// empty.
        /// </summary>
        ExternalUser[] GetExternalUsers(ExternalUserSearchParam searchParam, SortParameter sortParameter, int start,
                                        int size, out int totalCount);
        UserProperty[] GetUserProperties(int userId);

        User GetUserById(int userId);
        User GetUserByAccountName(int accountSystemId, string accountName);
        User GetUserByExternalId(int accountSystemId, string userExternalId);
        /// <summary>
        /// Unlike GetUserByExternalId, it takes no account system id and returns an array, because
        /// the lookup is not narrowed to one system.
        /// </summary>
        User[] GetUsersByExternalId(string userExternalId);
        User[] GetUsers();

        User[] GetUsers(UserSearchParam searchParam, SortParameter sortParameter, int start,
                                        int size, out int totalCount);

        /// <summary>
        /// IAccountStorage.GetAllUsers adds a filterByParentObjectId flag that this signature does
        /// not expose, so an implementation must choose that value itself.
        /// </summary>
        User[] GetAllUsers(AllUserSearchParam searchParam, SortParameter sortParameter,
                                       int start, int size, out int totalCount);


        RegisterUserResult RegisterUser(int accountSystemId, string userExternalId);

        void RegisterStandaloneWorkstation(ExternalWorkstation externalWorkstation);
        void UpdateStandaloneWorkstation(ExternalWorkstation externalWorkstation);
        void UpdateWorkstationActivity(int workstationId, DateTime lastActivityDate, string clientVersion);

        int GetBaseAccountSystem(int accountSystemId);
        ExternalUser GetLinkedExternalUser(int userId, int accountSystemId);

        /// <summary>
        /// The two overloads differ only by primaryKeyValue; both return UserProperty[], as does
        /// UnlinkUserAccount, so link and unlink hand properties back in the same form.
        /// </summary>
        UserProperty[] LinkUserAccount(int userId, int accountSystemId);
        UserProperty[] LinkUserAccount(int userId, int accountSystemId, string primaryKeyValue);
        UserProperty[] UnlinkUserAccount(int userId, int accountSystemId);

        UserAccountLink[] GetUserAccountLinks(int userId);
        /// <summary>
        /// Takes lists of accounts and account properties for one user and returns a result object;
        /// IAccountStorage declares the identical signature.
        /// </summary>
        UserAccountsUpdateResult UpdateUserAccounts(int userId, List<UserAccount> userAccounts, List<UserAccountProperty> userAccountProperties);

        void LinkUserToRootContainer(User user);
        List<IUserAccountPropertyMetadata> GetUserAccountPropertyMetadata(int accountSystemId);

        List<AccountSystemBinding> GetAccountSystemBindings();
        void CreateAccountSystemBinding(AccountSystemBinding binding);
        /// <summary>
        /// Adds child account systems under the base named by baseAccountSystemId;
        /// GetBaseAccountSystem maps an account system id to such an int base id.
        /// </summary>
        void UpdateAccountSystemBinding(int baseAccountSystemId, List<AccountSystemReference> addedChildAccountSystems);
        /// <summary>
        /// Takes both the account system and its binding reference, so the system and its binding
        /// are removed in a single call.
        /// </summary>
        void DeleteAccountSystemAndBinding(AccountSystemInfo accountSystem, AccountSystemReference binding);
        DeleteAccountSystemInfo GetDeleteAccountSystemInfo();


        void DeleteUser(int userId);
        void LockUser(int userId, bool isLocked);

        string GetUserInfo(int userId);

        #endregion

        #region Certificates


        /// <summary>
        /// Returns raw bytes as byte[][], an array of byte arrays, for the user named by account
        /// system and external id; callers parse each inner array themselves.
        /// </summary>
        byte[][] GetCertificatesByExternalUser(int accountSystemId, string userExternalId);

        #endregion


        #region Workstations


        ExternalWorkstation[] GetExternalWorkstations(ExternalWorkstationSearchParam searchParam);
        ExternalWorkstation[] GetExternalWorkstations(ExternalWorkstationSearchParam searchParam,
            SortParameter sortParameter, int start, int size, out int totalCount);

        Workstation[] GetWorkstations();
        Workstation[] GetWorkstations(WorkstationSearchParam searchParam,
                SortParameter sortParameter, int start, int size, out int totalCount);
        int GetWorkstationCount();
        int GetBlockedWorkstationCount();

        Workstation GetWorkstationById(int workstationId);
        Workstation[] GetWorkstationsByExternalId(string workstationExternalId);
        /// <summary>
        /// accountSystemId is nullable here, while IAccountStorage.GetWorkstationByExternalId takes
        /// a plain int, so an implementation must resolve a null before passing it on.
        /// </summary>
        Workstation GetWorkstationByExternalId(int? accountSystemId, string workstationExternalId);

        void RegisterWorkstation(int accountSystemId, string workstationExternalId);
        /// <summary>
        /// Bulk form of RegisterWorkstation; unlike the single-id form it returns an int and takes
        /// an ignoreError flag.
        /// </summary>
        int RegisterWorkstations(int accountSystemId, string[] workstationExternalIds, bool ignoreError);
        void DeleteWorkstation(int workstationId);
        void LockWorkstation(int workstationId, bool isLocked);

        string GetWorkstationInfo(int workstationId);

        #endregion


        #region Groups

        ExternalGroup[] GetExternalGroups(int accountSystemId);
        /// <summary>
        /// Returns plain strings for one account of the given AccountType, whereas the overloads
        /// beside it return ExternalGroup objects.
        /// </summary>
        string[] GetAccountExternalGroups(int accountSystemId, AccountType accountType, string externalId);
        ExternalGroup[] GetExternalGroups(ExternalGroupSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);
        ExternalGroup[] GetRoleGroups(int roleId);
        ExternalGroup GetExternalGroup(int accountSystemId, string groupExternalId);

        GlobalGroup[] GetGlobalGroups(GlobalGroupSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        void CreateGlobalGroup(string name, string description);
        void DeleteGlobalGroup(int groupId);
        void UpdateGlobalGroup(int groupId, string name, string description);

        /// <summary>
        /// Takes an AccountType plus an int id, so one method serves every AccountType value.
        /// </summary>
        void LinkAccountGlobalGroup(int groupId, AccountType accountType, int accountId);
        GlobalGroupItem[] GetGlobalGroupItems(GlobalGroupItemsSearchParam searchParameter, SortParameter sortParameter, int start, int size, out int totalCount);
        void UnlinkAccountGlobalGroup(int groupId, AccountType accountType, int entityId);

        GlobalGroup[] GetRoleGlobalGroups(int roleId);
        GlobalGroup[] GetAccountGlobalGroups(AccountType accountType, int accountId);

        void LinkGlobalGroupRole(int globalGroupId, int roleId);
        void UnlinkGlobalGroupRole(int globalGroupId, int roleId);

        Role[] GetGroupRoles(int accountSystemId, string groupExternalId);
        void LinkGroupRole(int accountSystemId, string groupExternalId, int roleId);
        void UnlinkGroupRole(int accountSystemId, string groupExternalId, int roleId);

        #endregion


        #region Roles

        /// <summary>
        /// Returns an int; the cancel, attach, detach and lookup calls below identify a delegation
        /// by an int roleId.
        /// </summary>
        int DelegateControl(string name, string description, int accountSystemId, string objectId, int[] userIds, int[] operationIds);
        void CancelDelegateControl(int roleId);
        void AttachRole(int roleId, int accountSystemId, string objectId);
        void DetachRole(int roleId, int accountSystemId, string objectId);

        Role[] GetImplicitContainerRoles(int accountSystemId, string objectId);
        Role[] GetExplicitContainerRoles(int accountSystemId, string objectId);

        Role[] GetDelegateControls();
        Role GetDelegateControlById(int roleId);

        #endregion


        #region Passwords

        // Устанавливает пароль пользователя
        void SetUserPassword(User user, string password, DateTime passwordCommencementDate, DateTime passwordExpirationDate);

        // Сбрасывает введенный пароль
        void RejectUserPassword(User user);

        // Проверяет, действителен ли введенный пароль
        bool IsUserPasswordValid(int userId, string password, out DateTime passwordValidFrom, out DateTime passwordValidTo);

        // Включает временный доступ в систему для пользователя с установкой пароля
        void EnableTemporaryUserAccess(User user, int accountSystemId, DateTime passwordExpirationDate, string newPassword, string oldPassword);

        // Выключает временный доступ в систему для пользователя
        void DisableTemporaryUserAccess(User user, int accountSystemId);

        // Навсегда включает доступ в систему по смарт-карте для пользователя
        void ForceSmartCardLogon(int userId);

        // Navcegda выключает доступ в систему по смарт-карте для пользователя
        void DisableSmartCardLogon(int userId);

        // Включен ли доступ в систему по смарт-карте для пользователя
        bool SmartcardLogonRequired(int accountSystemId, string userExternalId);

        /// <summary>
        /// ResetPassword takes only the new password, while ChangePassword also takes the old one;
        /// both address the user by account system and external id rather than by a User object.
        /// </summary>
        void ResetPassword(int accountSystemId, string userExternalId, string newPassword);
        void ChangePassword(int accountSystemId, string userExternalId, string newPassword, string oldPassword);

        #endregion


        #region Administration

        // Защита строки подключения к базе данных
        void ProtectConnectionString();

        // Обновляет кэшированные данные
        bool RefreshCachedEntities();

        // Очищает глобальный кэш
        void ClearGlobalCache(GlobalStatus status);

        // Обновляет кэш папки
        void RefreshCachedContainers(int accountSystemId, string containerId);

        #endregion

        #region Counters

        // Проверить количество пользователей
        void CheckUserCountLimit(AccountSystemTypeInfo info, int count = 1, bool isRegistration = false);

        #endregion
    }
}
