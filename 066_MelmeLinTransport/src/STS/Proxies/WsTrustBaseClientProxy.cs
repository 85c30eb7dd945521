using System;
using System.Net;
using System.ServiceModel.Description;
using System.IdentityModel.Tokens;
using System.ServiceModel;
using System.ServiceModel.Channels;
using MelmeLin.Common.ClaimsIdentity;
using MelmeLin.Transport.STS.ProxyConfig;
using MelmeLin.Transport.STS.Serializers.RequestSerializers;
using SYRERIX.Common;
using Microsoft.IdentityModel.Protocols.WSTrust;
using log4net;

// ReSharper disable once CheckNamespace
namespace MelmeLin.Transport.STS.Proxies
{
    /// <summary>
    /// WsClientProxy Класс для взаимодействия с сервером авторизации
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class WsTrustBaseClientProxy<T> : WsTrustAuthProxy<T> where T : class
    {
        #region Делегаты

        /// <summary>
        /// Запросить в GUI имя и пароль пользователя
        /// </summary>
        public Func<EClientCredentialType, PasswordCredentials> GetUserNameAndPassword;

        #endregion

        #region Construction and Destruction

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="config">
        ///     Конфигурация для поставщика услуг.
        /// </param>
        /// <exception cref="System.ArgumentException">
        ///     Если в конфигурации не указана cмонентная версия клиента EAP
        /// </exception>
        /// <exception cref="System.ArgumentException">
        ///     Если в конфигурации не указана версия транспортного пакета
        /// </exception>
        protected WsTrustBaseClientProxy(WsTrustBaseClientProxyConfig config)
            : base(config)
        {
            // Проверка версии компонентного приложения
            Helpers.CheckNullOrEmpty(config.ClientAssemblyVersion, "ClientAssemblyVersion");

            // Проверка версии транспортного пакета
            Helpers.CheckNullOrEmpty(config.ClientTransportVersion, "ClientTransportVersion");
        }

        #endregion

        #region communicate with sts

        /// <summary>
        ///     Выдает токен безопасности в режиме RequestResponseExchange.
        /// </summary>
        /// <param name="channel">Клиентсткий канал для обмена данными с сервером СПО</param>
        /// <param name="credentialType">Источник сертификата для аутентификации</param>
        /// <returns>
        ///     Токен безопасности.
        /// </returns>
        protected override SecurityToken IssueTokenByRequestResponseExchange(
            WSTrustChannel channel,
            EClientCredentialType credentialType)
        {
            // The request must be built before the client headers are added, because they are
            // written into its Properties.
            var rst = this.GenerateCommonRequest();
            this.AddCommonClientHeaders(rst);

            RequestSecurityTokenResponse rstr;

            // rstr receives the full server response, which carries the extra user properties read
            // in HandledRequestSecurityTokenResponse.
            var token = channel.Issue(rst, out rstr);

            // Runs only if Issue did not throw, so the user data is replaced only after a token
            // was actually issued.
            this.HandledRequestSecurityTokenResponse(rstr, credentialType);

            return token;
        }

        /// <summary>
        ///     Выполняет обработку данных из полученного от сервера ответа на запрос.
        /// </summary>
        /// <param name="response">Ответ на запрос</param>
        /// <param name="credentialType">Источник сертификата для аутентификации</param>
        protected override void HandledRequestSecurityTokenResponse(
                                   RequestSecurityTokenResponse response,
                                   EClientCredentialType credentialType)
        {
            /*
             * Если в ответе не содержатся "дополнительные параметры" - значит "тихая" аутентификация нам недоступна.
             * В этом случае необходимо стереть все данные об успешной аутентификации для предотвращения 
             * возможного поведения, скрываемого сбоем аутентификации.
             * 
             * Причем это следует сделать даже в том случае, если сам факт получения ответа 
             * является признаком успешной аутентификации.
             */
            if (response == null)
            {
                // Clearing the data also drops the CredentialType, so TurnOff will not
                // re-authenticate until a later successful issue.
                _authenticateInfo = null;
                return;
            }

            // The existing object is reused, so all fields are overwritten each time.
            if (_authenticateInfo == null)
                _authenticateInfo = new StsAuthenticateInfo();

            // A property the server did not return becomes null rather than keeping the value from
            // the last login.
            _authenticateInfo.UserName = response.Properties.ContainsKey(
                                          JmsAuthInfo.JmsAuthInfoUserName)
                                             ? response.Properties[JmsAuthInfo.JmsAuthInfoUserName].ToString()
                                             : null;
            _authenticateInfo.UserExternalId = response.Properties.ContainsKey(
                                                JmsAuthInfo.JmsAuthInfoUserExternalId)
                                                   ? response.Properties[JmsAuthInfo.JmsAuthInfoUserExternalId].ToString()
                                                   : null;
            _authenticateInfo.AccountSystemName = response.Properties.ContainsKey(
                                                   JmsAuthInfo.JmsAuthInfoAccountSystemName)
                                                      ? response.Properties[JmsAuthInfo.JmsAuthInfoAccountSystemName].ToString()
                                                      : null;
            // Stored so that TurnOff can re-authenticate with the same credential type.
            _authenticateInfo.CredentialType = credentialType;
        }

        #endregion

        #region help functions

        /// <summary>
        ///     Учетные данные клиента: имя и пароль (для домена и имя домена) запрашиваются у GUI
        ///     или у конфигурации; Windows и токен обходятся без них.
        /// </summary>
        protected override void ApplyClientCredentials(ClientCredentials credentials, EClientCredentialType credentialType)
        {
            if (credentialType != EClientCredentialType.Password && credentialType != EClientCredentialType.Domain)
                return;

            var getCredentials = GetUserNameAndPassword ?? ((WsTrustBaseClientProxyConfig)_config).GetUserNameAndPassword;
            Helpers.CheckNull(getCredentials, "GetUserNameAndPassword");
            PasswordCredentials password = getCredentials(credentialType);
            Helpers.CheckNull(password, "Credentials");

            if (credentialType == EClientCredentialType.Domain)
            {
                var domain = password as DomainPasswordCredentials;
                credentials.Windows.ClientCredential = new NetworkCredential(password.UserName, password.UserPassword, domain == null ? null : domain.Domain);
                return;
            }
            credentials.UserName.UserName = password.UserName;
            credentials.UserName.Password = password.UserPassword;
        }

        /// <summary>
        ///     Добавление общих заголовоков клиента
        /// </summary>
        /// <param name="rst">RST запрос токена
        /// </param>
        protected virtual void AddCommonClientHeaders(RequestSecurityToken rst)
        {
            // The constructor checked that both versions are present. WorkstationFullName was not
            // checked and may be null.
            var config = _config as WsTrustBaseClientProxyConfig;

            //версия клиента
            rst.Properties.Add(JmsClaimsUserAccountIdentity.ClientAssemblyVersionParameter, config.ClientAssemblyVersion);
            //версия транспортного пакета
            rst.Properties.Add(JmsClaimsUserAccountIdentity.ClientTransportVersionParameter, config.ClientTransportVersion);
            //имя рабочей станции
            rst.Properties.Add(JmsAuthInfo.JmsClientWorkstationFullName, config.WorkstationFullName);
        }
        #endregion

        #region Protected Properties

        /// <summary>  
        /// Сериализатор RTS  
        /// </summary>
        protected override WSTrustRequestSerializer CustomRequestSerializer
        {
            // A new serializer is returned on every access; it is expected to handle the extra
            // client properties added above.
            get { return new BaseClientRequestSerializer(); }
        }

        #endregion
    }
}
