/*
 * Deletes certificates named by thumbprint either from the Windows "My" store of the machine or
 * current user, or as certificate files found under configured folders. Execute picks a branch
 * from command.Store and from whether the transport proxy has an Instance. With an Instance it
 * handles Machine and File itself and forwards User-store commands through the proxy, waiting for
 * the reply. Without one it handles only the User store, in the current user's context. Both
 * helpers return one result entry per outcome and share an errors list that Execute turns into
 * null when it stays empty.
 */
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using Aladdin.EMS.SyncExtension.Workstation.Certificates;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Aladdin.EMS.SyncExtension.Workstation.CommandHandlers
{
    /// <summary>
    /// Serves only DeleteCertificateObjectsCommand, as reported by SupportedCommandType, and does
    /// its work in one of two roles depending on the transport proxy.
    /// </summary>
    public class DeleteCertificateObjectsHandler : ITokenCommandHandler
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DeleteCertificateObjectsHandler));
        /// <summary>
        /// Source of the Instance used both to decide the role and to forward User-store commands
        /// to the per-user agent.
        /// </summary>
        private IWorkstationCommandTransportProxy _commandTransportProxy;
        private readonly Type _supportedCommandType = typeof(DeleteCertificateObjectsCommand);
        public DeleteCertificateObjectsHandler(IWorkstationCommandTransportProxy commandTransportProxy)
        {
            _commandTransportProxy = commandTransportProxy;
        }

        public Type SupportedCommandType
        {
            get { return _supportedCommandType; }
        }

        /// <summary>
        /// True when the proxy exposes an Instance. Execute then acts as the service side, and
        /// otherwise as the agent running in a user session.
        /// </summary>
        private bool IsServiceHandler
        {
            get { return _commandTransportProxy.Instance != null; }
        }

        public TokenCommandResult Execute(ITokenCommandHandlerContext context)
        {
            // The as-cast yields null for any other command type, and command.Store on the next
            // line would then throw.
            var command = context.Command as DeleteCertificateObjectsCommand;
            Log.DebugFormat("Executing DeleteCertificateObjectsHandler for {0}-store", (CertificateObjectStore)command.Store);
            var commandResult = new DeleteCertificateObjectsCommandResult();
            var errors = new List<string>();
            if (IsServiceHandler)
            {
                if (command.Store == (int)CertificateObjectStore.Machine)
                {
                    commandResult.DeleteCertificateObjectResults = DeleteCertificatesFromStore(CertificateObjectStore.Machine, command.DeletedCertificateObjects, errors);
                }
                else if (command.Store == (int)CertificateObjectStore.User)
                {
                    // The wait is command.SyncUserCertificatesAgentWaitTimeout read as minutes, so
                    // a value of 5 waits up to five minutes for the user agent's reply.
                    var result = (DeleteCertificateObjectsCommandResult)_commandTransportProxy.Instance.ExecuteWorkstationCommand(command, TimeSpan.FromMinutes(command.SyncUserCertificatesAgentWaitTimeout));
                    // A null reply is treated as the agent not answering in time.
                    if (result == null)
                    {
                        Log.Warn("User agent has not responded within the specified interval");
                        // An empty result array plus ClientAgentTimeout lets the caller tell a
                        // timeout apart from a user with nothing to delete. The requested UserName
                        // is echoed back because none came from the agent.
                        commandResult.DeleteCertificateObjectResults = new DeleteCertificateObjectResult[0];
                        commandResult.UserName = command.UserName;
                        commandResult.ClientAgentTimeout = true;
                    }
                    else
                    {
                        commandResult.UserName = result.UserName;
                        commandResult.DeleteCertificateObjectResults = result.DeleteCertificateObjectResults;
                        if (result.Errors != null)
                        {
                            // Errors reported by the agent are merged with any collected on this
                            // side.
                            errors.AddRange(result.Errors);
                        }
                    }
                }
                else if (command.Store == (int)CertificateObjectStore.File)
                {
                    commandResult.DeleteCertificateObjectResults = DeleteCertificatesFromFile(command.SyncFileCertificatesPaths, command.SyncFileCertificatesIncludeSubPaths, command.DeletedCertificateObjects, errors);
                }
            }
            else
            {
                // In the agent role only the User store is handled. Any other store, or an unknown
                // store in the service role, leaves DeleteCertificateObjectResults null.
                if (command.Store == (int)CertificateObjectStore.User)
                {
                    commandResult.UserName = Environment.UserName;
                    commandResult.DeleteCertificateObjectResults = DeleteCertificatesFromStore(CertificateObjectStore.User, command.DeletedCertificateObjects, errors);
                }
            }

            // An empty error list is sent as null, so consumers see either null or a non-empty
            // list.
            commandResult.Errors = errors.Any() ? errors : null;

            return commandResult;
        }

        /// <summary>
        /// Any store value other than Machine maps to CurrentUser. A null or empty request returns
        /// an empty list without opening the store. Otherwise each identifier yields exactly one
        /// result: Deleted, NotFound or Error. The errors parameter is not written here.
        /// </summary>
        private ICollection<DeleteCertificateObjectResult> DeleteCertificatesFromStore(CertificateObjectStore certificateObjectStore, ICollection<DeleteCertificateObject> deletedCertificateObjects, List<string> errors)
        {
            var store = certificateObjectStore == CertificateObjectStore.Machine ? StoreLocation.LocalMachine : StoreLocation.CurrentUser;
            var deleteCertificateResults = new List<DeleteCertificateObjectResult>();
            if (deletedCertificateObjects != null && deletedCertificateObjects.Any())
            {

                Log.DebugFormat("Opening {0}-store", store);
                // UserName is stamped on results only for the user store and stays null for
                // machine-store results.
                string userName = certificateObjectStore == CertificateObjectStore.User ? Environment.UserName : null;
                var certStore = new X509Store(StoreName.My, store);
                // Write access is needed for RemoveRange. Open sits outside the per-item try, so a
                // failure to open propagates out of Execute.
                certStore.Open(OpenFlags.ReadWrite);
                foreach (var certificateObject in deletedCertificateObjects)
                {
                    try
                    {
                        // validOnly is false, so expired or untrusted certificates with the
                        // thumbprint are matched too.
                        var certificateCollection = certStore.Certificates.Find(X509FindType.FindByThumbprint, certificateObject.Thumbprint, false);
                        if (certificateCollection != null && certificateCollection.Count > 0)
                        {
                            Log.DebugFormat("Deleting certificate {0}", certificateObject.Thumbprint);
                            // All matches are removed together and reported as one Deleted result
                            // for the identifier.
                            certStore.RemoveRange(certificateCollection);
                            deleteCertificateResults.Add(new DeleteCertificateObjectResult(certificateObject, DeleteCertificateObjectStatus.Deleted) { UserName = userName });
                        }
                        else
                        {
                            Log.WarnFormat("Certificate {0} was not found", certificateObject.Thumbprint);
                            deleteCertificateResults.Add(new DeleteCertificateObjectResult(certificateObject, DeleteCertificateObjectStatus.NotFound) { UserName = userName });
                        }
                    }
                    catch (Exception exc)
                    {
                        Log.ErrorFormat("Error while deleting certificate {0}", certificateObject.Thumbprint);
                        Log.Error(exc);
                        deleteCertificateResults.Add(new DeleteCertificateObjectResult(certificateObject, DeleteCertificateObjectStatus.Error, exc) { UserName = userName });
                    }
                }
                // Reached whenever Open succeeded, because every per-certificate exception is
                // caught inside the loop.
                certStore.Close();
            }
            return deleteCertificateResults;
        }
        /// <summary>
        /// A null request returns an empty list. FileCertificateHelper scans the given paths,
        /// recursing when includeSubPaths is set, for certificates matching the identifiers, and
        /// may add to errors. Each identifier then yields one result per matched file, or a single
        /// NotFound.
        /// </summary>
        private ICollection<DeleteCertificateObjectResult> DeleteCertificatesFromFile(string paths, bool includeSubPaths, ICollection<DeleteCertificateObject> deletedCertificateObjects, List<string> errors)
        {
            var deleteCertificateResults = new List<DeleteCertificateObjectResult>();

            if (deletedCertificateObjects != null)
            {
                Log.Debug("Opening File-store");
                var fileCertificates = FileCertificateHelper.GetFileCertificates(Log, paths, includeSubPaths, errors, deletedCertificateObjects.ToList<ICertificateObjectIdentifier>());
                foreach (var deletedCertificateObject in deletedCertificateObjects)
                {
                    // Both thumbprint and file path must match, ignoring case. An identifier whose
                    // File is null never matches and is reported NotFound.
                    string[] filteredFiles = fileCertificates.Where(p => p.Thumbprint.Equals(deletedCertificateObject.Thumbprint, StringComparison.InvariantCultureIgnoreCase) && p.File.Equals(deletedCertificateObject.File, StringComparison.InvariantCultureIgnoreCase)).Select(p => p.File).ToArray();
                    if (filteredFiles.Any())
                    {
                        foreach (string file in filteredFiles)
                        {
                            try
                            {
                                // A file already gone, for example one removed for an earlier
                                // identifier naming the same path, is still reported as Deleted.
                                if (File.Exists(file))
                                {
                                    File.Delete(file);
                                }
                                Log.DebugFormat("Certificate {0} from file {1} has been deleted", deletedCertificateObject.Thumbprint, file);
                                deleteCertificateResults.Add(new DeleteCertificateObjectResult(deletedCertificateObject, DeleteCertificateObjectStatus.Deleted) { File = file });
                            }
                            catch (Exception exc)
                            {
                                Log.ErrorFormat("Error while deleting Certificate {0} from file {1}", deletedCertificateObject.Thumbprint, file);
                                Log.Error(exc);
                                deleteCertificateResults.Add(new DeleteCertificateObjectResult(deletedCertificateObject, DeleteCertificateObjectStatus.Error, exc) { File = file });
                            }
                        }
                    }
                    else
                    {
                        Log.WarnFormat("Certificate {0} was not found in the selected folders", deletedCertificateObject.Thumbprint);
                        deleteCertificateResults.Add(new DeleteCertificateObjectResult(deletedCertificateObject, DeleteCertificateObjectStatus.NotFound) { File = deletedCertificateObject.File });
                    }
                }
            }

            return deleteCertificateResults;
        }
    }
}
