// Stand-in for SYRERIX.WizardFramework.CustomPage (SYRERIX framework, not in the tree): a wizard page
// with a banner header (description and hint) and a placeholder panel for its own controls.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SYRERIX.WizardFramework
{
    public class CustomPage : UserControl
    {
        protected PictureBox pictureBoxImage;
        protected Label labelDescription;
        protected Label labelHint;
        protected Panel panelPlaceholder;

        public CustomPage()
        {
            pictureBoxImage = new PictureBox();
            labelDescription = new Label();
            labelHint = new Label();
            panelPlaceholder = new Panel();

            ((ISupportInitialize)pictureBoxImage).BeginInit();
            SuspendLayout();

            pictureBoxImage.Name = "pictureBoxImage";
            pictureBoxImage.Dock = DockStyle.Top;
            pictureBoxImage.Height = 58;
            pictureBoxImage.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBoxImage.BackColor = Color.White;

            labelDescription.Name = "labelDescription";
            labelDescription.BackColor = Color.Transparent;
            labelDescription.Font = new Font(Font, FontStyle.Bold);
            labelDescription.SetBounds(12, 8, 460, 18);
            pictureBoxImage.Controls.Add(labelDescription);

            labelHint.Name = "labelHint";
            labelHint.BackColor = Color.Transparent;
            labelHint.SetBounds(24, 27, 448, 28);
            pictureBoxImage.Controls.Add(labelHint);

            panelPlaceholder.Name = "panelPlaceholder";
            panelPlaceholder.Dock = DockStyle.Fill;
            panelPlaceholder.Padding = new Padding(12);

            Controls.Add(panelPlaceholder);
            Controls.Add(pictureBoxImage);
            Size = new Size(503, 314);
            ((ISupportInitialize)pictureBoxImage).EndInit();
            // laid out now, so that the placeholder has its page size before the page's designer
            // anchors its controls in it
            ResumeLayout(true);
        }

        /// <summary>The wizard that shows the page (set by Wizard.AddPage).</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Wizard Wizard { get; internal set; }

        /// <summary>The wizard that shows the page, as pages of the framework name it.</summary>
        protected Wizard m_Parent
        {
            get { return Wizard; }
        }

        /// <summary>The banner in the page header.</summary>
        public Image HorizontalBanner
        {
            get { return pictureBoxImage.Image; }
            set { pictureBoxImage.Image = value; }
        }

        internal virtual void SetDefaultVerticalBanner(Image banner)
        {
        }

        /// <summary>Called each time the page is shown.</summary>
        public virtual void OnActive()
        {
        }

        /// <summary>Called on Next before OnValidate; may change the index of the page to show next.</summary>
        public virtual void OnNext(ref int NextIndex)
        {
        }

        /// <summary>Called on Back; may change how many of the pages shown before to go back.</summary>
        public virtual void OnPrev(ref int Steps)
        {
        }

        /// <summary>Called when the wizard is cancelled on this page.</summary>
        public virtual void OnCancel()
        {
        }

        /// <summary>Whether the page's input is accepted, so that the wizard may go on.</summary>
        public virtual bool OnValidate()
        {
            return true;
        }
    }
}
