/*
 * Connects the token tab to the event dispatcher so that every token list the dispatcher reports
 * is redrawn as cards on the UI thread. InitTokensContainer needs CurrentContext's dispatcher to
 * exist; if subscribing fails, the error is only logged and the tab gets no updates.
 */
using System;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Extensibility.TokenInventory.EventDispatcher;
using MelmeLin.Common.UI.Extensions;
using SYRERIX.Common.UI;

namespace MelmeLin.Client.UI
{
    public partial class MainForm : SPIForm, IClientUIExtensionSite
    {
        /// <summary>
        /// Имя клиент-сервиса, как его регистрирует служба (050)
        /// </summary>
        private readonly string serviceName = "EAPClientSvc";

        /// <summary>
        /// Вкладка токенов показывает карточки токенов, которые присылает диспетчер событий
        /// </summary>
        private void InitTokensContainer()
        {
            try
            {
                // Each call adds one more subscription, so calling it twice draws every update
                // twice.
                CurrentContext.EventDispatcher.OnUpdateTokens += TokensContainerOnUpdateTokens;
            }
            catch (Exception error)
            {
                Logger.Error(error);
            }
        }

        private void TokensContainerOnUpdateTokens(object sender, TokensEventArgs e)
        {
            // The event can be raised on another thread; BeginInvoke queues the redraw to the
            // form's thread and does not wait for it.
            if (InvokeRequired)
                BeginInvoke(new Action(() => tokensContainer.ShowTokens(e.Tokens)));
            else
                tokensContainer.ShowTokens(e.Tokens);
        }
    }
}
