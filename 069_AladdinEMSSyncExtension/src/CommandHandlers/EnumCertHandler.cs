/*
 * Handles a certificate-enumeration command. It reads the certificates the crypto service reports
 * for the token and provider, and returns them in an EnumCertCommandResult tagged with the
 * connector and profile. For user-store tokens the list is narrowed to certificates whose
 * thumbprint is also present in the current user's personal X509 store, which is opened read-only.
 * Any exception becomes an ErrorReadTokenCommandResult with the message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Common.UserStoreSyncStubs;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Crypto;
using SYRERIX.Common.Tracing;

namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
    public class EnumCertHandler : TokenCommandHandlerBase, ITokenCommandHandler
    {
        /// <summary>
        /// Set in the constructor to the EnumCertCommand type and returned by SupportedCommandType.
        /// </summary>
        private readonly Type m_SupportedCommandType;

        public EnumCertHandler()
        {
            m_SupportedCommandType = typeof(EnumCertCommand);
        }

        public TokenCommandResult Execute(ITokenCommandHandlerContext context)
        {
            TokenCommandResult result = null;

            var command = context.Command as EnumCertCommand;
            
            try
            {
                IPhysicalToken token = GetToken(context.TokenService, context.CryptoService, command.TokenId);
                ITokenCertificate[] certs = context.CryptoService.EnumerateCertificates(token, command.ProviderId);
                List<ITokenCertificate> certList = new List<ITokenCertificate>();
                // Filtering runs only for a user-store token that returned at least one
                // certificate; in every other case the full list passes through unchanged.
                if (UserStoreSyncHelper.IsUserStore(command.TokenId) && certs != null && certs.Length > 0)
                {
                    var store = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
                    store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadOnly);
                    foreach (ITokenCertificate ORcert in certs)
                    {
                        // Each certificate is looked up by thumbprint with validOnly set to false,
                        // so expired or untrusted store entries still count as present.
                        System.Security.Cryptography.X509Certificates.X509Certificate2Collection certCollection = store.Certificates.Find(
                    System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint,
                    ORcert.Thumbprint,
                    false);
                        if (certCollection != null)
                        {
                            if (certCollection.Count > 0)
                            {
                                // The token's own certificate object is kept. For example, three
                                // token certificates with two found in the store give a list of
                                // two.
                                certList.Add(ORcert);
                            }
                        }
                    }
                    store.Close();
                }
                else
                    certList = certs.ToList();

                result = new EnumCertCommandResult()
                {
                    ConnectorId = command.ConnectorId,
                    TokenCertificates = certList.Cast<TokenCertificate>().ToArray(),
                    ProfileId = command.ProfileId
                };
            }
            catch (Exception x)
            {
                // Unlike the success result, this carries the token id and command but no profile
                // id.
                result = new ErrorReadTokenCommandResult()
                {
                    ConnectorId = command.ConnectorId,
                    TokenId = command.TokenId,
                    Command = command,
                    ErrorInfo = x.Message
                };
            }

            return result;
        }
        public Type SupportedCommandType => m_SupportedCommandType;
    }
}
