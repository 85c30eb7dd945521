/*
 * Imports CSV rows of licenses or packages one at a time through the integration proxy, and
 * reports each outcome through events instead of throwing. For each row, ImportLicenses and
 * ImportPackages build an entity from the row, the device type and the responsible user, then call
 * the matching Create method. They then raise ActionLicense or ActionPackage with Registered, or
 * with Error when anything inside the try fails. Cancel sets a flag that both loops share: it is
 * cleared when an import starts and checked before each row, so a row already in progress still
 * finishes.
 */
using System;
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.DataObject;

namespace MelmeLin.Common.UI.Wizards.CryptoDevices
{
  /// <summary>
  /// Payload of ActionLicense: Exception is set only for Error events and Message only through
  /// OnAction; IssuerName carries the row's IssuedName.
  /// </summary>
  public class CsvImportCryptoDeviceLicenseEventArgs : EventArgs
  {
	 public CsvImportCryptoDeviceLicenseEventType EventType;
	 public Exception Exception;
	 public string SerialNumber;
	 public string IssuerName;
	 public string GrantedName;
	 public string Message;
  }

  public class CsvImportCryptoDevicePackageEventArgs : EventArgs
  {
	 public CsvImportCryptoDevicePackageEventType EventType;
	 public Exception Exception;
	 public string Number;
	 public string DocumentNumber;
	 public string Name;
	 public string Description;
	 public string Message;
  }

  public class CsvCryptoDeviceImporter
  {
	 public void Cancel()
	 {
		_cancelled = true;
	 }

	 public event EventHandler<CsvImportCryptoDeviceLicenseEventArgs> ActionLicense;

	 public event EventHandler<CsvImportCryptoDevicePackageEventArgs> ActionPackage;

	 /// <summary>
	 /// Raises ActionLicense synchronously, only when a handler is attached; it is called outside
	 /// the try, so a handler that throws ends the import.
	 /// </summary>
	 protected virtual void OnAction(CsvCryptoDeviceLicense csvLicense, CsvImportCryptoDeviceLicenseEventType eventType,
		string message = null)
	 {
		if (ActionLicense != null)
		{
		  var e = new CsvImportCryptoDeviceLicenseEventArgs{
			 EventType = eventType,
			 SerialNumber = csvLicense.SerialNumber,
			 IssuerName = csvLicense.IssuedName,
			 GrantedName = csvLicense.GrantedName,
			 Message = message
		  };
		  ActionLicense(this, e);
		}
	 }

	 /// <summary>
	 /// Called from the per-row catch block, so a handler that throws here also escapes and ends
	 /// the import.
	 /// </summary>
	 protected virtual void OnError(CsvCryptoDeviceLicense csvLicense, Exception ex)
	 {
		if (ActionLicense != null)
		{
		  var e = new CsvImportCryptoDeviceLicenseEventArgs{
			 EventType = CsvImportCryptoDeviceLicenseEventType.Error,
			 SerialNumber = csvLicense.SerialNumber,
			 IssuerName = csvLicense.IssuedName,
			 GrantedName = csvLicense.GrantedName,
			 Exception = ex
		  };
		  ActionLicense(this, e);
		}
	 }

	 protected virtual void OnAction(CsvCryptoDevicePackage csvPackage, CsvImportCryptoDevicePackageEventType eventType,
		string message = null)
	 {
		if(ActionPackage != null)
		{
		  var e = new CsvImportCryptoDevicePackageEventArgs{
			 EventType = eventType,
			 Number = csvPackage.PackageNumber,
			 DocumentNumber = csvPackage.DocumentNumber,
			 Name = csvPackage.Name,
			 Description = csvPackage.Description,
			 Message = message
		  };
		  ActionPackage(this, e);
		}
	 }

	 protected virtual void OnError(CsvCryptoDevicePackage csvPackage, Exception ex)
	 {
		if (ActionPackage != null)
		{
		  var e = new CsvImportCryptoDevicePackageEventArgs{
			 EventType = CsvImportCryptoDevicePackageEventType.Error,
			 Number = csvPackage.PackageNumber,
			 DocumentNumber = csvPackage.DocumentNumber,
			 Name = csvPackage.Name,
			 Description = csvPackage.Description,
			 Exception = ex
		  };
		  ActionPackage(this, e);
		}
	 }

