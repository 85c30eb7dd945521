/*
 * Implements IClientManager on the client side by sending each call to the server through the
 * WS-Trust workstation proxy base class. Missing XML documentation warnings are turned off for the
 * file. Every member wraps the matching IClientManager call in a lambda and passes it to the
 * inherited InvokeWithValidation helper, which hands the lambda an IClientManager instance as
 * proxy. Results go into a local that the lambda assigns and are returned after the helper
 * finishes. GetWorkstationAccountId is the exception: it returns the helper's own return value
 * directly.
 */
#pragma warning disable 1591

using MelmeLin.Transport;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Transport.STS.Proxies;
using MelmeLin.Transport.STS.ProxyConfig;

namespace MelmeLin.Client.Interfaces
{
	public class WsTrustWorkstationClientManagerProxy : WsTrustWorkstationClientProxy<IClientManager>, IClientManager
	{
		/// <summary>
		/// The constructor body is empty; config is only passed on to the base constructor.
		/// </summary>
		public WsTrustWorkstationClientManagerProxy(WsTrustWorkstationProxyConfig config)
			: base(config)
		{
		}

		#region IClientManager Members

		public Token[] GetUserTokens()
		{
			// Starts as null, so the method returns null if the lambda never assigns it.
			Token[] result = null;
			InvokeWithValidation(proxy => result = proxy.GetUserTokens());

			return result;
		}

		public Token GetToken(string tokenId, string modelId)
		{
			Token result = null;
			InvokeWithValidation(proxy => result = proxy.GetToken(tokenId, modelId));

			return result;
		}

		public void LockToken(string tokenId, string modelId)
		{
			InvokeWithValidation(proxy => proxy.LockToken(tokenId, modelId));
		}

		/// <summary>
		/// All three arguments are captured by the lambda and passed through unchanged.
		/// </summary>
		public void RevokeToken(int tokenId, MelmeLin.Admin.Interfaces.Entities.TokenRevokeReason reason, string comments)
		{
			InvokeWithValidation(proxy => proxy.RevokeToken(tokenId, reason, comments));
		}
		
		public string GenerateResponseByChallenge(string challenge, int tokenId, int appletId)
		{
			string result = null;
			InvokeWithValidation(proxy => result = proxy.GenerateResponseByChallenge(challenge, tokenId, appletId));

			return result;
		}

		/// <summary>
		/// Heatbeat returns nothing, so the lambda only forwards the call.
		/// </summary>
		public void Heatbeat()
		{
			InvokeWithValidation(proxy => proxy.Heatbeat());
		}

		public int? GetWorkstationAccountId()
		{
			// Uses the value-returning overload of InvokeWithValidation instead of a captured
			// local, so the nullable Id flows straight back to the caller.
			return InvokeWithValidation(proxy => proxy.GetWorkstationAccountId());
		}

		public void AddClientNotifications(Notification[] notifications)
		{
			InvokeWithValidation(proxy => proxy.AddClientNotifications(notifications));
		}

		public MelmeLin.Admin.Interfaces.Actions.ActionDataToClient BeginAction(MelmeLin.Admin.Interfaces.Actions.ActionParams actionParams)
		{
			MelmeLin.Admin.Interfaces.Actions.ActionDataToClient result = null;
			InvokeWithValidation(proxy => result = proxy.BeginAction(actionParams));

			return result;
		}

		public bool ProcessAction(MelmeLin.Admin.Interfaces.Actions.ActionDataToServer dataToServer, out MelmeLin.Admin.Interfaces.Actions.ActionDataToClient dataToClient)
		{
			// result and tempDataToClient start as false and null; if the helper returns without
			// running the lambda, those are the values the caller sees.
			bool result = false;
			MelmeLin.Admin.Interfaces.Actions.ActionDataToClient tempDataToClient = null;
			// C# does not allow an out parameter to be used inside a lambda, so the server's reply
			// is captured in the local tempDataToClient and copied to dataToClient on the next
			// line.
			InvokeWithValidation(proxy => result = proxy.ProcessAction(dataToServer, out tempDataToClient));
			dataToClient = tempDataToClient;

			return result;
		}

		public MelmeLin.Admin.Interfaces.Actions.ActionType FinishAction(MelmeLin.Admin.Interfaces.Actions.ActionDataToServer dataToServer)
		{
			// default(ActionType) is what the method returns if the lambda never assigns result.
			MelmeLin.Admin.Interfaces.Actions.ActionType result = default(MelmeLin.Admin.Interfaces.Actions.ActionType);
			InvokeWithValidation(proxy => result = proxy.FinishAction(dataToServer));

			return result;
		}

