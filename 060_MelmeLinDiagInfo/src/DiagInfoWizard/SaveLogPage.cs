/*
 * Final wizard page that shows the output file path from the context and lets the user save a
 * plain-text report of the diagnostic step results. The same SaveReport routine serves both the
 * interactive browse button and ExecuteUnattended, which writes the report from a given context
 * with no UI.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows.Forms;
using MelmeLin.DiagInfo.Diagnostics.Interfaces;
using MelmeLin.DiagInfo.Localization;
using SYRERIX.Common.Net35Extensions.UI;
using SYRERIX.WizardFramework;
using System.IO;

namespace MelmeLin.DiagInfo.DiagInfoWizard
{
    [ExcludeFromCodeCoverage]
    public partial class SaveLogPage : CustomPage
    {
        public SaveLogPage()
        {
            InitializeComponent();
        }
        public override void OnActive()
        {
            DiagInfoWizardContext context = (DiagInfoWizardContext)Wizard.Context;
            var fullName = context.OutFileName;
            labelOutFileName.Text = fullName;
            toolTip1.SetToolTip(labelOutFileName, fullName);
            // Next is disabled on activation, so the user cannot move on from this page.
            Wizard.DisableButton(Wizard.EButtons.Next);
            base.OnActive();
        }
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            if (saveFileDialogReport.ShowDialog(this) != DialogResult.OK)
                return;
            // Any failure, including a null StepResults or a write error, is shown in an error box
            // instead of propagating.
            try
            {
                DiagInfoWizardContext context = (DiagInfoWizardContext)this.Wizard.Context;
                List<DiagStepResult> results = context.StepResults;
                String fileName = saveFileDialogReport.FileName;
                SaveReport(results, fileName);
                MessageBox.Show(Localization.DiagInfoWizard.SaveLogPage_FileSave_Success, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorMessageBox2.Show(this, ex, Messages.I_EAP_DIAG_SAVE_REPORT_ERROR, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes each step's name followed by "..." and then one line per sub-result from its
        /// ToString; for example, a step with two sub-results gives three lines. WriteAllText
        /// replaces any existing file.
        /// </summary>
        private static void SaveReport(List<DiagStepResult> results, string fileName)
        {
            StringBuilder result = new StringBuilder();
            foreach (DiagStepResult res in results)
            {
                result.AppendLine(res.Name + "...");
                foreach (SubResult subres in res.SubResults)
                {
                    result.AppendLine(subres.ToString());
                }
            }

            File.WriteAllText(fileName, result.ToString());
        }


        #region unattended
        /// <summary>
        /// Unlike the button handler, exceptions here reach the caller, and the context must be a
        /// DiagInfoWizardContext whose StepResults is set.
        /// </summary>
        public static void ExecuteUnattended(WizardContext context, string reportFileName)
        {
            DiagInfoWizardContext diagInfoWizardContext = (DiagInfoWizardContext)context;
            SaveReport(diagInfoWizardContext.StepResults, reportFileName);
        }

        #endregion unattended

    }
}
