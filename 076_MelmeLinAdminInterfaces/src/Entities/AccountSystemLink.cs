/*
 * Links a parent account system to a child one by their ids. It also holds an optional priority,
 * the nullable audit timestamps of IAuditableEntity, and two navigation references back to
 * AccountSystem.
 */
namespace MelmeLin.Admin.Interfaces.Entities
{
    using System;
    
    public class AccountSystemLink : IAuditableEntity
    {
        public int ParentAccountSystemId { get; set; }
        public int ChildAccountSystemId { get; set; }
        public Nullable<int> Priority { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.DateTime> DeletedDate { get; set; }
    
        public virtual AccountSystem AccountSystem { get; set; }
        public virtual AccountSystem AccountSystem1 { get; set; }
    }
}
