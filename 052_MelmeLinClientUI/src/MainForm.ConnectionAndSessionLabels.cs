/*
 * Logs token connect and disconnect events and queues them as notifications, and maps session
 * states to the session label and the open/close link. The connect handler builds one notification
 * type from the event args and the current Windows user. It writes an event-log record, adds a
 * Notification to the shared m_NotificationsToSend list under a lock, then calls
 * SendLocalNotifications. UpdateSessionLabels combines the two state-to-text mappers.
 * DisableSessions may clear the dispatcher's connected-to-server flag before calling
 * DisableSessionMenu.
 */
using System;
using System.Security.Principal;
using System.Xml.Linq;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common;
using MelmeLin.Common.UI.Extensions;
using MelmeLin.Transport;
using SYRERIX.Common.UI;
using MelmeLin.Client.UI.Localization;

namespace MelmeLin.Client.UI
{
    /// <summary>
    /// Главное окно управления агентом
    /// </summary>
    public partial class MainForm : SPIForm, IClientUIExtensionSite
    {
        #region Private methods

        private void EventDispatcherOnUpdateTokens(object sender, Extensibility.TokenInventory.EventDispatcher.TokensEventArgs e)
        {
        }

        private void EventDispatcherOnTalRefreshError(object sender, TextEventArgs eventArgs)
        {

        }

        private void EventDispatcherOnTalRefreshSuccess(object sender, EventArgs eventArgs)
        {

        }

        /// <summary>
        /// Any exception in this handler is logged and swallowed, so a failure never propagates
        /// back to the event dispatcher.
        /// </summary>
        private void EventDispatcherOnConnectedDisconnected(object sender, Extensibility.TokenInventory.EventDispatcher.ConnectedDisconnectedEventArgs Args)
        {
            try
            {
                // A connect picks 12 and a disconnect picks 13, and the same value goes to both
                // the event-log record and the notification Type.
                int notificationType = Args.Connected ? 12 : 13;
                object[] recordArgs = new object[] { Args.TokenLabel, Args.TokenId, Args.ModelName, WindowsIdentity.GetCurrent().Name };
                string windowsUser = WindowsIdentity.GetCurrent().Name;

                // This try has its own catch, so a failed event-log write is logged and the
                // notification is still queued and sent.
                try
                {
                    AddTokenRecordToEventLogByNotificationType(notificationType, recordArgs);
                }
                catch (Exception ex)
                {
                    Logger.Error("AddTokenRecordToEventLogByNotificationType failed", ex);
                }

                // The token id, label, model id and Windows user are serialized as a Parameters
                // XML element into EventData.
                XElement eventData = new XElement("Parameters");
                eventData.Add(new XElement("tokenGlobalId", Args.TokenId));
                eventData.Add(new XElement("TokenLabel", Args.TokenLabel));
                eventData.Add(new XElement("ModelId", Args.ModelId));
                eventData.Add(new XElement("WindowsUser", windowsUser));

                // EventType is 2 only for a connected token that is not registered:
                // Connected=true, Registered=false gives 2, while Connected=false or
                // Registered=true gives 1.
                Notification notification = new Notification
                {
                    EventCategotyCode = EventCategoriesMap.CLIENT_UI,
                    Type = notificationType,
                    UserExternalId = GetAuthUserExternalId(),
                    Arg1 = Args.TokenLabel,
                    Arg2 = Args.TokenId,
                    Arg3 = Args.ModelName,
                    Arg4 = windowsUser,
                    EventData = eventData.ToString(),
                    EventType = !Args.Registered && Args.Connected ? 2 : 1
                };

                // The list is shared, so only the Add runs under the lock, and
                // SendLocalNotifications is called after the lock is released.
                lock (m_NotificationsToSend)
                {
                    m_NotificationsToSend.Add(notification);
                }

                SendLocalNotifications();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void StopTrayAnimation()
        {
        }

        private void StartTrayAnimation()
        {
        }

        private void UpdateSessionLabels(Extensibility.SessionManager.ESessionState state)
        {
            lbSession.Text = GetSessionStateString(state);
            llOpenCloseSession.Text = GetLinkSessionManageString(state);
            // The link is enabled only when the mapper returns text. Opened and Closed give link
            // text, while Opening, Closing and any other state give an empty string and a disabled
            // link.
            llOpenCloseSession.Enabled = llOpenCloseSession.Text.Length > 0;
        }

        private string GetSessionStateString(Extensibility.SessionManager.ESessionState state)
        {
            // Any state not listed falls back to the unknown-agent message, so the label is never
            // left empty.
            switch (state)
            {
                case Extensibility.SessionManager.ESessionState.Closed:
                    return Messages.ESessionState_Closed;
                case Extensibility.SessionManager.ESessionState.Opeinig:
                    return Messages.ESessionState_Opeinig;
                case Extensibility.SessionManager.ESessionState.Opened:
                    return Messages.ESessionState_Opened;
                case Extensibility.SessionManager.ESessionState.Closing:
                    return Messages.ESessionState_Closing;
                default:
                    return Messages.E_EAP_AGENT_UNKNOWN;
            }
        }

        private string GetLinkSessionManageString(Extensibility.SessionManager.ESessionState state)
        {
            switch (state)
            {
                case Extensibility.SessionManager.ESessionState.Opened:
                    return Messages.MainForm_CloseSession;
                case Extensibility.SessionManager.ESessionState.Closed:
                    return Messages.MainForm_OpenSession;
                default:
                    return string.Empty;
            }
        }

        private void DisableSessions()
        {
            // The connected flag is cleared only when the current state does not allow the session
            // to stay open, but the session menu is disabled in both cases.
            if (!CurrentContext.StateManager.CurrentState.AvaliableForStaySessionOpened)
            {
                CurrentContext.EventDispatcher.ConnectedToServer = false;
            }
            DisableSessionMenu();
        }

        private void DisableSessionMenu()
        {
        }
        #endregion
    }
}
