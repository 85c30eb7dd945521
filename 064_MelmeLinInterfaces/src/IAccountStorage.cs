/*
 * Declares the storage side for users, user accounts, workstations and global group items, along
 * with activity and count queries. Its signatures largely mirror IAccountManager, but the deletes
 * return data through out parameters and GetAllUsers takes an extra filterByParentObjectId flag.
 * Writes take whole User and Workstation objects, while lookups go by int id or by account system
 * id plus external id.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;

using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Maintenance;
using MelmeLin.Common.AccountSystem;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Interfaces
{
    public interface IAccountStorage
    {
        User GetUserById(int userId);
        User GetUserByAccountName(int accountSystemId, string accountName);
        string GetUserPrimaryKeyValue(int userId, int accountSystemId);
        User[] GetUsers();
        int GetUserCount();
        /// <summary>
        /// Takes the SIDs as one string named sidArray and returns string[]; callers and
        /// implementation must agree on how that string is laid out.
        /// </summary>
        string[] GetRegisteredUsersSids(int accountSystemId, string sidArray);
        User[] GetUsers(UserSearchParam searchParam, SortParameter sortParameter, int start,
                                        int size, out int totalCount);
        User[] GetAllUsers(AllUserSearchParam searchParameter, SortParameter sortParameter,
                                       int start, int size, out int totalCount, bool filterByParentObjectId);
        UserProperty[] GetUserProperties(int userId);

        User GetUserByExternalId(int accountSystemId, string userExternalId);
        User[] GetUsersByExternalId(string userExternalId);

        /// <summary>
        /// Creates the user together with its accounts and extended properties in one call and
        /// returns an int; defaultRoleId may be null.
        /// </summary>
        int CreateUser(User user, List<UserAccount> userAccounts, List<UserAccountProperty> extendedProperties, int? defaultRoleId);
        void UpdateUser(User user);
        void LockUser(int userId, bool isLocked);
        /// <summary>
        /// userName is an out parameter, so an implementation must assign it before returning,
        /// which lets a caller still use the name after the deletion.
        /// </summary>
        void DeleteUser(int userId, out string userName);
        void UpdateUserContainer(int userId, string parentObjectId);
        void CreateUserAccount(UserAccount userAccount, List<UserAccountProperty> extendedProperties);
        UserAccountsUpdateResult UpdateUserAccounts(int userId, List<UserAccount> userAccounts, List<UserAccountProperty> userAccountProperties);
        void DeleteUserAccount(int userId, int accountSystemId);

        /// <summary>
        /// Looks workstations up by DNS name and returns an array, so more than one may match.
        /// </summary>
        Workstation[] GetWorkstations(string DnsName);
        int GetWorkstationCount();
        int GetBlockedWorkstationCount();
        Workstation[] GetWorkstations(WorkstationSearchParam searchParam,
                SortParameter sortParameter, int start, int size, out int totalCount);
        void CreateWorkstation(Workstation workstation);
        void UpdateWorkstation(Workstation workstation);
        void UpdateWorkstationActivity(int workstationId, DateTime lastActivityDate, string clientVersion);
        /// <summary>
        /// Follows the same pattern as DeleteUser: the NetBIOS name comes back through the out
        /// parameter.
        /// </summary>
        void DeleteWorkstation(int workstationId, out string netBIOSName);
        void LockWorkstation(int workstationId, bool isLocked);
        /// <summary>
        /// Uses the same single-string sidArray shape as GetRegisteredUsersSids.
        /// </summary>
        string[] GetRegisteredWorkstationsBySids(int accountSystemId, string sidArray);

        Workstation GetWorkstationByExternalId(int accountSystemId, string workstationExternalId);
        Workstation[] GetWorkstationsByExternalId(string workstationExternalId);
        Workstation GetWorkstationById(int workstationId);

        GlobalGroupItem[] GetGlobalGroupItems(GlobalGroupItemsSearchParam searchParameter, SortParameter sortParameter,
                                                                        int start, int size, out int totalCount);

        string GetUserInfo(int userId);
        string GetWorkstationInfo(int workstationId);

        // Возвращает список рабочих станций, которые не использовались указанное количество дней
        WorkstationActivity[] GetIdleWorkstations(int idleDaysCount);

        // Возвращает список пользователей, которые не использовали рабочие станции указанное количество дней
        UserActivity[] GetIdleUsers(int idleDaysCount);

        /// <summary>
        /// Counts by account system type Guid rather than by account system id, so it spans every
        /// system of that type.
        /// </summary>
        int GetAccountSystemUserCount(Guid accountSystemTypeId);
    }
}
