namespace MelmeLin.Common.UI.Wizards.Tokens
{
    partial class CREnterResponseOfflinePage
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CREnterResponseOfflinePage));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.btnValidateResponse = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txResponse = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnGenerateChallenge = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.llBuffer = new System.Windows.Forms.LinkLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.lbChallenge = new System.Windows.Forms.Label();
            this.ep = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.panelPlaceholder.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ep)).BeginInit();
            this.SuspendLayout();
            // 
            // panelPlaceholder
            // 
            this.panelPlaceholder.Controls.Add(this.groupBox2);
            this.panelPlaceholder.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.panelPlaceholder, "panelPlaceholder");
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.linkLabel1);
            this.groupBox2.Controls.Add(this.btnValidateResponse);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.txResponse);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // btnValidateResponse
            // 
            resources.ApplyResources(this.btnValidateResponse, "btnValidateResponse");
            this.btnValidateResponse.Name = "btnValidateResponse";
            this.btnValidateResponse.UseVisualStyleBackColor = true;
            this.btnValidateResponse.Click += new System.EventHandler(this.btnValidateResponse_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // txResponse
            // 
            resources.ApplyResources(this.txResponse, "txResponse");
            this.txResponse.Name = "txResponse";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnGenerateChallenge);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.llBuffer);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.lbChallenge);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnGenerateChallenge
            // 
            resources.ApplyResources(this.btnGenerateChallenge, "btnGenerateChallenge");
            this.btnGenerateChallenge.Name = "btnGenerateChallenge";
            this.btnGenerateChallenge.UseVisualStyleBackColor = true;
            this.btnGenerateChallenge.Click += new System.EventHandler(this.btnGenerateChallenge_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // llBuffer
            // 
            resources.ApplyResources(this.llBuffer, "llBuffer");
            this.llBuffer.Name = "llBuffer";
            this.llBuffer.TabStop = true;
            this.llBuffer.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lbChallenge
            // 
            this.lbChallenge.AutoEllipsis = true;
            resources.ApplyResources(this.lbChallenge, "lbChallenge");
            this.lbChallenge.Name = "lbChallenge";
            // 
            // ep
            // 
            this.ep.ContainerControl = this;
            // 
            // CREnterResponseOfflinePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CREnterResponseOfflinePage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ep)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txResponse;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.LinkLabel llBuffer;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lbChallenge;
        private System.Windows.Forms.ErrorProvider ep;
        private System.Windows.Forms.Button btnValidateResponse;
        private System.Windows.Forms.Button btnGenerateChallenge;
        private System.Windows.Forms.LinkLabel linkLabel1;
    }
}
