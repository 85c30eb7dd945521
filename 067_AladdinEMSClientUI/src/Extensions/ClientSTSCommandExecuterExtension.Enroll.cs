/*
 * Enrolls a connected token for the current user in one of two ways: automatically behind a modal
 * progress dialog, or interactively through a wizard. It also checks whether a token's physical
 * lock state allows synchronization. Both enroll paths reject tokens without applets or a missing
 * user external id and look up the server user. They then refresh the token list, announce
 * success, and publish any sync report as a notification and an asynchronous event. The automatic
 * path shares m_ProgressDialog with ShowTooltip, which routes the manager's progress messages into
 * that dialog while it exists.
 */
using System;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.DataObject;
using System.Linq;
using System.Windows.Forms;
using log4net;
using PostSharp.Aspects;
using MelmeLin.Common.UI;
using MelmeLin.Common.Tokens;
using MelmeLin.Common;
using Aladdin.EMS.Common;
using Aladdin.EMS.Client.UI.Controls;
using Aladdin.EMS.Client.UI.Wizards;
using MelmeLin.Transport;
using MelmeLin.Common.UI.Wizards;
using MelmeLin.Common.UI.Wizards.Tokens;
using System.Timers;
using MelmeLin.Client;
using Aladdin.EMS.Client.UI.Localization;

