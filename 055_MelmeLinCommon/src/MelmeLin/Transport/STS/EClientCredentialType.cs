using System.ComponentModel;

using MelmeLin.Common.Localization;

namespace MelmeLin.Transport.STS
{
    /// <summary>
    /// Тип аутентификации пользователя.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum EClientCredentialType
    {
        /// <summary>
        /// Windows-пароль.
        /// </summary>
        Windows,
        /// <summary>
        /// Пароль.
        /// </summary>
        Password,
        /// <summary>
        /// X509 сертификат в token.
        /// </summary>
        Token,
        /// <summary>
        /// Доменная аутентификация.
        /// </summary>
        Domain,
        /// <summary>
        /// Запрос-ответ по токену.
        /// </summary>
        ChallengeResponse,
        /// <summary>
        /// Аутентификации не было.
        /// </summary>
        None
    }
}
