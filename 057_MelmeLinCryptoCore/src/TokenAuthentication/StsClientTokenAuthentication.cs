using System;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Tokens.Authentication;
using MelmeLin.CryptoCore.Utils;

namespace MelmeLin.CryptoCore.TokenAuthentication
{
    /// <summary>
    /// Предоставляет методы клиента для аутентификации с помощью СТС-токена.
    /// </summary>
    /// <seealso cref="MelmeLin.CAPI.Adapter.TokenAuthentication.StsClientTokenAuthentication" />
    /// <seealso cref="IDisposable" />
    public class StsClientTokenAuthentication : IStsClientTokenAuthentication, IDisposable
    {
        /// <summary>
        /// Single adapter instance that holds the token, crypto service and callback; every public
        /// call and Dispose go to it.
        /// </summary>
        private readonly MelmeLin.CAPI.Adapter.TokenAuthentication.StsClientTokenAuthentication stsClientAuth;

        /// <summary>
        /// Создает новый экземпляр <see cref="MelmeLin.CryptoCore.TokenAuthentication.StsClientTokenAuthentication" />, который описывает аутентификацию в токене, поддерживающем протокол STS.
        /// </summary>
        /// <param name="tokenService">Сервис управления токенами.</param>
        /// <param name="cryptoService">Сервис криптографических операций токена.</param>
        /// <param name="tokenId">Идентификатор токена.</param>
        /// <param name="authDelegate">Метод обратного вызова для получения информации от пользователя о состоянии аутентификатора токена и продолжения работы.<para>Может быть <c>null</c>, если никакие сообщения или запросы к пользователю не нужны.</para></param>
        public StsClientTokenAuthentication(ITokenService tokenService, ICryptoService cryptoService, string tokenId,
            AuthDelegate authDelegate) : this(tokenService, cryptoService, tokenId, authDelegate, null)
        {
        }

        /// <summary>
        /// Создает новый экземпляр <see cref="MelmeLin.CryptoCore.TokenAuthentication.StsClientTokenAuthentication" />, который описывает аутентификацию в токене, поддерживающем протокол STS.
        /// </summary>
        /// <param name="tokenService">Сервис управления токенами.</param>
        /// <param name="cryptoService">Сервис криптографических операций токена.</param>
        /// <param name="tokenId">Идентификатор токена.</param>
        /// <param name="authDelegate">Метод обратного вызова для получения информации от пользователя о состоянии аутентификатора токена и продолжения работы.<para>Может быть <c>null</c>, если никакие сообщения или запросы к пользователю не нужны.</para></param>
        /// <param name="disposableObject">Если не <c>null</c>, то <c> Dispose()</c> будет вызываться для этого объекта.</param>
        public StsClientTokenAuthentication(ITokenService tokenService, ICryptoService cryptoService, string tokenId,
            AuthDelegate authDelegate, IDisposable disposableObject)
        {
            // The optional disposable object is handed to the adapter together with the callback,
            // so its cleanup is tied to this instance's Dispose. The shorter constructor passes
            // null here, meaning nothing extra is disposed.
            stsClientAuth = new MelmeLin.CAPI.Adapter.TokenAuthentication.StsClientTokenAuthentication(tokenService, cryptoService, tokenId, authDelegate, disposableObject);
        }

        /// <summary>
        /// Формирует ответ клиента, содержащий зашифрованное случайное число севера, на сгенерированное сервером случайное число.
        /// </summary>
        /// <param name="randomResult">Данные, полученные с сервера (см. <see cref="MelmeLin.CryptoCore.TokenAuthentication.StsServerTokenAuthentication.GenerateEncryptRandom()" />).</param>
        /// <returns>Данные, которые клиент передает серверу.</returns>
        /// <seealso cref="MelmeLin.CAPI.Adapter.TokenAuthentication.StsClientTokenAuthentication.GenerateResponse(MelmeLin.CAPI.Adapter.TokenAuthentication.StsGetRandomResult)" />
        public StsRandomClientResponse GenerateResponse(StsGetRandomResult randomResult)
        {
            // Client step of the exchange: the input must be the result the server produced with
            // GenerateEncryptRandom, and the returned response is what the server checks with
            // VerifyRandom.
            return stsClientAuth.GenerateResponse(randomResult);
        }

        /// <summary>
        /// Ожидаемый вызов определяемый пользователем задачи очистки, связанных с <see cref="MelmeLin.CryptoCore.TokenAuthentication.StsClientTokenAuthentication" />.
        /// </summary>
        public void Dispose()
        {
            // Disposal is passed to the adapter, which also disposes the object supplied to the
            // constructor; do not use this instance for another response afterwards.
            stsClientAuth.Dispose();
        }
    }
}
