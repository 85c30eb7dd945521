using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using SYRERIX.Common;
using SYRERIX.Common.Tracing;

using log4net;

using Aladdin.CAPI;
using Aladdin.CAPI.Environment;
using Aladdin.CAPI.SCard.PCSC;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using MelmeLin.Cryptography;
using MelmeLin.CryptoCore.Model;
using MelmeLin.CryptoCore.Utils;

using IProvider = MelmeLin.Common.Tokens.IProvider;
using ITokenModel = MelmeLin.Common.Tokens.ITokenModel;
using ILog = log4net.ILog;
using Helpers = MelmeLin.Common.Helpers;

namespace MelmeLin.CryptoCore
{
    /// <summary> Сервис для работы с токенами и приложениями. </summary>
    [Trace]
    public class TokenService : ITokenService2 
    {
        #region Constants

        /// <summary>
        /// Reader name prefix kept as a literal; it is internal so other classes in this assembly
        /// can match reader names against it.
        /// </summary>
        internal const string cRutokenReaderPrefix = @"Belromex";

        private const string cSoPinFormatParam = "soPIN";

        #endregion

        #region Fields

        private static readonly ILog logger = LogManager.GetLogger(typeof(TokenService));
        private static readonly object _locker = new object();
        private static readonly object cr_locker = new object();

        private OnResponse m_ResponseHandler;

        #endregion

        #region Constructors

        /// <summary> Конструктор по умолчанию </summary>
        public TokenService()
        {
            // Every operation is delegated to this internal service, created once per instance;
            // the field is readonly so the event accessors' null checks always pass after
            // construction.
            internalTokenService = new CAPI.Adapter.TokenService();
        }

        #endregion

        #region Events

        /// <summary> Событие запроса учетных данных. </summary>
        public event CredentialsDelegate OnCredentialsPresent;

        /// <summary> Событие запроса учетных данных. </summary>
        public event AuthDelegate OnAuthRequired
        {
            // Handlers are attached to the internal service rather than stored here, so they fire
            // for authentication requests raised inside it.
            add
            {
                if (internalTokenService != null)
                {
                    internalTokenService.OnAuthRequired += value;
                }
            }
            remove
            {
                if (internalTokenService != null)
                {
                    internalTokenService.OnAuthRequired -= value;
                }
            }
        }

        #endregion

        #region Fields

        private readonly DateTime cUnspecifiedDate = new DateTime(0, DateTimeKind.Utc);

        // ReSharper disable once InconsistentNaming
        private readonly CAPI.Adapter.TokenService internalTokenService;

        #endregion

        #region Properties

        /// <summary> Конструктор шаблонов. </summary>
        public ITemplateBuilder TemplateBuilder
        {
            get { return internalTokenService.TemplateBuilder; }
        }

        #endregion // Properties

        #region Methods

        /// <summary> Перечисление считывателей отпечатков. </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IFingerPrintReader[] EnumerateFingerPrintReaders()
        {
            return internalTokenService.EnumerateFingerPrintReaders();
        }

