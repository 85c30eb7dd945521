/*
 * Each time the page becomes active, it asks the context's diagnostics engine for the installed
 * applications, stores them as an array on the shared wizard context, and rebuilds a table that
 * lists each one as a bold name row followed by an install-path row. If nothing is found, it shows
 * a red message and disables Next. If Wizard.Context is not a DiagInfoWizardContext, only the
 * caption is set and base.OnActive is not reached.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SYRERIX.WizardFramework;
using MelmeLin.DiagInfo.Diagnostics;
using MelmeLin.DiagInfo.Localization;

namespace MelmeLin.DiagInfo.DiagInfoWizard
{
    public partial class InstalledAppPage : CustomPage
    {
        public InstalledAppPage()
        {
            InitializeComponent();

            // The right padding is as wide as a vertical scroll bar, so that when the bar appears
            // it does not cover the end of long path labels.
            int scrollBarWidth = SystemInformation.VerticalScrollBarWidth;
            tableLayoutPanel1.Padding = new Padding(0, 0, scrollBarWidth, 0);
        }
        private void tableLayoutPanel1_MouseEnter(object sender, EventArgs e)
        {
            // Focusing the panel while the pointer is over it lets the panel receive mouse wheel
            // input for scrolling.
            tableLayoutPanel1.Focus();
        }

        public override void OnActive()
        {
            lblSearchInstalledProductsCaption.Text = Messages.I_EAP_DIAG_SEARCH_INSTALLED_PRODUCTS;

            DiagInfoWizardContext context = Wizard.Context as DiagInfoWizardContext;
            if (context == null)
                return;

            Wizard.EnableButton(Wizard.EButtons.Finish);
            Wizard.EnableButton(Wizard.EButtons.Back);
            Wizard.EnableButton(Wizard.EButtons.Next);
            Wizard.EnableButton(Wizard.EButtons.Cancel);

            // ToArray takes a fixed snapshot for the context, and the search runs again on every
            // activation, including when the user comes back to this page.
            context.InstalledAppInfo = context.DiagEngine.GetInstalledAppInfo(context.DiagAppConfig).ToArray();

            UpdatePage(context.InstalledAppInfo);

            base.OnActive();
        }

        private void UpdatePage(InstalledAppInfo[] installedAppInfo)
        {
            // Clearing controls and resetting RowCount removes the rows from an earlier
            // activation. RowStyles is not cleared, so the two designer styles stay available as
            // templates.
            int rowIndex = 0;
            tableLayoutPanel1.Controls.Clear();
            tableLayoutPanel1.RowCount = 0;
            if (installedAppInfo == null || installedAppInfo.Length == 0)
            {
                lblSearchInstalledProductsCaption.Text = Messages.I_EAP_DIAG_NO_PRODUCTS_FOUND;
                lblSearchInstalledProductsCaption.ForeColor = Color.Red;
                Wizard.DisableButton(Wizard.EButtons.Next);
            }
            else
            {
                lblSearchInstalledProductsCaption.Text = Messages.I_EAP_DIAG_PRODUCTS_FOUND;
                lblSearchInstalledProductsCaption.ForeColor = SystemColors.ControlText;
                Wizard.EnableButton(Wizard.EButtons.Next);

                foreach (var info in installedAppInfo)
                {
                    DrawDiagInfo(info, ref rowIndex);
                }
            }
        }
        private void DrawDiagInfo(InstalledAppInfo info, ref int index)
        {
            // Each entry uses two rows. When index reaches RowCount, two rows are appended,
            // copying the first two designer styles. For example, the first entry starts with
            // index 0 and RowCount 0, so it grows to 2, fills rows 0 and 1, and leaves index at 2.
            if (tableLayoutPanel1.RowCount <= index)
            {
                tableLayoutPanel1.RowStyles.Add(new RowStyle(tableLayoutPanel1.RowStyles[0].SizeType, tableLayoutPanel1.RowStyles[0].Height));
                tableLayoutPanel1.RowCount++;

                tableLayoutPanel1.RowStyles.Add(new RowStyle(tableLayoutPanel1.RowStyles[1].SizeType, tableLayoutPanel1.RowStyles[1].Height));
                tableLayoutPanel1.RowCount++;
            }

            Label label1 = new Label();
            label1.Text = info.Name;
            label1.AutoSize = true;
            label1.Font = new Font(label1.Font, FontStyle.Bold);
            tableLayoutPanel1.Controls.Add(label1, 0, index++);

            Label label2 = new Label();
            label2.AutoSize = true;
            label2.Text = info.InstalledPath;
            // The tooltip repeats the full path in case the label is cut off by the panel width.
            toolTip1.SetToolTip(label2, info.InstalledPath);
            tableLayoutPanel1.Controls.Add(label2, 0, index++);
            tableLayoutPanel1.ScrollControlIntoView(label2);
        }

    }
}
