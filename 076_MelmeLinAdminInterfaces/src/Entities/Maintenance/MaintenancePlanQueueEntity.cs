/*
 * Entity for a queued run of a maintenance plan, with priority, start-attempt count, heartbeat
 * time, process and user identifiers and XML parameters stored as text. ToLinqImpl turns it into a
 * MaintenancePlanQueue domain object.
 */
using System;
using System.Data.Linq;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces.Entities.Linq;
using MelmeLin.Admin.Interfaces.Maintenance;

namespace MelmeLin.Admin.Interfaces.Entities.Maintenance
{
    public class MaintenancePlanQueueEntity : ILinqInheritor<MaintenancePlanQueue>
    {
        /// <summary>
        /// Copies the scalar values and parses Parameters into an XElement, keeping null as null;
        /// text that is not well-formed XML throws. The MaintenancePlan navigation is not copied.
        /// </summary>
        public MaintenancePlanQueue ToLinqImpl()
        {
            return new MaintenancePlanQueue
            {
                Id = Id,
                CreatedDate = CreatedDate,
                DeletedDate = DeletedDate,
                ModifiedDate = ModifiedDate,
                Version = Version,
                ServerId = ServerId,
                StateMask = StateMask,
                HeartbeatDate = HeartbeatDate,
                MaintenancePlanId = MaintenancePlanId,
                Parameters = Parameters != null ? XElement.Parse(Parameters) : null,
                Priority = Priority,
                ProcessGuid = ProcessGuid,
                StartAttemptCount = StartAttemptCount,
                UserExternalId = UserExternalId,
                UserName = UserName,
            };
        }

        public int Id { get; set; }

        /// <summary>
        /// CreatedDate and HeartbeatDate are non-nullable here, unlike the nullable CreatedDate on
        /// plans and items, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public DateTime HeartbeatDate { get; set; }

        public int MaintenancePlanId { get; set; }

        public int Priority { get; set; }

        public int StartAttemptCount { get; set; }
     
        public int StateMask { get; set; }
     
        public int? ServerId { get; set; }
     
        public DateTime? ModifiedDate { get; set; }
     
        public DateTime? DeletedDate { get; set; }

        public byte[] Version { get; set; }
     
        public string UserName { get; set; }
     
        public string UserExternalId { get; set; }
     
        /// <summary>
        /// A Guid value type, so an unassigned entry carries Guid.Empty.
        /// </summary>
        public Guid ProcessGuid { get; set; }
            
        public string Parameters { get; set; }

        public virtual MaintenancePlanEntity MaintenancePlan { get; set; }
    }
}
