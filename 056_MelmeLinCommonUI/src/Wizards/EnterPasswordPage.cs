using System;
using System.Windows.Forms;
using SYRERIX.Common.Passwords;
using SYRERIX.WizardFramework;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.Wizards
{
    /// <summary>
    /// Wizard page for entering password for selected database type only
    /// </summary>
    public partial class EnterPasswordPage : CustomPage
    {
        #region Private
        /// <summary>
        /// Same 8 to 80 character bounds as the generate page, with non-ASCII characters explicitly
        /// allowed. The setter replaces the whole rule set.
        /// </summary>
        private PasswordQuality m_RequiredPasswordQuality = new PasswordQuality
        {
            Min = 8,
            Max = 80,
            AsciiOnly = false
        };

        private string _hintText;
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
        /// Gets or sets hint text
        /// </summary>
        public string HintText
        {
            get
            {
                // A null or empty value falls back to the localized default title and stores it.
                // Assigning an empty string later still reads back that title.
                if (String.IsNullOrEmpty(_hintText))
                {
                    _hintText = Messages.WIZ_PASSWORD_TITLE;
                }
                return _hintText;
            }
            set { _hintText = value; }
        }

        /// <summary>
        /// Gets or sets description
        /// </summary>
        public string DescriptionText { get; set; }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public EnterPasswordPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OnActive
        /// </summary>
        public override void OnActive()
        {
            labelDescription.Text = DescriptionText;
            labelHint.Text = HintText;
            // Show password if wizard object contains password
            IPasswordWizard w = ((IPasswordWizard)Wizard);

            // Setting Text raises TextChanged, which validates and colours the box right away on
            // every activation.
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
                // On failure the wizard keeps its previous password. Only a passing value is
                // written back below.
                MessageBox.Show(this, BadPasswordText,
                    Wizard.Text, MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                return false;
            }

            // Save password into wizard object
            ((IPasswordWizard)Wizard).Password = textBoxPassword.Text;

            return base.OnValidate();
        }

        /// <summary>
        /// Validate password when password text changes
        /// </summary>
        private void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            ValidatePassword();
        }

        /// <summary>
        /// Validates password
        /// </summary>
        /// <returns></returns>
        private bool ValidatePassword()
        {
            // Returns the validator's verdict and mirrors it in the UI: a pink box with the
            // failure text shown, or a green box with the hint hidden.
            string failDesc;

            // Check if password is valid
            bool success = PasswordQualityValidator.Validate(textBoxPassword.Text,
                m_RequiredPasswordQuality, out failDesc);

            bool passed;
            
            // Show simple don't do it coloring
            if (!success)
            {
                labelPasswordHint.Text = failDesc;
                textBoxPassword.BackColor = System.Drawing.Color.LightPink;
                labelPasswordHint.Visible = true;
                passed = false;
            }
            else
            {
                labelPasswordHint.Text = "";
                textBoxPassword.BackColor = System.Drawing.Color.LightGreen;
                labelPasswordHint.Visible = false;
                passed = true;
            }
            return passed;
        }
    }
}
