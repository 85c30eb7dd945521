/*
 * Adds silent re-authentication on top of the WS-Trust client proxy: both InvokeWithValidation
 * overrides wrap the base call and send any exception to a matching ProcessException overload.
 * This includes the base's own not-authenticated SecurityException. ProcessException sorts the
 * exception by its exact runtime type name, and generic faults also by fault code, into an
 * EAuthErrorReason and a turn-off flag. When the flag is set it calls TurnOff, which drops the
 * proxy, cancels authentication, raises NotAuthenticated and, for InvalidCredential with stored
 * authentication info, authenticates again. It then turns invalid credentials, a stale security
 * timestamp or a transport failure into a client-facing exception. In every other case the call is
 * repeated once on a proxy built anew by CreateProxy.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Security;
using MelmeLin.Transport.STS.ProxyConfig;
using SYRERIX.Common.Tracing;
using log4net;

namespace MelmeLin.Transport.STS.Proxies
{
    /// <summary>
    /// Универсальный класс для тихой аутентификации в proxy классах, построенных на технологии WS-Trust
    /// </summary>
    /// <typeparam name="T">тип proxy</typeparam>
    public abstract class WsTrustSilentReAuthProxy<T> : WsTrustBaseClientProxy<T> where T : class
    {
        /// <summary>
        /// The Name of a closed generic type is the same for every T (the name with its `1 arity
        /// suffix), so all closed types share one log4net logger.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WsTrustSilentReAuthProxy<T>).Name);
        /// <summary>
        /// </summary>
        /// <param name="config"></param>
        protected WsTrustSilentReAuthProxy(WsTrustSilentReAuthClientProxyConfig config)
            : base(config)
        {
        }

        /// <summary>
        /// Failed calls go through ProcessException: re-authentication, then a retry or the
        /// client's exception.
        /// </summary>
        protected override TResult InvokeWithValidation<TResult>(Func<T, TResult> func)
        {
            // The base raises InvokeFailed for failures inside the call and rethrows, so those
            // failures are reported there and handled again here. A call made while not
            // authenticated throws before that point and reaches ProcessException as a plain
            // SecurityException. That is classed GeneralException, so it is retried after TurnOff.
            try
            {
                return base.InvokeWithValidation(func);
            }
            catch (Exception ex)
            {
                // The retry's result becomes this call's result; exceptions thrown by
                // ProcessException reach the caller.
                return ProcessException(func, ex);
            }
        }

        /// <summary>
        /// Same flow as the overload with a result, with nothing to return.
        /// </summary>
        protected override void InvokeWithValidation(Action<T> act)
        {
            try
            {
                base.InvokeWithValidation(act);
            }
            catch (Exception ex)
            {
                ProcessException(act, ex);
            }
        }

        /// <summary>
        /// Проверка нужно ли аннулировать результат предыдущей аутентификации
        /// </summary>
        /// <param name="fault"></param>
        /// <returns></returns>
        private bool IsNeedToCancelAuth(FaultException fault)
        {
            if (fault == null || fault.Code == null)
            {
                Logger.Debug("FailtCode is null");
                return false;
            }

            Logger.DebugFormat("FaultCode: '{0}'", fault.Code.Name);

            // Нужно ли отслеживать аннулирование аутентификации
            var faultString = fault.Code.Name;

            if (faultString == "SecurityException" || faultString == "UnknownDurableException")
            {
                return true;
            }

            return false;
        }

        [Trace]
        private TResult ProcessException<TResult>(Func<T, TResult> func, Exception ex)
        {
            T proxy;
            // Authentication is turned off unless the fault-code switch below clears this flag.
            var needToTurnOffAuth = true;

            var reason = EAuthErrorReason.GeneralException;

            // Matching uses the exact runtime type name, so a subclass of a listed exception, or
            // the non-generic FaultException, falls to the default GeneralException.
            switch (ex.GetType().Name)
            {
                case "SecurityNegotiationException":
                    reason = EAuthErrorReason.InvalidCredential;
                    break;
                case "CommunicationException":
                case "CommunicationObjectFaultedException":
                    reason = EAuthErrorReason.TransportFail;
                    break;
                case "EndpointNotFoundException":
                    reason = EAuthErrorReason.ServerIsNotAvailable;
                    break;
                // This name matches any closed FaultException<TDetail>, whatever its detail type.
                case "FaultException`1":
                    var faultEx = ex as FaultException;

                    Logger.Error("FaultException:{0}", faultEx);

                    switch (faultEx.Code.Name)
                    {
                        case "UnknownDurableException":
                            reason = EAuthErrorReason.InvalidCredential;
                            // IsNeedToCancelAuth accepts the "SecurityException" and
                            // "UnknownDurableException" fault codes, so a durable fault turns off
                            // authentication.
                            needToTurnOffAuth = IsNeedToCancelAuth(faultEx);
                            break;

                        case "FailedAuthenticationException":
                            reason = EAuthErrorReason.InvalidCredential;
                            break;

                        case "CannotProcessException":
                            reason = EAuthErrorReason.TransportFail;
                            break;

                        // Any other fault code keeps authentication and the proxy, reports the
                        // fault through InvokeFailed under the name ProcessException, and leads to
                        // the retry below.
                        default:
                            needToTurnOffAuth = false;

                            InvokeMethodFailed(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);

                            break;
                    }
                    break;

                default:
                    reason = EAuthErrorReason.GeneralException;
                    break;
            }

            if (needToTurnOffAuth)
            {
                // Read before TurnOff, which may authenticate again; a missing value becomes None
                // and so takes the default message below.
                var credentialType = (_lastSuccessAuthCredentialType == null) ?
                        EClientCredentialType.None : _lastSuccessAuthCredentialType.Value;

                // For InvalidCredential, TurnOff re-authenticates with the stored credential type
                // before the exception below is thrown, so the caller still receives the error
                // after that re-authentication.
                TurnOff(ex, reason);

                // Example: a FaultException<TDetail> with code FailedAuthenticationException after
                // a Password login ends here with the wrong user name or password message.
                if (reason == EAuthErrorReason.InvalidCredential)
                {
                    switch (credentialType)
                    {
                        case EClientCredentialType.Password:
                            throw new SecurityAccessDeniedException("Неверное имя пользователя или пароль");
                        default:
                            throw new SecurityAccessDeniedException(ex.Message);
                    }
                }

                // Reached for reasons other than InvalidCredential. A MessageSecurityException is
                // classed GeneralException above, so without this check a stale timestamp would be
                // retried instead of reported as a clock mismatch.
                if (ex is System.ServiceModel.Security.MessageSecurityException &&
                    ex.Message.StartsWith("The security timestamp is stale"))
                {
                    throw new SecurityAccessDeniedException("Время компьютера не синхронизировано с сервером");
                }

                // ServerIsNotAvailable and GeneralException go on to the retry.
                if (reason == EAuthErrorReason.TransportFail)
                {
                    throw new EapAccessDeniedException(ex.Message);
                }
            }

            // если выполнение прошло, нормально - вернем результат func
            proxy = this.CreateProxy();

            // CreateProxy builds the proxy from the currently stored issued token. This second
            // call is outside any handler, so a repeated failure goes straight to the caller.
            var result = func(proxy);

            return result;

        }

        /// <summary>
        /// Same classification and exits as the overload with a result; only the final step
        /// differs, repeating the action with nothing returned.
        /// </summary>
        [Trace]
        private void ProcessException(Action<T> act, Exception ex)
        {
            T proxy;
            var needToTurnOffAuth = true;

            var reason = EAuthErrorReason.GeneralException;

            switch (ex.GetType().Name)
            {
                case "SecurityNegotiationException":
                    reason = EAuthErrorReason.InvalidCredential;
                    break;
                case "CommunicationException":
                case "CommunicationObjectFaultedException":
                    reason = EAuthErrorReason.TransportFail;
                    break;
                case "EndpointNotFoundException":
                    reason = EAuthErrorReason.ServerIsNotAvailable;
                    break;
                case "FaultException`1":
                    var faultEx = ex as FaultException;

                    Logger.Error("FaultException:{0}", faultEx);

                    switch (faultEx.Code.Name)
                    {
                        case "UnknownDurableException":
                            reason = EAuthErrorReason.InvalidCredential;
                            needToTurnOffAuth = IsNeedToCancelAuth(faultEx);
                            break;

                        case "FailedAuthenticationException":
                            reason = EAuthErrorReason.InvalidCredential;
                            break;

                        case "CannotProcessException":
                            reason = EAuthErrorReason.TransportFail;
                            break;

                        default:
                            needToTurnOffAuth = false;

                            InvokeMethodFailed(System.Reflection.MethodBase.GetCurrentMethod().Name, ex);

                            break;
                    }
                    break;

                default:
                    reason = EAuthErrorReason.GeneralException;
                    break;
            }

            if (needToTurnOffAuth)
            {
                var credentialType = (_lastSuccessAuthCredentialType == null) ?
                        EClientCredentialType.None : _lastSuccessAuthCredentialType.Value;

                TurnOff(ex, reason);

                if (reason == EAuthErrorReason.InvalidCredential)
                {
                    switch (credentialType)
                    {
                        case EClientCredentialType.Password:
                            throw new SecurityAccessDeniedException("Неверное имя пользователя или пароль");
                        default:
                            throw new SecurityAccessDeniedException(ex.Message);
                    }
                }

                if (ex is System.ServiceModel.Security.MessageSecurityException &&
                    ex.Message.StartsWith("The security timestamp is stale"))
                {
                    throw new SecurityAccessDeniedException("Время компьютера не синхронизировано с сервером");
                }

                if (reason == EAuthErrorReason.TransportFail)
                {
                    throw new EapAccessDeniedException(ex.Message);
                }
            }

            // если выполнение прошло нормально - повторим вызов
            proxy = this.CreateProxy();

            // A failure of this repeated action propagates to the caller unhandled.
            act(proxy);
        }

        [Trace]
        private FaultException CheckException(Exception exc)
        {
            return ((exc.InnerException != null) && (exc.InnerException is FaultException)) ?
                        (FaultException)exc.InnerException : null;
        }

        /// <summary>
        /// Проверка нужно ли аннулировать результат предыдущей аутентификации
        /// </summary>
        /// <param name="fault"></param>
        /// <returns></returns>
        [Trace]
        private bool IsNeedToReAuth(FaultException fault)
        {
            if (fault == null || fault.Code == null)
            {
                Logger.Debug("FailtCode is null");
                return false;
            }

            Logger.DebugFormat("FaultCode: '{0}'", fault.Code.Name);

            //нужно ли отслеживать аннулирование аутентификации
            if (fault.Code.Name == "SecurityException")
            {
                return true;
            }

            return false;
        }
    }
}
