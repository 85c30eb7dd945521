using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.JAS
{
    /// <summary>
    ///   <p xml:lang="ru">Определяет тип алгоритма, который используется для генерации OTP.</p>
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum OtpAlgorithmType
    {
        /// <summary>
        ///   <p xml:lang="ru">Определяет, что HOTP используется для вычисления OTP.</p>
        /// </summary>
        HOTP = 1,

        /// <summary>
        ///   <p xml:lang="ru">Определяет, что TOTP используется для вычисления OTP.</p>
        /// </summary>
        TOTP = 2
    }
}
