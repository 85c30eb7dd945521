namespace MelmeLin.Common.UI.Wizards
{
    partial class GeneratePasswordPage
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneratePasswordPage));
            this.textBoxConfirm = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.languageIndicator1 = new SYRERIX.Common.UI.LanguageIndicator();
            this.languageIndicator2 = new SYRERIX.Common.UI.LanguageIndicator();
            this.labelPasswordHint = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelConfirmationHint = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.llShowHidePassword = new System.Windows.Forms.LinkLabel();
            this.llGenerate = new System.Windows.Forms.LinkLabel();
            this.llBuffer = new System.Windows.Forms.LinkLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.panelPlaceholder.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelHint
            // 
            resources.ApplyResources(this.labelHint, "labelHint");
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            // 
            // panelPlaceholder
            // 
            this.panelPlaceholder.Controls.Add(this.llShowHidePassword);
            this.panelPlaceholder.Controls.Add(this.llGenerate);
            this.panelPlaceholder.Controls.Add(this.llBuffer);
            this.panelPlaceholder.Controls.Add(this.panel1);
            this.panelPlaceholder.Controls.Add(this.panel2);
            this.panelPlaceholder.Controls.Add(this.languageIndicator2);
            this.panelPlaceholder.Controls.Add(this.languageIndicator1);
            this.panelPlaceholder.Controls.Add(this.textBoxConfirm);
            this.panelPlaceholder.Controls.Add(this.textBoxPassword);
            this.panelPlaceholder.Controls.Add(this.label3);
            this.panelPlaceholder.Controls.Add(this.label2);
            this.panelPlaceholder.Controls.Add(this.label1);
            // 
            // textBoxConfirm
            // 
            resources.ApplyResources(this.textBoxConfirm, "textBoxConfirm");
            this.textBoxConfirm.Name = "textBoxConfirm";
            this.textBoxConfirm.UseSystemPasswordChar = true;
            this.textBoxConfirm.TextChanged += new System.EventHandler(this.textBoxConfirmation_TextChanged);
            this.textBoxConfirm.Enter += new System.EventHandler(this.textBoxConfirmation_Enter);
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.UseSystemPasswordChar = true;
            this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPassword_TextChanged);
            this.textBoxPassword.Enter += new System.EventHandler(this.textBoxPassword_Enter);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // languageIndicator1
            // 
            this.languageIndicator1.AttachedTo = this.textBoxPassword;
            this.languageIndicator1.BackColor = System.Drawing.Color.RoyalBlue;
            this.languageIndicator1.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.languageIndicator1, "languageIndicator1");
            this.languageIndicator1.Name = "languageIndicator1";
            this.languageIndicator1.TabStop = false;
            // 
            // languageIndicator2
            // 
            this.languageIndicator2.AttachedTo = this.textBoxConfirm;
            this.languageIndicator2.BackColor = System.Drawing.Color.RoyalBlue;
            this.languageIndicator2.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.languageIndicator2, "languageIndicator2");
            this.languageIndicator2.Name = "languageIndicator2";
            this.languageIndicator2.TabStop = false;
            // 
            // labelPasswordHint
            // 
            this.labelPasswordHint.AutoEllipsis = true;
            resources.ApplyResources(this.labelPasswordHint, "labelPasswordHint");
            this.labelPasswordHint.BackColor = System.Drawing.Color.Gold;
            this.labelPasswordHint.ForeColor = System.Drawing.SystemColors.InfoText;
            this.labelPasswordHint.Name = "labelPasswordHint";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labelPasswordHint);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // labelConfirmationHint
            // 
            this.labelConfirmationHint.AutoEllipsis = true;
            resources.ApplyResources(this.labelConfirmationHint, "labelConfirmationHint");
            this.labelConfirmationHint.BackColor = System.Drawing.Color.Gold;
            this.labelConfirmationHint.ForeColor = System.Drawing.SystemColors.WindowText;
            this.labelConfirmationHint.Name = "labelConfirmationHint";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelConfirmationHint);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // llShowHidePassword
            // 
            resources.ApplyResources(this.llShowHidePassword, "llShowHidePassword");
            this.llShowHidePassword.Name = "llShowHidePassword";
            this.llShowHidePassword.TabStop = true;
            this.llShowHidePassword.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llShowHidePassword_LinkClicked);
            // 
            // llGenerate
            // 
            resources.ApplyResources(this.llGenerate, "llGenerate");
            this.llGenerate.Name = "llGenerate";
            this.llGenerate.TabStop = true;
            this.llGenerate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llGenerate_LinkClicked);
            // 
            // llBuffer
            // 
            resources.ApplyResources(this.llBuffer, "llBuffer");
            this.llBuffer.Name = "llBuffer";
            this.llBuffer.TabStop = true;
            this.toolTip1.SetToolTip(this.llBuffer, resources.GetString("llBuffer.ToolTip"));
            this.llBuffer.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llBuffer_LinkClicked);
            // 
            // GeneratePasswordPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GeneratePasswordPage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            this.panelPlaceholder.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TextBox textBoxConfirm;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private SYRERIX.Common.UI.LanguageIndicator languageIndicator2;
        private SYRERIX.Common.UI.LanguageIndicator languageIndicator1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label labelPasswordHint;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelConfirmationHint;
        private System.Windows.Forms.LinkLabel llShowHidePassword;
        private System.Windows.Forms.LinkLabel llGenerate;
        private System.Windows.Forms.LinkLabel llBuffer;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
