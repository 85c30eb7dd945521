/*
 * Builds a Windows Forms wizard for a challenge-response operation on a token. The public
 * constructor stores a TokenWizardContext in the shared Context dictionary, so TokenWizardBase and
 * the pages can read it. That context holds the physical token, the server token, the applet id
 * and the wizard type. The constructor then adds seven pages in sequence. The protected
 * constructor always runs first through this(): it fills the display metadata and applies designer
 * resources. GetComfirmationValues later turns the context into labelled rows for confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYRERIX.WizardFramework;
using MelmeLin.Common.UI.Localization;
using Resources = MelmeLin.Common.UI.Localization.Resources;
using Messages = MelmeLin.Common.UI.Localization.Messages;
using System.Windows.Forms;
using System.Drawing;
using MelmeLin.Common.Tokens;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Extensibility;
using SYRERIX.Common.Tracing;
using MelmeLin.Common.Localization;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    [AccessMethod("GenerateResponseByChallenage")]
    public class ChallengeResponseWizard : TokenWizardBase, IWizard
    {
        #region 常量 及 变量
        /// <summary>
        /// Assigned only by the public constructor, so it stays null when only the protected
        /// constructor runs.
        /// </summary>
        readonly IWizardHandler m_Handler;
        /// <summary>
        /// Built in the protected constructor, so it exists before any page is added or the form
        /// loads.
        /// </summary>
        readonly WizardMetadata m_Metadata;
        private System.ComponentModel.IContainer components;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="clientToken"></param>
        /// <param name="serverToken"></param>
        /// <param name="handler"></param>
        /// <param name="enableOnline"></param>
        /// <param name="appletId"></param>
        public ChallengeResponseWizard(IPhysicalToken clientToken, MelmeLin.Admin.Interfaces.Entities.Token serverToken, IWizardHandler handler, bool enableOnline = true, string appletId = null)
            : this()
        {
            // The protected constructor has already run through this(), so metadata and designer
            // resources are in place before the handler and pages are set.
            m_Handler = handler;

            TokenWizardContext context = new TokenWizardContext();
            context.PhysicalToken = clientToken;
            context.Token = serverToken;
            context.TokenWizardType = TokenWizardType.ChallengeResponse;
             
            // Only the applet id goes into CRParams here. GetComfirmationValues matches it
            // case-insensitively against the token's applets, so an id the token lacks makes
            // confirmation throw.
            context.CRParams.AppletId = appletId;

            // The key must match the one TokenWizardBase.TokenWizardContext reads, or that
            // property will not return this context.
            Context["TokenWizardContext"] = context;

            // Pages are added in this order: welcome, connection mode, confirm, online response,
            // offline response, PIN, finish. Only the connection-mode page receives enableOnline.
            AddPage(new OperationWelcomePage() { VerticalBanner = Resources.VerticalBanner });

            AddPage(new ChallengeResponseConnectionModePage(enableOnline) { HorizontalBanner = Resources.HorizontalBanner });

            AddPage(new CROperationConfirmPage() { HorizontalBanner = Resources.HorizontalBanner });
             
            AddPage(new CRAutoResponseOnlinePage() { HorizontalBanner = Resources.HorizontalBanner });
             
            AddPage(new CREnterResponseOfflinePage() { HorizontalBanner = Resources.HorizontalBanner });
 
            AddPage(new CRTokenPINPage() { HorizontalBanner = Resources.HorizontalBanner });
           
            AddPage(new OperationFinishPage() { VerticalBanner = Resources.VerticalBanner });
        }

        /// <summary>
        /// Инициализация
        /// </summary>
        protected ChallengeResponseWizard()
        {
            m_Metadata = new WizardMetadata()
            {
                WizardName = Messages.ChallengeResponseWizard_WizardName,
                WelcomeTitle = Messages.ChallengeResponseWizard_Title,
                WelcomeDescription = Messages.ChallengeResponseWizard_WelcomeDescription,
                ConfirmDescription = Messages.ChallengeResponseWizard_ConfirmDescrption,
                FinishTitle = Messages.Wizard_FinishTItle,
                FinishDescription = Messages.ChallengeResponseWizard_FinishDescription
            };


            InitializeComponent();
        }

        /// <summary>
        /// Обработчик операции
        /// </summary>
        public IWizardHandler Handler
        {
            get { return m_Handler; }
        }

        /// <summary>
        /// При загрузке формы
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The window title comes from the metadata built in the protected constructor and is
            // applied once the form loads.
            this.Text = Metadata.WizardName;
     
        }

        /// <summary>
        /// Свойства мастера
        /// </summary>
        public WizardMetadata Metadata
        {
            get { return m_Metadata; }
        }

        /// <summary>
        /// Элементы подтверждения
        /// </summary>
        /// <returns></returns>
        public List<WizardConfirmationItem> GetComfirmationValues(TokenWizardContext context)
        {
            // string.Equals returns false for a null argument, so a null AppletId (the constructor
            // default) matches no applet and leads to the exception below.
            ITokenApplet applet = context.PhysicalToken.Applets.FirstOrDefault(a => a.AppletId.Equals(context.CRParams.AppletId, StringComparison.InvariantCultureIgnoreCase));
            if (applet == null)
            {
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);
            }

            // Six rows: token id and model from the physical token, display name and label from
            // the matched applet, a fixed unlock operation type, and the connection mode as
            // localized text.
            return new List<WizardConfirmationItem>() 
            {
                new WizardConfirmationItem(Messages.Common_TokenId, context.PhysicalToken.TokenId),
                new WizardConfirmationItem(Messages.Common_ModelName, context.PhysicalToken.ModelName),
                new WizardConfirmationItem(Messages.AppletEnrollParamInfoPage_Application, applet.DisplayName),
                new WizardConfirmationItem(Messages.Common_Label, applet.Label),
                new WizardConfirmationItem(Messages.Common_OperationType,Messages.ChallengeResponseWizard_Unlock),

                new WizardConfirmationItem(Messages.ChallengeResponseWizard_Mode,LocalizedEnumConverter.ConvertToString(context.CRParams.ConnectionMode))
            
            
            };
        }
        #region "Disposble"

        /// <summary>
        /// Освобождение
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components is released only on explicit disposal, not from a finalizer; base
            // disposal always runs afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChallengeResponseWizard));
            this.SuspendLayout();
            // 
            // ChallengeResponseWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ChallengeResponseWizard";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
