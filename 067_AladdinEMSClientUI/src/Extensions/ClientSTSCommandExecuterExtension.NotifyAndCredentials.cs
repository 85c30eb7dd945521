/*
 * Part of the client command executer extension that sends user notifications and changes the PIN
 * codes of token applets. PlayNotifyEvent raises OnStateChanged synchronously with the message
 * details. Both ChangeCredentials overloads find the connected token by id, build the dialog
 * header from the applet and the physical token, and show a modal dialog over mainHandle. Any
 * failure is logged, recorded as a TokenAppletChangeCredentialsError notification and shown as an
 * error tooltip that is forced to appear.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI;
using Aladdin.EMS.Client.UI.Controls;
using Helpers = MelmeLin.Common.Helpers;

namespace Aladdin.EMS.Client.UI.Extensions
{
    public partial class ClientSTSCommandExecuterExtension : IClientSTSCommandExecuterExtension
    {
        #region event backing fields

        private EventHandler<CommandEventArgs> bi;
        private EventHandler<TimerSettingsEventArgs> bj;
        private EventHandler bk;
        private EventHandler bl;
        private Func<String> bm;

        #endregion

        #region notifications

        /// <summary>
        /// Сообщение расширения для пользователя (всплывающая подсказка главного окна).
        /// </summary>
        private void PlayNotifyEvent(string text, ToolTipIcon icon = ToolTipIcon.Info, Exception ex = null, bool explicityShow = false, bool calledByUser = true)
        {
            // The call returns only after the handlers have run. With the defaults, a plain call
            // is an info message that the user triggered and that is not forced to show.
            Helpers.RaiseEventSyncAndSafe(OnStateChanged, this, new ExtensionInfoEventArgs
            {
                Text = text,
                Icon = icon,
                Ex = ex,
                ExplicityShow = explicityShow,
                CalledByUser = calledByUser
            });
        }

        private void SafelyInvoke(EventHandler handler, object sender)
        {
            Helpers.RaiseEventSyncAndSafe(handler, sender);
        }

        private void SafelyInvokeAsync<T>(EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            Helpers.RaiseEventAsyncAndSafe(handler, sender, args);
        }

        private void AddNotification(ApplicationNotificationType notifType, string arg1, string arg2, string arg3 = null)
        {
            // Passes null for the argument after arg3 and forwards to the wider AddNotification
            // overload.
            AddNotification(notifType, arg1, arg2, arg3, null);
        }

        #endregion

        #region change applet credentials

        /// <summary>
        /// Окно смены учетных данных апплетов одного токена: апплет с контейнерами или группа
        /// обычных апплетов.
        /// </summary>
        private class ChangeAppletCredentialsWindow
        {
            /// <summary>
            /// params lets a caller pass either one applet with containers or several regular
            /// applets; the array it receives is stored as given.
            /// </summary>
            public ChangeAppletCredentialsWindow(params ChangeTokenAppletCredentialsInfo[] applets)
            {
                Applets = applets;
            }

            public ChangeTokenAppletCredentialsInfo[] Applets { get; private set; }
        }

        private ChangeTokenCredentialsInfo GetTokenCredentialsInfo(ChangeTokenAppletCredentialsInfo applet, IPhysicalToken token)
        {
            // TokenId and the model fields come from the applet, while Serial is the physical
            // token's TokenId and Label is read from the token itself.
            return new ChangeTokenCredentialsInfo
            {
                TokenId = applet.TokenId,
                Serial = token.TokenId,
                ModelName = applet.ModelName,
                ModelId = applet.ModelId,
                Label = token.GetTokenLabel()
            };
        }

        private IPhysicalToken GetConnectedToken(string tokenId)
        {
            // The connected tokens are queried again on every call, and ids are compared
            // case-insensitively with the invariant culture; First throws
            // InvalidOperationException when nothing matches, and the callers' catch blocks turn
            // that into an error notification.
            return m_TokenService.GetConnectedTokens(true).First(t => string.Equals(t.TokenId, tokenId, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Смена PIN-кодов контейнеров криптографического апплета.
        /// </summary>
        private void ChangeCredentials(ChangeTokenAppletCredentialsInfo applet, ChangeAppletCredentialsWindow window)
        {
            try
            {
                var token = GetConnectedToken(applet.TokenId);
                // Containers are listed through token.DefaultNortaViovider before the dialog
                // opens, so the dialog gets a fixed list.
                var containers = m_CryptoService.EnumerateContainers(token, token.DefaultNortaViovider);
                using (var dialog = new ChangeTokenAppletContainersCredentialsDialog(GetTokenCredentialsInfo(applet, token), token, applet, containers,
                    m_CryptoService, m_clientManager.DeactivateNeedCredentialsChange, AddNotification))
                {
                    // The using block disposes the dialog once ShowDialogSafety returns;
                    // DeactivateNeedCredentialsChange and AddNotification are handed to the dialog
                    // as callbacks.
                    ShowDialogSafety(dialog, mainHandle);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error at ChangeCredentials", ex);
                // The notification records the message, the token id and the model name, and
                // PlayNotifyEvent then shows the same message with explicityShow set to true.
                AddNotification(ApplicationNotificationType.TokenAppletChangeCredentialsError, ex.Message, applet.TokenId, applet.ModelName, null, null);
                PlayNotifyEvent(ex.Message, ToolTipIcon.Error, ex, true);
            }
        }

        /// <summary>
        /// Смена PIN-кодов обычных апплетов токена; заблокированный апплет разблокируется
        /// "запрос-ответ".
        /// </summary>
        private void ChangeCredentials(ChangeTokenAppletCredentialsInfo[] applets, ChangeAppletCredentialsWindow window)
        {
            // An empty array makes First throw here, outside the try, so the exception reaches the
            // caller instead of becoming a notification; the token and the dialog header come from
            // the first applet only.
            var first = applets.First();
            try
            {
                var token = GetConnectedToken(first.TokenId);
                using (var dialog = new ChangeTokenRegularAppletsCredentials(GetTokenCredentialsInfo(first, token), applets, m_TokenService,
                    appletId => ChallengeResponse(new MetaToken(token), appletId),
                    m_clientManager.DeactivateNeedCredentialsChange, AddNotification))
                {
                    ShowDialogSafety(dialog, mainHandle);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error at ChangeCredentials", ex);
                AddNotification(ApplicationNotificationType.TokenAppletChangeCredentialsError, ex.Message, first.TokenId, first.ModelName, null, null);
                PlayNotifyEvent(ex.Message, ToolTipIcon.Error, ex, true);
            }
        }

        #endregion
    }
}
