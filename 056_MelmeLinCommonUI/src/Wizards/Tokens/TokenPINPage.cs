/*
 * Collects a token PIN twice on a wizard page and checks it while the user types. Typing or
 * focusing a box runs ValidatePassword, which checks for an empty PIN and, when an extension and
 * an init profile are available, quality rules. It also runs ValidatePasswordConfirmation, which
 * compares the two boxes; both paint the box pink or green and show or hide a hint label.
 * OnValidate repeats the same checks with message boxes, and OnNext hands the PIN to SaveUserPin
 * and may advance the index by one more. Subclasses supply saving, the init profile, the skip
 * decision and the applet name through virtual members.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Entities;
using SYRERIX.WizardFramework;
using MelmeLin.Admin.Interfaces;
using SYRERIX.Common.Tracing;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Interfaces;
using SYRERIX.Common.Passwords;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public class TokenPINPage : CustomPage, IUnattendedCustomPage
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel2;
        private SYRERIX.Common.UI.LanguageIndicator languageIndicator1;
        private System.Windows.Forms.Panel pnlPIN;
        /// <summary>
        /// Protected so subclasses can use them; every check in OnValidate is gated on
        /// textBoxPassword.Enabled, so a disabled password box turns off PIN validation on this
        /// page.
        /// </summary>
        protected System.Windows.Forms.TextBox textBoxConfirm;
        protected System.Windows.Forms.TextBox textBoxPassword;
        protected System.Windows.Forms.Label label3;
        protected System.Windows.Forms.Panel panel1;
        protected SYRERIX.Common.UI.LanguageIndicator languageIndicator2;
        protected System.Windows.Forms.Label label2;
        protected System.Windows.Forms.Label labelPasswordHint;
        protected System.Windows.Forms.Label labelConfirmationHint;

        [Trace]
        public TokenPINPage()
        {
            InitializeComponent();
            
            labelHint.Text = Localization.Messages.Wizard_TokenPIN_Hint;
            labelDescription.Text = Localization.Messages.TokenPINPage_Description;
        }

        [Trace]
        public TokenWizardContext WizardContext { get { return ((IWizard)Wizard).TokenWizardContext; } }

        [Trace]
        public override void OnActive()
        {
            base.OnActive();

            // When the boxes held text, clearing them fires their TextChanged handlers, so the
            // password box is repainted pink with the empty-PIN hint on return to the page.
            textBoxPassword.Text = string.Empty;
            textBoxConfirm.Text = string.Empty;
            textBoxPassword.Focus();
        }

        [Trace]
        public void UpdateContext()
        {
            SaveUserPin(textBoxPassword.Text);
        }

        [Trace]
        public override void OnNext(ref int NextIndex)
        {
            // The PIN is passed on first; a true NeedMoveNextPage (the default) then raises
            // NextIndex by one before the base handler sees it.
            UpdateContext();
            
            if (NeedMoveNextPage())
                NextIndex++;

            base.OnNext(ref NextIndex);
        }

        [Trace]
        public override bool OnValidate()
        {
            // Checks run in order empty, confirmation, quality; the first failure warns, focuses
            // the offending box and blocks the step.
            if(textBoxPassword.Enabled && string.IsNullOrEmpty(textBoxPassword.Text))
            {
                MessageBox.Show(this, Localization.Messages.Wizard_EmptyUserPIN,  ((Control)Wizard).Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textBoxPassword.Focus();
                return false;
            }

            if (textBoxPassword.Enabled && !ValidatePasswordConfirmation())
            {
                MessageBox.Show(this, Localization.Messages.WIZ_PIN_RECONFIRM, ((Control)Wizard).Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textBoxConfirm.Focus();
                return false;
            }

            if (textBoxPassword.Enabled && !ValidatePassword(AppletName))
            {
                MessageBox.Show(this, Localization.Messages.WIZ_PIN_INVALID, ((Control)Wizard).Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textBoxPassword.Focus();
                return false;
            }

            return base.OnValidate();
        }

        [Trace]
        protected virtual void textBoxPassword_TextChanged([TraceSecret] object sender, EventArgs e)
        {
            // AppletName is read before the call and throws CAPIAdapterException when the token
            // has no applets, so that error surfaces from this event handler.
            ValidatePassword(AppletName);

            // если второе поле содержит какое-то значение то 
            // непосредственно проверем сколько нужно ;)
            if (!string.IsNullOrEmpty(textBoxConfirm.Text))
            {
                ValidatePasswordConfirmation();
            }
        }  

        [Trace]
        protected virtual void textBoxPassword_Enter([TraceSecret] object sender, EventArgs e)
        {
            textBoxPassword.SelectAll();
            ValidatePassword(AppletName);        
        }        
        
        [Trace]
        protected virtual void textBoxConfirmation_Enter([TraceSecret] object sender, EventArgs e)
        {
            textBoxConfirm.SelectAll();

            // With both boxes empty the comparison is skipped, so the confirmation box keeps its
            // colour instead of turning green.
            if (!string.IsNullOrEmpty(textBoxPassword.Text) || !string.IsNullOrEmpty(textBoxConfirm.Text))
            {
                ValidatePasswordConfirmation();
            }
        }

        [Trace]
        protected virtual void textBoxConfirmation_TextChanged([TraceSecret] object sender, EventArgs e)
        {
            ValidatePasswordConfirmation();
        }

        [Trace]
        protected bool ValidatePassword(string appletName)
        {
            // Stays null or empty when no rule fails, which is what the result check below treats
            // as success.
            string Message = null;
            if (String.IsNullOrEmpty(textBoxPassword.Text))
            {
                Message = Localization.Messages.WIZ_PIN_IS_EMPTY;
            }
            else
            {
                IExtensionManager extManager = ((IWizard)Wizard).Handler.ExtensionManager;

                if (extManager != null)
                {
                    try
                    {
                        // For an applet named PKI the extension looked up is PIN_VALIDATOR_PKI.
                        string extensionMethodName = string.Format("PIN_VALIDATOR_{0}", appletName);
                        IPINQualityValidatorExtension validator = extManager.GetExtension<IPINQualityValidatorExtension>(extensionMethodName);
                        Profile initProfile = this.GetInitProfile();
                        // Quality rules apply only when a validator is found, it reports that PINs
                        // should be checked, and an init profile exists; the base GetInitProfile
                        // returns null, so here only emptiness is checked.
                        if (validator != null && validator.ValidatePIN() && initProfile != null)
                        {
                            PasswordQuality quality = validator.GetPINQuality(initProfile);
                            if (quality != null)
                            {
                                PasswordQualityValidator.Validate(textBoxPassword.Text, quality, out Message);
                            }
                        }
                    }
                    catch (ExtMgrException ex)
                    {
                        // An extension that cannot be resolved by name is treated as having no
                        // quality rules; any other extension manager error is rethrown.
                        if (ex.ID != ExtMgrException.E_EAP_EXTENSION_RESOLVE_BY_NAME_EXCEPTION)
                        {
                            throw;
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(Message))
            {
                // перекрашиваем поле для трали-вали
                labelPasswordHint.Text = Message;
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

        [Trace]
        protected bool ValidatePasswordConfirmation()
        {
            bool ret = false;
            // Exact string comparison; two empty boxes count as matching.
            if (textBoxPassword.Text != textBoxConfirm.Text)
            {
                // неправильно введен пароль, ругаемся!
                labelConfirmationHint.Text = Localization.Messages.WIZ_PIN_RECONFIRM;
                textBoxConfirm.BackColor = System.Drawing.Color.LightPink;
                labelConfirmationHint.Visible = true;
            }
            else
            {
                labelConfirmationHint.Text = "";
                textBoxConfirm.BackColor = System.Drawing.Color.LightGreen;
                labelConfirmationHint.Visible = false;
                ret = true;
            }
            return ret;
        }

        [Trace]
        protected virtual string AppletName
        {
            get
            {
                // Only the first applet on the token decides which validator is used.
                Applet applet = WizardContext.Token.Applets.FirstOrDefault();
                if (null == applet)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);
                return applet.Name;
            }
        }

        /// <summary>
        /// Does nothing here; UpdateContext forwards the raw text of the password box, so overrides
        /// receive the PIN as typed.
        /// </summary>
        [Trace]
        protected virtual void SaveUserPin(string pin)
        {
        }

        /// <summary>
        /// Returning true makes OnNext add one to the next index.
        /// </summary>
        [Trace]
        protected virtual bool NeedMoveNextPage()
        {
            return true;
        }

        /// <summary>
        /// Null disables the quality check in ValidatePassword; overrides return the profile whose
        /// PIN rules apply.
        /// </summary>
        [Trace]
        protected virtual Profile GetInitProfile()
        {
            return null;
        }

        [Trace]
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the two masked boxes with their hint labels and language indicators inside
        /// pnlPIN, which goes into the inherited panelPlaceholder. It also wires the TextChanged
        /// and Enter handlers that drive live validation. Layout is suspended while controls are
        /// added and resumed at the end, so it is computed once.
        /// </summary>
        [Trace]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenPINPage));
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelConfirmationHint = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelPasswordHint = new System.Windows.Forms.Label();
            this.languageIndicator2 = new SYRERIX.Common.UI.LanguageIndicator();
            this.textBoxConfirm = new System.Windows.Forms.TextBox();
            this.languageIndicator1 = new SYRERIX.Common.UI.LanguageIndicator();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlPIN = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.panelPlaceholder.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlPIN.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPlaceholder
            // 
            this.panelPlaceholder.Controls.Add(this.pnlPIN);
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
            // TokenPINPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TokenPINPage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.pnlPIN.ResumeLayout(false);
            this.pnlPIN.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
