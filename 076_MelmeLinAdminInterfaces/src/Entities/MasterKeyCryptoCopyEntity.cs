/*
 * Holds EncryptedKeyData for one master key, tied by id and by navigation property to that key, a
 * crypto setting, a certificate and a user, with a server id and audit fields. ToLinqImpl flattens
 * it into a MasterKeyCryptoCopy that holds only the scalar values.
 */
using System;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class MasterKeyCryptoCopyEntity : ILinqInheritor<MasterKeyCryptoCopy>, IAuditableEntity
    {
        public int Id
        {
            get;
            set;
        }

        public int MasterKeyId
        {
            get;
            set;
        }

        public byte[] EncryptedKeyData
        {
            get;
            set;
        }

        public int CryptoSettingsId
        {
            get;
            set;
        }

        public int CertificateId
        {
            get;
            set;
        }

        public int UserId
        {
            get;
            set;
        }

        /// <summary>
        /// ServerId is nullable while the four other ids are not. A copy may therefore lack a
        /// server, but it always has values for the other ids, zero if they were never set.
        /// </summary>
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

        public virtual CertificateEntity Certificate
        {
            get;
            set;
        }

        public virtual CryptoSettingEntity CryptoSetting
        {
            get;
            set;
        }

        public virtual MasterKeyEntity MasterKey
        {
            get;
            set;
        }

        public virtual UserEntity User
        {
            get;
            set;
        }

        /// <summary>
        /// Assigns each of the eleven scalar properties one to one into a new object. The
        /// Certificate, CryptoSetting, MasterKey and User references are dropped, so the result
        /// keeps only their ids.
        /// </summary>
        public MasterKeyCryptoCopy ToLinqImpl()
        {
            return new MasterKeyCryptoCopy
                       {
                           Id = Id,
                           UserId =  UserId,
                           MasterKeyId =  MasterKeyId,
                           ServerId =  ServerId,
                           CertificateId =  CertificateId,
                           CryptoSettingsId =  CryptoSettingsId,
                           EncryptedKeyData =  EncryptedKeyData,
                           CreatedDate = CreatedDate,
                           DeletedDate = DeletedDate,
                           ModifiedDate = ModifiedDate,
                           Version = Version
                       };
        }

    }
}
