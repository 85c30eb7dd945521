using System.Windows.Forms;

namespace MelmeLin.Common.UI.Actions.Dialogs
{
    /// <summary>
    /// Asks the user to take the card out and put it back; shows what the helper saw last.
    /// </summary>
    public partial class WaitCardReconnectDialog : Form
    {
        public WaitCardReconnectDialog()
        {
            InitializeComponent();
        }

        public void ShowActionInfo(string text)
        {
            if (InvokeRequired)
                BeginInvoke((MethodInvoker)(() => labelActionInfo.Text = text));
            else
                labelActionInfo.Text = text;
        }
    }
}
