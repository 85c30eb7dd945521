/*
 * Deletes a data object from a token for a sync command. It resolves the token through the token
 * and crypto services, takes the token's first applet, and asks the token service to delete the
 * object that matches the command's application and label in that applet. Success returns the
 * command identifiers plus the token's serial number. Any exception, including a token with no
 * applets, becomes an ErrorSyncCommandResult that carries the exception message.
 */
using System;
using System.Linq;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Common.Tokens;
using Aladdin.EMS.SyncExtension.Localization;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using log4net;

namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
  public class DeleteDataObjectHandler : BaseDataObjectCommandHandler, ITokenCommandHandler
  {
    static readonly ILog m_Logger = LogManager.GetLogger(typeof(DeleteDataObjectHandler));

    /// <summary>
    /// Set once in the constructor and exposed unchanged through SupportedCommandType.
    /// </summary>
    readonly Type m_SupportedCommandType;

    public DeleteDataObjectHandler()
    {
      m_SupportedCommandType = typeof (DeleteDataObjectCommand);
    }

    [Trace]
    public TokenCommandResult Execute(ITokenCommandHandlerContext context)
    {
      var deleteDataObjectCommand = context.Command as DeleteDataObjectCommand;
      // Checked before the try because the catch block reads identifiers from the command.
      Helpers.CheckNull(deleteDataObjectCommand, "deleteDataObjectCommand");

      try
      {
        var token = GetToken(context.TokenService, context.CryptoService, deleteDataObjectCommand.TokenId);

        // Only the first applet is searched; objects in any other applet are left untouched.
        var applet = token.Applets.FirstOrDefault();
        if (applet == null)
        {
          // Thrown inside the try, so a token without applets ends as an error result carrying
          // this localized message.
          throw new Exception(Messages.CRUDDataObjectHandler_NoApplets);
        }

        context.TokenService.DeleteDataObject(token, applet.AppletId, new TokenDataObjectSearch {Application = deleteDataObjectCommand.Application, Label = deleteDataObjectCommand.Label});

        return new DeleteDataObjectCommandResult
          {
            ConnectorId = deleteDataObjectCommand.ConnectorId,
            TokenId = deleteDataObjectCommand.TokenId,
            TokenObjectInternalId = deleteDataObjectCommand.TokenObjectInternalId,
            SerialNumber = GetSerialNumber(token),
          };

      }
      catch (Exception ex)
      {
        return new ErrorSyncCommandResult
        {
          Command = deleteDataObjectCommand,
          ConnectorId = deleteDataObjectCommand.ConnectorId,
          ErrorInfo = ex.Message,
          TokenId = deleteDataObjectCommand.TokenId,
          TokenObjectInternalId = deleteDataObjectCommand.TokenObjectInternalId
        };
      }
    }

    public Type SupportedCommandType
    {
      [Trace, TraceOperationResult]
      get { return m_SupportedCommandType; }
    }
  }
}
