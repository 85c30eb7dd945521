using System.ComponentModel;
using MelmeLin.Common.Localization;
namespace MelmeLin.Common.Tokens
{
    /// <summary>
    /// Тип токена.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum TokenType
    {
        /// <summary>
        /// Рутокен S.
        /// </summary>
        CardOS = 0,
        /// <summary>
        /// Рутокен для Java.
        /// </summary>
        JavaToken = 1,
        /// <summary>
        /// Виртуальный токен.
        /// </summary>
        Virtual = 2,
        /// <summary>
        /// Другие типы токенов.
        /// </summary>
        Other = 3,
        /// <summary>
        /// Неопределенный тип, только для сканирования считывателей.
        /// </summary>
        Unknown = 4,
        /// <summary>
        /// Рутокен S семейства Рутокен.
        /// </summary>
        RuTokenS = 10,
        /// <summary>
        /// Рутокен ЭКП семейства Рутокен.
        /// </summary>
        RuTokenECP = 11,
        /// <summary>
        /// Линейка Рутокен ЭЦП 2.0 семейства Рутокен
        /// </summary>
        RuTokenECP2 = 12,
        /// <summary>
        /// Рутокен Lite
        /// </summary>
        RuTokenLite = 13,
        /// <summary>
        /// Dorsario Token
        /// </summary>
        DORSARIO = 14,
        /// <summary>
        /// Dorsario Token GOST
        /// </summary>
        ESMARTGOST = 15,
        /// <summary>
        /// Аппаратный токен с поддержкой OTP.
        /// </summary>
        HardwareOTP = 16,
        /// <summary>
        /// Программный токен с поддержкой OTP.
        /// </summary>
        SoftwareOTP = 17,
        /// <summary>
        /// Одноразовые пароли, доставляемые по SMS. 
        /// </summary>
        Messaging = 18,
        /// <summary>
        /// Все устройства с поддержкой протокола FIDO U2F.
        /// </summary>
        U2F = 19,
        /// <summary>
        /// Виртуальный токен с поддержкой OTP.
        /// </summary> 
        OTP = 1000,
        /// <summary>
        /// Хранилище пользователя (псевдотокен).
        /// </summary>
        UserStore = 1001,
        /// <summary>
        /// Карта памяти EEPROM.
        /// </summary>
        EEPRom = 1002
    }
}
