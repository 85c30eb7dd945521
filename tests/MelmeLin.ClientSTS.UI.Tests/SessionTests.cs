/*
 * Tests the session actions of the tray menu: closing a session after the confirmation box, a
 * logon with a wrong password ending as the last error, and the workstation's authentication state
 * on the Status tab. Logon and the wait helpers come from TrayClientTests. Dialogs are answered on
 * the program's side through TrayClient.Answer, matched by form type or name.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Extensibility.SessionManager;
using MelmeLin.Transport;
using Xunit;
using static MelmeLin.ClientSTS.UI.Tests.TrayClientTests;

namespace MelmeLin.ClientSTS.UI.Tests
{
    /// <summary>The user's session through the tray menu: closing it, a refused logon, the workstation's auth state.</summary>
    public class SessionTests
    {
        /// <summary>Answers the program's message box (Mono's MessageBox form) with the button of that text.</summary>
        private static void AnswerMessageBox(TrayClient client, string button)
        {
            // The button text is passed as the argument and compared with the ampersands removed,
            // because mnemonic markers are part of Text; Single throws if no button, or more than
            // one, matches.
            client.Run(() => TrayClient.Answer<Form>(f => f.GetType().FullName == "System.Windows.Forms.MessageBox+MessageBoxForm",
                box => box.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == TrayClient.Argument).PerformClick()), button);
        }

        [Fact]
        public void SessionClosesAfterTheConfirmation()
        {
            using (var client = new TrayClient())
            {
                Logon(client, "alice-pass");
                WaitForText(client, "lbUser", "alice");
                client.Run(() => TrayClient.Click("stripCloseSession_Click"));
                AnswerMessageBox(client, "Yes");
                // Waits on the session manager's state itself, then checks that the label shows
                // the localized Closed text.
                TrayClient.WaitFor(() => client.Run(() => CurrentContext.SessionManager.Session == ESessionState.Closed), "the session did not close");
                Assert.Equal(Messages.GetString("ESessionState_Closed"), Text(client, "lbSession"));
            }
        }

        [Fact]
        public void AWrongPasswordShowsTheServersRefusalAsTheLastError()
        {
            using (var client = new TrayClient())
            {
                Logon(client, "wrong");
                // The failed logon is seen through the form's m_LastError field being set, read on
                // the form's thread.
                TrayClient.WaitFor(() => client.Run(() => TrayClient.OnForm(() => TrayClient.Field<Exception>("m_LastError") != null)), "no error");
                Assert.Equal(ESessionState.Closed, client.Run(() => CurrentContext.SessionManager.Session));
                client.Run(() => TrayClient.Click("ToolStripMenuItemLastError_Click"));
                string shown = client.Run(() =>
                {
                    string text = null;
                    TrayClient.Answer<Form>(f => f.GetType().Name == "ErrorMessageForm", box =>
                    {
                        // Joins the text of every control, so the refusal is found in whichever
                        // control the form puts it; clicking AcceptButton closes the form.
                        text = string.Join("\n", box.Controls.OfType<Control>().Select(c => c.Text));
                        ((Button)box.AcceptButton).PerformClick();
                    });
                    return text;
                });
                Assert.True(shown.Contains("The user name or password is incorrect."), shown);
            }
        }

        [Fact]
        public void TheStatusTabShowsTheWorkstationAuthenticated()
        {
            using (var client = new TrayClient())
            {
                Connected(client);
                // The expected text is converted inside the program, so it uses the same localized
                // enum text the label does.
                WaitForText(client, "lbStationAuthState", client.Run(() => MelmeLin.Common.Localization.LocalizedEnumConverter.ConvertToString(EAuthState.Authenticated)));
            }
        }
    }
}
