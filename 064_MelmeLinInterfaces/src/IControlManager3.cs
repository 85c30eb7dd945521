/*
 * Extends IControlManager2 with data dictionary import from an XML string, removal of an account
 * system together with its binding, license replacement and license install-date lookup. It reuses
 * the same known-type helper and fault contract.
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
    /// Because this contract inherits IControlManager2, a client bound to it can call every
    /// operation of the whole chain.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType("GetKnownTypes", typeof(KnownTypeHelper))]
    public interface IControlManager3 : IControlManager2
    {
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void ImportDataDictionary(string xml);

        /// <summary>
        /// The account system and its binding are passed to one call.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        void DeleteAccountSystemAndBinding(AccountSystemInfo accountSystem, AccountSystemReference binding);

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        DeleteAccountSystemInfo GetDeleteAccountSystemInfo();

        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        int ReplaceLicense(int licenseId, License license);

        /// <summary>
        /// The nullable result lets the service answer with no date for a given license key.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceExceptionDetail))]
        DateTime? GetLicenseInstallDate(string licenseKey);
    }
}
