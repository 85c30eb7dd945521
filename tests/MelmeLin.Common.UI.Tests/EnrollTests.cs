/*
 * Drives the enroll and change-token wizards end to end on the shared UI thread, with Fake proxies
 * standing in for the wizard handler, the token service and one connected token. The constructor
 * builds a physical token whose single applet matches the model's applet type. Handler answers the
 * wizard's server calls and records what BeginAction and FinishAction receive into m_Started and
 * m_Finished. Finish then steps the remaining pages and reads the completion text, and each test
 * asserts on the recorded arguments.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.UI.Wizards;
using MelmeLin.Common.UI.Wizards.Tokens;
using Xunit;

namespace MelmeLin.Common.UI.Tests
{
    public class EnrollTests
    {
        /// <summary>
        /// Returned from GetConnectedTokens, so the wizards always find exactly this one token
        /// connected.
        /// </summary>
        private readonly IPhysicalToken m_Physical;
        /// <summary>
        /// GlobalId "M1" matches the physical token's ModelId, which ties the connected token to
        /// this model.
        /// </summary>
        private readonly TokenModel m_Model = new TokenModel { Id = 1, GlobalId = "M1", Description = "Model" };
        /// <summary>
        /// One applet parameter for applet "A1". The same object is returned from BeginAction and
        /// ProcessAction, so the enroll test can check by reference that it reaches FinishAction.
        /// </summary>
        private readonly EnrollTokenActionContext m_Context = new EnrollTokenActionContext { EnrollAppletParams = new[] { new EnrollAppletParams { AppletGlobalId = "A1", Label = "New", Usage = "U", AuthType = AuthFactorType.Pin, ChangeLabel = true } } };
        /// <summary>
        /// Stays null until the wizard calls BeginAction.
        /// </summary>
        private EnrollActionParams m_Started;
        /// <summary>
        /// Stays null until the wizard calls FinishAction.
        /// </summary>
        private ActionDataToServer m_Finished;

        public EnrollTests()
        {
            // The applet's id "A1" matches both the model's applet type and the context's
            // AppletGlobalId.
            var applet = new Fake<ITokenApplet>().On("get_AppletId", a => "A1").On("get_Name", a => "App").On("get_DisplayName", a => "App")
                .On("get_SerialNumber", a => "S1").On("get_Label", a => "Old").Object;
            m_Physical = new Fake<IPhysicalToken>().On("get_TokenId", a => "P-1").On("get_ModelId", a => "M1").On("get_Applets", a => new[] { applet }).Object;
            // Without this applet type the model would not list the token's applet "A1".
            m_Model.AppletTypes.Add(new AppletType { Id = 2, GlobalId = "A1" });
        }

        /// <summary>The server's enroll action and a token service that finds the token connected.</summary>
        private Fake<IWizardHandler> Handler()
        {
            // ProcessAction sets its out argument by writing into the args array, which Fake hands
            // back as the call's out values.
            return new Fake<IWizardHandler>()
                .On("get_TokenModels", a => new[] { m_Model })
                .On("get_TokenService", a => new Fake<ITokenService>().On("GetConnectedTokens", b => new[] { m_Physical }).Object)
                .On("get_ExtensionManager", a => new Fake<IExtensionManager>().Object)
                .On("GetUserById", a => new User { AccountName = "user-1" })
                .On("BeginAction", a => { m_Started = (EnrollActionParams)a[0]; return new ActionDataToClient { Context = m_Context }; })
                .On("ProcessAction", a => { a[1] = new ActionDataToClient { Context = m_Context }; return false; })
                .On("FinishAction", a => { m_Finished = (ActionDataToServer)a[0]; return ActionType.Enroll; });
        }

        /// <summary>From the prepare page on: applet info, applet parameters, (restore), confirmation, progress, finish.</summary>
        private string Finish(TokenWizardBase wizard, int pages)
        {
            // Pages are stepped only after the token context turns valid; the context may not be
            // valid yet when this method is called, so the method polls until it is.
            Ui.WaitFor(wizard, () => wizard.TokenWizardContext.IsValid);
            for (int i = 0; i < pages; i++)
            {
                // Layout is checked on each page before leaving it.
                Ui.AssertLaidOut(wizard);
                Ui.Do(wizard, () => wizard.NextPage());
            }
            // The operation may still be running after the last NextPage, so the method polls
            // until the finish page is shown.
            Ui.WaitFor(wizard, () => Ui.All(wizard).OfType<OperationFinishPage>().Any(p => p.Visible));
            string text = Ui.On(wizard, () => Ui.Find(wizard, "labelCompletedText").Text);
            Ui.Do(wizard, () => wizard.Close());
            return text;
        }

        [Fact]
        public void EnrollWizard_StepsThroughItsPagesOnTheToken_AndFinishesWithTheEnrollActionsResult()
        {
            EnrollTokenWizard wizard = null;
            // User id 3 and the Token wrapping m_Physical are what BeginAction is expected to
            // receive.
            Ui.Run(() => wizard = new EnrollTokenWizard(3, Handler().Object, new Token(m_Physical, new[] { m_Model }), m_Physical, null));
            Ui.WaitForm(f => f == wizard);
            // This first NextPage is taken before Finish, which advances four more pages.
            Ui.Do(wizard, () => wizard.NextPage());

            // The enroll path is not a change, so EnrollForChange must be false.
            Assert.Equal(Messages.EnrollTokenWizard_FinishDescription, Finish(wizard, 4));
            Assert.Equal(3, m_Started.UserId);
            Assert.Equal("P-1", m_Started.TokenGlobalId);
            Assert.False(m_Started.EnrollForChange);
            Assert.Same(m_Context, m_Finished.Context);
        }

        [Fact]
        public void ChangeWizard_TakesTheConnectedTokenInPlaceOfTheOldOne_AndFinishesWithTheEnrollActionsResult()
        {
            ChangeTokenWizard wizard = null;
            // The old token carries UserId 3. The connected token must replace it.
            Ui.Run(() => wizard = new ChangeTokenWizard(new Token { Id = 4, GlobalId = "OLD", UserId = 3 }, Handler().Object));
            Ui.WaitForm(f => f == wizard);
            Ui.Do(wizard, () => wizard.NextPage());
            // A revoke reason has to be chosen before the wizard moves past this page.
            Ui.Do(wizard, () => ((ComboBox)Ui.Find(wizard, "cmbRevokeReason")).SelectedItem = TokenRevokeReason.Compromise);
            Ui.Do(wizard, () => wizard.NextPage());
            var list = (ListView)Ui.Find(wizard, "_lvTokens");
            // The list fills from GetConnectedTokens. It is polled until the one fake token
            // appears.
            Ui.WaitFor(wizard, () => list.Items.Count == 1);
            Ui.Do(wizard, () => list.Items[0].Selected = true);
            Ui.Do(wizard, () => wizard.NextPage());

            // Five pages are stepped here, against four in the enroll test.
            Assert.Equal(Messages.ChangeTokenWizard_FinishDescription, Finish(wizard, 5));
            Assert.Equal("P-1", m_Started.TokenGlobalId);
            Assert.True(m_Started.EnrollForChange);
            Assert.Equal(TokenRevokeReason.Compromise, wizard.TokenWizardContext.RevokeReason);
        }
    }
}
