/*
 * Restores a key pair and certificate from a backup onto a token for a sync command, and reports
 * the outcome as a result object rather than throwing. For user-store tokens it first deletes any
 * existing container with the requested name under the named provider. It then imports the backup
 * and copies the restored certificate into the current user's personal store unless a copy with
 * that thumbprint is already there. Any exception along the way, including a missing provider or
 * an import that yields no certificate, becomes an error result carrying the command's identifiers
 * and the exception message.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UserStoreSyncStubs;
using SYRERIX.Common.Tracing;
using Messages = Aladdin.EMS.SyncExtension.Localization.Messages;

namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
    public class ImportCertBackupHandler : TokenCommandHandlerBase, ITokenCommandHandler
    {
        /// <summary>
        /// Set once in the constructor and exposed through SupportedCommandType, which names the
        /// one command type this handler accepts.
        /// </summary>
        private readonly Type m_SupportedCommandType;

        [Trace(Include = Member.All)]
        public ImportCertBackupHandler()
        {
            m_SupportedCommandType = typeof (ImportCertBackupCommand);
        }

        [Trace(Include = Member.All)]
        public TokenCommandResult Execute(ITokenCommandHandlerContext context)
        {
            TokenCommandResult res;
            var importCertBackupCommand = context.Command as ImportCertBackupCommand;
            
            try
            {
                ITokenCertificate cert = null;

                // The token is resolved before any branch because both the container cleanup and
                // the import act on it.
                IPhysicalToken token = GetToken(context.TokenService, context.CryptoService, importCertBackupCommand.TokenId);

                if(UserStoreSyncHelper.IsUserStore(importCertBackupCommand.TokenId))
                {
                    // Providers are matched by exact Name against ProviderId and the first match
                    // wins; no match aborts the command through the catch block as an error
                    // result.
                    var provider = context.CryptoService.GetNortaVioviders().FirstOrDefault(p => p.Name == importCertBackupCommand.ProviderId);
                    if (provider == null)
                        throw new Exception("Provider not found");

                    // This clears a container with the requested name before the import writes
                    // into that name; when none matches, nothing is deleted and the import goes
                    // ahead.
                    var container = context.CryptoService.EnumerateContainers(token, provider).FirstOrDefault(c=>c.Name.Equals(importCertBackupCommand.ContainerName));
                    if (container != null)
                    {
                        context.CryptoService.DeleteContainer(token, container);
                    }
                }

                cert = context.CryptoService.ImportCertificateBackup(token, 
                    importCertBackupCommand.KeySpec,
                    importCertBackupCommand.KeysBackup,
                    importCertBackupCommand.CertBody, 
                    importCertBackupCommand.ProviderId, 
                    importCertBackupCommand.ContainerName,
                    importCertBackupCommand.BackupPassword,
                    importCertBackupCommand.SetDefaultContainer);
                // A null certificate is raised as an exception so that it reaches the catch block
                // and is reported as an error, not as a success with no KeyId.
                if(cert == null)
                {
                    throw new Exception(Messages.ImportCertBackupHandler_NoCertificateAfterRestore);
                }

                if (UserStoreSyncHelper.IsUserStore(importCertBackupCommand.TokenId) && cert != null)
                {
                    X509Certificate2 x509 = new X509Certificate2(cert.Body);
                    X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                    store.Open(OpenFlags.ReadWrite);
                    // The lookup by thumbprint uses validOnly false, so an expired or untrusted
                    // copy still counts as present and the certificate is not added a second time.
                    var certs = store.Certificates.Find(X509FindType.FindByThumbprint, x509.Thumbprint, false);

                    if (certs != null && certs.Count == 0)
                    {
                        store.Add(x509);
                    }
                    store.Close();
                }

                // The success result echoes the command's identifiers plus the KeyId of the
                // restored certificate, so the caller can match it to the request.
                res = new ImportCertBackupCommandResult()
                          {
                              ConnectorId = importCertBackupCommand.ConnectorId,
                              TokenId = importCertBackupCommand.TokenId,
                              TokenObjectInternalId = importCertBackupCommand.TokenObjectInternalId,
                              KeyId = cert.KeyId
                          };

                return res;
            }
            catch(Exception ex)
            {
                // The failed command itself is attached alongside its identifiers, and only the
                // exception message is kept as ErrorInfo.
                var errCommandResult = new ErrorSyncCommandResult() {Command = importCertBackupCommand};
                errCommandResult.ConnectorId = importCertBackupCommand.ConnectorId;
                errCommandResult.TokenId = importCertBackupCommand.TokenId;
                errCommandResult.TokenObjectInternalId = importCertBackupCommand.TokenObjectInternalId;
                errCommandResult.ErrorInfo = ex.Message;

                res = errCommandResult;
                return res;
            }
        }

        [Trace(Include = Member.All)]
        public Type SupportedCommandType { get { return m_SupportedCommandType; } }
    }
}
