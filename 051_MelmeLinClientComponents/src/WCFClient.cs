using MelmeLin.Transport;
using System.ServiceModel;
using log4net;
using MelmeLin.Admin.Interfaces.Entities;
using System.ServiceModel.Security;
using System.IdentityModel.Tokens;
using MelmeLin.Client.Components;
using MelmeLin.Common.WCF;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Actions;
using Notification = MelmeLin.Transport.Notification;

namespace MelmeLin.Client.Components
{
	/// <summary>
	/// Класс для подключения к серверу клиента(IClientManager) по указанному endpoint
	/// </summary>
	public class WCFClient : RemoteClientBase<IClientManager>, IClientManager
	{
		/// <summary>
		/// Конструктор. Создает фабрику каналов(channelFactory) позволяющих вызывать методы WCF-сервера
		/// </summary>
		/// <param name="Url">Адрес endpoint WCF-сервиса, к которому происходит подключение через канал.</param>
		public WCFClient(string Url) : base()
		{
			//Создаем фабрика каналов, позволяющих вызывать методы WCF-сервиса через прокси
            InitByUrl(Url, true);

            // Добавим к endpoints, Behavior, который добавит sign-данные
            m_factoryWrapper.FactoryEndpoint.Behaviors.Add(new SecurityClientBehavior());
		}

        /// <summary>
        /// Only the behavior passed in is added, so the version headers are sent only if that
        /// behavior supplies them itself.
        /// </summary>
        public WCFClient(string Url, System.ServiceModel.Description.IEndpointBehavior endpointBehavior)
            : base()
        {
            //Создаем фабрика каналов, позволяющих вызывать методы WCF-сервиса через прокси
            InitByUrl(Url, true);

            // Добавим к endpoints, Behavior, который добавит sign-данные
            m_factoryWrapper.FactoryEndpoint.Behaviors.Add(endpointBehavior);
        }

		#region IClientManager Members

		private static readonly ILog Logger = LogManager.GetLogger(TransportManager.c_Name);

		/// <summary>
		/// Получение токенов пользователя. 
		/// </summary>
		/// <returns></returns>
		public Token[] GetUserTokens()
        {
            // Every call goes through DoWithValidation in RemoteClientBase, so channel handling
            // and error handling are the same for every method here.
            return DoWithValidation<Token[]>(proxy => proxy.GetUserTokens());
        }
        
		/// <summary>
		/// Возвращает токен по идентификатору
		/// </summary>
		/// <param name="tokenId"></param>
		/// <param name="modelId"></param>
		/// <returns></returns>
		public Token GetToken(string tokenId, string modelId)
		{
            return DoWithValidation<Token>(proxy => proxy.GetToken(tokenId, modelId));
		}

		/// <summary>
		/// Блокирует токен по его номеру
		/// </summary>
		/// <param name="tokenId"></param>
		/// <param name="modelId"></param>
		public void LockToken(string tokenId, string modelId)
		{
            DoWithValidation(proxy => proxy.LockToken(tokenId, modelId));
		}

		/// <summary>
		/// Аннулирует токен
		/// </summary>
		/// <param name="tokenId"></param>
		/// <param name="reason"></param>
		public void RevokeToken(int tokenId, TokenRevokeReason reason, string comments)
		{
            DoWithValidation(proxy => proxy.RevokeToken(tokenId, reason, comments));
		}

		public string GenerateResponseByChallenge(string challenge, int tokenId, int appletId)
		{
            return DoWithValidation<string>(proxy => proxy.GenerateResponseByChallenge(challenge, tokenId, appletId));
		}

		/// <summary>
		/// Метод предоставляет возможность клиенту сообщить СБек о своем состоянии.
		/// </summary>
		public void Heatbeat()
		{
            DoWithValidation(proxy => proxy.Heatbeat());

		}

		public int? GetWorkstationAccountId()
		{
			return DoWithValidation<int?>(proxy => proxy.GetWorkstationAccountId());
		}

