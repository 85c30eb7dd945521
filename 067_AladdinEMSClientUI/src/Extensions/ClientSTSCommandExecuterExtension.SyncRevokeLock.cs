/*
 * Carries out the sync, revoke and lock commands for a single token, plus the entry point that
 * hands a newly added token to the sync check. Sync first runs a chain of checks: physical state,
 * the InProcess flag, the settings for the command source, then per-token rules. It then marks the
 * token busy and calls SyncTokenImplemetation. The outcome becomes notifications, state-change
 * events and updates to the token's NeedSync and SyncFaultCount fields. Its finally block reports
 * the result either to the correlator, when a correlation id is given, or to BatchProcessComplete.
 * Revoke and lock both need a server-side token and ask the user first, through a wizard dialog or
 * a yes/no box, then raise OnRefreshTokens on success.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common;
using MelmeLin.Common.UI;
using MelmeLin.Common.UI.Wizards.Tokens;
using MelmeLin.Transport;
using Aladdin.EMS.Client.UI.Localization;
using Aladdin.EMS.Client.UI.Wizards;
using Aladdin.EMS.Common;
using SYRERIX.Common;
using log4net;
using Unity;
using Helpers = MelmeLin.Common.Helpers;

namespace Aladdin.EMS.Client.UI.Extensions
{
    /// <summary>
    /// Обработчик команд с клиентского KeyStorage (того что на устройстве)
    /// </summary>
    public partial class ClientSTSCommandExecuterExtension : IClientSTSCommandExecuterExtension
    {
	    /// <summary>
	    /// Syncs one token and records the result in its NeedSync and SyncFaultCount fields. The
	    /// local syncFault flag is what the correlator receives as the outcome of this run.
	    /// </summary>
	    private void SyncToken(MetaToken token, ECommandSource source, string correaltionId)
	    {
		        // Stays false on each early return, so a token rejected by the checks is reported
		        // to the correlator as not faulted.
		        bool syncFault = false;
		        bool ownsProcess = false;
		        try
		        {
			        Logger.DebugFormat("Source: {0}, Token: {1}", source, token);
			        if (!IsSyncAllowedByTokenPhysicalState(token, true))
			        {
				        return;
			        }
			        // Skips a token whose InProcess flag is already set, so one token is not
			        // synced twice at the same time.
			        if (token.InProcess)
			        {
				        return;
			        }
			        // Passed in as null so IsSyncAllowedBySettings loads the settings itself. A
			        // null result also stops the sync, because the fault-limit checks below read
			        // these settings.
			        ClientSettings clientProfileSettings = null;
			        if (!IsSyncAllowedBySettings(source, ref clientProfileSettings) || clientProfileSettings == null)
			        {
				        Logger.DebugFormat("Sync is not allow for token {0} by settings", token.TokenId);
				        return;
			        }
			        Logger.DebugFormat("Sync allow for token {0} by settings", token.TokenId);

			        // Per-token rules run last, once the settings are known, and receive them as
			        // input.
			        if (!IsSyncAllowedForToken(token, clientProfileSettings))
			        {
				        return;
			        }

			        // Label, id and model are captured once, so every notification of this run
			        // carries the same values.
			        string tokenLabel = token.TalToken.GetTokenLabel();
			        string tokenId = token.TokenId;
			        string modelName = token.TalToken.ModelName;
			        AddNotification(ApplicationNotificationType.SyncStarted, tokenLabel, tokenId, modelName);

			        // The flag is set and OnTokenUpdate raised before any sync work, so listeners
			        // see the token as busy while it runs.
			        token.InProcess = true;
			        ownsProcess = true;
			        Helpers.RaiseEventSyncAndSafe(OnTokenUpdate, this, new TokenUpdateEventArgs { Token = token });

			        try
			        {
				        // Set before any work, so the flag stays true unless a branch below clears
				        // it.
				        syncFault = true;

				        Helpers.RaiseEventSyncAndSafe(OnStateChanged, this,
				                              new ExtensionInfoEventArgs
				                              {
					                                  Text =
						                                  string.Format(
							                                  Resources.ExecuterExtension_SyncStartingBigPattern,
							                                  TruncateTokenLabel(token.TalToken.GetTokenLabel()),
							                                  token.TokenId),
					                                  Icon = ToolTipIcon.Info
				                              });

				        bool showIsNotRequired = false;
				        // showIsNotRequired reports that the token needs no further sync. The
				        // report only decides which notification is shown.
				        SyncReport report = SyncTokenImplemetation(token, out showIsNotRequired);

				        Helpers.RaiseEventSyncAndSafe(OnStateChanged, this,
				                              new ExtensionInfoEventArgs
				                              {
					                                  Text =
						                                  string.Format(
							                                  Resources.ExecuterExtension_SyncSuccessBigPattern,
							                                  TruncateTokenLabel(token.TalToken.GetTokenLabel()),
							                                  token.TokenId),
					                                  Icon = ToolTipIcon.Info
				                              });

				        // A null or empty report means nothing was changed and is shown as
				        // SyncNotRequired.
				        if (report != null && report.IsNotEmpty)
				        {
					        AddNotification(ApplicationNotificationType.SyncFinished, report, tokenLabel, tokenId, modelName);
				        }
				        else
				        {
					        AddNotification(ApplicationNotificationType.SyncNotRequired, tokenLabel, tokenId, modelName);
				        }

				        // The token is up to date, so its need state and fault count are cleared
				        // and the correlator gets false.
				        if (showIsNotRequired)
				        {
					        token.NeedSync = ESyncNeedState.NotNeedSync;
					        token.SyncFaultCount = 0;
					        syncFault = false;
				        }
				        else
				        {
					        // Device connection and app start reset the counter to 0 instead of
					        // adding to it.
					        if (source == ECommandSource.DeviceDetector || source == ECommandSource.AppStart)
					        {
						        token.NeedSync = ESyncNeedState.NeedSync;
						        token.SyncFaultCount = 0;

						        Logger.DebugFormat("token.SyncFaultCount set to 0 because source is {0}", source);
					        }
					        else
					        {
						        // A fault is counted only when the token was already marked
						        // NeedSync; a token coming from NotNeedSync is just marked.
						        // Example: Timer source, token in NeedSync with count 1, count
						        // becomes 2.
						        switch (token.NeedSync)
						        {
							        case ESyncNeedState.NeedSync:
								        token.SyncFaultCount++;
								        break;
						        }

						        token.NeedSync = ESyncNeedState.NeedSync;
					        }

					        // Example with a limit of 3: a count that reaches 3 is reset to 0 and
					        // syncFault is cleared. The correlator then gets false and counting
					        // starts over.
					        if (token.SyncFaultCount >= clientProfileSettings.ClientProfileSettings.MaxSyncFaultAttempsCount)
					        {
						        token.SyncFaultCount = 0;
						        syncFault = false;
					        }
				        }
			        }
			        catch (Exception e)
			        {
				        // Any exception counts as a fault whatever NeedSync was, and uses the same
				        // limit and reset as the normal path.
				        syncFault = true;

				        token.SyncFaultCount++;

				        if (token.SyncFaultCount >= clientProfileSettings.ClientProfileSettings.MaxSyncFaultAttempsCount)
				        {
					        token.SyncFaultCount = 0;
					        syncFault = false;
				        }

				        Logger.Error("Error at SyncToken", e);
				        AddNotification(ApplicationNotificationType.SyncFailedError, e.Message, tokenLabel, tokenId, modelName);

				        // Syncs started from the UI skip the explicit error state event; the
				        // failure notification above is still added.
				        if (source != ECommandSource.UiCall)
				        {
					        Helpers.RaiseEventSyncAndSafe(OnStateChanged, this,
					                              new ExtensionInfoEventArgs
					                              {
						                                  Text =
							                                  string.Format(
								                                  Resources.ExecuterExtension_SyncFailedBigPattern,
								                                  TruncateTokenLabel(token.TalToken.GetTokenLabel()),
								                                  token.TokenId, e.Message),
						                                  Icon = ToolTipIcon.Error,
						                                  Ex = e,
						                                  ExplicityShow = true
					                                  });
				        }
			        }
		        }
		        finally
		        {
			        // Runs on every path, including the early returns above, so a token rejected
			        // before line 62 still has its batch or correlation completed and its update
			        // event raised. InProcess is reset only by the call that set it.
			        if (ownsProcess)
			        {
				        token.InProcess = false;
			        }

			        // With a correlation id the outcome goes to the correlator. Otherwise the
			        // batch is told it is complete, always with false.
			        if (correaltionId != null)
			        {
				        _correlator.Processed(correaltionId, syncFault);
			        }
			        else
			        {
						// всегда вызывать эту функцию!!!
				        BatchProcessComplete(false);
			        }

			        // Raised again after InProcess is cleared, so listeners see the final
			        // NeedSync, fault count and busy state.
			        Helpers.RaiseEventSyncAndSafe(OnTokenUpdate, this, new TokenUpdateEventArgs { Token = token });
		        }
	    }

	    /// <summary>
	    /// Returns whether the command source may start a sync under the profile settings. settings
	    /// is loaded through m_GetSettings only when the caller passes null, and is written back
	    /// through ref so SyncToken can reuse it. Missing settings mean not allowed.
	    /// </summary>
	    private bool IsSyncAllowedBySettings(ECommandSource source, ref ClientSettings settings)
	    {
		    bool allowed;
		    if (settings == null)
		    {
			    settings = m_GetSettings();
		    }

		    if (settings == null)
		    {
			    allowed = false;
		    }
		    else
		    {
			    switch (source)
			    {
				    case ECommandSource.AppStart:
					    Logger.DebugFormat("RunSyncAfterAppStart: {0}",
					                       settings.ClientProfileSettings.RunSyncAfterAppStart);
					    allowed = settings.ClientProfileSettings.RunSyncAfterAppStart;
					    break;
				    case ECommandSource.Timer:
					    Logger.DebugFormat("RunSyncAfterTimer: {0}", settings.ClientProfileSettings.RunSyncAfterTimer);
					    allowed = settings.ClientProfileSettings.RunSyncAfterTimer;
					    break;
				    case ECommandSource.DeviceDetector:
					    Logger.DebugFormat("RunSyncAfterDeviceConnected: {0}",
					                       settings.ClientProfileSettings.RunSyncAfterDeviceConnected);
					    allowed = settings.ClientProfileSettings.RunSyncAfterDeviceConnected;
					    break;
				    case ECommandSource.SessionUnlock:
					    Logger.DebugFormat("RunSyncAfterSessionUnlocked: {0}",
					                       settings.ClientProfileSettings.RunSyncAfterSessionUnlocked);
					    allowed = settings.ClientProfileSettings.RunSyncAfterSessionUnlocked;
					    break;
				    // UiCall and any other source not listed above are always allowed.
				    default:
					    allowed = true;
					    break;
			    }
		    }
		    return allowed;
	    }

	    /// <summary>
	    /// Shortens labels for state messages by passing a limit of 5 to the shared string helper.
	    /// </summary>
	    private string TruncateTokenLabel(string label)
	    {
		    return Helpers.TruncateString(label, 5);
	    }

	    /// <summary>
	    /// Revokes a token through RevokeTokenWizard. Every failure, including one recorded by the
	    /// wizard, is reported as an error state event plus a RevokeCommandFailed notification
	    /// rather than thrown to the caller.
	    /// </summary>
	    private void RevokeToken(MetaToken token)
	    {
		    try
		    {
			    SYRERIX.Common.Helpers.CheckNull(token, "Token");

			    // Revoke needs the server copy of the token. Without it only an error message is
			    // shown and no notification is added.
			    if (token.ServerToken == null)
			    {
				    Helpers.RaiseEventSyncAndSafe(OnStateChanged, this,
				                          new ExtensionInfoEventArgs
				                          {
					                              Text = Resources.ExecuterExtension_RevokeUnavaliableWithoutConnectionMsg,
					                              Icon = ToolTipIcon.Error
				                          });
				    return;
			    }

			    SYRERIX.Common.Helpers.CheckNull(token.ServerToken, "ServerToken");

			    AddNotification(ApplicationNotificationType.RevokeCommandStarted);

			    // The wizard gets a handler built on m_clientManager and is disposed when the
			    // dialog closes.
			    using (
				    var wizard = new RevokeTokenWizard((Token)token.ServerToken, new TokenClientRevokeWizardHandler(m_clientManager),
				                                       false))
			    {
				    if (ShowDialogSafety(wizard, mainHandle) == DialogResult.OK)
				    {
					    // An OK result can still carry an exception saved by the wizard. It is
					    // rethrown so the catch below reports it as a failure.
					    if (wizard.TokenWizardContext.Exception != null)
					    {
						    throw wizard.TokenWizardContext.Exception;
					    }

					    // Token list refresh is raised with a null sender before the completion
					    // notification.
					    Helpers.RaiseEventSyncAndSafe(OnRefreshTokens, null);

					    AddNotification(ApplicationNotificationType.RevokeCommandComplete);
				    }
				    else
				    {
					    AddNotification(ApplicationNotificationType.RevokeCommandCanceled);
				    }
			    }
		    }
		    catch (Exception e)
		    {
			    Helpers.RaiseEventSyncAndSafe(OnStateChanged, this,
			                          new ExtensionInfoEventArgs
			                          {
				                              Text = string.Format(Resources.ExecuterExtension_RevokeFailedPattern, e.Message),
				                              Icon = ToolTipIcon.Error,
				                              Ex = e,
				                              ExplicityShow = true
			                          });
			    AddNotification(ApplicationNotificationType.RevokeCommandFailed, e.Message);
		    }
	    }

        /// <summary>
        /// Asks the user to confirm, then locks the token through the client manager using its id
        /// and model global id. Errors are logged and reported, not thrown.
        /// </summary>
        private void LockToken(MetaToken token)
        {
	        // Both start as the Unavaliable resource text, so the prompt still has a value when
	        // the server global id is empty.
	        string tokenName = Resources.ExecuterExtension_Unavaliable;
	        string tokenLabel = Resources.ExecuterExtension_Unavaliable;

	        try
            {
                // Like revoke, lock is only possible with a server token; otherwise an error
                // message is shown without any notification.
                if (token.ServerToken == null)
                {
                    Helpers.RaiseEventSyncAndSafe(OnStateChanged, this,
                                          new ExtensionInfoEventArgs
                                              {
                                                  Text = Resources.ExecuterExtension_OperationUnavaliableWithoutConnectionMsg,
                                                  Icon = ToolTipIcon.Error
                                              });
                    return;
                }

                AddNotification(ApplicationNotificationType.LockCommandStarted);

                // The model global id is passed to the client manager together with the token id.
                string model = token.ServerToken.TokenModel.GlobalId;
                if (!string.IsNullOrEmpty(token.ServerToken.GlobalId))
                {
                    tokenName = token.ServerToken.GlobalId;
                }

                tokenLabel = token.ServerToken.GetTokenLabel();

                string message = string.Format(Resources.ExecuterExtension_LockTokenPromptPattern, tokenLabel, tokenName);

                // Only a Yes answer locks the token; any other answer adds LockCommandCanceled.
                if (MessageBox.Show(mainHandle, message, Resources.ExecuterExtension_Agent, MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    m_clientManager.LockToken(token.TokenId, model);
                    Helpers.RaiseEventSyncAndSafe(OnRefreshTokens, null);
                    Helpers.RaiseEventSyncAndSafe(OnStateChanged, this,
                                          new ExtensionInfoEventArgs
                                              {
                                                  Text =
                                                      string.Format(Resources.ExecuterExtension_TokenNotConnectedPattern, tokenLabel, tokenName),
                                                  Icon = ToolTipIcon.Info
                                              });
                    AddNotification(ApplicationNotificationType.LockCommandComplete);
                }
                else
                {
                    AddNotification(ApplicationNotificationType.LockCommandCanceled);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Error at LockToken", e);
                Helpers.RaiseEventSyncAndSafe(OnStateChanged, this,
                                      new ExtensionInfoEventArgs
                                          {
                                              Text =
                                                  string.Format(Resources.ExecuterExtension_LockFailedPattern),
                                              Icon = ToolTipIcon.Error,
                                              Ex = e,
                                              ExplicityShow = true
                                          });
                AddNotification(ApplicationNotificationType.LockCommandFailed, e.Message);
            }
        }

		/// <summary>
		/// Ignores offline tokens. Any other token is checked for sync as a one-item array with the
		/// given source and settings.
		/// </summary>
		public void AddTokenCommand(MetaToken token, ECommandSource source, ClientSettings clientSettings)
		{
			SYRERIX.Common.Helpers.CheckNull(token, "Token");

			if (token.ConnectedState != TokenClientState.Offline)
			{
				CheckTokensForSync(new[] { token }, source, clientSettings);
			}
		}

		[Obsolete("Эта команда призвана реагировать на отсоединение кн, но реальных действий на это не предвидится")]
		public void RemoveTokenCommand(MetaToken token, ECommandSource source, ClientSettings clientSettings)
		{
			SYRERIX.Common.Helpers.CheckNull(token, "Token");

			if (token.ConnectedState != TokenClientState.Offline)
			{
				throw new NotImplementedException();
			}
		}
    }
}
