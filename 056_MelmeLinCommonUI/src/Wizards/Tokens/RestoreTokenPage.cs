/*
 * Lets the user choose between a plain revoke and a revoke with restore inside the token wizard.
 * OnActive decides whether restore is possible: the access right for admins, the context flag for
 * others, then whether both token models have matching applets. It writes any reason into the red
 * label and preselects a radio button. The CheckedChanged handler shows that label only while
 * restore is checked. OnValidate blocks an unavailable restore, and OnNext stores the choice in
 * the shared wizard context.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using MelmeLin.Common.UI.Locale;
using SYRERIX.Common.Tracing;
using SYRERIX.WizardFramework;
using IAppletNameLocalizer = MelmeLin.Common.UI.Locale.IAppletNameLocalizer;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public partial class RestoreTokenPage : CustomPage
    {
        /// <summary>
        /// Turns applet names into localized display names, so both tokens' applet lists are
        /// compared and shown in that form.
        /// </summary>
        private IAppletNameLocalizer _appletNameLocalizer;
    
        /// <summary>
        /// Set by OnActive and read by OnValidate; false means the restore option must not pass
        /// validation.
        /// </summary>
        private bool _restoreAvailable = false;


        public RestoreTokenPage() : base()
        {
            InitializeComponent();
            // Wired after InitializeComponent so the red label's visibility follows the restore
            // button.
            _rbRevokeWithRestore.CheckedChanged += _rbRevokeWithRestore_CheckedChanged;
            _appletNameLocalizer = new TALAppletNameLocalizer();
        }


        public TokenWizardContext WizardContext
        {
            [Trace(Exclude = true)]
            get { return ((IWizard)Wizard).TokenWizardContext; }
        }

        protected IWizardHandler WizardHandler
        {
            [Trace(Exclude = true)]
            get { return ((Wizard as IWizard).Handler); }
        }


        void _rbRevokeWithRestore_CheckedChanged(object sender, EventArgs e)
        {
            // The label shows only while restore is checked and a reason exists, so an empty
            // message never leaves a blank red line.
            _lblRestoreNotAvailable.Visible = _rbRevokeWithRestore.Checked && !string.IsNullOrEmpty(_lblRestoreNotAvailable.Text);
        }

        public override void OnPrev(ref int Steps)
        {
            base.OnPrev(ref Steps);
            TokenWizardType type = WizardContext.TokenWizardType;
        }

        public override void OnActive()
        {
            base.OnActive();

            labelHint.Text = Localization.Messages.ChangeTokenWizard_Mode;
            labelDescription.Text = Localization.Messages.RestoreTokenPage_Description;
            _lblRestoreNotAvailable.Visible = false;

            string restoreErrorMsg = string.Empty;

            // Starts as available; each check below can clear it and supply a reason.
            _restoreAvailable = true;

            // Admins are gated by the ENROLL_WITH_RESTORE access right, everyone else by the
            // context's EnableRevokeWithRestore flag.
            if (WizardHandler.IsAdminContext)
            {
                if (!WizardHandler.GetAccessForOperation("ENROLL_WITH_RESTORE"))
                {
                    restoreErrorMsg = Localization.Messages.RestoreTokenPage_NoAccess;
                    _restoreAvailable = false;
                }
            }
            else if (!WizardContext.EnableRevokeWithRestore)
            {
                restoreErrorMsg = Localization.Messages.RestoreTokenPage_RestoreIsDisabled;
                _restoreAvailable = false;
            }

            // The applet checks run only when no access reason was found.
            if (string.IsNullOrEmpty(restoreErrorMsg))
            {
                var newTokenModel = (from m in WizardContext.TokenModels where m.Id == WizardContext.Token.TokenModelId select m).FirstOrDefault();
                var revokedTokenModel = (from m in WizardContext.TokenModels where m.Id == WizardContext.RevokedToken.TokenModelId select m).FirstOrDefault();

                // A model id missing from TokenModels is treated like a model without applets.
                if ((newTokenModel == null) || (newTokenModel.AppletTypes.Any() != true))
                {
                    restoreErrorMsg = Localization.Messages.RestoreTokenPage_NoAppletsOnNewToken;
                    _restoreAvailable = false;
                }
                else if ((revokedTokenModel == null) || (revokedTokenModel.AppletTypes.Any() != true))
                {
                    restoreErrorMsg = Localization.Messages.RestoreTokenPage_NoAppletsOnRevokedToken;
                    _restoreAvailable = false;
                }
                else
                {
                    // Sorting by GlobalId before joining makes the comparison ignore listing
                    // order: applets with GlobalIds 2 and 1 join in the order 1,2 for both tokens.
                    var newTypes = string.Join(",", newTokenModel.AppletTypes.OrderBy(a => a.GlobalId).Select(a => _appletNameLocalizer.LocaleName(a.Name)));
                    var oldTypes = string.Join(",", revokedTokenModel.AppletTypes.OrderBy(a => a.GlobalId).Select(a => _appletNameLocalizer.LocaleName(a.Name)));

                    if (newTypes != oldTypes)
                    {
                        // Differing applets produce a warning text but leave restore available, so
                        // OnValidate does not block it.
                        restoreErrorMsg = string.Format(Localization.Messages.RestoreTokenPage_DifferentApplets, oldTypes, newTypes);
                         _restoreAvailable = true;
                    }
                }

            }

            _lblRestoreNotAvailable.Text = restoreErrorMsg;
            if (_restoreAvailable)
                _rbRevokeWithRestore.Checked = true;
            else
                _rbRevoke.Checked = true;
        
            // Called directly because assigning Checked raises no event when the value is already
            // set.
            _rbRevokeWithRestore_CheckedChanged(this, EventArgs.Empty);
        }


        public override bool OnValidate()
        {
            // Only an unavailable restore blocks Next; the message box repeats the reason from the
            // label.
            if (_rbRevokeWithRestore.Checked && !_restoreAvailable)
            {
                MessageBox.Show(this, _lblRestoreNotAvailable.Text, Wizard.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                return false;
            }

            return true;
        }

        public override void OnNext(ref int NextIndex)
        {
            // Only a Change wizard keeps the choice; any other type always clears
            // RevokeWithRestore.
            if (WizardContext.TokenWizardType == TokenWizardType.Change)
                WizardContext.RevokeWithRestore = _rbRevokeWithRestore.Checked;
            else
                WizardContext.RevokeWithRestore = false;
            base.OnNext(ref NextIndex);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
