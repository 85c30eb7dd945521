using System.Linq;
using System.Resources;
using System.Windows.Forms;
using MelmeLin.Client.UI;
using MelmeLin.Client.UI.Extensibility;
using Xunit;

namespace MelmeLin.ClientSTS.UI.Tests
{
    /// <summary>
    /// The Tokens tab and the token commands of the 067 plug-in, after a password logon as alice
    /// (no token attached here).
    /// </summary>
    public class TokenTests
    {
        /// <summary>The serial numbers the token cards show.</summary>
        private static string Cards(TrayClient client)
        {
            return client.Run(() => TrayClient.OnForm(() => string.Join(",", TrayClient.Field<TokensContainer>("tokensContainer").TokenControls
                .Select(c => c.Controls.Find("lSerial", true).Single().Text))));
        }

        [Fact]
        public void TheTokensTabShowsTheUsersServerTokens()
        {
            using (var client = new TrayClient())
            {
                TrayClientTests.Logon(client, "alice-pass");
                TrayClient.WaitFor(() => Cards(client) == "0A1B2C3D", "the cards show " + Cards(client));
            }
        }

        /// <summary>
        /// The card's actions come from 067's token menu: sync and enroll need the token attached
        /// here (a TAL object), so the server token's card lists both greyed out and links neither.
        /// </summary>
        [Fact]
        public void TheServerTokensCardOffersNoSyncOrEnrollWithoutTheTokenAttached()
        {
            using (var client = new TrayClient())
            {
                TrayClientTests.Logon(client, "alice-pass");
                TrayClient.WaitFor(() => Cards(client) == "0A1B2C3D", "the cards show " + Cards(client));
                Assert.Equal("ControlMenuExtension_SyncMsg:False:False,ControlMenuExtension_DoMsg:False:False", client.Run(() => TrayClient.OnForm(() =>
                {
                    TokenControl card = TrayClient.Field<TokensContainer>("tokensContainer").TokenControls.Single();
                    var texts = new ResourceManager("Aladdin.EMS.Client.UI.Localization.Resources", Proxy.ExtensionManager.GetExtension<IClientSTSUiTokenControlMenuExtension>().GetType().Assembly);
                    var links = card.Controls.Find("panelActions", true).Single().Controls.OfType<LinkLabel>().Select(l => l.Text).ToArray();
                    return string.Join(",", new[] { "ControlMenuExtension_SyncMsg", "ControlMenuExtension_DoMsg" }.Select(key =>
                    {
                        ToolStripItem item = card.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == texts.GetString(key));
                        return key + ":" + item.Enabled + ":" + links.Contains(item.Text);
                    }));
                })));
            }
        }
    }
}
