using System;
using System.Drawing;
using System.Windows.Forms;
namespace MelmeLin.Cryptography
{
    partial class SelectCertificate
    {
        protected Label             label1;
        protected Label             label6;
        protected PictureBox        pictureBox1;
        protected Button            btnShowCert;
        protected BindingSource     bsCertificates;
        private DataGridViewTextBoxColumn Subject;
        private DataGridViewTextBoxColumn Issuer;
        private DataGridViewTextBoxColumn Expired;
        private DataGridViewTextBoxColumn ProviderName;
        protected Button            btnCancel;
        protected Button            btnOK;
        protected Button            btnRefresh;
        protected DataGridView      gvCertificates;
        private System.ComponentModel.IContainer   components;
        protected ContextMenuStrip  MenuStrip;
        protected ToolStripMenuItem MenuItem;

        private void InternalForceClean()
        {
             if (components != null)
                 components.Dispose();           
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectCertificate));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.label1 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnShowCert = new System.Windows.Forms.Button();
            this.bsCertificates = new System.Windows.Forms.BindingSource(this.components);
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.gvCertificates = new System.Windows.Forms.DataGridView();
            this.Subject = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Issuer = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Expired = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ProviderName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnRefresh = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsCertificates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvCertificates)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // btnShowCert
            // 
            resources.ApplyResources(this.btnShowCert, "btnShowCert");
            this.btnShowCert.Name = "btnShowCert";
            this.btnShowCert.UseVisualStyleBackColor = true;
            this.btnShowCert.Click += new System.EventHandler(this.btnShowCert_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.TabStop = false;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // gvCertificates
            // 
            resources.ApplyResources(this.gvCertificates, "gvCertificates");
            this.gvCertificates.AllowUserToAddRows = false;
            this.gvCertificates.AllowUserToDeleteRows = false;
            this.gvCertificates.AllowUserToResizeRows = false;
            this.gvCertificates.AutoGenerateColumns = false;
            this.gvCertificates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvCertificates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Subject,
            this.Issuer,
            this.Expired,
            this.ProviderName});
            this.gvCertificates.DataSource = this.bsCertificates;
            this.gvCertificates.MultiSelect = false;
            this.gvCertificates.Name = "gvCertificates";
            this.gvCertificates.RowHeadersVisible = false;
            this.gvCertificates.RowTemplate.Height = 15;
            this.gvCertificates.RowTemplate.ReadOnly = true;
            this.gvCertificates.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.gvCertificates.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gvCertificates.TabStop = false;
            this.gvCertificates.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.PreviewKeyDown);
            // 
            // Subject
            // 
            this.Subject.DataPropertyName = "Subject";
            resources.ApplyResources(this.Subject, "Subject");
            this.Subject.Name = "Subject";
            this.Subject.ReadOnly = true;
            // 
            // Issuer
            // 
            this.Issuer.DataPropertyName = "Issuer";
            resources.ApplyResources(this.Issuer, "Issuer");
            this.Issuer.Name = "Issuer";
            this.Issuer.ReadOnly = true;
            // 
            // Expired
            // 
            this.Expired.DataPropertyName = "ExpireDate";
            dataGridViewCellStyle1.Format = "d";
            dataGridViewCellStyle1.NullValue = null;
            this.Expired.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.Expired, "Expired");
            this.Expired.Name = "Expired";
            this.Expired.ReadOnly = true;
            // 
            // ProviderName
            // 
            this.ProviderName.DataPropertyName = "ProviderName";
            resources.ApplyResources(this.ProviderName, "ProviderName");
            this.ProviderName.Name = "ProviderName";
            this.ProviderName.ReadOnly = true;
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // SelectCertificate
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnShowCert);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.gvCertificates);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "SelectCertificate";
            this.Shown += new System.EventHandler(this.SelectCertificate_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsCertificates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvCertificates)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion     
    }
}
