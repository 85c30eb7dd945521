/*
 * Entity for one step of a maintenance plan, linking a plan to an operation with an execution
 * order, failure policy and XML parameters stored as text. ToLinqImpl turns it into a
 * MaintenancePlanItem and also converts the attached operation when one is present.
 */
using System;
using System.Data.Linq;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces.Entities.Linq;
using MelmeLin.Admin.Interfaces.Maintenance;

namespace MelmeLin.Admin.Interfaces.Entities.Maintenance
{
    public class MaintenancePlanItemEntity : ILinqInheritor<MaintenancePlanItem>
    {
        /// <summary>
        /// These two values are not filled from the navigation properties here. They are copied
        /// into the result as they stand.
        /// </summary>
        public Guid MaintenancePlanGlobalId { get; set; }
        public string MaintenanceOperationCode { get; set; }

        /// <summary>
        /// Builds the item from scalar values and parses Parameters into an XElement, keeping null
        /// as null; text that is not well-formed XML throws.
        /// </summary>
        public MaintenancePlanItem ToLinqImpl()
        {
            var result = new MaintenancePlanItem
                {
                    Id = Id,
                    CreatedDate = CreatedDate,
                    DeletedDate = DeletedDate,
                    ModifiedDate = ModifiedDate,
                    Version = Version,
                    ServerId = ServerId,
                    StateMask = StateMask,
                    Parameters = Parameters != null ? XElement.Parse(Parameters) : null,
                    MaintenancePlanId = MaintenancePlanId,
                    ExecutionOrder = ExecutionOrder,
                    FailurePolicy = FailurePolicy,
                    MaintenanceOperationId = MaintenanceOperationId,
                    MaintenancePlanGlobalId = MaintenancePlanGlobalId,
                    MaintenanceOperationCode = MaintenanceOperationCode,
                };
            
            // The operation is converted only when the navigation is set, so the result's
            // MaintenanceOperation is left unassigned otherwise. The MaintenancePlan navigation is
            // never converted.
            if (MaintenanceOperation != null)
                result.MaintenanceOperation = MaintenanceOperation.ToLinq();
            
            return result;
        }

        public int Id { get; set; }
        
        public int MaintenancePlanId { get; set; }
        public int MaintenanceOperationId { get; set; }

        /// <summary>
        /// Copied unchanged.
        /// </summary>
        public int ExecutionOrder { get; set; }
        
        public int FailurePolicy { get; set; }
        
        public string Parameters { get; set; }

        public int StateMask { get; set; }
        public int? ServerId { get; set; }

        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }

        public byte[] Version { get; set; }

        public virtual MaintenanceOperationEntity MaintenanceOperation { get; set; }
        public virtual MaintenancePlanEntity MaintenancePlan { get; set; }
   }
}
