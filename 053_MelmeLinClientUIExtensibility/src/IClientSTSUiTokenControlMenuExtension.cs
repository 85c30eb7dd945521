/*
 * Extension that supplies context-menu items for a token under the given settings; Initialize
 * gives it a callback for adding commands.
 */
using System;
using System.Windows.Forms;
using MelmeLin.Common.Tokens;
using MelmeLin.Transport;

namespace MelmeLin.Client.UI.Extensibility
{
    public interface IClientSTSUiTokenControlMenuExtension
    {
        ToolStripItem[] MenuItems (MetaToken Token, ClientSettings clientSettings);

        void Initialize (Action<string, string, object> AddCommand);
    }
}
