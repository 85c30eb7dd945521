// Written for this build: the generated data class that the callers in this assembly name and no file holds;
// only the members that they read and write.
using System;
using System.Xml.Linq;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
    public class MaintenancePlanQueue
    {
        public int Id { get; set; }
        public int MaintenancePlanId { get; set; }
        public Guid ProcessGuid { get; set; }
        public int Priority { get; set; }
        public XElement Parameters { get; set; }
        public string UserExternalId { get; set; }
        public string UserName { get; set; }
        public int StateMask { get; set; }
        public int StartAttemptCount { get; set; }
        public DateTime HeartbeatDate { get; set; }
        public int? ServerId { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public byte[] Version { get; set; }
    }
}
