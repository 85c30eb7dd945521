using System;
using System.Globalization;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.SCard.PKCS11;

namespace Aladdin.CAPI.SCard.Cryptotoken
{
    /// <summary>
    /// Сервис для проведения аутентификации по паролю в рамках внутреннего механизма PKCS#11 в cryptotoken
    /// </summary>
    class CryptotokenPkcs11Auth : JcPkcs11Auth
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="session">Сессия с картой через PCSC-провайдер</param>
        public CryptotokenPkcs11Auth(ReaderSession session) : base(session, JcAppletEnum.modelGost) { }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public CryptotokenPkcs11Auth() : base(JcAppletEnum.modelGost) { }

        /// <summary>
        /// Имя сервиса.
        /// </summary>
        public override String DisplayName(CultureInfo culture)
        {
            // All three constructors bind the service to the eToken_Gost applet kind; only the
            // display name is specific to this class.
            return "Cryptotoken auth service";
        }
    }
}
