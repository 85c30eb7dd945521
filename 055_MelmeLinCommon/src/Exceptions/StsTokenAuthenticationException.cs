using System;
using System.Runtime.Serialization;
using System.Security;

namespace MelmeLin.Common.Exceptions
{
    /// <summary>
    /// Класс исключения - Ошибка при token аутентификации пользователя
    /// </summary>
    [Serializable]
    public class StsTokenAuthenticationException : EAPLocaleException
    {
        #region Константы
        /// <summary>
        /// Ошибка при создании аутентификатора
        /// </summary>
        public static readonly string E_EAP_TOKEN_AUTH_CREATE_AUTHENTICATOR = "E_EAP_TOKEN_AUTH_CREATE_AUTHENTICATOR";
        /// <summary>
        /// Ошибка при генерации случайной последовательности
        /// криптографическим генератором псевдослучайных чисел
        /// для аутентификации
        /// </summary>
        public static readonly string E_EAP_TOKEN_AUTH_SERVER_GENERATE_RANDOM = "E_EAP_TOKEN_AUTH_SERVER_GENERATE_RANDOM";
        /// <summary>
        /// Ошибка при расшифровании блока данных на
        /// ключе симметричного алгоритма шифрования
        /// </summary>
        public static readonly string E_EAP_TOKEN_AUTH_SERVER_DATA_VERIFICATION = "E_EAP_TOKEN_AUTH_SERVER_DATA_VERIFICATION";
        /// <summary>
        /// Ошибка при генерации ответа на запрос аутентификации
        /// </summary>
        public static readonly string E_EAP_TOKEN_AUTH_CLIENT_GENERATE_RESPONSE = "E_EAP_TOKEN_AUTH_CLIENT_GENERATE_RESPONSE";
        /// <summary>
        /// Токен не найден
        /// </summary>
        public static readonly string E_EAP_TOKEN_AUTH_CLIENT_PHYSICAL_TOKEN_NOTFOUND = "E_EAP_TOKEN_AUTH_CLIENT_PHYSICAL_TOKEN_NOTFOUND";
        /// <summary>
        /// Указанный провайдер не найден
        /// </summary>
        public static readonly string E_EAP_TOKEN_AUTH_CLIENT_PROVIDER_NOTFOUND = "E_EAP_TOKEN_AUTH_CLIENT_PROVIDER_NOTFOUND";
        /// <summary>
        /// Ошибка при получении аутентификационной информации. Возможно токен отключен
        /// </summary>
        public static readonly string E_EAP_TOKEN_GET_AUTHENTICATOR_ERROR = "E_EAP_TOKEN_GET_AUTHENTICATOR_ERROR";
        #endregion
        #region Конструкторы
        /// <summary>
        /// ID should be one of the E_EAP_TOKEN_ codes above, which also serve as localized message
        /// keys. InnerEx and Args are passed to the base unchanged.
        /// </summary>
        public StsTokenAuthenticationException(string ID, Exception InnerEx, params Object[] Args)
            : base(ID, InnerEx, Args)
        {
        }
        /// <summary>
        /// A single Exception argument goes to the overload below, not into Args, because C#
        /// prefers a match without params expansion.
        /// </summary>
        public StsTokenAuthenticationException(string ID, params Object[] Args) : base(ID, Args) { }
        /// <summary>
        /// A (code, exception) call resolves here, keeping the exception as the inner cause.
        /// </summary>
        public StsTokenAuthenticationException(string ID, Exception InnerEx) : base(ID, InnerEx) { }
        public StsTokenAuthenticationException(string ID) : base(ID) { }
        /// <summary>
        /// The runtime calls this by reflection during deserialization. The class adds no fields,
        /// so all state comes from the base.
        /// </summary>
        public StsTokenAuthenticationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
