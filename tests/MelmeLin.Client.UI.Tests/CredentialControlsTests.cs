/*
 * Tests the logon dialog's credential list in a real, shown WinForms window. Run builds the form
 * and panel on its own STA thread, records every OnCredentialsSelected event in a list and passes
 * both to the test body. Type sets a named text box and pumps messages so the controls' handlers
 * run. Tokens are given as interfaces made by Fake, a RealProxy that answers getters from a
 * dictionary. The assertions read the last recorded selection, or check that no selection was
 * raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Extensibility.Controls;
using MelmeLin.Common.Tokens;
using MelmeLin.Transport.STS;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelmeLin.Client.UI.Tests
{
    // The logon dialog's credential list (FlowLayoutPanelSelectable) in a shown window, on an STA
    // thread; the user's typing and clicks are the controls' own events.
    public class CredentialControlsTests
    {
        /// <summary>
        /// The tests pass showAll as true with no tokens to reach the password controls, and as
        /// false with tokens to reach the token controls.
        /// </summary>
        private static void Run(IEnumerable<MetaToken> tokens, bool showAll, Action<FlowLayoutPanelSelectable, List<SelectedCredentialsEventArgs>> body)
        {
            // An exception on the UI thread is captured here and rethrown on the test thread with
            // its original stack; without this it would be lost.
            ExceptionDispatchInfo error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (var form = new Form { Width = 400, Height = 400 })
                    {
                        var panel = new FlowLayoutPanelSelectable { Dock = DockStyle.Fill };
                        var selected = new List<SelectedCredentialsEventArgs>();
                        panel.OnCredentialsSelected += (s, e) => selected.Add(e);
                        form.Controls.Add(panel);
                        // The form is shown before the controls are built, and DoEvents then
                        // processes pending messages before the body runs.
                        form.Show();
                        panel.RebuildCredentialControls(tokens, showAll);
                        Application.DoEvents();
                        body(panel, selected);
                    }
                }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
            });
            // WinForms controls need a single-threaded apartment, so the body runs on this thread
            // rather than on the test's thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // A body that hangs fails the test after 2 minutes instead of blocking the run.
            Assert.True(thread.Join(TimeSpan.FromMinutes(2)));
            if (error != null) error.Throw();
        }

        private static void Type(Control control, string name, string text)
        {
            // Find searches nested controls, and Single fails unless exactly one control has that
            // name; DoEvents lets the text-change handling finish.
            control.Controls.Find(name, true).Single().Text = text;
            Application.DoEvents();
        }

        [Fact]
        public void PasswordAndDomainPasswordReadWhatIsTyped()
        {
            Run(new MetaToken[0], true, (panel, selected) =>
            {
                // DomainPasswordCredentialsControl is also a PasswordCredentialsControl, so it is
                // excluded to pick the plain one.
                var password = panel.Controls.OfType<PasswordCredentialsControl>().Single(c => !(c is DomainPasswordCredentialsControl));
                Type(password, "tbUserName", "alice");
                Type(password, "tbPassword", "secret");
                var credentials = (SelectedPasswordCredentials)selected.Last().Credentials;
                Assert.Equal(EClientCredentialType.Password, credentials.CredentialType);
                Assert.Equal("alice", credentials.PasswordCredentials.UserName);
                Assert.Equal("secret", credentials.PasswordCredentials.UserPassword);

                var domain = panel.Controls.OfType<DomainPasswordCredentialsControl>().Single();
                // The part before the backslash becomes Domain and the rest UserName.
                Type(domain, "tbUserName", @"CORP\bob");
                Type(domain, "tbPassword", "pa55");
                var domainCredentials = (SelectedDomainPasswordCredentials)selected.Last().Credentials;
                Assert.Equal(EClientCredentialType.Domain, domainCredentials.CredentialType);
                Assert.Equal("CORP", domainCredentials.PasswordCredentials.Domain);
                Assert.Equal("bob", domainCredentials.PasswordCredentials.UserName);
                Assert.Equal("pa55", domainCredentials.PasswordCredentials.UserPassword);
            });
        }

        [Fact]
        public void EmptyPasswordIsRefusedWithTheResourceMessage()
        {
            var messages = new ResourceManager("MelmeLin.Client.UI.Extensibility.Localization.Messages", typeof(PasswordCredentialsControl).Assembly);
            Run(new MetaToken[0], true, (panel, selected) =>
            {
                var password = panel.Controls.OfType<PasswordCredentialsControl>().First();
                Type(password, "tbUserName", "alice");
                // With only the user name typed and focus on the empty password box, the selection
                // must be invalid and the error must be the E_EAP_AGENT_EMPTYFIELD resource text.
                password.Controls.Find("tbPassword", true).Single().Focus();
                Application.DoEvents();
                Assert.True(password.Focused);
                Assert.False(panel.IsSelectedCredentialsValid);
                // errorProvider is private and is read by reflection, so renaming that field
                // breaks this test.
                var errors = (ErrorProvider)typeof(PasswordCredentialsControl).GetField("errorProvider", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(password);
                Assert.Equal(messages.GetString("E_EAP_AGENT_EMPTYFIELD"), errors.GetError(password.Controls.Find("tbPassword", true).Single()));

                Type(password, "tbPassword", "secret");
                // Typing the password turns the selection valid.
                Assert.True(panel.IsSelectedCredentialsValid);
            });
        }

        [Fact]
        public void TokenCredentialsCarryTheChosenToken()
        {
            // Each key is an interface member's name without "get_"; the applet is nested inside
            // the token's Applets value.
            var applet = Fake<ITokenApplet>.Of(new Dictionary<string, object> { { "AppletId", "A1" }, { "Label", "Alice token" }, { "SerialNumber", "0042" } });
            var token = Fake<IPhysicalTokenWithTokenModel>.Of(new Dictionary<string, object> { { "TokenId", "T-1" }, { "ModelId", "M-1" }, { "ModelName", "Model" }, { "Applets", new[] { applet } } });
            Run(new[] { new MetaToken(token) { HasAuthentificator = true } }, false, (panel, selected) =>
            {
                var control = panel.Controls.OfType<SimpleTokenControl>().Single();
                Assert.Contains(control.Controls.OfType<Label>(), l => l.Text == "Alice token");
                // Focusing the token's label selects it, which raises token credentials with the
                // proxy's TokenId, ModelId and applet Label.
                control.Controls.Find("lTokenLabel", true).Single().Focus();
                Application.DoEvents();
                var credentials = (SelectedTokenCredentials)selected.Last().Credentials;
                Assert.Equal(EClientCredentialType.Token, credentials.CredentialType);
                Assert.Equal("T-1", credentials.Token.TokenId);
                Assert.Equal("M-1", credentials.Token.ModelId);
                Assert.Equal("Alice token", credentials.Token.Label);
            });
        }

        [Fact]
        public void CredentialsOfAnUnlistedTokenLeaveTheFocusAlone()
        {
            // Two tokens, each with one applet whose label equals the token id.
            var tokens = new[] { "T-1", "T-2" }.Select(id => new MetaToken(Fake<IPhysicalTokenWithTokenModel>.Of(new Dictionary<string, object> { { "TokenId", id }, { "ModelId", "M-1" },
                { "Applets", new[] { Fake<ITokenApplet>.Of(new Dictionary<string, object> { { "AppletId", "A1" }, { "Label", id } }) } } })) { HasAuthentificator = true }).ToArray();
            Run(tokens, false, (panel, selected) =>
            {
                panel.Controls.OfType<SimpleTokenControl>().First().Controls.Find("lTokenLabel", true).Single().Focus();
                Application.DoEvents();
                // The events from focusing the first token are cleared so only what
                // SetSelectCredetials raises is counted.
                selected.Clear();
                // T-3 matches no listed token, so no selection event may follow.
                panel.SetSelectCredetials(new SelectedTokenCredentials(new MelmeLin.Transport.STS.ProxyConfig.TokenInfo { TokenId = "T-3" }));
                Application.DoEvents();
                Assert.Empty(selected);
            });
        }
    }

    // An interface whose getters answer from a table (the token the test gives).
    internal class Fake<T> : RealProxy
    {
        /// <summary>
        /// Getter results keyed by property name.
        /// </summary>
        private readonly Dictionary<string, object> values;

        /// <summary>
        /// base(typeof(T)) makes the transparent proxy implement T, which RealProxy allows only for
        /// interfaces or MarshalByRefObject types.
        /// </summary>
        private Fake(Dictionary<string, object> values) : base(typeof(T)) { this.values = values; }

        /// <summary>
        /// Every member call on the returned proxy goes to Invoke.
        /// </summary>
        public static T Of(Dictionary<string, object> values) { return (T)new Fake<T>(values).GetTransparentProxy(); }

        public override IMessage Invoke(IMessage msg)
        {
            // Getters arrive as methods named get_X; removing "get_" gives the key, e.g.
            // get_TokenId looks up "TokenId".
            var call = (IMethodCallMessage)msg;
            var type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
            object value;
            // A missing key returns null for reference types and a default instance for value
            // types (false for bool, 0 for int), so the unboxing never fails; void members return
            // null.
            if (!values.TryGetValue(call.MethodName.Replace("get_", ""), out value) && type.IsValueType && type != typeof(void))
                value = Activator.CreateInstance(type);
            // No out arguments are returned, so members of T with out or ref parameters get none
            // back.
            return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
        }
    }
}
