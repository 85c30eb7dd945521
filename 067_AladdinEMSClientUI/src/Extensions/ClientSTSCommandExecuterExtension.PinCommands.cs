/*
 * Runs the token PIN commands of the client extension: unlocking a PIN by challenge-response or by
 * PUK, changing the user PIN, and setting or changing the DS PIN. Each command reads its object
 * argument as an applet id and records a "started" notification. It then shows a modal dialog
 * through ShowDialogSafety over mainHandle. On OK it raises OnRefreshTokens, records a "finished"
 * notification and returns true; any other result records a failure notification and returns
 * false. The PUK and PIN dialogs do their work in callbacks that call DialogActions and receive
 * m_TokenService through a lambda. Exceptions are logged, turned into an error notification and
 * reported through OnStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelmeLin.CryptoCore.Model;
using MelmeLin.Client.UI.Extensibility;
using SessionManager = MelmeLin.Client.UI.Extensibility.SessionManager;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.UI.Wizards;
using MelmeLin.Common.UI.Wizards.Tokens;
using Aladdin.EMS.Client.UI.Wizards;
using MelmeLin.Transport;
using MelmeLin.Common;
using Aladdin.EMS.Common;
using SYRERIX.Common.Tracing;

namespace Aladdin.EMS.Client.UI.Extensions
{
    public partial class ClientSTSCommandExecuterExtension : IClientSTSCommandExecuterExtension
    {
        /// <summary>
        /// Challenge-response Unlock token PIN by PIN
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="arg">appletId</param>
        private bool ChallengeResponse(MetaToken token, object arg)
        {
            // A non-string argument gives null here. ChallengeResponse passes the value to the
            // wizard unchecked, null included.
            string appletId = arg as string;
            Logger.DebugFormat("AppletId: {0}", appletId);

            // These start as null so the catch block can tell whether the token details were read
            // before the failure.
            string tokenName = null;
            string tokenId = null;
            string modelName = null;


            try
            {
                SYRERIX.Common.Helpers.CheckNull(token, "Token");

                //Проверяем, что токен подключен
                if (!token.HasTalObject)
                {
                    // A token with no TAL object is rejected before any notification is recorded.
                    // This error goes out through OnStateChanged without ExplicityShow, unlike the
                    // exception path.
                    Helpers.RaiseEventSyncAndSafe(OnStateChanged, this, new ExtensionInfoEventArgs()
                    {
                        Text = Localization.Resources.ExecuterExtension_UnlockUnavaliableWithoutConnectedTokenMsg,
                        Icon = System.Windows.Forms.ToolTipIcon.Error
                    }
                        );

                    return false;
                }

                // A null token ends in the catch block before this point, whether it fails in
                // CheckNull or in HasTalObject. The name and id are then still null.
                tokenName = token.TalToken.GetTokenLabel();
                tokenId = token.TokenId;
                modelName = token.TalToken.ModelName;
                AddNotification(ApplicationNotificationType.UnlockTokenByChallengeResponseStarted, tokenName, tokenId, modelName);

                // The default settings stay in effect if m_GetSettings throws. The failure is only
                // logged, so the unlock can still go ahead.
                ClientSettings cs = ClientSettings.DefaultClientSettings;
                try
                {
                    cs = m_GetSettings();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
                // Automatic physical unlock is offered only when both conditions hold: the session
                // is Opened and the client profile enables it. A closed session disables it
                // whatever the profile says.
                bool autoUnlockSupported = CurrentContext.SessionManager.Session == SessionManager.ESessionState.Opened && cs.ClientProfileSettings.EnableAutoPhysicalUnlock;
                using (MelmeLin.Common.UI.Wizards.Tokens.ChallengeResponseWizard challengeWizard =
                    new ChallengeResponseWizard(token.TalToken,
                                                (MelmeLin.Admin.Interfaces.Entities.Token)token.ServerToken,
                                                new TokenClientChallengeResponseWizardHandler(m_clientManager),
                                                autoUnlockSupported, appletId))
                {
                    // Cancel and every other non-OK result are recorded as an incorrect PIN, not
                    // as a cancellation.
                    if (ShowDialogSafety(challengeWizard, mainHandle) == System.Windows.Forms.DialogResult.OK)
                    {
                        // Handlers of OnRefreshTokens are raised only after a successful unlock, before the
                        // notification is added.
                        Helpers.RaiseEventSyncAndSafe(OnRefreshTokens, null);

                        AddNotification(ApplicationNotificationType.UnlockTokenByChallengeResponseFinished, tokenName, tokenId, modelName);
                        return true;
                    }
                    else
                    {
                        AddNotification(ApplicationNotificationType.UnlockTokenByChallengeResponseIncorrectPin, tokenName, tokenId, modelName);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Control only reaches the return false below after this handler runs, because
                // both dialog branches return directly.
                Logger.Error("Error at ChallengeResponse", ex);                
                // The token details go into the notification only when both the name and the id
                // are non-blank. An early null-token failure falls back to the message-only
                // overload.
                if (!string.IsNullOrWhiteSpace(tokenName) && !string.IsNullOrWhiteSpace(tokenId))
                {
                    AddNotification(ApplicationNotificationType.UnlockTokenByChallengeResponseFinished, ex.Message, tokenName, tokenId, modelName);
                }
                else
                {
                    AddNotification(ApplicationNotificationType.UnlockTokenByChallengeResponseFinished, ex.Message);
                }   
                
                // ExplicityShow and the exception object are set here so the failure text, built
                // from the localized pattern and ex.Message, is reported with its cause.
                Helpers.RaiseEventSyncAndSafe(OnStateChanged, this, new ExtensionInfoEventArgs()
                {
                    Text = string.Format(Localization.Resources.ExecuterExtension_PhysicalUnlockFailedPattern, ex.Message),
                    Icon = System.Windows.Forms.ToolTipIcon.Error,
                    Ex = ex,
                    ExplicityShow = true
                }
                    );
            }

            return false;
        }

        private bool UnlockByPUK(MetaToken token, object arg)
        {   
            string appletId = arg as string;
            Logger.DebugFormat("AppletId: {0}", appletId);

            string tokenName = null;
            string tokenId = null;
            string modelName = null;
            bool isDsPinUnlock = false;
            try
            {
                SYRERIX.Common.Helpers.CheckNull(token, "Token");
                tokenName = token.TalToken.GetTokenLabel();
                tokenId = token.TokenId;
                modelName = token.TalToken.ModelName;

                // First throws when no applet id matches. A null appletId never matches, because
                // Equals with a null argument returns false. The resulting
                // InvalidOperationException is reported as a PUK error.
                var applet = token.TalToken.Applets.First(a => a.AppletId.Equals(appletId, StringComparison.InvariantCultureIgnoreCase));

                var act = applet.GetDsPinStatus();

                // The DS PIN variant is chosen when a DS PIN status exists and is locked while the
                // user PIN is not locked. For example, a locked DS PIN with UserIsLocked null or
                // false gives the DS path. The same DS PIN with UserIsLocked true gives the
                // ordinary PUK path.
                isDsPinUnlock = act != null && act.IsLocked && (applet.UserIsLocked == null || applet.UserIsLocked != true); 

                AddNotification(isDsPinUnlock ? ApplicationNotificationType.UnlockDSPinTokenByPUKStarted : ApplicationNotificationType.UnlockTokenByPUKStarted, tokenName, tokenId, modelName);

                // The dialog's action callback forwards the dialog and the value it supplies to
                // UnlockByPUKImpl. The token id and applet captured here are bound into the call.
                var dialog = new UnlockPinByPukDialog(applet, (d, x) =>
                {
                    UnlockByPUKImpl(d, tokenId, applet, x);
                });

                // Disposal happens when the dialog closes and also when an exception leaves the
                // block, before the catch handler runs.
                using (var pukDialog = dialog)
                {
                    if (ShowDialogSafety(pukDialog, mainHandle) == System.Windows.Forms.DialogResult.OK)
                    {
                        // Tokens are refreshed only on OK, so the UI re-reads the lock state that
                        // the PUK action changed.
                        Helpers.RaiseEventSyncAndSafe(OnRefreshTokens, null);
                            
                        AddNotification(isDsPinUnlock ? ApplicationNotificationType.UnlockDSPinTokenByPUKFinished : ApplicationNotificationType.UnlockTokenByPUKFinished, tokenName, tokenId, modelName);
                        return true;
                    }
                    else
                    {
                        // A cancelled dialog is also recorded as an incorrect-PIN notification for
                        // the chosen variant.
                        AddNotification(isDsPinUnlock ? ApplicationNotificationType.UnlockDSPinTokenByPUKIncorrectPin : ApplicationNotificationType.UnlockTokenByPUKIncorrectPin, tokenName, tokenId, modelName);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error at UnlockByPUK", ex);
                AddNotification(isDsPinUnlock ? ApplicationNotificationType.UnlockDSPinTokenByPUKError : ApplicationNotificationType.UnlockTokenByPUKError, ex.Message, tokenName, tokenId, modelName);

                // The failure pattern follows the same DS-or-ordinary choice as the notification
                // above, so both report the same kind of operation.
                var message = isDsPinUnlock ? Localization.Resources.ExecuterExtension_UnlockDsPinByPUKFailedPattern : Localization.Resources.ExecuterExtension_UnlockByPUKFailedPattern;

                Helpers.RaiseEventSyncAndSafe(OnStateChanged, this, new ExtensionInfoEventArgs()
                {
                    Text = string.Format(message,
                        ex.Message),
                    Icon = System.Windows.Forms.ToolTipIcon.Error,
                    Ex = ex,
                    ExplicityShow = true
                }
                    );
            }

            return false;
        }

        /// <param name="arg">appletId</param>
        private bool ChangeUserPIN(MetaToken token, object arg)
        {
            string appletId = arg as string;
            Logger.DebugFormat("AppletId: {0}", appletId);

            string tokenName = null;
            string tokenId = null;
            string modelName = null;

            try
            {
                SYRERIX.Common.Helpers.CheckNull(token, "Token");
                tokenName = token.TalToken.GetTokenLabel();
                tokenId = token.TokenId;
                modelName = token.TalToken.ModelName;
                // The lookup is case-insensitive on the applet id. No match throws, and that ends
                // in the ChangeUserPinTokenError path.
                var applet = token.TalToken.Applets.First(a => a.AppletId.Equals(appletId, StringComparison.InvariantCultureIgnoreCase));
                AddNotification(ApplicationNotificationType.ChangeUserPinTokenStarted, tokenName, tokenId, modelName);

                var dialog = new ChangePinDialog(applet.Label,
                    applet,
                    (d, currentPins, newPin) =>
                    {
                        // Only the first current PIN from the dialog is passed on; FirstOrDefault
                        // gives null if none was entered. The token service is passed as a lambda,
                        // so m_TokenService is read when the action runs.
                        DialogActions.ChangeUserPinAction(d, tokenId, applet, currentPins.FirstOrDefault(), newPin, () => m_TokenService);
                    }
                );

                using (var changePinDlg = dialog)
                {
                    if (ShowDialogSafety(changePinDlg, mainHandle) == System.Windows.Forms.DialogResult.OK)
                    {
                        Helpers.RaiseEventSyncAndSafe(OnRefreshTokens, null);

                        AddNotification(ApplicationNotificationType.ChangeUserPinTokenFinished, tokenName, tokenId, modelName);
                        return true;
                    }

                    // Every non-OK result lands here and is recorded as an incorrect current PIN.
                    AddNotification(ApplicationNotificationType.ChangeUserPinTokenIncorrectCurrentPin, tokenName, tokenId, modelName);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error at ChangeUserPIN", ex);
                AddNotification(ApplicationNotificationType.ChangeUserPinTokenError, ex.Message, tokenName, tokenId, modelName);
                Helpers.RaiseEventSyncAndSafe(OnStateChanged, this, new ExtensionInfoEventArgs()
                {
                    Text = string.Format(Localization.Resources.ExecuterExtension_ChangeUserPINFailedPattern,
                        ex.Message),
                    Icon = System.Windows.Forms.ToolTipIcon.Error,
                    Ex = ex,
                    ExplicityShow = true
                }
                    );
            }


            return false;
        }

        /// <param name="arg">appletId</param>
        private bool SetOrChangeDSPIN(MetaToken token, object arg)
        {
            string appletId = arg as string;
            Logger.DebugFormat("AppletId: {0}", appletId);

            string tokenName = null;
            string tokenId = null;
            string modelName = null;
            // This starts as false, so a failure before the DS PIN status is read reports the "set
            // DS PIN" error texts.
            bool isTryingToChangeDsPin = false;

            try
            {
                SYRERIX.Common.Helpers.CheckNull(token, "Token");
                tokenName = token.TalToken.GetTokenLabel();
                tokenId = token.TokenId;
                modelName = token.TalToken.ModelName;
                var applet = token.TalToken.Applets.First(a => a.AppletId.Equals(appletId, StringComparison.InvariantCultureIgnoreCase));
                var dsPinStatus = applet.GetDsPinStatus();
                // A DS PIN that is already set means this is a change, which needs the old DS PIN.
                // A missing status or an unset PIN means a first-time set.
                isTryingToChangeDsPin = dsPinStatus != null && dsPinStatus.IsSet;
                // The DS PIN policy goes to the dialog along with the requirement texts below. The
                // dialog falls back to the "defined by token" text when the policy gives no rules.
                var dsPinPolicy = applet.GetDsPinPolicy();




                var pinDlgMsgs = new PinDlgMessages
                {
                    Caption = isTryingToChangeDsPin
                        ? Messages.PinDialog_ChangeDSPIN_Title
                        : Messages.PinDialog_SetDSPIN_Title,
                    PinText = Messages.PinDialog_Text_DsPin,
                    PinConfirmText = Messages.PinDialog_PinConfirmText,
                    PinRequirementsFormat = Messages.PinDialog_SetQualityRules_Requirements,
                    PinRequirementsDefault = Messages.PinDialog_SetQualityRules_DefinedByToken,
                    PinReconfirm = MelmeLin.Common.UI.Localization.Messages.WIZ_PIN_RECONFIRM,
                    IncorrectPin = Messages.PinDialog_IncorrectDSPIN
                };


                //Данные для управления полями ввода и возвращения данных
                var controlsTxt = new List<CurrentPinDescriptor>
                        {
                            //Текущий пин кода
                            new CurrentPinDescriptor
                            {
                                Text = Messages.PinDialog_UserPIN,
                                EmptyValueMessage = Messages.PinDialog_IncorrectUserPIN
                            }                            
                        };
                if (isTryingToChangeDsPin)
                {
                    controlsTxt.Add(
                        new CurrentPinDescriptor
                        {
                            Text = Messages.PinDialog_DSPIN,
                            EmptyValueMessage = Messages.PinDialog_IncorrectDSPIN
                        });
                }

                // The notification kind is chosen only now, after the status read, so a failure
                // before this point records an error without a matching "started" entry.
                AddNotification(isTryingToChangeDsPin ? ApplicationNotificationType.ChangeDSPinTokenStarted : ApplicationNotificationType.SetDSPinTokenStarted, tokenName, tokenId, modelName);

                var changeDsPinDlg = new ChangePinDialog(pinDlgMsgs,
                    controlsTxt.ToArray(),
                    applet.Label, applet,
                    dsPinPolicy,
                    (d, currentPins, newPin) =>
                    {
                        // Unlike ChangeUserPIN, the whole current-PIN array is passed on.
                        // SetOrChangeDsPinAction receives the user PIN first, then the DS PIN when
                        // changing.
                        DialogActions.SetOrChangeDsPinAction(d, tokenId, applet, currentPins, newPin, () => m_TokenService);
                    }
                    );
                using (var changeDsPinDialog = changeDsPinDlg)
                {
                    if (ShowDialogSafety(changeDsPinDialog, mainHandle) == System.Windows.Forms.DialogResult.OK)
                    {
                        Helpers.RaiseEventSyncAndSafe(OnRefreshTokens, null);

                        AddNotification(isTryingToChangeDsPin ? ApplicationNotificationType.ChangeDSPinTokenFinished : ApplicationNotificationType.SetDSPinTokenFinished, tokenName, tokenId, modelName);
                        return true;
                    }
                    else
                    {
                        // A non-OK close is recorded as an incorrect current PIN for either set or
                        // change, matching the chosen variant.
                        AddNotification(isTryingToChangeDsPin ? ApplicationNotificationType.ChangeDSPinTokenIncorrectCurrentPin : ApplicationNotificationType.SetDSPinTokenIncorrectCurrentPin, tokenName, tokenId, modelName);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error at SetOrChangeDSPIN", ex);
                AddNotification(isTryingToChangeDsPin ? ApplicationNotificationType.ChangeDSPinTokenError : ApplicationNotificationType.SetDSPinTokenError, ex.Message, tokenName, tokenId, modelName);
                Helpers.RaiseEventSyncAndSafe(OnStateChanged, this, new ExtensionInfoEventArgs()
                {
                    Text = string.Format(isTryingToChangeDsPin ? Localization.Resources.ExecuterExtension_ChangeDSPINFailedPattern : Localization.Resources.ExecuterExtension_SetDSPINFailedPattern,
                        ex.Message),
                    Icon = System.Windows.Forms.ToolTipIcon.Error,
                    Ex = ex,
                    ExplicityShow = true
                }
                    );
            }

            return false;
        }

        /// <summary>
        /// Adapts the PUK dialog callback to DialogActions.UnlockByPukAction. It supplies the token
        /// service lazily through a lambda and receives the action's two out flags. The PIN value
        /// arrives from the dialog and is marked with TraceSecret.
        /// </summary>
        private void UnlockByPUKImpl(UnlockPinByPukDialog dialog, string tokenId, ITokenApplet applet, [TraceSecret]string currentPin)
        {
            bool allPinsRept, pinReset;
            DialogActions.UnlockByPukAction(dialog, tokenId, applet, currentPin, () => m_TokenService,
                out allPinsRept, out pinReset);            
        }
    }
}