namespace Aladdin.EMS.Client.UI.Extensions
{
    public partial class ClientSTSCommandExecuterExtension : IClientSTSCommandExecuterExtension
    {
        #region Enroll Token
        /// <summary>
        /// Automatic enrollment: prepare, apply and process all run inside the progress dialog's
        /// action. A CancelOperationException becomes a cancelled notification with a warning
        /// balloon, and any other exception becomes a critical notification with an error balloon.
        /// The finally block clears m_ProgressDialog so that ShowTooltip stops forwarding to a
        /// dialog that is gone.
        /// </summary>
        private void EnrollToken(MetaToken token)
        {
            try
            {
                AddNotification(ApplicationNotificationType.EnrollTokenStarted);

                // A null or empty applet array stops enrollment before any server call, so nothing
                // is created for the token.
                if (token.TalToken.Applets == null || token.TalToken.Applets.Length == 0)
                    throw new Exception(Resources.ExecuterExtension_NoAppletsFoundInTokenMsg);

                var TokenId = token.TokenId;
                var userExternalID = CurrentUserExtrernalId;

                if (userExternalID == null)
                    throw new Exception(Resources.ExecuterExtension_UserExternalIdNotFoundMsg);

                PlayNotifyEvent(string.Format(Resources.ExecuterExtension_SyncStartingPattern, TokenId));

                // The returned user is dereferenced for its Id below, so the lookup must succeed.
                User user = m_clientManager.GetUserByExternalId(userExternalID);

                // The same title is used for the progress dialog and for the applet parameter page
                // opened from the action.
                var ENROLL_WINDOW_TITLE = string.Format(Resources.ExecuterExtension_EnrollPattern, TokenId);

                // создание и настройка менеджера
                ClientEnrollManager enrollManager = new ClientEnrollManager(new TokenClientEnrollWizardHandler(m_clientManager), 
                    user.Id, (Token)token.ServerToken, token.TalToken, true, mainHandle);
                
                // The subscription is made before the dialog opens so that every state the manager
                // reports during the action reaches ShowTooltip.
                enrollManager.ShowCurrentState += ShowTooltip;

                // Функция полного цикла инициализации
                var asyncEnroll = new Action(() =>
                                                 {
                                                     // The action only throws when PrepareEnroll fails
                                                     // and also recorded an exception. A false result
                                                     // with no LastException continues on to
                                                     // ApplyEnrollParams.
                                                     if (!enrollManager.PrepareEnroll()
                                                         && enrollManager.LastException != null)
                                                     {
                                                         Logger.Error("EnrollTokenWizard error", enrollManager.LastException);
                                                         throw enrollManager.LastException;
                                                     }

                                                     // The handler is attached after PrepareEnroll, so
                                                     // only parameter requests raised by
                                                     // ApplyEnrollParams or ProcessEnroll open the
                                                     // configuration page. VisualAppletParamsIndex
                                                     // becomes the position of the requested params
                                                     // within EnrollAppletParams, for example 1 for the
                                                     // second entry, or -1 if they are not in that list.
                                                     enrollManager.RequestAppletInitParams += (parentForm, enrollParams) =>
                                                     {
                                                         // задание активного апплета модально визуальному диалогу
                                                         enrollManager.WizardContext.VisualAppletParamsIndex = 
                                                             enrollManager.WizardContext.EnrollAppletParams.ToList().IndexOf(enrollParams);

                                                         // в данном случае только один - вызов диалога конфигурации
                                                         WizardPageHost.ShowCustomPageDialog<SetAppletEnrollParamPage>(parentForm,
                                                                 enrollManager.WizardHandler, enrollManager.WizardContext, 
                                                                 ENROLL_WINDOW_TITLE);
                                                     };

                                                     // The || short-circuits, so ProcessEnroll never runs
                                                     // when ApplyEnrollParams returns false. A failure
                                                     // without LastException leaves the action without
                                                     // throwing.
                                                     if (!enrollManager.ApplyEnrollParams()
                                                         || !enrollManager.ProcessEnroll())
                                                     {
                                                         if (enrollManager.LastException != null)
                                                         {
                                                             Logger.Error("EnrollTokenWizard error", enrollManager.LastException);
                                                             throw enrollManager.LastException;
                                                         }
                                                     }
                                                 });
                               
                // The dialog is stored in the field before it is shown so that ShowTooltip can
                // push state text into it while the action runs.
                m_ProgressDialog = new ProgressDialog(asyncEnroll, ENROLL_WINDOW_TITLE);
                m_ProgressDialog.ShowProgressDialog(mainHandle, true);
                
                enrollManager.ShowCurrentState -= ShowTooltip;
                
                SafelyInvoke(OnRefreshTokens, null);

                // After the refresh, the token is looked up again by id. If it is still connected,
                // the longer message with its label is used; otherwise only the id is shown.
                var tokenOperable = m_TokenService.GetConnectedTokens(false).FirstOrDefault(t => t.TokenId == TokenId);
                if (tokenOperable == null)
                    PlayNotifyEvent(string.Format(Resources.ExecuterExtension_EnrollSuccessPattern, TokenId));
                else
                    PlayNotifyEvent(string.Format(Resources.ExecuterExtension_EnrollSuccessBigPattern,
                                                  tokenOperable.GetTokenLabel(),
                                                  TokenId));
                // The report goes into the completion notification only when it has content, while
                // the event below fires for any non-null report, even an empty one.
                var hasChanges = enrollManager.WizardContext.SyncReport != null && enrollManager.WizardContext.SyncReport.IsNotEmpty;

                AddNotification(ApplicationNotificationType.EnrollTokenCompleted,
                    hasChanges ? enrollManager.WizardContext.SyncReport : null);

                if (enrollManager.WizardContext.SyncReport != null)
                {
                    Logger.Debug("SyncReport created locally");
                    SyncReportEventArgs args = new SyncReportEventArgs() { Report = enrollManager.WizardContext.SyncReport };
                    SafelyInvokeAsync<SyncReportEventArgs>(OnSyncReportArrived, mainHandle, args);
                    Logger.Debug("SyncReport event raised");
                }                
            }
            catch (CancelOperationException ex)
            {
                Logger.Debug("Cancel EnrollToken");
                AddNotification(ApplicationNotificationType.EnrollTokenCancelled, Resources.ExecuterExtension_EnrollCanceledByUserMsg);
                PlayNotifyEvent(Resources.ExecuterExtension_EnrollCanceledByUserMsg,
                    ToolTipIcon.Warning, ex, true, false);
            }
            catch (Exception ex)
            {
                Logger.Error("Error at EnrollToken", ex);
                AddNotification(ApplicationNotificationType.EnrollTokenErrorCritical, ex.Message);
                PlayNotifyEvent(string.Format(Resources.ExecuterExtension_EnrollFailedPattern, ex.Message), ToolTipIcon.Error, ex, true, false);
            }
            finally
            {
                m_ProgressDialog = null;
            }
        }

        /// <summary>
        /// Receives progress text from the enroll manager. A trailing ellipsis is cut off, so
        /// "Writing certificates..." is shown as "Writing certificates". The field is read once
        /// into a local so that EnrollToken's finally clearing it cannot cause a null between the
        /// check and the call. The text also goes to a balloon when there is no dialog or the
        /// dialog is hidden.
        /// </summary>
        private void ShowTooltip(string state)
        {
            if (!string.IsNullOrEmpty(state) && state.EndsWith("..."))
            {
                state = state.Substring(0, state.Length - 3);
            }
            var dialog = m_ProgressDialog;
            if (dialog != null)
            {
                dialog.ShowCurrentState(state);
            }
            if (dialog == null || !dialog.Visible)
                PlayNotifyEvent(state);
        }
        #endregion