        /// <summary> Получение списка подключенных устройств </summary>
        /// <param name="includeUnknownModels"> Необходимо ли включать неизвестные модели </param>
        /// <returns> Список токенов </returns>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public IPhysicalToken[] GetConnectedTokens(bool includeUnknownModels = false)
        {
            // Models are keyed by Id; ToDictionary throws on duplicate Ids, and the lookup below
            // throws KeyNotFoundException for a token whose ModelId has no model.
            var tokenModels = internalTokenService.GetTokenModels().ToDictionary(m => m.Id);

            var connectedTokens = internalTokenService.GetConnectedTokens(includeUnknownModels)
                .Select(t => new PhysicalToken(t, tokenModels[t.ModelId]))
                .ToArray();

            // Card readers are reported through the connected token list and filtered out here;
            // GetConnectedCardReaders returns exactly the complementary set.
            var res = connectedTokens.Where(t => !CardReader.IsCardReader(t)).ToArray();

            return res;
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public IPhysicalToken[] GetConnectedCardReaders()
        {
            var tokenModels = internalTokenService.GetTokenModels().ToDictionary(m => m.Id);

            // Called without the flag, so only the internal default for unknown models applies to
            // readers.
            var connectedTokens = internalTokenService.GetConnectedTokens()
                .Select(t => new PhysicalToken(t, tokenModels[t.ModelId]))
                .ToArray();

            var res = connectedTokens.Where(CardReader.IsCardReader).ToArray();

            return res;
        }

        /// <summary> Получить список доступных апплетов на токене. </summary>
        /// <param name="session">Сессия с токеном</param>
        /// <returns> Список апплетов. </returns>
        public ITokenApplet[] GetTokenApplets(ITokenSession session)
        {
            var res = internalTokenService.GetTokenApplets(session).Select(x => new TokenApplet(x)).ToArray();
            return res;
        }

        /// <summary> Возвращает список апплетов. </summary>
        /// <param name="environment"> Окружение. </param>
        /// <param name="rdrSession"> Сессия ридера. </param>
        /// <returns>Список апплетов. </returns>
        public ITokenApplet[] GetTokenApplets(IEnvironment environment, ReaderSession rdrSession)
        {
            var res = internalTokenService.GetTokenApplets(environment, rdrSession).Select(x => new TokenApplet(x)).ToArray();
            return res;
        }

        /// <summary> Перечисляет объекты данных. </summary>
        /// <param name="token"> Токен. </param>
        /// <param name="appletId">Апплет.</param>
        /// <param name="search"> Параметры поиска. </param>
        /// <returns> Подходящие объекты данных. </returns>
        public TokenDataObject[] EnumerateDataObjects(IPhysicalToken token, string appletId, TokenDataObjectSearch search)
        {
            return internalTokenService.EnumerateDataObjects(token, appletId, search);
        }

        /// <summary> Создаёт объект данных. </summary>
        /// <param name="token"> Токен. </param>
        /// <param name="appletId">Апплет</param>
        /// <param name="application"> Связанное приложение или 0. </param>
        /// <param name="label"> Расширенное описание. </param>
        /// <param name="value"> Значение. </param>
        /// <param name="private"> Является только для записи. </param>
        /// <param name="modifiable"> Может изменяться. </param>
        /// <param name="tokenPersistence"> Сохраняется в токене. </param>
        /// <returns> Объект данных. </returns>
        public TokenDataObject CreateDataObject(IPhysicalToken token, string appletId, string application, string label,
            byte[] value, bool @private, bool modifiable, bool tokenPersistence)
        {
            return internalTokenService.CreateDataObject(token, appletId, application, label, value, @private, modifiable, tokenPersistence);
        }

        /// <summary> Удаляет объекты данных. </summary>
        /// <param name="token"> Токен. </param>
        /// <param name="appletId">Апплет</param>
        /// <param name="search"> Фильтр. </param>
        public void DeleteDataObject(IPhysicalToken token, string appletId, TokenDataObjectSearch search)
        {
            internalTokenService.DeleteDataObject(token, appletId, search);
        }

        /// <summary> Модифицированный объект данных. </summary>
        /// <param name="token"> Токен. </param>
        /// <param name="appletId">Апплет</param>
        /// <param name="search"> Фильтр. </param>
        /// <param name="newValue"> Новые данные путем модификации текущих. </param>
        /// <returns> Измененный объект данных. </returns>
        public TokenDataObject ModifyDataObject(IPhysicalToken token, string appletId, TokenDataObjectSearch search, byte[] newValue)
        {
            return internalTokenService.ModifyDataObject(token, appletId, search, newValue);
        }

        /// <summary> Получить список типов апплетов с поддержкой входа в домен. </summary>
        /// <returns> Список типов апплетов с поддержкой входа в домен </returns>
        public IAppletType[] GetSecurLogonSupportedApplets()
        {
            return internalTokenService.GetSecurLogonSupportedApplets();
        }

        /// <summary> Получить приоритетный апплет с доступом на запись для токена. </summary>
        /// <param name="token"> Токен </param>
        /// <returns> Апплет </returns>
        public ITokenApplet GetSecurLogonPriorityApplet(IPhysicalToken token)
        {
            return internalTokenService.GetSecurLogonPriorityApplet(token);
        }

        /// <summary> Получить профали входа в домен с токена. </summary>
        /// <param name="token"> Токен </param>
        /// <param name="includePrivateData"> Возвращать ли приватные данные </param>
        /// <param name="appletId"> IdD аплета</param>
        /// <returns> Найденные профаили </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public TokenSecurLogonProfile[] EnumerateSecurLogonObject(IPhysicalToken token, bool includePrivateData = false, string appletId = null)
        {
            return internalTokenService.EnumerateSecurLogonObject(token, includePrivateData, appletId);
        }

        /// <summary> Создать профиль входа в домен </summary>
        /// <param name="token"> Токен для записи </param>
        /// <param name="sid"> Идентификатор  </param>
        /// <param name="userName"> Имя пользователя </param>
        /// <param name="domain"> Домен </param>
        /// <param name="isDefault"> Флаг основного профиля </param>
        /// <param name="profileType"> Тип профиля входа в домен </param>
        /// <param name="encryptPassword"> Зашифрованная пара имя - пароль для входа в домен </param>
        /// <param name="appletId">IdD аплета</param>
        /// <returns> Созданный профиль </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public TokenSecurLogonProfile CreateSecurLogonObject(IPhysicalToken token, string sid, string userName, string domain, bool isDefault, int profileType,
            byte[] encryptPassword, string appletId = null)
        {
            return internalTokenService.CreateSecurLogonObject(token, sid, userName, domain, isDefault, profileType, encryptPassword, appletId);
        }

