// Written for this build: the generated data class that the callers in this assembly name and no file holds;
// only the members that they read and write.
using System;
using System.Data.Linq;

namespace MelmeLin.Admin.Interfaces.DataObject
{
    public class Role
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool? IsBuiltin { get; set; }
        public bool IsGlobal { get; set; }
        public bool HasContainerLinks { get; set; }
        public int? ServerId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public byte[] Version { get; set; }

        public EntitySet<RoleContainer> RoleContainers { get; set; } = new EntitySet<RoleContainer>();
    }
}
