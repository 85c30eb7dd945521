// Stand-in for SYRERIX.WizardFramework.FinishPage (SYRERIX framework, not in the tree): the last page
// of a wizard, with a vertical banner, a thank-you title, the completion text and a closing hint.
using System.Drawing;
using System.Windows.Forms;

namespace SYRERIX.WizardFramework
{
    public class FinishPage : CustomPage
    {
        protected Panel panelContent;
        protected Panel panel2;
        protected Label labelThankyou;
        protected Label labelCompletedText;
        protected Label labelContinue;
        private readonly PictureBox m_VerticalBanner;

        public FinishPage()
        {
            SuspendLayout();
            pictureBoxImage.Visible = false;
            panelPlaceholder.Visible = false;

            panelContent = new Panel();
            panelContent.Name = "panelContent";
            panelContent.Dock = DockStyle.Fill;

            m_VerticalBanner = new PictureBox();
            m_VerticalBanner.Dock = DockStyle.Left;
            m_VerticalBanner.Width = 164;
            m_VerticalBanner.SizeMode = PictureBoxSizeMode.StretchImage;

            panel2 = new Panel();
            panel2.Name = "panel2";
            panel2.Dock = DockStyle.Fill;
            panel2.Padding = new Padding(12);

            labelThankyou = new Label();
            labelThankyou.Name = "labelThankyou";
            labelThankyou.Font = new Font(Font.FontFamily, 12f, FontStyle.Bold);
            labelThankyou.SetBounds(12, 12, 310, 50);

            labelCompletedText = new Label();
            labelCompletedText.Name = "labelCompletedText";
            labelCompletedText.SetBounds(12, 70, 310, 120);

            labelContinue = new Label();
            labelContinue.Name = "labelContinue";
            labelContinue.Text = "To close this wizard, click Finish.";
            labelContinue.SetBounds(12, 270, 310, 20);

            panel2.Controls.Add(labelThankyou);
            panel2.Controls.Add(labelCompletedText);
            panel2.Controls.Add(labelContinue);
            panelContent.Controls.Add(panel2);
            panelContent.Controls.Add(m_VerticalBanner);
            Controls.Add(panelContent);
            panelContent.BringToFront();
            ResumeLayout(false);
        }

        public string Thankyou
        {
            get { return labelThankyou.Text; }
            set { labelThankyou.Text = value; }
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
