using System.Diagnostics.CodeAnalysis;

using log4net;

using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.CryptoCore.Utils;

namespace MelmeLin.CryptoCore
{
    /// <summary> PIN-аунтефикатор. </summary>
    public class PinAuthenticator : IAuthenticator
    {
        #region Constructors

        /// <summary> Конструктор. </summary>
        internal PinAuthenticator(CAPI.Adapter.PinAuthenticator authenticator)
        {
            // The wrapped authenticator may be null when built through GetAuthenticator with a
            // non-matching type; every member then throws NullReferenceException on first use.
            internalAuthenticator = authenticator;
        }

        #endregion

        #region Properties

        private static readonly ILog logger = LogManager.GetLogger(typeof(PinAuthenticator));

        private readonly CAPI.Adapter.PinAuthenticator internalAuthenticator;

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

        /// <summary> Тип аутентификации </summary>
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public TokenAuthType TokenAuthType
        {
            // Converting the internal PIN type can throw for values with no public counterpart,
            // which is why this getter suppresses CA1065.
            get { return internalAuthenticator.PinType.ConvertFromInternal(); }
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
            // Validation is delegated as-is; the result comes straight from the internal
            // authenticator.
            return internalAuthenticator.ValidateCredentials(credential);
        }

        /// <summary> Создание учетных данных </summary>
        /// <param name="pin"> Значение PIN-кода </param>
        /// <returns> Учетные данные </returns>
        public static IAppletCredential CreateCredentials(string pin, TokenAuthType tokenAuthType = TokenAuthType.User)
        {
            // The public TokenAuthType is mapped to the internal enum before the call; the default
            // builds a user PIN credential.
            return CAPI.Adapter.PinAuthenticator.CreateCredentials(pin, tokenAuthType.ConvertToInternal());
        }

        /// <summary> Создает аутентификатор из интерфейса IAuthenticator </summary>
        /// <param name="authenticator"> Аутентификатор </param>
        /// <returns> Объект аутентификатора (PinAuthenticator) </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1023:IndexersShouldNotBeMultidimensional")]
        public static PinAuthenticator GetAuthenticator(IAuthenticator authenticator)
        {
            // The "as" cast yields null for any IAuthenticator that is not the internal PIN
            // authenticator, so a wrapper is always returned but may hold null, including when the
            // argument is null.
            return new PinAuthenticator(authenticator as CAPI.Adapter.PinAuthenticator);
        }

        #endregion
    }
}
