/*
 * Obtains the authentication data a smart-card applet needs, by asking the caller-supplied
 * callback for either a fingerprint check or a PIN, or by showing a built-in PIN dialog when no
 * callback is set. PerformAuthentication either reuses the reader session and applet given to the
 * first constructor, or opens a shared session on the reader and picks an applet matching the
 * token model and provider name. GetAuthData then selects the applet, reads its login type and
 * enrolled fingers, checks lock states and decides between the biometric path and RequestPIN. Card
 * calls are wrapped in the LockWithAppCheck, LockIfNotLocked and LockWithActTypeCheck helpers.
 */
namespace MelmeLin.CAPI.Adapter
{
    using System;
    using System.Linq;
    using log4net;
    using Aladdin.CAPI;
    using Aladdin.CAPI.Environment;
    using Aladdin.CAPI.GUI;
    using Aladdin.CAPI.SCard.PCSC;
    using MelmeLin.Common;
    using MelmeLin.Common.Bio;
    using MelmeLin.Common.Crypto;
    using MelmeLin.Common.Exceptions;
    using MelmeLin.Common.Tokens;
    using ILog = log4net.ILog;

    /// <summary>
    /// Класс двухфакторной аутентификации. Обеспечивает интегрирует апплеты с возможностью работы по ПИН-коду, биометрию и программный пин(если это позволяет апплет).
    /// </summary>
    internal class DualFactorAuthenticaton
    {
        /// <summary>
        /// Логгер.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(DualFactorAuthenticaton));

        /// <summary>
        /// Окружение TAL.
        /// </summary>
        private IEnvironment m_Environment;

        /// <summary>
        /// Активный ридер.
        /// </summary>
        private IReader m_Reader;

        /// <summary>
        /// Функция обратного вызова.
        /// </summary>
        private AuthDelegate m_AuthSessionCallback;

        /// <summary>
        /// Сессия с устройством. Если сессию передавать в контстрюктор, то будет использоваться существующая сессия.
        /// Иначе сессия открывается в методе PerformAuthentication.
        /// </summary>
        private ReaderSession m_ReaderSession;

        /// <summary>
        /// Токен.
        /// </summary>
        private IPhysicalToken m_Token;

        /// <summary>
        /// Id токена.
        /// </summary>
        private string m_TokenId;

        /// <summary>
        /// Апплет.
        /// </summary>
        private IApplet m_Applet;

        /// <summary>
        /// Имя IApplet провайдера.
        /// </summary>
        private string m_ProviderName;

        /// <summary>
        /// Интент. Если метод вызывается внутри сессии, то ее тип нужно считать из этого параметра.
        /// </summary>
        private AuthActionType m_AuthActionType;

        #region Initialize

        //----------------------------------------------------------------
        /// <summary>
        /// Конструктор класса. Если передается объект сессии, то апплет не будет повторно выбираться(апплет уже выбран).
        /// Выбор апплета идет в AppletInterfaceProvider методе CreateSession.
        /// </summary>
        /// <param name="environment"></param>
        /// <param name="readerSession"></param>
        /// <param name="tokenId"></param>
        /// <param name="applet"></param>
        /// <param name="authSessionCallback"></param>
        public DualFactorAuthenticaton(
            IEnvironment environment,
            ReaderSession readerSession,
            string tokenId,
            IApplet applet,
            AuthDelegate authSessionCallback)
        {
            // Used when a reader session with an applet is already open; PerformAuthentication
            // then skips applet detection. m_Reader, m_Token and m_ProviderName stay null, and
            // m_AuthActionType keeps its default value.
            logger.Debug("DualFactorAuthenticaton ctor with existing reader session");

            SYRERIX.Common.Helpers.CheckNull(environment, "environment");
            SYRERIX.Common.Helpers.CheckNull(readerSession, "readerSession");
            // The token id is copied into every TokenSession that is built for the callback, so an
            // empty id is rejected here.
            SYRERIX.Common.Helpers.CheckNullOrEmpty(tokenId, "token");
            SYRERIX.Common.Helpers.CheckNull(applet, "applet");
            SYRERIX.Common.Helpers.CheckNull(authSessionCallback, "authSessionCallback");

            logger.DebugFormat("ReaderName: '{0}'", readerSession.Reader.Name);
            logger.DebugFormat("AppletName: '{0}'", applet.Description.DisplayName(System.Globalization.CultureInfo.CurrentCulture));

            // Setting both m_ReaderSession and m_Applet is what makes PerformAuthentication take
            // the existing-session branch.
            m_Environment = environment;
            m_ReaderSession = readerSession;
            m_TokenId = tokenId;
            m_Applet = applet;
            m_AuthSessionCallback = authSessionCallback;
        }