        /// <summary> Обновить профиль входа в домен </summary>
        /// <param name="token"> Токен для записи </param>
        /// <param name="tokenSecurLogonProfile"> Входа в домен </param>
        /// <param name="appletId">IdD аплета</param>
        /// <returns> Обновленный профиль </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public TokenSecurLogonProfile UpdateSecurLogonObject(IPhysicalToken token, TokenSecurLogonProfile tokenSecurLogonProfile, string appletId = null)
        {
            return internalTokenService.UpdateSecurLogonObject(token, tokenSecurLogonProfile, appletId);
        }

        /// <summary> Удалить профиль входа в домен </summary>
        /// <param name="token"> Токен для записи </param>
        /// <param name="tokenSecurLogonProfile"> Входа в домен </param>
        /// <param name="appletId">IdD аплета</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void DeleteSecurLogonObject(IPhysicalToken token, TokenSecurLogonProfile tokenSecurLogonProfile, string appletId = null)
        {
            internalTokenService.DeleteSecurLogonObject(token, tokenSecurLogonProfile, appletId);
        }

        /// <summary> Получить список доступных провайдеров для апплета. </summary>
        /// <param name="appletId">Идентификатор апплета.</param>
        /// <returns> Список доступных провайдеров для апплета. </returns>
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "1#"), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public IProvider[] GetAvailableProviders(string appletId)
        {
            // These four applet Ids are compared as exact strings, so different casing or braces
            // bypass the check and reach the internal service.
            if (appletId == "560912AB-431C-7069-07E4-7838EE15FA53" || appletId == "22111280-221C-2269-77E1-4538EE15FAAA"
                || appletId == "12111267-AA1C-1269-77E1-2238EE15FABC" || appletId == "91111219-661C-AA53-3BE1-3B38EE15FA69")
            {
                // Для этих апплетов провайдеры не поддерживаются.
                return new IProvider[0];
            }

            // Any other Id is passed through unchanged to the internal service.
            return internalTokenService.GetAvailableProviders(appletId);
        }

        /// <summary> Получить список поддерживаемых апплетов. </summary>
        /// <returns> Список поддерживаемых апплетов. </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public IAppletType[] GetSupportedApplets()
        {
            // ToList().ToArray() returns a fresh array, so callers can change it without touching
            // internal state.
            return internalTokenService.GetSupportedApplets().ToList().ToArray();
        }

