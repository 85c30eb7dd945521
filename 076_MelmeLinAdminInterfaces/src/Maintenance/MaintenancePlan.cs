// Written for this build: the generated data class that the callers in this assembly name and no file holds;
// only the members that they read and write.
using System;
using System.Data.Linq;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
    public class MaintenancePlan
    {
        public int Id { get; set; }
        public Guid GlobalId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Guid? ApplicationId { get; set; }
        public Application Application { get; set; }
        public string ApplicationName { get; set; }
        public int StateMask { get; set; }
        public DateTime? LastRunDate { get; set; }
        public int? LastRunResult { get; set; }
        public int? ServerId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public byte[] Version { get; set; }

        public EntitySet<MaintenancePlanItem> MaintenancePlanItems { get; set; } = new EntitySet<MaintenancePlanItem>();
        public EntitySet<MaintenancePlanResult> MaintenancePlanResults { get; set; } = new EntitySet<MaintenancePlanResult>();
    }
}
