/*
 * Builds automatic commands for client tokens (enroll, sync, card reader assign or register,
 * applet credential change) and raises each one through the `bi` event. Most check methods filter
 * the tokens by connection state, server state and profile settings, and collect the matching
 * token ids. Each id then gets a new correlation id, which is registered with `_correlator` before
 * its command event is raised. When nothing was queued, the enroll, sync and card reader checks
 * close the batch at once with `BatchProcessComplete(false)`. The credential check reads
 * last-attempt times from `_changeAppletCredentialsAttempts`, keyed by upper-cased applet id, and
 * `SessionStateChanged` clears that map when the session closes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Principal;

using PostSharp.Aspects;

using SYRERIX.Common;
using log4net;

using MelmeLin.Transport;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using AdminEntities = MelmeLin.Admin.Interfaces.Entities;
using AdminActions = MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Client.UI.Extensibility;
using SessionManager = MelmeLin.Client.UI.Extensibility.SessionManager;
using UserStoreSyncStubs = MelmeLin.Common.UserStoreSyncStubs;
using Helpers = MelmeLin.Common.Helpers;


namespace Aladdin.EMS.Client.UI.Extensions
{
  public partial class ClientSTSCommandExecuterExtension : IClientSTSCommandExecuterExtension
  {
    #region Implementation of IClientSTSCommandExecuterExtension

    /// <summary>
    /// Queues AUTO_ENROLL commands. Card readers, tokens with biometric auth, tokens without a TAL
    /// object and tokens that are not online are skipped. After that, the server state and the
    /// matching SelfPublish setting decide, and the setting must be Auto in every case.
    /// </summary>
    [ServerExtensionExceptionHandlingAspect]
    public void CheckTokensForEnroll(MetaToken[] tokens, ECommandSource source,
      ClientSettings clientSettings)
    {
      var hookSource = source;       
      var cmdTokens = new List<string>();
 
      foreach (var token in tokens)
      {
        if (token.IsCardReader)
          continue;

        // HasBioAuth is nullable, so null counts as having no biometric auth and the token stays
        // in the scan.
        if (token.HasBioAuth != null && token.HasBioAuth.Value == true)
          continue;

        if (!token.HasTalObject)
          continue;

        if (token.ConnectedState != TokenClientState.Online)
          continue;

        // A token with no server object is decided by SelfPublishNotRegistered alone and always
        // leaves the iteration here, so the switch below never reads a missing ServerToken.
        if (!token.HasServerObject)
        {
          if (clientSettings.ClientProfileSettings.SelfPublishNotRegistered == SelfEnrollTypes.Auto)
            cmdTokens.Add(token.TokenId);
          continue;
        }

        switch (token.ServerToken.State)
        {
          case AdminEntities.TokenStateMask.Registered:
            // Inside the switch, `continue` moves on to the next token in the foreach, not just
            // out of the case.
            if (clientSettings.ClientProfileSettings.SelfPublishRegistered != SelfEnrollTypes.Auto)
              continue;
            cmdTokens.Add(token.TokenId);
            break;
          // Assigned tokens are queued only when they are also Linked, for example a linked token
          // with SelfPublishAssigned Auto. Any state other than Registered or Assigned is skipped.
          case AdminEntities.TokenStateMask.Assigned:
            if (token.Linked &&
              clientSettings.ClientProfileSettings.SelfPublishAssigned == SelfEnrollTypes.Auto)
              cmdTokens.Add(token.TokenId);
            break;
          default :
            continue;
        }
      }

      cmdTokens.ForEach(t =>
      {
        Logger.DebugFormat("Let's add enroll command. TokenId: {0}, source: {1}", t, hookSource);
        var commandEventArgs = new CommandEventArgs
                               {
                                 Source = hookSource,
                                 Code = CommandCodes.AUTO_ENROLL,
                                 TokenId = t,
                                 CorrelationId = Guid.NewGuid().ToString(),
                                 CheckUserSession = true
                               };

        // The correlation id is registered before the event is raised, so the entry already exists
        // when a handler runs.
        _correlator.Register(commandEventArgs.CorrelationId, false);
        Helpers.RaiseEventSyncAndSafe(bi, this, commandEventArgs);
      });

      // With no command raised there is nothing to correlate, so the batch is reported complete
      // here.
      if (cmdTokens.Count == 0) BatchProcessComplete(false);
    }

    /// <summary>
    /// Queues SYNC commands. Any exception inside a token's check marks that token
    /// NeedSyncAndFaultState instead of stopping the loop.
    /// </summary>
    [ServerExtensionExceptionHandlingAspect]
    public void CheckTokensForSync(MetaToken[] tokens, ECommandSource source,
      ClientSettings clientSettings)
    {
      var hookSource = source;       
      var cmdTokens = new List<string>();

      // A null array is rejected, while null entries inside it are just skipped.
      SYRERIX.Common.Helpers.CheckNull(tokens, "Tokens");

      // Null settings fall back to the default settings before the loop.
      var settings = clientSettings ?? ClientSettings.DefaultClientSettings;

      foreach (var token in tokens)
      {
        if(token == null)
          continue;

        if (token.InProcess)
          continue;

        if (token.IsCardReader)
          continue;
        
        // Settings is passed by ref and checked again for each token, so the call may replace it.
        // A null result also blocks sync.
        if (!IsSyncAllowedBySettings(hookSource, ref settings) || (settings == null))
        {
          Logger.DebugFormat("Sync is not allow for token {0} by settings", token.TokenId);
          continue;
        }
        
        Logger.DebugFormat("Sync allowed for token {0} by settings", token.TokenId);

        // When the token itself may not sync, any pending NeedSync flag is reset rather than left
        // stale.
        if (!IsSyncAllowedForToken(token, settings))
        {
          ResetTokenNeedSyncIfNeed(token);
          continue;
        }

        try
        {
          var syncNeed = true;
          // A user store token syncs only when two things hold. The session's UserExternalId must
          // match the current Windows user SID, ignoring case, and the workstation account id must
          // be greater than zero.
          if (UserStoreSyncStubs.UserStoreSyncHelper.IsUserStore(token.TokenId))
          {
            var isValidUserSession = CurrentContext.SessionManager.AuthenticateInfo != null &&
              string.Equals(CurrentContext.SessionManager.AuthenticateInfo.UserExternalId,
                WindowsIdentity.GetCurrent().User.ToString(), StringComparison.InvariantCultureIgnoreCase);

            var isValidWorkstation = false;
            try
            {
              // A null, zero or negative id, or an exception, makes the workstation invalid, and
              // the exception is logged rather than rethrown.
              int? userId = m_ServerClient.GetWorkstationAccountId();
              isValidWorkstation = userId.HasValue && userId.Value > 0;
            }
            catch (Exception ex)
            {
              isValidWorkstation = false;
              Logger.ErrorFormat("Workstation authentication status check error", ex);
            }

            Logger.DebugFormat("Trying to synchronize tokenId = {0}, isValidUserSession = {1}, isValidWorkstation = {2}",
                                token.TokenId, isValidUserSession, isValidWorkstation);

            if (isValidUserSession && isValidWorkstation)
            {
              // For the Service source, every defined state except SyncNotNeed counts as needing
              // sync. Exceptions are swallowed here and give false.
              if (source == ECommandSource.Service)
              {
                try
                {
                  int syncState = m_clientManager.CheckNeedToSynchronizeUserStore(token.TokenId, true);
                  Logger.DebugFormat("TokenId={0} SyncState={1}", token.TokenId, syncState);
                  if (Enum.IsDefined(typeof(AdminActions.WorkstationSync.UserStoreSyncState), syncState))
                  {
                    syncNeed = syncState != (int) AdminActions.WorkstationSync.UserStoreSyncState.SyncNotNeed;
                  }
                  else
                  {
                    syncNeed = false;
                  }
                }
                catch (Exception e)
                {
                  syncNeed = false;
                  Logger.Error("Error on CheckNeedToSynchronizeUserStore", e);
                }
                Logger.DebugFormat("CheckNeedToSynchronizeUserStore = {0} for tokenId = {1}",
                                   syncNeed, token.TokenId);
              }
              else
              {
                // For other sources only SyncNeed counts. Exceptions are not caught here, so they
                // reach the outer catch and mark the token as faulted. An undefined state value
                // gives false on both paths.
                int syncState = m_clientManager.CheckNeedToSynchronizeUserStore(token.TokenId, true);
                if (Enum.IsDefined(typeof (AdminActions.WorkstationSync.UserStoreSyncState), syncState))
                {
                  syncNeed = syncState == (int) AdminActions.WorkstationSync.UserStoreSyncState.SyncNeed;
                }
                else
                {
                  syncNeed = false;
                }
                Logger.DebugFormat("CheckNeedToSynchronizeUserStore = {0} for tokenId = {1}", syncNeed, token.TokenId);
              }
            }
            else
            {
              syncNeed = false;
              Logger.Debug("The token cannot be synchronized");
            }
          }
          else
          {
            // Other tokens are checked with the server token id and the user id, so a missing
            // ServerToken or UserId throws into the outer catch.
            syncNeed = m_clientManager.CheckNeedToSynchronize(token.ServerToken.Id, token.ServerToken.UserId.Value, true);
          }
          Logger.DebugFormat("Token {0}, NeedSync: {1}, TokenSyncState: {2}, SyncFaultCount: {3}", 
            token.TokenId, syncNeed, token.NeedSync, token.SyncFaultCount);
          if (!syncNeed)
          {
            Logger.Debug("Sync is not need");
            ResetTokenNeedSyncIfNeed(token);
            continue;
          }

          // A physically locked token is skipped without changing its NeedSync flag.
          if (!IsSyncAllowedByTokenPhysicalState(token, false))
          {
            Logger.DebugFormat("Sync command will not be add because token is physical locked");
            continue;
          }
  
          // The token is flagged and listeners are told through OnTokenUpdate before its id is
          // queued for the command.
          token.NeedSync = ESyncNeedState.NeedSync;
          Helpers.RaiseEventSyncAndSafe(OnTokenUpdate,
              this, new TokenUpdateEventArgs { Token = token });

          cmdTokens.Add(token.TokenId);
        }
        catch (Exception ex)
        {
          // A failed check flags the token as needing sync with a fault and raises OnTokenUpdate,
          // but queues no command for it.
          token.NeedSync = ESyncNeedState.NeedSyncAndFaultState;
          Helpers.RaiseEventSyncAndSafe(OnTokenUpdate,
              this, new TokenUpdateEventArgs { Token = token });
          Logger.ErrorFormat("CheckNeedToSynchronize throws exception for token {0} in state {1}: {2}",
            token.TokenId, token.ServerToken.State, ex.Message);
        }
      }

      // Raises the commands the same way as enroll, using the SYNC code.
      cmdTokens.ForEach(t =>
      {
        Logger.DebugFormat("Let's add sync command. TokenId: {0}, source: {1}", t, hookSource);
        var commandEventArgs = new CommandEventArgs
                               {
                                   Source = hookSource,            
                                   Code = CommandCodes.SYNC,
                                   TokenId = t,
                                   CorrelationId = Guid.NewGuid().ToString(),
                                   CheckUserSession = true
                               };
        _correlator.Register(commandEventArgs.CorrelationId, false);
        Helpers.RaiseEventSyncAndSafe(bi, this, commandEventArgs);
      });

      if (cmdTokens.Count == 0) BatchProcessComplete(false);
    }

    /// <summary>
    /// Queues commands for card readers only. The branches run in order, so an unregistered reader
    /// with both settings Auto is assigned, not registered.
    /// </summary>
    [ServerExtensionExceptionHandlingAspect]
    public void CheckCardReadersForAssign(MetaToken[] tokens, ECommandSource source, 
      ClientSettings clientSettings)
    {
      var hookSource = source;
      var registerTokens = new List<string>();
      var assignTokens = new List<string>();

      foreach (var token in tokens)
      {
        if (!token.IsCardReader)
          continue;

        // For example, take ServerToken null: with NotRegistered Auto and Registered Auto it goes
        // to assign. With NotRegistered Auto and Registered not Auto it falls to the third branch
        // and is registered. Any other combination raises no command.
        if (token.ServerToken == null &&
            clientSettings.ClientProfileSettings.SelfAssignmentNotRegisteredReaders == SelfEnrollTypes.Auto &&
            clientSettings.ClientProfileSettings.SelfAssignmentRegisteredReaders == SelfEnrollTypes.Auto)
        {
          assignTokens.Add(token.TokenId);
        }
        else if (token.ServerToken != null &&
                 token.ServerToken.State == AdminEntities.TokenStateMask.Registered &&
                 clientSettings.ClientProfileSettings.SelfAssignmentRegisteredReaders == SelfEnrollTypes.Auto)
        {
          assignTokens.Add(token.TokenId);
        }
        else if (token.ServerToken == null &&
                 clientSettings.ClientProfileSettings.SelfAssignmentNotRegisteredReaders == SelfEnrollTypes.Auto)
        {
          registerTokens.Add(token.TokenId);
        }
      }

      assignTokens.ForEach(t =>
      {
        Logger.DebugFormat("Let's add assign command. TokenId: {0}, source: {1}", t, hookSource);
        var commandEventArgs = new CommandEventArgs
                               {
                                 Source = hookSource,
                                 Code = CommandCodes.AUTO_ASSIGN_CARD_READER,
                                 TokenId = t,
                                 CorrelationId = Guid.NewGuid().ToString(),
                                 CheckUserSession = true
                               };
        _correlator.Register(commandEventArgs.CorrelationId, false);
        Helpers.RaiseEventSyncAndSafe(bi, this, commandEventArgs);
      });

      registerTokens.ForEach(t =>
      {
        Logger.DebugFormat("Let's add register command. TokenId: {0}, source: {1}", t, hookSource);
        // Register commands leave CheckUserSession at its default, while assign commands set it to
        // true.
        var commandEventArgs = new CommandEventArgs()
                               {
                                   Source = hookSource, 
                                   Code = CommandCodes.AUTO_REGISTER_CARD_READER,
                                   TokenId = t,
                                   CorrelationId = Guid.NewGuid().ToString()
                                 };
        _correlator.Register(commandEventArgs.CorrelationId, false);
        Helpers.RaiseEventSyncAndSafe(bi, this, commandEventArgs);
      });

      // The batch completes here only when both lists are empty.
      if (assignTokens.Count == 0 && registerTokens.Count == 0) BatchProcessComplete(false);
    }

    /// <summary>
    /// Raises CHANGE_TOKEN_CREDENTIALS for in-usage, linked tokens that have a server applet
    /// flagged for a credentials change. The wait between attempts depends on how long the flag has
    /// been set.
    /// </summary>
    [ServerExtensionExceptionHandlingAspect]
    public void CheckTokensForChangeAppletCredentials(MetaToken[] tokens, ECommandSource source,
      ClientSettings clientSettings)
    {
      // Period is read as hours, while the legal and expired periods are read as minutes.
      var legalPeriod = clientSettings.ClientProfileSettings.ChangeAppletCredentialsLegalPeriod;
      var expiredPeriod = clientSettings.ClientProfileSettings.ChangeAppletCredentialsExpiredPeriod;
      var period = clientSettings.ClientProfileSettings.ChangeAppletCredentialsPeriod;

      Logger.DebugFormat("ChangePeriod: {0}", period);
      Logger.DebugFormat("Legal period: {0}", legalPeriod);
      Logger.DebugFormat("Expired period: {0}", expiredPeriod);

      DumpChangeCredentialsCache();

      var changeTokensFiltered = from token in tokens
                  where (token.HasServerObject && token.HasTalObject && token.Linked && 
                    token.ServerToken.State == AdminEntities.TokenStateMask.InUsage &&
                    token.ServerToken.Applets.Any(a => a.NeedCredentialsChange))
                  select token;

      var result = new List<MetaToken>();

      var now = DateTime.UtcNow;
      foreach (var token in changeTokensFiltered)
      {
        Logger.DebugFormat("Lets check token {0}", token.TokenId);
        // Token applets and server applets are paired by position, so index i on the token is
        // compared with element i on the server.
        for (var i = 0; i < token.Applets.Length; i++)
        {
          var tokenApplet = token.Applets[i];
          var serverApplet = token.ServerToken.Applets.ElementAt(i);
          Logger.DebugFormat("Lets check applet {0} in token {1}", tokenApplet.AppletId, token.TokenId);
          Logger.DebugFormat("Applet NeedCredentialsChange is {0}", serverApplet.NeedCredentialsChange);
          if (serverApplet.NeedCredentialsChange)
          {
            DateTime lastAttempt;
            // An applet with no recorded attempt queues the token at once. Break stops after the
            // first applet that qualifies, so each token is added at most once.
            if (!_changeAppletCredentialsAttempts.TryGetValue(tokenApplet.AppletId.ToUpper(), out lastAttempt))
            {
              result.Add(token);
              Logger.DebugFormat("We have to change PIN for applet {0} because it's first attempt", tokenApplet.AppletId);
              break;
            }

            // When no set date exists, lasting has no value and the legal period applies.
            var setDate = serverApplet.NeedCredentialsChangeSetDate;
            var lasting = now - setDate;
            var lastingPeriod = TimeSpan.FromHours(period);
  
            // For example, with period 24, a flag set 30 hours ago and expiredPeriod 10, the token
            // is retried once 10 minutes have passed since the last attempt. A flag set only 5
            // hours ago waits legalPeriod minutes instead.
            var currentPeriod = (lasting.HasValue && lasting.Value >= lastingPeriod) ?
              TimeSpan.FromMinutes(expiredPeriod) : TimeSpan.FromMinutes(legalPeriod);

            Logger.DebugFormat("Current period is {0}, LastAttempt: {1}", currentPeriod, lastAttempt);

            if (now - lastAttempt >= currentPeriod)
            {
              result.Add(token);
              Logger.DebugFormat("We have to change PIN for applet {0} timeout expired. Now: {1}, Period: {2}, LastAttempt: {3}", 
                tokenApplet.AppletId, now, currentPeriod, lastAttempt);
              break;
            }

            Logger.DebugFormat("Current period is not expired");
          }
          else
          {
            Logger.DebugFormat("Skip applet {0}", tokenApplet.AppletId);
          }
        }
      }
      
      // These commands carry no correlation id and do not call BatchProcessComplete, unlike the
      // other checks.
      foreach (var token in result.ToArray())
      {
        var commandEventArgs = new CommandEventArgs()
          {
            Source = source,            
            Code = CommandCodes.CHANGE_TOKEN_CREDENTIALS,
            TokenId = token.TokenId
          };

        Helpers.RaiseEventSyncAndSafe(bi, this, commandEventArgs);
      }
    }

    /// <summary>
    /// Closing the session clears all recorded attempts, so in the next session every flagged
    /// applet counts as a first attempt again.
    /// </summary>
    [ServerExtensionExceptionHandlingAspect]
    public void SessionStateChanged(SessionManager.ESessionState currentState)
    {
      if (currentState == SessionManager.ESessionState.Closed)
      {
        _changeAppletCredentialsAttempts.Clear();
      }
    }
    #endregion
  }
}
