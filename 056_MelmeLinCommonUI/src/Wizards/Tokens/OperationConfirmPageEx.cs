/*
 * Shows a wizard confirmation page that lists the parameters of the pending token operation, then
 * runs the operation when the user moves on. OnActive asks the wizard for confirmation values,
 * groups them by Group, and fills a two-column table with one bold header row per group and one
 * label/value row per item. OnNext runs the wizard's handler through HeavyTaskExecutor and routes
 * any reported failure into the shared TokenWizardContext.
 */
using SYRERIX.WizardFramework;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Common.UI.HeavyTaskExecutors;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.Wizards.Tokens {
    public class OperationConfirmPageEx : CustomPage {
        private IContainer components;
        private Label lblConfirmParams;
        private ToolTip toolTip1;
        public TableLayoutPanelSmoothigScroll tableLayoutPanel1;
        private bool scrollBarWidthApplied;

        public OperationConfirmPageEx() {
            InitializeComponent();
            labelHint.Text = Messages.OperationConfirmPage_ConfirmParameters;
        }

        public TokenWizardContext WizardContext {
            get {
                // The hosting wizard is cast to IWizard on every read, so a wizard of another type
                // throws InvalidCastException.
                return ((IWizard)Wizard).TokenWizardContext; 
            }
        }

        public override void OnActive() {
            try {
                base.OnActive();
                labelDescription.Text = ((IWizard)Wizard).Metadata.ConfirmDescription;
                lblConfirmParams.Text = ((IWizard)Wizard).Metadata.ConfirmParameters;

                // Layout is suspended while the table is cleared and rebuilt, so it is laid out
                // once at ResumeLayout; clearing the row styles too keeps rows from earlier
                // activations from piling up.
                tableLayoutPanel1.SuspendLayout();
                tableLayoutPanel1.Controls.Clear();
                tableLayoutPanel1.RowStyles.Clear();

                // GroupBy keeps groups in the order their first item appears. For example, two
                // items in group A and one in B give rows 0 (A header), 1-2 (A items), 3 (B
                // header) and 4 (B item).
                var paramGroups = ((IWizard)Wizard).GetComfirmationValues(WizardContext).GroupBy(a => a.Group).ToList();
                var indexRow = 0;
                foreach( var item in paramGroups ) {
                    var groupLabel = new Label();
                    groupLabel.Text = item.Key;
                    groupLabel.AutoSize = true;
                    groupLabel.Font = new Font(groupLabel.Font, FontStyle.Bold);
                    tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 25));
                    tableLayoutPanel1.Controls.Add(groupLabel, 0, indexRow++);

                    foreach ( var confirmationItem in item ) {
                        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 25));

                        var label = new Label();
                        label.Text = confirmationItem.Key + ":";
                        label.AutoSize = true;
                        tableLayoutPanel1.Controls.Add(label, 0, indexRow);

                        var value = new Label();
                        value.AutoSize = true;
                        // Helpers.TruncateString shortens the visible value with a limit of 48,
                        // while the tooltip keeps the full text.
                        value.Text = (Helpers.TruncateString(confirmationItem.Value, 48));
                        value.ForeColor = confirmationItem.Color;
                        toolTip1.SetToolTip(value, confirmationItem.Value);
                        tableLayoutPanel1.Controls.Add(value, 1, indexRow);

                        indexRow++;
                    }

                }

                tableLayoutPanel1.ResumeLayout();
                // Narrows the last column by the vertical scroll bar width so the bar does not
                // cover the values. This runs on the first activation only.
                if (!scrollBarWidthApplied) {
                    tableLayoutPanel1.ColumnStyles[tableLayoutPanel1.ColumnStyles.Count - 1].Width -= SystemInformation.VerticalScrollBarWidth;
                    scrollBarWidthApplied = true;
                }
            } catch (Exception ex) {
                // A failure while building the page is stored in the context and the wizard
                // advances, so the exception is not raised out of OnActive.
                WizardContext.Exception = ex;
                Wizard.NextPage();
            }
        }

        public override void OnNext(ref int NextIndex) {
            // NextIndex is left unchanged. The last callback stores any exception the executor
            // reports in WizardContext.Exception, and the two empty callbacks do nothing.
            var executor = new HeavyTaskExecutor(500, 10000, null, null, false);
            executor.RunSync(this,
                    () => ((IWizard)Wizard).Handler.Execute(WizardContext),
                    () => { },
                    () => { },
                    ex => WizardContext.Exception = ex);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(OperationConfirmPageEx));
            lblConfirmParams = new Label();
            toolTip1 = new ToolTip(components);
            tableLayoutPanel1 = new TableLayoutPanelSmoothigScroll();
            ((ISupportInitialize)pictureBoxImage).BeginInit();
            panelPlaceholder.SuspendLayout();
            SuspendLayout();
            // 
            // panelPlaceholder
            // 
            panelPlaceholder.Controls.Add(tableLayoutPanel1);
            panelPlaceholder.Controls.Add(lblConfirmParams);
            // 
            // lblConfirmParams
            // 
            resources.ApplyResources(lblConfirmParams, "lblConfirmParams");
            lblConfirmParams.Name = "lblConfirmParams";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // OperationConfirmPageEx
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "OperationConfirmPageEx";
            ((ISupportInitialize)pictureBoxImage).EndInit();
            panelPlaceholder.ResumeLayout(false);
            panelPlaceholder.PerformLayout();
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// TableLayoutPanel с плавной навигацией внутри ячейки при помощи скрола
    /// http://stackoverflow.com/questions/5686337/tablelayoutpanel-scroll-with-cell-changes
    /// </summary>
    public class TableLayoutPanelSmoothigScroll : TableLayoutPanel {
        const int WM_HSCROLL = 0x114;
        const int WM_VSCROLL = 0x115;

        /// <summary>
        /// For horizontal and vertical scroll messages, an SB_THUMBTRACK code (5) in the low word
        /// of WParam is replaced with 4, and the high word is kept.
        /// </summary>
        protected override void WndProc(ref Message m) {
            if (m.Msg == WM_HSCROLL || m.Msg == WM_VSCROLL) {
                if (((int)m.WParam & 0xFFFF) == 5) // SB_THUMBTRACK
                    m.WParam = (IntPtr)((int)m.WParam & ~0xFFFF | 4);
            }
            base.WndProc(ref m);
        }
    }
}
