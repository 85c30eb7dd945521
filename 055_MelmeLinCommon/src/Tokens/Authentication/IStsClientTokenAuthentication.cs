using System;

namespace MelmeLin.Common.Tokens.Authentication
{
    /// <summary>
    /// Данный интерфейс описывает сущность доказательства владения токена.
    /// </summary>
    public interface IStsClientTokenAuthentication : IDisposable
    {
        /// <summary>
        /// Генерирует ответ паттерна для верификации токена на стороне клиента.
        /// </summary>
        /// <param name="randomResult">Зашифрованная случайная последовательность сервера.</param>
        StsRandomClientResponse GenerateResponse(StsGetRandomResult randomResult);
    }
}
