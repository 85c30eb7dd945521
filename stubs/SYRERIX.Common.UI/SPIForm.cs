// Stand-in for SYRERIX.Common.UI.SPIForm (SYRERIX framework, not in the tree): the main form of a
// single-instance program; it comes to the front when another copy of the program is started.
using System;
using System.Windows.Forms;

namespace SYRERIX.Common.UI
{
    public class SPIForm : Form
    {
        private readonly SingleProgramInstance m_Spi;

        protected SPIForm()
        {
        }

        public SPIForm(SingleProgramInstance spi)
        {
            m_Spi = spi;
            if (m_Spi != null)
                m_Spi.OtherInstanceLaunched += OnOtherInstanceLaunched;
        }

        private void OnOtherInstanceLaunched(object sender, EventArgs e)
        {
            if (IsDisposed || !IsHandleCreated)
                return;
            BeginInvoke(new MethodInvoker(ActionOn2ndInstanceLaunch));
        }

        /// <summary>Shows, restores and activates the window.</summary>
        protected virtual void ActionOn2ndInstanceLaunch()
        {
            if (!Visible)
                Show();
            if (WindowState == FormWindowState.Minimized)
                WindowState = FormWindowState.Normal;
            Activate();
            BringToFront();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Spi != null)
                m_Spi.OtherInstanceLaunched -= OnOtherInstanceLaunched;
            base.Dispose(disposing);
        }
    }
}
