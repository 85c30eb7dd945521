/*
 * Builds a six-page wizard that imports a certificate backup from a PFX file into a token:
 * welcome, file selection, password entry, confirmation, progress and finish. The constructor
 * stores one CertificateBackupImportPfxWizardContext in the wizard's Context under the
 * "TokenWizardContext" key, so every page that reads that key shares the token, the chosen file
 * name and the password. The Password property reads and writes that same object.
 * GetComfirmationValues turns it into the rows of the confirmation step, showing the file name but
 * only a fixed text for the password.
 */
using MelmeLin.Admin.Interfaces;
using SYRERIX.Common.Tracing;
using SYRERIX.WizardFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SYRERIX.Common;
using SYRERIX.Common.Passwords;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.UI.Wizards.Tokens;
using MelmeLin.Admin.Interfaces.Entities.EMS;
using MelmeLin.Common.UI.Wizards.CertificateBackupImport.Engine;

namespace MelmeLin.Common.UI.Wizards.CertificateBackupImport
{
    public class CertificateBackupImportPfxWizard : TokenWizardBase, IPasswordWizard, IWizard
    {
        #region Fields

        /// <summary>
        /// Designer container; Dispose releases it only when it has been set.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The texts are read from the Messages resources when the wizard is created, and OnLoad
        /// uses WizardName as the window caption.
        /// </summary>
        private readonly WizardMetadata _metadata = new WizardMetadata
        {
            WizardName = Messages.CertificateBackupImportWizard_Name,
            WelcomeTitle = Messages.CertificateBackupImportWizard_WelcomeTitle,
            WelcomeDescription = Messages.CertificateBackupImportWizard_WelcomeDescr,
            ConfirmDescription = Messages.CertificateBackupImportWizard_ConfirmDescr,
            FinishTitle = Messages.CertificateBackupImportWizard_FinishTitle,
            FinishDescription = Messages.CertificateBackupImportWizard_FinishDescr
        };

        /// <summary>
        /// The one context instance shared by the pages, the Password property and the confirmation
        /// list; it lives as long as the wizard.
        /// </summary>
        private readonly CertificateBackupImportPfxWizardContext _context = new CertificateBackupImportPfxWizardContext();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Only applies the form layout and banners; it adds no pages and registers no context, so
        /// the constructor with parameters chains here first.
        /// </summary>
        public CertificateBackupImportPfxWizard()
        {
            InitializeComponent();
        }

        public CertificateBackupImportPfxWizard(IIntegrationManagerProxy proxy, TokenObject tokenObject)
            : this()
        {
            // Registers the assembly that defines ImportEventType with the global
            // localized-message lookup before any page is created.
            LocaleMessages.GlobalInstance.RegisterAssembly(typeof(ImportEventType).Assembly);
            // Set before any page is added; a page reading this key gets the same object that
            // Password and GetComfirmationValues use.
            Context["TokenWizardContext"] = _context;
            _context.TokenObject = tokenObject;

            // Pages are added in display sequence; the welcome and finish pages get the vertical
            // banner and the others the horizontal one.
            AddPage(new OperationWelcomePage
            {
                VerticalBanner = Resources.VerticalBanner
            });

            AddPage(new PfxFileSelectionPage
            {
                HorizontalBanner = Resources.HorizontalBanner
            });

            AddPage(new EnterPasswordPage
            {
                HorizontalBanner = Resources.HorizontalBanner,
                RequiredPasswordQuality = new PasswordQuality
                {
                    Min = 1
                },

                DescriptionText = Messages.CertificateBackupImportWizard_PasswordPageDescr,
                HintText = Messages.CertificateBackupImportWizard_PasswordPageHint,
                BadPasswordText = Messages.CertificateBackupImportWizard_BadPasswordText
            });

            AddPage(new OperationConfirmPage()
            {
                HorizontalBanner = Resources.HorizontalBanner
            });

            // Only the progress page receives the proxy, so the service work of the import goes
            // through that page.
            AddPage(new CertificateBackupImportPfxProgressPage
            {
                HorizontalBanner = Resources.HorizontalBanner,
                Proxy = proxy
            });

            AddPage(new OperationFinishPage
            {
                VerticalBanner = Resources.VerticalBanner
            });
        }

        #endregion Constructors

        #region Public Properties

        public WizardMetadata Metadata { get { return _metadata; } }

        /// <summary>
        /// Always returns null; the wizard supplies no handler object.
        /// </summary>
        public IWizardHandler Handler { get { return null; } }

        #endregion Public Properties

        #region Public Properties

        /// <summary>
        /// Backed by _context.Password, so a value set through IPasswordWizard is the value pages
        /// find in the shared context.
        /// </summary>
        [TraceSecret]
        public string Password { get { return _context.Password; } set { _context.Password = value; } }

        #endregion Public Properties

        #region Event handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs after base.OnLoad, so the localized wizard name is the caption the user sees.
            Text = Metadata.WizardName;
        }

        #endregion Event handlers

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(CertificateBackupImportPfxWizard));
            SuspendLayout();
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            HorizontalBanner = Resources.HorizontalBanner;
            Name = "CertificateBackupImportPfxWizard";
            VerticalBanner = Resources.VerticalBanner;
            ResumeLayout(false);
        }

        /// <summary>
        /// Values come from this wizard's _context field; the password row shows a fixed
        /// "specified" message instead of the password itself.
        /// </summary>
        public List<WizardConfirmationItem> GetComfirmationValues(TokenWizardContext context)
        {
            return new List<WizardConfirmationItem>
            {
                new WizardConfirmationItem(Messages.CertificateBackupImportWizard_GetComfirmationValues_PfxFileName, _context.PfxFileName),
                new WizardConfirmationItem(Messages.CertificateBackupImportPfxWizard_GetComfirmationValues_CertBackupPassword, Messages.CertificateBackupImportPfxWizard_GetComfirmationValues_PasswordSpecified)
            };
        }
    }

    /// <summary>
    /// Holds the state of one import run: the token the wizard was opened for, the selected PFX
    /// file name and the password.
    /// </summary>
    public class CertificateBackupImportPfxWizardContext : TokenWizardContext
    {
        [TraceSecret]
        public string Password { get; set; }

        public string PfxFileName { get; set; }

        public TokenObject TokenObject { get; set; }
    }
}
