// Written for this build: the generated data class that the callers in this assembly name and no file holds;
// only the members that they read and write.
using System;
using System.Data.Linq;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    public class Certificate
    {
        public int Id { get; set; }
        public Guid ProviderId { get; set; }
        public string Name { get; set; }
        public string FriendlyName { get; set; }
        public string SubjectName { get; set; }
        public string IssuerName { get; set; }
        public string SerialNumber { get; set; }
        public string Thumbprint { get; set; }
        public DateTime IssuedOn { get; set; }
        public DateTime ExpiredOn { get; set; }
        public Binary Body { get; set; }
        public int StateMask { get; set; }

        public EntitySet<MasterKeyCryptoCopy> MasterKeyCryptoCopies { get; set; } = new EntitySet<MasterKeyCryptoCopy>();
        public EntitySet<UserCertificate> UserCertificates { get; set; } = new EntitySet<UserCertificate>();
    }
}
