/*
 * Reads the SecurLogon profiles from a token and returns them to the server in an
 * EnumSecurLogonDataCommandResult. It first enumerates with false. It enumerates a second time
 * with true only when some token profile has an external id missing from the server's
 * ExistingProfileExternalId list, so the second read happens just when the token holds profiles
 * the server does not know. The profiles, possibly none, are collected into a
 * TokenProfileCollection. Exceptions become an ErrorReadTokenCommandResult that carries the
 * ProfileId.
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
  public class EnumSecurLogonDataCommandHandler : BaseSecurLogonDataCommandHandler
  {
    private static readonly ILog Logger = LogManager.GetLogger(typeof(CreateSecurLogonDataCommandHandler));

    private readonly Type _supportedCommandType = typeof(EnumSecurLogonDataCommand);

    public override Type SupportedCommandType
    {
      get { return _supportedCommandType; }
    }

    public override TokenCommandResult Execute(ITokenCommandHandlerContext context)
    {
      var command = context.Command as EnumSecurLogonDataCommand;
      Helpers.CheckNull(command, "enumSecurLogonDataCommand");
      
      try
      {
        //Read Token data
        var physicalToken = GetPhysicalToken(
          context.TokenService,
          command.TokenId);

        //If update legacy profile need it token because when we use cache on AdminTools command not send profile in EnumSecurLogonDataCommand filed - ExistingProfileExternalId
        //Read old tokens-profile data for working with legacy profiles. Sync performance decreased.
        var rawProfiles = context.TokenService.EnumerateSecurLogonObject(physicalToken, false);
        // A null or empty first read skips the comparison and leads to an empty collection.
        if (rawProfiles != null && rawProfiles.Any())
        {
          var tokenExternalIds = rawProfiles.Select(s => s.GetExternalId()).ToArray();
          var serverExternalIds = command.ExistingProfileExternalId;
          Logger.DebugFormat("[EnumSecurLogonDataCommandHandler] TokenExternalId='{0}' ServerExternalId='{1}'", string.Join(",", tokenExternalIds), string.Join(",", serverExternalIds));

          // This is true if any token id has no case-insensitive match among the server ids. For
          // example, token ids "A","B" against server ids "a" give true, because "B" is unmatched.
          var noSameExternalId = tokenExternalIds.Any(t => serverExternalIds.All(e => !e.Equals(t, StringComparison.InvariantCultureIgnoreCase)));
          Logger.DebugFormat("[EnumSecurLogonDataCommandHandler] HaveNewLegacyObjects='{0}'", noSameExternalId);
          if (noSameExternalId)
          {
            // The second read replaces the first list entirely; nothing from the first enumeration
            // is merged in.
            rawProfiles = context.TokenService.EnumerateSecurLogonObject(physicalToken, true);
          }
        }
        
        // The result carries an empty collection rather than null when the token has no profiles.
        var secureLogonProfiles = new TokenProfileCollection();
        if (rawProfiles != null && rawProfiles.Any())
        {
          secureLogonProfiles.AddRange(rawProfiles);
        }
        
        return new EnumSecurLogonDataCommandResult
        {
          ConnectorId = command.ConnectorId,
          ProfileId = command.ProfileId,
          TokenId = command.TokenId,
          Credentials = secureLogonProfiles
        };
      }
      catch (Exception ex)
      {
        // This handler returns the read-error result type, keyed by ProfileId, instead of
        // ErrorSyncCommandResult.
        return new ErrorReadTokenCommandResult
        {
          Command = command,
          ConnectorId = command.ConnectorId,
          TokenId = command.TokenId,
          ProfileId = command.ProfileId,
          ErrorInfo = GetErrorMessage(ex)
        };
      }
    }
  }
}
