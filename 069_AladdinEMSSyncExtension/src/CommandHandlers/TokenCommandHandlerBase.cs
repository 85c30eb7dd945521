using System;
using System.Linq;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UserStoreSyncStubs;
using MelmeLin.Admin.Interfaces.Actions;

namespace Aladdin.EMS.SyncExtension.CommandHandlers
{
    // Written for this build: the handler bases that the token command handlers derive from and no
    // file held.

    /// <summary>
    /// Базовый класс обработчиков команд над токеном: поиск токена команды.
    /// </summary>
    public abstract class TokenCommandHandlerBase
    {
        /// <summary>
        /// The token of the command: the user's certificate store for a user store id, else the
        /// connected token with that id (case-insensitive); none found ends in
        /// E_EAP_CAPI_TOKEN_NOT_FOUND.
        /// </summary>
        protected IPhysicalToken GetToken(ITokenService tokenService, ICryptoService cryptoService, string tokenId)
        {
            if (UserStoreSyncHelper.IsUserStore(tokenId))
                return ((ICryptoService2)cryptoService).GetCurrentUserStore();
            return GetPhysicalToken(tokenService, tokenId);
        }

        /// <summary>
        /// The connected token with the id (case-insensitive); none found ends in
        /// E_EAP_CAPI_TOKEN_NOT_FOUND.
        /// </summary>
        protected IPhysicalToken GetPhysicalToken(ITokenService tokenService, string tokenId)
        {
            IPhysicalToken token = tokenService.GetConnectedTokens()
                .FirstOrDefault(t => string.Equals(t.TokenId, tokenId, StringComparison.InvariantCultureIgnoreCase));
            if (token == null)
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_TOKEN_NOT_FOUND, tokenId);
            return token;
        }
    }

    /// <summary>
    /// Базовый класс обработчиков команд над объектами данных токена.
    /// </summary>
    public abstract class BaseDataObjectCommandHandler : TokenCommandHandlerBase
    {
        /// <summary>Серийный номер токена (его идентификатор).</summary>
        protected string GetSerialNumber(IPhysicalToken token)
        {
            return token.TokenId;
        }
    }

    /// <summary>
    /// Базовый класс обработчиков команд над профилями SecurLogon токена.
    /// </summary>
    public abstract class BaseSecurLogonDataCommandHandler : TokenCommandHandlerBase, ITokenCommandHandler
    {
        public abstract TokenCommandResult Execute(ITokenCommandHandlerContext context);

        public abstract Type SupportedCommandType { get; }

        /// <summary>Текст ошибки для результата команды.</summary>
        protected string GetErrorMessage(Exception ex)
        {
            return SYRERIX.Common.UI.ExceptionHelper.GetExceptionMessage(ex);
        }
    }
}
