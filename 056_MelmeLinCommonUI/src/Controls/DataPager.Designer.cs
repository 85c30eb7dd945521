namespace MelmeLin.Common.UI.Controls
{
    partial class DataPager
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataPager));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.NextButton = new System.Windows.Forms.Button();
            this.LastButton = new System.Windows.Forms.Button();
            this.FirstButton = new System.Windows.Forms.Button();
            this.PrevButton = new System.Windows.Forms.Button();
            this.PageTextLabelControl = new System.Windows.Forms.Label();
            this.TotalPagesLabel = new System.Windows.Forms.Label();
            this.AmountLabel = new System.Windows.Forms.Label();
            this.ShowByLabelControl = new System.Windows.Forms.Label();
            this.PageSizeComboBox = new System.Windows.Forms.ComboBox();
            this.CurrentPageNumericUpDown = new NumericUpDownWithoutButtons();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CurrentPageNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.NextButton, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.LastButton, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.FirstButton, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.PrevButton, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.PageTextLabelControl, 6, 0);
            this.tableLayoutPanel1.Controls.Add(this.TotalPagesLabel, 8, 0);
            this.tableLayoutPanel1.Controls.Add(this.AmountLabel, 10, 0);
            this.tableLayoutPanel1.Controls.Add(this.ShowByLabelControl, 12, 0);
            this.tableLayoutPanel1.Controls.Add(this.PageSizeComboBox, 13, 0);
            this.tableLayoutPanel1.Controls.Add(this.CurrentPageNumericUpDown, 7, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // NextButton
            // 
            resources.ApplyResources(this.NextButton, "NextButton");
            this.NextButton.ForeColor = System.Drawing.SystemColors.Window;
            this.NextButton.Image = global::MelmeLin.Common.UI.Localization.Resources.DataPagerNext;
            this.NextButton.Name = "NextButton";
            this.NextButton.UseVisualStyleBackColor = true;
            this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
            // 
            // LastButton
            // 
            resources.ApplyResources(this.LastButton, "LastButton");
            this.LastButton.ForeColor = System.Drawing.SystemColors.Window;
            this.LastButton.Image = global::MelmeLin.Common.UI.Localization.Resources.DataPagerLast;
            this.LastButton.Name = "LastButton";
            this.LastButton.UseVisualStyleBackColor = true;
            this.LastButton.Click += new System.EventHandler(this.LastButton_Click);
            // 
            // FirstButton
            // 
            resources.ApplyResources(this.FirstButton, "FirstButton");
            this.FirstButton.ForeColor = System.Drawing.SystemColors.Window;
            this.FirstButton.Image = global::MelmeLin.Common.UI.Localization.Resources.DataPagerFirst;
            this.FirstButton.Name = "FirstButton";
            this.FirstButton.UseVisualStyleBackColor = true;
            this.FirstButton.Click += new System.EventHandler(this.FirstButton_Click);
            // 
            // PrevButton
            // 
            resources.ApplyResources(this.PrevButton, "PrevButton");
            this.PrevButton.ForeColor = System.Drawing.SystemColors.Window;
            this.PrevButton.Image = global::MelmeLin.Common.UI.Localization.Resources.DataPagerPrevious;
            this.PrevButton.Name = "PrevButton";
            this.PrevButton.UseVisualStyleBackColor = true;
            this.PrevButton.Click += new System.EventHandler(this.PrevButton_Click);
            // 
            // PageTextLabelControl
            // 
            resources.ApplyResources(this.PageTextLabelControl, "PageTextLabelControl");
            this.PageTextLabelControl.Name = "PageTextLabelControl";
            // 
            // TotalPagesLabel
            // 
            resources.ApplyResources(this.TotalPagesLabel, "TotalPagesLabel");
            this.TotalPagesLabel.Name = "TotalPagesLabel";
            // 
            // AmountLabel
            // 
            resources.ApplyResources(this.AmountLabel, "AmountLabel");
            this.AmountLabel.Name = "AmountLabel";
            // 
            // ShowByLabelControl
            // 
            resources.ApplyResources(this.ShowByLabelControl, "ShowByLabelControl");
            this.ShowByLabelControl.Name = "ShowByLabelControl";
            // 
            // PageSizeComboBox
            // 
            resources.ApplyResources(this.PageSizeComboBox, "PageSizeComboBox");
            this.PageSizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PageSizeComboBox.FormattingEnabled = true;
            this.PageSizeComboBox.Items.AddRange(new object[] {
            resources.GetString("PageSizeComboBox.Items"),
            resources.GetString("PageSizeComboBox.Items1"),
            resources.GetString("PageSizeComboBox.Items2"),
            resources.GetString("PageSizeComboBox.Items3"),
            resources.GetString("PageSizeComboBox.Items4")});
            this.PageSizeComboBox.Name = "PageSizeComboBox";
            this.PageSizeComboBox.SelectedValueChanged += new System.EventHandler(this.PageSizeComboBox_SelectedValueChanged);
            // 
            // CurrentPageNumericUpDown
            // 
            resources.ApplyResources(this.CurrentPageNumericUpDown, "CurrentPageNumericUpDown");
            this.CurrentPageNumericUpDown.Name = "CurrentPageNumericUpDown";
            this.CurrentPageNumericUpDown.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CurrentPageNumericUpDown_KeyDown);
            // 
            // DataPager
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DataPager";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CurrentPageNumericUpDown)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button PrevButton;
        private System.Windows.Forms.Button NextButton;
        private System.Windows.Forms.Button LastButton;
        private System.Windows.Forms.Button FirstButton;
        private System.Windows.Forms.Label PageTextLabelControl;
        private System.Windows.Forms.Label TotalPagesLabel;
        private System.Windows.Forms.Label AmountLabel;
        private System.Windows.Forms.Label ShowByLabelControl;
        private System.Windows.Forms.ComboBox PageSizeComboBox;
        private NumericUpDownWithoutButtons CurrentPageNumericUpDown;
    }
}
