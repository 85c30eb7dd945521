/*
 * Holds one crypto setting row: algorithm, plugin and provider identifiers, key length, default
 * key lifetime, audit dates and four collections of records that refer to it. The constructor
 * gives every collection an empty HashSet. ToLinqImpl copies the scalar properties into a
 * CryptoSetting and leaves the collections behind.
 */
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class CryptoSettingEntity : IEntityBase, IAuditableEntity, ILinqInheritor<CryptoSetting>
    {
        public int Id
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public int CryptoActionTypeId
        {
            get;
            set;
        }

        public System.Guid ProviderId
        {
            get;
            set;
        }

        public string CryptoPluginName
        {
            get;
            set;
        }

        public string AlgorithmName
        {
            get;
            set;
        }
        
        public string DisplayAlgorithmName
        {
            get;
            set;
        }

        public int KeyLength
        {
            get;
            set;
        }

        public int DefaultKeyLifetime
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

        public bool IsDefault
        {
            get;
            set;
        }

        public virtual ICollection<MasterKeyCryptoCopyEntity> MasterKeyCryptoCopies
        {
            get;
            set;
        }

        public virtual ICollection<MasterKeyEntity> MasterKeys
        {
            get;
            set;
        }

        public virtual ICollection<SecureData> SecureDatas
        {
            get;
            set;
        }

        public virtual ICollection<SubMasterKeyEntity> SubMasterKeys
        {
            get;
            set;
        }

    	/// <summary>
    	/// Each navigation collection starts as an empty HashSet, so master keys, sub master keys,
    	/// secure data or crypto copies can be added to a new setting without a null check. Adding
    	/// the same instance twice keeps one entry.
    	/// </summary>
    	public CryptoSettingEntity()
        {
            MasterKeyCryptoCopies = new HashSet<MasterKeyCryptoCopyEntity>();
            MasterKeys = new HashSet<MasterKeyEntity>();
            SecureDatas = new HashSet<SecureData>();
            SubMasterKeys = new HashSet<SubMasterKeyEntity>();
        }

        /// <summary>
        /// Assigns each of the fifteen scalar properties one to one into a new CryptoSetting,
        /// including IsDefault and the nullable audit dates as they stand. The four navigation
        /// collections are not carried over, so the result holds nothing about related keys or
        /// data. Each call builds a new object.
        /// </summary>
        public CryptoSetting ToLinqImpl()
        {
            return new CryptoSetting
                         {
                             Id = Id,
                             CreatedDate = CreatedDate,
                             DeletedDate = DeletedDate,
                             ModifiedDate = ModifiedDate,
                             Description = Description,
                             Version = Version,
                             ServerId = ServerId,
                             AlgorithmName = AlgorithmName,
                             CryptoActionTypeId = CryptoActionTypeId,
                             CryptoPluginName = CryptoPluginName,
                             DefaultKeyLifetime = DefaultKeyLifetime,
                             DisplayAlgorithmName = DisplayAlgorithmName,
                             IsDefault = IsDefault,
                             KeyLength = KeyLength,
                             ProviderId = ProviderId
                         };
        }
    }
}
