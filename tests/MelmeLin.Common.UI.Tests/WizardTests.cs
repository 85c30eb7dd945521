/*
 * Runs the revoke and challenge-response wizards through their pages with a Fake handler. Checks
 * what reaches the handler, what the finish page shows, and the windows opened from its links.
 * Handler routes the wizard's Execute to a per-test callback; the callback captures the context,
 * sets a sync report or throws. FinishText waits for the finish page and reads its result text.
 * Each test closes its windows so the shared UI thread is left with none open.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions.Sync;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.UI.Reports;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.UI.Wizards;
using MelmeLin.Common.UI.Wizards.Tokens;
using SYRERIX.Common.UI;
using Xunit;

namespace MelmeLin.Common.UI.Tests
{
    public class WizardTests
    {
        /// <summary>
        /// The model list is empty. Execute passes the wizard's context to the callback and returns
        /// null. An exception from the callback reaches the wizard as Execute's failure.
        /// </summary>
        private static Fake<IWizardHandler> Handler(Action<TokenWizardContext> execute)
        {
            return new Fake<IWizardHandler>()
                .On("get_TokenModels", a => new TokenModel[0])
                .On("Execute", a => { execute((TokenWizardContext)a[0]); return null; });
        }

        private static string FinishText(Form wizard)
        {
            // Execute may still be running, so the finish page is awaited.
            Ui.WaitFor(wizard, () => Ui.All(wizard).OfType<OperationFinishPage>().Any(p => p.Visible));
            return Ui.On(wizard, () => Ui.Find(wizard, "labelCompletedText").Text);
        }

        [Fact]
        public void RevokeWizard_HandsTheChosenReasonToTheHandler_AndFinishesWithItsResult()
        {
            TokenWizardContext executed = null;
            RevokeTokenWizard wizard = null;
            Ui.Run(() => wizard = new RevokeTokenWizard(new Token { GlobalId = "T-1" }, Handler(c => executed = c).Object));
            Ui.WaitForm(f => f == wizard);

            // After the first NextPage the reason combo is visible. Two more NextPage calls lead
            // to Execute.
            Ui.Do(wizard, () => wizard.NextPage());
            Ui.AssertLaidOut(wizard);
            Ui.Do(wizard, () => ((ComboBox)Ui.Find(wizard, "cmbRevokeReason")).SelectedItem = TokenRevokeReason.Termination);
            Ui.Do(wizard, () => wizard.NextPage());
            Ui.AssertLaidOut(wizard);
            Ui.Do(wizard, () => wizard.NextPage());

            Assert.Equal(Messages.RevokeTokenWizard_FinishDescription, FinishText(wizard));
            Ui.AssertLaidOut(wizard);
            // executed is the context the wizard handed to Execute.
            Assert.Equal(TokenRevokeReason.Termination, executed.RevokeReason);
            Assert.Equal("T-1", executed.RevokedToken.GlobalId);
            Ui.Do(wizard, () => wizard.Close());
        }

        [Fact]
        public void ChallengeResponseWizard_UnlocksOnlineWithTheServersResponse_AndSetsTheNewPin()
        {
            // The applet id "A1" is the one the wizard is opened for and the one
            // OpenAdminSessionCR checks.
            var applet = new Fake<ITokenApplet>().On("get_AppletId", a => "A1").On("get_Name", a => "App").On("get_Label", a => "L").Object;
            var physical = new Fake<IPhysicalToken>().On("get_TokenId", a => "P-1").On("get_Applets", a => new[] { applet }).Object;
            var session = new Fake<ITokenSession>().Object;
            object[] changed = null, generated = null;
            var tokens = new Fake<ITokenService>()
                .On("OpenAdminSessionCR", a => ((OnResponse)a[2])("CH-1") == "RESP-1" && (string)a[1] == "A1" ? session : null)
                .On("ChangeUserPin", a => changed = a);
            var handler = Handler(c => { })
                .On("get_TokenService", a => tokens.Object)
                .On("GenerateResponseByChallenge", a => { generated = a; return "RESP-1"; });
            var server = new Token { Id = 5, GlobalId = "P-1" };
            // Server ids 5 and 9 are expected in GenerateResponseByChallenge's arguments.
            server.Applets.Add(new Applet { Id = 9, GlobalId = "A1" });
            ChallengeResponseWizard wizard = null;
            Ui.Run(() => wizard = new ChallengeResponseWizard(physical, server, handler.Object, true, "A1"));
            Ui.WaitForm(f => f == wizard);
            for (int i = 0; i < 3; i++)
            {
                Ui.AssertLaidOut(wizard);
                Ui.Do(wizard, () => wizard.NextPage());
            }
            // The PIN page is polled for rather than assumed after the three steps.
            Ui.WaitFor(wizard, () => Ui.All(wizard).OfType<CRTokenPINPage>().Any(p => p.Visible));
            // Both boxes get the same 8-digit PIN so the confirmation matches.
            Ui.Do(wizard, () => { Ui.Find(wizard, "textBoxPassword").Text = "12345678"; Ui.Find(wizard, "textBoxConfirm").Text = "12345678"; });
            Ui.Do(wizard, () => wizard.NextPage());

            Assert.Equal(Messages.ChallengeResponseWizard_FinishDescription, FinishText(wizard));
            // The challenge, then the server token's Id 5, then the applet's Id 9.
            Assert.Equal(new object[] { "CH-1", 5, 9 }, generated);
            // The new PIN is set on the session that OpenAdminSessionCR returned.
            Assert.Equal(new object[] { session, "12345678" }, changed);
            Ui.Do(wizard, () => wizard.Close());
        }

        [Fact]
        public void SyncReport_OfTheWizardsResult_IsRenderedIntoTheReportViewer()
        {
            var report = new SyncReport { UserName = "user-4", TokenId = "T-4", Items = new[] { new SyncReportItem { ProfileName = "Profile-4" } } };
            RevokeTokenWizard wizard = null;
            // Execute attaches the report to the context, and the finish page then offers the
            // report link.
            Ui.Run(() => wizard = new RevokeTokenWizard(new Token { GlobalId = "T-4" }, Handler(c => c.SyncReport = report).Object));
            Ui.WaitForm(f => f == wizard);
            Ui.Do(wizard, () => wizard.NextPage());
            Ui.Do(wizard, () => ((ComboBox)Ui.Find(wizard, "cmbRevokeReason")).SelectedItem = TokenRevokeReason.Compromise);
            Ui.Do(wizard, () => wizard.NextPage());
            Ui.Do(wizard, () => wizard.NextPage());
            FinishText(wizard);

            // Posted with BeginInvoke so the test thread is not blocked while the click runs. If
            // the handler shows the viewer modally, a blocking Invoke would not return until the
            // viewer closed.
            wizard.BeginInvoke(new Action(() => Ui.ClickLink((LinkLabel)Ui.Find(wizard, "lnkShowSyncReport"))));
            var viewer = (ReportViewer)Ui.WaitForm(f => f is ReportViewer);
            Assert.Equal(Messages.SyncReportGenerator_SyncReportGenerator_Title, Ui.On(viewer, () => viewer.Text));
            // The report is read from the file the viewer was given. The user and profile names
            // should appear as table cells.
            string html = File.ReadAllText(viewer.ReportFileName);
            Assert.Contains("<td>user-4</td>", html);
            Assert.Contains("<td>Profile-4</td>", html);
            Ui.Do(viewer, () => viewer.Close());
            Ui.Do(wizard, () => wizard.Close());
        }

        [Fact]
        public void FailedWizard_ShowsTheLocalizedError_OnTheFinishPageAndInTheDetailsDialog()
        {
            // Carries a known code, so its localized message can be compared.
            var error = new ProfileMgrException(ProfileMgrException.E_EAP_PROFILE_PROFILE_LINK_CHECK_FAILED);
            RevokeTokenWizard wizard = null;
            // The thrown exception reaches the wizard through Fake's failed-call return.
            Ui.Run(() => wizard = new RevokeTokenWizard(new Token { GlobalId = "T-2" }, Handler(c => { throw error; }).Object));
            Ui.WaitForm(f => f == wizard);
            Ui.Do(wizard, () => wizard.NextPage());
            Ui.Do(wizard, () => ((ComboBox)Ui.Find(wizard, "cmbRevokeReason")).SelectedItem = TokenRevokeReason.Compromise);
            Ui.Do(wizard, () => wizard.NextPage());
            Ui.Do(wizard, () => wizard.NextPage());

            string text = FinishText(wizard);
            // The result text on the finish page is the exception's localized message.
            Assert.Equal(error.GetExceptionMessage(), text);
            Assert.Equal(Messages.OperationFinishPage_WizardError, Ui.On(wizard, () => Ui.Find(wizard, "labelThankyou").Text));

            // Posted rather than invoked for the same reason as the report link: the details
            // dialog may block the click until it closes.
            wizard.BeginInvoke(new Action(() => Ui.ClickLink((LinkLabel)Ui.Find(wizard, "lnkShowExceptionDetails"))));
            var box = Ui.WaitForm(f => f.Text == Messages.OperationFinishPage_Error);
            // Some control in the dialog must contain the raw exception message.
            Assert.Contains(Ui.On(box, () => Ui.All(box).Select(c => c.Text).ToArray()), t => t.Contains(error.Message));
            Ui.Do(box, () => box.Close());
            Ui.Do(wizard, () => wizard.Close());
        }
    }
}
