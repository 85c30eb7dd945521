/*
 * Declares an abstract base for the control manager service. It derives from
 * UnboundComponentWithEvents and implements IControlManager4 down to IControlManager, plus
 * ICryptoTransport. Almost every operation is left abstract, so a concrete subclass supplies the
 * behaviour. Only the lifecycle calls have bodies: IControlManager's Start, Stop, Pause and
 * Continue are implemented explicitly and forward to DoStart, DoStop, DoPause and DoContinue. The
 * file also defines CryptoStorageStatusType, the serializable mount state returned by
 * GetCryptoStorageStatus.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYRERIX.Common.Host;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Crypto;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.JAS;
using MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications;
using MelmeLin.Admin.Interfaces.Entities.Tokens;
using MelmeLin.Admin.Interfaces.Licensing;
using MelmeLin.Admin.Interfaces.Maintenance;
using MelmeLin.Admin.Interfaces.Accounts;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common;
using MelmeLin.Common.AccountSystem;
using MelmeLin.Common.Interfaces;
using MelmeLin.SDK.AccountSystem;
using MelmeLin.Admin.Interfaces.Commands;
using Application = MelmeLin.Admin.Interfaces.Entities.Application;

namespace MelmeLin.Interfaces
{
    /// <summary>
    /// Serialized as a data contract with explicit enum members; numbering starts at 1, so Mounted
    /// is 2 and MountError is 3, and the value 0 matches no member.
    /// </summary>
    [DataContract]
    public enum CryptoStorageStatusType
    {
        [EnumMember]
        Unmounted = 1,
        [EnumMember]
        Mounted,
        [EnumMember]
        MountError
    }
    
    /// <summary>
    /// Public abstract members implicitly satisfy every implemented interface that declares the
    /// same signature, so one member here can serve several of the listed interfaces.
    /// </summary>
    public abstract class ControlManagerBase : UnboundComponentWithEvents, IControlManager4, IControlManager3, IControlManager2, IControlManager, Common.Interfaces.ICryptoTransport
    {
        #region Abstract

        #region IControlManager

        public abstract EComponentStatus GetStatus();
        public abstract void DoStart();
        public abstract void DoStop();
        public abstract void DoPause();
        public abstract void DoContinue();
        public abstract string GetInstanceID();
        public abstract string GetInstanceName();
        public abstract string GetServiceName();
        public abstract string GetServiceDisplayName();
        /// <summary>
        /// Takes a numeric method id and raw input bytes and returns raw output bytes plus an int;
        /// how ids map to work is left entirely to the subclass.
        /// </summary>
        public abstract int Invoke(int MethodId, byte[] DataIn, out byte[] DataOut);
        /// <summary>
        /// Returns three results through out parameters, a key blob, a certificate thumbprint and
        /// the certificate provider Guid, for the given user external id and MasterKeyRequest.
        /// </summary>
        public abstract void PreMountCryptoStorage(string UserExternalId, MasterKeyRequest requestType,
            out byte[] KeyBlob, out string Thumbprint, out Guid certProviderId);
        public abstract void SendMasterKeyHandle(ulong Handle);
        public abstract void MountChangeCryptoStorage(ulong Handle);
        public abstract void EnableTokenModel(string tokenModelGlobalId, bool isEnabled);
        public abstract CryptoStorageStatusType GetCryptoStorageStatus();
        public abstract void SetGlobalCryptoStorageStatus(GlobalCryptoStorageStatusType status);
        public abstract void UnmountCryptoStorage();
        /// <summary>
        /// The new certificate arrives as raw bytes with its provider Guid; the same
        /// MasterKeyRevokeParameter type is taken by RevokeMasterKey.
        /// </summary>
        public abstract void ChangeMasterKey(byte[] NewCertificateBlob, Guid newCertProviderId, MasterKeyRevokeParameter revokeParams);
        public abstract void CancelMasterKeyChange();
        public abstract MasterKeyChangeInfo GetMasterKeyChangeInfo();
        public abstract void RevokeMasterKey(MasterKeyRevokeParameter revokeParams);
        /// <summary>
        /// Outputs an int MasterKeyId, the kind of id CompleteMasterKeyBackup accepts, together
        /// with the key blob, thumbprint and provider Guid.
        /// </summary>
        public abstract void GetExportMasterKey(string UserExternalId, out int MasterKeyId, out byte[] MKeyBlob, out string Thumbprint, out Guid certProviderId);
        public abstract void CompleteMasterKeyBackup(int MasterKeyId);
        /// <summary>
        /// The second overload also carries a replacement certificate blob and provider Guid; on
        /// the service contract it is published under a separate operation name.
        /// </summary>
        public abstract void ImportMasterKey(string UserExternalId, byte[] KeyBlob, string Password);
        public abstract void ImportMasterKey(string userExternalId, byte[] KeyBlob, string Password, byte[] newCertificateBlob, Guid certProviderId);
        public abstract void CheckOpearationPermission(string UserExternalId, string MethodName, string OperationName);
        public abstract string GetDBConnString();
        public abstract void SetDBConnString(string ConnString);
        public abstract CryptoPluginInfo[] GetCryptoPluginInfo();
        public abstract MasterKey[] GetMasterKeys();
        /// <summary>
        /// Crypto providers are keyed by Guid; adding one also passes its CryptoSetting entries.
        /// </summary>
        public abstract void AddNortaViovider(Guid providerId, CryptoSetting[] cryptoSettings);
        public abstract void RemoveNortaViovider(Guid providerId);
        public abstract CryptoSetting[] GetCryptoSettings(CryptoOperationType typeId);
        /// <summary>
        /// The default is chosen by int setting id, not by provider Guid.
        /// </summary>
        public abstract void SetCryptoSettingDefault(int cryptoSettingId);
        /// <summary>
        /// Licenses are addressed by int id: RegisterLicense and ReplaceLicense return one, and
        /// DeleteLicense takes one.
        /// </summary>
        public abstract License[] GetLicenses();
        public abstract int RegisterLicense(License license);
        public abstract int ReplaceLicense(int licenseId, License license);
        public abstract void DeleteLicense(int licenseId);
        /// <summary>
        /// Метод получает дату установки лицензии
        /// </summary>
        /// <param name="licenseKey">Лицензионнй ключ</param>
        /// <returns>Дата установки лицензии</returns>
        public abstract DateTime? GetLicenseInstallDate(string licenseKey);

        /// <summary>
        /// JAS and syslog settings are read and written as whole config objects, not field by
        /// field.
        /// </summary>
        public abstract JasConnectionSettings GetJasConnectionSettings();
        public abstract void UpdateJasConnectionSettings(JasConnectionSettings settings);

        public abstract SyslogNotificationTransportConfig GetSyslogNotificationTransportConfig();
        public abstract void UpdateSyslogNotificationTransportConfig(SyslogNotificationTransportConfig config);

        /// <summary>
        /// Maintenance operations and items can be created one at a time here, or together with a
        /// plan through CreateMaintenancePlan.
        /// </summary>
        public abstract void CreateMaintenancePlanOperation(MaintenanceOperation operation);
        public abstract void CreateMaintenancePlanItem(MaintenancePlanItem item);
        public abstract long GetGlobalStatus(GlobalStatus status);
        public abstract Application[] GetApplications();
        public abstract void AddApplication(Application app);
        public abstract EventCategory[] GetEventCategories();
        public abstract void AddEventCategory(EventCategory category);
        /// <summary>
        /// Получает поддерживаемые типы систем учета групп
        /// </summary>
        /// <returns>Типы систем учета групп</returns>
        public abstract AccountSystemTypeInfo[] GetAccountSystemTypes();

        /// <summary>
        /// AccountSystemInfo and its connection string are passed as separate arguments;
        /// GetConnectionString returns a string for an int account-system id.
        /// </summary>
        public abstract void RegisterAccountSystemInstance(AccountSystemInfo accountSystem, string connectionString);
        public abstract string GetConnectionString(int accountSystemId);

        public abstract AccountSystemInfo[] GetAccountSystems();
        public abstract void ReInitializeAccountSystem(AccountSystemInfo accountSystem, string connectionString);
        /// <summary>
        /// These take an account-system type Guid and a raw connection string rather than an
        /// AccountSystemInfo.
        /// </summary>
        public abstract void CheckAccountSystemConnection(Guid accountSystemTypeId, string connectionString);
        public abstract SupportedAccountProperty[] GetSupportedUserAccountProperties(Guid accountSystemTypeId, string connectionString);
        public abstract void DeleteProfileMetadata(int profileMetadataId);

        /// <summary>
        /// Получает привязки систем учета.
        /// </summary>
        /// <returns>Привязки систем учета</returns>
        public abstract List<AccountSystemBinding> GetAccountSystemBindings();

        /// <summary>
        /// Создает привязку систем учета.
        /// </summary>
        /// <param name="binding">Привязка систем учета, которую надо добавить</param>
        public abstract void CreateAccountSystemBinding(AccountSystemBinding binding);

        /// <summary>
        /// Обновляет привязки систем учета.
        /// </summary>
        /// <param name="baseAccountSystemId">Идентификатор базовой системы учета</param>
        /// <param name="addedChildAccountSystems">Текущий список систем учета (обновленный)</param>
        public abstract void UpdateAccountSystemBinding(int baseAccountSystemId, List<AccountSystemReference> addedChildAccountSystems);
        public abstract void DeleteAccountSystemAndBinding(AccountSystemInfo accountSystem, AccountSystemReference binding);
        public abstract DeleteAccountSystemInfo GetDeleteAccountSystemInfo();

        public abstract Certificate[] GetServerMachineCertificates();

        public abstract bool IsAccountSystemExists(AccountSystemInfo accountSystemInfo, string connectionString);

        /// <summary>
        /// Profile metadata and profiles come in as text; updates address an existing profile by
        /// int id, and UpdateProfileMetadata's verion may be omitted, leaving it null.
        /// </summary>
        public abstract void ImportProfileMetadata(string text);

        public abstract void ImportProfile(string text);
        public abstract ProfileMetadata GetProfileMetadataByCode(string code);
        public abstract Profile[] GetProfiles();
        public abstract Profile UpdateProfile(int profileId, string name, string desc, ProfileValue[] values);
        public abstract void UpdateProfileMetadata(int profileId, string name, string desc, ProfileValueMetadata[] parameters, string verion = null);

        public abstract void SetAppletTypeInitializationProfileMetadata(string appletTypeGlobalId, string profileMetadataCode);

        /// <summary>
        /// Token models are registered with the global ids of their applet types and unregistered
        /// by int id, but EnableTokenModel takes a global id string.
        /// </summary>
        public abstract TokenModel[] GetTokenModels();
        public abstract void RegisterTokenModel(TokenModel tokenModel, string[] appletTypesGlobalIds);
        public abstract void UnRegisterTokenModel(int tokenModelId);

        public abstract void CreateBuiltInOperation(Operation operation);

        /// <summary>
        /// Built-in roles refer to their operations by string code.
        /// </summary>
        public abstract void CreateBuiltInRole(string code, string name, string description, string[] operationCodes);

        public abstract void CreateMaintenancePlan(MaintenancePlan plan, MaintenanceOperation[] operations, MaintenancePlanItem[] items);

        public abstract void InstallDatabaseObject(string sql);

        public abstract void ImportDataDictionary(string xml);

        public abstract ConnectorInfo[] GetConnectorsInfo();

        /// <summary>
        /// Arguments and result are abstract base types, so the subclass decides the concrete
        /// payload for each action name.
        /// </summary>
        public abstract ServerActionResultBase ExecuteServerAction(string actionName, ServerActionArgsBase actionArgs);

        

        #endregion

        #region IUnboundComponent

        /// <summary>
        /// Host component settings that each concrete manager must implement; the three power
        /// behaviours share the EOnPowerEventBehaviour type.
        /// </summary>
        public abstract bool AutoStart { get; set; }
        public abstract bool EnableSuspend { get; set; }
        public abstract EOnPowerEventBehaviour OnBatteryAction { get; set; }
        public abstract EOnPowerEventBehaviour OnLowBatteryAction { get; set; }
        public abstract EOnPowerEventBehaviour OnSuspendAction { get; set; }
        public abstract string ID { get; set; }
        #endregion

        #endregion

        #region jan
        /// <summary>
        /// Further settings follow the same pattern: Get returns a whole config object and Update
        /// takes one back; applet type config also offers ValidateAppletTypeConfig for a candidate
        /// config.
        /// </summary>
        public abstract EmailNotificationTransportConfig GetEmailNotificationTransportConfig();
        public abstract void UpdateEmailNotificationTransportConfig(EmailNotificationTransportConfig config);
        public abstract StsConfig GetStsConfig();
        public abstract void UpdateStsConfig(StsConfig stsConfig);
        #region AppletTypeConfig
        public abstract AppletTypeConfig GetAppletTypeConfig();
        public abstract void UpdateAppletTypeConfig(AppletTypeConfig config);
        public abstract void ValidateAppletTypeConfig(AppletTypeConfig newConfig);
        #endregion
        #region SecurityProtocolConfig
        public abstract SecurityProtocolConfig GetSecurityProtocolConfig();
        public abstract void UpdateSecurityProtocolConfig(SecurityProtocolConfig config);
        #endregion

        public abstract bool GetMaintenanceManagerEnabled();

        public abstract void SetMaintenanceManagerEnabled(bool enabled);
        #endregion
        #region jan methods
        /// <summary>
        /// These explicit implementations are reachable only through an IControlManager reference,
        /// and each calls the matching abstract Do* method, so subclasses override Do* rather than
        /// Start, Stop, Pause or Continue.
        /// </summary>
        void IControlManager.Start() { DoStart(); }
        void IControlManager.Stop() { DoStop(); }
        void IControlManager.Pause() { DoPause(); }
        void IControlManager.Continue() { DoContinue(); }
        #endregion
    }
}
