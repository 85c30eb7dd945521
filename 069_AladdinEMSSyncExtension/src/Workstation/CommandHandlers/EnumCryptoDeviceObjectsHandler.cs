/*
 * Gathers the installed crypto objects from every adapter the device manager returns into a single
 * array. An adapter that throws is logged and recorded as an error entry holding its type's full
 * name and the exception message. The loop then moves on to the next adapter, so one failing
 * adapter does not stop the others from being queried.
 */
using System;
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using log4net;
using Aladdin.EMS.SyncExtension.Workstation.CryptoDevices;

namespace Aladdin.EMS.SyncExtension.Workstation.CommandHandlers
{
  public class EnumCryptoDeviceObjectsHandler : ITokenCommandHandler
  {
    private readonly IClientCryptoDeviceManager _clientCryptoDeviceManager;
    
    private readonly Type _supportedCommandType = typeof(EnumCryptoDeviceObjectsCommand);
      
    private static readonly ILog Log = LogManager.GetLogger(typeof(EnumCryptoDeviceObjectsHandler));
    
    public EnumCryptoDeviceObjectsHandler(IClientCryptoDeviceManager clientCryptoDeviceManager)
    {
      _clientCryptoDeviceManager = clientCryptoDeviceManager;
    }

    public Type SupportedCommandType => _supportedCommandType;

    public TokenCommandResult Execute(ITokenCommandHandlerContext context)
    {
      Log.Debug("Enumeration client crypto devices and licenses.");

      var cryptoDeviceObjects = new List<InstalledCryptoObject>();
      var cryptoDeviceErrors = new List<EnumCryptoDeviceObjectsСommandError>();
      
      foreach (var clientCryptoDeviceAdapter in _clientCryptoDeviceManager.GetAllCryptoDeviceAdapters())
      {
        // Each adapter runs in its own try, so results already gathered from earlier adapters
        // survive a later failure.
        try
        {
          cryptoDeviceObjects.AddRange(clientCryptoDeviceAdapter.GetInstalledCryptoObjects());
        }
        catch (Exception error)
        {
          Log.Error($"Error while getting installed crypto objects of type='{clientCryptoDeviceAdapter.GetType().FullName}'", error);
          
          cryptoDeviceErrors.Add(new EnumCryptoDeviceObjectsСommandError
          {
            CryptoDeviceAdapterTypeName = clientCryptoDeviceAdapter.GetType().FullName,
            ErrorMessage = error.Message
          });
        }
      }

      // Unlike the certificate handlers, Errors is always set here, and is an empty list when
      // every adapter succeeded.
      return new EnumCryptoDeviceObjectsCommandResult
      {
        InstalledCryptoObjects = cryptoDeviceObjects.ToArray(),
        Errors = cryptoDeviceErrors
      };
    }
  }
}
