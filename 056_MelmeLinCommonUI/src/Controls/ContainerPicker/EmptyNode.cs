/*
 * A tree node whose text is only the localized loading message.
 */
using System.Windows.Forms;
using MelmeLin.Common.UI.Localization;


namespace MelmeLin.Common.UI.Controls.ContainerPicker
{
    public class EmptyNode : TreeNode
    {
        public EmptyNode()
        {
            Text = Messages.EmptyNode_Loading;
        }
    }
}
