using System.Security.Cryptography.X509Certificates;
using MelmeLin.Common.Tokens.Authentication;

namespace MelmeLin.CryptoCore.TokenAuthentication
{
    /// <summary>
    /// Предоставляет методы сервера для аутентификации с помощью СТС-токена.
    /// </summary>
    /// <seealso cref="MelmeLin.CAPI.Adapter.TokenAuthentication.StsServerTokenAuthentication" />
    public class StsServerTokenAuthentication : IStsServerTokenAuthentication
    {
        /// <summary>
        /// Adapter that keeps the certificate and authenticator info given at construction; both
        /// server steps go through this one instance.
        /// </summary>
        private readonly MelmeLin.CAPI.Adapter.TokenAuthentication.StsServerTokenAuthentication stsServerAuth;
            
        /// <summary>
        /// Создает новый экземпляр <see cref="MelmeLin.CryptoCore.TokenAuthentication.StsServerTokenAuthentication" />, который выполняет проверку клиентского ответа, содержащего зашифрованное токеном случайное число и открытый ключ клиента.
        /// </summary>
        /// <param name="certificate">Сертификат субъекта из профиля аутентификации.</param>
        /// <param name="authenticatorInfo">Сервисная информация, полученная от токена (см. <see cref="MelmeLin.Common.Tokens.ITokenService.GetStsAuthenticatorInfo(byte[])" />).</param>
        public StsServerTokenAuthentication(X509Certificate2 certificate, StsAuthenticatorInfo authenticatorInfo)
        {
            // The certificate and authenticator info are fixed for the life of this object, so one
            // instance serves checks against a single token profile.
            stsServerAuth = new MelmeLin.CAPI.Adapter.TokenAuthentication.StsServerTokenAuthentication(certificate, authenticatorInfo);
        }

        /// <summary>
        /// Генерирует данные, которые сервер передает клиенту для аутентификации на основе СТС-токена.
        /// </summary>
        /// <seealso cref="MelmeLin.CAPI.Adapter.TokenAuthentication.StsServerTokenAuthentication.GenerateEncryptRandom()" />
        public StsGetRandomResult GenerateEncryptRandom()
        {
            // Server makes the random value here and sends the result to the client. Call this
            // before VerifyRandom on the same instance, since the check is made against this
            // value.
            return stsServerAuth.GenerateEncryptRandom();
        }

        /// <summary>
        /// Проверяет ответ клиента — было ли верно зашифровано сервернре случайное число.
        /// </summary>
        /// <param name="clientResponse">Данные, полученные от клиента (см. <see cref="MelmeLin.CryptoCore.TokenAuthentication.StsClientTokenAuthentication.GenerateResponse(MelmeLin.Common.Tokens.Authentication.StsGetRandomResult)" />).</param>
        /// <returns>Результат проверки.</returns>
        /// <seealso cref="MelmeLin.CAPI.Adapter.TokenAuthentication.StsServerTokenAuthentication.VerifyRandom(StsRandomClientResponse)" />
        public bool VerifyRandom(StsRandomClientResponse clientResponse)
        {
            // Returns true only when the client's response holds the server's random value
            // correctly encrypted by the token; a false result means authentication failed.
            return stsServerAuth.VerifyRandom(clientResponse);
        }
    }
}
