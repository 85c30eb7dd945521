/*
 * Removes a SecurLogon profile from a token at the server's request, but only when the token's
 * copy is not newer than the server's. The profile given in the command's Credentials is found on
 * the token by FileNameKey. If no profile matches, it is treated as already gone and a plain
 * result is returned. If the token copy has a later PasswordChangeDate, the delete is skipped and
 * TokenExistNewestProfile is set, so the newer token data is kept. Any exception, including a
 * command without Credentials, becomes an ErrorSyncCommandResult.
 */
using System;
using System.Linq;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Common.Tokens;
using Aladdin.EMS.SyncExtension.Localization;
using SYRERIX.Common;
using log4net;

namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
  public class DeleteSecurLogonDataCommandHandler : BaseSecurLogonDataCommandHandler
  {
    private static readonly ILog Logger = LogManager.GetLogger(typeof(DeleteSecurLogonDataCommandHandler));

    private readonly Type _supportedCommandType = typeof(DeleteSecurLogonDataCommand);

    public override Type SupportedCommandType
    {
      get { return _supportedCommandType; }
    }

    public override TokenCommandResult Execute(ITokenCommandHandlerContext context)
    {
      var command = context.Command as DeleteSecurLogonDataCommand;
      Helpers.CheckNull(command, "deleteSecurLogonDataCommand");

      try
      {
        var profile = command.Credentials;
        if (profile == null)
        {
          // Thrown inside the try, so a command without credentials yields an error result rather
          // than a silent success.
          throw new Exception(Messages.DeleteSecurLogonDataCommandHandler_NullSecurLogonProfileInCommand_Error);
        }

        // Built before the token is read so that every early return sends back the same
        // identifiers.
        var result = new DeleteSecurLogonDataCommandResult
        {
          ConnectorId = command.ConnectorId,
          TokenId = command.TokenId,
          TokenObjectInternalId = command.TokenObjectInternalId
        };

        //If present profile on command exec password change old profile
        //And delete need profile fileNameKey value
        var physicalToken = GetPhysicalToken(
          context.TokenService,
          command.TokenId);

        //Delete profile when exist on token
        var tokenProfiles = context.TokenService.EnumerateSecurLogonObject(physicalToken, false);
        Logger.DebugFormat("[DeleteSecurLogonDataCommandHandler] Token SecurLogon profiles count='{0}'", tokenProfiles.Length);
        // The first token profile whose FileNameKey equals the server profile's key is taken; no
        // other field is compared.
        var tokenProfile =
           tokenProfiles.FirstOrDefault(p => p.FileNameKey == profile.FileNameKey);

        if (tokenProfile == null)
        {
          Logger.DebugFormat("[DeleteSecurLogonDataCommandHandler] Profile not found on token by FileNameKey. Profile is '{0}'", profile);
          // With nothing to delete, the result is returned as a success with
          // TokenExistNewestProfile left false.
          return result;
        }

        // The comparison is strict: if the token date is later than the server date, the token
        // copy is kept. Equal dates fall through to deletion.
        if (tokenProfile.PasswordChangeDate > profile.PasswordChangeDate)
        {
          Logger.DebugFormat("[DeleteSecurLogonDataCommandHandler] Detect newest profile on token. TokenDate='{0}' ServerDate='{1}'", tokenProfile.PasswordChangeDate, profile.PasswordChangeDate);
          result.TokenExistNewestProfile = true;
          return result;
        }

        // The result returned after deletion has TokenExistNewestProfile left false.
        context.TokenService.DeleteSecurLogonObject(physicalToken, tokenProfile);
        return result;
      }
      catch (Exception ex)
      {
        return new ErrorSyncCommandResult
        {
          Command = command,
          ConnectorId = command.ConnectorId,
          ErrorInfo = GetErrorMessage(ex),
          TokenId = command.TokenId,
          TokenObjectInternalId = command.TokenObjectInternalId
        };
      }
    }
  }
}
