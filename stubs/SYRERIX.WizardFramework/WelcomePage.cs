// Stand-in for SYRERIX.WizardFramework.WelcomePage (SYRERIX framework, not in the tree): the first page
// of a wizard, with a vertical banner, a welcome title and a text about the wizard.
using System.Drawing;
using System.Windows.Forms;

namespace SYRERIX.WizardFramework
{
    public class WelcomePage : CustomPage
    {
        protected Label labelWelcome;
        protected Label labelAbout;
        private readonly PictureBox m_VerticalBanner;

        public WelcomePage()
        {
            SuspendLayout();
            pictureBoxImage.Visible = false;

            m_VerticalBanner = new PictureBox();
            m_VerticalBanner.Dock = DockStyle.Left;
            m_VerticalBanner.Width = 164;
            m_VerticalBanner.SizeMode = PictureBoxSizeMode.StretchImage;

            labelWelcome = new Label();
            labelWelcome.Name = "labelWelcome";
            labelWelcome.Font = new Font(Font.FontFamily, 12f, FontStyle.Bold);
            labelWelcome.Dock = DockStyle.Top;
            labelWelcome.Height = 60;

            labelAbout = new Label();
            labelAbout.Name = "labelAbout";
            labelAbout.Dock = DockStyle.Fill;

            panelPlaceholder.Controls.Add(labelAbout);
            panelPlaceholder.Controls.Add(labelWelcome);
            Controls.Add(m_VerticalBanner);
            m_VerticalBanner.SendToBack();
            ResumeLayout(false);
        }

        public string Welcome
        {
            get { return labelWelcome.Text; }
            set { labelWelcome.Text = value; }
        }

        public string About
        {
            get { return labelAbout.Text; }
            set { labelAbout.Text = value; }
        }

        public Image VerticalBanner
        {
            get { return m_VerticalBanner.Image; }
            set { m_VerticalBanner.Image = value; }
        }

        internal override void SetDefaultVerticalBanner(Image banner)
        {
            if (VerticalBanner == null)
                VerticalBanner = banner;
        }
    }
}
