using MelmeLin.Common.UI.Wizards.Tokens;

namespace Aladdin.EMS.Client.UI.Wizards
{
    // обработчик мастера разблокировки "запрос-ответ": страницы мастера сами разблокируют токен,
    // ответ на запрос дает сервер (GenerateResponseByChallenge)
    class TokenClientChallengeResponseWizardHandler : ClientWizardHandler
    {
        public TokenClientChallengeResponseWizardHandler(MelmeLin.Transport.IClientManager client)
            : base(client)
        {
        }

        public override void Execute(TokenWizardContext context)
        {
        }
    }
}
