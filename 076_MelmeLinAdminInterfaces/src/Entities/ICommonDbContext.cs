/*
 * Database context contract for the common model: one IDbSet per entity table, plus SQL filter
 * preparation and table locking. Raw SQL execution, saving, auditing hooks and connection settings
 * come from IDbContextBase. Because it also extends IDisposable, whoever creates a context owns it
 * and must dispose it. The ModelName attribute pairs the interface with the model name and the
 * CommonDbContext type.
 */
using System;
using System.ServiceModel;

using MelmeLin.Admin.Interfaces.Common;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.EntityFramework;
using MelmeLin.Common;
using MelmeLin.Common.Database.Dictionaries;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// typeof(CommonDbContext) is bound at compile time, so renaming that class requires updating
    /// this attribute.
    /// </summary>
    [ModelName("Entities.CommonModel", typeof(CommonDbContext))]
    public interface ICommonDbContext : IDisposable, IDbContextBase
    {
        /// <summary>
        /// Every set has a setter as well as a getter, so implementations can assign the sets and
        /// not only expose them.
        /// </summary>
        IDbSet<GroupRole> GroupRoles { get; set; }
        IDbSet<AccountSystem> AccountSystems { get; set; }
        IDbSet<ProfileMetadata> ProfileMetadatas { get; set; }
        IDbSet<GlobalGroupRole> GlobalGroupRoles { get; set; }
        IDbSet<ProfileId> ProfileIds { get; set; }
        IDbSet<Profile> Profiles { get; set; }
        IDbSet<StopPropagate> StopPropagates { get; set; }
        IDbSet<ComponentConfigurationEntity> ComponentConfigurationEntities { get; set; }
        IDbSet<GlobalGroup> GlobalGroups { get; set; }
        IDbSet<GlobalGroupAccount> GlobalGroupAccounts { get; set; }
        IDbSet<ProfileContainer> ProfileContainer { get; set; }
        IDbSet<Applet> Applets { get; set; }
        IDbSet<AppletType> AppletTypes { get; set; }
        IDbSet<TokenModel> TokenModels { get; set; }
        IDbSet<EventCategory> EventCategories { get; set; }
        IDbSet<MaintenancePlanResult> MaintenancePlanResults { get; set; }
        IDbSet<Application> Applications { get; set; }
        IDbSet<ClientEventLog> ClientEventLogs { get; set; }
        /// <summary>
        /// AdminEventLogs, ClientEventLogs, ClientEventLogViews and AuthEventLogs are separate
        /// sets, each with its own element type.
        /// </summary>
        IDbSet<AdminEventLog> AdminEventLogs { get; set; }
        IDbSet<ClientEventLogView> ClientEventLogViews { get; set; }
        IDbSet<SecureData> SecureDatas { get; set; }
        IDbSet<AccountSystemLink> AccountSystemLinks { get; set; }
        /// <summary>
        /// Set names do not always match their element types: Users holds UserEntity and
        /// Workstations holds WorkstationEntity. When searching for a set, go by the element type.
        /// </summary>
        IDbSet<UserEntity> Users { get; set; }
        IDbSet<WorkstationEntity> Workstations { get; set; }
        IDbSet<TemporaryUserAccess> TemporaryUserAccesses { get; set; }
        IDbSet<PrintTemplate> PrintTemplates { get; set; }
        IDbSet<PrintTemplateType> PrintTemplateTypes { get; set; }
        IDbSet<Alert> Alerts { get; set; }
        IDbSet<TokenDocument> TokenDocuments { get; set; }
        /// <summary>
        /// Certificates and UserCertificates are distinct sets with distinct element types,
        /// CertificateEntity and UserCertificateEntity.
        /// </summary>
        IDbSet<CertificateEntity> Certificates { get; set; }
        IDbSet<UserCertificateEntity> UserCertificates { get; set; }
        IDbSet<Token> Tokens { get; set; }
        IDbSet<MessagingTokenEntity> MessagingTokenEntities { get; set; }
        IDbSet<MessagingTokenPreferencesEntity> MessagingTokenPreferencesEntities { get; set; }
        IDbSet<MsgTokenPhoneNumberEntity> MsgTokenPhoneNumberEntities { get; set; }
        IDbSet<OtpTokenEntity> OtpTokenEntities { get; set; }
        IDbSet<OtpCounterEntity> OtpCounterEntities { get; set; }
        IDbSet<OtpCounterPreferencesEntity> OtpCounterPreferencesEntities { get; set; }
        IDbSet<CryptoSettingEntity> CryptoSettings { get; set; }
        IDbSet<LicenseEntity> Licenses { get; set; }
        IDbSet<MasterKeyEntity> MasterKeys { get; set; }
        IDbSet<MasterKeyCryptoCopyEntity> MasterKeyCryptoCopies { get; set; }
        IDbSet<OperationEntity> Operations { get; set; }
        IDbSet<RoleEntity> Roles { get; set; }
        IDbSet<RoleContainerEntity> RoleContainers { get; set; }
        IDbSet<RoleOperationEntity> RoleOperations { get; set; }
        IDbSet<ServerEntity> Servers { get; set; }
        IDbSet<SubMasterKeyEntity> SubMasterKeys { get; set; }
        IDbSet<UserAccountEntity> UserAccounts { get; set; }
        IDbSet<UserAccountPropertyEntity> UserAccountProperties { get; set; }
        IDbSet<UserAccountPropertyMetadataEntity> UserAccountPropertyMetadatas { get; set; }
        IDbSet<UserRoleEntity> UserRoles { get; set; }
        IDbSet<CardReader> CardReaders { get; set; }
        IDbSet<AuthEventLog> AuthEventLogs { get; set; }


        /// <summary>
        /// Подготавливает выражение для использования в запросе
        /// </summary>
        /// <param name="filter">Выражение для фильтрации</param>
        /// <returns>Подготовленное выражение</returns>
        string PrepareSqlFilter(string filter);

        /// <summary>
        /// Захват разделяемой-монопольной блокировки на таблицу  
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="isExclusive">Флаг монопольного захвата блокировки</param>
        void AcquireTableLock(string tableName, bool isExclusive);

        /// <summary>
        /// Generic counterpart of AcquireTableLock. The table is chosen by the entity type T
        /// instead of by name, and TableLockType offers NoLock, UpdLock or XLock in place of a
        /// shared/exclusive flag.
        /// </summary>
        void AcquireLock<T>(TableLockType lockType) where T : class;
    }
}
