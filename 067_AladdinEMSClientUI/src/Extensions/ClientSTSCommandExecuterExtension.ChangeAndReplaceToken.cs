/*
 * Handles two token workflows for the client UI: prompting the user to change applet credentials
 * that the server flags, and running the token replacement wizard. ChangeTokenCredentials sorts
 * the flagged server applets into biometric, crypto-capable and other groups. Each group is then
 * handled differently: server deactivation, a window per applet, or one shared window.
 * ReplaceToken checks the session and the client settings, shows the wizard modally through
 * ShowDialogSafety, and turns the result or any exception into notifications and events.
 * ValidateServerConnection rejects offline tokens except for four command codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Client.UI.Extensibility;
using SessionManager = MelmeLin.Client.UI.Extensibility.SessionManager;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI;
using MelmeLin.Common.UI.Wizards.Tokens;
using MelmeLin.Transport;
using Aladdin.EMS.Common;
using Aladdin.EMS.Client.UI.Controls;
using Aladdin.EMS.Client.UI.Localization;
using Aladdin.EMS.Client.UI.Wizards;
using SYRERIX.Common;
using Log4net = log4net.ILog;

namespace Aladdin.EMS.Client.UI.Extensions
{
    public partial class ClientSTSCommandExecuterExtension : IClientSTSCommandExecuterExtension
    {
        /// <summary>
        /// Requires a token with both a server object and a TAL object, and throws
        /// ArgumentException otherwise. The TAL side supplies serial, model name and model id,
        /// while the server side supplies which applets need a change.
        /// </summary>
        private void ChangeTokenCredentials(MetaToken token)
        {
            SYRERIX.Common.Helpers.CheckNull(token, "Token");
            if (!token.HasServerObject) throw new ArgumentException("Token does not have server object");
            if (!token.HasTalObject) throw new ArgumentException("Token does not have TAL object");

            var tokenId = token.TokenId;
            var serial = token.TalToken.TokenId;
            var name = token.TalToken.ModelName;
            var serverId = token.TalToken.ModelId;
            var label = MetaToken.GetTokenLabel(token);
            
            var tokenInfo = new ChangeTokenCredentialsInfo
                                {
                                    TokenId = tokenId,
                                    Serial = serial,
                                    ModelName = name,
                                    ModelId = serverId,
                                    Label = label
                                };

            // This query is deferred, so it is evaluated again each time Contains is called on it
            // below.
            var bioOnlyAppletsId = token.TalToken.Applets.Where(a => a.AuthFactorType == AuthFactorType.Bio).Select(a => a.AppletId);

            var applets = token.ServerToken.Applets
                .Where(a => a.NeedCredentialsChange)
                .ToArray();

            // Example: if the server flags A (bio on TAL), B (crypto-capable on TAL) and C
            // (neither), A lands here, B in cryptoApplets and C in regularApplets.
            var bioOnlyApplets = applets.Where(a => bioOnlyAppletsId.Contains(a.GlobalId)).ToArray();

            // Biometric applets are settled before any window opens and are removed from further
            // processing.
            ProcessBioOnlyApplets(bioOnlyApplets, tokenInfo.TokenId, tokenInfo.ModelName);

            // Except yields distinct elements, so duplicates in the flagged list collapse here as
            // well.
            applets = applets.Except(bioOnlyApplets).ToArray();

            var actualAppletsId = applets.Select(a => a.GlobalId).ToArray();
            // The flags test is nonzero when the applet's capabilities include
            // SupportsCryptoFacility. Biometric applets are excluded even if crypto-capable.
            var fullTalAppletsId = token.TalToken.Applets
                                        .Where(a => Convert.ToBoolean(a.Capabilities & MelmeLin.Common.Tokens.Capability.SupportsCryptoFacility))
                                        .Where(a => !bioOnlyAppletsId.Contains(a.AppletId))
                                        .Select(a => a.AppletId)
                                        .ToArray();

            // Flagged applets that are not crypto-capable on the TAL side fall here, including
            // ones absent from the TAL list. Single throws if two flagged server applets share a
            // GlobalId.
            var regularApplets = actualAppletsId.Except(fullTalAppletsId)
                    .Select(x => new ChangeTokenAppletCredentialsInfo
                        {
                            ServerApplet = applets.Single(a => a.GlobalId == x),
                            TokenId = tokenInfo.TokenId,
                            ModelId = tokenInfo.ModelId,
                            ModelName = tokenInfo.ModelName,
                            ChangeAdminKey = true,
                            ChangeUserPin = true,
                        })
                .ToArray();

            // Every crypto-capable, non-biometric applet on the token that the server flags for a
            // credentials change is looked up in the server list with Single(). Applets the server
            // does not flag are skipped.
            var cryptoApplets = fullTalAppletsId.Intersect(actualAppletsId).Select(x => new ChangeTokenAppletCredentialsInfo
            {
                ServerApplet = applets.Single(a => a.GlobalId == x),
                TokenId = tokenInfo.TokenId,
                ModelId = tokenInfo.ModelId,
                ModelName = tokenInfo.ModelName,
                ChangeAdminKey = true,
                ChangeUserPin = true,
            }).ToArray();

            if (cryptoApplets.Any())
            {
                // Containers are enumerated once for the whole token and reused for every crypto
                // applet.
                var containers = m_CryptoService.EnumerateContainers(token.TalToken, token.TalToken.DefaultNortaViovider);
                foreach (var applet in cryptoApplets)
                {
                    // With no containers on the token, the server flag is cleared without
                    // prompting the user.
                    if (!containers.Any())
                    {
                        m_clientManager.DeactivateNeedCredentialsChange(applet.ServerApplet.Id);
                    }
                    else
                    {
                        AddNotification(ApplicationNotificationType.NeedCredentialsToChange, applet.TalApplet.DisplayName, tokenInfo.ModelName, tokenInfo.TokenId);
                        // Each crypto applet gets its own window, opened asynchronously on the
                        // main form's thread. The loop therefore does not wait for the user.
                        MelmeLin.Common.Helpers.InvokeAsync(mainHandle as Form, () => {
                             var window = new ChangeAppletCredentialsWindow(applet);

                            AddNotification(ApplicationNotificationType.NeedCredentialsToChange, applet.TalApplet.DisplayName,
                                tokenInfo.ModelName, tokenInfo.TokenId);

                            ChangeCredentials(applet, window);
                        });
                    }
                }
            }

            // если есть не крипто аплеты, запустим форму для смены кредов
            if (regularApplets.Any())
            {
                // All regular applets share one notification, with their display names joined by
                // ", ", and one window.
                AddNotification(ApplicationNotificationType.NeedCredentialsToChange,
                    string.Join(", ", regularApplets.Select(x => x.TalApplet.DisplayName)),
                    tokenInfo.ModelName, 
                    tokenInfo.TokenId);

                MelmeLin.Common.Helpers.InvokeAsync(mainHandle as Form, () =>
                    {
                        var window = new ChangeAppletCredentialsWindow(regularApplets);

                        ChangeCredentials(regularApplets, window);
                    });
            }
        }

        /// <summary>
        /// Clears the server's change flag for each biometric applet and reports that no change is
        /// needed, one notification per applet. Empty input does nothing.
        /// </summary>
        private void ProcessBioOnlyApplets(IEnumerable<Applet> bioOnlyApplets, string tokenId, string tokenName)
        {
            foreach (var applet in bioOnlyApplets)
            {
                //Пометим что креды менять не надо. 
                m_clientManager.DeactivateNeedCredentialsChange(applet.Id);
                AddNotification(ApplicationNotificationType.NeedCredentialsNotToChange, tokenId, tokenName);
            }
        }

        private void ValidateServerConnection(MetaToken token, string commandCode)
        {
            // Online tokens pass for any command. Offline tokens pass only for these four command
            // codes and otherwise throw with a localized message.
            if (commandCode != CommandCodes.CR
                && commandCode != CommandCodes.UNLOCK_BY_PUK
                && commandCode != CommandCodes.CHANGE_USER_PIN
                && commandCode != CommandCodes.SET_OR_CHANGE_DS_PIN
                && token.ConnectedState == TokenClientState.Offline) // Не требуем pin для разблокировки и кр 
            {
                throw new Exception(Resources.ExecuterExtension_DoCommandFailedWithoutConnection);
            }
        }

        private DialogResult ShowDialogSafelyImpl(Form childForm, IWin32Window owner)
        {
            return childForm.ShowDialog(owner);
        }

        /// <summary>
        /// The owner must be a Form, or the cast throws. Off the UI thread, Invoke runs the dialog
        /// on the owner's thread and blocks the caller until it closes, returning its DialogResult.
        /// </summary>
        private DialogResult ShowDialogSafety(Form childForm, IWin32Window owner)
        {
            var ownerForm = (Form)owner;
            if (ownerForm.InvokeRequired)
            {
                return (DialogResult)ownerForm.Invoke(new ShowDialogSafelyDelegate(ShowDialogSafelyImpl), childForm, owner);
            }

            return ShowDialogSafelyImpl(childForm, owner);
        }

        private void ReplaceToken(MetaToken token)
        {
            // Read before the try block, so an exception here is not turned into a failure
            // notification.
            var gemaltoUnifiedTokenModelName = token.ServerToken.Applets.First().Label; // Тоже как в ChangeToken через визард
            var tokenId = token.TokenId;

            AddNotification(ApplicationNotificationType.ReplacingTokenStarted);

            try
            {
                // Replacement requires an opened user session, and throws otherwise.
                if (CurrentContext.SessionManager.Session != SessionManager.ESessionState.Opened)
                {
                    throw new ClientMgrException(ClientMgrException.E_EAP_CM_USER_SESSION_NOT_OPENED);
                }

                SYRERIX.Common.Helpers.CheckNull(token, "Token");
                // Defaults are kept if loading settings fails, so EnableReplace from the defaults
                // then decides whether replacement is allowed.
                var clientSettings = ClientSettings.DefaultClientSettings;

                try
                {
                    clientSettings = m_GetSettings();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }

                if (!clientSettings.ClientProfileSettings.EnableReplace)
                {
                    throw new ClientMgrException(ClientMgrException.E_EAP_CM_USER_NOT_HAVE_RIGHT_REPLACE);
                }

                // The using block disposes the wizard after the dialog closes on every path,
                // including exceptions.
                using (var wizard = new ChangeTokenWizard((Token)token.ServerToken, new TokenClientEnrollWizardHandler(m_clientManager), false, true))
                {
                    if (ShowDialogSafety(wizard, mainHandle) == DialogResult.OK)
                    {
                        // The wizard can return OK yet carry an exception. Rethrowing routes it to
                        // the catch below as a failure.
                        if (wizard.TokenWizardContext.Exception != null)
                        {
                            throw wizard.TokenWizardContext.Exception;
                        }

                        MelmeLin.Common.Helpers.RaiseEventSyncAndSafe(OnRefreshTokens, null);
                        MelmeLin.Common.Helpers.RaiseEventSyncAndSafe(OnStateChanged, this, new ExtensionInfoEventArgs { Text = string.Format(Resources.ExecuterExtension_ReplaceCommandSuccessPattern, gemaltoUnifiedTokenModelName, tokenId), Icon = ToolTipIcon.Info });

                        // The report is attached to the notification only when it exists and is
                        // not empty.
                        var hasSyncReport = wizard.TokenWizardContext.SyncReport != null && wizard.TokenWizardContext.SyncReport.IsNotEmpty;

                        if (wizard.TokenWizardContext.RevokeWithRestore)
                        {
                            AddNotification(ApplicationNotificationType.ReplacingTokenSuccessWithRestore, hasSyncReport ? wizard.TokenWizardContext.SyncReport : null);
                        }
                        else
                        {
                            AddNotification(ApplicationNotificationType.ReplacingTokenSuccess, hasSyncReport ? wizard.TokenWizardContext.SyncReport : null);
                        }

                        // The event fires for any non-null report, including an empty one, and is
                        // raised asynchronously on the main handle.
                        if (wizard.TokenWizardContext.SyncReport != null)
                        {
                            Logger.Debug("SyncReport created locally");
                            MelmeLin.Common.Helpers.RaiseEventAsyncAndSafe(OnSyncReportArrived, mainHandle, new SyncReportEventArgs { Report = wizard.TokenWizardContext.SyncReport });
                            Logger.Debug("SyncReport event raised");
                        }
                    }
                    else
                    {
                        // Cancel or any non-OK result picks the failure notification matching the
                        // restore mode the wizard recorded.
                        if (wizard.TokenWizardContext.RevokeWithRestore)
                        {
                            AddNotification(ApplicationNotificationType.ReplacingTokenFailedWithRestore);
                        }
                        else
                        {
                            AddNotification(ApplicationNotificationType.ReplacingTokenFailed);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, whether session, rights, settings or wizard, ends here. It is
                // logged, sent as a notification with its message, and raised as an error state
                // change marked for explicit display.
                Logger.Error("Error at ReplaceToken", ex);
                AddNotification(ApplicationNotificationType.ReplacingTokenFailedWithErrorMessage, ex.Message);
                MelmeLin.Common.Helpers.RaiseEventSyncAndSafe(OnStateChanged, this, new ExtensionInfoEventArgs { Text = string.Format(Resources.ExecuterExtension_ReplaceCommandFailedPattern, ex.Message), Icon = ToolTipIcon.Error, Ex = ex, ExplicityShow = true });
            }
        }
    }
}
