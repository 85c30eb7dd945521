/*
 * Entity for an event category, with a code, name, description and timestamps, plus the plan
 * results that reference it.
 */
using System;
using System.Collections.Generic;

namespace MelmeLin.Admin.Interfaces.Entities.Maintenance
{
    public class EventCategoryEntity
    {
        public EventCategoryEntity()
        {
            // An empty set, so the collection is never null on a new instance.
            MaintenancePlanResults = new HashSet<MaintenancePlanResultEntity>();
        }

        public Guid Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime? LastUpdate { get; set; }

        public virtual ICollection<MaintenancePlanResultEntity> MaintenancePlanResults { get; set; }
    }
}
