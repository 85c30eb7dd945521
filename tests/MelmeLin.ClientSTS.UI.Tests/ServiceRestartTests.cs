/*
 * Checks that the Status tab shows the client service as not available while the service restarts,
 * and as Running once it is back. Inside the RestartService callback a listener takes port 8736
 * and closes every connection as soon as it accepts it, so the tray's calls fail until the
 * listener stops.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace MelmeLin.ClientSTS.UI.Tests
{
    /// <summary>The Status tab follows the client service's stop and restart.</summary>
    public class ServiceRestartTests
    {
        [Fact]
        public void TheStatusTabShowsTheServiceStoppedAndRunningAgain()
        {
            using (var client = new TrayClient())
            {
                TrayClientTests.Connected(client);
                client.RestartService(() =>
                {
                    // The service going down: its port drops the connections the tray's calls open.
                    var listener = new TcpListener(IPAddress.Any, 8736);
                    listener.Start();
                    int dropped = 0;
                    // A background thread, so the endless accept loop does not keep the test
                    // process alive.
                    new Thread(() =>
                    {
                        while (true)
                            using (var socket = listener.AcceptSocket())
                                dropped++;
                    }) { IsBackground = true }.Start();
                    // Requires both a dropped connection and the not-available text, which ties
                    // the label change to the tray actually having reached the port.
                    TrayClient.WaitFor(() => dropped > 0 && TrayClientTests.Text(client, "lbClientServiceStatus") == TrayClientTests.Messages.GetString("E_EAP_AGENT_NA"), "the service is not shown stopped");
                    listener.Stop();
                });
                // After the callback returns, the service runs again and the label must return to
                // the Running text.
                TrayClientTests.WaitForText(client, "lbClientServiceStatus", TrayClientTests.Messages.GetString("EComponentStatus_Running"));
            }
        }
    }
}
