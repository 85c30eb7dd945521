namespace MelmeLin.Common.Tokens.Authentication
{
    /// <summary>
    /// Данный интерфейс описывает сущность доказательства владения токена.
    /// </summary>
    public interface IStsServerTokenAuthentication
    {
        /// <summary>
        /// Генерирует последовательность случайных байт,
        /// зашифрованных секретом токена, и временную метку.
        /// </summary>
        /// <returns>Структура <see cref="StsGetRandomResult"/></returns>
        StsGetRandomResult GenerateEncryptRandom();

        /// <summary>
        /// Осуществляет верификацию зашифрованного сообщения клиента.
        /// </summary>
        /// <param name="clientResponse">Ответ клиента, содержащий
        /// данные имеющие подпись и временную метку.</param>
        /// <returns>True, если верификация прошла успешно.</returns>
        bool VerifyRandom(StsRandomClientResponse clientResponse);
    }
}