		public MelmeLin.Admin.Interfaces.DataObject.User GetUserById(int userId)
		{
			MelmeLin.Admin.Interfaces.DataObject.User result = null;
			InvokeWithValidation(proxy => result = proxy.GetUserById(userId));

			return result;
		}

		public MelmeLin.Admin.Interfaces.Entities.Token GetTokenByGlobalId(int tokenModelId, string globalId)
		{
			MelmeLin.Admin.Interfaces.Entities.Token result = null;
			InvokeWithValidation(proxy => result = proxy.GetTokenByGlobalId(tokenModelId, globalId));

			return result;
		}

		public MelmeLin.Admin.Interfaces.Entities.TokenModel[] GetTokenModels()
		{
			MelmeLin.Admin.Interfaces.Entities.TokenModel[] result = null;
			InvokeWithValidation(proxy => result = proxy.GetTokenModels());

			return result;
		}

		public MelmeLin.Admin.Interfaces.DataObject.User GetUserByExternalId(string externalId)
		{
			MelmeLin.Admin.Interfaces.DataObject.User result = null;
			InvokeWithValidation(proxy => result = proxy.GetUserByExternalId(externalId));

			return result;
		}

		public bool CheckNeedToSynchronize(int tokenId, int userId, bool checkExternalSystem)
		{
			bool result = false;
			InvokeWithValidation(proxy => result = proxy.CheckNeedToSynchronize(tokenId, userId, checkExternalSystem));
			return result;
		}

		public int CheckNeedToSynchronizeUserStore(string tokenGlobalId, bool checkExternalSystem)
		{
			// Returns 0 if the lambda never assigns result.
			int result = 0;
			InvokeWithValidation(proxy => result = proxy.CheckNeedToSynchronizeUserStore(tokenGlobalId, checkExternalSystem));

			return result;
		}

		public MelmeLin.Admin.Interfaces.Entities.Profile GetUserProfile(string profileMetadataCode)
		{
			Profile result = null;
			InvokeWithValidation(proxy => result = proxy.GetUserProfile(profileMetadataCode));

			return result;
		}
		
		public MelmeLin.Admin.Interfaces.Entities.Profile[] GetWorkstationProfiles()
		{
			Profile[] result = null;
			InvokeWithValidation(proxy => result = proxy.GetWorkstationProfiles());

			return result;
		}
		public MelmeLin.Admin.Interfaces.Entities.Profile GetWorkstationProfile(string profileMetadataCode)
		{
			Profile result = null;
			InvokeWithValidation(proxy => result = proxy.GetWorkstationProfile(profileMetadataCode));

			return result;
		}

		public void DeactivateNeedCredentialsChange(int appletId)
		{
			InvokeWithValidation(proxy => proxy.DeactivateNeedCredentialsChange(appletId));
		}
		
		#endregion
		
		#region ICardReaderService Members
		
		/// <summary>
		/// The card reader members follow the same pattern: a null-initialized local filled by the
		/// lambda, or a plain forwarding call for the void methods.
		/// </summary>
		public MelmeLin.Admin.Interfaces.Entities.CardReader[] GetUserCardReaders()
		{
			CardReader[] result = null;
			InvokeWithValidation(proxy => result = proxy.GetUserCardReaders());

			return result;
		}
		
		public MelmeLin.Admin.Interfaces.Entities.CardReader GetCardReader(string tokenId, string modelId)
		{
			MelmeLin.Admin.Interfaces.Entities.CardReader result = null;
			InvokeWithValidation(proxy => result = proxy.GetCardReader(tokenId, modelId));

			return result;
		}
		
		/// <summary>
		/// Void member: the call only forwards cardReader, and nothing comes back to the caller.
		/// </summary>
		public void RegisterCardReader(MelmeLin.Admin.Interfaces.Entities.CardReader cardReader)
		{
			InvokeWithValidation(proxy => proxy.RegisterCardReader(cardReader));
		}
		
		public void AssignCardReader(MelmeLin.Admin.Interfaces.Entities.CardReader cardReader)
		{
			InvokeWithValidation(proxy => proxy.AssignCardReader(cardReader));
		}
		
		#endregion
	}
}
