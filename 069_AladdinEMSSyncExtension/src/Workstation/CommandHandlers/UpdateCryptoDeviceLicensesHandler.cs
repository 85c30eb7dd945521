/*
 * Applies license changes to crypto devices. Every license in the uninstall list is processed
 * before any license in the install list, and each is routed to the adapter that the device
 * manager returns for its device type code. Each processed license gets its own result entry,
 * marked as a success or as a failure with a message, and exceptions are caught per license so one
 * failure does not stop the batch. A license whose adapter exists but lacks support for the
 * requested operation gets no entry at all.
 */
using System;
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using log4net;
using Aladdin.EMS.SyncExtension.Workstation.CryptoDevices;

namespace Aladdin.EMS.SyncExtension.Workstation.CommandHandlers
{
  public class UpdateCryptoDeviceLicensesHandler : ITokenCommandHandler
  {
    private readonly IClientCryptoDeviceManager _clientCryptoDeviceManager;
    
    private readonly Type _supportedCommandType = typeof(UpdateCryptoDeviceLicensesCommand);
    
    private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateCryptoDeviceLicensesHandler));

    public UpdateCryptoDeviceLicensesHandler(IClientCryptoDeviceManager clientCryptoDeviceManager)
    {
      _clientCryptoDeviceManager = clientCryptoDeviceManager;
    }

    public Type SupportedCommandType => _supportedCommandType;
    
    public TokenCommandResult Execute(ITokenCommandHandlerContext context)
    {
      var cmd = context.Command as UpdateCryptoDeviceLicensesCommand;
      // Other command types are rejected with NotSupportedException before any license is touched.
      if (cmd == null)
        throw new NotSupportedException("Unsupported command type");
      
      // The context must be a WorkstationCommandHandlerContext; the direct cast throws
      // InvalidCastException for any other type.
      var wcmdContext = (WorkstationCommandHandlerContext)context;
      
      Log.Debug("Deleting crypto device licenses");
      var uninstallResult = new List<UpdateCryptoDeviceLicenseResult>();
      // Both license lists must be non-null, because a foreach over null throws.
      foreach (var license in cmd.CryptoLicensesToUninstall)
      {
        var clientCryptoDeviceAdapter = _clientCryptoDeviceManager.GetCryptoDeviceAdapterByCode(license.CryptoDeviceTypeCode);
        
        if (clientCryptoDeviceAdapter != null)
        {
          // Adapters without removal support are skipped silently, so UninstallResults can hold
          // fewer entries than were requested.
          if (clientCryptoDeviceAdapter.SupportsLicenseRemoval)
          {
            try
            {
              // A successful uninstall is reported with only the type code and the serial number.
              clientCryptoDeviceAdapter.UninstallLicense(license);

              uninstallResult.Add(new UpdateCryptoDeviceLicenseResult
              {
                CryptoDeviceTypeCode = license.CryptoDeviceTypeCode,
                LicenseSerialNumber = license.SerialNumber,
                IsSuccessful = true
              });
            }
            catch (Exception error)
            {
              Log.Error(
                $"Error while installing license of type='{clientCryptoDeviceAdapter.GetType().FullName}'", error);

              uninstallResult.Add(new UpdateCryptoDeviceLicenseResult
              {
                CryptoDeviceTypeCode = license.CryptoDeviceTypeCode,
                LicenseSerialNumber = license.SerialNumber,
                IsSuccessful = false,
                ErrorMessage = error.Message
              });
            }
          }
        }
        else
        {
          // When no adapter matches the type code, the license gets a failure entry with this
          // generated message instead of an exception.
          var errorMessage = $"Couldn't find adapter for the crypto device license {license.SerialNumber}";
          Log.WarnFormat(errorMessage);
          
          uninstallResult.Add(new UpdateCryptoDeviceLicenseResult
          {
            CryptoDeviceTypeCode = license.CryptoDeviceTypeCode,
            LicenseSerialNumber = license.SerialNumber,
            IsSuccessful = false,
            ErrorMessage = errorMessage
          });
        }
      }

      Log.Debug("Installing crypto device licenses");
      var installResult = new List<UpdateCryptoDeviceLicenseResult>();
      foreach (var license in cmd.CryptoLicensesToInstall)
      {
        var clientCryptoDeviceAdapter = _clientCryptoDeviceManager.GetCryptoDeviceAdapterByCode(license.CryptoDeviceTypeCode);
        if (clientCryptoDeviceAdapter != null)
        {
          // As with removal, an adapter without installation support skips the license and adds no
          // result entry.
          if (clientCryptoDeviceAdapter.SupportsLicenseInstallation)
          {
            try
            {
              clientCryptoDeviceAdapter.InstallLicense(license);

              // Only successful installs report the license's issue and expiry dates; failure
              // entries leave them unset.
              installResult.Add(new UpdateCryptoDeviceLicenseResult
              {
                CryptoDeviceTypeCode = license.CryptoDeviceTypeCode,
                LicenseSerialNumber = license.SerialNumber,
                LicenseIssueDate = license.IssuedDate,
                LicenseExpirationDate = license.ValidTo,
                IsSuccessful = true
              });
            }
            catch (Exception error)
            {
              Log.Error(
                $"Error while installing license of type='{clientCryptoDeviceAdapter.GetType().FullName}'", error);

              installResult.Add(new UpdateCryptoDeviceLicenseResult
              {
                CryptoDeviceTypeCode = license.CryptoDeviceTypeCode,
                LicenseSerialNumber = license.SerialNumber,
                IsSuccessful = false,
                ErrorMessage = error.Message
              });
            }
          }
        }
        else
        {
          var errorMessage = $"Couldn't find adapter for the crypto device license {license.SerialNumber}";
          Log.WarnFormat(errorMessage);
          
          installResult.Add(new UpdateCryptoDeviceLicenseResult
          {
            CryptoDeviceTypeCode = license.CryptoDeviceTypeCode,
            LicenseSerialNumber = license.SerialNumber,
            IsSuccessful = false,
            ErrorMessage = errorMessage
          });
        }
      }
      
      // Example: with three licenses to install, where one has no adapter and one adapter lacks
      // installation support, InstallResults holds two entries in input order: the outcome of the
      // supported license and a failure for the missing adapter.
      return new UpdateCryptoDeviceLicensesCommandResult
      {
        InstallResults = installResult.ToArray(),
        UninstallResults = uninstallResult.ToArray()
      };
    }
  }
}
