/*
 * Shows token cards in a scrolling top-to-bottom panel with a message label docked above it.
 * ShowTokens reconciles the cards with a new token array: cards whose key is gone are removed and
 * disposed, matching cards are updated in place, and new tokens get new cards. Each card's menu
 * comes from the token menu extension when one is loaded. SetError shows red text and disables the
 * cards; RemoveError enables them again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility;

namespace MelmeLin.Client.UI
{
    /// <summary>
    /// Вкладка токенов: карточки токенов (TokenControl) с действиями из расширения меню токена и
    /// строка ошибки/сообщения над ними
    /// </summary>
    public class TokensContainer : UserControl
    {
        private readonly Label lbMessage;
        private readonly FlowLayoutPanel panelTokens;

        public TokensContainer()
        {
            lbMessage = new Label { Dock = DockStyle.Top, Visible = false, AutoSize = false, Height = 40 };
            panelTokens = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            // Add order matters for docking: the label, added last, is laid out first and takes
            // the top 40 pixels, and the panel fills what remains.
            Controls.Add(panelTokens);
            Controls.Add(lbMessage);
        }

        /// <summary>
        /// Текст ошибки или сообщения, показанный над карточками (пустой, если скрыт)
        /// </summary>
        public string MessageText
        {
            get { return lbMessage.Visible ? lbMessage.Text : string.Empty; }
        }

        public IEnumerable<TokenControl> TokenControls
        {
            get { return panelTokens.Controls.OfType<TokenControl>(); }
        }

        public void SetError(string message)
        {
            lbMessage.Text = message;
            lbMessage.ForeColor = System.Drawing.Color.Red;
            lbMessage.Visible = true;
            panelTokens.Enabled = false;
        }

        public void RemoveError()
        {
            panelTokens.Enabled = true;
            // Only red text counts as an error here, so a message shown in any other colour stays
            // visible until HideStaticMessage.
            if (lbMessage.ForeColor == System.Drawing.Color.Red)
                lbMessage.Visible = false;
        }

        public void HideStaticMessage()
        {
            lbMessage.Visible = false;
        }

        /// <summary>
        /// Карточка на каждый токен (по ключу BuildControlKey); карточки пропавших токенов убираются
        /// </summary>
        public void ShowTokens(MetaToken[] tokens)
        {
            // Matching relies on each card's Name being equal to the key built for its token;
            // duplicate keys collapse into one set entry.
            var keys = new HashSet<string>(tokens.Select(TokenControl.BuildControlKey));
            // ToArray snapshots the stale cards first, because Controls can't change while it is
            // being enumerated.
            foreach (var old in TokenControls.Where(c => !keys.Contains(c.Name)).ToArray())
            {
                panelTokens.Controls.Remove(old);
                old.Dispose();
            }
            foreach (var token in tokens)
            {
                // If two tokens share a key, the second finds the card made for the first and
                // reassigns it, so duplicates show as a single card.
                var control = TokenControls.FirstOrDefault(c => c.Name == TokenControl.BuildControlKey(token));
                if (control == null)
                {
                    control = new TokenControl();
                    panelTokens.Controls.Add(control);
                }
                control.AssignToken(token);
                // Действия карточки (ссылки и контекстное меню) даёт расширение меню токена (067)
                var menu = Proxy.ExtensionManager.GetExtension<IClientSTSUiTokenControlMenuExtension>();
                // When no menu extension is loaded, cards are shown without actions.
                if (menu != null)
                {
                    menu.Initialize(CurrentContext.EventDispatcher.AddCommand);
                    // The menu is rebuilt from the token and the current client settings every
                    // time ShowTokens runs, including for existing cards.
                    control.CreateContextMenu(menu.MenuItems(token, CurrentContext.EventDispatcher.GetClientSettings()));
                }
            }
        }
    }
}
