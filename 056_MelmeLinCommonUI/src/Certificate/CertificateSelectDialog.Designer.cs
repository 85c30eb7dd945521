using SYRERIX.Common.Tracing;

namespace MelmeLin.Common.UI.Certificate
{
    partial class CertificateSelectDialog
    {
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        [Trace]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CertificateSelectDialog));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.gvCertificates = new System.Windows.Forms.DataGridView();
            this.IsSelectedColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Subject = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Issuer = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Expired = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LocationName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.locationStoreDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.certificateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tokenCertificateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tokenDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.subjectDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.issuerDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.expireDateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.locationNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.certificateInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.btnShowCert = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lCaption = new System.Windows.Forms.Label();
            this.lTitle = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.gvCertificates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.certificateInfoBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // gvCertificates
            // 
            resources.ApplyResources(this.gvCertificates, "gvCertificates");
            this.gvCertificates.AllowUserToAddRows = false;
            this.gvCertificates.AllowUserToDeleteRows = false;
            this.gvCertificates.AllowUserToResizeColumns = false;
            this.gvCertificates.AllowUserToResizeRows = false;
            this.gvCertificates.AutoGenerateColumns = false;
            this.gvCertificates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvCertificates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IsSelectedColumn,
            this.Subject,
            this.Issuer,
            this.Expired,
            this.LocationName,
            this.locationStoreDataGridViewTextBoxColumn,
            this.certificateDataGridViewTextBoxColumn,
            this.tokenCertificateDataGridViewTextBoxColumn,
            this.tokenDataGridViewTextBoxColumn,
            this.subjectDataGridViewTextBoxColumn,
            this.issuerDataGridViewTextBoxColumn,
            this.expireDateDataGridViewTextBoxColumn,
            this.locationNameDataGridViewTextBoxColumn});
            this.gvCertificates.DataSource = this.certificateInfoBindingSource;
            this.gvCertificates.MultiSelect = false;
            this.gvCertificates.Name = "gvCertificates";
            this.gvCertificates.RowHeadersVisible = false;
            this.gvCertificates.RowTemplate.Height = 19;
            this.gvCertificates.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.gvCertificates.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gvCertificates.TabStop = false;
            this.gvCertificates.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvCertificates_CellDoubleClick);
            this.gvCertificates.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvCertificates_CellValueChanged);
            this.gvCertificates.CurrentCellDirtyStateChanged += new System.EventHandler(this.gvCertificates_CurrentCellDirtyStateChanged);
            this.gvCertificates.SelectionChanged += new System.EventHandler(this.gridViewCertificates_SelectionChanged);
            // 
            // IsSelectedColumn
            // 
            resources.ApplyResources(this.IsSelectedColumn, "IsSelectedColumn");
            this.IsSelectedColumn.Name = "IsSelectedColumn";
            this.IsSelectedColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.IsSelectedColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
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
            // LocationName
            // 
            this.LocationName.DataPropertyName = "LocationName";
            resources.ApplyResources(this.LocationName, "LocationName");
            this.LocationName.Name = "LocationName";
            this.LocationName.ReadOnly = true;
            // 
            // locationStoreDataGridViewTextBoxColumn
            // 
            this.locationStoreDataGridViewTextBoxColumn.DataPropertyName = "LocationStore";
            resources.ApplyResources(this.locationStoreDataGridViewTextBoxColumn, "locationStoreDataGridViewTextBoxColumn");
            this.locationStoreDataGridViewTextBoxColumn.Name = "locationStoreDataGridViewTextBoxColumn";
            // 
            // certificateDataGridViewTextBoxColumn
            // 
            this.certificateDataGridViewTextBoxColumn.DataPropertyName = "Certificate";
            resources.ApplyResources(this.certificateDataGridViewTextBoxColumn, "certificateDataGridViewTextBoxColumn");
            this.certificateDataGridViewTextBoxColumn.Name = "certificateDataGridViewTextBoxColumn";
            this.certificateDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // tokenCertificateDataGridViewTextBoxColumn
            // 
            this.tokenCertificateDataGridViewTextBoxColumn.DataPropertyName = "TokenCertificate";
            resources.ApplyResources(this.tokenCertificateDataGridViewTextBoxColumn, "tokenCertificateDataGridViewTextBoxColumn");
            this.tokenCertificateDataGridViewTextBoxColumn.Name = "tokenCertificateDataGridViewTextBoxColumn";
            this.tokenCertificateDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // tokenDataGridViewTextBoxColumn
            // 
            this.tokenDataGridViewTextBoxColumn.DataPropertyName = "Token";
            resources.ApplyResources(this.tokenDataGridViewTextBoxColumn, "tokenDataGridViewTextBoxColumn");
            this.tokenDataGridViewTextBoxColumn.Name = "tokenDataGridViewTextBoxColumn";
            this.tokenDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // subjectDataGridViewTextBoxColumn
            // 
            this.subjectDataGridViewTextBoxColumn.DataPropertyName = "Subject";
            resources.ApplyResources(this.subjectDataGridViewTextBoxColumn, "subjectDataGridViewTextBoxColumn");
            this.subjectDataGridViewTextBoxColumn.Name = "subjectDataGridViewTextBoxColumn";
            this.subjectDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // issuerDataGridViewTextBoxColumn
            // 
            this.issuerDataGridViewTextBoxColumn.DataPropertyName = "Issuer";
            resources.ApplyResources(this.issuerDataGridViewTextBoxColumn, "issuerDataGridViewTextBoxColumn");
            this.issuerDataGridViewTextBoxColumn.Name = "issuerDataGridViewTextBoxColumn";
            this.issuerDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // expireDateDataGridViewTextBoxColumn
            // 
            this.expireDateDataGridViewTextBoxColumn.DataPropertyName = "ExpireDate";
            resources.ApplyResources(this.expireDateDataGridViewTextBoxColumn, "expireDateDataGridViewTextBoxColumn");
            this.expireDateDataGridViewTextBoxColumn.Name = "expireDateDataGridViewTextBoxColumn";
            this.expireDateDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // locationNameDataGridViewTextBoxColumn
            // 
            this.locationNameDataGridViewTextBoxColumn.DataPropertyName = "LocationName";
            resources.ApplyResources(this.locationNameDataGridViewTextBoxColumn, "locationNameDataGridViewTextBoxColumn");
            this.locationNameDataGridViewTextBoxColumn.Name = "locationNameDataGridViewTextBoxColumn";
            this.locationNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // certificateInfoBindingSource
            // 
            this.certificateInfoBindingSource.DataSource = typeof(MelmeLin.Common.Crypto.CertificateInfo);
            // 
            // btnShowCert
            // 
            resources.ApplyResources(this.btnShowCert, "btnShowCert");
            this.btnShowCert.Name = "btnShowCert";
            this.btnShowCert.UseVisualStyleBackColor = true;
            this.btnShowCert.Click += new System.EventHandler(this.btnShowCert_Click);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // lCaption
            // 
            resources.ApplyResources(this.lCaption, "lCaption");
            this.lCaption.Name = "lCaption";
            // 
            // lTitle
            // 
            resources.ApplyResources(this.lTitle, "lTitle");
            this.lTitle.Name = "lTitle";
            // 
            // CertificateSelectDialog
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.lTitle);
            this.Controls.Add(this.lCaption);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnShowCert);
            this.Controls.Add(this.gvCertificates);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CertificateSelectDialog";
            this.Load += new System.EventHandler(this.CertificateSelectDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gvCertificates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.certificateInfoBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.BindingSource certificateInfoBindingSource;
        protected System.Windows.Forms.Label label1;
        protected System.Windows.Forms.DataGridView gvCertificates;
        protected System.Windows.Forms.Button btnShowCert;
        protected System.Windows.Forms.PictureBox pictureBox1;
        protected System.Windows.Forms.Label lCaption;
        private System.Windows.Forms.Label lTitle;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsSelectedColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Subject;
        private System.Windows.Forms.DataGridViewTextBoxColumn Issuer;
        private System.Windows.Forms.DataGridViewTextBoxColumn Expired;
        private System.Windows.Forms.DataGridViewTextBoxColumn LocationName;
        private System.Windows.Forms.DataGridViewTextBoxColumn locationStoreDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn certificateDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn tokenCertificateDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn tokenDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn subjectDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn issuerDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn expireDateDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn locationNameDataGridViewTextBoxColumn;
    }
}
