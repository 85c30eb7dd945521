/*
 * Lets the user pick a token revoke reason and enter a comment, wording its captions as either a
 * change or a revoke. Each time the page becomes active it loads the choices and the stored reason
 * from the wizard's shared context, and on Next it writes both back.
 */
using System;
using SYRERIX.Common.Tracing;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public partial class RevokeReasonPage : SYRERIX.WizardFramework.CustomPage
    {
        [Trace]
        public RevokeReasonPage()
        {
            InitializeComponent();
        }

        [Trace]
        public TokenWizardContext WizardContext
        {
            // Casts the host wizard to IWizard, so this page only works inside a wizard
            // implementing it.
            get { return ((IWizard) Wizard).TokenWizardContext; }
        }

        [Trace]
        public override void OnActive()
        {
            base.OnActive();
            // Only the Change wizard type gets change wording; every other type gets revoke
            // wording.
            labelHint.Text = WizardContext.TokenWizardType == TokenWizardType.Change ? Messages.ChangeTokenWizard_ChangeReason : Messages.RevokeReasonPage_RevokeReason;
            labelDescription.Text = WizardContext.TokenWizardType == TokenWizardType.Change ? Messages.RevokeReasonPage_EnterChangeReason : Messages.RevokeReasonPage_EnterRevokeReason;
            lblActionReason.Text = WizardContext.TokenWizardType == TokenWizardType.Change ? Messages.RevokeReasonPage_ChangeReasonConfirm : Messages.RevokeReasonPage_RevokeReasonConfirm;

            cmbRevokeReason.DataSource = Enum.GetValues(typeof(TokenRevokeReason));
            // Reselects the reason already stored in the context, so returning to this page keeps
            // the earlier choice.
            cmbRevokeReason.SelectedItem = WizardContext.RevokeReason;
        }

        [Trace]
        public override void OnNext(ref int NextIndex)
        {
            // Stored before base.OnNext so later pages read the updated reason and comment.
            WizardContext.RevokeReason = (TokenRevokeReason)cmbRevokeReason.SelectedItem;
            WizardContext.RevokeComment = txbComment.Text;
            base.OnNext(ref NextIndex);
        }
    }
}
