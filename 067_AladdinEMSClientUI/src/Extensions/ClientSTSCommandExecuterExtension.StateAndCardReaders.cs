/*
 * Turns server token commands and card reader actions into user-visible status, notifications and
 * client manager calls. Incoming command states are localized and trimmed, then sent to the
 * progress dialog when it is visible or else raised through OnStateChanged. A token's eligibility
 * for synchronization is decided from its local, linked and server data together with the client
 * profile settings. Card readers are assigned or registered through m_clientManager, with a start
 * notification first and then either a completion notification plus a token refresh or an error
 * notification carrying the exception message.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Client.UI.Extensibility;
using SessionManager = MelmeLin.Client.UI.Extensibility.SessionManager;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.UserStoreSyncStubs;
using MelmeLin.Transport;
using Aladdin.EMS.Client.UI.Localization;
using Resources = Aladdin.EMS.Client.UI.Localization.Resources;
using Aladdin.EMS.Common;
using Helpers = MelmeLin.Common.Helpers;

namespace Aladdin.EMS.Client.UI.Extensions
{
    public partial class ClientSTSCommandExecuterExtension : IClientSTSCommandExecuterExtension
    {
        #region IClientSTSCommandExecuterExtension Members
        /// <summary>
        /// Shows a server command state to the user after localizing it and dropping a trailing
        /// ellipsis.
        /// </summary>
        private void ShowCurrentState(string state)
        {
            try
            {
                // Looks up the key "TokenCommand_" plus the state, so a state of "Sync" is looked
                // up as "TokenCommand_Sync". A missing resource or a lookup exception leaves the
                // raw state text in place.
                state = ActionResources.ResourceManager.GetString("TokenCommand_" + state) ?? state;
            }
            catch (Exception)
            {
                // ignored
            }

            // Removes exactly three trailing dots, so "Updating..." becomes "Updating". Null or
            // empty text skips this step.
            if (!string.IsNullOrEmpty(state) && state.EndsWith("..."))
                state = state.Substring(0, state.Length - 3);

            Logger.DebugFormat("С сервера пришла команда: {0}.", state);

            // A visible progress dialog takes the text directly; otherwise the text goes out as an
            // info-icon state change event.
            if (m_ProgressDialog != null && m_ProgressDialog.Visible)
                m_ProgressDialog.ShowCurrentState(state);
            else
                Helpers.RaiseEventSyncAndSafe(OnStateChanged, this, new ExtensionInfoEventArgs
                {
                    Text = state,
                    Icon = ToolTipIcon.Info
                });
        }

        /// <summary>
        /// Queries the authenticated user's external id on every read and logs it, so the value is
        /// never cached.
        /// </summary>
        private string CurrentUserExtrernalId
        {
            get
            {
                var userId = GetAuthUserExteranlId();
                Logger.DebugFormat("Current user ExternalId: {0}", userId);
                return userId;
            }
        }

        /// <summary>
        /// Checks run in a fixed order. User stores pass first, then missing prerequisites fail,
        /// and only after that does the server state pick the result.
        /// </summary>
        private bool IsSyncAllowedForToken(MetaToken token, ClientSettings settings)
        {
            if (UserStoreSyncHelper.IsUserStore(token.TokenId))
                //Пользовательске хранилище не проверяем. Решение о синхронизации хранилища принимает модуль обработки запросов с сервера.
                return true; 

            //Проверка по типу токена
            Logger.DebugFormat("Token HasTalObject: {0}", token.HasTalObject);
            // The token needs a local TAL object, a link, a server object and a server-side user;
            // if any one is missing, sync is refused.
            if (!token.HasTalObject
                || !token.Linked || !token.HasServerObject || token.ServerToken.UserId == null)
            {
                return false;
            }

            // Tokens in use always sync, regardless of the profile settings.
            if (Equals(token.ServerToken.State, TokenStateMask.InUsage))
            {
                return true;                
            }
            
            // Locked and revoked tokens defer to their own profile flags.
            if (Equals(token.ServerToken.State, TokenStateMask.Locked))
                return settings.ClientProfileSettings.EnableSyncForLockedToken;

            if (Equals(token.ServerToken.State, TokenStateMask.Revoked))
                return settings.ClientProfileSettings.EnableSyncForRevokedToken;

            // Any other server state, for example Assigned, is allowed to sync.
            return true;
        }

        /// <summary>
        /// Writes each cached credential-change attempt as applet id and date to the debug log, or
        /// a single line when the cache is empty.
        /// </summary>
        private void DumpChangeCredentialsCache()
        {
            if (_changeAppletCredentialsAttempts.Any())
            {
                Logger.Debug("Attempts cache dump:");

                foreach (var it in _changeAppletCredentialsAttempts)
                {
                    Logger.DebugFormat("\tAppletId: {0}, Date: {1}", it.Key, it.Value);
                }
            }
            else
            {
                Logger.Debug("Attempts cache is empty");
            }
        }

        /// <summary>
        /// Suppresses update notifications while the action runs.
        /// </summary>
        private static void DoWithoutUpdateNotification(Action action)
        {
            CurrentContext.UpdateManager.DisableUpdateNotification = true;

            try
            {
                action();
            }
            finally
            {
                // Runs in finally, so the flag is cleared even when the action throws and the
                // exception still propagates.
                CurrentContext.UpdateManager.DisableUpdateNotification = false;
            }
        }

        /// <summary>
        /// Assigns a card reader only after the user confirms, and applies the profile's
        /// self-assignment permissions first.
        /// </summary>
        private void AssignCardReaderManual(MetaToken token)
        {
            var serverToken = token.TokenId;
            var cancel = false;
            // The dialog is shown through ActionSyncAndSafe with mainHandle as owner. Any answer
            // other than Yes cancels.
            Helpers.ActionSyncAndSafe(() => cancel = MessageBox.Show(mainHandle,
                Resources.AssignCardReader_Question,
                Resources.AssignCardReader_Caption,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes);

            // On cancel no notification or event is produced.
            if (cancel)
                return;
            
            // The start notification comes before every check, so each later failure is paired
            // with an error notification.
            AddNotification(ApplicationNotificationType.AssignCardReader_Start, serverToken);
            
            try
            {
                if (CurrentContext.SessionManager.Session != SessionManager.ESessionState.Opened)
                    throw new ClientMgrException(ClientMgrException.E_EAP_CM_USER_SESSION_NOT_OPENED);

                SYRERIX.Common.Helpers.CheckNull(token, "CardReader");
                // Defaults are replaced by m_GetSettings; a failure there is logged and rethrown
                // into the outer catch, which reports it like any other error.
                var settings = ClientSettings.DefaultClientSettings;
                try
                {
                    settings = m_GetSettings();
                }
                catch (Exception ex)
                {
                    Logger.Error("GetSettings error", ex);
                    throw;
                }
                // A reader with no server token counts as unregistered and is refused when
                // self-assigning unregistered readers is disabled.
                if (token.ServerToken == null && settings.ClientProfileSettings.SelfAssignmentNotRegisteredReaders == SelfEnrollTypes.Disable)
                    throw new ClientMgrException(ClientMgrException.E_EAP_CM_USER_NOT_HAVE_RIGHT_ASSIGN_CARD_READER);
                // A registered reader in the Assigned state is refused when self-assigning
                // registered readers is disabled; registered readers in other states pass this
                // check.
                if (token.ServerToken != null && token.ServerToken.State == TokenStateMask.Assigned && settings.ClientProfileSettings.SelfAssignmentRegisteredReaders == SelfEnrollTypes.Disable)
                    throw new ClientMgrException(ClientMgrException.E_EAP_CM_USER_NOT_HAVE_RIGHT_ASSIGN_CARD_READER);

                // The request carries the token id as global id plus the manufacture date and
                // model tag from the TAL token.
                var data = new CardReader();
                data.GlobalId = serverToken;
                data.ManufactureDate = token.TalToken.ManufactureDate;
                data.ModelTag = token.TalToken.ModelTag;
                m_clientManager.AssignCardReader(data);
                // Token lists are refreshed before the completion notification so listeners see
                // the new assignment.
                Helpers.RaiseEventSyncAndSafe(OnRefreshTokens, null);
                AddNotification(ApplicationNotificationType.AssignCardReader_Complete, serverToken);
                Helpers.RaiseEventSyncAndSafe(OnStateChanged, this,
                    new ExtensionInfoEventArgs
                    {
                        Text = string.Format(Resources.ExecuterExtension_ManualAssignCardReaderFinished, serverToken),
                        Icon = ToolTipIcon.Info
                    });
            }
            catch (Exception ex)
            {
                // Every failure, including session and permission checks, is logged, notified with
                // its message, and raised as an error event that is set to be shown explicitly.
                Logger.Error("Error at AssignCardReader", ex);
                AddNotification(ApplicationNotificationType.AssignCardReader_Error, ex.Message, serverToken);
                Helpers.RaiseEventSyncAndSafe(OnStateChanged, this,
                    new ExtensionInfoEventArgs
                    {
                        Text =
                            string.Format(Resources.ExecuterExtension_ManualAssignCardReaderFailed, serverToken, ex.Message),
                        Icon = ToolTipIcon.Error,
                        Ex = ex,
                        ExplicityShow = true
                    });
            }
        }

        /// <summary>
        /// Registers or assigns a reader without asking the user and without the self-assignment
        /// permission checks; onlyRegister selects the client manager call, notification types and
        /// message resources together.
        /// </summary>
        private void AssignCardReader(MetaToken token, bool onlyRegister)
        {
            var serverToken = token.TokenId;
            AddNotification(onlyRegister ? 
                ApplicationNotificationType.RegisterCardReader_Start : 
                ApplicationNotificationType.AssignCardReader_Start, serverToken);

            try
            {
                if (CurrentContext.SessionManager.Session != SessionManager.ESessionState.Opened)
                    throw new ClientMgrException(ClientMgrException.E_EAP_CM_USER_SESSION_NOT_OPENED);

                SYRERIX.Common.Helpers.CheckNull(token, "CardReader");
                var settings = ClientSettings.DefaultClientSettings;

                var data = new CardReader();
                data.GlobalId = serverToken;
                data.ManufactureDate = token.TalToken.ManufactureDate;
                data.ModelTag = token.TalToken.ModelTag;
                // True calls RegisterCardReader and false calls AssignCardReader, with the same
                // request data in both cases.
                if (onlyRegister)
                {
                    m_clientManager.RegisterCardReader(data);
                }
                else
                {
                    m_clientManager.AssignCardReader(data);
                }
                Helpers.RaiseEventSyncAndSafe(OnRefreshTokens, null);

                AddNotification(onlyRegister ? 
                        ApplicationNotificationType.RegisterCardReader_Complete : 
                        ApplicationNotificationType.AssignCardReader_Complete, 
                    serverToken);
                
                Helpers.RaiseEventSyncAndSafe(OnStateChanged, this,
                    new ExtensionInfoEventArgs
                    {
                        Text = string.Format(onlyRegister ?
                        Resources.ExecuterExtension_RegisterCardReaderFinished :
                        Resources.ExecuterExtension_ManualAssignCardReaderFinished, serverToken),
                        Icon = ToolTipIcon.Info
                    });
            }
            catch (Exception ex)
            {
                // The log text is the same for both modes, while the notification and message
                // differ by onlyRegister.
                Logger.Error("Error at AssignCardReader", ex);

                AddNotification(onlyRegister ? 
                    ApplicationNotificationType.RegisterCardReader_Error : 
                    ApplicationNotificationType.AssignCardReader_Error, 
                    ex.Message,
                    serverToken);

                Helpers.RaiseEventSyncAndSafe(OnStateChanged, this,
                    new ExtensionInfoEventArgs
                    {
                        Text = string.Format(onlyRegister ? 
                        Resources.ExecuterExtension_RegisterCardReaderFailed : 
                        Resources.ExecuterExtension_ManualAssignCardReaderFailed, serverToken, ex.Message),
                        Icon = ToolTipIcon.Error,
                        Ex = ex,
                        ExplicityShow = true
                    });
            }
        }

        #endregion
    }
}