	 /// <summary>
	 /// Each row stands alone: a failure is reported and the loop goes on, so an import can succeed
	 /// in part, and nothing here undoes earlier rows.
	 /// </summary>
	 public void ImportLicenses(IEnumerable<CsvCryptoDeviceLicense> csvCryptoDeviceLicenses,
		CryptoDeviceType cryptoDeviceType, User responsibleUser, IIntegrationManagerProxy proxy)
	 {
		_cancelled = false;
		foreach (var csvLicense in csvCryptoDeviceLicenses)
		{
		  if (_cancelled)
			 return;

		  bool isRegistered = false;
		  try
		  {
			 // Built inside the try, so a null cryptoDeviceType or responsibleUser becomes an
			 // Error event for every row, not an exception from the method. ResponsibleUserName
			 // takes FullName when it is non-empty and otherwise AccountName: FullName "" with
			 // AccountName "admin01" gives "admin01".
			 var license = new CryptoDeviceLicense
			  {
				 SerialNumber = csvLicense.SerialNumber,
				 ValidFrom = csvLicense.ValidFrom,
				 ValidTo = csvLicense.ValidTo,
				 CryptoDeviceTypeId = cryptoDeviceType.Id,
				 IssuedDate = csvLicense.IssuedDate,
				 IssuedName = csvLicense.IssuedName,
				 GrantedName = csvLicense.GrantedName,
				 ResponsibleUserId = responsibleUser.Id,
				 ResponsibleUserName = !string.IsNullOrEmpty(responsibleUser.FullName) ?
					responsibleUser.FullName : responsibleUser.AccountName,
				 IsInstalled = false,
				 IsAttached = false,
				 CryptoDeviceType = cryptoDeviceType
			  };

			 // The id returned by the service is stored on the local entity; isRegistered becomes
			 // true only after this call returns.
			 license.Id = proxy.Instance.CreateCryptoDeviceLicense(license);
			 isRegistered = true;
		  }
		  catch(Exception ex)
		  {
			 OnError(csvLicense, ex);
			 continue;
		  }
		  if (isRegistered)
		  {
			 OnAction(csvLicense, CsvImportCryptoDeviceLicenseEventType.Registered);
		  }
		  else
		  {
			 OnAction(csvLicense, CsvImportCryptoDeviceLicenseEventType.Updated);
		  }
		}
	 }

	 /// <summary>
	 /// Same per-row flow as ImportLicenses, applied to packages; here IsCopy, OriginalNumber,
	 /// ReceivedFrom and MediaType are also copied from the row.
	 /// </summary>
	 public void ImportPackages(IEnumerable<CsvCryptoDevicePackage> csvCryptoDevicePackages,
		 CryptoDeviceType cryptoDeviceType, Admin.Interfaces.DataObject.User responsibleUser, 
		 IIntegrationManagerProxy proxy)
	 {
		_cancelled = false;
		foreach (var csvPackage in csvCryptoDevicePackages)
		{
		  if (_cancelled)
			 return;

		  bool isRegistered = false;
		  try
		  {
			 var cryptoDevicePackage = new CryptoDevicePackage
			 {
				PackageNumber = csvPackage.PackageNumber,
				Name = csvPackage.Name,
				Description = csvPackage.Description,
				DocumentNumber = csvPackage.DocumentNumber,
				IsCopy = csvPackage.IsCopy,
				OriginalNumber = csvPackage.OriginalNumber,
				CryptoDeviceTypeId = cryptoDeviceType.Id,
				CryptoDeviceType = cryptoDeviceType,
				ResponsibleUserId = responsibleUser.Id,
				ResponsibleUserName = !string.IsNullOrEmpty(responsibleUser.FullName) ?
				   responsibleUser.FullName : responsibleUser.AccountName,
				ReceivedFrom = csvPackage.ReceivedFrom,
				MediaType = csvPackage.MediaType
			 };

			 cryptoDevicePackage.Id = proxy.Instance.CreateCryptoDevicePackage(cryptoDevicePackage);
			 isRegistered = true;
		  }
		  catch(Exception ex)
		  {
			 OnError(csvPackage, ex);
			 continue;
		  }
		  if (isRegistered)
		  {
			 OnAction(csvPackage, CsvImportCryptoDevicePackageEventType.Registered);
		  }
		  else
		  {
			 OnAction(csvPackage, CsvImportCryptoDevicePackageEventType.Updated);
		  }
		}
	 }

	 /// <summary>
	 /// Shared by both import methods, so Cancel stops whichever import is running on this
	 /// instance.
	 /// </summary>
	 private bool _cancelled = false;
  }
}
