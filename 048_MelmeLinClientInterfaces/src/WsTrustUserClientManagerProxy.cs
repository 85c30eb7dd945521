#pragma warning disable 1591

namespace MelmeLin.Client.Interfaces
{
	using MelmeLin.Admin.Interfaces.Actions;
	using MelmeLin.Admin.Interfaces.DataObject;
	using MelmeLin.Admin.Interfaces.Entities;
	using MelmeLin.Transport;
	using MelmeLin.Transport.STS.ProxyConfig;
	using MelmeLin.Transport.STS.Proxies;
	using Notification = MelmeLin.Transport.Notification;

	/// <summary>
	/// Implements IClientManager itself while the base is also typed on IClientManager, so each
	/// member forwards to the matching member of the channel proxy with its arguments unchanged.
	/// </summary>
	public class WsTrustUserClientManagerProxy: WsTrustUserClientProxy<IClientManager>, IClientManager
	{
		/// <summary>
		/// All connection settings come from config, which is passed straight to the base
		/// constructor; no other state is kept here.
		/// </summary>
		public WsTrustUserClientManagerProxy(WsTrustUserProxyConfig config) : base(config)
		{
		}

		public Token[] GetUserTokens()
		{
			// The local must be assigned before the lambda because C# does not count an assignment
			// inside a lambda as definite assignment; null is what the caller gets if the delegate
			// does not run.
			Token[] result = null;
			this.InvokeWithValidation(proxy => result = proxy.GetUserTokens());
			return result;
		}

		public Token GetToken(string tokenId, string modelId)
		{
			Token result = null;
			this.InvokeWithValidation(proxy => result = proxy.GetToken(tokenId, modelId));
			return result;
		}

		public void LockToken(string tokenId, string modelId)
		{
			// Methods without a result pass a delegate that captures nothing, so there is nothing
			// to copy back.
			this.InvokeWithValidation(proxy => proxy.LockToken(tokenId, modelId));
		}

		public void RevokeToken(int tokenId, TokenRevokeReason reason, string comments)
		{
			this.InvokeWithValidation(proxy => proxy.RevokeToken(tokenId, reason, comments));
		}

		public string GenerateResponseByChallenge(string challenge, int tokenId, int appletId)
		{
			string result = null;
			this.InvokeWithValidation(proxy => result = proxy.GenerateResponseByChallenge(challenge, tokenId, appletId));
			return result;
		}

		public void Heatbeat()
		{
			this.InvokeWithValidation(proxy => proxy.Heatbeat());
		}

		public int? GetWorkstationAccountId()
		{
			// Unlike the other members, this uses an overload of InvokeWithValidation that returns
			// the delegate's value directly, so no captured local is needed.
			return this.InvokeWithValidation(proxy => proxy.GetWorkstationAccountId());
		}

		public void AddClientNotifications(Notification[] notifications)
		{
			this.InvokeWithValidation(proxy => proxy.AddClientNotifications(notifications));
		}

		public ActionDataToClient BeginAction(ActionParams actionParams)
		{
			ActionDataToClient result = null;
			this.InvokeWithValidation(proxy => result = proxy.BeginAction(actionParams));
			return result;
		}

		public bool ProcessAction(ActionDataToServer dataToServer, out ActionDataToClient dataToClient)
		{
			bool result = false;
			// A lambda cannot assign an out parameter of the enclosing method, so the remote out
			// value lands in this local and is copied to dataToClient after the call.
			ActionDataToClient resultActionDataToClient = null;
			this.InvokeWithValidation(proxy => { result = proxy.ProcessAction(dataToServer, out resultActionDataToClient); });
			dataToClient = resultActionDataToClient;
			return result;
		}

		public ActionType FinishAction(ActionDataToServer dataToServer)
		{
			// default(ActionType) is the value returned if the delegate does not assign a result.
			ActionType result = default(ActionType);
			this.InvokeWithValidation(proxy => result = proxy.FinishAction(dataToServer));
			return result;
		}

		public User GetUserById(int userId)
		{
			User result = null;
			this.InvokeWithValidation(proxy => result = proxy.GetUserById(userId));
			return result;
		}

		public Token GetTokenByGlobalId(int tokenModelId, string globalId)
		{
			Token result = null;
			this.InvokeWithValidation(proxy => result = proxy.GetTokenByGlobalId(tokenModelId, globalId));
			return result;
		}

		public TokenModel[] GetTokenModels()
		{
			TokenModel[] result = null;
			this.InvokeWithValidation(proxy => result = proxy.GetTokenModels());
			return result;
		}

		public User GetUserByExternalId(string externalId)
		{
			User result = null;
			this.InvokeWithValidation(proxy => result = proxy.GetUserByExternalId(externalId));
			return result;
		}

		public bool CheckNeedToSynchronize(int tokenId, int userId, bool checkExternalSystem)
		{
			// If no result is captured, false is returned, and the caller cannot tell that apart
			// from a remote answer of false.
			bool result = false;
			this.InvokeWithValidation(proxy => result = proxy.CheckNeedToSynchronize(tokenId, userId, checkExternalSystem));
			return result;
		}

		public int CheckNeedToSynchronizeUserStore(string tokenGlobalId, bool checkExternalSystem)
		{
			// Zero is returned when the delegate does not assign a result.
			int result = 0;
			this.InvokeWithValidation(proxy => result = proxy.CheckNeedToSynchronizeUserStore(tokenGlobalId, checkExternalSystem));
			return result;
		}

		public Profile GetUserProfile(string profileMetadataCode)
		{
			Profile result = null;
			this.InvokeWithValidation(proxy => result = proxy.GetUserProfile(profileMetadataCode));
			return result;
		}

		public Profile[] GetWorkstationProfiles()
		{
			Profile[] result = null;
			this.InvokeWithValidation(proxy => result = proxy.GetWorkstationProfiles());
			return result;
		}

		public Profile GetWorkstationProfile(string profileMetadataCode)
		{
			Profile result = null;
			this.InvokeWithValidation(proxy => result = proxy.GetWorkstationProfile(profileMetadataCode));
			return result;
		}

		public void DeactivateNeedCredentialsChange(int appletId)
		{
			this.InvokeWithValidation(proxy => proxy.DeactivateNeedCredentialsChange(appletId));
		}

		public CardReader[] GetUserCardReaders()
		{
			CardReader[] result = null;
			this.InvokeWithValidation(proxy => result = proxy.GetUserCardReaders());
			return result;
		}

		public CardReader GetCardReader(string tokenId, string modelId)
		{
			CardReader result = null;
			this.InvokeWithValidation(proxy => result = proxy.GetCardReader(tokenId, modelId));
			return result;
		}

		/// <summary>
		/// Register and Assign both send the same CardReader argument and differ only in which
		/// remote operation they invoke.
		/// </summary>
		public void RegisterCardReader(CardReader cardReader)
		{
			this.InvokeWithValidation(proxy => proxy.RegisterCardReader(cardReader));
		}

		public void AssignCardReader(CardReader cardReader)
		{
			this.InvokeWithValidation(proxy => proxy.AssignCardReader(cardReader));
		}
	}
}
#pragma warning restore 1591
