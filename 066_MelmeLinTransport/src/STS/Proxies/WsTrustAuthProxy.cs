using System;
using System.IdentityModel.Tokens;
using System.Net;
using System.Security;
using System.ServiceModel;
using log4net;
using MelmeLin.Transport.STS.ProxyConfig;
using SYRERIX.Common.Tracing;
using System.Diagnostics;

namespace MelmeLin.Transport.STS.Proxies
{
    /// <summary>
    /// Класс для взаимодействия с сервером авторизации через пользовательскую 
    /// станцию посредством универсального WCF клиента 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract partial class WsTrustAuthProxy<T> : WsTrustTransportProxy, IAuth, IDisposable where T : class
    {
        #region Fields

        /// <summary>
        /// объект потокобезопасной блокировки при генерации
        /// </summary>
        private readonly object _locker = new object();

        /// <summary>
        /// Лог
        /// </summary>
        private readonly ILog Logger = LogManager.GetLogger("WsTrustAuthProxy");

        /// <summary>
        ///     Признак аутентификации
        /// </summary>
        private bool _isAuthenticated;

        /// <summary>
        /// Предыдущая успешная аутентификация
        /// </summary>
        protected EClientCredentialType? _lastSuccessAuthCredentialType;

        /// <summary>
        ///     Выданный маркер безопасности
        /// </summary>
        private SecurityToken _issuedToken;

        /// <summary>
        ///     Экземпляр proxy класса
        /// </summary>
        private T _proxy;

        /// <summary>
        /// Информация об аутентификации
        /// </summary>
        protected StsAuthenticateInfo _authenticateInfo;

        #endregion

        #region public events

        /// <summary>
        /// Событие об успешной аутентификации
        /// </summary>
        public event EventHandler<AuthEventArgs> Authenticated;

        /// <summary>
        /// Событие о неуспешной аутентификации
        /// </summary>
        public event EventHandler<AuthErrorEventArgs> NotAuthenticated;

        /// <summary>
        ///     Событие ошибок при вызове методов провайдера
        /// </summary>
        public event EventHandler<MethodErrorEventArgs> InvokeFailed;

        #endregion

        #region Construction and Destruction

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="config">
        ///     Конфигурация для поставщика услуг.
        /// </param>
        protected WsTrustAuthProxy(WsTrustTransportProxyConfig config)
            : base(config)
        {
        }

        #region otehr communicate with sts function

        /// <summary>
        /// Аутентификация в СПО
        /// </summary>
        /// <param name="credentialType">Тип доступа БД ( EClientCredentialType)</param>
        [Trace]
        public virtual void Authenticate(EClientCredentialType credentialType)
        {
            lock (_locker)
            {
                // All authentication runs under _locker, so concurrent callers authenticate one at
                // a time.
                AuthenticateImpl(credentialType);
            }
        }

        [Trace]
        protected virtual void AuthenticateImpl(EClientCredentialType credentialType)
        {
            // A second call while authenticated is a no-op. CancelAuthentication must run first to
            // force a new token.
            if (_isAuthenticated)
            {
                return;
            }

            try
            {
                SecurityToken issuedToken = IssuedToken(credentialType);

                _issuedToken = issuedToken;

                // A null token leaves the proxy unauthenticated without an exception.
                _isAuthenticated = (_issuedToken != null);
            }
            catch (EndpointNotFoundException ex)
            {
                this.Logger.Error(ex.Message);
                _isAuthenticated = false;
                TurnOffAuthentication(ex, EAuthErrorReason.ServerIsNotAvailable);
            }
            catch (CommunicationException ex)
            {
                this.Logger.Error(ex.Message);
                _isAuthenticated = false;
                TurnOffAuthentication(ex, EAuthErrorReason.TransportFail);
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex.Message);
                _issuedToken = null;
                _isAuthenticated = false;
                throw;
            }
            finally
            {
                // Monitor locks are reentrant, so re-taking _locker on the same thread does not
                // block. The proxy is rebuilt with a new token and dropped without one.
                lock (_locker)
                {
                    _proxy = null;
                    if (_issuedToken != null)
                        CreateProxy();
                }
            }
        }

