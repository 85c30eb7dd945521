/*
 * Builds a Windows Forms wizard for changing a user's token and, for its confirmation step, a
 * summary of the choices made in it. The public constructor stores the handler and creates a
 * TokenWizardContext. That context is seeded from the token, with the same token set as both Token
 * and RevokedToken and the type set to Change. It is stored in the shared Context dictionary, and
 * then ten pages are registered. GetComfirmationValues later reads a TokenWizardContext and turns
 * it into labelled rows: a common group first, then one group per applet. The handler supplies
 * user lookup, token models, extensions, the admin flag and access rights.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SYRERIX.WizardFramework;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Localization;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;
using Resources = MelmeLin.Common.UI.Localization.Resources;
using Messages = MelmeLin.Common.UI.Localization.Messages;
using MelmeLin.Common.Extensibility;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Admin.Interfaces.DataObject;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    [AccessMethod("ChangeToken")]
    public class ChangeTokenWizard : TokenWizardBase, IWizard
    {
        private IWizardHandler m_Handler;
        private readonly WizardMetadata m_Metadata;
        private System.ComponentModel.IContainer components;
    
        /// <summary>
        /// Only reachable from subclasses or through this() in the public constructor, so metadata
        /// and resources are in place before any page is added; m_Handler stays null on this path
        /// alone.
        /// </summary>
        protected ChangeTokenWizard()
        {
            m_Metadata = new WizardMetadata
            {
                WizardName = Messages.ChangeTokenWizard_Name,
                WelcomeTitle = Messages.ChangeTokenWizard_Title,
                WelcomeDescription = Messages.ChangeTokenWizard_Description,
                ConfirmDescription = Messages.ChangeTokenWizard_ConfirmDescription,
                FinishTitle = Messages.Wizard_FinishTItle,
                FinishDescription = Messages.ChangeTokenWizard_FinishDescription
            };
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, so the window title becomes the wizard name from the
            // metadata and replaces any title applied from resources in InitializeComponent.
            Text = Metadata.WizardName;
        }

        public IWizardHandler Handler
        {
            // Assigned only by the public constructor; without it, GetComfirmationValues fails at
            // its first Handler call.
            get { return m_Handler; }
        }

        public WizardMetadata Metadata
        {
            get { return m_Metadata; }
        }

        /// <summary>
        /// Each row carries a caption, a value and a group name. Common rows share the
        /// ChangeTokenWizard_Common group, and each applet's rows share a group named from its
        /// display name.
        /// </summary>
        public List<WizardConfirmationItem> GetComfirmationValues(TokenWizardContext context)
        {
            var user = Handler.GetUserById(context.UserId);
            var values = new List<WizardConfirmationItem>();
            var wizardCommon = Messages.ChangeTokenWizard_Common;
            // First throws InvalidOperationException if no loaded token model has the token's
            // TokenModelId.
            var model = Handler.TokenModels.First(m => m.Id == context.Token.TokenModelId).Description;

            values.Add(new WizardConfirmationItem(Messages.Common_Owner, user.AccountName, wizardCommon));
            values.Add(new WizardConfirmationItem(Messages.Common_ModelName, model, wizardCommon));
            values.Add(new WizardConfirmationItem(Messages.Common_TokenId, context.Token.GlobalId, wizardCommon));
            values.Add(new WizardConfirmationItem(Messages.ChangeTokenWizard_ChangeReason, LocalizedEnumConverter.ConvertToString(context.RevokeReason), wizardCommon));
            values.Add(new WizardConfirmationItem(Messages.ChangeTokenWizard_Mode, (context.RevokeWithRestore ? Messages.Common_Yes : Messages.Common_No), wizardCommon));
            // The enroll-profile row appears only when the TOKEN_ENROLL_EXTENSION extension is
            // present; null or empty SyncProfiles show No, otherwise the names are joined with
            // commas.
            if (Handler.ExtensionManager.GetExtension<IEnrollWizardExtension>("TOKEN_ENROLL_EXTENSION") != null)
            {
                if (context.SyncProfiles != null && context.SyncProfiles.Length > 0)
                    values.Add(new WizardConfirmationItem(Messages.AppletEnrollParamInfoPage_UsedEnrollProfile, string.Join(", ", context.SyncProfiles), wizardCommon));
                else
                    values.Add(new WizardConfirmationItem(Messages.AppletEnrollParamInfoPage_UsedEnrollProfile, Messages.Common_No, wizardCommon));
            }
            // ActionDataToClient must already be set by the time this runs; a null EnrollProfile,
            // like a non-admin context, skips both printing rows.
            var enrollProfile = context.ActionDataToClient.TypedContext<EnrollTokenActionContext>().EnrollProfile;
            if (Handler.IsAdminContext && enrollProfile != null)
            {
                // One PRINTING_READ access lookup is shared by the KC request and KC act rows.
                var readAccess = Handler.GetAccessForOperation("PRINTING_READ");

                values.Add(new WizardConfirmationItem(Messages.ClientEnrollManager_PrintKCRequest_Name,
                    ClientEnrollManager.GetPrintingInfoMessage(enrollProfile, "PrintKCRequest", "PrintKCRequestTemplateId", readAccess, true), wizardCommon));
                values.Add(new WizardConfirmationItem(Messages.ClientEnrollManager_PrintKCAct_Name,
                    ClientEnrollManager.GetPrintingInfoMessage(enrollProfile, "PrintKCAct", "PrintKCActTemplateId", readAccess, true), wizardCommon));
            }
            context.EnrollAppletParams.ForEach(a =>
            {
                // First throws if the physical token has no applet whose AppletId equals the
                // parameter's AppletGlobalId.
                var tokenApplet = context.PhysicalToken.Applets.First(app => app.AppletId == a.AppletGlobalId);
                var appletName = string.Format(Messages.ChangeTokenWizard_Applets, tokenApplet.DisplayName);
                values.Add(new WizardConfirmationItem(Messages.AppletEnrollParamInfoPage_Usage, a.Usage, appletName));
                values.Add(new WizardConfirmationItem(Messages.Common_Label, a.Label, appletName));
                values.Add(new WizardConfirmationItem(Messages.ChangeTokenWizard_InitApplet, (a.IsInitToken ? Messages.Common_Yes : Messages.Common_No), appletName));
                if (a.InitProfile != null)
                    values.Add(new WizardConfirmationItem(Messages.Common_InitProfile, a.InitProfile.Name, appletName));
                // The reset-PIN row is shown only to admins and only for applets with Common
                // initialization.
                if (Handler.IsAdminContext && a.InitType == TokenInitializationType.Common)
                    values.Add(new WizardConfirmationItem(Messages.ChangeTokenWizard_ResetUserPIN, (a.ResetUserPIN ? Messages.Common_Yes : Messages.Common_No), appletName));

                // The row is added only when UnlockUserPIN is true, so its value always reads Yes.
                if (a.UnlockUserPIN)
                    values.Add(new WizardConfirmationItem(Messages.AppletEnrollParamInfoPage_UnlockPIN, (a.UnlockUserPIN ? Messages.Common_Yes : Messages.Common_No), appletName));

                // When RequireEnrollFingers is false, the row says current fingerprints are kept
                // and is drawn in red; otherwise it reads Yes in black.
                if (a.AuthType != AuthFactorType.Unknown)
                {
                    var def = a.RequireEnrollFingers ? Messages.Common_Yes : Messages.AppletEnrollParamInfoPage_SaveCurrentFingerprints;
                    values.Add(new WizardConfirmationItem(Messages.AppletEnrollParamInfoPage_SaveFingerprints,
                        def, a.RequireEnrollFingers ? Color.Black : Color.Red, appletName));
                }
            });
            return values;
        }
        public ChangeTokenWizard(Token token, IWizardHandler handler, bool useCryptoDeviceLicense = false, bool useEnterpriseLicense = true) : this()
        {
            m_Handler = handler;
            // UserId is cast to int from token.UserId, so the token must carry an owner.
            // TokenModels are copied from the handler so pages can use them without it.
            var context = new TokenWizardContext
            {
                Token = token,
                RevokedToken = token,
                UserId = (int)token.UserId,
                TokenWizardType = TokenWizardType.Change,
                TokenModels = handler.TokenModels,
                UseCryptoDeviceLicense = useCryptoDeviceLicense,
                UseEnterpriseLicense = useEnterpriseLicense
            };
            // Whatever reads the context back must use this same key string.
            Context["TokenWizardContext"] = context;

            // Welcome and finish pages take the vertical banner; the eight pages between them take
            // the horizontal one.
            AddPage(new OperationWelcomePage { VerticalBanner = Resources.VerticalBanner });
            AddPage(new RevokeReasonPage { HorizontalBanner = Resources.HorizontalBanner });
            AddPage(new SelectTokenOnlinePage { HorizontalBanner = Resources.HorizontalBanner });
            AddPage(new PrepareEnrollPageEx { HorizontalBanner = Resources.HorizontalBanner });
            AddPage(new AppletEnrollParamInfoPage { HorizontalBanner = Resources.HorizontalBanner });
            AddPage(new SetAppletEnrollParamPage { HorizontalBanner = Resources.HorizontalBanner });
            AddPage(new RestoreTokenPage { HorizontalBanner = Resources.HorizontalBanner });
            AddPage(new OperationConfirmPageEx { HorizontalBanner = Resources.HorizontalBanner });
            AddPage(new EnrollTokenProgressPage { HorizontalBanner = Resources.HorizontalBanner });
            AddPage(new OperationFinishPage { VerticalBanner = Resources.VerticalBanner });
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in the code here, so disposal normally just falls
            // through to the base class.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies the "$this" entries from ChangeTokenWizard's resources with layout suspended,
        /// then sets font-based scaling and the form name.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeTokenWizard));
            SuspendLayout();
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "ChangeTokenWizard";
            ResumeLayout(false);
        }
    }
}