        /// <summary>
        /// Добавляет уведомления о изменении на клиенте
        /// </summary>
        /// <param name="notifications"></param>
        public void AddClientNotifications(Notification[] notifications)
        {
            DoWithValidation(proxy => proxy.AddClientNotifications(notifications));
		}

        /// <summary>
        /// Инициализация действия на клиенте
        /// </summary>
        /// <param name="actionParams">Параметры действия</param>
        /// <returns>Данные инициализации действия</returns>
        public ActionDataToClient BeginAction(ActionParams actionParams)
		{
            return DoWithValidation(proxy => proxy.BeginAction(actionParams));
		}

        /// <summary>
        /// Обработка действия на клиенте
        /// </summary>
        /// <param name="dataToServer">Данные с сервера</param>
        /// <param name="dataToClient">Данные для отправки на сервер</param>
        /// <returns></returns>
        public bool ProcessAction(ActionDataToServer dataToServer, out ActionDataToClient dataToClient)
        {
            ActionDataToClient dataToClientLocal = null;
            // An out parameter cannot be assigned from inside a lambda, so the result is captured
            // in a local and copied out after the call.
            bool result = DoWithValidation(proxy => proxy.ProcessAction(dataToServer, out dataToClientLocal));
            dataToClient = dataToClientLocal;
            return result;
        }

		/// <summary>
		/// Завершение действия на клиенте
		/// </summary>
		/// <param name="dataToServer">Данные с клиента</param>
        /// <returns>Результат действия</returns>
		public ActionType FinishAction(ActionDataToServer dataToServer)
		{
            return DoWithValidation(proxy => proxy.FinishAction(dataToServer));
		}

        /// <summary>
        /// Возвращает информацию о пользователе
        /// </summary>
        /// <param name="userId">идентификатор пользователя</param>
        /// <returns>Сведения о пользователе</returns>
        public User GetUserById(int userId)
        {
            return DoWithValidation(proxy => proxy.GetUserById(userId));
        }

        /// <summary>
        /// Возвращает токен по GlobalId
        /// </summary>
        /// <param name="tokenModelId">идентификатор модели токена</param>
        /// <param name="globalId">глобальный идентификатор токена</param>
        /// <returns>Сведения о токене</returns>
        public Admin.Interfaces.Entities.Token GetTokenByGlobalId(int tokenModelId, string globalId)
        {
            return DoWithValidation(proxy => proxy.GetTokenByGlobalId(tokenModelId, globalId));
        }

        /// <summary>
        /// Возвращает модели токена
        /// </summary>
        /// <returns>Модели ключевого носителя</returns>
        public Admin.Interfaces.Entities.TokenModel[] GetTokenModels()
        {
            return DoWithValidation(proxy => proxy.GetTokenModels());
        }

        /// <summary>
        /// Возвращает информацию о пользователе
        /// </summary>
        /// <param name="externalId">внешний идентификатор пользователя</param>
        /// <returns>Сведения о пользователе</returns>
        public User GetUserByExternalId(string externalId)
        {
            return DoWithValidation(proxy => proxy.GetUserByExternalId(externalId));
        }

        /// <summary>
        /// Метод проверяет необходимы ли синхронизация учетных политик внешней
        /// по токену-пользователю/рабочиему-аккаунту. А также выполнять ли непосредственно синхронизацию при необходимости.
        /// </summary>
        /// <param name="tokenId">уникальный идентификатор ключевого носителя</param>
        /// <param name="userId">идентификатор пользователя</param>
        /// <param name="checkExternalSystem">признак проверки состояния внешней системы</param>
        /// <returns>признак необходимости выполнения синхронизации учетных политик внешней системы</returns>
        public bool CheckNeedToSynchronize(int tokenId, int userId, bool checkExternalSystem)
        {
            return DoWithValidation(proxy => proxy.CheckNeedToSynchronize(tokenId, userId, checkExternalSystem));
        }

