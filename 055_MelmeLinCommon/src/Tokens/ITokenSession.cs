using System;

namespace MelmeLin.Common.Tokens
{
    /// <summary>
    /// Описывает сессию с типом аутентификации.
    /// </summary>
    public interface ITokenSession : IDisposable
    {
        /// <summary>
        /// Идентификватор токена.
        /// </summary>
        string TokenId { get; }
    }
}
