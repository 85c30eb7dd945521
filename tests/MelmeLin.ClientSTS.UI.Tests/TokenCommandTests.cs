using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using MelmeLin.Client.UI;
using TokenRevokeReason = MelmeLin.Admin.Interfaces.Entities.TokenRevokeReason;
using MelmeLin.Common.UI.Wizards.Tokens;
using Xunit;

namespace MelmeLin.ClientSTS.UI.Tests
{
    /// <summary>
    /// The 067 token commands from the token card's menu, after a password logon as alice (no
    /// token attached here).
    /// </summary>
    public class TokenCommandTests
    {
        /// <summary>Alice's token in use, and a client policy that allows the loss report.</summary>
        private static void InUse(XElement data)
        {
            data.Elements("Token").Single(t => (string)t.Attribute("Id") == "10").SetAttributeValue("State", "InUsage");
            data.Add(new XElement("Profile", new XAttribute("Id", 9), new XAttribute("Code", "CLIENT_POLICY"), new XAttribute("For", "User"),
                Value("RegularySyncTimeout", "Int32", "60"), Value("FastSyncTimeout", "Int32", "5"), Value("EnableDamageLossReport", "Boolean", "true")));
        }

        private static XElement Value(string code, string type, string value)
        {
            return new XElement("Value", new XAttribute("Code", code), new XAttribute("Type", type), value);
        }

        /// <summary>Opens the context menu of the token card and clicks its item with the text (on the form's thread).</summary>
        private static bool ClickCardItem(string text)
        {
            return TrayClient.OnForm(() =>
            {
                var card = TrayClient.Field<TokensContainer>("tokensContainer").TokenControls.Single();
                var item = card.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
                card.ContextMenuStrip.Show(card, 10, 10);
                item.PerformClick();
                return item.Enabled;
            });
        }

        /// <summary>The wizard's Next or Finish button, once the page is there.</summary>
        private static void Press(TrayClient client, string button, string page)
        {
            client.Run(() => TrayClient.Answer<RevokeTokenWizard>(w => w.Controls.OfType<Panel>().SelectMany(p => p.Controls.Cast<Control>()).Any(c => c.Visible && c.GetType().Name == TrayClient.Argument.Split('|')[1]),
                w => w.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<Button>()).Single(b => b.Text == TrayClient.Argument.Split('|')[0]).PerformClick()), button + "|" + page);
        }

        [Fact]
        public void RevokeFromTheTokenCardReportsTheLossToTheServer()
        {
            using (var client = new TrayClient(InUse))
            {
                TrayClientTests.Logon(client, "alice-pass");
                TrayClient.WaitFor(() => client.Run(() => TrayClient.OnForm(() => TrayClient.Field<TokensContainer>("tokensContainer").TokenControls.Count() == 1)), "no token card");
                Assert.True(client.Run(() => ClickCardItem("ControlMenuExtension_RevokeMsg")));
                Press(client, "Next >", "OperationWelcomePage");
                client.Run(() => TrayClient.Answer<RevokeTokenWizard>(w => true, w => ((ComboBox)w.Controls.Find("cmbRevokeReason", true).Single()).SelectedItem = TokenRevokeReason.Compromise));
                Press(client, "Next >", "RevokeReasonPage");
                Press(client, "Next >", "RevokeTokenConfirmPage");
                Press(client, "Finish", "OperationFinishPage");
                TrayClient.WaitFor(() => { lock (client.Server.Calls) return client.Server.Calls.Contains("alice: RevokeToken 10 Compromise"); }, "no revoke at the server");
            }
        }

        /// <summary>
        /// Changing the user PIN and the challenge-response unlock of an applet open a session on
        /// the token itself (067 reads the PIN state and capabilities from it): with none attached,
        /// the card of a server token lists both for the server's applet greyed out and links neither.
        /// </summary>
        [Fact]
        public void TheServerTokensCardOffersNoPinChangeOrUnlockWithoutTheTokenAttached()
        {
            using (var client = new TrayClient(data =>
            {
                InUse(data);
                data.Elements("Token").Single().Add(new XElement("Applet", new XAttribute("Id", 11), new XAttribute("GlobalId", "A1"), new XAttribute("Name", "PKI"), new XAttribute("Label", "alice")));
            }))
            {
                TrayClientTests.Logon(client, "alice-pass");
                TrayClient.WaitFor(() => client.Run(() => TrayClient.OnForm(() => TrayClient.Field<TokensContainer>("tokensContainer").TokenControls.Count() == 1)), "no token card");
                Assert.Equal("ControlMenuExtension_ChangeUserPINPattern:False:False,ControlMenuExtension_UnlockPattern:False:False,ControlMenuExtension_RevokeMsg:True:True", client.Run(() => TrayClient.OnForm(() =>
                {
                    var card = TrayClient.Field<TokensContainer>("tokensContainer").TokenControls.Single();
                    var links = card.Controls.Find("panelActions", true).Single().Controls.OfType<LinkLabel>().Select(l => l.Text).ToArray();
                    return string.Join(",", new[] { "ControlMenuExtension_ChangeUserPINPattern", "ControlMenuExtension_UnlockPattern", "ControlMenuExtension_RevokeMsg" }
                        .Select(text => text + ":" + card.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == text).Enabled + ":" + links.Contains(text)));
                })));
            }
        }
    }
}
