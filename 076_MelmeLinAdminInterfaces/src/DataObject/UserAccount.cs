// Written for this build: the generated data class that the callers in this assembly name and no file holds;
// only the members that they read and write.
using System;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    public class UserAccount
    {
        public int UserId { get; set; }
        public User User { get; set; }
        public int AccountSystemId { get; set; }
        public string ExternalId { get; set; }
        public string ParentObjectId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
    }
}
