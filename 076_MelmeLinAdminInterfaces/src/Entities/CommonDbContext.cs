/*
 * Adds logging of validation errors to the entity context's save. It exposes each concrete entity
 * set through the ICommonDbContext interface, each built as a new NativeDbSet around the class's
 * own set property. It also adds helpers that build T-SQL text: PrepareSqlFilter escapes LIKE
 * wildcards, while AcquireTableLock and AcquireLock send a zero-row SELECT carrying a table hint
 * through ExecuteNonQuery. iter_charlist_to_table2 turns a semicolon-separated string into an
 * in-memory queryable of numbered items without touching the database.
 */
using System;
using System.Data.Common;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Linq;
using System.Linq.Expressions;
using MelmeLin.Admin.Interfaces.EntityFramework;

namespace MelmeLin.Admin.Interfaces.Entities
{
	public partial class CommonDbContext : DbContextBase, ICommonDbContext
	{
        /// <summary>
        /// The single-argument form forwards isOwnConnection as true, so it behaves like the
        /// two-argument constructor called with true; use the two-argument overload to pass false.
        /// </summary>
        public CommonDbContext(DbConnection existingConnection)
            : base(existingConnection, true)
        {
        }

        /// <summary>
        /// Passes the connection and the ownership flag straight to DbContextBase; this class adds
        /// no set-up of its own.
        /// </summary>
        public CommonDbContext(DbConnection existingConnection, bool isOwnConnection)
            : base(existingConnection, isOwnConnection)
        {            
        }

        /// <summary>
        /// Возвращает ObjectContext для ObjectQuery
        /// </summary>
        public System.Data.Entity.Core.Objects.ObjectContext ObjectContext
        {
            get
            {
                // Reaches the ObjectContext through a cast to IObjectContextAdapter, so callers
                // can build ObjectQuery objects without doing the cast themselves; nothing is
                // cached here, each read asks the adapter again.
                return ((IObjectContextAdapter)this).ObjectContext;
            }
        }

        /// <summary>
        /// On success the count from base.SaveChanges is returned unchanged; only
        /// DbEntityValidationException is intercepted, and only to log it, while every other
        /// exception passes straight through.
        /// </summary>
        public override int SaveChanges()
        {
            try
            {
                return base.SaveChanges();
            }
            catch (DbEntityValidationException ex)
            {
                // Each entry is one entity that failed validation; its CLR type name and tracking
                // state (for example Added or Modified) are logged before its property errors, so
                // the lines group per entity.
                foreach (var result in ex.EntityValidationErrors)
                {
                    Logger.DebugFormat("[CommonDbContext.SaveChanges] Entity of type \"{0}\" in state \"{1}\" has the following validation errors:", result.Entry.Entity.GetType().Name, result.Entry.State);
                    foreach (var error in result.ValidationErrors)
                    {
                        Logger.DebugFormat("[CommonDbContext.SaveChanges] - Property: \"{0}\", Error: \"{1}\"", error.PropertyName, error.ErrorMessage);
                    }
                }
                // A bare throw rethrows the same exception with its original stack trace, so
                // callers still see the failure after the details have been logged.
                throw;
            }
        }

