/*
 * Links a user to an account system with an external id, and can be converted to the UserAccount
 * model. ToLinqImpl copies the ids, dates and external id into a new UserAccount and converts the
 * related user with ToLinq. The AccountSystem navigation is not carried over.
 */
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.Linq;
using System;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Требование Entity Framework: Table Splitting требует, чтобы сущность не использовала SoftDelete
    /// </summary>
    [DisableSoftDelete]
    public class UserAccountEntity : IAuditableEntity, ILinqInheritor<UserAccount>
    {
        public int AccountSystemId { get; set; }
        public int UserId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public string ParentObjectId { get; set; }
        public string ExternalId { get; set; }
        public virtual AccountSystem AccountSystem { get; set; }
        public virtual UserEntity User { get; set; }

        /// <summary>
        /// Each call builds a new UserAccount, so later changes to its copied fields do not write
        /// back to this entity.
        /// </summary>
        public UserAccount ToLinqImpl()
        {
            var account = new UserAccount
            {
                AccountSystemId = AccountSystemId,
                CreatedDate = CreatedDate,
                DeletedDate = DeletedDate,
                ExternalId = ExternalId,
                ModifiedDate = ModifiedDate,
                ParentObjectId = ParentObjectId,
                UserId = UserId,
                User = User.ToLinq()
            };
            return account;
        }
    }
}
