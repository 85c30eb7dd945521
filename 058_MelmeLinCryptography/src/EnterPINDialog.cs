/*
 * Prompts for a PIN in a masked text box, with OK disabled until at least one character is typed.
 * Clicking OK copies the text into Password, and Cancel resets Password to empty. AcceptButton and
 * CancelButton route Enter and Escape to these buttons.
 */
namespace MelmeLin.Cryptography
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  using SYRERIX.Common.UI;

  public class EnterPINDialog : Form
  {
    private string m_Password;
    private Button btOK;
    private Button btCancel;
    private TextBox tbPIN;
    private LanguageIndicator languageIndicator1;
    private Label label1;
    private PictureBox pictureBox1;
    private Container components;
    
    public EnterPINDialog()
    {
      // If InitializeComponent throws, the finally block disposes the partly built form, so
      // controls it already created are released.
      bool success = false;
      try
      {
        InitializeComponent();
        m_Password = string.Empty;
        success = true;
      }
      finally
      {
        if (!success)
        {
          base.Dispose(true);
        }
      }
    }
    public string Password 
    {
      get { return m_Password; }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        try
        {
          if (components != null)
          {
            components.Dispose();
          }
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
      {
        base.Dispose(false);
      }
    }

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(EnterPINDialog));
      this.btOK = new Button();
      this.btCancel = new Button();
      this.tbPIN = new TextBox();
      this.label1 = new Label();
      this.pictureBox1 = new PictureBox();
      this.languageIndicator1 = new LanguageIndicator();
      ((ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.SuspendLayout();
      // 
      // btOK
      // 
      resources.ApplyResources(this.btOK, "btOK");
      this.btOK.DialogResult = DialogResult.OK;
      this.btOK.Name = "btOK";
      this.btOK.UseVisualStyleBackColor = true;
      this.btOK.Click += new EventHandler(this.btOK_Click);
      // 
      // btCancel
      // 
      resources.ApplyResources(this.btCancel, "btCancel");
      this.btCancel.DialogResult = DialogResult.Cancel;
      this.btCancel.Name = "btCancel";
      this.btCancel.UseVisualStyleBackColor = true;
      this.btCancel.Click += new EventHandler(this.btCancel_Click);
      // 
      // tbPIN
      // 
      resources.ApplyResources(this.tbPIN, "tbPIN");
      this.tbPIN.Name = "tbPIN";
      this.tbPIN.UseSystemPasswordChar = true;
      this.tbPIN.TextChanged += new EventHandler(this.tbPIN_TextChanged);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // pictureBox1
      // 
      resources.ApplyResources(this.pictureBox1, "pictureBox1");
      this.pictureBox1.BorderStyle = BorderStyle.FixedSingle;
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.TabStop = false;
      // 
      // languageIndicator1
      // 
      resources.ApplyResources(this.languageIndicator1, "languageIndicator1");
      this.languageIndicator1.AttachedTo = this.tbPIN;
      this.languageIndicator1.BackColor = Color.RoyalBlue;
      this.languageIndicator1.ForeColor = Color.White;
      this.languageIndicator1.Name = "languageIndicator1";
      this.languageIndicator1.TabStop = false;
      // 
      // EnterPINDialog
      // 
      this.AcceptButton = this.btOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.btCancel;
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.languageIndicator1);
      this.Controls.Add(this.tbPIN);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.btOK);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "EnterPINDialog";
      this.TopMost = true;
      this.Load += new EventHandler(this.EnterPINDialog_Load);
      ((ISupportInitialize)(this.pictureBox1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    
    private void btOK_Click(object sender, EventArgs e)
    {
    	m_Password = tbPIN.Text; 	
    }
    
    void EnterPINDialog_Load(object sender, EventArgs e)
    {
      // OK starts disabled because the PIN box is empty on load, and tbPIN_TextChanged enables it.
      btOK.Enabled = false;
    }
    
    void tbPIN_TextChanged(object sender, EventArgs e)
    {
      if (tbPIN.Text.Length > 0)
      {
        btOK.Enabled = true;
      }
      else
      {
        btOK.Enabled = false;
      }

    }
    void btCancel_Click(object sender, EventArgs e)
    {
      m_Password = string.Empty;
    }
  }
}
