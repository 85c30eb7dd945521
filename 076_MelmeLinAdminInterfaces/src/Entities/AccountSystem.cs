/*
 * Holds one account system record: scalar columns for its id, type id, name, description, created,
 * modified and deleted timestamps and a byte-array version, plus navigation collections of the
 * users, workstations, tokens, roles, card readers and other records tied to it. The constructor
 * fills every collection with an empty HashSet, so code can add related items to a new instance
 * straight away. All properties keep public setters, so a caller or data layer can still replace
 * any collection.
 */
namespace MelmeLin.Admin.Interfaces.Entities
{
    using System;
    using System.Collections.Generic;
    
    public class AccountSystem : MelmeLin.Common.AccountSystem.IAccountSystemMetadata
    {
        /// <summary>
        /// Every collection starts empty rather than null. If a property is later set to null, only
        /// that one collection returns to the null case.
        /// </summary>
        public AccountSystem()
        {
            this.GroupRoles = new HashSet<GroupRole>();
            this.StopPropagates = new HashSet<StopPropagate>();
            this.ProfileContainer = new HashSet<ProfileContainer>();
            this.AccountSystemLinks = new HashSet<AccountSystemLink>();
            // There are two collections of AccountSystemLink because that type refers to two
            // account systems, AccountSystem and AccountSystem1. Nothing in this class ties either
            // collection to the parent side or the child side of a link.
            this.AccountSystemLinks1 = new HashSet<AccountSystemLink>();
            this.Users = new HashSet<UserEntity>();
            this.Workstations = new HashSet<WorkstationEntity>();
            this.TemporaryUserAccesses = new HashSet<TemporaryUserAccess>();
            this.Tokens = new HashSet<Token>();
            this.RoleContainers = new HashSet<RoleContainerEntity>();
            this.UserAccounts = new HashSet<UserAccountEntity>();
            this.UserAccountProperties = new HashSet<UserAccountPropertyEntity>();
            this.UserAccountPropertyMetadatas = new HashSet<UserAccountPropertyMetadataEntity>();
            this.CardReaders = new HashSet<CardReader>();
        }
    
        public int Id { get; set; }
        public System.Guid TypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.DateTime> DeletedDate { get; set; }
        public byte[] Version { get; set; }
    
        /// <summary>
        /// The collection properties are virtual, so a subclass can override them. A HashSet keeps
        /// at most one entry per element under that element's own equality, so adding the same
        /// instance twice leaves one entry.
        /// </summary>
        public virtual ICollection<GroupRole> GroupRoles { get; set; }
        public virtual ICollection<StopPropagate> StopPropagates { get; set; }
        public virtual ICollection<ProfileContainer> ProfileContainer { get; set; }
        public virtual ICollection<AccountSystemLink> AccountSystemLinks { get; set; }
        public virtual ICollection<AccountSystemLink> AccountSystemLinks1 { get; set; }
        public virtual ICollection<UserEntity> Users { get; set; }
        public virtual ICollection<WorkstationEntity> Workstations { get; set; }
        public virtual ICollection<TemporaryUserAccess> TemporaryUserAccesses { get; set; }
        public virtual ICollection<Token> Tokens { get; set; }
        public virtual ICollection<RoleContainerEntity> RoleContainers { get; set; }
        public virtual ICollection<UserAccountEntity> UserAccounts { get; set; }
        public virtual ICollection<UserAccountPropertyEntity> UserAccountProperties { get; set; }
        public virtual ICollection<UserAccountPropertyMetadataEntity> UserAccountPropertyMetadatas { get; set; }
        public virtual ICollection<CardReader> CardReaders { get; set; }
    }
}
