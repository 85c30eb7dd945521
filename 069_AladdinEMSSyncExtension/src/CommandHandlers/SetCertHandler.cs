/*
 * Writes an issued certificate response into a token container for a sync command and returns the
 * stored certificate, or an error result if anything throws. The crypto service sets the
 * certificate against the command's provider, container, key spec and key id. For user-store
 * tokens, a non-null certificate is also added to the current user's personal store unless one
 * with the same thumbprint is already there. Failures are caught and returned with the command's
 * identifiers and the exception message.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UserStoreSyncStubs;
using SYRERIX.Common.Tracing;

namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
    public class SetCertHandler : TokenCommandHandlerBase, ITokenCommandHandler
    {
        private readonly Type m_SupportedCommandType;

        [Trace(Include = Member.All)]
        public SetCertHandler()
        {
            m_SupportedCommandType = typeof(SetCertCommand);
        }

        [Trace(Include = Member.All)]
        public TokenCommandResult Execute(ITokenCommandHandlerContext context)
        {
            TokenCommandResult res;
            var setCertCommand = context.Command as SetCertCommand;

            try
            {
                ITokenCertificate cert = null;

                IPhysicalToken token = GetToken(context.TokenService, context.CryptoService, setCertCommand.TokenId);

                // Unlike the backup import, a null certificate here is not raised as an error; it
                // skips the store copy and reaches the result as null.
                cert = context.CryptoService.SetCertificate(
                    token,
                    setCertCommand.ProviderId, 
                    setCertCommand.ContainerName,
                    setCertCommand.KeySpec,
                    setCertCommand.KeyId,
                    setCertCommand.SetDefaultContainer,
                    setCertCommand.CertResponse);

                if (UserStoreSyncHelper.IsUserStore(setCertCommand.TokenId) && cert != null)
                {
                    X509Certificate2 x509 = new X509Certificate2(cert.Body);
                    X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                    store.Open(OpenFlags.ReadWrite);
                    // Matching uses validOnly false, so any existing certificate with this
                    // thumbprint, valid or not, prevents a duplicate add.
                    var certs = store.Certificates.Find(X509FindType.FindByThumbprint, x509.Thumbprint, false);

                    if (certs != null && certs.Count == 0)
                    {
                        store.Add(x509);
                    }
                    store.Close();
                }
                

                // The cast needs the service to return a TokenCertificate; any other
                // ITokenCertificate implementation throws InvalidCastException, which the catch
                // turns into an error result.
                res = new SetCertCommandResult()
                {
                    ConnectorId = setCertCommand.ConnectorId,
                    TokenId = setCertCommand.TokenId,
                    TokenObjectInternalId = setCertCommand.TokenObjectInternalId,
                    TokenCertificate = (TokenCertificate)cert
                };

                return res;
            }
            catch (Exception ex)
            {
                // The failed command and its identifiers travel back with the exception message,
                // so the caller can tell which request failed.
                var errCommandResult = new ErrorSyncCommandResult() { Command = setCertCommand };
                errCommandResult.ConnectorId = setCertCommand.ConnectorId;
                errCommandResult.TokenId = setCertCommand.TokenId;
                errCommandResult.TokenObjectInternalId = setCertCommand.TokenObjectInternalId;
                errCommandResult.ErrorInfo = ex.Message;

                res = errCommandResult;
                return res;
            }
        }

        [Trace(Include = Member.All)]
        public Type SupportedCommandType { get { return m_SupportedCommandType; } }
    }
}
