/*
 * Declares authorization checks for the current user or a named one, along with operation lists
 * and cache clearing. CurrentUserExternalId is settable, so it is mutable state held on the
 * instance between calls. The CheckContainerPermission overloads return void, so a denied check
 * can only be reported by an exception.
 */
using System.ServiceProcess;

using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Interfaces
{
    public interface IAuthorizationManager
    {
        ServiceAccount ServiceAccount { get; }

        string CurrentUserExternalId { get; set; }
        string GetAuthenticatedUserSID();

        AuthorizedUser AuthorizeUser();
        AuthorizedUser AuthorizeUser(string userExternalId);
        bool IsAuthorized(string operationCode);
        bool IsAuthorized(string operationCode, string userExternalId);
        /// <summary>
        /// publishAdminEvent defaults to true, so a caller that omits it passes true.
        /// </summary>
        bool IsAuthorized(string operationCode, User user, bool publishAdminEvent = true);

        Operation[] GetCurrentUserOperations();
        Operation[] GetCurrentUserOperations(int accountSystemId, string parentObjectId);       

        bool IsCurrentUserInRole(int roleId);

        void ClearGlobalCache();
        void ClearLocalCache();
        void ClearOperationCache();

        void CheckContainerPermission(int accountSystemId, string parentObjectId);
        void CheckContainerPermission(int accountSystemId, string parentObjectId, string operationCode);
        void CheckContainerPermission(int? userId);
        void CheckContainerPermission(User user);
        void CheckContainerPermission(Token token);
        void CheckContainerPermission();
    }
}
