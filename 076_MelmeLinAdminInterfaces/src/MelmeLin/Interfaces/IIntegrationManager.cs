/*
 * Defines the WCF service contract that an administration client calls to manage roles, users and
 * workstations from account systems, profiles, tokens, card readers, crypto devices, maintenance
 * plans, alerts, logs, notifications and printing. Every member is an operation contract.
 * Overloads get distinct wire names through the Name property, because WCF allows only one
 * operation per name. Most operations declare a ServiceExceptionDetail fault and carry an
 * OperationName tag. Many searches share one paging shape: a search parameter, a SortParameter,
 * start, size and an out totalCount that returns in the reply next to the array.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Accounts;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Admin.Interfaces.Crypto;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;
using MelmeLin.Admin.Interfaces.Entities.EMS.Events;
using MelmeLin.Admin.Interfaces.Entities.EMS.NormativeDocument;
using MelmeLin.Admin.Interfaces.Entities.JAS;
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
using MelmeLin.Admin.Interfaces.Maintenance.Parameters;
using MelmeLin.Common;
using MelmeLin.Common.AccountSystem;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.SmartList;
using MelmeLin.Common.WCF;
using SYRERIX.Common.Host;
using MaintenancePlanResult = MelmeLin.Admin.Interfaces.Maintenance.MaintenancePlanResult;
using SortParameter = MelmeLin.Common.SmartList.SortParameter;
using UseLicenseFeatureAttribute = MelmeLin.Admin.Interfaces.UseLicenseFeatureAttribute;
using SYRERIX.Common.Net35Extensions;
using System.ServiceModel;
using System.Xml.Linq;
using Entities = MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Interfaces
{
    /// <summary>
    /// WCF calls a static method named GetKnownTypes on KnownTypeHelper to learn extra types the
    /// serializer may meet. That method must take an ICustomAttributeProvider and return
    /// IEnumerable&lt;Type&gt;. A runtime type that appears only behind a base class or interface
    /// in these signatures fails to serialize unless that list includes it. Examples are the
    /// IUserAccountPropertyMetadata elements, or subclasses of ServerActionArgsBase and
    /// ServerActionResultBase. Operations of IProfileService become part of this contract only if
    /// that interface is itself marked ServiceContract.
    /// </summary>
    [ServiceKnownType("GetKnownTypes", typeof(KnownTypeHelper))]
    [ServiceContract]
    public interface IIntegrationManager:IProfileService
    {
        #region Admin session management

        /// <summary>
        /// Takes no arguments, so anything it depends on about the caller can only come from the
        /// channel or operation context. It returns a Guid to the client. It is the only operation
        /// in this contract that also declares AdminTransportExceptionDetail as a fault. Clients
        /// can therefore catch FaultException&lt;AdminTransportExceptionDetail&gt; from it
        /// separately from the general ServiceExceptionDetail fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [FaultContract(typeof(AdminTransportExceptionDetail))]
        [OperationName("ADMIN_MANAGE")]
        Guid OpenAdminSession();

        #endregion


        #region Roles

        /// <summary>
        /// Shares the ROLE_READ tag with GetRole, GetUserRoles, IsCurrentUserInRole,
        /// GetRoleOperations, GetGroupRoles and GetRoleGroups. Anything keyed on that tag treats
        /// all of these reads alike.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_READ")]
        Role[] GetRoles();

        /// <summary>
        /// The int id here is the same key type that UpdateRole, DeleteRole and GetRoleOperations
        /// take as roleId. The signature itself does not state what an unknown id yields, so
        /// callers must be ready for either a null reference or a fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_READ")]
        Role GetRole(int id);

        /// <summary>
        /// Looks up roles by an internal user id. This is the same int that GetUserById,
        /// UpdateUserRole and GetUserOperations accept.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_READ")]
        Role[] GetUserRoles(int userId);

        /// <summary>
        /// Marked Obsolete, so C# code compiled against this interface gets a warning that points
        /// to UpdateUserRole. The attribute does not change the wire contract: generated proxies
        /// still reach the operation as LinkUserRole, and removing the member would break them.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_MANAGE_MEMBER")]
        [Obsolete("Use UpdateUserRole() method.")]
        void LinkUserRole(int userId, int roleId);

        /// <summary>
        /// Handles one user and one role per call, like LinkUserRole. Both carry the same
        /// ROLE_MANAGE_MEMBER tag as the array-based operations that follow.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_MANAGE_MEMBER")]
        [Obsolete("Use UpdateUserRole() method.")]
        void UnlinkUserRole(int userId, int roleId);

        /// <summary>
        /// Sends all of a user's role ids as one array rather than one link per call. The signature
        /// does not say whether an empty or null array clears roles or how duplicate ids are
        /// handled. DataContractSerializer does keep null and empty arrays distinct on the wire.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_MANAGE_MEMBER")]
        void UpdateUserRole(int userId, int[] roleIds);

        /// <summary>
        /// The default RoleUserUpdateMask.LinkUnlink is inserted by the C# compiler at each call
        /// site that omits it. It is not part of the WCF contract, so a proxy generated from
        /// metadata has no default and must pass the mask explicitly.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_MANAGE_MEMBER")]
        void UpdateRoleUsers(int roleId, int[] userIds, RoleUserUpdateMask mask = RoleUserUpdateMask.LinkUnlink);

        /// <summary>
        /// Unlike UpdateRoleUsers it takes no mask, so the operation name alone fixes what happens
        /// to the listed users.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_MANAGE_MEMBER")]
        void RemoveRoleUsers(int roleId, int[] userIds);

        /// <summary>
        /// Mirrors RemoveRoleUsers with the same role id plus user id array shape. The delegation
        /// region repeats the same trio as AddDelegateControlUsers, RemoveDelegateControlUsers and
        /// UpdateDelegateControlUsers.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_MANAGE_MEMBER")]
        void AddRoleUsers(int roleId, int[] userIds);

        #endregion


        #region AcountSystems

        /// <summary>
        /// The two GetExternalUsers overloads are told apart on the wire only by the Name values
        /// GetExternalUsers2 and GetExternalUsers3. C# sees one method name, but the SOAP action
        /// and the generated proxy method names come from Name. Changing either value breaks
        /// existing clients.
        /// </summary>
        [OperationContract(Name = "GetExternalUsers2")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        ExternalUser[] GetExternalUsers(ExternalUserSearchParam searchParam);

        /// <summary>
        /// SortParameter here resolves to MelmeLin.Common.SmartList.SortParameter. A using alias
        /// takes precedence over a same-named type brought in by any imported namespace. The out
        /// totalCount is written into the reply message by WCF alongside the returned array, so a
        /// client gets both from one round trip.
        /// </summary>
        [OperationContract(Name = "GetExternalUsers3")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        ExternalUser[] GetExternalUsers(ExternalUserSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Identifies the user by account system id plus account name. The next operation uses
        /// account system id plus external id string instead. The int account system id is the key
        /// that GetAccountSystems exposes, and it recurs across the container, certificate and
        /// workstation reads.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        ExternalUser GetExternalUserByAccountName(
            int accountSystemId,
            string accountName);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        ExternalUser GetExternalUser(
            int accountSystemId, 
            string externalId);

        /// <summary>
        /// Returns a jagged array with one inner byte[] per certificate body. With a text message
        /// encoding each inner array is sent as base64, which turns every 3 raw bytes into 4
        /// characters. A 1,500-byte certificate therefore adds about 2,000 characters to the reply.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("AD_READ")]
        byte[][] GetCertificatesByExternalUser(
            int accountSystemId,
            string userExternalId);

        /// <summary>
        /// Returns a single body for an internal user id, whereas GetCertificatesByExternalUser
        /// returns several for an external id. The user and operator variants take a parameter with
        /// the same name, userId, but carry different tags: USER_CERT_READ and OPER_CERT_READ.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_CERT_READ")]
        byte[] GetCertificateBodyByUser(int userId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("OPER_CERT_READ")]
        byte[] GetCertificateBodyByOperator(int userId);

        /// <summary>
        /// Registration, deletion and reading of a user certificate are three operations keyed by
        /// the same userId. Each carries its own USER_CERT_ tag. The body travels as raw bytes with
        /// no format stated in the signature.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_CERT_REGISTER")]
        void RegisterUserCertificate(
            int userId, 
            byte[] body);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_CERT_DELETE")]
        void DeleteUserCertificate(int userId);

        /// <summary>
        /// The operator certificate operations repeat the user certificate trio with OPER_CERT_
        /// tags, so the two sets can be tagged and handled separately although their signatures
        /// match.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("OPER_CERT_REGISTER")]
        void RegisterOperatorCertificate(
            int userId,
            byte[] body);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("OPER_CERT_DELETE")]
        void DeleteOperatorCertificate(int userId);

        /// <summary>
        /// Returns Container objects for a whole account system in one array. GetExternalContainer
        /// fetches a single one by its string objectId, the same kind of id that AttachRole,
        /// DetachRole, GetExplicitContainerLinks and the delegation reads take.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("AD_READ")]
        Container[] GetExternalContainersTree(
            int accountSystemId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("AD_READ")]
        Container GetExternalContainer(
            int accountSystemId,
            string objectId);

        /// <summary>
        /// UserProperty[] is also what LinkUserAccount and UnlinkUserAccount return. A client can
        /// update its view of a user's properties from any of the three calls without a second
        /// read.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        UserProperty[] GetUserProperties(int userId);

        /// <summary>
        /// Three ways to reach the same User type: by internal id, by account system plus account
        /// name, or by account system plus external id. All three carry USER_READ.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        User GetUserById(int userId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        User GetUserByAccountName(
            int accountSystemId,
            string accountName);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        User GetUserByExternalId(
            int accountSystemId,
            string userExternalId);

        /// <summary>
        /// Takes no filter and is marked Obsolete, which only warns C# callers and leaves the wire
        /// operation in place. It carries CustomDataContractSerializer(true, int.MaxValue), as do
        /// the other unfiltered or log-sized reads in this contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        [Obsolete("Use User[] GetUsers(string containerId, bool showAllChildren, string filter, bool lastAdded)")]
        [CustomDataContractSerializer(true, int.MaxValue)]
        User[] GetUsers();

        /// <summary>
        /// Gets the wire name GetUsers2 because the parameterless GetUsers already owns the plain
        /// name. The paged form below becomes GetUsers3.
        /// </summary>
        [OperationContract(Name = "GetUsers2")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        User[] GetUsers(UserSearchParam searchParam);

        [OperationContract(Name = "GetUsers3")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        User[] GetUsers(UserSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Uses AllUserSearchParam rather than UserSearchParam and has no overload, so it keeps its
        /// plain name on the wire.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        User[] GetAllUsers(AllUserSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Registers one user from an account system by external id and returns a
        /// RegisterUserResult. The batch variant RegisterUsers returns only an int for the whole
        /// set.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_CREATE")]
        RegisterUserResult RegisterUser(
            int accountSystemId, 
            string  userExternalId);

        /// <summary>
        /// Linking and unlinking an account system return the user's UserProperty[] after the
        /// change. They carry different tags: USER_CREATE for linking and USER_DELETE for
        /// unlinking.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_CREATE")]
        UserProperty[] LinkUserAccount(
            int userId,
            int accountSystemId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_DELETE")]
        UserProperty[] UnlinkUserAccount(
            int userId,
            int accountSystemId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        UserAccountLink[] GetUserAccountLinks(
            int userId);

        /// <summary>
        /// The single ignoreError flag applies to the whole batch of external ids. The int result
        /// is the only outcome returned for the batch, unlike the per-user RegisterUserResult of
        /// RegisterUser.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_CREATE")]
        int RegisterUsers(
            int accountSystemId,
            string[] userExternalIds,
            bool ignoreError);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_DELETE")]
        void DeleteUser(int userId);

        /// <summary>
        /// One operation sets either state through isLocked, so unlocking is LockUser(userId,
        /// false). It carries USER_UPDATE, not USER_DELETE.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_UPDATE")]
        void LockUser(int userId, bool isLocked);
        
        /// <summary>
        /// The declared element type is an interface, so each concrete class placed in the list
        /// must be a known type. Otherwise serializing the reply fails at run time, not at compile
        /// time. List&lt;T&gt; travels as a collection contract, so a generated proxy may expose it
        /// as an array or a list depending on its settings.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("AD_READ")]
        List<IUserAccountPropertyMetadata> GetUserAccountPropertyMetadata(int accountSystemId);


        /// <summary>
        /// Follows the GetExternalUsers pattern, with wire names suffixed 2 and 3. It also carries
        /// UseEnterpriseLicense, as does every workstation operation in this region.
        /// </summary>
        [OperationContract(Name = "GetExternalWorkstations2")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("WORKSTATION_READ")]
        [UseEnterpriseLicense]
        ExternalWorkstation[] GetExternalWorkstations(ExternalWorkstationSearchParam searchParam);

        [OperationContract(Name = "GetExternalWorkstations3")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("WORKSTATION_READ")]
        [UseEnterpriseLicense]
        ExternalWorkstation[] GetExternalWorkstations(ExternalWorkstationSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("WORKSTATION_READ")]
        [UseEnterpriseLicense]
        Workstation GetWorkstationById(int workstationId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("WORKSTATION_READ")]
        [UseEnterpriseLicense]
        Workstation GetWorkstationByExternalId(
            int accountSystemId,
            string workstationExternalId);

        /// <summary>
        /// The third GetWorkstations overload keeps the plain wire name. It is marked Obsolete,
        /// which only warns C# callers.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("WORKSTATION_READ")]
        [Obsolete("Use Workstation[] GetWorkstations(string containerId, bool showAllChildren, string filter, bool lastAdded)")]
        [CustomDataContractSerializer(true, int.MaxValue)]
        [UseEnterpriseLicense]
        Workstation[] GetWorkstations();

        /// <summary>
        /// Returns a count of workstations but is tagged LICENSE_READ rather than WORKSTATION_READ.
        /// The blocked count below has the same tag.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LICENSE_READ")]
        [UseEnterpriseLicense]
        int GetWorkstationCount();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LICENSE_READ")]
        [UseEnterpriseLicense]
        int GetBlockedWorkstationCount();

        [OperationContract(Name = "GetWorkstations2")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("WORKSTATION_READ")]
        [UseEnterpriseLicense]
        Workstation[] GetWorkstations(WorkstationSearchParam searchParam);

        [OperationContract(Name = "GetWorkstations3")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("WORKSTATION_READ")]
        [UseEnterpriseLicense]
        Workstation[] GetWorkstations(WorkstationSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        /// <summary>
        /// Returns void, unlike RegisterUser, which returns a RegisterUserResult. Success is the
        /// call completing and failure arrives as a fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("WORKSTATION_CREATE")]
        [UseEnterpriseLicense]
        void RegisterWorkstation(
            int accountSystemId,
            string workstationExternalId);

        /// <summary>
        /// Batch form with the same ignoreError flag and int result as RegisterUsers, under
        /// WORKSTATION_CREATE.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("WORKSTATION_CREATE")]
        [UseEnterpriseLicense]
        int RegisterWorkstations(
            int accountSystemId,
            string[] workstationExternalIds,
            bool ignoreError);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("WORKSTATION_DELETE")]
        [UseEnterpriseLicense]
        void DeleteWorkstation(int workstationId);

        /// <summary>
        /// Like LockUser, one bool drives both locking and unlocking. The tag is
        /// WORKSTATION_UPDATE.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("WORKSTATION_UPDATE")]
        [UseEnterpriseLicense]
        void LockWorkstation(int workstationId, bool isLocked);

        #endregion


        #region Config service

        /// <summary>
        /// Returns a Server object and carries CONFIG_READ, the tag shared with most configuration
        /// reads further down.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        Server GetServerInfo();

        #endregion


        #region User

        /// <summary>
        /// Uses RoleUsersSearchParam, the same search type GetDelegateControlUsers takes, but is
        /// tagged USER_READ rather than a role or delegation tag.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        User[] GetRoleUsers(
    RoleUsersSearchParam searchParameter,
    SortParameter sortParameter,
    int start,
    int size,
    out int totalCount);

        /// <summary>
        /// Sends a role id with a set of user ids and gets back only ints. This keeps the reply
        /// much smaller than GetRoleUsers, which returns full User objects.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        int[] GetRoleUserByIds(
int roleId,
int[] inputUserIds);

        #endregion



        #region Journaling

        /// <summary>
        /// One of the paged log reads that carry CustomDataContractSerializer(true, int.MaxValue).
        /// The same attribute appears on GetClientEventLog, GetAlerts, GetMaintenancePlanResults
        /// and GetAuthEventLog.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LOG_READ")]
        [CustomDataContractSerializer(true, int.MaxValue)]
        AdminEventLog[] GetAdminEventLog(
            AdminEventSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        /// <summary>
        /// Takes only an EventType. Its count therefore cannot depend on the other filters in
        /// AdminEventSearchParam that GetAdminEventLog accepts.
        /// </summary>
        [OperationContract]
        [OperationName("LOG_READ")]
        int GetAdminEventLogTotalCount(EventType eventType);

        /// <summary>
        /// The default for targetUserId is 0, not null. A C# caller that omits the argument sends
        /// 0, and sending null requires passing it explicitly. auditCategory defaults to null. Both
        /// defaults exist only at C# call sites; generated proxies must supply every argument.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LOG_WRITE")]
        void PublishAdminEvent(
            AdminEventLog logEntry,
            string auditCategory = null,
            int? targetUserId = 0);

        /// <summary>
        /// Name is set to the method's own name. This pins the wire action, so renaming the C#
        /// method would not change what clients call.
        /// </summary>
        [OperationContract(Name = "GetClientEventLog")]
        [OperationName("LOG_READ")]
        [CustomDataContractSerializer(true, int.MaxValue)]
        [UseEnterpriseLicense]
        ClientEventLog[] GetClientEventLog(
            ClientEventSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        /// <summary>
        /// Counts by EventType only, like GetAdminEventLogTotalCount. It carries
        /// UseEnterpriseLicense, as GetClientEventLog does.
        /// </summary>
        [OperationContract]
        [OperationName("LOG_READ")]
        [UseEnterpriseLicense]
        int GetClientEventLogTotalCount(EventType eventType);

        #endregion


        #region Licensing

        /// <summary>
        /// ICollection&lt;License&gt; travels as a collection contract, so a generated proxy may
        /// surface it as an array or a list. Code that shares this interface directly receives
        /// whatever concrete collection the deserializer builds.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LICENSE_READ")]
        ICollection<License> GetLicenses();

        /// <summary>
        /// License details can be fetched by license key string here or by int id in the next
        /// operation. Both carry LICENSE_READ.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LICENSE_READ")]
        License GetLicenseDetails(
            string licenseKey);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LICENSE_READ")]
        License GetLicenseDetailsById(
            int id);

        /// <summary>
        /// Returns nothing yet is tagged LICENSE_READ, the same tag as the pure license reads
        /// around it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LICENSE_READ")]
        void RefreshLicenses();

        /// <summary>
        /// System.Version is serializable, so all four components cross the wire. A component left
        /// undefined stays -1: new Version(2, 1) arrives with Build and Revision both -1, not 0.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LICENSE_READ")]
        License UseLicense(string productId, Version productVersion, bool allowExceptions);

        #endregion


        #region Crypto

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        CryptoPluginInfo[] GetCryptoPluginsInfo();


        /// <summary>
        /// Master keys are read by id in the next operations. GetUsersByMasterKey,
        /// GetMasterKeyCryptoSetting and GetMasterKeyCryptoSettings all take the same int
        /// masterKeyId and carry MK_READ.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("MK_READ")]
        MasterKey[] GetMasterKeys();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("MK_READ")]
        User[] GetUsersByMasterKey(int masterKeyId);

        /// <summary>
        /// Returns one CryptoSetting for a master key, where GetMasterKeyCryptoSettings returns an
        /// array for the same id. The Obsolete text names the array version, and the attribute only
        /// affects C# callers.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("MK_READ")]
        [Obsolete("Устаревший метод. Необходимо использовать GetMasterKeyCryptoSettings")]
        CryptoSetting GetMasterKeyCryptoSetting(int masterKeyId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("MK_READ")]
        CryptoSetting[] GetMasterKeyCryptoSettings(int masterKeyId);

        /// <summary>
        /// DataContractSerializer sends enum values by member name. A CryptoOperationType value
        /// defined on only one side therefore fails to deserialize on the other. The array variant
        /// below takes the same enum.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        CryptoSetting GetCryptoSettings(CryptoOperationType typeId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        CryptoSetting[] GetCryptoSettingsArray(CryptoOperationType typeId);

        #endregion


        #region Operations

        /// <summary>
        /// Carries no OperationName tag, unlike most operations in this contract. It takes no
        /// arguments, so the user it reports on comes from the call context.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        Operation[] GetCurrentUserOperations();

        /// <summary>
        /// The wire name GetCurrentUserOperations2 separates it from the parameterless overload. It
        /// narrows the query with an account system id and a parent object id string.
        /// </summary>
        [OperationContract(Name = "GetCurrentUserOperations2")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        Operation[] GetCurrentUserOperations(
            int accountSystemId,
            string parentObjectId);

        /// <summary>
        /// Also untagged, and also argument-free, like GetCurrentUserOperations.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        AuthorizedUser GetCurrentAuthorizedUser();

        /// <summary>
        /// Returns a bool for one role id. IsCurrentUserInDelegateControl in the delegation region
        /// has the same shape under DELEGATION_READ.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_READ")]
        bool IsCurrentUserInRole(int roleId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_READ")]
        Operation[] GetRoleOperations(int roleId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_READ")]
        Operation[] GetUserOperations(int userId);

        /// <summary>
        /// The operation catalogue reads (GetOperations, GetRelatedOperations, GetParentOperations,
        /// GetOperationGroups) all carry CONFIG_READ, not a role tag. The two relation reads are
        /// keyed by an int operationId.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        Operation[] GetOperations();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        Operation[] GetRelatedOperations(int operationId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        Operation[] GetParentOperations(int operationId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        OperationGroup[] GetOperationGroups();

        /// <summary>
        /// Returns an int, the type that the roleId parameters of the other role operations take.
        /// Omitting containerLinks sends null from C#. DataContractSerializer keeps null apart from
        /// an empty array, so the implementation can tell the two apart.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_CREATE")]
        int CreateRole(string name, string description, int[] operationIds, ContainerLink[] containerLinks = null);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_DELETE")]
        void DeleteRole(int roleId);

        /// <summary>
        /// Replaces name, description and operation ids in one call and returns the resulting Role.
        /// Unlike CreateRole it takes no container links.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_UPDATE")]
        Role UpdateRole(int roleId, string roleName, string roleDescription, int[] operationIds);

        #endregion


        #region Delegation

        /// <summary>
        /// Gathers into one call what the role operations spread across several: name, description,
        /// a container given by account system and object id, user ids and operation ids. It
        /// returns an int that matches the roleId parameters used throughout the delegation region.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_MANAGE")]
        int DelegateControl(string name, string description, int accountSystemId, string objectId, int[] userIds, int[] operationIds);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_READ")]
        bool IsCurrentUserInDelegateControl(int roleId);

        /// <summary>
        /// Takes a roleId, the same kind of key DelegateControl returns. It is tagged
        /// DELEGATION_MANAGE, like the other delegation changes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_MANAGE")]
        void CancelDelegateControl(int roleId);

        /// <summary>
        /// Paged read sharing RoleUsersSearchParam with GetRoleUsers but tagged DELEGATION_READ, so
        /// the two can be handled separately despite the identical shape.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_READ")]
        User[] GetDelegateControlUsers(
            RoleUsersSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_READ")]
        RoleContainer[] GetRoleContainers(int roleId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_READ")]
        Operation[] GetDelegateControlOperations(int roleId);

        /// <summary>
        /// Same parameter list and Role return as UpdateRole, under the delegation tag.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_MANAGE")]
        Role UpdateDelegateControl(int roleId, string roleName, string roleDescription, int[] operationIds);

        /// <summary>
        /// As with UpdateRoleUsers, the LinkUnlink default mask exists only for C# callers.
        /// Generated proxies must send the mask.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_MANAGE")]
        void UpdateDelegateControlUsers(int roleId, int[] userIds, RoleUserUpdateMask mask = RoleUserUpdateMask.LinkUnlink);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_MANAGE")]
        void RemoveDelegateControlUsers(int roleId, int[] userIds);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_MANAGE")]
        void AddDelegateControlUsers(int roleId, int[] userIds);

        /// <summary>
        /// Attach and detach use the role id plus the container pair of account system id and
        /// object id string. The implicit and explicit container role reads below take that same
        /// pair.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_MANAGE")]
        void AttachRole(int roleId, int accountSystemId, string objectId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_MANAGE")]
        void DetachRole(int roleId, int accountSystemId, string objectId);

        /// <summary>
        /// Implicit and explicit container roles come from two separate operations with identical
        /// parameters. A client needing both makes two round trips.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_READ")]
        Role[] GetImplicitContainerRoles(int accountSystemId, string objectId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_READ")]
        Role[] GetExplicitContainerRoles(int accountSystemId, string objectId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_READ")]
        Role[] GetDelegateControls();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("DELEGATION_READ")]
        Role GetDelegateControlById(int roleId);

        #endregion


        #region Maintenance

        /// <summary>
        /// Returns the plan and its operations together. The operations arrive through the out
        /// parameter in the same reply.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PLAN_READ")]
        MaintenancePlan GetMaintenancePlan(
            Guid maintenancePlanGuid,
            out MaintenanceOperation[] operations);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PLAN_READ")]
        MaintenancePlan[] GetMaintenancePlans();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PLAN_READ")]
        MaintenancePlanItem[] GetMaintenancePlanItems(int planId);

        /// <summary>
        /// planId is nullable. A caller can send null, carried as a nil element, as distinct from
        /// any int value.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PLAN_READ")]
        MaintenanceOperation[] GetMaintenancePlanOperations(int? planId);

        /// <summary>
        /// Validation and update share the PLAN_UPDATE_PARAMS tag. Validation is keyed by a plan
        /// Guid and an operation id, while UpdateMaintenancePlanParameters is keyed by an int
        /// planId. A client holding one key needs the other from GetMaintenancePlans or
        /// GetMaintenancePlan.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PLAN_UPDATE_PARAMS")]
        void ValidateMaintenancePlanParameters(
            Guid maintenancePlanGuid,
            int maintenanceOperationId,
            MaintenancePlanParameters parameters);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PLAN_UPDATE_PARAMS")]
        void UpdateMaintenancePlanParameters(
            int planId,
            MaintenancePlanItem[] items);

        /// <summary>
        /// Returns a Guid. GetMaintenancePlanReport takes a Guid named processGuid, while
        /// CancelMaintenancePlan and GetMaintenancePlanState take one named maintenancePlanGuid.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PLAN_EXECUTE")]
        Guid RunMaintenancePlan(
            Guid maintenancePlanGuid);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PLAN_EXECUTE")]
        void CancelMaintenancePlan(
            Guid maintenancePlanGuid);

        /// <summary>
        /// The result type is a mask, so a single value can carry more than one state flag at once.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PLAN_READ")]
        MaintenancePlanStateMask GetMaintenancePlanState(
            Guid maintenancePlanGuid);

        /// <summary>
        /// MaintenancePlanResult resolves through the using alias to the
        /// MelmeLin.Admin.Interfaces.Maintenance type. Any same-named type from the other imported
        /// namespaces is passed over.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PLAN_READ")]
        [CustomDataContractSerializer(true, int.MaxValue)]
        MaintenancePlanResult[] GetMaintenancePlanResults(
            MaintenancePlanResultSearchParam searchParam,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        /// <summary>
        /// XElement is sent as raw XML content inside the message, so the report keeps its element
        /// structure. One report is fetched by process Guid, the latest by int plan id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PLAN_READ")]
        XElement GetMaintenancePlanReport(Guid processGuid);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PLAN_READ")]
        XElement GetLastMaintenancePlanReport(int planId);

        /// <summary>
        /// Same PLAN_EXECUTE tag and Guid result as RunMaintenancePlan, with parameters supplied in
        /// the call instead of stored ones.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PLAN_EXECUTE")]
        Guid RunMaintenancePlanWithParameters(
            Guid maintenancePlanGuid,
            MaintenancePlanParameters parameters);

        #endregion


        #region Alerts

        /// <summary>
        /// Filters by two enums, AlertObjectType and AlertType. Both travel by member name, so both
        /// sides must define the same members.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LOG_READ")]
        AlertInfo[] GetNewAlertsInfo(
            AlertObjectType alertObjectType,
            AlertType alertType);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LOG_READ")]
        [CustomDataContractSerializer(true, int.MaxValue)]
        Alert[] GetAlerts(
            AlertSearchParameter searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        /// <summary>
        /// A nullable bool gives three distinct inputs: null, true and false. The signature does
        /// not say which one yields the count of all alerts.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LOG_READ")]
        int GetAlertsTotalCount(bool? newOnly);

        /// <summary>
        /// Applies one isNew value to every id in the array. InvertAlert changes a single alert
        /// without the caller stating the target value.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LOG_WRITE")]
        void MarkAlerts(
            int[] alertsIds,
            bool isNew);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LOG_WRITE")]
        void InvertAlert(int alertId);

        /// <summary>
        /// Alerts are written under LOG_WRITE, the same tag PublishAdminEvent uses.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LOG_WRITE")]
        void PublishAlert(Alert alert);

        #endregion


        #region Application

        /// <summary>
        /// Entities.Application is qualified through the Entities alias. This keeps it distinct
        /// from any same-named type visible through the other using directives.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("APPLICATION_READ")]
        Entities.Application[] GetApplications();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("APPLICATION_ADD")]
        void AddApplication(Entities.Application application);

        #endregion


        #region Profiles

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILEMETADATA_READ")]
        ProfileMetadata[] GetProfilesMetadata();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILEMETADATA_READ")]
        ProfileMetadata GetProfileMetadataById(int id);

        /// <summary>
        /// The includeProfileValues default of true applies only to C# call sites. GetProfiles()
        /// sends true, and generated proxies must pass the flag themselves.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        Entities.Profile[] GetProfiles(
            bool includeProfileValues = true);

        /// <summary>
        /// Omitting both arguments from C# sends includeProfileValues true and includeDeleted
        /// false.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        Entities.Profile[] GetProfilesAll(
            bool includeProfileValues = true,
            bool includeDeleted = false);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        Entities.Profile[] GetProfilesByFilter(
            ProfileSearchParam searchParam, 
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        Entities.Profile GetProfileByInternalId(int id);

        /// <summary>
        /// Takes a profile id and a version number, so a specific version can be fetched by number.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        Entities.Profile GetProfileByVersion(
            int profileId,
            int profileVersion);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        bool ProfileHasContainerLinks(int profileId);

        /// <summary>
        /// The deleteContainerLinks flag is sent with the delete. ProfileHasContainerLinks, under
        /// PROFILE_READ, lets a client ask before choosing the flag.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_DELETE")]
        void DeleteProfile(
            int id,
            bool deleteContainerLinks);

        /// <summary>
        /// Returns the updated profile. UpdateProfileUnHistorical below has the same parameter
        /// types but names its key profileId. In WCF parameter names are message part names, so
        /// each operation's names are fixed by existing clients.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_UPDATE")]
        Entities.Profile UpdateProfile(
            int id,
            string name,
            string desc,
            Entities.ProfileValue[] values);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_UPDATE")]
        Entities.Profile UpdateProfileUnHistorical(
            int profileId,
            string name,
            string desc,
            Entities.ProfileValue[] values);

        /// <summary>
        /// Changes only the name and description strings. It returns nothing, unlike the two update
        /// operations above, which return the profile.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_UPDATE")]
        void UpdateProfileDescription(
            int id,
            string profileName,
            string profileDescription);

        /// <summary>
        /// Creating metadata returns void, while CreateProfile returns an int key for the new
        /// profile.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILEMETADATA_ADD")]
        void CreateProfileMetadata(ProfileMetadata profileMetadata);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_ADD")]
        int CreateProfile(Entities.Profile profile);

        /// <summary>
        /// Import and export of metadata exchange a plain string. Export takes an int id and
        /// returns the text that ImportProfileMetadata accepts, so the pair round-trips through any
        /// text store. ImportProfile and ExportProfile follow the same shape.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILEMETADATA_ADD")]
        void ImportProfileMetadata(string text);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILEMETADATA_READ")]
        string ExportProfileMetadata(int profileMetadataId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_ADD")]
        void ImportProfile(string text);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        string ExportProfile(int profileId);

        /// <summary>
        /// The nullable profileMetadata lets a caller send null as distinct from a specific
        /// metadata id. resSystId is the account system key under a different parameter name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        [UseEnterpriseLicense]
        Entities.Profile[] GetWorkstationProfiles(
            int resSystId,
            int workstationId,
            int? profileMetadata);

        /// <summary>
        /// Both profile sets come back through out parameters in one reply. The method returns
        /// void, and includeProfileValues defaults to true only at C# call sites.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        void GetExplicitImplicitUserProfiles(
            int resSystId,
            int userId,
            int? profileMetadata,
            out Entities.Profile[] explicitProfiles,
            out Entities.Profile[] implicitProfiles,
            bool includeProfileValues = true);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        [UseEnterpriseLicense]
        void GetExplicitImplicitWorkstationProfiles(
            int resSystId,
            int workstationId,
            int? profileMetadata,
            out Entities.Profile[] explicitProfiles,
            out Entities.Profile[] implicitProfiles);

        /// <summary>
        /// Attach and detach share PROFILE_MANAGE_LINK and take the same three values: account
        /// system id, container id string and profile id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_MANAGE_LINK")]
        void AttachProfile(   
            int resSystId,
            string containerId,
            int profileId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_MANAGE_LINK")]
        void DetachProfile(
            int resSystId,
            string containerId,
            int profileId);

        /// <summary>
        /// The parameter names here are PascalCase. They are the wire part names, so renaming them
        /// changes the message shape even though C# callers that pass arguments by position would
        /// still compile.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_MANAGE_LINK")]
        void SwitchPropagate(int AccountSystemId, string ContainerId, bool Propagate);     

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        bool GetContainerPropagate(int AccountSystemId, string ContainerId);

        /// <summary>
        /// Batch form of GetContainerPropagate. It takes several container ids for one account
        /// system and returns ContainerPropagate entries rather than bare bools.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        ContainerPropagate[] GetContainerPropagates(int AccountSystemId, string[] ContainerIds);

        /// <summary>
        /// Returns explicit and implicit containers through out parameters. includeProfileValues
        /// defaults to true for C# callers even though the results are containers.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        void GetProfileContainers(
            int ProfileId, 
            int AccountSystemId, 
            out Container[] explicitContainers,
            out Container[] implicitContainers,
            bool includeProfileValues = true);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        ProfileContainer GetProfileContainer(
                int profileContainerId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        ProfileContainer[] GetExplicitLinks();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        ProfileContainer[] GetExplicitContainerLinks(
            int accountSystemId,
            string objectId);


        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        ProfileContainer[] GetExplicitProfileLinks(
                int ProfileId, 
                bool includeProfileValues = true);

        /// <summary>
        /// Changes the filter string of one explicit link, identified by the LinkId that
        /// ProfileContainer entries from the link reads carry.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_UPDATE")]
        void UpdateExplicitProfileLink(
            int LinkId,
            string Filter);

        /// <summary>
        /// Returns a Profile array and also fills two out arrays, so the reply carries three
        /// profile collections. The wire name GetContainerProfiles2 fixes its action name.
        /// </summary>
        [OperationContract(Name = "GetContainerProfiles2")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PROFILE_READ")]
        Entities.Profile[] GetContainerProfiles(
            int resSystId,
            string objectId,
            int? profileMetadata,
            out Entities.Profile[] explicitProfiles,
            out Entities.Profile[] implicitProfiles,
            bool includeProfileValues = true);
        #endregion


        #region EventCategories

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("EVENTCATEGORY_READ")]
        EventCategory[] GetEventCategories();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("EVENTCATEGORY_ADD")]
        void AddEventCategory(EventCategory category);

        #endregion


        #region Component properties

        /// <summary>
        /// The caller supplies its own fallback in defaultValue. The string result alone cannot
        /// show whether the value was stored or came from that fallback. A null applicationId is
        /// carried as a nil Guid? element.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        string GetComponentProperty(
            Guid? applicationId,
            string component,
            string property,
            string defaultValue);

        /// <summary>
        /// Returns entities rather than a single string, for the same application, component and
        /// property triple the scalar read takes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        ComponentConfigurationEntity[] GetComponentProperties(
            Guid? applicationId,
            string component,
            string property);

        /// <summary>
        /// Update and delete share the CONFIG_UPDATE tag and the same nullable application id plus
        /// component and property key.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_UPDATE")]
        void UpdateComponentProperty(
            Guid? applicationId,
            string component,
            string property,
            string value);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_UPDATE")]
        void DeleteComponentProperty(
            Guid? applicationId,
            string component,
            string property);

        #endregion


        #region SDK

        /// <summary>
        /// Returns AccountSystemInfo entries. Their ids feed the many int accountSystemId
        /// parameters in this contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        AccountSystemInfo[] GetAccountSystems();

        /// <summary>
        /// The unnamed GetExternalGroups keeps the plain wire name, and the paged overload is
        /// renamed GetExternalGroups2.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("AD_READ")]
        ExternalGroup[] GetExternalGroups(int accountSystemId);

        [OperationContract(Name = "GetExternalGroups2")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("AD_READ")]
        ExternalGroup[] GetExternalGroups(ExternalGroupSearchParam searchParam, SortParameter sortParameter, int start, int size, out int totalCount);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        string GetAccountSystemConnectionString(
            int accountSystemId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("AD_READ")]
        void RefreshCachedContainers(int accountSystemId, string containerId);

        /// <summary>
        /// DataContractSerializer writes DateTime with its Kind. UTC values carry a Z suffix and
        /// local ones an offset, so passing UTC values keeps both dates unambiguous between client
        /// and server time zones.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_PASSWORD_MANAGE")]
        void SetUserPassword(int userId, string password, DateTime passwordCommencementDate, DateTime passwordExpirationDate);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_PASSWORD_MANAGE")]
        void RejectUserPassword(int userId);

        /// <summary>
        /// Takes both a new and an old password string along with an expiry DateTime.
        /// DisableTemporaryUserAccess reverses it with the same user and account system ids.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_TEMPORARY_ACCESS_MANAGE")]
        void EnableTemporaryUserAccess(int userId, int accountSystemId, DateTime passwordExpirationDate, string newPassword, string oldPassword);

        /// <summary>
        /// Returns void and passes passwordWarning back through an out parameter, so the warning
        /// text arrives in the same reply.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("USER_TEMPORARY_ACCESS_MANAGE")]
        void DisableTemporaryUserAccess(int userId, int accountSystemId, out string passwordWarning);

        /// <summary>
        /// Returns a bool for an account system id plus an external user id string, under AD_READ.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("AD_READ")]
        bool SmartcardLogonRequired(
            int accountSystemId,
            string userExternalId);

        #endregion


        #region Groups

        /// <summary>
        /// Groups are addressed by account system id and external id string, unlike global groups,
        /// which use an int id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_READ")]
        Role[] GetGroupRoles(int accountSystemId, string groupExternalId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_READ")]
        ExternalGroup[] GetRoleGroups(int roleId);

        /// <summary>
        /// Links and unlinks a directory group with a role under ROLE_MANAGE_MEMBER, like the user
        /// and global group role links.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_MANAGE_MEMBER")]
        void LinkGroupRole(int accountSystemId, string groupExternalId, int roleId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_MANAGE_MEMBER")]
        void UnlinkGroupRole(int accountSystemId, string groupExternalId, int roleId);

        #endregion


        #region GlobalGroup

        /// <summary>
        /// Paged read in the standard shape, tagged GLOBAL_GROUP_READ like the other global group
        /// reads.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("GLOBAL_GROUP_READ")]
        GlobalGroup[] GetGlobalGroups(
            GlobalGroupSearchParam searchParam,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        /// <summary>
        /// Returns void, so the new group's id must be read back through GetGlobalGroups.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("GLOBAL_GROUP_CREATE")]
        void CreateGlobalGroup(string name, string description);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("GLOBAL_GROUP_DELETE")]
        void DeleteGlobalGroup(int groupId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("GLOBAL_GROUP_UPDATE")]
        void UpdateGlobalGroup(int groupId, string name, string description);
        
        /// <summary>
        /// Members are identified by an AccountType plus an int id. The unlink operation names that
        /// id entityId rather than accountId, and WCF uses these names in the message.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("GLOBAL_GROUP_MANAGE_MEMBER")]
        void LinkAccountGlobalGroup(
            int groupId, 
            AccountType accountType, 
            int accountId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("GLOBAL_GROUP_MANAGE_MEMBER")]
        void UnlinkAccountGlobalGroup(
            int groupId,
            AccountType accountType,
            int entityId);
        
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("GLOBAL_GROUP_READ")]
        GlobalGroupItem[] GetGlobalGroupItems(
            GlobalGroupItemsSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("GLOBAL_GROUP_READ")]
        GlobalGroup[] GetRoleGlobalGroups(
            int roleId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("GLOBAL_GROUP_READ")]
        GlobalGroup[] GetUserGlobalGroups(
            int userId);

        /// <summary>
        /// The workstation variant alone in this group carries UseEnterpriseLicense, matching the
        /// other workstation operations.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("GLOBAL_GROUP_READ")]
        [UseEnterpriseLicense]
        GlobalGroup[] GetWorkstationGlobalGroups(
            int workstationId);

        /// <summary>
        /// Global groups link to roles by two int ids under ROLE_MANAGE_MEMBER.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_MANAGE_MEMBER")]
        void LinkGlobalGroupRole(int globalGroupId, int roleId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("ROLE_MANAGE_MEMBER")]
        void UnlinkGlobalGroupRole(int globalGroupId, int roleId);

        #endregion
       
        #region TokenModel

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        Entities.TokenModel[] GetTokenModels();

        /// <summary>
        /// Renamed GetTokenModels2 on the wire because the parameterless overload keeps the plain
        /// name.
        /// </summary>
        [OperationContract(Name = "GetTokenModels2")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        Entities.TokenModel[] GetTokenModels(
            TokenModelSearchParameter searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        #endregion


        #region AppletType

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        Entities.AppletType[] GetAppletTypes();

        /// <summary>
        /// Takes the applet type id as a string, not an int, and returns AppletInitMetadata
        /// entries.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        AppletInitMetadata[] GetAppletInitParameters(
            string appletTypeId);

		/// <summary>
		/// The return type is written AppletType here but Entities.AppletType in GetAppletTypes.
		/// With the Entities namespace imported, both name the same type as long as no other
		/// imported namespace defines an AppletType.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceExceptionDetail))]
		[OperationName("CONFIG_READ")]
		AppletType GetAppletTypeByGlobalId(string globalId);
        #endregion


        #region Token

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        Entities.Token[] GetUserTokens(
            int userId);

        /// <summary>
        /// Tokens, OTP tokens and messaging tokens are read through three operations that share
        /// TokenSearchParam and the paging shape, each under TOKEN_READ.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        Entities.Token[] GetTokens(
            TokenSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);
        
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        Entities.Token[] GetOtpTokens(
            TokenSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        Entities.Token[] GetMessagingTokens(
            TokenSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

	    /// <summary>
	    /// A token can be located by model id plus global id, by model id plus body id, or by SKZI
	    /// id alone.
	    /// </summary>
	    [OperationContract]
	    [FaultContract(typeof(ServiceExceptionDetail))]
	    [OperationName("TOKEN_READ")]
	    Entities.Token GetTokenByGlobalId(
		    int tokenModelId,
		    string globalId);

		[OperationContract]
	    [FaultContract(typeof(ServiceExceptionDetail))]
	    [OperationName("TOKEN_READ")]
	    Entities.Token GetTokenByBodyId(
		    int tokenModelId,
		    string bodyId);

		[OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        Entities.Token GetTokenBySkziId(
            string skziId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        Entities.Token GetTokenById(
            int tokenId);

        /// <summary>
        /// C# overload resolution prefers the candidate that needs no defaults filled in.
        /// GetTokenById(7) therefore binds to the one-argument operation, while GetTokenById(7,
        /// true) goes out under the wire name GetTokenByIdIncludeDeleted.
        /// </summary>
        [OperationContract(Name="GetTokenByIdIncludeDeleted")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        Entities.Token GetTokenById(
            int tokenId,
            bool includeDeleted = false);

		/// <summary>
		/// Export returns a Token and requires a password string. ImportToken takes the token and a
		/// password back, so the two form a pair.
		/// </summary>
		[OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_EXPORT")]
        Entities.Token ExportToken(
			int tokenModelId,
			string globalId,
            string password);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        Entities.Applet[] GetTokenApplets(
            int tokenId);

        /// <summary>
        /// Registers a token with its applets and places it under a container, given as account
        /// system id plus parent object id string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_REGISTER")]
        void RegisterToken(
            Entities.Token token,
            Entities.Applet[] applets,
            int accountSystemId,
            string parentObjectId);

        /// <summary>
        /// tokenManufactureDate is nullable, so the date can be omitted by sending null. All
        /// identifiers are passed as separate strings rather than as a Token object.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_REGISTER")]
        void PreRegisterToken(
            int tokenModelId,
            string tokenGlobalId,
            string tokenBodyId,
            string tokenSkziId,
            string tokenSziId,
			DateTime? tokenManufactureDate,
			int accountSystemId,
            string parentObjectId);

        /// <summary>
        /// Returns a bool rather than void, so success and a negative outcome can be told apart
        /// without a fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_IMPORT")]
        bool ImportToken(
            Entities.Token token, 
            string password);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_DELETE")]
        void UnRegisterToken(int tokenId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_UPDATE")]
        void UpdateToken(
            int tokenId,
            string bodyId,
            string SKZIId,
            string SZIId);

        /// <summary>
        /// Extends UpdateToken with applet usages as Tuple&lt;int, string&gt; pairs. System.Tuple
        /// has no data contract and is serialized through its fields, so both sides must use the
        /// same Tuple type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_UPDATE")]
        void UpdateTokenAndAppletUsages(
            int tokenId,
            string bodyId,
            string SKZIId,
            string SZIId,
            Tuple<int, string>[] appletUsages);

        /// <summary>
        /// One operation both locks and unlocks through isLocked, under its own TOKEN_LOCK tag.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_LOCK")]
        void LockToken(
            int tokenId, 
            bool isLocked);

        /// <summary>
        /// Returns nothing. A caller learns the outcome only from the call completing or from a
        /// ServiceExceptionDetail fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_MANAGE_USER")]
        void CheckUserTokenMaxCount(
            int userId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_MANAGE_USER")]
        void LinkTokenUser(
            int tokenId, 
            int userId);

        /// <summary>
        /// Links a token to a container instead of a user, taking the same account system id and
        /// parent object id pair as RegisterToken.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_MANAGE_CONTAINER")]
        void LinkTokenContainer(
            int tokenId,
            int accountSystemId,
            string parentObjectId);

        /// <summary>
        /// Unlinking needs only the token id, so a token is linked to at most one user through this
        /// pair of operations.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_MANAGE_USER")]
        void UnlinkTokenUser(
            int tokenId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_RETURN")]
        void ReturnToken(int tokenId);

        /// <summary>
        /// Revoke and change share the same parameters, a TokenRevokeReason and a comment, but
        /// carry different tags: TOKEN_REVOKE and TOKEN_CHANGE.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_REVOKE")]
        void RevokeToken(
            int tokenId,
            TokenRevokeReason reason,
            string comments);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_CHANGE")]
        void ChangeToken(
            int tokenId,
            TokenRevokeReason reason,
            string comments);

        /// <summary>
        /// Returns a string computed from the challenge string for one token and applet pair, under
        /// its own TOKEN_CHALLENGE_RESPONSE tag.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_CHALLENGE_RESPONSE")]
        string GenerateResponseByChallenage(
            string challenge,
            int tokenId,
            int appletId);

        /// <summary>
        /// Reading the admin PIN has its own TOKEN_ADMIN_PIN_GET tag. Setting it falls under the
        /// general TOKEN_UPDATE tag.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_ADMIN_PIN_GET")]
        string GetAppletAdminPin(
            int tokenId, 
            int appletId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_UPDATE")]
        void SetAppletAdminPin(
            int tokenId,
            int appletId,
            string adminPinValue);

        /// <summary>
        /// The deactivate and activate pair take only an applet id, with no token id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_UPDATE")]
        void DeactivateAppletNeedChangeCredentials(
            int appletId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_UPDATE")]
        void ActivateAppletNeedChangeCredentials(
            int appletId);

        /// <summary>
        /// Selects applets by an AccountType plus account system id and external id string, so
        /// users and workstations can go through the same call.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        AppletInfo[] GetObjectApplets(
            AccountType objectType, 
            int accountSystemId, 
            string externalId);

        #endregion

        #region Actions

        /// <summary>
        /// The three BeginAction overloads differ only in parameter type. Their wire names come
        /// from Name (BeginEnrollAction, BeginSyncAction, BeginTokenCleanupAction), and each
        /// carries its own tag.
        /// </summary>
        [OperationContract(Name="BeginEnrollAction")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_ENROLL")]
        ActionDataToClient BeginAction(EnrollActionParams actionParams);

        [OperationContract(Name="BeginSyncAction")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_SYNC")]
        ActionDataToClient BeginAction(SyncActionParams actionParams);

        [OperationContract(Name="BeginTokenCleanupAction")]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_CLEANUP")]
        ActionDataToClient BeginAction(TokenCleanupActionParams actionParams);

        /// <summary>
        /// Takes ActionDataToServer and returns both a bool and, through the out parameter, a new
        /// ActionDataToClient. This is the same type the BeginAction overloads return. It is tagged
        /// TOKEN_READ whichever BeginAction started the exchange.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        bool ProcessAction(
            ActionDataToServer dataToServer,
            out ActionDataToClient dataToClient);

        /// <summary>
        /// Takes the same ActionDataToServer type as ProcessAction and returns an ActionType
        /// instead of client data.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        ActionType FinishAction(
            ActionDataToServer dataToServer);

        /// <summary>
        /// Untagged. It takes an action name string and base-typed arguments, so every concrete
        /// ServerActionArgsBase and ServerActionResultBase subclass sent must be a known type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        ServerActionResultBase ExecuteServerAction(
            string actionName,
            ServerActionArgsBase actionArgs);

        #endregion


        #region Crypto

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        Certificate[] GetServerMachineCertificates();

        /// <summary>
        /// The type name NortaViovider is used as it stands. The applet variant returns
        /// AppletNortaVioviders entries, both under CONFIG_READ.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        NortaViovider[] GetNortaVioviders();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        AppletNortaVioviders[] GetAppletsNortaVioviders();

        #endregion


        #region Connectors

        /// <summary>
        /// Attribute order differs from the earlier regions, with FaultContract first and
        /// OperationContract last. C# attribute order has no effect, so this contract matches its
        /// neighbours.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("EMS_CONNECTOR_READ")]
        [OperationContract]
        ConnectorInfo[] GetConnectorsInfo();
        
        #endregion


        #region TokenObject

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("EMS_TOKEN_OBJECT_READ")]
        [OperationContract]
        string[] GetCertificateObjectIssuers();

        /// <summary>
        /// Paged read of token object wrappers in the standard shape, tagged EMS_TOKEN_OBJECT_READ.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("EMS_TOKEN_OBJECT_READ")]
        [OperationContract]
        TokenObjectWrapper[] GetTokenObjectWrappers(
            TokenObjectWrapperSearchParameter searchParam,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        /// <summary>
        /// includeDeleted defaults to false only for C# callers. The lookup by external id below
        /// has the same default.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("EMS_TOKEN_OBJECT_READ")]
        [OperationContract]
        TokenObject[] GetTokenObjects(int tokenId, bool includeDeleted = false);
        
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("EMS_TOKEN_OBJECT_READ")]
        [OperationContract]
        TokenObject[] GetTokenObjectsByExternalId(string externalId, bool includeDeleted = false);

        /// <summary>
        /// Block and revoke of token objects are tagged TOKEN_SYNC rather than an EMS tag. One bool
        /// drives both blocking and unblocking.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_SYNC")]
        [OperationContract]
        void BlockTokenObject(int tokenObjectId, bool block);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_SYNC")]
        [OperationContract]
        void RevokeTokenObject(int tokenObjectId);

        /// <summary>
        /// The workstation certificate variant has its own EMS_WS_CERTIFICATE_OBJECT_DELETE tag and
        /// carries UseEnterpriseLicense.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("EMS_WS_CERTIFICATE_OBJECT_DELETE")]
        [OperationContract]
        [UseEnterpriseLicense]
        void RevokeWorkstationCertificateObject(int tokenObjectId);
        #endregion


        #region FullSynchronize

        /// <summary>
        /// Takes a token id, a user id and a flag for the external system, and returns a bool under
        /// EMS_TOKEN_OBJECT_READ.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("EMS_TOKEN_OBJECT_READ")]
        [OperationContract]
        bool CheckNeedToSynchronize(int tokenId, int userId, bool checkExternalSystem);

        #endregion

        #region CertificateObjectBackup

        /// <summary>
        /// Export returns a password-protected byte array. ImportCertificateObjectBackup takes the
        /// same id, those bytes and the password, so the pair round-trips a backup.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("EMS_CERTIFICATE_OBJECT_EXPORT")]
        [OperationContract]
        byte[] ExportCertificateObject(int certificateObjectId, string password);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("EMS_CERTIFICATE_OBJECT_IMPORT")]
        [OperationContract]
        void ImportCertificateObjectBackup(int certificateObjectId, byte[] certificateObjectBackup, string password);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("EMS_TOKEN_OBJECT_READ")]
        [OperationContract]
        [UseEnterpriseLicense]
        bool WorkstationCertificateObjectHasContainer(int certificateObjectId);

        /// <summary>
        /// Paged read of workstation certificate objects, carrying UseEnterpriseLicense like the
        /// has-container check above.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("EMS_TOKEN_OBJECT_READ")]
        [OperationContract]
        [UseEnterpriseLicense]
        CertificateObject[] GetWorkstationCertificateObjects(
            CertificateObjectSearchParameter searchParam,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("EMS_CERTIFICATE_OBJECT_DELETE")]
        [OperationContract]
        void DeleteCertificateObjectBackup(int certificateObjectId);
        #endregion

        #region Notifications

        #region Notification templates

        /// <summary>
        /// A nullable enum filter: null can be sent as distinct from any NotificationTransport
        /// member.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        [OperationContract]
        NotificationTemplate[] GetNotificationTemplates(NotificationTransport? transport);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        [OperationContract]
        NotificationTemplate GetNotificationTemplateById(int templateId);

        /// <summary>
        /// Template create, update and delete share CONFIG_UPDATE. Create returns void, so a new
        /// template's id comes from a later read.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_UPDATE")]
        [OperationContract]
        void CreateNotificationTemplate(NotificationTemplate template);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_UPDATE")]
        [OperationContract]
        void UpdateNotificationTemplate(NotificationTemplate template);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_UPDATE")]
        [OperationContract]
        void DeleteNotificationTemplate(int templateId);

        #endregion

        #region Notification rules

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        [OperationContract]
        NotificationRule[] GetNotificationRules();

        /// <summary>
        /// Rule changes mirror the template operations, with the whole NotificationRule object sent
        /// for create and update and only an id for delete.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_UPDATE")]
        [OperationContract]
        void CreateNotificationRule(NotificationRule rule);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_UPDATE")]
        [OperationContract]
        void UpdateNotificationRule(NotificationRule rule);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_UPDATE")]
        [OperationContract]
        void DeleteNotificationRule(int ruleId);

        #endregion

        #region Notification event types

        /// <summary>
        /// Two reads return NotificationInfo entries for different event sets, both under
        /// CONFIG_READ.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        [OperationContract]
        NotificationInfo[] GetUserAdminEventMessageTypes();

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CONFIG_READ")]
        [OperationContract]
        NotificationInfo[] GetAdminEventMessageTypes();

        #endregion

        #endregion

        #region Crypto devices

        #region Crypto device types
        /// <summary>
        /// UseLicenseFeature resolves through the using alias to
        /// MelmeLin.Admin.Interfaces.UseLicenseFeatureAttribute. Every crypto device operation in
        /// this region carries it with the argument CryptoDevice.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        CryptoDeviceType[] GetCryptoDeviceTypes(
            CryptoDeviceTypeSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        CryptoDeviceType GetCryptoDeviceTypeById(int typeId);

        /// <summary>
        /// Creating a type returns an int key. Update sends the whole CryptoDeviceType, and delete
        /// needs only the id.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        int CreateCryptoDeviceType(CryptoDeviceType type);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void UpdateCryptoDeviceType(CryptoDeviceType type);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void DeleteCryptoDeviceType(int typeId);

        /// <summary>
        /// Takes the key document object plus a receivedFrom string under CRYPTO_DEVICE_UPDATE.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void UpdateKeyDocument(
            CryptoDeviceKeyDocument keyDocument, 
            string receivedFrom);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        CryptoDeviceKeyDocument[] GetCryptoDeviceKeyDocuments(
            CryptoDeviceKeyDocumentSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        CryptoDeviceKeyInformation[] GetCryptoDeviceKeyInformations(
            CryptoDeviceKeyInformationSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        CryptoDevice[] GetCryptoDevices(
            CryptoDeviceSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        CryptoDevice GetCryptoDeviceById(int deviceId);

        /// <summary>
        /// Create returns an int, the key type the per-device operations below take as deviceId.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        int CreateCryptoDevice(CryptoDevice device);

        /// <summary>
        /// The CryptoDeviceUpdateFlag value travels with the device, so one call can select which
        /// parts of it to apply.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void UpdateCryptoDevice(
            CryptoDevice device, 
            CryptoDeviceUpdateFlag flags);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void DeleteCryptoDevice(int deviceId);

        /// <summary>
        /// Assigns a device to a user id. The lifecycle calls that follow each take only the device
        /// id and share CRYPTO_DEVICE_UPDATE.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void AssignCryptoDeviceToUser(int deviceId, int userId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void PublishCryptoDevice(int deviceId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void RevokeCryptoDevice(int deviceId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void ReturnCryptoDevice(int deviceId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void DestroyCryptoDevice(int deviceId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void DisableCryptoDevice(int deviceId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void EnableCryptoDevice(int deviceId);
        #endregion

        #region Normative documents

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        NormativeDocumentType[] GetNormativeDocumentTypes();

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void UpdateNormativeDocumentType(
            NormativeDocumentType documentType);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        NormativeDocument[] GetNormativeDocuments(
            NormativeDocumentSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        NormativeDocument GetNormativeDocumentById(int documentId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        NormativeDocumentLink[] GetNormativeDocumentLinks(int documentId);
        #endregion

        #region Event log

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        CryptoObjectEventLog[] GetCryptoObjectEventLog(
            CryptoObjectEventLogSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        /// <summary>
        /// Counts crypto object events by EventType only, like the other log count reads.
        /// </summary>
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        int GetCryptoObjectEventLogTotalCount(EventType eventType);

        #endregion

        #region Crypto devices packages

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        CryptoDevicePackage[] GetCryptoDevicePackages(
            CryptoDevicePackageSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        /// <summary>
        /// Create returns an int package id. Attach and detach link a package to a device and back,
        /// with detach needing only the package id.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        int CreateCryptoDevicePackage(
            CryptoDevicePackage package);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void UpdateCryptoDevicePackage(
            CryptoDevicePackage package);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void AttachCryptoDevicePackage(
            int packageId,
            int cryptoDeviceId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void DetachCryptoDevicePackage(
            int packageId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void DeleteCryptoDevicePackage(
            int packageId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        CryptoDevicePackage GetCryptoDevicePackageById(
            int packageId);

        /// <summary>
        /// Cloning takes the source package id and a media type string and returns an int for the
        /// new package.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        int CloneCryptoDevicePackage(
            int sourcePackageId,
            string mediaType);

        /// <summary>
        /// Export returns a CryptoDevicePackage and takes a userName string, under the update tag
        /// rather than a read tag.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        CryptoDevicePackage ExportCryptoDevicePackage(
            int packageId,
            string userName);

        #endregion

        #region Crypto devices licenses

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        CryptoDeviceLicense[] GetCryptoDeviceLicenses(
            CryptoDeviceLicenseSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        /// <summary>
        /// Licenses follow the package pattern: create returns an int, and attach and detach link a
        /// license to a device by id.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        int CreateCryptoDeviceLicense(
            CryptoDeviceLicense license);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void UpdateCryptoDeviceLicense(
            CryptoDeviceLicense license);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void DeleteCryptoDeviceLicense(
            int licenseId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_READ")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        CryptoDeviceLicense GetCryptoDeviceLicenseById(
            int licenseId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void AttachCryptoDeviceLicense(
            int licenseId,
            int cryptoDeviceId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        void DetachCryptoDeviceLicense(
            int licenseId);

        /// <summary>
        /// Export is tagged CRYPTO_DEVICE_UPDATE and takes a userName, matching
        /// ExportCryptoDevicePackage.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("CRYPTO_DEVICE_UPDATE")]
        [UseLicenseFeature("CryptoDevice")]
        [OperationContract]
        CryptoDeviceLicense ExportCryptoDeviceLicense(
            int licenseId,
            string userName);

        #endregion

        #endregion

        #region Printing

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PRINTING_READ")]
        [OperationContract]
        PrintTemplateType[] GetPrintTemplateTypes();

        /// <summary>
        /// The template's descriptive info and its content bytes are sent separately. Create
        /// returns an int id, and GetPrintTemplateData returns the content bytes for that id.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PRINTING_UPDATE")]
        [OperationContract]
        int CreatePrintTemplate(
            PrintTemplateInfo template, 
            byte[] data);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PRINTING_READ")]
        [OperationContract]
        PrintTemplateInfo[] GetPrintTemplates();

        /// <summary>
        /// Filters templates by a type code string, the code GetPrintTemplateTypes presumably
        /// lists.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PRINTING_READ")]
        [OperationContract]
        PrintTemplateInfo[] GetPrintTemplatesOfType(string printTemplateTypeCode);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PRINTING_READ")]
        [OperationContract]
        PrintTemplateInfo GetPrintTemplateById(int printTemplateId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PRINTING_READ")]
        [OperationContract]
        byte[] GetPrintTemplateData(int printTemplateId);

        /// <summary>
        /// Update sends both the info object and the data bytes again, in the same two-part shape
        /// as create.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PRINTING_UPDATE")]
        [OperationContract]
        void UpdatePrintTemplate(
            PrintTemplateInfo template,
            byte[] data);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PRINTING_UPDATE")]
        [OperationContract]
        void DeletePrintTemplate(int printTemplateId);

        /// <summary>
        /// Fills a template with BookmarkValue entries and returns the document as a string.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PRINTING_READ")]
        [OperationContract]
        string MakeDocument(
            int printTemplateId,
            BookmarkValue[] bookmarks);

        /// <summary>
        /// The overload keyed by normative document id is renamed MakeDocument2 on the wire.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("PRINTING_READ")]
        [OperationContract(Name = "MakeDocument2")]
        string MakeDocument(int normativeDocumentId);

        #endregion

        #region Token documents

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        [OperationContract]
        TokenDocument GetTokenDocumentById(int tokenDocumentId);

        /// <summary>
        /// Paged read of token documents in the standard shape, under TOKEN_READ.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        [OperationContract]
        TokenDocument[] GetTokenDocuments(
            TokenDocumentSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        #endregion

        #region Client event log

        /// <summary>
        /// Reading and writing the client event log filter config exchange one
        /// ClientEventLogFilterConfig object. Both carry UseEnterpriseLicense.
        /// </summary>
        [OperationName("CONFIG_READ")]
        [UseEnterpriseLicense]
        [OperationContract]
        ClientEventLogFilterConfig GetClientEventLogFilterConfig();

        [OperationName("CONFIG_UPDATE")]
        [UseEnterpriseLicense]
        [OperationContract]
        void UpdateClientEventLogFilterConfig(ClientEventLogFilterConfig config);

        #endregion

        #region Card readers

        /// <summary>
        /// Card reader operations reuse the token tags, such as TOKEN_READ, TOKEN_REGISTER and
        /// TOKEN_MANAGE_USER, rather than tags of their own.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        [OperationContract]
        CardReader[] GetCardReaders(
            CardReaderSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        [OperationContract]
        CardReader GetCardReaderById(int cardReaderId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        [OperationContract]
        CardReader GetCardReaderByGlobalId(int tokenModelId, string globalId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        [OperationContract]
        CardReader[] GetUserCardReaders(int userId);

        /// <summary>
        /// Registration places the reader under a container given as account system id plus parent
        /// object id, as RegisterToken does.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_REGISTER")]
        [OperationContract]
        void RegisterCardReader(
            CardReader cardReader, 
            int accountSystemId, 
            string parentObjectId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_DELETE")]
        [OperationContract]
        void UnRegisterCardReader(int cardReaderId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_MANAGE_USER")]
        [OperationContract]
        void LinkCardReaderUser(
            int cardReaderId, 
            int userId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_MANAGE_CONTAINER")]
        [OperationContract]
        void LinkCardReaderContainer(
            int cardReaderId,
            int accountSystemId,
            string parentObjectId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_MANAGE_USER")]
        [OperationContract]
        void UnlinkCardReaderUser(int cardReaderId);

        /// <summary>
        /// Import returns a bool. Export takes a token model id and global id, the same pair
        /// GetCardReaderByGlobalId uses.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_IMPORT")]
        [OperationContract]
        bool ImportCardReader(CardReader cardReader);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_EXPORT")]
        [OperationContract]
        CardReader ExportCardReader(int tokenModelId, string globalId);

        #endregion

        #region Otp device

        /// <summary>
        /// OTP and messaging token operations all carry UseLicenseFeature with OtpToken, and look
        /// tokens up by external id string.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        [UseLicenseFeature("OtpToken")]
        [OperationContract]
        OtpToken GetOtpToken(
            string externalId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_UPDATE")]
        [UseLicenseFeature("OtpToken")]
        [OperationContract]
        void UpdateOtpToken(TokenWithOtp token);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_UPDATE")]
        [UseLicenseFeature("OtpToken")]
        [OperationContract]
        void UpdateOtpPin(
            TokenWithOtp token, 
            string newOtpPin);

        /// <summary>
        /// Sends two OTP password strings with the token and returns a bool.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_UPDATE")]
        [UseLicenseFeature("OtpToken")]
        [OperationContract]
        bool SyncOtpTokenCounters(
            TokenWithOtp token,
            string otpPassword1,
            string otpPassword2);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        [UseLicenseFeature("OtpToken")]
        [OperationContract]
        OtpAlgorithmInfo[] GetSupportedOtpAlgorithms();

        /// <summary>
        /// Messaging token updates mirror the OTP pair: one sends the token, the other the token
        /// plus a new PIN.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_UPDATE")]
        [UseLicenseFeature("OtpToken")]
        [OperationContract]
        void UpdateMessagingToken(
            TokenWithMessaging token);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_UPDATE")]
        [UseLicenseFeature("OtpToken")]
        [OperationContract]
        void UpdateMessagingTokenPin(
            TokenWithMessaging token,
            string newPin);

        #endregion


        #region U2f Token methods

        #region U2f Token management methods

        /// <summary>
        /// U2F token operations also carry UseLicenseFeature with OtpToken. The search type is
        /// JmsU2fTokenSearchParam.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        [UseLicenseFeature("OtpToken")]
        [OperationContract]
        U2fToken[] GetU2fTokens(
            JmsU2fTokenSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        [UseLicenseFeature("OtpToken")]
        [OperationContract]
        U2fToken GetU2fToken(string externalId);

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_UPDATE")]
        [UseLicenseFeature("OtpToken")]
        [OperationContract]
        U2fToken UpdateU2fToken(U2fToken u2fToken);

        /// <summary>
        /// Returns the updated U2fToken, so the client gets its new state without a separate read.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_UPDATE")]
        [UseLicenseFeature("OtpToken")]
        [OperationContract]
        U2fToken EnableU2fToken(string externalId, bool enable);

        /// <summary>
        /// Delete returns a bool rather than void.
        /// </summary>
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_DELETE")]
        [UseLicenseFeature("OtpToken")]
        [OperationContract]
        bool DeleteU2fToken(string externalId);
        #endregion

        #region U2f Extension methods

        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("TOKEN_READ")]
        [UseLicenseFeature("OtpToken")]
        [OperationContract]
        U2fSettings GetU2fTokenSettings();

        #endregion

        #endregion


        #region Auth EventLog

        /// <summary>
        /// Paged auth event log read. It carries CustomDataContractSerializer(true, int.MaxValue)
        /// like the admin and client log reads.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LOG_READ")]
        [CustomDataContractSerializer(true, int.MaxValue)]
        AuthEventLog[] GetAuthEventLog(
            AuthEventSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        [OperationName("LOG_READ")]
        int GetAuthEventLogTotalCount(EventType eventType);

        #endregion


        #region Applet type configs

        /// <summary>
        /// Takes no arguments and returns a single AppletTypeConfig under CONFIG_READ.
        /// </summary>
        [OperationName("CONFIG_READ")]
        [FaultContract(typeof (ServiceExceptionDetail))]
        [OperationContract]
        AppletTypeConfig GetAppletTypeConfig();

        #endregion
    }
}
