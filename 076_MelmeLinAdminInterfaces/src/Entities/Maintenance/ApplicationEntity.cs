/*
 * Entity for an application record with its id, names, version and dates, plus the maintenance
 * plans and plan results linked to it.
 */
using System;
using System.Collections.Generic;

namespace MelmeLin.Admin.Interfaces.Entities.Maintenance
{
    public class ApplicationEntity
    {
        /// <summary>
        /// Both navigation collections start as empty HashSets, so a new instance can be enumerated
        /// or added to without null checks.
        /// </summary>
        public ApplicationEntity()
        {
            MaintenancePlans = new HashSet<MaintenancePlanEntity>();
            MaintenancePlanResults = new HashSet<MaintenancePlanResultEntity>();
        }

        public Guid Id { get; set; }

        public string FullName { get; set; }

        public string Title { get; set; }

        public string Version { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? ModifiedDate { get; set; }

        public DateTime? DeletedDate { get; set; }

        public virtual ICollection<MaintenancePlanEntity> MaintenancePlans { get; set; }
        public virtual ICollection<MaintenancePlanResultEntity> MaintenancePlanResults { get; set; }
    }
}
