/*
 * Opens an administrative challenge-response session for the physical token while the wizard is
 * online, then picks the next wizard page from the outcome. DoAction passes GetOnlineResponse to
 * the token service as the callback that turns a challenge string into a response, and
 * GetOnlineResponse resolves the applet from WizardContext before asking WizardHandler for that
 * response. OnNext reads the exception left in WizardContext and the connection mode to decide how
 * many pages to skip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SYRERIX.Common.Tracing;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;
using System.Linq;
using System.ComponentModel;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Этап мастера "Добавление токена": формирование ответа CR-запроса в online режиме.
    /// </summary>
    public class CRAutoResponseOnlinePage : ProgressPage
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Конструктор.
        /// </summary>
        [Trace]
        public CRAutoResponseOnlinePage()
        {
            InitializeComponent();

            labelHint.Text = Messages.CRAutoResponseOnlinePage_Hint;
            labelDescription.Text = Messages.CRAutoResponseOnlinePage_Desctiption;
            lblStateDescription.Text = Messages.CRAutoResponseOnlinePage_StateDescription;
        }

        /// <summary>
        /// Обработчик 'нажатия' кнопки 'Далее'.
        /// </summary>
        [Trace]
        protected override void DoAction()
        {
            // The opened session replaces any previous WizardContext.TokenSession.
            WizardContext.TokenSession = WizardHandler.TokenService.OpenAdminSessionCR(
                                             WizardContext.PhysicalToken.TokenId, WizardContext.CRParams.AppletId, GetOnlineResponse);
        }

        /// <summary>
        /// Обработчик перехода к следующему этапу мастера.
        /// </summary>
        [Trace]
        public override void OnNext(ref int NextIndex)
        {
            // With NextIndex 5, success in Online mode gives 6, success in another mode keeps 5,
            // and failure gives 7; base.OnNext then gets that value.
            if (WizardContext.Exception == null)
            {
                // On success the online mode passes over the page of the by-phone response.
                if (WizardContext.CRParams.ConnectionMode == CRConnectionMode.Online)
                    ++NextIndex;
            }
            else
            {
                // The original exception becomes the inner exception, so its detail stays
                // available under the localized message.
                WizardContext.Exception = new Exception(Messages.CRAutoResponseOnlinePage_CR_Error, WizardContext.Exception);
                ++NextIndex;    //не удаётся выполнить CR-запрос в online режиме; переходим на форму ручного ввода CR-запроса
                ++NextIndex;
            }

            base.OnNext(ref NextIndex);
        }

        /// <summary>
        /// Each missing piece (token, any applets, matching applet) throws its own localized
        /// exception instead of returning a response.
        /// </summary>
        [Trace]
        string GetOnlineResponse(string ch)
        {
            var token = WizardContext.Token;
            if (token == null)
                throw new Exception(Messages.CRAutoResponseOnlinePage_TokenIsNull);

            if (token.Applets == null || !token.Applets.Any())
                throw new Exception(Messages.CRAutoResponseOnlinePage_TokenHasNoApplets);

            // The GlobalId match ignores case, and the first match wins if several applets share
            // it; the applet's Id, not its GlobalId, goes on to WizardHandler.
            var applet = token.Applets.FirstOrDefault(a => String.Equals(a.GlobalId, WizardContext.CRParams.AppletId, StringComparison.InvariantCultureIgnoreCase));
            if (applet == null)
                throw new Exception(String.Format(Messages.CRAutoResponseOnlinePage_AppletNotFoundById, WizardContext.CRParams.AppletId));

            var result = WizardHandler.GenerateResponseByChallenge(ch, token.Id, applet.Id);
            return result;
        }

        /// <summary>
        /// Освобождает внутренние ресурсы контрола.
        /// </summary>
        [Trace]
        protected override void Dispose(bool disposing)
        {
            // Base disposal always runs, even when components is null.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Инициализирует внутренние компоненты контрола.
        /// </summary>
        [Trace]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CRAutoResponseOnlinePage));
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
            this.panelPlaceholder.SuspendLayout();
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CRAutoResponseOnlinePage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
            this.panelPlaceholder.ResumeLayout(false);
            this.panelPlaceholder.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
