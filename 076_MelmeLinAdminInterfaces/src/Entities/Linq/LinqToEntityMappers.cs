/*
 * Extension methods that map data objects onto new entity instances one property at a time; the
 * objects include users, workstations, crypto settings, master keys, licences and maintenance
 * plans. Every mapper returns null for a null input. Values converted with ToArray, such as
 * Version, stay null when the source value is null rather than throwing. All other properties are
 * assigned as they are. Only the listed properties are mapped, so a property added to either side
 * stays unset until it is listed here.
 */
using System;
using System.Linq;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Licensing;
using MelmeLin.Admin.Interfaces.Maintenance;
using MelmeLin.Admin.Interfaces.Entities.Maintenance;


namespace MelmeLin.Admin.Interfaces.Entities.Linq
{
    public static class LinqToEntityMappers
    {
        /// <summary>
        /// Maps the user's identity, mail, password and state fields along with the created,
        /// modified, deleted and last activity dates. Version goes through ToArray, while
        /// Properties and OtherMailBox are assigned as they stand.
        /// </summary>
        public static UserEntity ToEntity(this User dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new UserEntity()
            {
                AccountName = dto.AccountName,
                BaseAccountSystemId = dto.BaseAccountSystemId,
                BaseParentObjectId = dto.BaseParentObjectId,
                CN = dto.CN,
                CreatedDate = dto.CreatedDate,
                DeletedDate = dto.DeletedDate,
                Department = dto.Department,
                Description = dto.Description,
                Enabled = dto.Enabled,
                FullName = dto.FullName,
                Id = dto.Id,
                LastActivityDate = dto.LastActivityDate,
                Mail = dto.Mail,
                ModifiedDate = dto.ModifiedDate,
                OtherMailBox = dto.OtherMailBox,
                PasswordCommencementDate = dto.PasswordCommencementDate,
                PasswordExpirationDate = dto.PasswordExpirationDate,
                PasswordSecureId = dto.PasswordSecureId,
                Properties = dto.Properties,
                ServerId = dto.ServerId,
                StateMask = dto.StateMask,
                Title = dto.Title,
                Version = dto.Version != null ? dto.Version.ToArray() : null,
                ExternalId = dto.ExternalId,
                AccountSystemId = dto.AccountSystemId,
                ParentObjectId = dto.ParentObjectId
            };

        }
        /// <summary>
        /// Maps the four fields of a user account property: the user, the account system, the
        /// metadata id and the value.
        /// </summary>
        public static UserAccountPropertyEntity ToEntity(this UserAccountProperty dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new UserAccountPropertyEntity()
            {
                UserId = dto.UserId,
                AccountSystemId = dto.AccountSystemId,
                MetadataId = dto.MetadataId,
                Value = dto.Value
            };

        }
        /// <summary>
        /// Maps the link between a user and an account system: the ids, the external id, the parent
        /// object and the created, modified and deleted dates. No Version value is mapped here.
        /// </summary>
        public static UserAccountEntity ToEntity(this UserAccount dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new UserAccountEntity()
            {
                AccountSystemId = dto.AccountSystemId,
                CreatedDate = dto.CreatedDate,
                DeletedDate = dto.DeletedDate,
                ExternalId = dto.ExternalId,
                ModifiedDate = dto.ModifiedDate,
                ParentObjectId = dto.ParentObjectId,
                UserId = dto.UserId
            };

        }
        /// <summary>
        /// Besides the shared id, date and Version fields, maps workstation details such as the
        /// client and cache versions, the DNS and NetBIOS names and the OS data. Configuration is
        /// stored through its Value, and a null Configuration gives a null entity field.
        /// </summary>
        public static WorkstationEntity ToEntity(this Workstation dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new WorkstationEntity()
                {
                    Id = dto.Id,
                    ModifiedDate = dto.ModifiedDate,
                    DeletedDate = dto.DeletedDate,
                    CreatedDate = dto.CreatedDate,
                    AccountSystemId = dto.AccountSystemId,
                    Description = dto.Description,
                    Version = dto.Version != null ? dto.Version.ToArray() : null,
                    ServerId = dto.ServerId,
                    ExternalId = dto.ExternalId,
                    CN = dto.CN,
                    Enabled = dto.Enabled,
                    ParentObjectId = dto.ParentObjectId,
                    LastActivityDate = dto.LastActivityDate,
                    StateMask = dto.StateMask,
                    ActualAuthenticate = dto.ActualAuthenticate,
                    ActualClientVersion = dto.ActualClientVersion,
                    CacheEnabled = dto.CacheEnabled,
                    CacheVersion = dto.CacheVersion,
                    ClientVersion = dto.ClientVersion,
                    Configuration = dto.Configuration != null ? dto.Configuration.Value : null,
                    ConfigurationDate = dto.ConfigurationDate,
                    DnsName = dto.DnsName,
                    InactivityDaysCount = dto.InactivityDaysCount,
                    NetBIOSName = dto.NetBIOSName,
                    OSName = dto.OSName,
                    OSVersion = dto.OSVersion,
                    Platform = dto.Platform,
                };

        }

