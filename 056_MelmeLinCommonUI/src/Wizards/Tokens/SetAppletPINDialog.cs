/*
 * Shows a modal dialog that collects a new user PIN for one applet during an enrollment wizard and
 * writes the outcome back into the shared EnrollWizardAppletParams. The three-argument constructor
 * stores the params, applet and wizard, then UpdateUI chooses which checkboxes are shown or
 * enabled from the admin context and any admin-session error. UpdateView enables or clears the two
 * PIN boxes. Text and focus handlers call ValidatePassword and ValidatePasswordConfirmation as the
 * user types, colouring the boxes and showing hints. btnOk_Click reruns everything through
 * ValidateData and copies the values into the params only when it passes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SYRERIX.Common.Passwords;
using SYRERIX.Common.UI;
using SYRERIX.WizardFramework;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public class SetAppletPINDialog : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel inputFieldCollectionContainer;
        private System.Windows.Forms.Panel pnlPIN;
        protected System.Windows.Forms.Label label3;
        protected System.Windows.Forms.Panel panel1;
        protected System.Windows.Forms.Label labelConfirmationHint;
        protected System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel2;
        protected System.Windows.Forms.Label labelPasswordHint;
        protected System.Windows.Forms.TextBox textBoxPassword;
        protected SYRERIX.Common.UI.LanguageIndicator languageIndicator2;
        protected System.Windows.Forms.TextBox textBoxConfirm;
        private SYRERIX.Common.UI.LanguageIndicator languageIndicator1;
        private System.Windows.Forms.CheckBox chbRequireEnrollFingers;
        private System.Windows.Forms.Label lblResetUserPINNotification;
        private System.Windows.Forms.CheckBox chkResetUserPIN;

        // Constructors
        public SetAppletPINDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The properties are assigned before UpdateUI because it and every validation handler read
        /// Applet, EnrollAppletParams and Wizard. The admin flag comes from the wizard's handler
        /// through the IWizard interface.
        /// </summary>
        public SetAppletPINDialog(EnrollWizardAppletParams enrollAppletParams,
                                  Applet applet, Wizard wizard)
            : this()
        {
            EnrollAppletParams = enrollAppletParams;
            Applet = applet;
            IsAdminContext = ((IWizard)wizard).Handler.IsAdminContext;
            Wizard = wizard;

            UpdateUI();
        }
        
        // Properties
        protected Applet Applet { get; set; }

        /// <summary>
        /// Shared with the wizard: RequireEnrollFingers, AuthType, InitProfile and
        /// OpenAdminSessionException are read here, and ResetUserPIN, RequireEnrollFingers and
        /// UserPIN are written back on OK.
        /// </summary>
        protected EnrollWizardAppletParams EnrollAppletParams { get; set; }
        protected bool IsAdminContext { get; set; }
        protected Wizard Wizard { get; set; }
        
        /// <summary>
        /// With reset unchecked it accepts at once and clears the password box. Otherwise it checks
        /// emptiness, then the confirmation match, then PIN quality, in that order. The first
        /// failure shows a message, focuses the box at fault and returns false.
        /// </summary>
        private bool ValidateData()
        {
            if (!chkResetUserPIN.Checked)
            {
                textBoxPassword.Text = null;
                return true;
            }
            if (textBoxPassword.Enabled && string.IsNullOrEmpty(textBoxPassword.Text))
            {
                MessageBox.Show(this, Messages.Wizard_EmptyUserPIN,
                    Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                textBoxPassword.Focus();

                return false;
            }
            if (textBoxPassword.Enabled && !ValidatePasswordConfirmation())
            {
                MessageBox.Show(this, Messages.WIZ_PIN_RECONFIRM,
                    Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                textBoxConfirm.Focus();

                return false;
            }

            if (textBoxPassword.Enabled && !ValidatePassword(Applet.Name))
            {
                MessageBox.Show(this, Messages.WIZ_PIN_INVALID,
                        Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                textBoxPassword.Focus();

                return false;
            }

            return true;
        }
        /// <summary>
        /// Sets the defaults and then narrows them. Outside admin context both checkboxes are
        /// hidden and reset is forced off. In admin context with an admin-session error, the
        /// controls are disabled and the notification shown. Without an error, the fingers checkbox
        /// is enabled only for exactly AuthFactorType.Bio, although it is shown whenever
        /// AuthType.ContainsBio(), so a combined type shows it disabled.
        /// </summary>
        private void UpdateUI()
        {
            chkResetUserPIN.Checked = true;
            Text = string.Format(Messages.SetAppletPINDialog_EnterUserPIN, Applet.Name);

            textBoxPassword.Text = string.Empty;
            textBoxConfirm.Text = string.Empty;

            textBoxPassword.Focus();

            chbRequireEnrollFingers.Checked = EnrollAppletParams.RequireEnrollFingers;
            chbRequireEnrollFingers.Visible = EnrollAppletParams.AuthType.ContainsBio();
            if (IsAdminContext)
            {
                chkResetUserPIN.Visible = true;

                if (EnrollAppletParams.OpenAdminSessionException != null)
                {
                    // The notification label's resource text serves as the format string, and the
                    // exception message fills its placeholder.
                    lblResetUserPINNotification.Text = string.Format(lblResetUserPINNotification.Text,
                        EnrollAppletParams.OpenAdminSessionException.Message);
                    if (chbRequireEnrollFingers.Visible)
                    {
                        lblResetUserPINNotification.Text += Messages.SetAppletEnrollParamPage_SaveFingerprintsError;
                    }
                    lblResetUserPINNotification.Visible = true;
                    chkResetUserPIN.Checked = false;
                    chkResetUserPIN.Enabled = false;
                    chbRequireEnrollFingers.Enabled = false;
                }
                else
                {
                    chkResetUserPIN.Enabled = true;
                    lblResetUserPINNotification.Visible = false;
                    chbRequireEnrollFingers.Enabled = EnrollAppletParams.AuthType == AuthFactorType.Bio;
                }
            }
            else
            {
                lblResetUserPINNotification.Visible = false;

                chkResetUserPIN.Checked = false;
                chkResetUserPIN.Visible = false;
                chbRequireEnrollFingers.Visible = false;
            }

            // Called explicitly because CheckedChanged fires only when the value actually changes,
            // so the box state could otherwise stay stale.
            UpdateView(chkResetUserPIN.Checked);
        }
        /// <summary>
        /// Disabling clears both boxes, greys them and hides both hints. Enabling runs both
        /// validators, so with empty text the password box turns pink with the empty-PIN hint,
        /// while the confirmation turns green because "" equals "".
        /// </summary>
        private void UpdateView(bool isResetPin)
        {
            textBoxPassword.Enabled = isResetPin;
            textBoxConfirm.Enabled = isResetPin;
            if (!isResetPin)
            {
                textBoxConfirm.Text = null;
                labelConfirmationHint.Visible = false;
                textBoxConfirm.BackColor = SystemColors.Control;

                textBoxPassword.Text = null;
                textBoxPassword.BackColor = SystemColors.Control;
                labelPasswordHint.Visible = false;
            }
            textBoxConfirm.Enabled = isResetPin;
            textBoxPassword.Enabled = isResetPin;
            if (isResetPin)
            {
                ValidatePassword(Applet.Name);
                ValidatePasswordConfirmation();
            }
        }

        /// <summary>
        /// An empty box fails at once. Otherwise a quality validator extension is looked up by
        /// name, e.g. applet "A" gives key "PIN_VALIDATOR_A". Quality rules apply only when that
        /// validator exists, its ValidatePIN() returns true, InitProfile is set and a
        /// PasswordQuality is returned. In every other case any non-empty PIN passes. The result
        /// also drives the hint label and the box colour.
        /// </summary>
        protected bool ValidatePassword(string appletName)
        {
            string passwordValidationMessage = null;
            if (string.IsNullOrEmpty(textBoxPassword.Text))
            {
                passwordValidationMessage = Messages.WIZ_PIN_IS_EMPTY;
            }
            else
            {
                IExtensionManager extManager = ((IWizard)Wizard).Handler.ExtensionManager;
                if (extManager != null)
                {
                    try
                    {
                        string resourceKey = string.Format("PIN_VALIDATOR_{0}", appletName);

                        IPINQualityValidatorExtension validator = extManager.GetExtension<IPINQualityValidatorExtension>(resourceKey);
                        if (validator != null)
                        {
                            if (validator.ValidatePIN() && EnrollAppletParams.InitProfile != null)
                            {
                                PasswordQuality passwordQuality = validator.GetPINQuality(EnrollAppletParams.InitProfile);
                                if (passwordQuality != null)
                                {
                                    PasswordQualityValidator.Validate(textBoxPassword.Text, passwordQuality, out passwordValidationMessage);
                                }
                            }
                        }
                    }
                    catch (ExtMgrException ex)
                    {
                        // A failure to resolve the extension by name counts as having no
                        // validator; any other extension-manager error propagates.
                        if (ex.ID != ExtMgrException.E_EAP_EXTENSION_RESOLVE_BY_NAME_EXCEPTION)
                        {
                            throw;
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(passwordValidationMessage))
            {
                labelPasswordHint.Text = passwordValidationMessage;
                textBoxPassword.BackColor = System.Drawing.Color.LightPink;
                labelPasswordHint.Visible = true;

                return false;
            }
            else
            {
                labelPasswordHint.Text = "";
                textBoxPassword.BackColor = System.Drawing.Color.LightGreen;
                labelPasswordHint.Visible = false;

                return true;
            }
        }
        /// <summary>
        /// Both boxes empty counts as a match. The comparison is exact and case-sensitive.
        /// </summary>
        protected bool ValidatePasswordConfirmation()
        {
            bool confirmationOk = false;

            if (textBoxPassword.Text != textBoxConfirm.Text)
            {
                labelConfirmationHint.Text = Messages.WIZ_PIN_RECONFIRM;
                textBoxConfirm.BackColor = System.Drawing.Color.LightPink;
                labelConfirmationHint.Visible = true;
            }
            else
            {
                labelConfirmationHint.Text = "";
                textBoxConfirm.BackColor = System.Drawing.Color.LightGreen;
                labelConfirmationHint.Visible = false;
                confirmationOk = true;
            }
            return confirmationOk;
        }
        protected virtual void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            ValidatePassword(Applet.Name);
            // The confirmation is rechecked only once something has been typed there, so editing
            // the first box alone raises no mismatch hint yet.
            if (!string.IsNullOrEmpty(textBoxConfirm.Text))
            {
                ValidatePasswordConfirmation();
            }
        }

        protected virtual void textBoxPassword_Enter(object sender, EventArgs e)
        {
            textBoxPassword.SelectAll();
            ValidatePassword(Applet.Name);
        }

        protected virtual void textBoxConfirmation_Enter(object sender, EventArgs e)
        {
            textBoxConfirm.SelectAll();
            // Skipped when both boxes are empty, so focusing an untouched confirmation box shows
            // no hint.
            if (!string.IsNullOrEmpty(textBoxPassword.Text) || !string.IsNullOrEmpty(textBoxConfirm.Text))
            {
                ValidatePasswordConfirmation();
            }
        }

        protected virtual void textBoxConfirmation_TextChanged(object sender, EventArgs e)
        {
            ValidatePasswordConfirmation();
        }

        private void chkResetUserPIN_CheckedChanged(object sender, EventArgs e)
        {
            UpdateView(chkResetUserPIN.Checked);
        }

        /// <summary>
        /// Reapplies the PIN view for the current reset state; the fingerprint choice itself is
        /// read only when OK is clicked.
        /// </summary>
        private void chbRequireEnrollFingers_CheckedChanged(object sender, EventArgs e)
        {
            UpdateView(chkResetUserPIN.Checked);
        }
        
        /// <summary>
        /// btnOk has DialogResult.OK set in the designer and is also the AcceptButton, so clicking
        /// it or pressing Enter would close the form. Resetting DialogResult to None keeps the
        /// dialog open after a failed validation.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (!ValidateData())
            {
                DialogResult = DialogResult.None;
                return;
            }

            EnrollAppletParams.ResetUserPIN = chkResetUserPIN.Checked;
            EnrollAppletParams.RequireEnrollFingers = chbRequireEnrollFingers.Checked;
            // When reset is unchecked, ValidateData has already cleared this box before it is
            // stored.
            EnrollAppletParams.UserPIN = textBoxPassword.Text;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Releases the designer components container before the base form cleans up its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree and hooks the handlers. Texts, positions and sizes come from the
        /// form's resources, including the notification format string used in UpdateUI. Each
        /// language indicator is attached to one PIN box and excluded from tab order.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetAppletPINDialog));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.inputFieldCollectionContainer = new System.Windows.Forms.Panel();
            this.chbRequireEnrollFingers = new System.Windows.Forms.CheckBox();
            this.lblResetUserPINNotification = new System.Windows.Forms.Label();
            this.chkResetUserPIN = new System.Windows.Forms.CheckBox();
            this.pnlPIN = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelConfirmationHint = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelPasswordHint = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.languageIndicator2 = new SYRERIX.Common.UI.LanguageIndicator();
            this.textBoxConfirm = new System.Windows.Forms.TextBox();
            this.languageIndicator1 = new SYRERIX.Common.UI.LanguageIndicator();
            this.inputFieldCollectionContainer.SuspendLayout();
            this.pnlPIN.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // inputFieldCollectionContainer
            // 
            resources.ApplyResources(this.inputFieldCollectionContainer, "inputFieldCollectionContainer");
            this.inputFieldCollectionContainer.Controls.Add(this.chbRequireEnrollFingers);
            this.inputFieldCollectionContainer.Controls.Add(this.lblResetUserPINNotification);
            this.inputFieldCollectionContainer.Controls.Add(this.chkResetUserPIN);
            this.inputFieldCollectionContainer.Controls.Add(this.pnlPIN);
            this.inputFieldCollectionContainer.Name = "inputFieldCollectionContainer";
            // 
            // chbRequireEnrollFingers
            // 
            resources.ApplyResources(this.chbRequireEnrollFingers, "chbRequireEnrollFingers");
            this.chbRequireEnrollFingers.Name = "chbRequireEnrollFingers";
            this.chbRequireEnrollFingers.UseVisualStyleBackColor = true;
            this.chbRequireEnrollFingers.CheckedChanged += new System.EventHandler(this.chbRequireEnrollFingers_CheckedChanged);
            // 
            // lblResetUserPINNotification
            // 
            this.lblResetUserPINNotification.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.lblResetUserPINNotification, "lblResetUserPINNotification");
            this.lblResetUserPINNotification.Name = "lblResetUserPINNotification";
            // 
            // chkResetUserPIN
            // 
            resources.ApplyResources(this.chkResetUserPIN, "chkResetUserPIN");
            this.chkResetUserPIN.Name = "chkResetUserPIN";
            this.chkResetUserPIN.UseVisualStyleBackColor = true;
            this.chkResetUserPIN.CheckedChanged += new System.EventHandler(this.chkResetUserPIN_CheckedChanged);
            // 
            // pnlPIN
            // 
            this.pnlPIN.Controls.Add(this.label3);
            this.pnlPIN.Controls.Add(this.panel1);
            this.pnlPIN.Controls.Add(this.label2);
            this.pnlPIN.Controls.Add(this.panel2);
            this.pnlPIN.Controls.Add(this.textBoxPassword);
            this.pnlPIN.Controls.Add(this.languageIndicator2);
            this.pnlPIN.Controls.Add(this.textBoxConfirm);
            this.pnlPIN.Controls.Add(this.languageIndicator1);
            resources.ApplyResources(this.pnlPIN, "pnlPIN");
            this.pnlPIN.Name = "pnlPIN";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelConfirmationHint);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // labelConfirmationHint
            // 
            this.labelConfirmationHint.AutoEllipsis = true;
            resources.ApplyResources(this.labelConfirmationHint, "labelConfirmationHint");
            this.labelConfirmationHint.BackColor = System.Drawing.Color.Gold;
            this.labelConfirmationHint.ForeColor = System.Drawing.SystemColors.WindowText;
            this.labelConfirmationHint.Name = "labelConfirmationHint";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labelPasswordHint);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // labelPasswordHint
            // 
            this.labelPasswordHint.AutoEllipsis = true;
            resources.ApplyResources(this.labelPasswordHint, "labelPasswordHint");
            this.labelPasswordHint.BackColor = System.Drawing.Color.Gold;
            this.labelPasswordHint.ForeColor = System.Drawing.SystemColors.InfoText;
            this.labelPasswordHint.Name = "labelPasswordHint";
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.UseSystemPasswordChar = true;
            this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPassword_TextChanged);
            this.textBoxPassword.Enter += new System.EventHandler(this.textBoxPassword_Enter);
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
            // textBoxConfirm
            // 
            resources.ApplyResources(this.textBoxConfirm, "textBoxConfirm");
            this.textBoxConfirm.Name = "textBoxConfirm";
            this.textBoxConfirm.UseSystemPasswordChar = true;
            this.textBoxConfirm.TextChanged += new System.EventHandler(this.textBoxConfirmation_TextChanged);
            this.textBoxConfirm.Enter += new System.EventHandler(this.textBoxConfirmation_Enter);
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
            // SetAppletPINDialog
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.inputFieldCollectionContainer);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetAppletPINDialog";
            this.inputFieldCollectionContainer.ResumeLayout(false);
            this.inputFieldCollectionContainer.PerformLayout();
            this.pnlPIN.ResumeLayout(false);
            this.pnlPIN.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
