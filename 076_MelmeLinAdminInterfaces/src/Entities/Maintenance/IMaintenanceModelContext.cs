/*
 * Declares the maintenance data context: applications, event categories, operations, and
 * maintenance plans with their items, queue entries and results, each exposed as an IDbSet.
 */
using MelmeLin.Admin.Interfaces.EntityFramework;

namespace MelmeLin.Admin.Interfaces.Entities.Maintenance
{
    /// <summary>
    /// The attribute pairs this interface with the MaintenanceModelContext class under the given
    /// model name.
    /// </summary>
    [ModelName("Entities.Maintenance.MaintenanceModel", typeof(MaintenanceModelContext))]
    public interface IMaintenanceModelContext : IDbContextBase
    {
        IDbSet<ApplicationEntity> Applications { get; set; }
        IDbSet<EventCategoryEntity> EventCategories { get; set; }
        IDbSet<MaintenanceOperationEntity> MaintenanceOperations { get; set; }
        IDbSet<MaintenancePlanEntity> MaintenancePlans { get; set; }
        IDbSet<MaintenancePlanItemEntity> MaintenancePlanItems { get; set; }
        IDbSet<MaintenancePlanQueueEntity> MaintenancePlanQueues { get; set; }
        IDbSet<MaintenancePlanResultEntity> MaintenancePlanResults { get; set; }
    }

}
