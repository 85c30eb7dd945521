/*
 * Declares the contract for starting, cancelling and monitoring maintenance plan runs, switching
 * the manager on or off, and validating run parameters. Running and validating take a plan Guid,
 * while cancelling and querying take a process Guid.
 */
using MelmeLin.Admin.Interfaces.Maintenance;
using MelmeLin.Admin.Interfaces.Maintenance.Parameters;
using System;

namespace MelmeLin.Interfaces
{
  public interface IMaintenanceManager
  {
    Guid RunMaintenancePlan(Guid maintenancePlanGuid, MaintenancePlanParameters parameters = null);
    MaintenancePlanStateMask? CancelMaintenancePlan(Guid processGuid);
    bool IsCanceled(Guid processGuid);
    MaintenancePlanStateMask GetMaintenancePlanState(Guid processGuid);
    bool GetMaintenanceManagerEnabled();
    void SetMaintenanceManagerEnabled(bool enabled);
    void ValidateMaintenancePlanParameters(Guid maintenancePlanGuid, MaintenancePlanParameters parameters);
    /// <summary>
    /// Overload that can also name one operation; a null id leaves the operation unspecified.
    /// </summary>
    void ValidateMaintenancePlanParameters(Guid maintenancePlanGuid, int? maintenanceOpeationId, MaintenancePlanParameters parameters);

    void CreateMaintenancePlanOperation(MaintenanceOperation operation);

    void CreateMaintenancePlanItem(MaintenancePlanItem item);
  }
}
