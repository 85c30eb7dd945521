using System;
using System.Drawing;
using System.Windows.Forms;
using SYRERIX.Common.Passwords;
using SYRERIX.Common.UI;
using SYRERIX.WizardFramework;
using MelmeLin.Common.UI.Localization;
using Color = System.Drawing.Color;

namespace MelmeLin.Common.UI.Wizards
{
    /// <summary>
    /// Wizard page for entering password for selected database type only
    /// </summary>
    public partial class GeneratePasswordPage : CustomPage
    {
        #region Private

        /// <summary>
        /// Default rules of 8 to 80 characters. The setter replaces the whole object, and both
        /// validation and generation read this field.
        /// </summary>
        private PasswordQuality m_RequiredPasswordQuality = new PasswordQuality
        {
            Min = 8,
            Max = 80
        };

        /// <summary>
        /// True while the password is masked. Only in this state is the confirmation box enabled
        /// and compared against the password.
        /// </summary>
        private bool m_HidePassword = true;

        #endregion

        #region Public

        /// <summary>
        /// Gets or sets required password strength to be validated
        /// </summary>
        public PasswordQuality RequiredPasswordQuality
        {
            get { return m_RequiredPasswordQuality; }
            set { m_RequiredPasswordQuality = value; }
        }

        /// <summary>
        /// Gets or sets bad password text
        /// </summary>
        public string BadPasswordText { get; set; }

        /// <summary>
        /// Gets or sets description
        /// </summary>
        public string DescriptionText { get; set; }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public GeneratePasswordPage()
        {
            InitializeComponent();
            // Brings the link text, the confirmation box state and the masking in line with
            // m_HidePassword before the page is shown.
            SetPasswordVisibility(true);
        }

        /// <summary>
        /// OnActive
        /// </summary>
        public override void OnActive()
        {
            labelDescription.Text = DescriptionText;

            // Show password if wizard object contains password
            IPasswordWizard w = ((IPasswordWizard)Wizard);

            // Setting Text raises TextChanged, so the stored password is validated and coloured as
            // soon as the page opens.
            textBoxPassword.Text = w.Password;
            textBoxPassword.Focus();
            base.OnActive();
        }

