/*
 * Entity for a maintenance plan, with identity, state, last-run data, timestamps and links to an
 * application, plan items, queue entries and results. ToLinqImpl turns it into a MaintenancePlan
 * domain object.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using MelmeLin.Admin.Interfaces.Entities.Linq;
using MelmeLin.Admin.Interfaces.Maintenance;

namespace MelmeLin.Admin.Interfaces.Entities.Maintenance
{
    public class MaintenancePlanEntity : ILinqInheritor<MaintenancePlan>
    {
        /// <summary>
        /// Null when no Application is attached, so a plan with only ApplicationId set still
        /// converts without error.
        /// </summary>
        public string ApplicationName { get { return Application == null ? null : Application.FullName; } }

        /// <summary>
        /// Copies the scalar properties and the derived ApplicationName into a new MaintenancePlan.
        /// The item, queue and result collections are not copied, and the Version array is passed
        /// as the same reference, not cloned.
        /// </summary>
        public MaintenancePlan ToLinqImpl()
        {
            return new MaintenancePlan
            {
                Id = Id,
                CreatedDate = CreatedDate,
                ModifiedDate = ModifiedDate,
                DeletedDate = DeletedDate,
                Description = Description,
                Version = Version,
                ServerId = ServerId,
                StateMask = StateMask,
                Name = Name,
                ApplicationId = ApplicationId,
                ApplicationName = ApplicationName,
                GlobalId = GlobalId,
                LastRunDate = LastRunDate,
                LastRunResult = LastRunResult,
            };
        }

        /// <summary>
        /// All three child collections start empty, so code that adds items or queue entries to a
        /// new plan needs no null checks.
        /// </summary>
        public MaintenancePlanEntity()
        {
            MaintenancePlanItems = new HashSet<MaintenancePlanItemEntity>();
            MaintenancePlanQueues = new HashSet<MaintenancePlanQueueEntity>();
            MaintenancePlanResults = new HashSet<MaintenancePlanResultEntity>();
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// GlobalId is a Guid kept separately from the integer Id, and both are copied by
        /// ToLinqImpl.
        /// </summary>
        public Guid GlobalId { get; set; }
     
        public int StateMask { get; set; }
     
        public DateTime? LastRunDate { get; set; }
     
        public int? LastRunResult { get; set; }
     
        public Guid? ApplicationId { get; set; }
     
        public int? ServerId { get; set; }
     
        public DateTime? CreatedDate { get; set; }
     
        public DateTime? ModifiedDate { get; set; }
     
        public DateTime? DeletedDate { get; set; }

        public byte[] Version { get; set; }

        /// <summary>
        /// The navigation that ApplicationName reads from.
        /// </summary>
        public virtual ApplicationEntity Application { get; set; }
        public virtual ICollection<MaintenancePlanItemEntity> MaintenancePlanItems { get; set; }
        public virtual ICollection<MaintenancePlanQueueEntity> MaintenancePlanQueues { get; set; }
        public virtual ICollection<MaintenancePlanResultEntity> MaintenancePlanResults { get; set; }
    }
}
