/*
 * Entity classes for role containers, roles, SecureData records, servers, StopPropagate records,
 * sub master keys and temporary user access, plus a small data contract. RoleContainerEntity,
 * RoleEntity, ServerEntity and SubMasterKeyEntity convert to data objects through ToLinqImpl,
 * which copies their scalar columns into a new object. SubMasterKeyEntity can also build itself
 * from a SubMasterKey, moving its binary columns between Binary and byte arrays. StopPropagate
 * uses the same wrap flag pattern as the profile entities.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;
using MelmeLin.Admin.Interfaces.Filters;
using MelmeLin.Common.Interfaces;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Serializable pair of a container id and a flag, and both are marked as data members.
    /// </summary>
    [DataContract]
    public class ContainerPropagate
    {
        [DataMember]
        public string ContainerId { get; set; }

        [DataMember]
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// Links a role to an object in an account system and carries audit dates.
    /// </summary>
    public class RoleContainerEntity : ILinqInheritor<RoleContainer>, IAuditableEntity
    {
        public int RoleId { get; set; }
        public int AccountSystemId { get; set; }
        public string ObjectId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }

        public virtual AccountSystem AccountSystem { get; set; }
        public virtual RoleEntity Role { get; set; }

        /// <summary>
        /// Copies all six scalar columns, and the AccountSystem and Role navigations are not
        /// carried over.
        /// </summary>
        public RoleContainer ToLinqImpl()
        {
            return new RoleContainer
                {
                    AccountSystemId = AccountSystemId,
                    ModifiedDate = ModifiedDate,
                    CreatedDate = CreatedDate,
                    DeletedDate = DeletedDate,
                    RoleId = RoleId,
                    ObjectId = ObjectId
                };
        }
    }

    /// <summary>
    /// Role row with its group, container, operation and user links, which ToLinqImpl turns into
    /// the Role data object.
    /// </summary>
    public class RoleEntity : ILinqInheritor<Role>, IEntityBase, IAuditableEntity
    {
        /// <summary>
        /// Starts all four link collections as empty HashSets rather than null.
        /// </summary>
        public RoleEntity()
        {
            this.GroupRoles = new System.Collections.Generic.HashSet<GroupRole>();
            this.RoleContainers = new System.Collections.Generic.HashSet<RoleContainerEntity>();
            this.RoleOperations = new System.Collections.Generic.HashSet<RoleOperationEntity>();
            this.UserRoles = new System.Collections.Generic.HashSet<UserRoleEntity>();
        }

        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Nullable<int> ServerId { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.DateTime> DeletedDate { get; set; }
        public byte[] Version { get; set; }
        public Nullable<bool> IsBuiltin { get; set; }
        public bool IsGlobal { get; set; }

        public virtual System.Collections.Generic.ICollection<GroupRole> GroupRoles { get; set; }
        public virtual System.Collections.Generic.ICollection<RoleContainerEntity> RoleContainers { get; set; }
        public virtual System.Collections.Generic.ICollection<RoleOperationEntity> RoleOperations { get; set; }
        public virtual System.Collections.Generic.ICollection<UserRoleEntity> UserRoles { get; set; }
        /// <summary>
        /// A stored flag, not computed here from RoleContainers.
        /// </summary>
        public bool HasContainerLinks { get; set; }

        /// <summary>
        /// Copies every scalar column, including Version and HasContainerLinks, and leaves the four
        /// link collections behind.
        /// </summary>
        public Role ToLinqImpl()
        {
            return new Role
                {
                    Id = Id,
                    CreatedDate = CreatedDate,
                    ModifiedDate = ModifiedDate,
                    DeletedDate = DeletedDate,
                    Description = Description,
                    Version = Version,
                    ServerId = ServerId,
                    Code = Code,
                    HasContainerLinks = HasContainerLinks,
                    IsBuiltin = IsBuiltin,
                    IsGlobal = IsGlobal,
                    Name = Name
                };
        }
    }

    /// <summary>
    /// Holds an encrypted payload with the ids of its crypto settings and master key. Users,
    /// applets, tokens and two separate temporary access collections point to it.
    /// </summary>
    public class SecureData : IAuditableEntity, IObjectVersion
    {
        public SecureData()
        {
            this.Users = new System.Collections.Generic.HashSet<UserEntity>();
            this.Applets = new System.Collections.Generic.HashSet<Applet>();
            this.TemporaryUserAccesses = new System.Collections.Generic.HashSet<TemporaryUserAccess>();
            this.TemporaryUserAccesses1 = new System.Collections.Generic.HashSet<TemporaryUserAccess>();
            this.Tokens = new System.Collections.Generic.HashSet<Token>();
        }

        public int Id { get; set; }
        public int TypeId { get; set; }
        public int CryptoSettingsId { get; set; }
        public byte[] EncryptedData { get; set; }
        public Nullable<DateTime> CreatedDate { get; set; }
        public Nullable<DateTime> ModifiedDate { get; set; }
        public Nullable<DateTime> DeletedDate { get; set; }
        public int ObjectVersion { get; set; }
        public int MasterKeyId { get; set; }
        public virtual ICollection<UserEntity> Users { get; set; }
        public virtual ICollection<Applet> Applets { get; set; }
        public virtual ICollection<TemporaryUserAccess> TemporaryUserAccesses { get; set; }
        public virtual ICollection<TemporaryUserAccess> TemporaryUserAccesses1 { get; set; }
        public virtual ICollection<Token> Tokens { get; set; }
        public virtual CryptoSettingEntity CryptoSetting { get; set; }
        public virtual MasterKeyEntity MasterKey { get; set; }

        /// <summary>
        /// Casts TypeId to and from the enum without any check, so a TypeId of 3 reads as
        /// (SecureDataType)3 whether or not that member is defined.
        /// </summary>
        public SecureDataType DataType
        {
            get { return (SecureDataType) TypeId; }
            set { TypeId = (int) value; }
        }

    }

    /// <summary>
    /// Server instance record holding the instance id and name, versions, culture, master key
    /// password and a binary State.
    /// </summary>
    public class ServerEntity : ILinqInheritor<DataObject.Server>
    {
        public int Id { get; set; }
        public Guid InstanceId { get; set; }
        public string InstanceName { get; set; }
        public string ServerVersion { get; set; }
        public string DatabaseVersion { get; set; }
        public string MasterKeyPassword { get; set; }
        public string DatabaseCulture { get; set; }
        public DateTime CreatedDate { get; set; }
        public byte[] State { get; set; }

        #region Implementation of ILinqInheritor<DataObject.Server>

        /// <summary>
        /// Copies all nine columns, MasterKeyPassword and State included, into a new Server data
        /// object.
        /// </summary>
        public DataObject.Server ToLinqImpl()
        {
            return new DataObject.Server
                {
                    Id = Id,
                    CreatedDate = CreatedDate,
                    DatabaseCulture = DatabaseCulture,
                    DatabaseVersion = DatabaseVersion,
                    InstanceId = InstanceId,
                    InstanceName = InstanceName,
                    MasterKeyPassword = MasterKeyPassword,
                    ServerVersion = ServerVersion,
                    State = State
                };
        }

        #endregion
    }

    /// <summary>
    /// Marks one container of an account system, with audit dates and the wrap flag in m_Wrapped.
    /// </summary>
    public class StopPropagate : IAuditableEntity, IWrapping<StopPropagate>
    {
        protected bool m_Wrapped;
        public int Id { get; set; }
        public int AccountSystemId { get; set; }
        public string ContainerId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        #region Implementation of IWrapping<StopPropagate>

        /// <summary>
        /// A flagged instance is returned as it is. The copy gets the account system id, container
        /// id and audit dates, and AccountSystem stays null.
        /// </summary>
        public StopPropagate Wrap()
        {
            if (m_Wrapped)
                return this;

            StopPropagate wrapped = new StopPropagate()
            {
                m_Wrapped = true,
                AccountSystemId = AccountSystemId,
                ContainerId = ContainerId,
                CreatedDate = CreatedDate,
                ModifiedDate = ModifiedDate,
                DeletedDate = DeletedDate
            };
            return wrapped;
        }
        #endregion

        public virtual AccountSystem AccountSystem { get; set; }
    }
    

    /// <summary>
    /// Ties a control data blob to a master key and crypto settings, with a byte-array Version
    /// column.
    /// </summary>
    public class SubMasterKeyEntity : ILinqInheritor<SubMasterKey>, IEntityBase, IAuditableEntity
    {
        public int Id { get; set; }
        public int MasterKeyId { get; set; }
        public int CryptoSettingsId { get; set; }
        public byte[] ControlData { get; set; }
        public Nullable<int> ServerId { get; set; }
        public Nullable<DateTime> CreatedDate { get; set; }
        public Nullable<DateTime> ModifiedDate { get; set; }
        public Nullable<DateTime> DeletedDate { get; set; }
        public byte[] Version { get; set; }

        public virtual CryptoSettingEntity CryptoSetting { get; set; }
        public virtual MasterKeyEntity MasterKey { get; set; }

        public SubMasterKeyEntity() { }
        /// <summary>
        /// Copies a SubMasterKey into entity form. ToArray turns each Binary into a new byte array,
        /// and a null Version stays null.
        /// </summary>
        public SubMasterKeyEntity(SubMasterKey subMasterKey)
        {
            Id = subMasterKey.Id;
            MasterKeyId = subMasterKey.MasterKeyId;
            CryptoSettingsId = subMasterKey.CryptoSettingsId;
            ControlData = subMasterKey.ControlData.ToArray();
            ServerId = subMasterKey.ServerId;
            CreatedDate = subMasterKey.CreatedDate;
            ModifiedDate = subMasterKey.ModifiedDate;
            DeletedDate = subMasterKey.DeletedDate;
            Version = subMasterKey.Version != null ? subMasterKey.Version.ToArray() : null;
            
        }
        #region Implementation of ILinqInheritor<DataObject.SubMasterKey>

        /// <summary>
        /// Wraps ControlData in a new Binary and also converts the CryptoSetting navigation through
        /// ToLinq, so that navigation is part of the result. MasterKey is not carried over.
        /// </summary>
        public SubMasterKey ToLinqImpl()
        {
            return new SubMasterKey
            {
                Id = Id,
                MasterKeyId = MasterKeyId,
                CryptoSettingsId = CryptoSettingsId,
                ControlData = new System.Data.Linq.Binary(ControlData),
                ServerId = ServerId,
                CreatedDate = CreatedDate,
                ModifiedDate = ModifiedDate,
                DeletedDate = DeletedDate,
                Version = Version,
                CryptoSetting = CryptoSetting.ToLinq(),
            };
        }

        #endregion
    }
    
    /// <summary>
    /// ExpirationDate is required while the audit dates are nullable. The two password secure ids
    /// are optional and sit beside two separate SecureData navigations.
    /// </summary>
    public class TemporaryUserAccess :IAuditableEntity
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public int AccountSystemId { get; set; }
        public bool ResetSmartCardLogon { get; set; }
        public bool ResetPassword { get; set; }
        public Nullable<int> OldPasswordSecureId { get; set; }
        public Nullable<int> NewPasswordSecureId { get; set; }
        public DateTime ExpirationDate { get; set; }
        public Nullable<DateTime> CreatedDate { get; set; }
        public Nullable<DateTime> ModifiedDate { get; set; }
        public Nullable<DateTime> DeletedDate { get; set; }
        public byte[] Version { get; set; }
        public virtual AccountSystem AccountSystem { get; set; }
        public virtual UserEntity User { get; set; }
        public virtual SecureData SecureData { get; set; }
        public virtual SecureData SecureData1 { get; set; }
        
    }
}
