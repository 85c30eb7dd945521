/*
 * Wizard page that collects the path of a PFX or P12 file, typed in or picked with the browse
 * dialog. OnValidate lets the wizard go on only when that file exists, and then stores the path in
 * the shared wizard context. OnActive reads the path back from the context when the page is shown
 * again.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SYRERIX.WizardFramework;

namespace MelmeLin.Common.UI.Wizards.CertificateBackupImport
{
    /// <summary>
    /// Page of the backup import wizard that takes the PFX file to import.
    /// </summary>
    public class PfxFileSelectionPage : CustomPage
    {
        private TextBox textBoxFileName;
        private Button buttonBrowse;
        private ErrorProvider errorProvider;

        public PfxFileSelectionPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Throws InvalidCastException if the host wizard carries a context of another type.
        /// </summary>
        private CertificateBackupImportPfxWizardContext WizardContext
        {
            get { return (CertificateBackupImportPfxWizardContext)((IWizard)Wizard).TokenWizardContext; }
        }

        /// <summary>The file chosen on the page.</summary>
        public string FileName
        {
            get { return textBoxFileName.Text; }
            set { textBoxFileName.Text = value; }
        }

        public override void OnActive()
        {
            base.OnActive();
            // A null context value leaves whatever is already in the text box in place.
            if (WizardContext.PfxFileName != null)
                FileName = WizardContext.PfxFileName;
        }

        /// <summary>Goes on only with a file that exists.</summary>
        public override bool OnValidate()
        {
            if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName))
            {
                errorProvider.SetError(textBoxFileName, FileName);
                return false;
            }
            errorProvider.SetError(textBoxFileName, string.Empty);
            // This page writes the context only after the existence check passes.
            WizardContext.PfxFileName = FileName;
            return base.OnValidate();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "PFX (*.pfx;*.p12)|*.pfx;*.p12" })
            {
                // Cancelling the dialog leaves the current name unchanged.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    FileName = dialog.FileName;
            }
        }

        private void InitializeComponent()
        {
            this.textBoxFileName = new TextBox();
            this.buttonBrowse = new Button();
            this.errorProvider = new ErrorProvider();
            this.SuspendLayout();
            this.textBoxFileName.SetBounds(12, 24, 380, 20);
            this.textBoxFileName.Name = "textBoxFileName";
            this.buttonBrowse.SetBounds(400, 22, 75, 23);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Text = "...";
            this.buttonBrowse.Click += new EventHandler(this.buttonBrowse_Click);
            this.panelPlaceholder.Controls.Add(this.textBoxFileName);
            this.panelPlaceholder.Controls.Add(this.buttonBrowse);
            this.Name = "PfxFileSelectionPage";
            this.ResumeLayout(false);
        }
    }
}
