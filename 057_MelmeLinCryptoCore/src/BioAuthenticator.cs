using MelmeLin.Common.Bio;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;

namespace MelmeLin.CryptoCore
{
    /// <summary> Биометрический аутентификатор. </summary>
    public class BioAuthenticator : IAuthenticator
    {
        #region Constructors

        /// <summary> Конструктор. </summary>
        internal BioAuthenticator(CAPI.Adapter.BioAuthenticator authenticator)
        {
            // The wrapped authenticator may be null when created through GetAuthenticator; members
            // then fail on first access rather than here.
            internalAuthenticator = authenticator;
        }

        #endregion

        #region Properties

        private readonly CAPI.Adapter.BioAuthenticator internalAuthenticator;

        /// <summary> Данные о пальцах. </summary>
        public IFingerInfo[] Info
        {
            // Returns the internal finger info array as it stands, so callers get whatever the
            // internal authenticator holds.
            get { return internalAuthenticator.Info; }
        }

        /// <summary> Тип объекта аутентификации </summary>
        public AuthFactorType AuthType
        {
            get { return internalAuthenticator.AuthType; }
        }

        /// <summary> Способ ввода учетных данных (от случайного числа или от пользователя)</summary>
        public CredentialInputType CredentialInputType
        {
            get { return internalAuthenticator.CredentialInputType; }
        }

        /// <summary> Диапазон действия учетных данных </summary>
        public AuthScope AuthScope
        {
            get { return internalAuthenticator.AuthScope; }
        }

        /// <summary> Имя объекта аутентификации </summary>
        public string AuthObjectName
        {
            get { return internalAuthenticator.AuthObjectName; }
        }

        #endregion

        #region Methods

        /// <summary> Проверка учетных данных </summary>
        /// <param name="credential"> Учетные данные </param>
        /// <returns> Результат был аутетификации и учетные данные </returns>
        public IAuthResult ValidateCredentials(IAppletCredential credential)
        {
            return internalAuthenticator.ValidateCredentials(credential);
        }

        /// <summary> Создание учетных данных </summary>
        /// <param name="pin"> Значение PIN-кода </param>
        /// <returns> Учетные данные </returns>
        public static IAppletCredential CreateCredentials(string pin)
        {
            // PIN-only biometric credential; the other overloads add or replace the PIN with a
            // match template.
            return CAPI.Adapter.BioAuthenticator.CreateCredentials(pin);
        }

        /// <summary> Создание учетных данных </summary>
        /// <param name="matchTemplate"> MatchTemplate </param>
        /// <returns> Учетные данные </returns>
        public static IAppletCredential CreateCredentials(IMatchTemplate matchTemplate)
        {
            return CAPI.Adapter.BioAuthenticator.CreateCredentials(matchTemplate);
        }

        /// <summary> Создание учетных данных </summary>
        /// <param name="pin"> Значение PIN-кода </param>
        /// <param name="matchTemplate"> MatchTemplate </param>
        /// <returns> Учетные данные </returns>
        public static IAppletCredential CreateCredentials(string pin, IMatchTemplate matchTemplate)
        {
            // Combined credential carrying both a PIN and a match template for applets that check
            // both factors.
            return CAPI.Adapter.BioAuthenticator.CreateCredentials(pin, matchTemplate);
        }

        /// <summary> Возвращает интерфейс типа IAuthenticator как BioAuthenticator </summary>
        /// <param name="authenticator"> Аутентификатор </param>
        /// <returns> Объект аутентификатора (BioAuthenticator) </returns>
        public static BioAuthenticator GetAuthenticator(IAuthenticator authenticator)
        {
            // The "as" cast gives null for any other authenticator type or a null argument, so the
            // returned wrapper can hold null and fail later on member access.
            return new BioAuthenticator(authenticator as CAPI.Adapter.BioAuthenticator);
        }

        #endregion
    }
}
