/*
 * Extends IControlManager3 with get and update pairs for JAS connection settings, syslog
 * notification transport and applet type configuration, plus creation of maintenance plan
 * operations and items. Each operation declares ServiceExceptionDetail faults, and known types
 * come from KnownTypeHelper as in the inherited contracts.
 */
using System.ServiceModel;
using SYRERIX.Common.Net35Extensions;
using MelmeLin.Common.WCF;

using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.JAS;
using MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications;
using MelmeLin.Admin.Interfaces.Entities.Tokens;
using MelmeLin.Admin.Interfaces.Maintenance;

namespace MelmeLin.Interfaces
{
    /// <summary>
    /// Inheriting IControlManager3 makes this contract a superset of all earlier control manager
    /// operations.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType("GetKnownTypes", typeof(KnownTypeHelper))]
    public interface IControlManager4 : IControlManager3
    {
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        JasConnectionSettings GetJasConnectionSettings();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void UpdateJasConnectionSettings(JasConnectionSettings settings);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        SyslogNotificationTransportConfig GetSyslogNotificationTransportConfig();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void UpdateSyslogNotificationTransportConfig(SyslogNotificationTransportConfig config);

        /// <summary>
        /// Maintenance plan operations and plan items are created through separate calls; the
        /// contract sets no order between them.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void CreateMaintenancePlanOperation(MaintenanceOperation operation);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void CreateMaintenancePlanItem(MaintenancePlanItem item);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        AppletTypeConfig GetAppletTypeConfig();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void UpdateAppletTypeConfig(AppletTypeConfig config);

        /// <summary>
        /// Validation takes a candidate config apart from UpdateAppletTypeConfig, and since it
        /// returns void, a rejection can reach the caller only as a fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void ValidateAppletTypeConfig(AppletTypeConfig newConfig);
    }
}
