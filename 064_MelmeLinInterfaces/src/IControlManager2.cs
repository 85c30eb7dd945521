/*
 * Extends the IControlManager WCF service contract with account-system connection checks, listing
 * of supported user account properties, profile metadata deletion, security protocol settings and
 * a maintenance manager on/off switch. Every operation declares ServiceExceptionDetail as its
 * fault contract, so declared failures reach clients as typed faults.
 */
using System;
using System.ServiceModel;

using MelmeLin.Common.Interfaces;
using MelmeLin.Common.WCF;
using SYRERIX.Common.Host.Interfaces;
using SYRERIX.Common.Net35Extensions;

using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Crypto;
using MelmeLin.Admin.Interfaces.Licensing;
using MelmeLin.Admin.Interfaces.Accounts;
using MelmeLin.Common.AccountSystem;
using MelmeLin.SDK.AccountSystem;


namespace MelmeLin.Interfaces
{
    /// <summary>
    /// WCF calls the static GetKnownTypes method on KnownTypeHelper to learn the extra types it may
    /// serialize for these operations.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType("GetKnownTypes", typeof(KnownTypeHelper))]
    public interface IControlManager2 : IControlManager
    {
        /// <summary>
        /// Both account-system calls take the type id and connection string as arguments, not a
        /// stored account system.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void CheckAccountSystemConnection(Guid accountSystemTypeId, string connectionString);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        SupportedAccountProperty[] GetSupportedUserAccountProperties(Guid accountSystemTypeId, string connectionString);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void DeleteProfileMetadata(int profileMetadataId);

        /// <summary>
        /// The update sends the whole SecurityProtocolConfig object, not single fields.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        SecurityProtocolConfig GetSecurityProtocolConfig();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void UpdateSecurityProtocolConfig(SecurityProtocolConfig config);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        bool GetMaintenanceManagerEnabled();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void SetMaintenanceManagerEnabled(bool enabled);
    }
}
