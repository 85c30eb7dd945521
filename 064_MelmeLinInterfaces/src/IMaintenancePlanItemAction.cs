/*
 * Contract for one maintenance plan item step: Init receives its plan Guid, item, command context
 * and parameters, and Execute returns an ActionReport.
 */
using MelmeLin.Admin.Interfaces.Maintenance;
using MelmeLin.Admin.Interfaces.Maintenance.Parameters;
using SYRERIX.Common.Host.Interfaces;
using System;

namespace MelmeLin.Interfaces
{
  public interface IMaintenancePlanItemAction
  {
    void Init(Guid maintenancePlanGuid, MaintenancePlanItem mpi, ICommandContext context, MaintenancePlanParameters parameters);

    ActionReport Execute();

    void Validate(MaintenancePlanParameters parameters);
  }
}
