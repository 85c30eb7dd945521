/*
 * Contracts for server-agent extensions: initialize from a site that exposes the main tabs, tray
 * menu, control manager and connection state, then refresh or switch to offline mode.
 */
using System.Windows.Forms;
using MelmeLin.Interfaces;

namespace MelmeLin.Common.UI.Extensions
{
	public interface IServerAgentExtension
	{
		void Initialize(IServerAgentExtensionSite Site);
        void Refresh();
		void SetOfflineMode();
	}
	

	public interface IServerAgentExtensionSite
	{
		TabControl MainTab { get; }
		ContextMenuStrip TrayMenu { get; }
		IControlManager ControlManager { get; }
		bool Connected { get; }
	}
}