        /// <summary>
        /// Конструктор класса. Апплет выбирается по имени провайдера в методе PerformAuthentication.
        /// </summary>
        /// <param name="environment"></param>
        /// <param name="reader"></param>
        /// <param name="token"></param>
        /// <param name="providerName"></param>
        /// <param name="authSessionCallback"></param>
        /// <param name="authActionType"></param>
        public DualFactorAuthenticaton(
            IEnvironment environment,
            IReader reader,
            IPhysicalToken token,
            string providerName,
            AuthDelegate authSessionCallback,
            AuthActionType authActionType = AuthActionType.Unspecified)
        {
            // Used when no session is open yet: m_ReaderSession and m_Applet stay null, so
            // PerformAuthentication opens its own session and finds the applet through
            // m_ProviderName and the token's model id.
            logger.Debug("DualFactorAuthenticaton ctor without reader session");

            SYRERIX.Common.Helpers.CheckNull(environment, "environment");
            SYRERIX.Common.Helpers.CheckNull(reader, "reader");
            SYRERIX.Common.Helpers.CheckNull(token, "token");
            SYRERIX.Common.Helpers.CheckNullOrEmpty(providerName, "providerName");
            SYRERIX.Common.Helpers.CheckNull(authSessionCallback, "authSessionCallback");

            logger.DebugFormat("ReaderName: '{0}'", reader.Name);
            logger.DebugFormat("ProviderName: '{0}'", providerName);

            m_Environment = environment;
            m_Reader = reader;
            m_Token = token;
            // The token id is taken from the token here, while the other constructor receives it
            // directly.
            m_TokenId = token.TokenId;
            m_ProviderName = providerName;
            m_AuthSessionCallback = authSessionCallback;
            // Only this constructor sets the action type, which later chooses New instead of
            // Existing credential input for a PIN change on the PIV applet.
            m_AuthActionType = authActionType;
        }

        #endregion

        #region Public

