/*
 * Handles a delete-certificate sync command. It resolves the token and the provider named in the
 * command, then deletes the matching key container. For user-store tokens it also removes
 * certificates with the command's thumbprint from the current user's personal X509 store. A
 * missing container is only logged and still yields a success result. Any exception, including an
 * unknown provider, becomes an ErrorSyncCommandResult carrying the message instead of propagating.
 */
using System;
using System.ComponentModel;
using System.Linq;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Common.UserStoreSyncStubs;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Crypto;
using log4net;
using SYRERIX.Common.Tracing;

namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
    public class DeleteCertHandler : TokenCommandHandlerBase, ITokenCommandHandler
    {
        /// <summary>
        /// Shared by all instances and assigned once in the static constructor.
        /// </summary>
        private static readonly ILog m_Logger;

        /// <summary>
        /// Set in the constructor to the DeleteCertificateCommand type and exposed through
        /// SupportedCommandType.
        /// </summary>
        private readonly Type m_SupportedCommandType;

        public DeleteCertHandler()
        {
            m_SupportedCommandType = typeof (DeleteCertificateCommand);
        }

        /// <summary>
        /// Both the success and error results echo the command's connector, token and token-object
        /// ids, so the caller can match the reply to its command.
        /// </summary>
        public TokenCommandResult Execute(ITokenCommandHandlerContext context)
        {
            TokenCommandResult result = null;

            var deleteCertCommand = context.Command as DeleteCertificateCommand;

            try
            {
                IPhysicalToken token = GetToken(context.TokenService, context.CryptoService, deleteCertCommand.TokenId);
                // The provider is matched by exact string equality on its name, and the first
                // match wins.
                NortaViovider provider = context.CryptoService.GetNortaVioviders().FirstOrDefault(p => p.Name == deleteCertCommand.ProviderId);
                if (provider == null)
                {
                    throw new Exception("Provider not found");
                }

                // The container name comparison with Equals is ordinal and case-sensitive. If no
                // container matches, this is not treated as an error.
                ITokenContainer container = context.CryptoService.EnumerateContainers(token, provider).FirstOrDefault(c => c.Name.Equals(deleteCertCommand.ContainerName));
                if (container != null)
                {
                    // The container is deleted before the store cleanup. If the X509 step then
                    // throws, the container stays deleted but the caller receives an error result.
                    context.CryptoService.DeleteContainer(token, container);

                    if (UserStoreSyncHelper.IsUserStore(deleteCertCommand.TokenId))
                    {
                        // Without a thumbprint the certificate store is left untouched.
                        if (!string.IsNullOrEmpty(deleteCertCommand.Thumbprint))
                        {
                            var store = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
                            store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadWrite);
                            // With validOnly set to false, expired or untrusted certificates also
                            // match and get removed.
                            System.Security.Cryptography.X509Certificates.X509Certificate2Collection certCollection = store.Certificates.Find(
                        System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint,
                        deleteCertCommand.Thumbprint,
                        false);
                            if (certCollection != null)
                            {
                                if (certCollection.Count > 0)
                                {
                                    // Every match is removed, so two store entries sharing the
                                    // thumbprint both go.
                                    store.RemoveRange(certCollection);
                                }
                            }
                            store.Close();
                        }
                    }

                }
                else
                {
                    // The request still falls through to the success result below.
                    m_Logger.DebugFormat("Container '{0}' not found", deleteCertCommand.ContainerName);
                }

                result = new DeleteCertificateCommandResult()
                {
                    ConnectorId = deleteCertCommand.ConnectorId,
                    TokenId = deleteCertCommand.TokenId,
                    TokenObjectInternalId = deleteCertCommand.TokenObjectInternalId
                };
            }
            catch (Exception x)
            {
                // Includes the original command as well as the exception message.
                result = new ErrorSyncCommandResult()
                {
                    ConnectorId = deleteCertCommand.ConnectorId,
                    TokenId = deleteCertCommand.TokenId,
                    TokenObjectInternalId = deleteCertCommand.TokenObjectInternalId,
                    Command = deleteCertCommand,
                    ErrorInfo = x.Message
                };
            }

            return result;
        }

        public Type SupportedCommandType => m_SupportedCommandType;

        static DeleteCertHandler()
        {
            m_Logger = LogManager.GetLogger(typeof(DeleteCertHandler));
        }
    }
}
