using Aladdin.CAPI.SCard.PKCS11;

namespace Aladdin.CAPI.SCard.Cryptotoken2
{
    /// <summary>
    /// Login state of one code and its failed-attempt counter against the limit.
    /// </summary>
    internal class AutheticatorStatus : IAutheticatorStatus
    {
        /// <summary>
        /// Введен ли в настоящий момент PIN-код?
        /// </summary>
        public bool IsSet { get; set; }
        /// <summary>
        /// Максимальное количество неправильных попыток аутентификации
        /// </summary>
        public uint MaxErrorCount { get; set; }
        /// <summary>
        /// Текущее количество неправильных попыток аутентификации, случившихся подряд
        /// </summary>
        public uint ErrorCount { get; set; }
    }
}