        /// <summary>
        ///     Аннулирование аутентификации
        /// </summary>
        [Trace]
        public virtual void CancelAuthentication()
        {
            // Only the flag is reset. The token and proxy stay until the next authentication or
            // TurnOff.
            _isAuthenticated = false;
        }

        #endregion

        #endregion

        #region Protected Properties

        /// <summary>
        ///     Признак аутентификации.
        /// </summary>
        public bool IsAuthenticated
        {
            [Trace]
            get
            {
                return _isAuthenticated;
            }
        }

        /// <summary>
        ///     Дата и время начала действия выданного маркера.
        /// </summary>
        public DateTime IssuedTokenValidFrom
        {
            [Trace]
            get
            {
                // DateTime.MinValue means no token has been issued.
                return (_issuedToken == null) ? DateTime.MinValue : _issuedToken.ValidFrom;
            }
        }

        /// <summary>
        ///     Дата и время окончания действия выданного маркера.
        /// </summary>
        public DateTime IssuedTokenValidTo
        {
            [Trace]
            get
            {
                return (_issuedToken == null) ? DateTime.MinValue : _issuedToken.ValidTo;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>  
        ///     Проверка выданного токена безопасности и вызов Action
        /// </summary>
        /// <param name="act">Делегат действия с параметром T (proxy класс). Лямбда выражение</param>
        [Trace]
        protected virtual void InvokeWithValidation(Action<T> act)
        {
            // Fails fast before any proxy is created when not authenticated.
            if (!_isAuthenticated)
                throw new SecurityException(
                    string.Format("{0}:{1} Metods not authenticate.",
                        System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name,
                        System.Reflection.MethodBase.GetCurrentMethod().Name));

            try
            {
                this.InvokeWithValidationImpl(act);
            }
            catch (Exception exception)
            {
                // Reported through InvokeFailed and rethrown, as the overload with a result does.
                InvokeMethodFailed(System.Reflection.MethodBase.GetCurrentMethod().Name, exception);
                throw;
            }
        }

        /// <summary>
        /// Обертка для методов прокси класса с предварительной обработкой
        /// </summary>
        /// <param name="act">Делегат действия с параметром T (proxy класс). Лямбда выражение</param>
        [Trace]
        protected virtual void Invoke(Action<T> act)
        {
            try
            {
                this.InvokeWithValidationImpl(act);
            }
            catch (FaultException<ServerFaultContract> fault)
            {
                var detail = fault.Detail;

                // Only the unknown-method fault becomes a WebException; other server faults are
                // passed on as they are.
                if (detail.ExceptionType == ServerFaultContract.UnknownMethodExceptionType)
                {
                    throw new WebException(detail.CustomMessage);
                }
                throw;
            }
            catch (Exception ex)
            {
                // Аннулирование данных об аутентификации
                TurnOffAuthentication(ex, EAuthErrorReason.GeneralException);
            }
        }

        [Trace]
        private void InvokeWithValidationImpl(Action<T> act)
        {
            var proxy = this.CreateProxyWithChecking();

            if (proxy == null)
                throw new SecurityException(
                    string.Format("{0}:{1} Proxy object is not created.",
                        System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name,
                        System.Reflection.MethodBase.GetCurrentMethod().Name));

            act(proxy);
        }


        /// <summary>
        ///     Проверка выданного токена безопасности и вызов Action
        /// </summary>
        /// <param name="func">Делегат действия с параметром T (proxy класс) и возвращаемым типом TResult реализованный как лямбда
        ///     выражение
        /// </param>
        [Trace]
        protected virtual TResult InvokeWithValidation<TResult>(Func<T, TResult> func)
        {
            if (!_isAuthenticated)
                throw new SecurityException(
                    string.Format("{0}:{1} Metods not authenticate.",
                        System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name,
                        System.Reflection.MethodBase.GetCurrentMethod().Name));

            try
            {
                return InvokeWithValidationImpl(func);
            }
            catch (Exception exception)
            {
                InvokeMethodFailed(System.Reflection.MethodBase.GetCurrentMethod().Name, exception);

                throw;
            }
        }

        /// <summary>
        /// Обертка для методов прокси класса с предварительной обработкой
        /// </summary>
        /// <param name="func">Делегат действия с параметром T (proxy класс) и возвращаемым типом TResult реализованный как лямбда
        ///     выражение
        /// </param>
        [Trace]
        protected virtual TResult Invoke<TResult>(Func<T, TResult> func)
        {
            try
            {
                return this.InvokeWithValidationImpl<TResult>(func);
            }
            catch (FaultException<ServerFaultContract> fault)
            {
                var detail = fault.Detail;

                if (detail.ExceptionType == ServerFaultContract.UnknownMethodExceptionType) //что то пошло не так
                {
                    throw new WebException(detail.CustomMessage);
                }
                throw;
            }
            catch (Exception ex)
            {
                TurnOffAuthentication(ex, EAuthErrorReason.GeneralException);
            }

            // Reached only after a failed call that NotAuthenticated has reported with its
            // exception (authentication is cancelled), so default(TResult) is no service result.
            return default(TResult);
        }

        [Trace]
        private TResult InvokeWithValidationImpl<TResult>(Func<T, TResult> func)
        {
            var proxy = this.CreateProxyWithChecking();

            if (proxy == null)
                throw new SecurityException(
                    string.Format("{0}:{1} Proxy object is not created.",
                        System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name,
                        System.Reflection.MethodBase.GetCurrentMethod().Name));

            return func(proxy);
        }

        [Trace]
        protected void TurnOff(Exception ex, EAuthErrorReason reason)
        {
            //отключим service(proxy)
            _proxy = null;

            //Аннулирование данных об аутентификации
            TurnOffAuthentication(ex, reason);

            //запустим механизм переаутентификации
            switch (reason)
            {
                case EAuthErrorReason.InvalidCredential:
                    // Re-authentication needs a recorded credential type; without it
                    // authentication simply stays cancelled.
                    if (_authenticateInfo != null)
                    {
                        // Authenticate takes _locker, and the proxy is already null, so the new
                        // proxy carries the new token.
                        this.Authenticate(_authenticateInfo.CredentialType);
                    }

                    break;
            }
        }

        /// <summary>
        /// Аннулирование аутентификации в случае сбоя
        /// </summary>
        /// <param name="ex">Сгенерированное исключение</param>
        /// <param name="reason">Причина ошибки</param>
        [Trace]
        protected void TurnOffAuthentication(Exception ex, EAuthErrorReason reason)
        {
            CancelAuthentication();

            if (NotAuthenticated != null)
                NotAuthenticated(this, new AuthErrorEventArgs(ex, reason));
        }

        protected T CreateProxy()
        {
            // Always replaces the cached proxy. The previous instance is not aborted here.
            this._proxy = GetInstanceOf<T>(_issuedToken);
            return _proxy;
        }

        private T CreateProxyWithChecking()
        {
            // Lazy: an existing proxy is reused even if the token changed since it was made.
            if (_proxy == null)
                this._proxy = GetInstanceOf<T>(_issuedToken);

            return _proxy;
        }

        [Trace]
        public void Dispose()
        {
            if (_proxy != null)
                AbortCommunicationObject(_proxy);

            // Authentication is cancelled only when someone subscribed to Authenticated.
            if (Authenticated != null)
            {
                CancelAuthentication();
            }

            _proxy = null;
        }

        #endregion

        #region Private Methods

        [Trace]
        private void AbortCommunicationObject(T invoker)
        {
            // Abort rather than Close, so disposal does not wait on a faulted channel or throw.
            var communicationObject = invoker as ICommunicationObject;
            if (communicationObject != null)
            {
                communicationObject.Abort();
            }

        }

        #endregion

    }
}