        /// <summary>
        /// Every get builds a new NativeDbSet around the context's own GroupRoles set, so two reads
        /// return different wrapper objects; compare data, not wrapper references. Every interface
        /// set property below follows this same pattern.
        /// </summary>
        IDbSet<GroupRole> ICommonDbContext.GroupRoles
        {
            get { return new NativeDbSet<GroupRole>(this.GroupRoles); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<AccountSystem> ICommonDbContext.AccountSystems
        {
            get { return new NativeDbSet<AccountSystem>(this.AccountSystems); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<ProfileMetadata> ICommonDbContext.ProfileMetadatas
        {
            get { return new NativeDbSet<ProfileMetadata>(this.ProfileMetadatas); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<GlobalGroupRole> ICommonDbContext.GlobalGroupRoles
        {
            get { return new NativeDbSet<GlobalGroupRole>(this.GlobalGroupRoles); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<ProfileId> ICommonDbContext.ProfileIds
        {
            get { return new NativeDbSet<ProfileId>(this.ProfileIds); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<Profile> ICommonDbContext.Profiles
        {
            get { return new NativeDbSet<Profile>(this.Profiles); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<StopPropagate> ICommonDbContext.StopPropagates
        {
            get { return new NativeDbSet<StopPropagate>(this.StopPropagates); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<ComponentConfigurationEntity> ICommonDbContext.ComponentConfigurationEntities
        {
            get { return new NativeDbSet<ComponentConfigurationEntity>(this.ComponentConfigurationEntities); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<GlobalGroup> ICommonDbContext.GlobalGroups
        {
            get { return new NativeDbSet<GlobalGroup>(this.GlobalGroups); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<GlobalGroupAccount> ICommonDbContext.GlobalGroupAccounts
        {
            get { return new NativeDbSet<GlobalGroupAccount>(this.GlobalGroupAccounts); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<ProfileContainer> ICommonDbContext.ProfileContainer
        {
            get { return new NativeDbSet<ProfileContainer>(this.ProfileContainer); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<Applet> ICommonDbContext.Applets
        {
            get { return new NativeDbSet<Applet>(this.Applets); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<AppletType> ICommonDbContext.AppletTypes
        {
            get { return new NativeDbSet<AppletType>(this.AppletTypes); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<TokenModel> ICommonDbContext.TokenModels
        {
            get { return new NativeDbSet<TokenModel>(this.TokenModels); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<EventCategory> ICommonDbContext.EventCategories
        {
            get { return new NativeDbSet<EventCategory>(this.EventCategories); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<MaintenancePlanResult> ICommonDbContext.MaintenancePlanResults
        {
            get { return new NativeDbSet<MaintenancePlanResult>(this.MaintenancePlanResults); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<Application> ICommonDbContext.Applications
        {
            get { return new NativeDbSet<Application>(this.Applications); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<ClientEventLog> ICommonDbContext.ClientEventLogs
        {
            get { return new NativeDbSet<ClientEventLog>(this.ClientEventLogs); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<AdminEventLog> ICommonDbContext.AdminEventLogs
        {
            get { return new NativeDbSet<AdminEventLog>(this.AdminEventLogs); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<ClientEventLogView> ICommonDbContext.ClientEventLogViews
        {
            get { return new NativeDbSet<ClientEventLogView>(this.ClientEventLogViews); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<AuthEventLog> ICommonDbContext.AuthEventLogs
        {
            get { return new NativeDbSet<AuthEventLog>(this.AuthEventLogs); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<SecureData> ICommonDbContext.SecureDatas
        {
            get { return new NativeDbSet<SecureData>(this.SecureDatas); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<AccountSystemLink> ICommonDbContext.AccountSystemLinks
        {
            get { return new NativeDbSet<AccountSystemLink>(this.AccountSystemLinks); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Some interface names, such as Users, Certificates and Roles, differ from their entity
        /// type names; each still wraps the same-named property of this class.
        /// </summary>
        IDbSet<UserEntity> ICommonDbContext.Users
        {
            get { return new NativeDbSet<UserEntity>(this.Users); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<WorkstationEntity> ICommonDbContext.Workstations
        {
            get { return new NativeDbSet<WorkstationEntity>(this.Workstations); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<TemporaryUserAccess> ICommonDbContext.TemporaryUserAccesses
        {
            get { return new NativeDbSet<TemporaryUserAccess>(this.TemporaryUserAccesses); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<PrintTemplate> ICommonDbContext.PrintTemplates
        {
            get { return new NativeDbSet<PrintTemplate>(this.PrintTemplates); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<PrintTemplateType> ICommonDbContext.PrintTemplateTypes
        {
            get { return new NativeDbSet<PrintTemplateType>(this.PrintTemplateTypes); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<Alert> ICommonDbContext.Alerts
        {
            get { return new NativeDbSet<Alert>(this.Alerts); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<TokenDocument> ICommonDbContext.TokenDocuments
        {
            get { return new NativeDbSet<TokenDocument>(this.TokenDocuments); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<CertificateEntity> ICommonDbContext.Certificates
        {
            get { return new NativeDbSet<CertificateEntity>(this.Certificates); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<UserCertificateEntity> ICommonDbContext.UserCertificates
        {
            get { return new NativeDbSet<UserCertificateEntity>(this.UserCertificates); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<Token> ICommonDbContext.Tokens
        {
            get { return new NativeDbSet<Token>(this.Tokens); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<MessagingTokenEntity> ICommonDbContext.MessagingTokenEntities
        {
            get { return new NativeDbSet<MessagingTokenEntity>(this.MessagingTokenEntities); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<MessagingTokenPreferencesEntity> ICommonDbContext.MessagingTokenPreferencesEntities
        {
            get { return new NativeDbSet<MessagingTokenPreferencesEntity>(this.MessagingTokenPreferencesEntities); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<MsgTokenPhoneNumberEntity> ICommonDbContext.MsgTokenPhoneNumberEntities
        {
            get { return new NativeDbSet<MsgTokenPhoneNumberEntity>(this.MsgTokenPhoneNumberEntities); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<OtpTokenEntity> ICommonDbContext.OtpTokenEntities
        {
            get { return new NativeDbSet<OtpTokenEntity>(this.OtpTokenEntities); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<OtpCounterEntity> ICommonDbContext.OtpCounterEntities
        {
            get { return new NativeDbSet<OtpCounterEntity>(this.OtpCounterEntities); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<OtpCounterPreferencesEntity> ICommonDbContext.OtpCounterPreferencesEntities
        {
            get { return new NativeDbSet<OtpCounterPreferencesEntity>(this.OtpCounterPreferencesEntities); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<CryptoSettingEntity> ICommonDbContext.CryptoSettings
        {
            get { return new NativeDbSet<CryptoSettingEntity>(this.CryptoSettings); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<LicenseEntity> ICommonDbContext.Licenses
        {
            get { return new NativeDbSet<LicenseEntity>(this.Licenses); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<MasterKeyEntity> ICommonDbContext.MasterKeys
        {
            get { return new NativeDbSet<MasterKeyEntity>(this.MasterKeys); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<MasterKeyCryptoCopyEntity> ICommonDbContext.MasterKeyCryptoCopies
        {
            get { return new NativeDbSet<MasterKeyCryptoCopyEntity>(this.MasterKeyCryptoCopies); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<OperationEntity> ICommonDbContext.Operations
        {
            get { return new NativeDbSet<OperationEntity>(this.Operations); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<RoleEntity> ICommonDbContext.Roles
        {
            get { return new NativeDbSet<RoleEntity>(this.Roles); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<RoleContainerEntity> ICommonDbContext.RoleContainers
        {
            get { return new NativeDbSet<RoleContainerEntity>(this.RoleContainers); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<RoleOperationEntity> ICommonDbContext.RoleOperations
        {
            get { return new NativeDbSet<RoleOperationEntity>(this.RoleOperations); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<ServerEntity> ICommonDbContext.Servers
        {
            get { return new NativeDbSet<ServerEntity>(this.Servers); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<SubMasterKeyEntity> ICommonDbContext.SubMasterKeys
        {
            get { return new NativeDbSet<SubMasterKeyEntity>(this.SubMasterKeys); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<UserAccountEntity> ICommonDbContext.UserAccounts
        {
            get { return new NativeDbSet<UserAccountEntity>(this.UserAccounts); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<UserAccountPropertyEntity> ICommonDbContext.UserAccountProperties
        {
            get { return new NativeDbSet<UserAccountPropertyEntity>(this.UserAccountProperties); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<UserAccountPropertyMetadataEntity> ICommonDbContext.UserAccountPropertyMetadatas
        {
            get { return new NativeDbSet<UserAccountPropertyMetadataEntity>(this.UserAccountPropertyMetadatas); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<UserRoleEntity> ICommonDbContext.UserRoles
        {
            get { return new NativeDbSet<UserRoleEntity>(this.UserRoles); }
            set { throw new NotImplementedException(); }
        }

        IDbSet<CardReader> ICommonDbContext.CardReaders
        {
            get { return new NativeDbSet<CardReader>(this.CardReaders); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Splits list on ';' and numbers the pieces from zero in listpos, returning them as an
        /// in-memory queryable, so nothing is sent to the database and any further LINQ runs as
        /// LINQ to Objects. Example: "a;b;;c" gives four rows (0,"a"), (1,"b"), (2,""), (3,"c");
        /// empty pieces are kept, and an empty string yields one row whose str is empty. A null
        /// list throws NullReferenceException at Split.
        /// </summary>
        public virtual IQueryable<iter_charlist_to_table_Result> iter_charlist_to_table2(string list, string delimiter)
        {
            var items = list.Split(';');
            var result = new iter_charlist_to_table_Result[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                result[i] = new iter_charlist_to_table_Result();
                result[i].listpos = i;
                result[i].str = items[i];
            }
            return result.AsQueryable();
        }

        /// <summary>
        /// Escapes the SQL Server LIKE wildcards by wrapping each one in brackets, so the text
        /// matches literally; a null filter is treated as empty, and the result is trimmed of
        /// surrounding whitespace.
        /// </summary>
        public string PrepareSqlFilter(string filter)
        {
            if (filter == null)
                filter = string.Empty;
            // '[' must be escaped first, because doing it later would re-escape the brackets that
            // the other replacements insert. Example: "50%_a[" becomes "50%_a[[]", then
            // "50[%]_a[[]", then "50[%][_]a[[]".
            filter = filter.Replace("[", "[[]");
            filter = filter.Replace("%", "[%]");
            filter = filter.Replace("_", "[_]");
            // Trimming after escaping gives the same result as trimming first, since no
            // replacement adds or removes whitespace.
            return filter.Trim();
        }

        /// <summary>
        /// Takes a table-level lock by running a SELECT that returns no rows (WHERE 1 = 0) but
        /// carries the TABLOCKX hint when isExclusive is true, otherwise TABLOCK. tableName is
        /// inserted as written, without brackets, so it must already be a valid T-SQL table
        /// reference, such as a schema-qualified or bracketed name. How long the lock lasts follows
        /// SQL Server's rules for that hint and the surrounding transaction, not this method.
        /// </summary>
        public void AcquireTableLock(string tableName, bool isExclusive)
        {
            ExecuteNonQuery(@"SELECT 1 FROM " + tableName + @" (" + (isExclusive ? @"TABLOCKX" : @"TABLOCK") + @") WHERE 1 = 0");
        }

        /// <summary>
        /// Takes the table name from the CLR type name and brackets it, so it targets the right
        /// table only when the entity class and the table share a name. Example:
        /// AcquireLock&lt;RoleOperationEntity&gt;(TableLockType.XLock) runs SELECT 1 FROM
        /// [RoleOperationEntity] (TABLOCKX) WHERE 1 = 0.
        /// </summary>
        public void AcquireLock<T>(TableLockType lockType) where T : class
        {
            var tableName = typeof(T).Name;
            string strLockType = null;
            switch (lockType)
            {
                case TableLockType.UpdLock:
                    strLockType = @"UPDLOCK";
                    break;
                case TableLockType.XLock:
                    strLockType = @"TABLOCKX";
                    break;
                // Every lock type other than UpdLock and XLock falls through to NOLOCK, which
                // takes no shared lock; a new TableLockType member needs its own case here, or it
                // maps to NOLOCK.
                default:
                    strLockType = @"NOLOCK";
                    break;
            }
            var sql = String.Format(@"SELECT 1 FROM [{0}] ({1}) WHERE 1 = 0", tableName, strLockType);
            ExecuteNonQuery(sql);
        }
    }
}
