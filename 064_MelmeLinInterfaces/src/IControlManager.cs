/*
 * Declares the WCF service contract of the control manager. It covers service identity and the
 * database connection string, lifecycle control, cryptographic storage and master keys, and crypto
 * providers. It also covers licenses, applications, event categories, account systems and their
 * bindings, profiles, token models, and built-in operations and roles. Further operations handle
 * maintenance plans, notification and STS settings, host power settings, connectors and named
 * server actions. Because it extends ICryptoTransport, that contract's operations are part of this
 * service as well.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using MelmeLin.Common.Interfaces;
using MelmeLin.Common.WCF;
using SYRERIX.Common.Host;
using SYRERIX.Common.Host.Interfaces;
using SYRERIX.Common.Net35Extensions;

using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Crypto;
using MelmeLin.Admin.Interfaces.Licensing;
using MelmeLin.Admin.Interfaces.Accounts;
using MelmeLin.Common.AccountSystem;
using MelmeLin.Admin.Interfaces.Maintenance;
using MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications;
using MelmeLin.Admin.Interfaces.Entities.JAS;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Admin.Interfaces;
using Application = MelmeLin.Admin.Interfaces.Entities.Application;

namespace MelmeLin.Interfaces
{
    /// <summary>
    /// WCF calls KnownTypeHelper.GetKnownTypes to learn extra data-contract types; these are needed
    /// to serialize subclasses sent where a signature names a base type, such as
    /// ServerActionArgsBase or ServerActionResultBase.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType("GetKnownTypes", typeof(KnownTypeHelper))]
    public interface IControlManager : ICryptoTransport
    {
        /// <summary>
        /// Declaring ServiceExceptionDetail as a fault contract lets clients catch a typed
        /// FaultException&lt;ServiceExceptionDetail&gt; instead of a general fault; the same
        /// attribute pair repeats on the operations below.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        string GetDBConnString();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void SetDBConnString(string ConnString);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        string GetInstanceID();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        string GetInstanceName();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        string GetServiceName();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        string GetServiceDisplayName();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        EComponentStatus GetStatus();

        /// <summary>
        /// In ControlManagerBase these four are implemented explicitly and forward to the abstract
        /// DoStart, DoStop, DoPause and DoContinue.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void Start();
        
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void Stop();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void Pause();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void Continue();

        /// <summary>
        /// Out parameters return in the reply message, so DataOut and the int result arrive
        /// together when the call completes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        int Invoke(
            int MethodId,
            byte[] DataIn,
            out byte[] DataOut);

        /// <summary>
        /// Three out values come back in one reply: the key blob, a certificate thumbprint and the
        /// certificate provider Guid.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void PreMountCryptoStorage(
            string UserExternalId,
            MasterKeyRequest requestType,
            out byte[] KeyBlob,
            out string Thumbprint,
            out Guid certProviderId
            );

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void SendMasterKeyHandle(ulong Handle);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void MountChangeCryptoStorage(ulong Handle);

        /// <summary>
        /// Returns the CryptoStorageStatusType declared next to ControlManagerBase, while the
        /// setter below takes a separate GlobalCryptoStorageStatusType.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        CryptoStorageStatusType GetCryptoStorageStatus();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void SetGlobalCryptoStorageStatus(GlobalCryptoStorageStatusType status);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void UnmountCryptoStorage();

        /// <summary>
        /// The new certificate crosses the wire as raw bytes with its provider Guid;
        /// RevokeMasterKey takes the same MasterKeyRevokeParameter type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void ChangeMasterKey(
            byte[] NewCertificate,
            Guid newCertProviderId,
            MasterKeyRevokeParameter revokeParams
            );

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void CancelMasterKeyChange();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        MasterKeyChangeInfo GetMasterKeyChangeInfo();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void RevokeMasterKey(MasterKeyRevokeParameter revokeParams);

        /// <summary>
        /// Returns an int MasterKeyId, the kind of id CompleteMasterKeyBackup accepts, together
        /// with the key blob, thumbprint and provider Guid.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void GetExportMasterKey(string UserExternalId, out int MasterKeyId, out byte[] MKeyBlob, out string Thumbprint, out Guid certProviderId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void CompleteMasterKeyBackup(int MasterKeyId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void ImportMasterKey(
            string UserExternalId,
            byte[] KeyBlob,
            string Password);

        /// <summary>
        /// WCF requires unique operation names within a contract, so this C# overload is published
        /// as ImportMasterKey2 while the three-argument form keeps the method name.
        /// </summary>
        [OperationContract(Name = "ImportMasterKey2")]
        void ImportMasterKey(
            string UserExternalId,
            byte[] KeyBlob,
            string Password,
            byte[] NewCertificateBlob,
            Guid certProviderId
            );

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void CheckOpearationPermission(
            string UserExternalId,
            string MethodName,
            string OperationName);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        CryptoPluginInfo[] GetCryptoPluginInfo();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        MasterKey[] GetMasterKeys();

        /// <summary>
        /// Crypto providers are keyed by Guid; adding one also passes its CryptoSetting entries.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void AddNortaViovider(Guid providerId, CryptoSetting[] cryptoSettings);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void RemoveNortaViovider(Guid providerId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        CryptoSetting[] GetCryptoSettings(CryptoOperationType typeId);

        /// <summary>
        /// Settings are listed per CryptoOperationType, and a default is chosen by int setting id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void SetCryptoSettingDefault(int cryptoSettingId);

        /// <summary>
        /// Licenses are addressed by int id: RegisterLicense returns one and DeleteLicense takes
        /// one.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        License[] GetLicenses();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        int RegisterLicense(License license);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void DeleteLicense(int licenseId);


        /// <summary>
        /// Takes a GlobalStatus selector and returns a long.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        long GetGlobalStatus(GlobalStatus status);

        /// <summary>
        /// Applications and event categories are read as arrays and added one item at a time.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        Application[] GetApplications();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void AddApplication(Application app);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        EventCategory[] GetEventCategories();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void AddEventCategory(EventCategory category);

        /// <summary>
        /// Account system calls pass AccountSystemInfo and its connection string as separate
        /// arguments; GetConnectionString returns a string for an int account-system id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        AccountSystemTypeInfo[] GetAccountSystemTypes();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void RegisterAccountSystemInstance(AccountSystemInfo accountSystem, string connectionString);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        string GetConnectionString(int accountSystemId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void ReInitializeAccountSystem(AccountSystemInfo accountSystem, string connectionString);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        AccountSystemInfo[] GetAccountSystems();

        /// <summary>
        /// Takes the same AccountSystemInfo and connection string pair that registration takes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        bool IsAccountSystemExists(AccountSystemInfo accountSystemInfo, string connectionString);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        List<AccountSystemBinding> GetAccountSystemBindings();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void CreateAccountSystemBinding(AccountSystemBinding binding);

        /// <summary>
        /// Child account-system references are passed as a list under the int id of their base
        /// account system.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void UpdateAccountSystemBinding(int baseAccountSystemId, List<AccountSystemReference> addedChildAccountSystems);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        Certificate[] GetServerMachineCertificates();

        /// <summary>
        /// Profile metadata and profiles are imported from text; lookups use a string code and
        /// updates use an int profile id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void ImportProfileMetadata(string text);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        ProfileMetadata GetProfileMetadataByCode(string code);

        /// <summary>
        /// The null default of verion applies only to C# callers compiling against this interface;
        /// it is not carried in the service description, so a remote client sends whatever value it
        /// passes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void UpdateProfileMetadata(
            int profileId,
            string name,
            string desc,
            ProfileValueMetadata[] parameters,
            string verion = null );

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void ImportProfile(string text);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        Profile[] GetProfiles();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        Profile UpdateProfile(int profileId, string name, string desc, ProfileValue[] values);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void SetAppletTypeInitializationProfileMetadata(string appletTypeGlobalId, string profileMetadataCode);

        /// <summary>
        /// Token models are registered with the global ids of their applet types and unregistered
        /// by int id, but enabled or disabled by global id string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        TokenModel[] GetTokenModels();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void RegisterTokenModel(TokenModel tokenModel, string[] appletTypesGlobalIds);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void UnRegisterTokenModel(int tokenModelId);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void EnableTokenModel(string tokenModelGlobalId, bool isEnabled);

        /// <summary>
        /// Roles refer to their operations by string code, and a maintenance plan is created
        /// together with its operations and items in one call.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void CreateBuiltInOperation(Operation operation);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void CreateMaintenancePlan(MaintenancePlan plan, MaintenanceOperation[] operations, MaintenancePlanItem[] items);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void CreateBuiltInRole(string code, string name, string description, string[] operationCodes);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void InstallDatabaseObject(string sql);

        /// <summary>
        /// Email notification and STS settings are read and written as whole config objects.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        EmailNotificationTransportConfig GetEmailNotificationTransportConfig();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void UpdateEmailNotificationTransportConfig(EmailNotificationTransportConfig config);
        
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        StsConfig GetStsConfig();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void UpdateStsConfig(StsConfig stsConfig);

        /// <summary>
        /// Автозапуск
        /// </summary>
        bool AutoStart { [OperationContract] [FaultContract(typeof(ServiceExceptionDetail))] get; [OperationContract] [FaultContract(typeof(ServiceExceptionDetail)) ] set; }

        /// <summary>
        /// Перевод компьютера в спящий режим разрешен
        /// </summary>
        bool EnableSuspend { [OperationContract] [FaultContract(typeof(ServiceExceptionDetail))] get; [OperationContract] [FaultContract(typeof(ServiceExceptionDetail)) ] set; }

        /// <summary>
        /// Действие при переходе на батарейное питание
        /// </summary>
        EOnPowerEventBehaviour OnBatteryAction { [OperationContract] [FaultContract(typeof(ServiceExceptionDetail))] get; [OperationContract] [FaultContract(typeof(ServiceExceptionDetail)) ] set; }

        /// <summary>
        /// Действие при критическом низком заряде
        /// </summary>
        EOnPowerEventBehaviour OnLowBatteryAction { [OperationContract] [FaultContract(typeof(ServiceExceptionDetail))] get; [OperationContract] [FaultContract(typeof(ServiceExceptionDetail)) ] set; }

        /// <summary>
        /// Действие при переводе компьютера в спящий режим
        /// </summary>
        EOnPowerEventBehaviour OnSuspendAction { [OperationContract] [FaultContract(typeof(ServiceExceptionDetail))] get; [OperationContract] [FaultContract(typeof(ServiceExceptionDetail)) ] set; }

        /// <summary>
        /// OperationContract is applied to each accessor of the properties above, so each get and
        /// each set is a separate service operation.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        ConnectorInfo[] GetConnectorsInfo();

        /// <summary>
        /// actionArgs and the result are declared as base types, so their concrete runtime types
        /// must be among the known types for WCF to serialize them.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        ServerActionResultBase ExecuteServerAction(string actionName, ServerActionArgsBase actionArgs);
    }
}
