/*
 * Lists the data objects held on a token for an EnumDataObjectCommand. Execute resolves the token
 * through the inherited GetToken helper and picks its first applet. It then asks the token service
 * for the data objects in that applet that match the command's Application and Label. The objects
 * are returned together with the token's serial number. Failures inside the try become an
 * ErrorReadTokenCommandResult carrying the exception message, and this handler does not log them.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Authentication;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Common.Tokens;
using Aladdin.EMS.SyncExtension.Localization;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;

namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
    public class EnumDataObjectHandler : BaseDataObjectCommandHandler, ITokenCommandHandler
    {
        readonly Type m_SupportedCommandType;

        [Trace]
        public EnumDataObjectHandler()
        {
            m_SupportedCommandType = typeof(EnumDataObjectCommand);
        }

        [Trace]
        public TokenCommandResult Execute(ITokenCommandHandlerContext context)
        {
            var enumDataObjectCommand = context.Command as EnumDataObjectCommand;
            // Called before the try block, so anything it throws is not turned into an error
            // result by the catch below.
            Helpers.CheckNull(enumDataObjectCommand, "enumDataObjectCommand");
            try
            {
                var token = GetToken(context.TokenService, context.CryptoService, enumDataObjectCommand.TokenId);
                // Only the first applet is searched; data objects in any other applet are not
                // listed.
                var tokenApplet = token.Applets.FirstOrDefault();
                // A token with no applets raises the localized message, which the catch turns into
                // the error result's ErrorInfo.
                if (tokenApplet == null)
                    throw new Exception(Messages.CRUDDataObjectHandler_NoApplets);

                var dataObjects = context.TokenService.EnumerateDataObjects(token, tokenApplet.AppletId,
                    new TokenDataObjectSearch
                    {
                        Application = enumDataObjectCommand.Application,
                        Label = enumDataObjectCommand.Label
                    });

                return new EnumDataObjectCommandResult
                {
                    ConnectorId = enumDataObjectCommand.ConnectorId,
                    TokenDataObjects = dataObjects,
                    ProfileId = enumDataObjectCommand.ProfileId,
                    TokenId = enumDataObjectCommand.TokenId,
                    SerialNumber = GetSerialNumber(token)
                };
            }
            catch (Exception ex)
            {
                return new ErrorReadTokenCommandResult{Command = enumDataObjectCommand,
                    ConnectorId = enumDataObjectCommand.ConnectorId, TokenId = enumDataObjectCommand.TokenId, ErrorInfo = ex.Message};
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
