/*
 * Lists the thumbprints of certificates found in the stores that a bit mask in the command
 * selects. When the transport proxy holds an instance, the handler reads the machine personal
 * store and the certificate files itself, and forwards the user-store request through that
 * instance, waiting up to the command's timeout. Without an instance it reads only the current
 * user's personal store. All findings are merged into one list on the result, and the collected
 * error messages are attached only when there is at least one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using log4net;
using Aladdin.EMS.SyncExtension.Workstation.Certificates;

namespace Aladdin.EMS.SyncExtension.Workstation.CommandHandlers
{
  public class EnumCertificateObjectsHandler : ITokenCommandHandler
  {
    private IWorkstationCommandTransportProxy _commandTransportProxy;

    private readonly Type _supportedCommandType = typeof(EnumCertificateObjectsCommand);

    private static readonly ILog Log = LogManager.GetLogger(typeof(EnumCertificateObjectsHandler));

    public EnumCertificateObjectsHandler(IWorkstationCommandTransportProxy commandTransportProxy)
    {
      _commandTransportProxy = commandTransportProxy;
    }
    
    /// <summary>
    /// Separates the two roles: a non-null proxy instance means the service path, otherwise the
    /// current-user path.
    /// </summary>
    private bool IsServiceHandler => _commandTransportProxy.Instance != null;
    
    public TokenCommandResult Execute(ITokenCommandHandlerContext context)
    {
      Log.Debug("Executing EnumCertificateObjectsHandler");

      // The command must be an EnumCertificateObjectsCommand; any other type leaves cmd null, and
      // the first Stores check then throws.
      var cmd = context.Command as EnumCertificateObjectsCommand;
      var result = new EnumCertificateObjectsCommandResult();
      var errors = new List<string>();
      var installedCertificateObjects = new List<InstalledCertificateObject>();

      // The list is attached before it is filled, so every later AddRange shows up on the result
      // through the same reference.
      result.InstalledCertificateObjects = installedCertificateObjects;

      if (IsServiceHandler)
      {
        // Stores is a bit mask, so several stores can be requested at once; for example, Machine
        // combined with File runs both this block and the file block below.
        if ((cmd.Stores & (int)CertificateObjectStore.Machine) == (int)CertificateObjectStore.Machine)
        {
          Log.Debug("Enumeration LocalMachine certificates");
          installedCertificateObjects.AddRange(GetCertificatesFromStore(CertificateObjectStore.Machine, errors));
        }

        if ((cmd.Stores & (int)CertificateObjectStore.User) == (int)CertificateObjectStore.User)
        {
          Log.Debug("Request enumeration CurrentUser certificates");
          var agentResult = ((EnumCertificateObjectsCommandResult)_commandTransportProxy.Instance.ExecuteWorkstationCommand(cmd, TimeSpan.FromMinutes(cmd.SyncUserCertificatesAgentWaitTimeout)));
          // A missing result or a missing list is treated as an agent timeout: the flag is set and
          // UserNames stays unset, while machine and file entries are still returned.
          if (agentResult == null || agentResult.InstalledCertificateObjects == null)
          {
            Log.Warn("User agent has not responded within the specified interval");
            result.ClientAgentTimeout = true;
          }
          else
          {
            result.UserNames = agentResult.UserNames;
            installedCertificateObjects.AddRange(agentResult.InstalledCertificateObjects);
            if (agentResult.Errors != null)
              errors.AddRange(agentResult.Errors);
          }
        }

        if ((cmd.Stores & (int)CertificateObjectStore.File) == (int)CertificateObjectStore.File)
        {
          Log.Debug("Enumeration File certificates");
          installedCertificateObjects.AddRange(GetCertificatesFromFile(cmd.SyncFileCertificatesPaths, cmd.SyncFileCertificatesIncludeSubPaths, errors));
        }
      }
      else if ((cmd.Stores & (int)CertificateObjectStore.User) == (int)CertificateObjectStore.User)
      {
        Log.Debug("Enumeration CurrentUser certificates");
        result.UserNames = new[] { Environment.UserName };
        installedCertificateObjects.AddRange(GetCertificatesFromStore(CertificateObjectStore.User, errors));
      }

      // Callers get null rather than an empty list when no store reported an error.
      result.Errors = errors.Any() ? errors : null;
      
      return result;
    }

    private List<InstalledCertificateObject> GetCertificatesFromStore(CertificateObjectStore certificateObjectStore, List<string> errors)
    {
      // Any value other than Machine, including File, maps to the current-user location; only the
      // personal (My) store is opened, and it is opened read-only.
      var location = certificateObjectStore == CertificateObjectStore.Machine ? StoreLocation.LocalMachine : StoreLocation.CurrentUser;

      var installedCertificateObjectList = new List<InstalledCertificateObject>();

      Log.DebugFormat("Opening {0}-store", location);
      var store = new X509Store(StoreName.My, location);
      store.Open(OpenFlags.ReadOnly);
      var certificates = store.Certificates.GetEnumerator();
      while (certificates.MoveNext())
      {
        var c = certificates.Current;
        installedCertificateObjectList.Add(new InstalledCertificateObject
        {
          Store = (int)certificateObjectStore,
          Thumbprint = c.Thumbprint,
          UserName = certificateObjectStore == CertificateObjectStore.User ? Environment.UserName : null,
        });
      }
      store.Close();

      // The debug-enabled check avoids building the joined thumbprint string when debug logging is
      // off.
      if (Log.IsDebugEnabled)
        Log.DebugFormat("Certificates have been found: {0}", string.Join(",", installedCertificateObjectList.Select(c => c.Thumbprint)));

      return installedCertificateObjectList;
    }

    private ICollection<InstalledCertificateObject> GetCertificatesFromFile(string paths, bool includeSubPaths, List<string> errors)
    {
      Log.Debug("Opening File-store");
      var fileCertificates = new List<InstalledCertificateObject>();
      // Passes null as the identifier list, where the read handler passes the requested
      // identifiers; the helper also receives the shared errors list.
      var fileCertificatePairs = FileCertificateHelper.GetFileCertificates(Log, paths, includeSubPaths, errors, null);
      foreach (var fileCertificatePair in fileCertificatePairs)
      {
         fileCertificates.Add(new InstalledCertificateObject
         {
           Store = (int)CertificateObjectStore.File,
           Thumbprint = fileCertificatePair.Certificate.Thumbprint,
           File = fileCertificatePair.File
         });
      }

      if (Log.IsDebugEnabled)
        Log.DebugFormat("Certificates have been found: {0}", string.Join(",", fileCertificates.Select(c => c.Thumbprint)));

      return fileCertificates;
    }

    public Type SupportedCommandType => _supportedCommandType;
  }
}
