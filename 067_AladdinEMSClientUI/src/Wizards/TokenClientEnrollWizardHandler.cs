using MelmeLin.Common.UI.Wizards.Tokens;

namespace Aladdin.EMS.Client.UI.Wizards
{
    // обработчик команд
    class TokenClientEnrollWizardHandler : ClientWizardHandler
    {
        // для взаимодействия со службой
        public TokenClientEnrollWizardHandler(MelmeLin.Transport.IClientManager client)
            : base(client)
        {
        }
        // для взаимодействия с компонентом управления
        public TokenClientEnrollWizardHandler(MelmeLin.Transport.IClientManager client, MelmeLin.Client.Interfaces.IControlManager controlClient)
            : base(client, controlClient)
        {
        }

        // обработка команды
        public override void Execute(TokenWizardContext context) {
           
        }
    }
}
