/*
 * Wizard page where the user picks the output archive path, either by typing it or through a save
 * dialog. On activation the text box is filled from the context's OutFileName. On validation the
 * text is trimmed, expanded to a full path and checked for emptiness, a missing parent folder and
 * an existing file, and only then written back to the context. Each failed check shows a warning
 * and returns false without touching the context.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using MelmeLin.DiagInfo.Localization;
using SYRERIX.WizardFramework;
using System.IO;

namespace MelmeLin.DiagInfo.DiagInfoWizard
{
    /// <summary>
    /// Класс страницы выбора файла для сохранения выходного файла диагностики
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class FileSelectionPage : CustomPage
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public FileSelectionPage()
        {
            InitializeComponent();
        }

        public override void OnActive()
        {
            // The cast assumes the wizard was built with a DiagInfoWizardContext; any other
            // context type throws InvalidCastException.
            DiagInfoWizardContext context = (DiagInfoWizardContext)Wizard.Context;
            textBoxFilename.Text = context.OutFileName;
            textBoxFilename.Focus();
            base.OnActive();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public override bool OnValidate()
        {
            // Trimming makes input of only spaces count as empty.
            string fileNameFull = textBoxFilename.Text.Trim();
            if (string.IsNullOrEmpty(fileNameFull))
            {
                MessageBox.Show(this, Messages.I_EAP_DIAG_FILE_EMPTY, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Relative input resolves against the current directory; invalid path characters or a
            // malformed path are rejected with the reason the framework gives.
            try
            {
                fileNameFull = Path.GetFullPath(fileNameFull);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is PathTooLongException)
            {
                MessageBox.Show(this, ex.Message, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // For a root path such as C:\ GetDirectoryName returns null, so the existence check is
            // skipped rather than failing.
            string dir = Path.GetDirectoryName(fileNameFull);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                MessageBox.Show(this, Messages.I_EAP_DIAG_DIR_NOT_FOUND, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The designer turns off the save dialog's own overwrite prompt, so this is the only
            // overwrite confirmation for both typed and browsed names; any answer but Yes keeps
            // the page invalid.
            if (File.Exists(fileNameFull))
            {
                if (MessageBox.Show(this, string.Format(Messages.I_EAP_DIAG_FILE_EXISTS_FORMAT, fileNameFull), Wizard.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return false;
            }

            DiagInfoWizardContext context = (DiagInfoWizardContext)Wizard.Context;
            // Only an absolute path that passed every check above reaches the context.
            context.OutFileName = fileNameFull;

            return base.OnValidate();
        }

        #region Filename selection



        /// <summary>
        /// Обработчика события нажатия на кнопку выбора выходного файла диагностики
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            // The chosen name only fills the text box; it is checked and stored when the page
            // validates.
            if (saveFileDialogArchive.ShowDialog(this) == DialogResult.OK)
            {
                textBoxFilename.Text = saveFileDialogArchive.FileName;
            }
        }

        #endregion
    }
}
