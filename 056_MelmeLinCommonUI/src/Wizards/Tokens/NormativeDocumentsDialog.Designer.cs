namespace MelmeLin.Common.UI.Wizards.Tokens
{
    partial class NormativeDocumentsDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NormativeDocumentsDialog));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnPrintAll = new System.Windows.Forms.Button();
            this.gvDocuments = new System.Windows.Forms.DataGridView();
            this.pnlGridBorder2 = new System.Windows.Forms.Panel();
            this.pnlGridBorder = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.DataPager = new MelmeLin.Common.UI.Controls.DataPager();
            this.ImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCreated = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPrint = new System.Windows.Forms.DataGridViewImageColumn();
            this.colPrintPreview = new System.Windows.Forms.DataGridViewImageColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gvDocuments)).BeginInit();
            this.pnlGridBorder2.SuspendLayout();
            this.pnlGridBorder.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnPrintAll
            // 
            resources.ApplyResources(this.btnPrintAll, "btnPrintAll");
            this.btnPrintAll.Name = "btnPrintAll";
            this.btnPrintAll.UseVisualStyleBackColor = true;
            this.btnPrintAll.Click += new System.EventHandler(this.btnPrintAll_Click);
            // 
            // gvDocuments
            // 
            this.gvDocuments.AllowUserToAddRows = false;
            this.gvDocuments.AllowUserToDeleteRows = false;
            this.gvDocuments.AllowUserToResizeRows = false;
            this.gvDocuments.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gvDocuments.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gvDocuments.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(244, 245, 246);
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gvDocuments.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.gvDocuments, "gvDocuments");
            this.gvDocuments.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gvDocuments.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ImageColumn,
            this.colName,
            this.colNumber,
            this.colCreated,
            this.colPrint,
            this.colPrintPreview});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(226, 234, 253);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gvDocuments.DefaultCellStyle = dataGridViewCellStyle2;
            this.gvDocuments.EnableHeadersVisualStyles = false;
            this.gvDocuments.GridColor = System.Drawing.Color.FromArgb(202, 203, 211);
            this.gvDocuments.Name = "gvDocuments";
            this.gvDocuments.ReadOnly = true;
            this.gvDocuments.RowHeadersVisible = false;
            this.gvDocuments.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gvDocuments.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvDocuments_CellClick);
            // 
            // pnlGridBorder2
            // 
            resources.ApplyResources(this.pnlGridBorder2, "pnlGridBorder2");
            this.pnlGridBorder2.BackColor = System.Drawing.Color.FromArgb(157, 160, 170);
            this.pnlGridBorder2.Controls.Add(this.DataPager);
            this.pnlGridBorder2.Name = "pnlGridBorder2";
            // 
            // pnlGridBorder
            // 
            resources.ApplyResources(this.pnlGridBorder, "pnlGridBorder");
            this.pnlGridBorder.BackColor = System.Drawing.Color.FromArgb(157, 160, 170);
            this.pnlGridBorder.Controls.Add(this.gvDocuments);
            this.pnlGridBorder.Name = "pnlGridBorder";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnPrintAll, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnClose, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 2);
            this.tableLayoutPanel2.Controls.Add(this.pnlGridBorder2, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.pnlGridBorder, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // DataPager
            // 
            this.DataPager.BackColor = System.Drawing.SystemColors.Window;
            this.DataPager.CurrentPage = 1;
            this.DataPager.CurrentPosition = 1;
            resources.ApplyResources(this.DataPager, "DataPager");
            this.DataPager.Name = "DataPager";
            this.DataPager.PageSize = 25;
            this.DataPager.PageSizes = new int[] {
        25,
        50,
        100};
            this.DataPager.TotalCount = 1;
            this.DataPager.TotalPages = 1;
            this.DataPager.NavigateChanged += new MelmeLin.Common.UI.Controls.DataPager.OnNavigateChangedDelegate(this.DataPager_NavigateChanged);
            // 
            // ImageColumn
            // 
            resources.ApplyResources(this.ImageColumn, "ImageColumn");
            this.ImageColumn.Name = "ImageColumn";
            this.ImageColumn.ReadOnly = true;
            this.ImageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colName
            // 
            this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colName.DataPropertyName = "Name";
            resources.ApplyResources(this.colName, "colName");
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colNumber
            // 
            this.colNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colNumber.DataPropertyName = "Number";
            this.colNumber.FillWeight = 25F;
            resources.ApplyResources(this.colNumber, "colNumber");
            this.colNumber.Name = "colNumber";
            this.colNumber.ReadOnly = true;
            // 
            // colCreated
            // 
            this.colCreated.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colCreated.DataPropertyName = "Created";
            this.colCreated.FillWeight = 50F;
            resources.ApplyResources(this.colCreated, "colCreated");
            this.colCreated.Name = "colCreated";
            this.colCreated.ReadOnly = true;
            // 
            // colPrint
            // 
            resources.ApplyResources(this.colPrint, "colPrint");
            this.colPrint.Name = "colPrint";
            this.colPrint.ReadOnly = true;
            this.colPrint.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colPrintPreview
            // 
            resources.ApplyResources(this.colPrintPreview, "colPrintPreview");
            this.colPrintPreview.Name = "colPrintPreview";
            this.colPrintPreview.ReadOnly = true;
            this.colPrintPreview.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // NormativeDocumentsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NormativeDocumentsDialog";
            ((System.ComponentModel.ISupportInitialize)(this.gvDocuments)).EndInit();
            this.pnlGridBorder2.ResumeLayout(false);
            this.pnlGridBorder.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnPrintAll;
        private System.Windows.Forms.DataGridView gvDocuments;
        private System.Windows.Forms.Panel pnlGridBorder2;
        private System.Windows.Forms.Panel pnlGridBorder;
        private MelmeLin.Common.UI.Controls.DataPager DataPager;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.DataGridViewImageColumn ImageColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCreated;
        private System.Windows.Forms.DataGridViewImageColumn colPrint;
        private System.Windows.Forms.DataGridViewImageColumn colPrintPreview;
    }
}
