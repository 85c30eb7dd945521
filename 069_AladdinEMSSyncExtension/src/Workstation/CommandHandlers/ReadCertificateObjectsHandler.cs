/*
 * Reads the full content of specific certificates, named by thumbprint in the command, from a
 * single store: the raw bytes, the thumbprint and whether a private key is present. On the service
 * path the machine store is read locally, and the user store is read by forwarding the command
 * through the transport proxy with the command's timeout. File certificates are loaded through
 * FileCertificateHelper, which is given the requested identifiers. Without a proxy instance only
 * the current user's store is read. The collected error messages are attached only when at least
 * one exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using Aladdin.EMS.SyncExtension.Workstation.Certificates;
using log4net;

namespace Aladdin.EMS.SyncExtension.Workstation.CommandHandlers
{
  public class ReadCertificateObjectsHandler : ITokenCommandHandler
  {
    private IWorkstationCommandTransportProxy _commandTransportProxy;

    private readonly Type _supportedCommandType = typeof(ReadCertificateObjectsCommand);

    private static readonly ILog Log = LogManager.GetLogger(typeof(ReadCertificateObjectsHandler));

    public ReadCertificateObjectsHandler(IWorkstationCommandTransportProxy commandTransportProxy)
    {
      _commandTransportProxy = commandTransportProxy;
    }
    
    /// <summary>
    /// A non-null proxy instance selects the service path; without it, only a User request produces
    /// content.
    /// </summary>
    private bool IsServiceHandler => _commandTransportProxy.Instance != null;
    
    public TokenCommandResult Execute(ITokenCommandHandlerContext context)
    {
      // The command must be a ReadCertificateObjectsCommand; otherwise command is null and the log
      // call, which reads Store, throws.
      var command = context.Command as ReadCertificateObjectsCommand;
      Log.DebugFormat("Executing DeleteCertificateObjectsHandler for {0}-store", (CertificateObjectStore)command.Store);
      var commandResult = new ReadCertificateObjectsCommandResult();
      var errors = new List<string>();

      if (IsServiceHandler)
      {
        // Store is compared for equality, not as a bit mask, so each command reads exactly one
        // store; an unrecognised value leaves InstalledCertificateObjectContents unset.
        if (command.Store == (int)CertificateObjectStore.Machine)
        {
          commandResult.InstalledCertificateObjectContents = GetCertificatesFromStore(CertificateObjectStore.Machine, command.NewCertificateObjects, errors);
        }
        else if (command.Store == (int)CertificateObjectStore.User)
        {
          var agentResult = ((ReadCertificateObjectsCommandResult)_commandTransportProxy.Instance.ExecuteWorkstationCommand(command, TimeSpan.FromMinutes(command.SyncUserCertificatesAgentWaitTimeout)));
          
          // When no reply arrives, the result still carries an empty array, repeats the user name
          // from the command and sets the timeout flag.
          if (agentResult == null || agentResult.InstalledCertificateObjectContents == null)
          {
            Log.Warn("User agent has not responded within the specified interval");
            
            commandResult.InstalledCertificateObjectContents = new InstalledCertificateObjectContent[0];
            commandResult.UserName = command.UserName;
            commandResult.ClientAgentTimeout = true;
          }
          else
          {
            commandResult.UserName = agentResult.UserName;
            commandResult.InstalledCertificateObjectContents = agentResult.InstalledCertificateObjectContents;
            
            if (agentResult.Errors != null)
              errors.AddRange(agentResult.Errors);
          }
        }
        else if (command.Store == (int)CertificateObjectStore.File)
        {
          // The file result is labelled with the name of the account running this process.
          commandResult.UserName = Environment.UserName;
          commandResult.InstalledCertificateObjectContents = GetCertificatesFromFile(command.SyncFileCertificatesPaths, command.SyncFileCertificatesIncludeSubPaths, command.NewCertificateObjects, errors);
        }
      }
      else if (command.Store == (int) CertificateObjectStore.User)
        commandResult.InstalledCertificateObjectContents = GetCertificatesFromStore(CertificateObjectStore.User, command.NewCertificateObjects, errors);

      commandResult.Errors = errors.Any() ? errors : null;
      
      return commandResult;
    }
    
    private List<InstalledCertificateObjectContent> GetCertificatesFromStore(CertificateObjectStore certificateObjectStore, ICollection<ReadCertificateObject> newCertificateObjects, List<string> errors)
    {
      var location = certificateObjectStore == CertificateObjectStore.Machine ? StoreLocation.LocalMachine : StoreLocation.CurrentUser;

      Log.DebugFormat("Opening {0}-store", location);

      var installedCertificateContentList = new List<InstalledCertificateObjectContent>();
      
      // A null or empty request list returns an empty list without opening the store.
      if (newCertificateObjects != null && newCertificateObjects.Any())
      {
        var store = new X509Store(StoreName.My, location);
        store.Open(OpenFlags.ReadOnly);

        foreach (var newCertificateObject in newCertificateObjects)
        {
          // validOnly is false, so certificates match whether or not they pass validation.
          var foundCertificates = store.Certificates.Find(X509FindType.FindByThumbprint, newCertificateObject.Thumbprint, false);

          // Only a single match counts: zero matches, or several certificates sharing the
          // thumbprint, are logged as not found and skipped, so the result can be shorter than the
          // request.
          if (foundCertificates != null && foundCertificates.Count == 1)
          {
            Log.DebugFormat("Reading certificate {0} content", newCertificateObject.Thumbprint);
            var certificate = foundCertificates[0];

            if (certificate != null)
            {
              installedCertificateContentList.Add(new InstalledCertificateObjectContent
              {
                Store = (int)certificateObjectStore,
                Thumbprint = certificate.Thumbprint,
                Body = certificate.RawData,
                UserName = certificateObjectStore == CertificateObjectStore.User ? Environment.UserName : null, 
                HasPrivateKey = certificate.HasPrivateKey 
              });
            }
          }
          else
          {
            Log.WarnFormat("Certificate {0} content was not found", newCertificateObject.Thumbprint);
          }
        }

        store.Close();
      }

      return installedCertificateContentList;
    }

    private ICollection<InstalledCertificateObjectContent> GetCertificatesFromFile(
      string paths, 
      bool includeSubPaths, 
      ICollection<ReadCertificateObject> newCertificateObjects, 
      List<string> errors)
    {
      Log.Debug("Opening File-store");

      var installedCertificateContentList = new List<InstalledCertificateObjectContent>();

      // Unlike the store path, this needs a non-null request list, since ToList throws on null;
      // the requested objects are passed to the helper as ICertificateObjectIdentifier entries.
      var fileCertificates = FileCertificateHelper.GetFileCertificates(Log, paths, includeSubPaths, errors, newCertificateObjects.ToList<ICertificateObjectIdentifier>());

      foreach (var fileCertificate in fileCertificates)
      {
        Log.DebugFormat("Reading certificate {0} from file {1}", fileCertificate.Certificate.Thumbprint, fileCertificate.File);
        // File entries carry the path they were loaded from, and no user name.
        installedCertificateContentList.Add(new InstalledCertificateObjectContent
        {
          Store = (int)CertificateObjectStore.File,
          Thumbprint = fileCertificate.Certificate.Thumbprint,
          File = fileCertificate.File,
          Body = fileCertificate.Certificate.RawData,
          HasPrivateKey = fileCertificate.Certificate.HasPrivateKey
        });
      }

      return installedCertificateContentList;
    }

    public Type SupportedCommandType => _supportedCommandType;
  }
}