        #region Enroll Token via Wizard

        /// <summary>
        /// Interactive enrollment: the wizard drives the whole process and is disposed by the using
        /// block. Unlike EnrollToken, there is no start balloon and no separate branch for
        /// CancelOperationException; every exception is reported as a critical error.
        /// </summary>
        private void EnrollTokenManual(MetaToken token)
        {
            try
            {
                AddNotification(ApplicationNotificationType.EnrollTokenStarted);

                if (token.TalToken.Applets == null || token.TalToken.Applets.Length == 0)
                    throw new Exception(Resources.ExecuterExtension_NoAppletsFoundInTokenMsg);

                var TokenId = token.TokenId;
                var userExternalID = CurrentUserExtrernalId;

                if (userExternalID == null)
                    throw new Exception(Resources.ExecuterExtension_UserExternalIdNotFoundMsg);

                User user = m_clientManager.GetUserByExternalId(userExternalID);

                var wizard = new EnrollTokenWizard(user.Id, new TokenClientEnrollWizardHandler(m_clientManager),
                    (Token)token.ServerToken, token.TalToken, null);

                using (wizard)
                {
                    // Success requires both an OK dialog result and no exception recorded in the
                    // wizard context. Any other outcome, such as closing the wizard or an error
                    // caught inside it, is reported as a cancellation without a balloon.
                    if (ShowDialogSafety(wizard, mainHandle) == DialogResult.OK && wizard.TokenWizardContext.Exception == null)
                    {

                        SafelyInvoke(OnRefreshTokens, null);

                        // The token is looked up again after the refresh, as in EnrollToken, to
                        // pick between the labelled and the id-only success message.
                        var tokenOperable = m_TokenService.GetConnectedTokens(false).FirstOrDefault(t => t.TokenId == TokenId);
                        if (tokenOperable == null)
                            PlayNotifyEvent(string.Format(Resources.ExecuterExtension_EnrollSuccessPattern, TokenId));
                        else
                            PlayNotifyEvent(string.Format(Resources.ExecuterExtension_EnrollSuccessBigPattern,
                                                          tokenOperable.GetTokenLabel(),
                                                          TokenId));
                        // As in EnrollToken, an empty report is kept out of the notification but
                        // still raised through OnSyncReportArrived.
                        var hasChanges = wizard.TokenWizardContext.SyncReport != null && wizard.TokenWizardContext.SyncReport.IsNotEmpty;

                        AddNotification(ApplicationNotificationType.EnrollTokenCompleted,
                            hasChanges ? wizard.TokenWizardContext.SyncReport : null);

                        if (wizard.TokenWizardContext.SyncReport != null)
                        {
                            Logger.Debug("SyncReport created locally");
                            SyncReportEventArgs args = new SyncReportEventArgs() { Report = wizard.TokenWizardContext.SyncReport };
                            SafelyInvokeAsync<SyncReportEventArgs>(OnSyncReportArrived, mainHandle, args);
                            Logger.Debug("SyncReport event raised");
                        }
                    }
                    else
                        AddNotification(ApplicationNotificationType.EnrollTokenCancelled);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error at EnrollToken", ex);
                AddNotification(ApplicationNotificationType.EnrollTokenErrorCritical, ex.Message);

                PlayNotifyEvent(string.Format(Resources.ExecuterExtension_EnrollFailedPattern, ex.Message), 
                                              ToolTipIcon.Error, ex, true);
            }
        }
        #endregion

        #region LogonWizard

        /// <summary>
        /// Returns false only when PhysicalLocked compares equal to true; every other value allows
        /// synchronization. With notify left at its default, a warning balloon names the truncated
        /// token label and the id. Passing false keeps the check silent for callers that only need
        /// the answer.
        /// </summary>
        private bool IsSyncAllowedByTokenPhysicalState(MetaToken token, bool notify = true)
        {
            if (token.PhysicalLocked == true)
            {
                Logger.DebugFormat("Sync for token {0} is not allow because it's physical locked", token.TokenId);

                if (notify)
                {
                    // Блокировка токена не дает запустить синхронизацию
                    PlayNotifyEvent(string.Format(Resources.ExecuterExtension_TokenLockedSyncUnavaliablePattern,
                                                    TruncateTokenLabel(token.TalToken.GetTokenLabel()),
                                                    token.TokenId),
                        ToolTipIcon.Warning);
                }
                return false;
            }

            return true;
        }
        #endregion
    }
}
