using System;
using System.Diagnostics;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.SCard.PKCS11.Localization;

namespace Aladdin.CAPI.SCard.PKCS11
{
    /// <summary>
    /// Класс модуля jaCarta.
    /// </summary>
    public partial class JcModule : Module
    {
        #region Константы
        /// <summary>
        /// Размер вызова.
        /// </summary>
        private const UInt32 m_ChallengeSize = 8;
        /// <summary>
        /// Идентификатор аутентификации ответом на вызов.
        /// </summary>
        private const UInt32 CKU_SO_RESPONSE = 0x80000002;
        /// <summary>
        /// PIN-код некорректен.
        /// </summary>
        private const UInt32 CKR_PIN_INCORRECT = 0xA0;
        /// <summary>
        /// PIN-код неверен.
        /// </summary>
        private const UInt32 CKR_PIN_INVALID = 0xA1;
        /// <summary>
        /// Указывает, что сессия последовательная.
        /// </summary>
        private const UInt32 CKF_SERIAL_SESSION = 0x00000004;
        /// <summary>
        /// Указывает, что сессия чтения-записи.
        /// </summary>
        private const UInt32 CKF_RW_SESSION = 0x00000002;
        /// <summary>
        /// Новый пароль пользователя PIN в истории переменной длины паролей
        /// (переменной «история пароля») слишком близок к одному из
        /// предыдущих паролей пользователя PIN
        /// </summary>
        private const UInt32 CKR_PINPOLICY_HISTORY = 0x8000002B;
        #endregion

        /// <summary>
        /// Объект журнала.
        /// </summary>
        readonly log4net.ILog m_Logger = LogManagerHelper.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Свойство, возвращающее объект журнала.
        /// </summary>
        protected log4net.ILog Logger
        {
            [DebuggerStepThrough]
            get
            {
                return m_Logger;
            }
        }

        /// <summary>
        /// Возвращает и задает путь к библиотеке модуля.
        /// </summary>
        private static string s_ModulePath = "";

        /// <summary>
        /// Инициализирует новый экземпляр класса JcModule.
        /// </summary>
        public JcModule() : base(string.IsNullOrEmpty(s_ModulePath) ? "jcPKCS11-2.dll" : s_ModulePath)
        {
            // The flag is set before anything else in the body; the base constructor has already
            // loaded the library by the time this line runs.
            _finalize = false;
            // Caching the resolved path makes every later JcModule load the same library, even
            // when the first one fell back to the default file name.
            s_ModulePath = Path;

            // Each extension holds this module as its parent, so the extensions must be created
            // after the base constructor has loaded the library.
            Cryptotoken2 = new Cryptotoken2Ext(this);
            Laser = new LaserExt(this);
            DataStore = new DataStoreExt(this);
            Cryptotoken = new CryptotokenExt(this);
            SF = new SfExt(this);
            ProJava = new ProJavaExt(this);
        }

        /// <summary>
        /// Осуществляет вход в уже открытую сессию.
        /// </summary>
        /// <param name="hSession">Идентификатор сессии, в которой осуществляется вход.</param>
        /// <param name="userType">Тип пользователя:
        /// CKU_SO - администратор;
        /// CKU_USER - пользователь;
        /// CKU_CONTEXT_SPECIFIC - пользователь.</param>
        /// <param name="pin">Идентификационный код пользователя.</param>
        public override void Login(uint hSession, uint userType, byte[] pin)
        {
            try
            {
                base.Login(hSession, userType, pin);
            }
            catch (PKCS11Exception ex)
            {
                // The library's vendor code 0x80000015 is turned into the standard
                // CKR_PIN_INCORRECT, so callers handle one code for a wrong PIN. Every other error
                // is rethrown unchanged.
                if (ex.ErrorCode == unchecked((int)0x80000015))
                    throw new PKCS11Exception(CKR_PIN_INCORRECT);

                throw;
            }
        }

        /// <summary>
        /// Осуществляет вход в уже открытую сессию.
        /// </summary>
        /// <param name="hSession">Идентификатор сессии, в которой осуществляется вход.</param>
        /// <param name="userType">Тип пользователя:
        /// CKU_SO - администратор;
        /// CKU_USER - пользователь;
        /// CKU_CONTEXT_SPECIFIC - пользователь.</param>
        /// <param name="pin">Идентификационный код пользователя.</param>
        public override void Login(uint hSession, uint userType, string pin)
        {
            try
            {
                base.Login(hSession, userType, pin);
            }
            catch (PKCS11Exception ex)
            {
                // This is the same mapping as in the byte-array overload. Keep the two overloads
                // in step.
                if (ex.ErrorCode == unchecked((int)0x80000015))
                    throw new PKCS11Exception(CKR_PIN_INCORRECT);

                throw;
            }
        }

        /// <summary>
        /// Функция встраивает новый PIN-код.
        /// </summary>
        /// <param name="slot">Идентификатор слота.</param>
        /// <param name="oldPin">Старый PIN-код.</param>
        /// <param name="newPin">Новый PIN-код.</param>
        public void SetPin(uint slot, string oldPin, string newPin)
        {
            // SetPIN needs a read-write session, so CKF_RW_SESSION is passed along with the serial
            // flag.
            uint session = OpenSession(slot, CKF_SERIAL_SESSION | CKF_RW_SESSION);
            try
            {
                try
                {
                    base.SetPIN(session, oldPin, newPin);
                }
                catch (PKCS11Exception exception)
                {
                    // A PIN history policy rejection is reported as CKR_PIN_INVALID with a
                    // localized message. Other codes pass through unchanged.
                    if (exception.ErrorCode == unchecked((int)CKR_PINPOLICY_HISTORY))
                        throw new PKCS11Exception(CKR_PIN_INVALID,
                            Localization.Message.E_PIN_HISTORY);

                    throw;
                }
            }
            finally
            {
                // The session is closed on every path, including when the error is rethrown.
                CloseSession(session);
            }
        }
    }
}
