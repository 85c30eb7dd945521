/*
 * Collects and confirms a new user PIN for a challenge-response token, then changes it on the
 * token through the wizard handler's token service. The token session and the CR parameters live
 * in the shared wizard context: an open session must already be there when validation runs, and it
 * is disposed and cleared after a successful change or on cancel. The base page drives the flow
 * and calls back into these overrides for the applet name, PIN storage, the initial profile and
 * whether to move on.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.Tokens;
using SYRERIX.Common.Tracing;
using SYRERIX.Common.UI;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Класс реализует страницу доступа к CR-ключу
    /// </summary>
    [Trace]
    public class CRTokenPINPage : TokenPINPage
	{
		#region Construction
		/// <summary>
		/// Конструктор, создающий страницу без привязки к токену
		/// </summary>
		public CRTokenPINPage()
		{
            InitializeComponent();

            labelHint.Text = Messages.Wizard_CRTokenPIN_Hint;
            labelDescription.Text = Messages.CRTokenPINPage_EnterUserPIN;
		}
		#endregion

		#region Events
		/// <summary>
		/// Событие OnActive Visual компонента страницы
		/// </summary>
		public override void OnActive()
		{
            // Back is disabled so the user cannot leave this step, while Cancel and Finish stay
            // available before the base activation runs.
            Wizard.DisableButton(SYRERIX.WizardFramework.Wizard.EButtons.Back);
            Wizard.EnableButton(SYRERIX.WizardFramework.Wizard.EButtons.Cancel);
            Wizard.EnableButton(SYRERIX.WizardFramework.Wizard.EButtons.Finish);

            base.OnActive();
		}

        protected override string AppletName
        {
            get
            {
                // The applet ID is matched without regard to case and the first match wins; with
                // no match the getter itself throws, so any code reading AppletName sees the
                // error.
                ITokenApplet applet = WizardContext.PhysicalToken.Applets.FirstOrDefault(a => a.AppletId.Equals(WizardContext.CRParams.AppletId, StringComparison.InvariantCultureIgnoreCase));
                if (applet == null)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);
                return applet.Name;
            }
        }

        /// <summary>
        /// Событие OnCancel Visual компонента страницы
        /// </summary>
		public override void OnCancel()
		{
            //Закрытие сессии доступа к приложению токена
            if (WizardContext.TokenSession != null)
            {
                // The session is set to null after disposal so that a later cancel or validation
                // does not reuse a disposed session.
                WizardContext.TokenSession.Dispose();
                WizardContext.TokenSession = null;
            }

            base.OnCancel();
		}

        /// <summary>
        /// Событие OnValidate Visual компонента страницы
        /// </summary>
		public override bool OnValidate()
		{
            // Local input checks run first, so no token call is made with an empty or mismatched
            // PIN.
            if (!ValidateImpl())
                return false;

            try
            {
                if (WizardContext.TokenSession == null)
                    throw new Exception("Token admin session incorrect");

                //Изменение пин-кода пользователя
                WizardHandler.TokenService.ChangeUserPin(WizardContext.TokenSession, WizardContext.CRParams.NewUserPin);

                //Закрытие сессии доступа к приложению токена
                WizardContext.TokenSession.Dispose();
                // Disposal is reached only after ChangeUserPin returns; if it throws, the session
                // stays in the context.
                WizardContext.TokenSession = null;
            }
            catch (Exception e)
            {
                // Any failure, including a missing session, is shown here and the page stays open
                // by returning false.
                ErrorMessageBox.Show(e, Messages.CRTokenPINPage_TokenUnlockError, labelHint.Text);
                return false;
            }

            return true;
		}

        #endregion

        private bool ValidateImpl()
        {
            // The empty check comes first, so an empty pair gets the empty-PIN warning rather than
            // a mismatch warning.
            if (string.IsNullOrEmpty(textBoxPassword.Text))
            {
                MessageBox.Show(this, Messages.Wizard_EmptyUserPIN, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textBoxPassword.Focus();
                return false;
            }
            if (textBoxPassword.Text != textBoxConfirm.Text)
            {
                MessageBox.Show(this, Messages.WIZ_PIN_RECONFIRM, Wizard.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textBoxConfirm.Focus();
                return false;
            }

            return true;
        }

        protected IWizardHandler WizardHandler { get { return (Wizard as IWizard).Handler; } }

        protected override void SaveUserPin([TraceSecret]string pin)
        {
            // Only stores the PIN; OnValidate later sends the NewUserPin value to the token
            // service.
            WizardContext.CRParams.NewUserPin = pin;
        }

        /// <summary>
        /// Определение того, что перейти на следующую страницу необходимо
        /// </summary>
        /// <returns>
        /// true:
        /// - если CR-Wizard является дочерним;
        /// 
        /// false:
        /// - если CR-Wizard является начальным мастером
        /// </returns>
        protected override bool NeedMoveNextPage()
        {
            // A ChallengeResponse wizard type returns false, meaning this is the starting wizard;
            // any other type returns true.
            return WizardContext.TokenWizardType != TokenWizardType.ChallengeResponse;
        }

        protected override Profile GetInitProfile()
        {
            return WizardContext.CRParams.InitProfile;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CRTokenPINPage));
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.Name = "CRTokenPINPage";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.ResumeLayout(false);
        }
	}
}