        /// <summary> Получает идентификатор высшего по приоритету апплета для указанного провайдера. </summary>
        /// <param name="appletIds"> Список идентификаторов апплетов. </param>
        /// <param name="providerName"> Название провайдера. </param>
        /// <returns> Идентификатор высшего по приоритету апплета. </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods"), SuppressMessage("Microsoft.Design", "CA1306:SetLocaleForDataTypes", MessageId = "System.String.Equals(System.String,System.StringComparison)")]
        public string GetPriorityApplet(string[] appletIds, string providerName)
        {
            string winnerAppletId = null;
            // Lower number means higher priority; starting at int.MaxValue lets the first
            // supporting applet win.
            var winnerPriority = int.MaxValue;

            // Throws NullReferenceException for a null array; an empty array or no applet
            // supporting the provider yields null.
            foreach (var appletId in appletIds)
            {
                // Provider names match case-insensitively, e.g. "ABC" equals "abc".
                var isProviderSupported =
                    GetAvailableProviders(appletId).Any(p => p.Name.Equals(providerName, StringComparison.InvariantCultureIgnoreCase));

                if (!isProviderSupported)
                {
                    continue;
                }

                // new Guid throws FormatException for an Id that is not a valid GUID string, but
                // only after the provider check passed.
                var priority = TALEnvironment.Instance.GetAppletPriority(new Guid(appletId), providerName);

                // Strict comparison keeps the earlier applet on equal priority, so input order
                // breaks ties.
                if (priority < winnerPriority)
                {
                    winnerAppletId = appletId;
                    winnerPriority = priority;
                }
            }

            return winnerAppletId;
        }

        /// <summary> Получить список моделей токенов </summary>
        /// <returns> Список моделей токенов </returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public ITokenModel[] GetTokenModels()
        {
            return internalTokenService.GetTokenModels().ToList().ToArray();
        }

        public void EnrollFingerprints(ITokenSession session, IEnrollTemplate[] templates)
        {
            internalTokenService.EnrollFingerprints(session, templates);
        }

        /// <summary> Выполняет инициализацию апплета на устройстве. </summary>
        /// <param name="tokenId">Идентификатор токена.</param>
        /// <param name="appletId">Идентификатор апплета.</param>
        /// <param name="initParams"> Параметры инициализации. </param>
        /// <remarks> Устройство должно быть подключено. </remarks>
        public void InitApplet(string tokenId, string appletId, IAppletInitParam[] initParams)
        {
            // Arguments are checked here before any token access so bad input fails without
            // touching the device.
            Helpers.CheckNullOrEmpty(tokenId, "TokenId");
            Helpers.CheckNullOrEmpty(appletId, "AppletId");
            Helpers.CheckNull(initParams, "InitParams");

            internalTokenService.InitApplet(tokenId, appletId, initParams);
        }

        /// <summary> Асинхронно выполняет инициализацию апплета на устройстве. </summary>
        /// <param name="tokenId">Идентификатор токена.</param>
        /// <param name="appletId">Идентификатор апплета.</param>
        /// <param name="initParams"> Параметры инициализации. </param>
        /// <param name="progressCallback"> Этот делегат будет вызван по окончанию инициализации.
        /// IsCompleted = true, если успешно.
        /// IsCompleted = false и текст ошибки, если неудача. </param>
        /// <remarks> Устройство должно быть подключено. </remarks>
        public void InitAppletAsync(string tokenId, string appletId, IAppletInitParam[] initParams, Action<bool, string> progressCallback)
        {
            // Same checks as the synchronous version plus the callback, which reports success or
            // an error text when initialisation ends.
            Helpers.CheckNullOrEmpty(tokenId, "Tokenid");
            Helpers.CheckNullOrEmpty(appletId, "AppletId");
            Helpers.CheckNull(initParams, "InitParams");
            Helpers.CheckNull(progressCallback, "ProgressCallback");

            internalTokenService.InitAppletAsync(tokenId, appletId, initParams, progressCallback);
        }

        /// <summary> Возвращает значение блокировки апплета. </summary>
        /// <param name="tokenId">Идентификатор токена.</param>
        /// <param name="appletId">Идентификатор апплета.</param>
        /// <returns> true - апплет заблокирован, иначе false. </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public bool IsTokenLocked(string tokenId, string appletId)
        {
            Helpers.CheckNullOrEmpty(tokenId, "TokenId");
            Helpers.CheckNullOrEmpty(appletId, "AppletId");

            return internalTokenService.IsTokenLocked(tokenId, appletId);
        }

