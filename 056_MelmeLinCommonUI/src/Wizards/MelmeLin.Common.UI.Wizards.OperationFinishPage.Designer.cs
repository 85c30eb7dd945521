namespace MelmeLin.Common.UI.Wizards
{
  partial class OperationFinishPage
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OperationFinishPage));
      this.lnkShowSyncReport = new System.Windows.Forms.LinkLabel();
      this.lnkShowExceptionDetails = new System.Windows.Forms.LinkLabel();
      this.syncPictureBox = new System.Windows.Forms.PictureBox();
      this.childPictureBox = new System.Windows.Forms.PictureBox();
      this.lnkShowNormativeDocuments = new System.Windows.Forms.LinkLabel();
      this.panelContent.SuspendLayout();
      this.panel2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.syncPictureBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.childPictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // labelCompletedText
      // 
      resources.ApplyResources(this.labelCompletedText, "labelCompletedText");
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.lnkShowNormativeDocuments);
      this.panel2.Controls.Add(this.childPictureBox);
      this.panel2.Controls.Add(this.syncPictureBox);
      this.panel2.Controls.Add(this.lnkShowExceptionDetails);
      this.panel2.Controls.Add(this.lnkShowSyncReport);
      this.panel2.Controls.SetChildIndex(this.labelThankyou, 0);
      this.panel2.Controls.SetChildIndex(this.labelCompletedText, 0);
      this.panel2.Controls.SetChildIndex(this.labelContinue, 0);
      this.panel2.Controls.SetChildIndex(this.lnkShowSyncReport, 0);
      this.panel2.Controls.SetChildIndex(this.lnkShowExceptionDetails, 0);
      this.panel2.Controls.SetChildIndex(this.syncPictureBox, 0);
      this.panel2.Controls.SetChildIndex(this.childPictureBox, 0);
      this.panel2.Controls.SetChildIndex(this.lnkShowNormativeDocuments, 0);
      // 
      // lnkShowSyncReport
      // 
      resources.ApplyResources(this.lnkShowSyncReport, "lnkShowSyncReport");
      this.lnkShowSyncReport.Name = "lnkShowSyncReport";
      this.lnkShowSyncReport.TabStop = true;
      this.lnkShowSyncReport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkShowSyncReport_LinkClicked);
      // 
      // lnkShowExceptionDetails
      // 
      resources.ApplyResources(this.lnkShowExceptionDetails, "lnkShowExceptionDetails");
      this.lnkShowExceptionDetails.Name = "lnkShowExceptionDetails";
      this.lnkShowExceptionDetails.TabStop = true;
      this.lnkShowExceptionDetails.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkShowExceptionDetails_LinkClicked);
      // 
      // syncPictureBox
      // 
      resources.ApplyResources(this.syncPictureBox, "syncPictureBox");
      this.syncPictureBox.Name = "syncPictureBox";
      this.syncPictureBox.TabStop = false;
      // 
      // childPictureBox
      // 
      resources.ApplyResources(this.childPictureBox, "childPictureBox");
      this.childPictureBox.Name = "childPictureBox";
      this.childPictureBox.TabStop = false;
      // 
      // lnkShowNormativeDocuments
      // 
      resources.ApplyResources(this.lnkShowNormativeDocuments, "lnkShowNormativeDocuments");
      this.lnkShowNormativeDocuments.Name = "lnkShowNormativeDocuments";
      this.lnkShowNormativeDocuments.TabStop = true;
      this.lnkShowNormativeDocuments.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkShowNormativeDocuments_LinkClicked);
      // 
      // OperationFinishPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "OperationFinishPage";
      this.panelContent.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.syncPictureBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.childPictureBox)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.LinkLabel lnkShowSyncReport;
    private System.Windows.Forms.LinkLabel lnkShowExceptionDetails;
    private System.Windows.Forms.PictureBox syncPictureBox;
    private System.Windows.Forms.PictureBox childPictureBox;
    private System.Windows.Forms.LinkLabel lnkShowNormativeDocuments;

  }
}
