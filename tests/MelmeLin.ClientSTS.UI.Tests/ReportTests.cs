/*
 * Drives the running tray program to check three things: a WorkstationSync step relayed by the
 * service ends with its command result on the server, the balloon filter persists its level and
 * holds back balloons of unchecked levels, and the last-sync-report menu item first says there is
 * none, then shows a raised report in the report viewer. Each test opens a TrayClient and waits
 * until it is connected. It then acts on the form through client.Run and TrayClient.OnForm, and
 * checks either what the form shows or the call log the server records. The filter test removes
 * its registry value in a finally block, so later tests start from the default level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using MelmeLin.Client.ControlRemoteClient;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common.UI.Reports;
using Microsoft.Win32;
using Xunit;
using static MelmeLin.ClientSTS.UI.Tests.TrayClientTests;

namespace MelmeLin.ClientSTS.UI.Tests
{
    /// <summary>
    /// The tray menu's last error, last sync report and balloon filter, and the workstation
    /// commands the client service relays to the tray (run under xvfb-run).
    /// </summary>
    public class ReportTests
    {
        /// <summary>
        /// Takes a snapshot while holding the list's own lock, so the LINQ searches never run over
        /// entries being appended while the program is still talking to the server.
        /// </summary>
        private static string[] Calls(TrayClient client)
        {
            lock (client.Server.Calls)
                return client.Server.Calls.ToArray();
        }

        [Fact]
        public void AWorkstationCommandRelayedByTheServiceRunsInTheTrayAndItsResultReachesTheServer()
        {
            // The service waits for the user's agent up to 5 minutes: only the tray's answer ends the sync sooner.
            using (var client = new TrayClient(data => data.Elements("Action").First(a => (string)a.Attribute("Type") == "WorkstationSync").ReplaceNodes(new XElement("Step", new XElement("Command",
                new XAttribute("Type", "ReadCertificateObjectsCommand"), new XAttribute("Store", (int)CertificateObjectStore.User),
                new XAttribute("UserName", Environment.UserName), new XAttribute("SyncUserCertificatesAgentWaitTimeout", 5))))))
            {
                // Log entries end with the method and its argument, so a FinishAction for
                // WorkstationSync marks the end of the sync; the result is checked only after that
                // point.
                TrayClient.WaitFor(() => Calls(client).Any(c => c.EndsWith("FinishAction WorkstationSync")), "the sync did not finish");
                Assert.Contains(Calls(client), c => c.EndsWith("Results ReadCertificateObjectsCommandResult"));
            }
        }

        /// <summary>The texts of the balloons the tray icon shows from now on (in the program's domain).</summary>
        private static List<string> Balloons()
        {
            // The list lives in the domain's data rather than in a field, so every call returns
            // the same list and BalloonTipShown is hooked once; a second hook would record each
            // balloon twice.
            var balloons = (List<string>)AppDomain.CurrentDomain.GetData("Balloons");
            if (balloons == null)
            {
                // The text is read when BalloonTipShown fires, so each entry is the text of the
                // balloon that was actually shown.
                var icon = TrayClient.Field<NotifyIcon>("notifyTrayIcon");
                AppDomain.CurrentDomain.SetData("Balloons", balloons = new List<string>());
                icon.BalloonTipShown += (s, e) => balloons.Add(icon.BalloonTipText);
            }
            return balloons;
        }

        private static object BaloonShowLevel()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Config.RegistrySettingsPath))
                return key == null ? null : key.GetValue("BaloonShowLevel");
        }

        [Fact]
        public void TheBalloonFilterIsStoredInTheRegistryAndWithholdsTheUncheckedLevels()
        {
            using (var client = new TrayClient())
            {
                Connected(client);
                try
                {
                    // As a user: the filter's drop-down opens with the stored level (all), Warning is unchecked.
                    client.Run(() => TrayClient.OnForm(() =>
                    {
                        // Called first so the balloon handler is in place before the disconnection
                        // below; balloons shown before this call are never recorded.
                        Balloons();
                        var filter = TrayClient.Field<ToolStripMenuItem>("ToolStripMenuItemShowMessage");
                        filter.ShowDropDown();
                        filter.DropDownItems["ToolStripMenuItemWarning"].PerformClick();
                        filter.HideDropDown();
                        return true;
                    }));
                    // Read from HKCU under Config.RegistrySettingsPath; it would be null if the
                    // key or the value were missing.
                    Assert.Equal(5, client.Run(() => BaloonShowLevel()));
                    Assert.Equal(new[] { true, false, true }, client.Run(() => TrayClient.OnForm(() =>
                        new[] { "ToolStripMenuItemInfo", "ToolStripMenuItemWarning", "ToolStripMenuItemError" }.Select(n => TrayClient.Field<ToolStripMenuItem>(n).Checked).ToArray())));

                    // The server's disconnection (a warning) is withheld, its return (information) is shown.
                    client.Server.Dispose();
                    // The disconnection must be shown before the server comes back, so that the
                    // program passes through both a disconnect and a restore.
                    WaitForText(client, "lbServerConnected", Messages.GetString("E_EAP_AGENT_SERVER_CONNECTION_DOESNTHAVE"));
                    client.StartServer();
                    WaitForText(client, "lbServerConnected", Messages.GetString("E_EAP_AGENT_SERVER_CONNECTION_HAVE"));
                    // Waits for the restore balloon first, because the disconnect balloon, if
                    // shown at all, would come before it; only then is its absence meaningful.
                    TrayClient.WaitFor(() => client.Run(() => TrayClient.OnForm(() => Balloons().ToArray())).Contains(Messages.GetString("E_EAP_AGENT_BALLOON_SERVER_CONNECTON_RESTORED")), "no balloon");
                    Assert.DoesNotContain(Messages.GetString("E_EAP_AGENT_BALLOON_SERVER_DISCONNECTED"), client.Run(() => TrayClient.OnForm(() => Balloons().ToArray())));
                }
                finally
                {
                    client.Run(() =>
                    {
                        // Opened writable; key is null when the settings key was never created,
                        // and the false argument makes deleting an absent value a no-op.
                        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Config.RegistrySettingsPath, true))
                            key?.DeleteValue("BaloonShowLevel", false);
                        return true;
                    });
                }
            }
        }

        [Fact]
        public void TheLastSyncReportOfThePluginIsShownByTheReportGenerator()
        {
            using (var client = new TrayClient())
            {
                Connected(client);
                // No sync yet: the menu item says so.
                client.Run(() => TrayClient.Click("ToolStripMenuItemLastSyncReport_Click"));
                Assert.Equal(Messages.GetString("MainForm_NoReportsFound"), client.Run(() =>
                {
                    string text = null;
                    // The message box is found by its form type, and its text is read from a
                    // private field by reflection.
                    TrayClient.Answer<Form>(f => f.GetType().FullName == "System.Windows.Forms.MessageBox+MessageBoxForm", box =>
                    {
                        text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                        box.Close();
                    });
                    return text;
                }));

                // A token sync's report, as 067's command extension raises it, is the one the report generator shows.
                client.Run(() =>
                {
                    var extension = ControlClient.ExtensionManager.GetExtension<IClientSTSCommandExecuterExtension>();
                    // Reads the extension's private event field and invokes that delegate to raise
                    // the report, so the tray's own handler receives it; with no subscriber the
                    // field would be null and the call would throw.
                    var arrived = (EventHandler<SyncReportEventArgs>)extension.GetType().GetField("OnSyncReportArrived", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(extension);
                    arrived(extension, new SyncReportEventArgs { Report = new SyncReport { UserName = "alice", TokenId = "0A1B2C3D", Items = new[] { new SyncReportItem { ProfileName = "Token enroll policy" } } } });
                    return TrayClient.Click("ToolStripMenuItemLastSyncReport_Click");
                });
                string html = client.Run(() =>
                {
                    string text = null;
                    TrayClient.Answer<ReportViewer>(v => true, viewer =>
                    {
                        // The viewer is given a file, so the test reads that file and checks that
                        // it contains the token id and the profile name from the report raised
                        // above.
                        text = File.ReadAllText(viewer.ReportFileName);
                        viewer.Close();
                    });
                    return text;
                });
                Assert.Contains("0A1B2C3D", html);
                Assert.Contains("Token enroll policy", html);
            }
        }
    }
}
