using System;

namespace MelmeLin.Common.Tokens
{
    /// <summary>
    /// Флаги функционала токена.
    /// </summary>
    [Flags]
    public enum TokenFeature
    {
        /// <summary>
        /// Не определено.
        /// </summary>
        None = 0,

        /// <summary>
        /// OTP
        /// </summary>
        OTP = 1,

        /// <summary>
        /// RFID
        /// </summary>
        RFID = 2,

        /// <summary>
        /// Возможность сделать разделы с правами на запись только для администратора
        /// </summary>
        FLASH = 4
    }
}
