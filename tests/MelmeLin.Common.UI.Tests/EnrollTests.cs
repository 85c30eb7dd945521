using System;
using System.Linq;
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
        [Fact]
        public void EnrollWizard_StepsThroughItsPagesOnTheToken_AndFinishesWithTheEnrollActionsResult()
        {
            var applet = new Fake<ITokenApplet>().On("get_AppletId", a => "A1").On("get_Name", a => "App").On("get_DisplayName", a => "App")
                .On("get_SerialNumber", a => "S1").On("get_Label", a => "Old").Object;
            var physical = new Fake<IPhysicalToken>().On("get_TokenId", a => "P-1").On("get_ModelId", a => "M1").On("get_Applets", a => new[] { applet }).Object;
            var model = new TokenModel { Id = 1, GlobalId = "M1", Description = "Model" };
            model.AppletTypes.Add(new AppletType { Id = 2, GlobalId = "A1" });
            var context = new EnrollTokenActionContext { EnrollAppletParams = new[] { new EnrollAppletParams { AppletGlobalId = "A1", Label = "New", Usage = "U", AuthType = AuthFactorType.Pin, ChangeLabel = true } } };
            EnrollActionParams started = null;
            ActionDataToServer finished = null;
            var handler = new Fake<IWizardHandler>()
                .On("get_TokenModels", a => new[] { model })
                .On("get_TokenService", a => new Fake<ITokenService>().Object)
                .On("get_ExtensionManager", a => new Fake<IExtensionManager>().Object)
                .On("GetUserById", a => new User { AccountName = "user-1" })
                .On("BeginAction", a => { started = (EnrollActionParams)a[0]; return new ActionDataToClient { Context = context }; })
                .On("ProcessAction", a => { a[1] = new ActionDataToClient { Context = context }; return false; })
                .On("FinishAction", a => { finished = (ActionDataToServer)a[0]; return ActionType.Enroll; });
            var token = new Token(physical, new[] { model });
            EnrollTokenWizard wizard = null;
            Ui.Run(() => wizard = new EnrollTokenWizard(3, handler.Object, token, physical, null));
            Ui.WaitForm(f => f == wizard);

            Ui.Do(wizard, () => wizard.NextPage());
            Ui.WaitFor(wizard, () => wizard.TokenWizardContext.IsValid);
            for (int i = 0; i < 4; i++)
                Ui.Do(wizard, () => wizard.NextPage());
            Ui.WaitFor(wizard, () => Ui.All(wizard).OfType<OperationFinishPage>().Any(p => p.Visible));

            Assert.Equal(Messages.EnrollTokenWizard_FinishDescription, Ui.On(wizard, () => Ui.Find(wizard, "labelCompletedText").Text));
            Assert.Equal(3, started.UserId);
            Assert.Equal("P-1", started.TokenGlobalId);
            Assert.Same(context, finished.Context);
            Ui.Do(wizard, () => wizard.Close());
        }
    }
}