        /// <summary> Открыть базовую сессию токена выбранного апплета. </summary>
        /// <param name="tokenId"> Идентификатор токена. </param>
        /// <param name="appletId"> Ссылка на апплет. </param>
        /// <returns> Сессия - TokenSession </returns>
        public ITokenSession OpenSession(string tokenId, string appletId)
        {
            return internalTokenService.OpenSession(tokenId, appletId);
        }

        /// <summary> Открывает сессию пользователя. </summary>
        /// <param name="session"> Сессия токена. </param>
        /// <param name="userPin"> PIN-код пользователя. </param>
        /// <returns> Сессия пользователя - TokenUserSession </returns>
        public ITokenSession OpenUserSession(ITokenSession session, string userPin)
        {
            return internalTokenService.OpenUserSession(session, userPin);
        }

        /// <summary> Открыть сессию пользователя. </summary>
        /// <param name="tokenId"> Идентификатор токена. </param>
        /// <param name="appletId"> Ссылка на апплет. </param>
        /// <param name="userPin"> PIN-код пользователя. </param>
        /// <returns> Сессия пользователя - TokenUserSession </returns>
        public ITokenSession OpenUserSession(string tokenId, string appletId, string userPin)
        {
            var session = internalTokenService.OpenUserSession(tokenId, appletId, userPin);

            // The event fires only after the session opened, so a failed PIN check raises no
            // credentials.
            if (OnCredentialsPresent != null)
            {
                // The credential is always built as a user PIN, matching the TokenAuthType passed
                // to the event.
                var credentials = PinAuthenticator.CreateCredentials(userPin);
                OnCredentialsPresent(tokenId, appletId, TokenAuthType.User, credentials);
            }

            return session;
        }

        /// <summary> Открыть сессию администратора. </summary>
        /// <param name="tokenId"> Идентификатор токена. </param>
        /// <param name="appletId"> Ссылка на апплет. </param>
        /// <param name="adminPin"> PIN-код администратора. </param>
        /// <returns> Сессия администратора - TokenAdminSession </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public ITokenSession OpenAdminSession(string tokenId, string appletId, string adminPin)
        {
            return internalTokenService.OpenAdminSession(tokenId, appletId, adminPin);
        }

        /// <summary> Открыть сессию администратора c запросом response. </summary>
        /// <param name="tokenId"> Идентификатор токена. </param>
        /// <param name="appletId"> Ссылка на апплет. </param>
        /// <param name="GetResponse"> Callback-функция, вызываемая для получения значения response. </param>
        /// <returns> Сессия администратора - TokenAdminSession </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public ITokenSession OpenAdminSessionCR(string tokenId, string appletId, OnResponse GetResponse)
        {
            return internalTokenService.OpenAdminSessionCR(tokenId, appletId, GetResponse);
        }

        /// <summary> Смена администраторского PIN-кода по текущей сессии. </summary>
        /// <param name="session"> Сессия. </param>
        /// <param name="newAdminPin"> Новый PIN-код администратора. </param>
        /// <remarks> Сессия не закрывается. </remarks>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void ChangeAdminPin(ITokenSession session, string newAdminPin)
        {
            internalTokenService.ChangeAdminPin(session, newAdminPin);
        }

        /// <summary> Смена пин-кода пользователя по текущей сессии. </summary>
        /// <param name="session"> Сессия. </param>
        /// <param name="newUserPin"> Новый PIN-код пользователя. </param>
        /// <remarks> Сессия не закрывается. </remarks>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void ChangeUserPin(ITokenSession session, string newUserPin)
        {
            internalTokenService.ChangeUserPin(session, newUserPin);
        }

        /// <summary> Генерация response для challenge и PIN-кода администратора. </summary>
        /// <param name="challenge"> Текст Challenge </param>
        /// <param name="adminPin"> PIN-код администратора. </param>
        /// <param name="appletId"> Идентификатор апплета. </param>
        /// <returns> Ответ. </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public string GenerateResponse(string challenge, string adminPin, string appletId)
        {
            return internalTokenService.GenerateResponse(challenge, adminPin, appletId);
        }

        /// <summary> Проверяет, была ли аутентификация, и бросает исключение в противном случае. </summary>
        /// <param name="tokenId"> Серийный номер токена. </param>
        /// <param name="appletId"> Ссылка на используемый апплет (null, если не определено). </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void CheckUserAuthentication(string tokenId, string appletId)
        {
            internalTokenService.CheckUserAuthentication(tokenId, appletId);
        }