        //----------------------------------------------------------------
        /// <summary>
        /// Выполнить аутентификацию апплета.используемых интерфейсов(биометрии или пин-кода)
        /// </summary>
        /// <param name="info"></param>
        /// <param name="function"></param>
        /// <returns></returns>
        public object PerformAuthentication(
            ContainerInfo info,
            PasswordFunction function)
        {
            // Returns whatever the chosen path produces: the callback result's Data or the PIN
            // dialog's return value. Entry and exit are logged in a finally block, so the exit
            // line also appears when an exception is thrown.
            logger.Debug("PerformAuthentication >>>");

            // Logging only; a null info is still passed on, and later code falls back to an empty
            // name for it.
            if (info != null && info.UniqueName != null)
            {
                logger.DebugFormat("Container name: '{0}'", info.UniqueName);
            }
            else
            {
                logger.Debug("ContainerInfo is null");
            }

            try
            {
                // True only for objects built with the first constructor; the reused session is
                // not disposed here.
                if (m_ReaderSession != null && m_Applet != null)
                {
                    logger.Debug("Use existing reader session");
                    return GetAuthData(m_ReaderSession, m_Applet, info, function);
                }

                logger.Debug("Open reader session");
                // The session is opened in shared mode with the T0/T1 protocol, and the using
                // block disposes it after GetAuthData returns or throws, so the auth data is fully
                // obtained while the session is open.
                using (var rdrSession = (m_Reader as Reader).CreateSession(ReaderMode.Shared, CardProtocol.T0T1))
                {
                    logger.DebugFormat("Detect applet by provider '{0}'", m_ProviderName);

                    IApplet applet = null;

                    try
                    {
                        var environment = m_Environment as TALEnvironment;
                        // The token's ModelId string is parsed as a Guid and matched against the
                        // environment's supported token models; the matching model lists the
                        // applets installed on that kind of token.
                        var tokenModel = environment.TokenModels.SupportedTokenModels().FirstOrDefault(i => i.Id() == Guid.Parse(m_Token.ModelId));
                        var metadataApplets = tokenModel.InstalledApplets();

                        // Keeps only providers that support at least one installed applet id, then
                        // gathers every applet those providers report on the open session into one
                        // array.
                        var appletProviders = environment.AppletProviders
                            .Where(i => i.SupportedApplets.Any(j => metadataApplets.Any(k => k.Id == j.Id)))
                            .SelectMany(i => i.GetSCardApplets(rdrSession))
                            .ToArray();

                        // The token services pick one applet from the candidates, using the
                        // provider name given to the constructor.
                        applet = ((ITokenEnvironment)m_Environment).TokenServices.SelectPriorityApplet(appletProviders, m_ProviderName);
                    }
                    catch (ObjectNotFoundException ex)
                    {
                        // A lookup failure while detecting the applet is reported as an
                        // incorrectly plugged token, with the original exception kept as the inner
                        // one.
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_TOKEN_INCORRECT_PLUGGED, ex);
                    }

                    logger.DebugFormat("Applet type: '{0}'", applet != null ? applet.Description.DisplayName(null) : "Null");

                    // The selected applet may be null here; the log above accepts that, and a
                    // missing applet is reported like a wrongly plugged token.
                    if (applet == null)
                    {
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_TOKEN_INCORRECT_PLUGGED);
                    }

                    // From here both constructors share the same logic, differing only in which
                    // session and applet they pass.
                    return GetAuthData(rdrSession, applet, info, function);
                }
            }
            finally
            {
                logger.Debug("PerformAuthentication <<<");
            }
        }

        //----------------------------------------------------------------
        /// <summary>
        /// Метод выполняет аутентификацию по ПИН-коду или биометрии.
        /// Если апплет имеет биометрический сервис, то аутентификация выполняется по биометрии (При этом предварительно пользователь выполняет вход в токен по пин-коду).
        /// Если апплет не имеет биометрического сервиса, то аутентификация по ПИН-коду.
        /// </summary>
        private object GetAuthData(ReaderSession rdrSession, IApplet applet, ContainerInfo info, PasswordFunction function)
        {
            logger.Debug("GetAuthData >>>");

            try
            {
                // Every applet must expose an info service, because PIN and biometric lock states
                // are read from it.
                IAppletInfo appletInfo = TokenService.GetInfoService(applet);

                if (appletInfo == null)
                {
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_INFO_SERVICE, applet.Description.Id);
                }

                // The applet is selected before any other service is used; a wrong applet surfaces
                // here as an exception before any credential is requested.
                new LockWithAppCheck(logger, rdrSession, applet.Description).PerformFunc(
                    () =>
                    {
                        // Если выбран не тот апплет, то здесь произойдет ErrorException.
                        ((IAppletService)appletInfo).Select();
                    });

                // Whether the applet offers the biometric service decides the whole flow: without
                // it only the PIN path below is used.
                IAppletBio bioService = applet.GetAppletService(typeof(IAppletBio)) as IAppletBio;
                logger.DebugFormat("Applet has IAppletBio service: '{0}'", bioService != null);

                if (bioService != null)
                {
                    enumAuthType loginType = enumAuthType.AuthTypeUnknown;

                    // The bio service is selected before its login type is read; loginType keeps
                    // AuthTypeUnknown if the call does not set it, which leads to the
                    // unknown-auth-type error.
                    new LockIfNotLocked(logger, rdrSession).PerformFunc(
                        () =>
                        {
                            ((IAppletService)bioService).Select();
                            loginType = bioService.getLoginType();
                        });

                    logger.DebugFormat("IAppletBio->LoginType: '{0}'", loginType);

                    // The three BIO variants share the biometric path; plain PIN goes straight to
                    // RequestPIN; unknown and other values throw.
                    switch (loginType)
                    {
                        case enumAuthType.AuthTypeBIO:
                        case enumAuthType.AuthTypeBIOandPIN:
                        case enumAuthType.AuthTypeBIOorPIN:
                            //------------------------------------------------
                            if (m_AuthSessionCallback == null)
                            {
                                // The biometric path depends on the callback to run the
                                // fingerprint check, so it fails here instead of falling back to a
                                // dialog.
                                throw new CAPIAdapterException("Bio auth callback is not set");
                            }

                            //------------------------------------------------
                            AuthFactorType type = AuthFactorType.Unknown;

                            IFinger[] enrolledFingers = null;

                            // Only the presence and count of enrolled fingers matter here; the
                            // fingers are read again later when building their public data.
                            new LockIfNotLocked(logger, rdrSession).PerformFunc(
                                () =>
                                {
                                    enrolledFingers = bioService.getEnrolledFingers();
                                });

                            // A null or empty finger list means no templates are stored on the
                            // card.
                            if (enrolledFingers == null || enrolledFingers.Length == 0)
                            {
                                logger.Debug("Fingers aren't enrolled at SmartCard.");

                                // Only the BIO-or-PIN mode can fall back to the PIN when no
                                // fingers are enrolled; BIO-only and BIO-and-PIN modes end with
                                // the no-enrolled-fingers error below.
                                if (loginType == enumAuthType.AuthTypeBIOorPIN)
                                {
                                    //  BIO или PIN с отсутствием отпечатков пальцев в токене.
                                    //  Если отпечатки в токене не обнаружены,
                                    //  то вся сессия свалится на траекторию аутентификации через PIN,
                                    //  чтобы можно было работать с точкой входа (MK-138213).
                                    new LockWithAppCheck(logger, rdrSession, applet.Description).PerformFunc(
                                        () =>
                                        {
                                            CheckUserPinIsLock(appletInfo, true);
                                        });

                                    // The PIN lock check above throws first, so a locked PIN never
                                    // reaches the PIN request.
                                    return RequestPIN(rdrSession, applet, info, function);
                                }

                                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_ENROLLED_FINGERS);
                            }

                            logger.DebugFormat("Fingers are enrolled at SmartCard. Fingers count: '{0}'", enrolledFingers.Length);

                            bool IsLocked;

                            // Each of the three branches below fixes the factor type passed to the
                            // BioAuthenticator or leaves for the PIN path.
                            if (loginType == enumAuthType.AuthTypeBIO)
                            {
                                //  BIO only аутентификация.
                                new LockWithAppCheck(logger, rdrSession, applet.Description).PerformFunc(
                                    () =>
                                    {
                                        CheckUserBioIsLock(appletInfo, true);
                                    });

                                // The factor type is derived from the login type by ServiceBase.
                                type = ServiceBase.GetAuthFactorType(loginType);
                            }
                            else if (loginType == enumAuthType.AuthTypeBIOandPIN)
                            {
                                //  PIN-протектед с отпечатками пальцев в токене.
                                //  Проверяем пины и пальцы на блокировку, если заблокированы, то бросаем исключение.
                                new LockWithAppCheck(logger, rdrSession, applet.Description).PerformFunc(
                                    () =>
                                    {
                                        // Both checks throw, so a lock on either factor stops the
                                        // BIO-and-PIN flow before the callback runs.
                                        CheckUserPinIsLock(appletInfo, true);
                                        CheckUserBioIsLock(appletInfo, true);
                                    });

                                type = ServiceBase.GetAuthFactorType(loginType);
                            }
                            else
                            {
                                //  BIO или PIN аутентификация.
                                bool pinIsLock = false;
                                bool bioIsLock = false;

                                new LockWithAppCheck(logger, rdrSession, applet.Description).PerformFunc(
                                    () =>
                                    {
                                        // Called with throwException false, so both lock states
                                        // are only read and the decision is made below.
                                        pinIsLock = CheckUserPinIsLock(appletInfo, false);
                                        bioIsLock = CheckUserBioIsLock(appletInfo, false);
                                    });

                                // Example: PIN locked and BIO locked gives the user-auth-locked
                                // error; PIN free and BIO free gives PinOrBio; PIN locked and BIO
                                // free gives Bio; PIN free and BIO locked goes to the PIN request.
                                if (pinIsLock && bioIsLock)
                                {
                                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_USER_AUTH_IS_LOCKED);
                                }

                                if (!pinIsLock && !bioIsLock)
                                {
                                    type = AuthFactorType.PinOrBio;
                                    logger.DebugFormat("AuthFactorType: '{0}'", type);
                                }
                                else if (!bioIsLock)
                                {
                                    // Reached only when the PIN is locked but biometrics are not,
                                    // so only fingerprints are offered.
                                    type = AuthFactorType.Bio;
                                    logger.DebugFormat("AuthFactorType: '{0}'", type);
                                }
                                else if (!pinIsLock)
                                {
                                    // Biometrics are locked but the PIN is not, so this mode falls
                                    // back to the PIN path.
                                    logger.DebugFormat("Request PIN because BIO factor is locked");
                                    return RequestPIN(rdrSession, applet, info, function);
                                }
                            }

                            //------------------------------------------------
                            IFingerData[] fingersData = null;
                            IFingerInfo[] fingersInfo = null;

                            new LockIfNotLocked(logger, rdrSession).PerformFunc(
                                () =>
                                {
                                    // Each enrolled finger is turned into its public biometric
                                    // data, and each data item is wrapped in a Bio.FingerInfo, so
                                    // both arrays have one entry per enrolled finger in the same
                                    // order.
                                    fingersData = bioService.getEnrolledFingers().Select(bioService.getPublicBioData).ToArray();
                                    fingersInfo = fingersData.Select(
                                        data =>
                                        {
                                            return new Bio.FingerInfo(data);
                                        }).ToArray();
                                });

                            // The container's unique name, or an empty string when info is null,
                            // is passed to the callback as its first argument.
                            string readerName = info != null ? info.UniqueName : string.Empty;

                            // The authenticator carries the bio service, the password function,
                            // the finger list and the chosen factor type; the callback uses it to
                            // run the check.
                            BioAuthenticator bioAuthenticator = new BioAuthenticator(bioService, function, fingersInfo, type);

                            // The session lock state is read and logged before the callback runs.
                            IsLocked = rdrSession.IsLocked();
                            logger.DebugFormat("OriginalIsLocked value: '{0}'", IsLocked);

                            //------------------------------------------------
                            IAuthResult authResult = null;

                            // The callback was already checked at the start of this branch, so
                            // authResult is set whenever the lambda runs.
                            if (m_AuthSessionCallback != null)
                            {
                                new LockWithActTypeCheck(logger, rdrSession, applet.Description, m_AuthActionType).PerformFunc(
                                    () =>
                                    {

                                        //   Открываем новую сессию, чтобы обновить кэш.
                                        //   В тесте 'Проверка наличия шаблонов в токене при ошибке идентификации.'
                                        //   Если заблокировать карту, приложить пальцы, то получим кол-во удачных попыток с количеством отпечатков в токене (бывает 5, а должно быть 3 (MK-140889)).
                                        //   Аналогично в тесте 'Проверка реагирования иерархии сервисов в Windows на заблокированную сессию с картой. Отказ от запроса ПИН-кода при заблокированной сессии'.

                                        TokenSession tokenSession = new TokenSession(rdrSession, m_TokenId, applet);

                                        // The callback receives the name, a new TokenSession for
                                        // this session, token id and applet, the applet id as an
                                        // upper-case string, and the bio authenticator.
                                        authResult = m_AuthSessionCallback(
                                            readerName,
                                            tokenSession,
                                            applet.Description.Id.ToString().ToUpper(),
                                            bioAuthenticator);
                                    });
                            }

                            //------------------------------------------------
                            if (authResult == null)
                            {
                                // A callback that returns no result is turned into an exception
                                // rather than a null return.
                                throw new NullReferenceException("Auth callback result is null");
                            }

                            // Only the Data of the callback result is returned to
                            // PerformAuthentication's caller.
                            return authResult.Data;

                        case enumAuthType.AuthTypePIN:
                            // Plain PIN mode: a locked PIN throws before the PIN request.
                            new LockWithAppCheck(logger, rdrSession, applet.Description).PerformFunc(
                                () =>
                                {
                                    CheckUserPinIsLock(appletInfo, true);
                                });

                            return RequestPIN(rdrSession, applet, info, function);

                        case enumAuthType.AuthTypeUnknown:
                            // An applet that reports an unknown login type cannot be
                            // authenticated, so it is rejected with its own error code.
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_UNKNOWN_AUTH_TYPE);

                        default:
                            // Any other enum value is rejected with a message that includes the
                            // value.
                            throw new CAPIAdapterException(string.Format("Неподдерживаемое значение enumAuthType: {0}", loginType));
                    }
                }
                else // Апплеты ГОСТ не имеют биометрии.
                {
                    // Without the bio service, the flow is the same as the plain PIN case: check
                    // the PIN lock, then request the PIN.
                    new LockWithAppCheck(logger, rdrSession, applet.Description).PerformFunc(
                        () =>
                        {
                            CheckUserPinIsLock(appletInfo, true);
                        });

                    return RequestPIN(rdrSession, applet, info, function);
                }
            }
            finally
            {
                logger.Debug("GetAuthData <<<");
            }
        }

        //----------------------------------------------------------------
        /// <summary>
        /// Вернуть true если пин-код приложения заблокирован.
        /// </summary>
        private bool CheckUserPinIsLock(IAppletInfo appletInfo, bool throwException = true)
        {
            // The info service returns a nullable flag; null means the lock state is not known.
            bool? isLock = appletInfo.UserIsLocked();
            logger.DebugFormat("UserPin is locked: '{0}'", isLock);

            // Example: true with throwException set throws the PIN-locked error; true without it
            // returns true; false returns false; null also returns false, so an unknown state
            // counts as unlocked.
            if (isLock != null)
            {
                if ((isLock == true) && throwException)
                {
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_USER_PIN_IS_LOCKED);
                }

                // Reached only with false, or with true when throwException is false.
                return (bool)isLock;
            }

            return false;
        }

        //----------------------------------------------------------------
        /// <summary>
        /// Вернуть true если биометрия заблокированная.
        /// </summary>
        private bool CheckUserBioIsLock(IAppletInfo appletInfo, bool throwException = true)
        {
            // Same rules as CheckUserPinIsLock, but for the biometric factor and its own error
            // code; null again counts as unlocked.
            bool? isLock = appletInfo.UserBioIsLocked();
            logger.DebugFormat("UserBIO is locked: '{0}'", isLock);

            if (isLock != null)
            {
                if ((isLock == true) && throwException)
                {
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_USER_BIO_IS_LOCKED);
                }

                return (bool)isLock;
            }

            return false;
        }

        //----------------------------------------------------------------
        private TokenAuthTypeExt ConvertToTokenAuthTypeExt(TAuthType value)
        {
            // Maps each of the five TAuthType values onto the TokenAuthTypeExt value with the
            // matching name; NotDefined maps to Undefine.
            switch (value)
            {
                case TAuthType.NotDefined: { return TokenAuthTypeExt.Undefine; }
                case TAuthType.User: { return TokenAuthTypeExt.User; }
                case TAuthType.Admin: { return TokenAuthTypeExt.Admin; }
                case TAuthType.PUK: { return TokenAuthTypeExt.PUK; }
                case TAuthType.DSPIN: { return TokenAuthTypeExt.DSPIN; }
            }

            // Any value outside the five handled cases ends in an ArgumentException.
            throw new ArgumentException();
        }

        //----------------------------------------------------------------
        /// <summary>
        /// Запрос ПИН-кода.
        /// </summary>
        /// <param name="rdrSession"></param>
        /// <param name="applet"></param>
        /// <param name="info"></param>
        /// <param name="function"></param>
        /// <returns></returns>
        protected object RequestPIN(
            ReaderSession rdrSession,
            IApplet applet,
            ContainerInfo info,
            PasswordFunction function)
        {
            logger.Debug("RequestPIN >>>");

            rdrSession.IsLocked();

            try
            {
                // Like the biometric path, the callback receives the container's unique name, or
                // an empty string when info is null.
                string readerName = info != null ? info.UniqueName : string.Empty;
                IAuthResult authResult = null;

                if (m_AuthSessionCallback != null)
                {
                    logger.Debug("Use auth session callback");

                    // Открываем новую сессию, чтобы обновить кэш.
                    // В тесте 'Windows Hello для бизнеса. Процесс создания учетной записи. Создание ПИН-кода с разрешенными специальными символами.'
                    // после перевода карты в заблокированное состояние в процессе создания перестанет реагировать кнопка Создать.
                    // Также в тесте 'Использование токена с учетной записью на устройстве со старой ОС. Windows Hello для бизнеса. Проверка разблокировки Smart-карты апплета PIV на устройстве со старой ОС'.

                    TokenSession tokenSession = new TokenSession(rdrSession, m_TokenId, applet);
                    // Defaults for every applet except the one matched below: an existing
                    // credential, token scope and no object name.
                    CredentialInputType inputType = CredentialInputType.Existing;
                    AuthScope scope = AuthScope.Token;
                    string authObjectName = string.Empty;

                    logger.DebugFormat("AuthActionType: '{0}'", m_AuthActionType);

                    // The fixed applet id marked PIV in the code is compared case-insensitively
                    // with the applet's id string.
                    if (applet.Description.Id.ToString().Equals("40BAE017-D859-43AA-95D9-8D7D77A03EEF", StringComparison.InvariantCultureIgnoreCase)) //  PIV
                    {
                        // Для PIV аутентификация выполняется в рамках контейнера.
                        scope = AuthScope.Container;
                        // For PIV the authentication object is the container, identified by
                        // info.Name when it is present and not empty.
                        if (info != null && !string.IsNullOrEmpty(info.Name))
                            authObjectName = info.Name;

                        // A PIN change on this applet asks the callback for a new credential
                        // instead of the existing one.
                        if (m_AuthActionType == AuthActionType.ChangePIN)
                        {
                            inputType = CredentialInputType.New;
                        }
                    }

                    new LockWithActTypeCheck(logger, rdrSession, applet.Description, m_AuthActionType).PerformFunc(
                        () =>
                        {
                            // The PinAuthenticator receives the password function, input type,
                            // scope, object name and the auth type required by the container,
                            // converted to TokenAuthTypeExt, or Undefine when info is null.
                            authResult = m_AuthSessionCallback(
                                readerName,
                                tokenSession,
                                applet.Description.Id.ToString().ToUpper(),
                                new PinAuthenticator(function, inputType, scope, authObjectName, info != null ? ConvertToTokenAuthTypeExt(info.AuthenticationRequired) : TokenAuthTypeExt.Undefine));
                        });
                }
                else
                {
                    // With no callback, the built-in dialog's return value is returned directly
                    // and the null-result check below is skipped.
                    logger.Debug("Use native pin-dialog");

                    // Вызываем диалог ввода PIN кода
                    return PinDialog.Show(info, function);
                }

                // Only the callback path reaches this check; a missing result becomes an
                // exception.
                if (authResult == null)
                {
                    throw new NullReferenceException("AuthCallback result is null");
                }

                // As in the biometric path, only the Data of the callback result is returned to
                // the caller.
                return authResult.Data;
            }
            finally
            {
                logger.Debug("RequestPIN <<<");
            }
        }

        #endregion
    }
}
