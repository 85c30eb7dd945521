/*
 * Builds a certificate request on a token for a CreateCertRequestCommand and optionally signs it
 * before returning it. Execute takes the command from the handler context, gets the token through
 * the inherited GetToken helper, and has the context's crypto service produce the request body. If
 * the command carries a signing object, ClientSigner replaces that body with a signed one. Any
 * exception is logged and returned as an ErrorSyncCommandResult instead of being thrown.
 */
using System;
using System.Diagnostics;
using System.Security.Authentication;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Common.UI.Certificate;
using SYRERIX.Common.Tracing;
using log4net;

namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
    public class CreateCertRequestHandler : TokenCommandHandlerBase, ITokenCommandHandler
    {
        /// <summary>
        /// Shared by all instances and set once in the static constructor, so every handler writes
        /// to the same logger.
        /// </summary>
        private static readonly ILog m_Logger;
        readonly Type m_SupportedCommandType;

        [Trace]
        static CreateCertRequestHandler()
        {
            m_Logger = LogManager.GetLogger(typeof(CreateCertRequestHandler));
        }

        [Trace]
        public CreateCertRequestHandler()
        {
            // Fixed at construction and only read back through SupportedCommandType.
            m_SupportedCommandType = typeof(CreateCertRequestCommand);
        }

        [Trace]
        public TokenCommandResult Execute(ITokenCommandHandlerContext context)
        {
            // The 'as' cast gives null rather than throwing when the context holds a different
            // command type.
            var createCertRequestCommand = context.Command as CreateCertRequestCommand;
            try
            {
                var token = GetToken(context.TokenService, context.CryptoService, createCertRequestCommand.TokenId);
                // Writes the provider, container and key identifiers to the console before the
                // request is created.
                Console.WriteLine("\r\nProvId: {0}\r\nContName: {1}\r\nKeyId: {2}\r\n", createCertRequestCommand.ProviderId, createCertRequestCommand.ContainerName,createCertRequestCommand.KeyId);
                var requestBody = (string) null;
                // All of the request's inputs come straight from the command; the token is the one
                // resolved for the command's TokenId.
                requestBody = context.CryptoService.CreateCertRequest(token, createCertRequestCommand.ProviderId,
                                createCertRequestCommand.ContainerName, createCertRequestCommand.KeySpec,
                                createCertRequestCommand.KeyId,
                                createCertRequestCommand.Subject, createCertRequestCommand.Extensions);
               // Signing is optional: without a signing object the unsigned request body is
               // returned as is.
               if(createCertRequestCommand.SignCryptographicObject != null)
               {
                   // The signed result replaces the unsigned body, so only one form of the request
                   // reaches the result.
                   requestBody = new ClientSigner(context).SignCertRequest(requestBody, createCertRequestCommand.SignCryptographicObject, createCertRequestCommand.ProfileName);   
               }

                // Echoes the command's connector, token, object and key identifiers so the caller
                // can match the request body to what it asked for.
                return new CreateCertRequestCommandResult
                {
                    ConnectorId = createCertRequestCommand.ConnectorId,
                    TokenId = createCertRequestCommand.TokenId,
                    RequestBody = requestBody,
                    TokenObjectInternalId = createCertRequestCommand.TokenObjectInternalId,
                    KeyId = createCertRequestCommand.KeyId,
                    ContainerName = createCertRequestCommand.ContainerName,
                    ProviderId = createCertRequestCommand.ProviderId
                };
            }
            catch (Exception ex)
            {
                // Anything thrown inside the try, including failures from GetToken, the crypto
                // service or signing, ends up here and becomes an error result with only the
                // exception message.
                m_Logger.Error("Error at CreateCertRequestHandler", ex);
                return new ErrorSyncCommandResult
                {
                    Command = createCertRequestCommand,
                    ConnectorId = createCertRequestCommand.ConnectorId,
                    TokenId = createCertRequestCommand.TokenId,
                    TokenObjectInternalId = createCertRequestCommand.TokenObjectInternalId,
                    ErrorInfo = ex.Message
                };
            }
        }
        public Type SupportedCommandType
        {
            [DebuggerStepThrough]
            [Trace]
            get { return m_SupportedCommandType; }
        }
    }

}
