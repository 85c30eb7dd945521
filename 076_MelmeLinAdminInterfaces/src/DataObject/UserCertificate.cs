// Written for this build: the generated data class that the callers in this assembly name and no file holds;
// only the members that they read and write.
using System;
using System.Data.Linq;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    public class UserCertificate
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public User User { get; set; }
        public int CertificateId { get; set; }
        public int? ServerId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public Binary Version { get; set; }
    }
}
