/*
 * Shared helpers and basic tray tests: reading a label's text, waiting until a label shows a text,
 * waiting for the connected state, and logging on through the credentials dialog. The other test
 * classes import these helpers statically. The tests check that a second start of the program
 * restores the first instance's window and that a password session opens. Test parallelization is
 * turned off for the assembly because all tests drive the same kind of tray program and its
 * registry settings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using MelmeLin.Client.UI;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Client.UI.Extensibility.Controls;
using MelmeLin.Common.Localization;
using MelmeLin.Transport;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelmeLin.ClientSTS.UI.Tests
{
    /// <summary>
    /// The tray client's jobs against the client service and the stand-in server, through the
    /// form's own handlers and dialogs (run under xvfb-run).
    /// </summary>
    public class TrayClientTests
    {
        /// <summary>
        /// Expected texts come from the program's own Messages resources, so the tests compare
        /// against the same strings the form shows instead of hard-coded translations.
        /// </summary>
        internal static readonly ResourceManager Messages = new ResourceManager("MelmeLin.Client.UI.Localization.Messages", typeof(MainForm).Assembly);

        internal static string Text(TrayClient client, string label)
        {
            // The label name goes in as the call's argument and is read through
            // TrayClient.Argument inside the lambda.
            return client.Run(() => TrayClient.OnForm(() => TrayClient.Field<Control>(TrayClient.Argument).Text), label);
        }

        internal static void WaitForText(TrayClient client, string label, string text)
        {
            // The failure message reads the label once more, so a timeout reports what was shown
            // instead.
            TrayClient.WaitFor(() => Text(client, label) == text, label + " does not show " + text + " but " + Text(client, label));
        }

        internal static void Connected(TrayClient client)
        {
            // The server connection is awaited before the service status; both must show their
            // connected text.
            WaitForText(client, "lbServerConnected", Messages.GetString("E_EAP_AGENT_SERVER_CONNECTION_HAVE"));
            WaitForText(client, "lbClientServiceStatus", Messages.GetString("EComponentStatus_Running"));
        }

        [Fact]
        public void StartShowsServiceAndServerAndASecondStartSignalsTheFirst()
        {
            using (var client = new TrayClient())
            {
                Connected(client);
                // Right after start the window is minimized, which is what lets the next step see
                // it restored.
                Assert.Equal(FormWindowState.Minimized, client.Run(() => TrayClient.OnForm(() => TrayClient.Form.WindowState)));

                // A second process with the same instance argument must exit within 60 seconds,
                // and the first instance's window must then turn Normal.
                var second = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MelmeLin.ClientSTS.UI.exe") + "\" instance=" + client.Instance) { UseShellExecute = false });
                Assert.True(second.WaitForExit(60000));
                TrayClient.WaitFor(() => client.Run(() => TrayClient.OnForm(() => TrayClient.Form.WindowState)) == FormWindowState.Normal, "the first instance was not signalled");
            }
        }

        /// <summary>Session / Open in the tray menu, then the password credentials in the logon dialog.</summary>
        internal static void Logon(TrayClient client, string password)
        {
            Connected(client);
            client.Run(() => TrayClient.Click("stripOpenSession_Click"));
            client.Run(() => TrayClient.Answer<CredentialSelectorDialog>(d => true, dialog =>
            {
                ((CheckBox)dialog.Controls.Find("cbShowAll", true).Single()).Checked = true;
                // Faults returns an empty string when the dialog has no layout problems; any other
                // text fails the logon.
                string faults = WindowLayout.Faults(dialog);
                if (faults != "")
                    throw new InvalidOperationException("the logon dialog's layout: " + faults);
                // Takes the first password control that is not the domain variant, which is a
                // subclass of it.
                var control = dialog.Controls.Find("customFlowPanel", true).Single().Controls.OfType<PasswordCredentialsControl>().First(c => !(c is DomainPasswordCredentialsControl));
                control.Controls.Find("tbUserName", true).Single().Focus();
                // Events are pumped after the focus and after typing, so the controls' handlers
                // have run before OK is clicked.
                Application.DoEvents();
                control.Controls.Find("tbUserName", true).Single().Text = "alice";
                control.Controls.Find("tbPassword", true).Single().Text = TrayClient.Argument;
                Application.DoEvents();
                ((Button)dialog.Controls.Find("btOk", true).Single()).PerformClick();
            }), password);
        }

        [Fact]
        public void PasswordSessionOpens()
        {
            using (var client = new TrayClient())
            {
                Logon(client, "alice-pass");
                WaitForText(client, "lbUser", "alice");
                Assert.Equal(Messages.GetString("ESessionState_Opened"), Text(client, "lbSession"));
            }
        }
    }
}
