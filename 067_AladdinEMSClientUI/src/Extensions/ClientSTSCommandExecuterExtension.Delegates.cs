/*
 * Declares a private delegate type for calls that show a child form over an owner window and
 * return the DialogResult.
 */
using System.Windows.Forms;
using MelmeLin.Client.UI.Extensibility;

namespace Aladdin.EMS.Client.UI.Extensions
{
    public partial class ClientSTSCommandExecuterExtension : IClientSTSCommandExecuterExtension
    {
        private delegate DialogResult ShowDialogSafelyDelegate(Form childForm, IWin32Window owner);
    }
}
