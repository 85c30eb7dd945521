using MelmeLin.Common.UI.Wizards.Tokens;

namespace Aladdin.EMS.Client.UI.Wizards
{
    // обработчик мастера отзыва токена
    class TokenClientRevokeWizardHandler : ClientWizardHandler
    {
        public TokenClientRevokeWizardHandler(MelmeLin.Transport.IClientManager client)
            : base(client)
        {
        }

        // отзыв токена на сервере с причиной и комментарием, заданными в мастере
        public override void Execute(TokenWizardContext context)
        {
            m_Client.RevokeToken(context.RevokedToken.Id, context.RevokeReason, context.RevokeComment);
        }
    }
}
