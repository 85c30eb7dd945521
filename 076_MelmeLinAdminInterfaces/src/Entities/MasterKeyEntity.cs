/*
 * Holds one master key record: global id, crypto setting, state mask, issue and expiry times,
 * control data, backup date, revocation details and audit fields, along with collections of its
 * crypto copies, sub master keys and secure data. The constructor gives those collections empty
 * sets. ToLinqImpl converts the scalar values into a MasterKey and wraps the two byte arrays in
 * System.Data.Linq.Binary.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class MasterKeyEntity : ILinqInheritor<MasterKey>, IEntityBase, IAuditableEntity
    {
        public int Id
        {
            get;
            set;
        }

        public System.Guid GlobalId
        {
            get;
            set;
        }

        public int CryptoSettingsId
        {
            get;
            set;
        }

        public int StateMask
        {
            get;
            set;
        }

        /// <summary>
        /// IssuedOn and ExpiresOn are not nullable, unlike LastBackupDate, so every key carries
        /// both times.
        /// </summary>
        public System.DateTime IssuedOn
        {
            get;
            set;
        }

        public System.DateTime ExpiresOn
        {
            get;
            set;
        }

        public byte[] ControlData
        {
            get;
            set;
        }

        public System.DateTime? LastBackupDate
        {
            get;
            set;
        }

        public int? ServerId
        {
            get;
            set;
        }

        public System.DateTime? CreatedDate
        {
            get;
            set;
        }

        public System.DateTime? ModifiedDate
        {
            get;
            set;
        }

        public System.DateTime? DeletedDate
        {
            get;
            set;
        }

        public byte[] Version
        {
            get;
            set;
        }

        /// <summary>
        /// The four revocation fields are nullable and pass into MasterKey unchanged.
        /// </summary>
        public DateTime? RevokeDate
        {
            get;
            set;
        }

        public int? RevokeUserId
        {
            get;
            set;
        }

        public int? RevokeReason
        {
            get;
            set;
        }

        public string RevokeComment
        {
            get;
            set;
        }

        public virtual CryptoSettingEntity CryptoSetting
        {
            get;
            set;
        }

        public virtual ICollection<MasterKeyCryptoCopyEntity> MasterKeyCryptoCopies
        {
            get;
            set;
        }

        public virtual ICollection<SubMasterKeyEntity> SubMasterKeys
        {
            get;
            set;
        }

        public virtual UserEntity User
        {
            get;
            set;
        }

        public virtual ICollection<SecureData> SecureDatas
        {
            get;
            set;
        }

        /// <summary>
        /// Only the three collections are initialised. CryptoSetting and User start null until
        /// assigned.
        /// </summary>
        public MasterKeyEntity()
        {
            MasterKeyCryptoCopies = new HashSet<MasterKeyCryptoCopyEntity>();
            SubMasterKeys = new HashSet<SubMasterKeyEntity>();
            SecureDatas = new HashSet<SecureData>();
        }

        /// <summary>
        /// Each of the seventeen scalar properties goes into a new MasterKey; navigation properties
        /// do not. ControlData and Version are the only values converted. A non-null array becomes
        /// new Binary(array), and null stays null because the check keeps Binary's constructor from
        /// being called with it.
        /// </summary>
        public MasterKey ToLinqImpl()
        {
            return new MasterKey
                       {
                           Id = Id,
                           StateMask = StateMask,
                           GlobalId = GlobalId,
                           CryptoSettingsId = CryptoSettingsId,
                           IssuedOn = IssuedOn,
                           ExpiresOn = ExpiresOn,
                           ControlData = ControlData != null ? new Binary(ControlData) : null,
                           LastBackupDate = LastBackupDate,
                           ServerId =  ServerId,
                           CreatedDate =  CreatedDate,
                           ModifiedDate =  ModifiedDate,
                           DeletedDate =  DeletedDate,
                           Version = Version != null ? new Binary(Version) : null,
                           RevokeDate = RevokeDate,
                           RevokeUserId = RevokeUserId,
                           RevokeReason = RevokeReason,
                           RevokeComment = RevokeComment
                       };
        }
    }
}