        /// <summary> Устанавливает метку токена. </summary>
        /// <param name="tokenId"> Идентификатор токена. </param>
        /// <param name="appletId"> Ссылка на апплет. </param>
        /// <param name="newLabel"> Стороковое представление новой метки на токене. </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void SetLabel(string tokenId, string appletId, string newLabel)
        {
            internalTokenService.SetLabel(tokenId, appletId, newLabel);
        }

        /// <summary> Устанавливает или снимает флаг подталкивания пользователя к смене пин-кода. </summary>
        /// <param name="tokenId"> Идентификатор токена. </param>
        /// <param name="appletId"> Ссылка на апплет. </param>
        /// <param name="userPin"> PIN-код пользователя. </param>
        /// <param name="enforceFlag"> Флаг подталкивания: true - требовать смены пинкода, false - не требовать. </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void EnforceUserPinChange(string tokenId, string appletId, string userPin, bool enforceFlag)
        {
            internalTokenService.EnforceUserPinChange(tokenId, appletId, userPin, enforceFlag);
        }

        /// <summary> Перечисляет файлы токена. </summary>
        /// <param name="token"> Токен. </param>
        /// <returns> Список файлов. </returns>
        /// <remarks> Открывает сессию с токеном. </remarks>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public ITokenFile[] EnumerateFiles(IPhysicalToken token)
        {
            return internalTokenService.EnumerateFiles(token);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public ITokenDir[] EnumerateDirectories(string serial)
        {
            return internalTokenService.EnumerateDirectories(serial);
        }

        /// <summary> Перечисляет файлы токена. </summary>
        /// <param name="serial">Серийный номер токена.</param>
        /// <param name="directory">Путь к каталогу.</param>
        /// <returns>Список файлов.</returns>
        /// <remarks> Открывает сессию с токеном. </remarks>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public ITokenFile[] EnumerateFiles(string serial, ITokenDir directory)
        {
            return internalTokenService.EnumerateFiles(serial, directory);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public byte[] ReadFile(string serial, ITokenFile file, Func<TokenAuthType, string> passwordCallback)
        {
            return internalTokenService.ReadFile(serial, file, passwordCallback);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void CreateDirectory(string serial, ITokenDir parentDir, string dirName, TokenAuthType readAccess, TokenAuthType writeAccess, Func<TokenAuthType, string> passwordCallback)
        {
            internalTokenService.CreateDirectory(serial, parentDir, dirName, readAccess, writeAccess, passwordCallback);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void CreateFile(string serial, ITokenDir parentDir, string fileName, byte[] fileContent, TokenAuthType readAccess, TokenAuthType writeAccess, Func<TokenAuthType, string> passwordCallback)
        {
            internalTokenService.CreateFile(serial, parentDir, fileName, fileContent, readAccess, writeAccess, passwordCallback);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void DeleteFile(string serial, ITokenFile file, Func<TokenAuthType, string> passwordCallback)
        {
            internalTokenService.DeleteFile(serial, file, passwordCallback);
        }

        public ITokenFile CreateFile(IPhysicalToken token, string fileName, byte[] fileContent)
        {
            return internalTokenService.CreateFile(token, fileName, fileContent);
        }

        public void DeleteFile(IPhysicalToken token, ITokenFile file)
        {
            internalTokenService.DeleteFile(token, file);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void DeleteDirectory(string serial, ITokenDir dir, Func<TokenAuthType, string> passwordCallback)
        {
            internalTokenService.DeleteDirectory(serial, dir, passwordCallback);
        }

        /// <summary>
        /// Builds the path from root to this directory by recursing through parents; e.g. root "" →
        /// "10" → "20" gives {10, 20}.
        /// </summary>
        private ushort[] GetNativePath(ITokenDir dir)
        {
            var path = new List<ushort>();

            if (dir.Parent != null)
            {
                path.AddRange(GetNativePath(dir.Parent));
            }

            // Directories with an empty name add no element; a name that is not a number in
            // 0..65535 throws from Convert.ToUInt16.
            if (!string.IsNullOrEmpty(dir.Name))
            {
                path.Add(Convert.ToUInt16(dir.Name));
            }

            return path.ToArray();
        }

        /// <summary> Открывает сессию пользователя электронной подписи на токене. </summary>
        /// <param name="session"> Сессия пользователя с токеном. </param>
        /// <param name="userPin"> PIN пользователя. </param>
        /// <param name="dsPin"> PIN для электронной подписи. </param>
        /// <returns> Сессия пользователя с токеном. </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public ITokenSession OpenDigitalSignSession(ITokenSession session, string userPin, string dsPin)
        {
            return internalTokenService.OpenDigitalSignSession(session, userPin, dsPin);
        }

        /// <summary> Открывает сессию пользователя электронной подписи на токене. </summary>
        /// <param name="tokenId">Id токена</param>
        /// <param name="appletId">Id апплета</param>
        /// <param name="userPin"> PIN пользователя. </param>
        /// <param name="dsPin"> PIN для электронной подписи. </param>
        /// <returns> Сессия пользователя с токеном. </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public ITokenSession OpenDigitalSignSession(string tokenId, string appletId, string userPin, string dsPin)
        {
            return internalTokenService.OpenDigitalSignSession(tokenId, appletId, userPin, dsPin);
        }

        /// <summary> Открывает сессию токена. </summary>
        /// <param name="tokenId">Серийный номер токена</param>
        /// <param name="appletId">Id апплета.</param>
        /// <param name="authType">Тип пароля.</param>
        /// <param name="auth">Пароль</param>
        /// <returns>Сессия с токеном.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public ITokenSession OpenSession(string tokenId, string appletId, TokenAuthType authType, string auth)
        {
            // The session is opened first; credentials are reported only once it succeeded.
            var session = internalTokenService.OpenSession(tokenId, appletId, authType.ConvertToInternal(), auth);

            if (OnCredentialsPresent != null)
            {
                // Unlike the user session overload, the credential carries the PIN type given by
                // the caller.
                var credentials = PinAuthenticator.CreateCredentials(auth, authType);
                OnCredentialsPresent(tokenId, appletId, authType, credentials);
            }

            return session;
        }

        /// <summary> Смена PIN-кода по заданной сессии. </summary>
        /// <param name="session"> Сессия. </param>
        /// <param name="tokenAuthType"> Тип ПИН-кода. </param>
        /// <param name="newPin"> Новый PIN. </param>
        /// <remarks> Сессия не закрывается. </remarks>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void ChangePin(ITokenSession session, TokenAuthType tokenAuthType, string newPin)
        {
            internalTokenService.ChangePin(session, tokenAuthType.ConvertToInternal(), newPin);
        }

        /// <summary> Устанавливает значение PIN-кода по заданной сессии. </summary>
        /// <param name="session"> Сессия. </param>
        /// <param name="tokenAuthType"> Тип ПИН-кода. </param>
        /// <param name="newPin"> Новый PIN. </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void SetPin(ITokenSession session, TokenAuthType tokenAuthType, string newPin)
        {
            // The PIN is set first, so the event reports only a PIN that the token accepted.
            internalTokenService.SetPin(session, tokenAuthType.ConvertToInternal(), newPin);

            // Credentials are reported only for admin sessions, since the token and applet Id are
            // taken from the admin session.
            var adminSession = session as CAPI.Adapter.TokenAdminSession;

            if (OnCredentialsPresent != null && adminSession != null)
            {
                var credentials = PinAuthenticator.CreateCredentials(newPin, tokenAuthType);
                // The applet Id is sent as the uppercased GUID string, the same form as the
                // hard-coded Ids compared in GetAvailableProviders.
                OnCredentialsPresent(adminSession.TokenId, adminSession.Applet.Description.Id.ToString().ToUpper(), tokenAuthType, credentials);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public AlgTypes[] GetAppletProviderAlgs(string appletId, string provName)
        {
            // appletId must be a GUID string or new Guid throws FormatException; each internal
            // algorithm type is mapped to the public enum.
            return internalTokenService.GetAppletProviderAlgs(new Guid(appletId), provName)
                .Select(InternalEnumConverters.ConvertFromInternal)
                .ToArray();
        }

        #endregion // Methods
    }
}
