/*
 * Builds a token enrollment wizard for a user. Each public constructor chains to the parameterless
 * one, which sets the metadata and layout. It then stores the handler and creates a Publish-type
 * TokenWizardContext, placed in the wizard's Context under "TokenWizardContext". Finally it adds
 * the fixed page sequence, with the portal-fields page only when a proxy is given. One constructor
 * leaves token choice to the pages, while the other preselects a server token and a physical
 * token. GetComfirmationValues reads that context and the enroll profile to build the grouped rows
 * shown for confirmation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Extensibility;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Controls;
using MelmeLin.Common.UI.Localization;
using SYRERIX.Common.Tracing;
using SYRERIX.WizardFramework;
using System.Diagnostics;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    [Trace]
    [AccessMethod("BeginEnrollAction")]
    [AccessMethod("BeginSyncAction")]
    public class EnrollTokenWizard : TokenWizardBase, IWizard
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set only in CtorImpl, so it stays null if just the protected constructor runs.
        /// </summary>
        private IWizardHandler m_Handler;
        public IWizardHandler Handler
        {
            get { return m_Handler; }
        }

        /// <summary>
        /// Metadata is filled before InitializeComponent, and both public constructors reach this
        /// through this() before any page is added.
        /// </summary>
        protected EnrollTokenWizard()
        {
            m_Metadata = new WizardMetadata
            {
                WizardName = Messages.EnrollTokenWizard_Name,
                WelcomeTitle = Messages.EnrollTokenWizard_Title,
                WelcomeDescription = Messages.EnrollTokenWizard_Description,
                ConfirmDescription = Messages.EnrollTokenWizard_ConfirmDescription,
                FinishTitle = Messages.Wizard_FinishTItle,
                FinishDescription = Messages.EnrollTokenWizard_FinishDescription
            };

            InitializeComponent();
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The window title comes from the metadata once the form loads, not from the designer
            // resources.
            Text = Metadata.WizardName;
        }

        public WizardMetadata Metadata { get { return m_Metadata; } }
        private readonly WizardMetadata m_Metadata;

        /// <summary>
        /// Common rows go into one main group in a fixed order, followed by one group per applet
        /// parameter. Any applet with no matching physical applet throws CAPIAdapterException, so
        /// no partial list is returned.
        /// </summary>
        public List<WizardConfirmationItem> GetComfirmationValues(TokenWizardContext context)
        {
            var user = Handler.GetUserById(context.UserId);

            var values = new List<WizardConfirmationItem>();

            // The profile may be null; the printing rows below check for that before using it.
            var enrollProfile = context.ActionDataToClient.TypedContext<EnrollTokenActionContext>().EnrollProfile;

            var mainGroupName = Messages.ChangeTokenWizard_Common;

            // Владелец
            values.Add(new WizardConfirmationItem(Messages.Common_Owner, user.AccountName, mainGroupName));

            // Тип аппаратного устройства
            values.Add(new WizardConfirmationItem(Messages.Common_ModelName, context.Token.TokenModel.Description, mainGroupName));

            // ИД аппаратного устройства
            values.Add(new WizardConfirmationItem(Messages.Common_TokenId, context.Token.GlobalId, mainGroupName));

            // The authenticator row appears only under the enterprise license, showing Yes or No
            // from the boolean profile value "CreateAuthenticator".
            if (context.UseEnterpriseLicense)
            {
                // Создавать аутентификатор?
                var createAuth = enrollProfile.GetProfileValue<bool>("CreateAuthenticator");
                values.Add(new WizardConfirmationItem(Messages.Common_Authenticator, createAuth ? Messages.Common_Yes : Messages.Common_No, mainGroupName));
            }

            // дополнительные значения для автоматического выпуска из портала
            if (GetPageIndex(typeof(AdditionalTokenFieldsPage).Name) >= 0 && context.Token != null && context.Token.State == TokenStateMask.Unknown)
            {
                values.Add(new WizardConfirmationItem(Messages.Common_TokenBodyID, context.Token.BodyId, mainGroupName));
                values.Add(new WizardConfirmationItem(Messages.Common_TokenSKZI, context.Token.SkziId, mainGroupName));
                values.Add(new WizardConfirmationItem(Messages.Common_TokenSZI, context.Token.SziId, mainGroupName));
            }

            // The profile row exists only when the extension is registered. For example, profiles
            // {"A","B"} show "A, B", while a null or empty array shows the "No" text.
            var tokenEnrollExtension = Handler.ExtensionManager.GetExtension<IEnrollWizardExtension>("TOKEN_ENROLL_EXTENSION");
            if (tokenEnrollExtension != null)
            {
                if (context.SyncProfiles != null && context.SyncProfiles.Length > 0)
                {
                    values.Add(new WizardConfirmationItem(Messages.AppletEnrollParamInfoPage_UsedEnrollProfile,
                        string.Join(", ", context.SyncProfiles), mainGroupName));
                }
                else
                {
                    values.Add(new WizardConfirmationItem(Messages.AppletEnrollParamInfoPage_UsedEnrollProfile,
                        Messages.Common_No, mainGroupName));
                }
            }

            // Печать КЗ и Акта	
            if (Handler.IsAdminContext && enrollProfile != null)
            {
                // The access check is made once and used for both printing rows, so the request
                // and the act always reflect the same right.
                var hasRight = Handler.GetAccessForOperation("PRINTING_READ");
                values.Add(new WizardConfirmationItem(Messages.ClientEnrollManager_PrintKCRequest_Name,
                    ClientEnrollManager.GetPrintingInfoMessage(enrollProfile, "PrintKCRequest", "PrintKCRequestTemplateId", hasRight, true), mainGroupName));
                values.Add(new WizardConfirmationItem(Messages.ClientEnrollManager_PrintKCAct_Name,
                    ClientEnrollManager.GetPrintingInfoMessage(enrollProfile, "PrintKCAct", "PrintKCActTemplateId", hasRight, true), mainGroupName));
            }

            // Each applet parameter gets its own group, named after the physical applet resolved
            // from the context rather than from the parameter itself.
            context.EnrollAppletParams.ForEach(a =>
            {
                var capiApplet = context.GetCurrentPhysicalApplet(a);

                if (capiApplet == null)
                {
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);
                }

                string groupName = string.Format(Messages.ChangeTokenWizard_Applets, capiApplet.DisplayName);

                values.Add(new WizardConfirmationItem(Messages.AppletEnrollParamInfoPage_Usage, a.Usage, groupName));
                values.Add(new WizardConfirmationItem(Messages.Common_Label, a.Label, groupName));
                values.Add(new WizardConfirmationItem(Messages.ChangeTokenWizard_InitApplet, a.IsInitToken ? Messages.Common_Yes : Messages.Common_No, groupName));

                if (a.InitProfile != null)
                {
                    values.Add(new WizardConfirmationItem(Messages.Common_InitProfile, a.InitProfile.Name, groupName));
                }

                // The PIN reset choice only matters to an administrator doing a first
                // initialization, so the row is omitted otherwise.
                if (Handler.IsAdminContext && a.InitType == TokenInitializationType.FirstInit)
                {
                    values.Add(new WizardConfirmationItem(Messages.ChangeTokenWizard_ResetUserPIN, a.ResetUserPIN ? Messages.Common_Yes : Messages.Common_No, groupName));
                }

                // Because the row is added only when the flag is set, its value here is always the
                // Yes text.
                if (a.UnlockUserPIN)
                {
                    values.Add(new WizardConfirmationItem(Messages.AppletEnrollParamInfoPage_UnlockPIN, a.UnlockUserPIN ? Messages.Common_Yes : Messages.Common_No, groupName));
                }

                // Non-PIN factors get a fingerprint row. Black Yes means new fingerprints are
                // required; red text means the current ones are kept.
                if (a.AuthType != AuthFactorType.Pin)
                {
                    var confirmMessage = a.RequireEnrollFingers ? Messages.Common_Yes : Messages.AppletEnrollParamInfoPage_SaveCurrentFingerprints;

                    values.Add(new WizardConfirmationItem(Messages.AppletEnrollParamInfoPage_SaveFingerprints,
                        confirmMessage,
                        a.RequireEnrollFingers ? Color.Black : Color.Red,
                        groupName));
                }
            });

            return values;
        }

        /// <summary>
        /// Use this constructor when the token is picked inside the wizard; TokenAlreadySelected
        /// false tells the context nothing is chosen yet.
        /// </summary>
        public EnrollTokenWizard(int userId, IWizardHandler handler,
            IIntegrationManagerProxy proxy, bool useCryptoDeviceLicense = false, bool useEnterpriseLicense = false)
            : this()
        {
            // CtorImpl runs after this(), so metadata and components already exist when pages are
            // added.
            var context = CtorImpl(userId, handler, proxy);
            context.TokenAlreadySelected = false;
            context.UseCryptoDeviceLicense = useCryptoDeviceLicense;
            context.UseEnterpriseLicense = useEnterpriseLicense;
        }

        /// <summary>
        /// Stores the handler, builds the context and adds the pages in this order. The context is
        /// registered before any page is added.
        /// </summary>
        private TokenWizardContext CtorImpl(int userId, IWizardHandler handler, IIntegrationManagerProxy proxy)
        {
            m_Handler = handler;

            var context = new TokenWizardContext
            {
                UserId = userId,
                TokenWizardType = TokenWizardType.Publish,
                TokenModels = handler.TokenModels,
            };

            Context["TokenWizardContext"] = context;

            AddPage(new TokenAutoSelectWelcomePage { VerticalBanner = Resources.VerticalBanner });
            AddPage(new SelectTokenOnlinePage { HorizontalBanner = Resources.HorizontalBanner });

            // если подключен провайдер для запроса данных с партала, то добавим страницу
            if (proxy != null)
            {
                AddPage(new AdditionalTokenFieldsPage { HorizontalBanner = Resources.HorizontalBanner, Proxy = proxy });
            }

            AddPage(new PrepareEnrollPageEx { HorizontalBanner = Resources.HorizontalBanner });
            AddPage(new AppletEnrollParamInfoPage { HorizontalBanner = Resources.HorizontalBanner });
            AddPage(new SetAppletEnrollParamPage { HorizontalBanner = Resources.HorizontalBanner });
            AddPage(new OperationConfirmPageEx { HorizontalBanner = Resources.HorizontalBanner });
            AddPage(new EnrollTokenProgressPage { HorizontalBanner = Resources.HorizontalBanner });
            AddPage(new OperationFinishPage { VerticalBanner = Resources.VerticalBanner });

            return context;
        }

        /// <summary>
        /// Use this constructor when the token is already known. It is stored on the context with
        /// TokenAlreadySelected set to true.
        /// </summary>
        public EnrollTokenWizard(int userId, IWizardHandler handler, Token serverToken, IPhysicalToken talToken,
            IIntegrationManagerProxy proxy, bool useCryptoDeviceLicense = false,
            bool useEnterpriseLicense = false)
            : this()
        {
            var context = CtorImpl(userId, handler, proxy);
            context.TokenAlreadySelected = true;
            context.Token = serverToken;
            context.PhysicalToken = talToken;
            context.UseCryptoDeviceLicense = useCryptoDeviceLicense;
            context.UseEnterpriseLicense = useEnterpriseLicense;
        }

        /// <summary>
        /// Releases the designer container only on an explicit dispose, then lets the base form
        /// clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnrollTokenWizard));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EnrollTokenWizard";
            this.ResumeLayout(false);
        }
    }
}