        /// <summary>
        /// This method is called before moving to next page. Set your wizard default value here.
        /// </summary>
        /// <returns>True when it is okay to move to the next page, false otherwise.</returns>
        public override bool OnValidate()
        {
            // Validate password when wizard moves to the next page
            if (!ValidatePassword())
            {
                MessageBox.Show(this, BadPasswordText,
                    Wizard.Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                textBoxPassword.Focus();
                return false;
            }

            // While the password is visible this passes without comparing, because the
            // confirmation box is disabled.
            if (!ValidatePasswordConfirmation())
            {
                MessageBox.Show(this, Messages.WIZ_DB_RECONFIRM_PASSWORD,
                    Wizard.Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                textBoxConfirm.Focus();
                return false;
            }

            // Save password into wizard object
            ((IPasswordWizard)Wizard).Password = textBoxPassword.Text;

            return base.OnValidate();
        }

        /// <summary>
        /// Validates password
        /// </summary>
        /// <returns></returns>
        private bool ValidatePassword()
        {
            string failDesc;

            // Check if password is valid
            bool success = PasswordQualityValidator.Validate(textBoxPassword.Text,
                m_RequiredPasswordQuality, out failDesc);

            bool passed;

            // Show simple don't do it coloring
            if (!success)
            {
                labelPasswordHint.Text = failDesc;
                textBoxPassword.BackColor = Color.LightPink;
                labelPasswordHint.Visible = true;
                passed = false;
            }
            else
            {
                labelPasswordHint.Text = "";
                textBoxPassword.BackColor = Color.LightGreen;
                labelPasswordHint.Visible = false;
                passed = true;
            }
            return passed;
        }

        bool ValidatePasswordConfirmation()
        {
            bool passed = false;

            // A mismatch counts only while masked. A visible password always passes, whatever the
            // confirmation box holds.
            if (m_HidePassword && textBoxPassword.Text != textBoxConfirm.Text)
            {
                labelConfirmationHint.Text = Messages.WIZ_DB_RECONFIRM_PASSWORD;
                textBoxConfirm.BackColor = Color.LightPink;
                labelConfirmationHint.Visible = true;
            }
            else
            {
                labelConfirmationHint.Text = "";
                // While visible, the disabled confirmation box goes back to the plain window
                // colour instead of green, since it was not checked.
                textBoxConfirm.BackColor = m_HidePassword ? Color.LightGreen : SystemColors.Window;
                labelConfirmationHint.Visible = false;
                passed = true;
            }

            return passed;
        }

        bool ValidatePasswordAndConfirmation()
        {
            if (!ValidatePassword())
            {
                textBoxPassword.Focus();
                return false;
            }

            if (m_HidePassword && !ValidatePasswordConfirmation())
            {
                textBoxConfirm.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validate password when password text changes
        /// </summary>
        private void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            ValidatePassword();
            // An empty confirmation is not compared, so typing the first field does not flag a
            // mismatch before the user reaches the second.
            if (!String.IsNullOrEmpty(textBoxConfirm.Text))
                ValidatePasswordConfirmation();
        }

        /// <summary>
        /// When password text box receives focus, select the text
        /// </summary>
        private void textBoxPassword_Enter(object sender, EventArgs e)
        {
            textBoxPassword.SelectAll();
            ValidatePassword();
        }

        /// <summary>
        /// Przy Enter ustaw select
        /// </summary>
        private void textBoxConfirmation_Enter(object sender, EventArgs e)
        {
            textBoxConfirm.SelectAll();
            // Entering with both boxes empty leaves them uncoloured. Feedback starts once either
            // box has text.
            if (!String.IsNullOrEmpty(textBoxPassword.Text) || !String.IsNullOrEmpty(textBoxConfirm.Text))
                ValidatePasswordConfirmation(); // feedback pro porovnani hesel
        }

        private void textBoxConfirmation_TextChanged(object sender, EventArgs e)
        {
            ValidatePasswordConfirmation();
        }

        /// <summary>
        /// Switch password hiding
        /// </summary>
        private void llShowHidePassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            bool hidePassword = !m_HidePassword;
            SetPasswordVisibility(hidePassword);

            // m_HidePassword already holds the new state here. Revealing clears the confirmation
            // colour because that box is no longer compared.
            if (m_HidePassword)
                ValidatePasswordConfirmation();
            else
                textBoxConfirm.BackColor = SystemColors.Window;
        }

        private void SetPasswordVisibility(bool hidePassword)
        {
            m_HidePassword = hidePassword;
            llShowHidePassword.Text = m_HidePassword ? Messages.WIZ_DB_PASSWORD_SHOW : Messages.WIZ_DB_PASSWORD_HIDE;
            textBoxConfirm.Enabled = m_HidePassword;
            textBoxPassword.UseSystemPasswordChar = m_HidePassword;
        }

        /// <summary>
        /// Buffered the password to clipboard
        /// </summary>
        private void llBuffer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Copies only a password that meets the quality rules and, when masked, matches its
            // confirmation. On failure focus moves to the failing box.
            if (ValidatePasswordAndConfirmation())
            {
                try
                {
                    // The clipboard can be held by another process and then throws. The warning is
                    // shown and the page stays usable.
                    Clipboard.SetText(textBoxPassword.Text);
                }
                catch (Exception clipboardException)
                {
                    // Display an error message
                    ErrorMessageBox.Show(this, clipboardException, Messages.WIZ_DB_PASSWORD_COPY_ERROR,
                                          Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void llGenerate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Confirmation is assigned first, so its TextChanged briefly sees a mismatch. Setting
            // the password then revalidates both boxes, and they pass as equal.
            textBoxPassword.Text = textBoxConfirm.Text = PasswordGenerator.Generate(m_RequiredPasswordQuality);
        }
    }
}
