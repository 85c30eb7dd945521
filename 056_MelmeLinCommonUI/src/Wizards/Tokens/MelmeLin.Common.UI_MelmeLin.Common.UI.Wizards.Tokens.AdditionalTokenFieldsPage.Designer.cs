namespace MelmeLin.Common.UI.Wizards.Tokens
{
  partial class AdditionalTokenFieldsPage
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdditionalTokenFieldsPage));
      this.labelBodyId = new System.Windows.Forms.Label();
      this.txbSkziId = new System.Windows.Forms.TextBox();
      this.labelSkziId = new System.Windows.Forms.Label();
      this.txbBodyId = new System.Windows.Forms.TextBox();
      this.txbSziId = new System.Windows.Forms.TextBox();
      this.labelSziId = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
      this.panelPlaceholder.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelHint
      // 
      resources.ApplyResources(this.labelHint, "labelHint");
      // 
      // panelPlaceholder
      // 
      this.panelPlaceholder.Controls.Add(this.txbSziId);
      this.panelPlaceholder.Controls.Add(this.labelSziId);
      this.panelPlaceholder.Controls.Add(this.txbBodyId);
      this.panelPlaceholder.Controls.Add(this.labelBodyId);
      this.panelPlaceholder.Controls.Add(this.txbSkziId);
      this.panelPlaceholder.Controls.Add(this.labelSkziId);
      resources.ApplyResources(this.panelPlaceholder, "panelPlaceholder");
      // 
      // labelBodyId
      // 
      resources.ApplyResources(this.labelBodyId, "labelBodyId");
      this.labelBodyId.Name = "labelBodyId";
      // 
      // txbSkziId
      // 
      resources.ApplyResources(this.txbSkziId, "txbSkziId");
      this.txbSkziId.Name = "txbSkziId";
      // 
      // labelSkziId
      // 
      resources.ApplyResources(this.labelSkziId, "labelSkziId");
      this.labelSkziId.Name = "labelSkziId";
      // 
      // txbBodyId
      // 
      resources.ApplyResources(this.txbBodyId, "txbBodyId");
      this.txbBodyId.Name = "txbBodyId";
      // 
      // txbSziId
      // 
      resources.ApplyResources(this.txbSziId, "txbSziId");
      this.txbSziId.Name = "txbSziId";
      // 
      // labelSziId
      // 
      resources.ApplyResources(this.labelSziId, "labelSziId");
      this.labelSziId.Name = "labelSziId";
      // 
      // AdditionalTokenFieldsPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "AdditionalTokenFieldsPage";
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
      this.panelPlaceholder.ResumeLayout(false);
      this.panelPlaceholder.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Label labelBodyId;
    private System.Windows.Forms.TextBox txbSkziId;
    private System.Windows.Forms.Label labelSkziId;
    private System.Windows.Forms.TextBox txbSziId;
    private System.Windows.Forms.Label labelSziId;
    private System.Windows.Forms.TextBox txbBodyId;
  }
}
