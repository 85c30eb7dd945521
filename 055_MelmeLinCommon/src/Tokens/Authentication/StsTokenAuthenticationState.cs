namespace MelmeLin.Common.Tokens.Authentication
{
    /// <summary>
    /// Состояние аутентификации пользователя по токену.
    /// </summary>
    public enum StsTokenAuthenticationState
    {
        /// <summary>
        /// Ошибка.
        /// </summary>
        Error,
        /// <summary>
        /// Запрос клиентом случайной последовательности.
        /// </summary>
        ClientRequestRandom,
        /// <summary>
        /// Ответ сервера со случайной последовательностью.
        /// </summary>
        ServerResponseRandom,
        /// <summary>
        /// Запрос клиентом верификации.
        /// </summary>
        ClientRequestVerify,
        /// <summary>
        /// Ответ сервера на запрос верификации.
        /// </summary>
        ServerResponseVerify
    }
}
