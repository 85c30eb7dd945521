using System;
using System.Net;

namespace MelmeLin.Common
{
    /// <summary>
    /// Протокол безопасности
    /// </summary>
    [Flags]
    public enum SecurityProtocolType
    {
        /// <summary>
        /// SSL 3.0
        /// </summary>
        Ssl3 = 48,
        /// <summary>
        /// TLS 1.0
        /// </summary>
        Tls = 192,
        /// <summary>
        /// TLS 1.1
        /// </summary>
        Tls11 = 768,
        /// <summary>
        /// TLS 1.2
        /// </summary>
        Tls12 = 3072,
        /// <summary>
        /// Все протоколы
        /// </summary>
        All = Ssl3 | Tls | Tls11 | Tls12,

        /// <summary>
        /// Без поддержки протоколов
        /// </summary>
        None = 0
    }
}
