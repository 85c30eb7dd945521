// Written for this build: the generated data class that the callers in this assembly name and no file holds;
// only the members that they read and write.
using System;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    public class UserRole
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public User User { get; set; }
        public int RoleId { get; set; }
        public int? ServerId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public byte[] Version { get; set; }
    }
}
