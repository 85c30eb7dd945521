/*
 * Configuration for the token event dispatcher: two read-only switches for unlock and timer
 * triggers, plus settable window, client, client-manager and extension-manager references.
 */
using System.Windows.Forms;
using MelmeLin.Client.ControlRemoteClient;
using MelmeLin.Common.Interfaces;
using MelmeLin.Transport;

namespace MelmeLin.Client.UI.Extensibility.TokenInventory.EventDispatcher
{
    public interface IEventDispatcherConfig
    {
        bool IsOnSessionUnlockEnabled { get; }

        bool IsOnTimerEventEnabled { get; }

		IWin32Window Window { get; set; }

        ControlClient Client { get; set; }

        IClientManager ClientManager { get; set; }

        IExtensionManager ExtensionManager { get; set; }
    }
}
