/*
 * Handles a create-logon-profile sync command. It reads the physical token, enumerates its
 * SecurLogon profiles and looks for one whose user name, domain and SID all match the command,
 * ignoring case. A match is updated in place with the command's profile type, encrypted password
 * and default flag; otherwise a new profile is created from the command's fields. Either way the
 * stored profile is returned in a CreateSecurLogonDataCommandResult, and IsCreated tells the two
 * paths apart. Any exception after the null check becomes an ErrorSyncCommandResult instead of
 * escaping.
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
  public class CreateSecurLogonDataCommandHandler : BaseSecurLogonDataCommandHandler
  {
    private static readonly ILog Logger = LogManager.GetLogger(typeof(CreateSecurLogonDataCommandHandler));

    private readonly Type _supportedCommandType = typeof(CreateSecurLogonDataCommand);

    public override Type SupportedCommandType
    {
      get { return _supportedCommandType; }
    }

    public override TokenCommandResult Execute(ITokenCommandHandlerContext context)
    {
      var command = context.Command as CreateSecurLogonDataCommand;
      // The cast yields null when the context carries another command type. The check therefore
      // runs before the try, because the catch block reads fields of the command.
      Helpers.CheckNull(command, "createSecurLogonDataCommand");

      try
      {
        var physicalToken = GetPhysicalToken(
          context.TokenService,
          command.TokenId);

        // All three fields must match, ignoring case; for example, a command for user "Admin" in
        // domain "CORP" matches a stored "admin"/"corp" profile with the same SID.
        var tokenProfile = 
          context.TokenService.EnumerateSecurLogonObject(physicalToken, true)
          .FirstOrDefault(p =>
            p.UserName.Equals(command.UserName, StringComparison.InvariantCultureIgnoreCase)
            && p.DomainName.Equals(command.Domain, StringComparison.InvariantCultureIgnoreCase)
            && p.Sid.Equals(command.Sid, StringComparison.InvariantCultureIgnoreCase));

        TokenSecurLogonProfile result = null;
        // Stays false on the update path, so the caller can tell an update from a newly created
        // profile.
        bool isCreated = false;
        if (tokenProfile != null)
        {
          Logger.DebugFormat("[CreateSecurLogonDataCommandHandler] Profile already exists on token. Updated...");

          // Only these three fields are overwritten, since user name, domain and SID already equal
          // the command's values.
          tokenProfile.ProfileType = command.ProfileType;
          tokenProfile.EncryptedPassword = command.EncryptPassword;
          tokenProfile.IsDefault = command.IsDefault;

          // The result is the object returned by the token service, not the locally modified
          // profile.
          result = context.TokenService.UpdateSecurLogonObject(physicalToken, tokenProfile);
        }
        else
        {
          Logger.DebugFormat("[CreateSecurLogonDataCommandHandler] Create profile");

          result = context.TokenService.CreateSecurLogonObject(physicalToken,
                                                               command.Sid,
                                                               command.UserName,
                                                               command.Domain,
                                                               command.IsDefault,
                                                               command.ProfileType,
                                                               command.EncryptPassword);

          isCreated = true;
        }

        return new CreateSecurLogonDataCommandResult
        {
          ConnectorId = command.ConnectorId,
          Credentials = result,
          TokenId = command.TokenId,
          TokenObjectInternalId = command.TokenObjectInternalId,
          IsCreated = isCreated
        };

      }
      catch (Exception ex)
      {
        // The original command and its identifiers are kept so the caller can pair the failure
        // with its request.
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