        /// <summary>
        /// Метод проверяет необходимы ли синхронизация хранилища пользоветелей
        /// по глобальному идентификатору токена. А также выполнять ли непосредственно синхронизацию при необходимости.
        /// </summary>
        /// <param name="tokenGlobalId">глобальный идентификатор ключевого носителя</param>
        /// <param name="checkExternalSystem">признак проверки состояния внешней системы</param>
        /// <returns>код результата осуществления проверки необходимости необходимости синхронизации и ее выполнения</returns>
        public int CheckNeedToSynchronizeUserStore(string tokenGlobalId, bool checkExternalSystem)
        {
            return DoWithValidation(proxy => proxy.CheckNeedToSynchronizeUserStore(tokenGlobalId, checkExternalSystem));
        }

        /// <summary>
        /// Возвращает часть данных профиля пользователя в соответствии с указанными метаданными:
        /// данные рабочего стола, политики устройств чтения карт, параметры почтового ящика пользователя,
        /// а также для устройств чтения карт, настроек почтового ключа, ключей связи с банкоматом.
        /// Если было передано несколько профилей или профиль является профилем по умолчанию,
        /// то возвращается существующий первый профиль с данными. 
        /// При отсутствии указанного профиля возвращается профиль по умолчанию, 
        /// если он существует.                
        /// </summary>
        /// <param name="profileMetadataCode">Идентификатор метаданных профиля</param>
        /// <returns>Часть данных указанного профиля</returns>
        public Profile GetUserProfile(string profileMetadataCode)
        {
            return DoWithValidation(proxy => proxy.GetUserProfile(profileMetadataCode));
        }

        /// <summary>
        /// Возвращает данные рабочих станций, которым данный менеджер транспорта
        /// сопоставлен (локальных рабочих станций).        
        /// </summary>
        /// <returns>Данные локальных рабочих станций сопоставленных с менеджером транспорта.</returns>
        public Profile[] GetWorkstationProfiles()
        {
            return DoWithValidation(proxy => proxy.GetWorkstationProfiles());                
        }

        /// <summary>
        /// Возвращает данные рабочих станций, которым данный менеджер транспорта
        /// сопоставлен (локальных рабочих станций).        
        /// </summary>
        /// <returns>Данные локальных рабочих станций сопоставленных с менеджером транспорта.</returns>
        public Profile GetWorkstationProfile(string profileMetadataCode)
        {
            return DoWithValidation(proxy => proxy.GetWorkstationProfile(profileMetadataCode));                
        }

        /// <summary>
        /// Деактивирует признак запроса на смену учетных данных.
        /// </summary>
        /// <param name="appletId">идентификатор апплета</param>
        public void DeactivateNeedCredentialsChange(int appletId)
        {
            DoWithValidation(proxy => proxy.DeactivateNeedCredentialsChange(appletId));
        }


        #endregion // IClientManager Members

        #region IClientManager Members


        public CardReader[] GetUserCardReaders()
        {
            CardReader[] result = null;
            // The result is captured in a closure here rather than returned through the generic
            // overload; if DoWithValidation returns without running the delegate, null comes back.
            DoWithValidation(proxy => result = proxy.GetUserCardReaders());
            return result;
        }


        public CardReader GetCardReader(string tokenId, string modelId)
        {
            CardReader result = null;
            // As above, this gives null whenever the delegate does not assign result.
            DoWithValidation(proxy => result = proxy.GetCardReader(tokenId, modelId));
            return result;
        }

        public void RegisterCardReader(CardReader cardReader)
        {
            DoWithValidation(proxy => proxy.RegisterCardReader(cardReader));
        }

        public void AssignCardReader(CardReader cardReader)
        {
            DoWithValidation(proxy => proxy.AssignCardReader(cardReader));
        }

        #endregion
    }
}