        /// <summary>
        /// Maps the crypto setting's algorithm names, plugin, provider, action type, key length,
        /// default key lifetime and default flag, along with the shared id, date and Version
        /// fields.
        /// </summary>
        public static CryptoSettingEntity ToEntity(this CryptoSetting dto)
        {
	        if (dto == null)
	        {
	            return null;
	        }

            return new CryptoSettingEntity()
            {
                Id = dto.Id,
                CreatedDate = dto.CreatedDate,
                DeletedDate = dto.DeletedDate,
                ModifiedDate = dto.ModifiedDate,
                Description = dto.Description,
                Version = dto.Version != null ? dto.Version.ToArray() : null,
                ServerId = dto.ServerId,
                AlgorithmName = dto.AlgorithmName,
                CryptoActionTypeId = dto.CryptoActionTypeId,
                CryptoPluginName = dto.CryptoPluginName,
                DefaultKeyLifetime = dto.DefaultKeyLifetime,
                DisplayAlgorithmName = dto.DisplayAlgorithmName,
                IsDefault = dto.IsDefault,
                KeyLength = dto.KeyLength,
                ProviderId = dto.ProviderId

            };

	        

        }
        
/// <summary>
/// ControlData and Version both go through ToArray behind a null check. The issue, expiry, backup
/// and revoke fields are copied as they are.
/// </summary>
public static MasterKeyEntity ToEntity(this MasterKey dto)
        {
	        if (dto == null)
	        {
	            return null;
	        }

            return new MasterKeyEntity()
            {
                Id = dto.Id,
                StateMask = dto.StateMask,
                GlobalId = dto.GlobalId,
                CryptoSettingsId = dto.CryptoSettingsId,
                IssuedOn = dto.IssuedOn,
                ExpiresOn = dto.ExpiresOn,
                ControlData = dto.ControlData != null ? dto.ControlData.ToArray() : null,
                LastBackupDate = dto.LastBackupDate,
                ServerId = dto.ServerId,
                CreatedDate = dto.CreatedDate,
                ModifiedDate = dto.ModifiedDate,
                DeletedDate = dto.DeletedDate,
                Version = dto.Version != null ? dto.Version.ToArray() : null,
                RevokeDate = dto.RevokeDate,
                RevokeUserId = dto.RevokeUserId,
                RevokeReason = dto.RevokeReason,
                RevokeComment = dto.RevokeComment,


            };


        }
        
/// <summary>
/// Maps one master key copy tied to a user, a certificate and crypto settings. EncryptedKeyData and
/// Version are converted with ToArray behind a null check.
/// </summary>
public static MasterKeyCryptoCopyEntity ToEntity(this MasterKeyCryptoCopy dto)
        {
	        if (dto == null)
	        {
	            return null;
	        }

            return new MasterKeyCryptoCopyEntity()
            {
                Id = dto.Id,
                UserId = dto.UserId,
                MasterKeyId = dto.MasterKeyId,
                ServerId = dto.ServerId,
                CertificateId = dto.CertificateId,
                CryptoSettingsId = dto.CryptoSettingsId,
                EncryptedKeyData = dto.EncryptedKeyData != null ? dto.EncryptedKeyData.ToArray() : null,
                CreatedDate = dto.CreatedDate,
                ModifiedDate = dto.ModifiedDate,
                DeletedDate = dto.DeletedDate,
                Version = dto.Version != null ? dto.Version.ToArray() : null
            };


        }
        
/// <summary>
/// Maps an operation's code, description and global flag, together with its group name and
/// ordering. No date or Version fields are mapped for operations.
/// </summary>
public static OperationEntity ToEntity(this Operation dto)
        {
	        if (dto == null)
	        {
	            return null;
	        }

            return new OperationEntity()
            {
                Id = dto.Id,
                Description = dto.Description,
                Code = dto.Code,
                IsGlobal = dto.IsGlobal,
                GroupName = dto.GroupName,
                GroupOrder = dto.GroupOrder,
                OperationOrder = dto.OperationOrder,
            };


        }
        
/// <summary>
/// Unlike the other mappers, this one assigns Version directly instead of converting it through
/// ToArray. The parameter type is written in full because the result type has the same simple name.
/// </summary>
public static Application ToEntity(this MelmeLin.Admin.Interfaces.Maintenance.Application dto)
        {
	        if (dto == null)
	        {
	            return null;
	        }

            return new Application()
            {
                Id = dto.Id,
                CreatedDate = dto.CreatedDate,
                ModifiedDate = dto.ModifiedDate,
                DeletedDate = dto.DeletedDate,
                Version = dto.Version,
                Title = dto.Title,
                FullName = dto.FullName,
            };


        }
        
/// <summary>
/// Maps only the id, the licence key and the Body bytes; Body is converted through ToArray when it
/// is present.
/// </summary>
public static LicenseEntity ToEntity(this License dto)
        {
	        if (dto == null)
	        {
	            return null;
	        }

            return new LicenseEntity()
            {
                Id = dto.Id,
                LicenseKey = dto.LicenseKey,
                Body = dto.Body != null ? dto.Body.ToArray() : null,
            };


        }
        
/// <summary>
/// Maps a plan's name, application, global id and state, plus its last run date and result, along
/// with the shared id, date and Version fields.
/// </summary>
public static MaintenancePlanEntity ToEntity(this MaintenancePlan dto)
        {
	        if (dto == null)
	        {
	            return null;
	        }

            return new MaintenancePlanEntity()
            {
                Id = dto.Id,
                CreatedDate = dto.CreatedDate,
                ModifiedDate = dto.ModifiedDate,
                DeletedDate = dto.DeletedDate,
                Description = dto.Description,
                Version = dto.Version != null ? dto.Version.ToArray() : null,
                ServerId = dto.ServerId,
                StateMask = dto.StateMask,
                Name = dto.Name,
                ApplicationId = dto.ApplicationId,
                GlobalId = dto.GlobalId,
                LastRunDate = dto.LastRunDate,
                LastRunResult = dto.LastRunResult
            };


        }
        
/// <summary>
/// Parameters is stored as its ToString text, and a null Parameters stays null. ExecutionOrder,
/// FailurePolicy, the maintenance plan id and the operation id and code are copied as they are.
/// </summary>
public static MaintenancePlanItemEntity ToEntity(this MaintenancePlanItem dto)
        {
	        if (dto == null)
	        {
	            return null;
	        }

            return new MaintenancePlanItemEntity()
            {
                Id = dto.Id,
                CreatedDate = dto.CreatedDate,
                DeletedDate = dto.DeletedDate,
                ModifiedDate = dto.ModifiedDate,
                Version = dto.Version != null ? dto.Version.ToArray() : null,
                ServerId = dto.ServerId,
                StateMask = dto.StateMask,
                Parameters = dto.Parameters != null ? dto.Parameters.ToString() : null,
                MaintenancePlanId = dto.MaintenancePlanId,
                ExecutionOrder = dto.ExecutionOrder,
                FailurePolicy = dto.FailurePolicy,
                MaintenanceOperationId = dto.MaintenanceOperationId,
                MaintenanceOperationCode = dto.MaintenanceOperationCode
            };


        }
        
    }
}
