namespace MelmeLin.Common.UI
{
    partial class CertificateSearchParamsSelector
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertificateSearchParamsSelector));
            this.lCaption = new System.Windows.Forms.Label();
            this.lIssuerCaption = new System.Windows.Forms.Label();
            this.lEkuCaption = new System.Windows.Forms.Label();
            this.txtEditIssuerName = new System.Windows.Forms.TextBox();
            this.memEditEKU = new System.Windows.Forms.TextBox();
            this.btnViewCertificate = new System.Windows.Forms.LinkLabel();
            this.labelControl1 = new System.Windows.Forms.Label();
            this.memEditThumbprint = new System.Windows.Forms.TextBox();
            this.labelThumprintCaption = new System.Windows.Forms.Label();
            this.btnSelectCertificateByThumbprint = new System.Windows.Forms.Button();
            this.btnSelectCertificateByParams = new System.Windows.Forms.Button();
            this.rbThumbprint = new System.Windows.Forms.RadioButton();
            this.rbParams = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lCaption
            // 
            resources.ApplyResources(this.lCaption, "lCaption");
            this.lCaption.Name = "lCaption";
            // 
            // lIssuerCaption
            // 
            resources.ApplyResources(this.lIssuerCaption, "lIssuerCaption");
            this.lIssuerCaption.Name = "lIssuerCaption";
            // 
            // lEkuCaption
            // 
            resources.ApplyResources(this.lEkuCaption, "lEkuCaption");
            this.lEkuCaption.Name = "lEkuCaption";
            // 
            // txtEditIssuerName
            // 
            resources.ApplyResources(this.txtEditIssuerName, "txtEditIssuerName");
            this.txtEditIssuerName.Name = "txtEditIssuerName";
            this.txtEditIssuerName.ReadOnly = true;
            // 
            // memEditEKU
            // 
            resources.ApplyResources(this.memEditEKU, "memEditEKU");
            this.memEditEKU.Name = "memEditEKU";
            this.memEditEKU.ReadOnly = true;
            // 
            // btnViewCertificate
            // 
            resources.ApplyResources(this.btnViewCertificate, "btnViewCertificate");
            this.btnViewCertificate.Name = "btnViewCertificate";
            this.btnViewCertificate.TabStop = true;
            this.btnViewCertificate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnViewCertificate_LinkClicked);
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // memEditThumbprint
            // 
            resources.ApplyResources(this.memEditThumbprint, "memEditThumbprint");
            this.memEditThumbprint.Name = "memEditThumbprint";
            this.memEditThumbprint.ReadOnly = true;
            // 
            // labelThumprintCaption
            // 
            resources.ApplyResources(this.labelThumprintCaption, "labelThumprintCaption");
            this.labelThumprintCaption.Name = "labelThumprintCaption";
            // 
            // btnSelectCertificateByThumbprint
            // 
            resources.ApplyResources(this.btnSelectCertificateByThumbprint, "btnSelectCertificateByThumbprint");
            this.btnSelectCertificateByThumbprint.Name = "btnSelectCertificateByThumbprint";
            this.btnSelectCertificateByThumbprint.UseVisualStyleBackColor = true;
            this.btnSelectCertificateByThumbprint.Click += new System.EventHandler(this.btnSelectCertificateByThumbprint_Click);
            // 
            // btnSelectCertificateByParams
            // 
            resources.ApplyResources(this.btnSelectCertificateByParams, "btnSelectCertificateByParams");
            this.btnSelectCertificateByParams.Name = "btnSelectCertificateByParams";
            this.btnSelectCertificateByParams.UseVisualStyleBackColor = true;
            this.btnSelectCertificateByParams.Click += new System.EventHandler(this.btnSelectCertificateByParams_Click);
            // 
            // rbThumbprint
            // 
            resources.ApplyResources(this.rbThumbprint, "rbThumbprint");
            this.rbThumbprint.Name = "rbThumbprint";
            this.rbThumbprint.TabStop = true;
            this.rbThumbprint.UseVisualStyleBackColor = true;
            this.rbThumbprint.CheckedChanged += new System.EventHandler(this.rbgCertificateSearchType_SelectedIndexChanged);
            // 
            // rbParams
            // 
            resources.ApplyResources(this.rbParams, "rbParams");
            this.rbParams.Name = "rbParams";
            this.rbParams.TabStop = true;
            this.rbParams.UseVisualStyleBackColor = true;
            this.rbParams.CheckedChanged += new System.EventHandler(this.rbgCertificateSearchType_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lCaption);
            this.panel1.Controls.Add(this.rbParams);
            this.panel1.Controls.Add(this.lEkuCaption);
            this.panel1.Controls.Add(this.rbThumbprint);
            this.panel1.Controls.Add(this.txtEditIssuerName);
            this.panel1.Controls.Add(this.lIssuerCaption);
            this.panel1.Controls.Add(this.memEditEKU);
            this.panel1.Controls.Add(this.btnSelectCertificateByParams);
            this.panel1.Controls.Add(this.btnViewCertificate);
            this.panel1.Controls.Add(this.btnSelectCertificateByThumbprint);
            this.panel1.Controls.Add(this.labelControl1);
            this.panel1.Controls.Add(this.memEditThumbprint);
            this.panel1.Controls.Add(this.labelThumprintCaption);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // CertificateSearchParamsSelector
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel1);
            this.Name = "CertificateSearchParamsSelector";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lIssuerCaption;
        private System.Windows.Forms.Label lEkuCaption;
        private System.Windows.Forms.TextBox txtEditIssuerName;
        private System.Windows.Forms.TextBox memEditEKU;
        private System.Windows.Forms.Label lCaption;
        private System.Windows.Forms.LinkLabel btnViewCertificate;
        private System.Windows.Forms.Label labelControl1;
        private System.Windows.Forms.TextBox memEditThumbprint;
        private System.Windows.Forms.Label labelThumprintCaption;
        private System.Windows.Forms.Button btnSelectCertificateByThumbprint;
        private System.Windows.Forms.Button btnSelectCertificateByParams;
        private System.Windows.Forms.RadioButton rbThumbprint;
        private System.Windows.Forms.RadioButton rbParams;
        private System.Windows.Forms.Panel panel1;
    }
}
