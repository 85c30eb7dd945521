/*
 * Moves crypto device licenses or packages out of the service into a tab-separated file, then
 * removes them from the service. ExportLicenses and ExportPackages share the same three phases.
 * First each item is exported through the service and the returned objects are collected. Next all
 * collected items are written at once through CsvCryptoDeviceHelper. Last, each written item is
 * deleted from the service. Each outcome is reported per item through ActionLicense or
 * ActionPackage, and Cancel sets a flag that only the first phase checks, between items.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;
using SYRERIX.Common.Net35Extensions;
using System.IO;

namespace MelmeLin.Common.UI.Wizards.CryptoDevices
{
    /// <summary>
    /// Payload of ActionLicense: EventType says what happened; Exception is filled only by OnError
    /// and Message only by OnAction.
    /// </summary>
    public class CsvExportCryptoDeviceLicenseEventArgs : EventArgs
    {
        #region Public Fields

        public CsvExportCryptoDeviceLicenseEventType EventType;

        public Exception Exception;

        public string SerialNumber;

        public string IssuerName;

        public string GrantedName;
        
        public string Message;

        #endregion Public Fields
    }

    /// <summary>
    /// Payload of ActionPackage, with the same split: Exception comes from OnError and Message from
    /// OnAction.
    /// </summary>
    public class CsvExportCryptoDevicePackageEventArgs : EventArgs
    {
        #region Public Fields

        public CsvExportCryptoDevicePackageEventType EventType;

        public Exception Exception;

        public string Number;

        public string DocumentNumber;
        
        public string Name;
        
        public string Description;

        public string Message;

        #endregion Public Fields
    }  

    public class CsvCryptoDeviceExporter
    {
        #region Events

        /// <summary>
        /// Raised once per license for each outcome: Exported, Error, Deleted or DeleteError.
        /// </summary>
        public event EventHandler<CsvExportCryptoDeviceLicenseEventArgs> ActionLicense;
        public event EventHandler<CsvExportCryptoDevicePackageEventArgs> ActionPackage;

        #endregion Events

        #region Methods

        #region Event handlers

        /// <summary>
        /// The delegate is copied to a local before the null check, so an unsubscribe between the
        /// check and the call cannot leave a null delegate to invoke; with no subscribers no event
        /// arguments are built. IssuerName is filled from the license's IssuedName.
        /// </summary>
        protected virtual void OnAction(CryptoDeviceLicense cryptoDeviceLicense, CsvExportCryptoDeviceLicenseEventType eventType, string message = null)
        {
            var handler = ActionLicense;

            if (handler == null)
                return;

            var eventArgs = new CsvExportCryptoDeviceLicenseEventArgs()
            {
                EventType = eventType,
                SerialNumber = cryptoDeviceLicense.SerialNumber,
                IssuerName = cryptoDeviceLicense.IssuedName,
                GrantedName = cryptoDeviceLicense.GrantedName,
                Message = message
            };

            handler(this, eventArgs);
        }

        /// <summary>
        /// Like OnAction, but always sends EventType Error and carries the exception instead of a
        /// message.
        /// </summary>
        protected virtual void OnError(CryptoDeviceLicense cryptoDeviceLicense, Exception ex)
        {
            var handler = ActionLicense;

            if (handler == null)
                return;

            var eventArgs = new CsvExportCryptoDeviceLicenseEventArgs()
            {
                EventType = CsvExportCryptoDeviceLicenseEventType.Error,
                SerialNumber = cryptoDeviceLicense.SerialNumber,
                IssuerName = cryptoDeviceLicense.IssuedName,
                GrantedName = cryptoDeviceLicense.GrantedName,
                Exception = ex
            };

            handler(this, eventArgs);
        }

        /// <summary>
        /// Package version of OnAction; Number carries the package's PackageNumber.
        /// </summary>
        protected virtual void OnAction(CryptoDevicePackage cryptoDevicePackage, CsvExportCryptoDevicePackageEventType eventType, string message = null)
        {
            var handler = ActionPackage;

            if (handler == null)
                return;

            var eventArgs = new CsvExportCryptoDevicePackageEventArgs()
                {
                    EventType = eventType,
                    Number = cryptoDevicePackage.PackageNumber,
                    DocumentNumber = cryptoDevicePackage.DocumentNumber,
                    Name = cryptoDevicePackage.Name,
                    Description = cryptoDevicePackage.Description,
                    Message = message
                };

            handler.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Package version of OnError: EventType Error plus the exception.
        /// </summary>
        protected virtual void OnError(CryptoDevicePackage cryptoDevicePackage, Exception ex)
        {
            var handler = ActionPackage;

            if (handler == null)
                return;

            var eventArgs = new CsvExportCryptoDevicePackageEventArgs()
            {
                EventType = CsvExportCryptoDevicePackageEventType.Error,
                Number = cryptoDevicePackage.PackageNumber,
                DocumentNumber = cryptoDevicePackage.DocumentNumber,
                Name = cryptoDevicePackage.Name,
                Description = cryptoDevicePackage.Description,
                Exception = ex
            };

            handler.Invoke(this, eventArgs);
        }

        #endregion Event handlers
       
        /// <summary>
        /// Read only inside the export loops, so Cancel stops further exports but neither the file
        /// write nor the deletions.
        /// </summary>
        private bool _cancelled = false;
        public void Cancel() { _cancelled = true; }

        /// <summary>
        /// Per-license service failures are reported and skipped. If deleting or writing the file
        /// throws, the exception leaves this method and no license is deleted.
        /// </summary>
        public void ExportLicenses(IEnumerable<CryptoDeviceLicense> cryptoDeviceLicenses, User responsibleUser, 
                                                                                string fileName, IIntegrationManagerProxy proxy)
        {
            // Cleared at each start, so a Cancel issued before an export begins has no effect on
            // that export.
            _cancelled = false;
            var csvCryptoDeviceLicenses = new List<CsvCryptoDeviceLicense>();
            var cryptoDeviceLicensesToDelete = new List<CryptoDeviceLicense>();

            foreach (var cryptoDeviceLicense in cryptoDeviceLicenses)
            {
                // Breaking out still writes the licenses exported so far and then deletes them
                // from the service.
                if (_cancelled)
                    break;//operation cancelled

                CryptoDeviceLicense exportedCryptoDeviceLicense = null;

                try
                {
                    // Sends the responsible user's FullName when it is non-empty, otherwise
                    // AccountName. The license the service returns, not the input object, is what
                    // gets written and later deleted.
                    exportedCryptoDeviceLicense =
                        proxy.Instance.ExportCryptoDeviceLicense(cryptoDeviceLicense.Id,
                                                 !string.IsNullOrEmpty(responsibleUser.FullName)
                                                                  ? responsibleUser.FullName
                                                                  : responsibleUser.AccountName);

                    // A null result adds nothing to the file or the delete list, yet it still
                    // falls through to the Exported event below.
                    if (exportedCryptoDeviceLicense != null)
                    {
                        var csvCryptoDeviceLicense = new CsvCryptoDeviceLicense
                            {
                                SerialNumber = exportedCryptoDeviceLicense.SerialNumber,
                                IssuedName = exportedCryptoDeviceLicense.IssuedName,
                                GrantedName = exportedCryptoDeviceLicense.GrantedName,
                                IssuedDate = exportedCryptoDeviceLicense.IssuedDate,
                                ValidFrom = exportedCryptoDeviceLicense.ValidFrom,
                                ValidTo = exportedCryptoDeviceLicense.ValidTo
                            };

                        csvCryptoDeviceLicenses.Add(csvCryptoDeviceLicense);
                        cryptoDeviceLicensesToDelete.Add(exportedCryptoDeviceLicense);
                    }
                }
                catch (Exception ex)
                {
                    // A failed license raises Error, skips the Exported event, and the loop moves
                    // on to the next license.
                    OnError(cryptoDeviceLicense, ex);
                    continue;
                }

                OnAction(cryptoDeviceLicense, CsvExportCryptoDeviceLicenseEventType.Exported);
            }

            //flush file
            if (File.Exists(fileName)) File.Delete(fileName);
            //write CDLs to file
            CsvCryptoDeviceHelper.WriteCryptoDeviceLicensesToCsv(fileName, csvCryptoDeviceLicenses);

            // Deletion starts only after the file has been written, so each deleted license has a
            // row in it. For example, with three licenses where the second export throws, the file
            // holds two rows and only those two are deleted.
            foreach (var cryptoDeviceLicense in cryptoDeviceLicensesToDelete)
            {
                try
                {
                    proxy.Instance.DeleteCryptoDeviceLicense(cryptoDeviceLicense.Id);
                    OnAction(cryptoDeviceLicense, CsvExportCryptoDeviceLicenseEventType.Deleted);
                }
                catch (FaultException<ServiceExceptionDetail> ex)
                {
                    // A service fault becomes DeleteError with the fault's message; any other
                    // exception becomes an Error event. The loop continues in both cases.
                    OnAction(cryptoDeviceLicense, CsvExportCryptoDeviceLicenseEventType.DeleteError, ex.Message);
                }
                catch (Exception ex)
                {
                    OnError(cryptoDeviceLicense, ex);
                }
            }
        }

        /// <summary>
        /// Same flow as ExportLicenses, applied to packages, with the eight package columns from
        /// Name to MediaType.
        /// </summary>
        public void ExportPackages(IEnumerable<CryptoDevicePackage> cryptoDevicePackages, User responsibleUser,
                                                                                 string fileName, IIntegrationManagerProxy proxy)
        {
            _cancelled = false;
            var csvCryptoDevicePackages = new List<CsvCryptoDevicePackage>();
            var cryptoDevicePackagesToDelete = new List<CryptoDevicePackage>();

            foreach (var cryptoDevicePackage in cryptoDevicePackages)
            {
                if (_cancelled)
                    break;//operation cancelled

                CryptoDevicePackage exportedCryptoDevicePackage = null;

                try
                {
                    // The user name is chosen the same way as for licenses, and the returned
                    // package is the object written and deleted.
                    exportedCryptoDevicePackage =
                        proxy.Instance.ExportCryptoDevicePackage(cryptoDevicePackage.Id,
                                                                            !string.IsNullOrEmpty(responsibleUser.FullName)
                                                                            ? responsibleUser.FullName
                                                                            : responsibleUser.AccountName);

                    // As with licenses, a null result is left out of the file and the delete list
                    // but still reaches the Exported event.
                    if (exportedCryptoDevicePackage != null)
                    {
                        var csvCryptoDevicePackage = new CsvCryptoDevicePackage
                            {
                                PackageNumber = exportedCryptoDevicePackage.PackageNumber,
                                Name = exportedCryptoDevicePackage.Name,
                                Description = exportedCryptoDevicePackage.Description,
                                DocumentNumber = exportedCryptoDevicePackage.DocumentNumber,
                                IsCopy = exportedCryptoDevicePackage.IsCopy,
                                OriginalNumber = exportedCryptoDevicePackage.OriginalNumber,
                                ReceivedFrom = exportedCryptoDevicePackage.ReceivedFrom,
                                MediaType = exportedCryptoDevicePackage.MediaType
                            };

                        csvCryptoDevicePackages.Add(csvCryptoDevicePackage);
                        cryptoDevicePackagesToDelete.Add(exportedCryptoDevicePackage);
                    }
                }
                catch (Exception ex)
                {
                    OnError(cryptoDevicePackage, ex);
                    continue;
                }

                OnAction(cryptoDevicePackage, CsvExportCryptoDevicePackageEventType.Exported);
            }

            //flush file
            if (File.Exists(fileName)) File.Delete(fileName);
            //write CDP to file
            CsvCryptoDeviceHelper.WriteCryptoDevicePackagesToCsv(fileName, csvCryptoDevicePackages);

            // Runs after the file is written, for exported packages only; Cancel is not checked
            // here.
            foreach (var cryptoDevicePackage in cryptoDevicePackagesToDelete)
            {
                try
                {
                    proxy.Instance.DeleteCryptoDevicePackage(cryptoDevicePackage.Id);
                    OnAction(cryptoDevicePackage, CsvExportCryptoDevicePackageEventType.Deleted);
                }
                catch (FaultException<ServiceExceptionDetail> ex)
                {
                    // A service fault is reported as DeleteError with its message; other
                    // exceptions are reported as Error.
                    OnAction(cryptoDevicePackage, CsvExportCryptoDevicePackageEventType.DeleteError, ex.Message);
                }
                catch (Exception ex)
                {
                    OnError(cryptoDevicePackage, ex);
                }
            }
        }

        #endregion Methods
    }
}
