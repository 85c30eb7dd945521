/*
 * Implements IControlManager on the client side by forwarding each call to a remote
 * IControlManager proxy through DoWithValidation from RemoteClientBase. The constructor configures
 * the factory endpoint and credentials, and the forwarding methods keep no state of their own. A
 * single ExtensionManager is created lazily and shared across all instances.
 */
using System;
using MelmeLin.Common.WCF;
using MelmeLin.Client.Interfaces;
using SYRERIX.Common.Host;
using MelmeLin.Transport;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common;

namespace MelmeLin.Client.ControlRemoteClient
{
	public class ControlClient : 
		RemoteClientBase<IControlManager>, // inner client
		IControlManager // client
	{
		static IExtensionManager m_extensionManager;

        public ControlClient(string url)
		{
			// Passes true for security whatever the URL's scheme, unlike ConnectivityClient, which
			// derives it from https.
			InitByUrl(url, true);
			// Mono's WCF takes no [ServiceKnownType]: the contract's known types (the commands of
			// GetWorkstationCommand) go to its serializers, as the service's endpoint does.
			OperationKnownTypesBehavior.Apply(m_factoryWrapper.FactoryEndpoint);
			// Lets the service impersonate the caller's Windows identity for each forwarded call.
			Credential.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Impersonation;
        }

		public static IExtensionManager ExtensionManager
		{
			get
			{
				// The first read creates the "ClientUI" manager and stores it in the static field.
				// Later reads return that same object.
				var result = m_extensionManager;
				if (result == null)
				{
					result = new ExtensionManager("ClientUI");
					m_extensionManager = result;
				}
				return result;
			}
		}
		#region IControlManager Members

		/// <summary>
		/// Each member below wraps the matching proxy call in DoWithValidation and returns its
		/// result unchanged, adding no logic of its own.
		/// </summary>
		public string GetInstanceID()
		{
			return DoWithValidation(proxy => proxy.GetInstanceID());
		}

		public string GetInstanceName()
		{
			return DoWithValidation(proxy => proxy.GetInstanceName());
		}

		public string GetServiceName()
		{
			return DoWithValidation(proxy => proxy.GetServiceName());
		}

		public string GetServiceDisplayName()
		{
			return DoWithValidation(proxy => proxy.GetServiceDisplayName());
		}

		public EComponentStatus GetStatus()
		{
			return DoWithValidation(proxy => proxy.GetStatus());
		}
		public EAuthState WorkstationAuthState()
		{
			return DoWithValidation(proxy => proxy.WorkstationAuthState());
		}

		public void Start()
		{
			DoWithValidation(proxy => proxy.Start());
		}

		public void Stop()
		{
			DoWithValidation(proxy => proxy.Stop());
		}

		public void Pause()
		{
			DoWithValidation(proxy => proxy.Pause());
		}

		public void Continue()
		{
			DoWithValidation(proxy => proxy.Continue());
		}

		public void PrepareUpdate()
		{
			DoWithValidation(proxy => proxy.PrepareUpdate());
		}

		public void PerformUpdate(string userName)
		{
			DoWithValidation(proxy => proxy.PerformUpdate(userName));
		}

		public void CancelUpdate(string userName)
		{
			DoWithValidation(proxy => proxy.CancelUpdate(userName));
		}

		public UpdateInfo GetUpdateInfo()
		{
			return DoWithValidation(proxy => proxy.GetUpdateInfo());
		}

		public void CheckUpdates()
		{
			DoWithValidation(proxy => proxy.CheckUpdates());
		}

		public void ResetManualUpdateCheck()
		{
			DoWithValidation(proxy => proxy.ResetManualUpdateCheck());
		}

		public void AddNotifications(Notification[] notifiactions)
		{
			DoWithValidation(proxy => proxy.AddNotifications(notifiactions));
		}
		public Profile[] GetWorkstationProfiles()
		{
			Profile[] profiles = null;
			// The lambda assigns the captured local, so profiles stays null if the delegate never
			// runs.
			DoWithValidation(proxy => profiles = proxy.GetWorkstationProfiles());
			return profiles;
		}
		public void SetUserSession(string externalId)
		{
			DoWithValidation(proxy => proxy.SetUserSession(externalId));
		}
		public void StartWorkstationSync()
		{
			DoWithValidation(proxy => proxy.StartWorkstationSync());
		}
		/// <summary>
		/// Null means the service returned no account id; the value passes through unchanged.
		/// </summary>
		public int? GetWorkstationAccountId()
		{
			return DoWithValidation(proxy => proxy.GetWorkstationAccountId());
		}
		public WorkstationCommand GetWorkstationCommand(string userName, out Guid correlationId)
		{
			// C# forbids using an out parameter inside a lambda, so the proxy writes into this
			// captured local, which is copied to correlationId afterwards. It starts as Guid.Empty
			// so the out parameter is definitely assigned.
			Guid localCorrelationId = Guid.Empty;
			var result = DoWithValidation(proxy => proxy.GetWorkstationCommand(userName, out localCorrelationId));
			correlationId = localCorrelationId;
			return result;
		}

		public void SendWorkstationCommandResult(WorkstationCommandResult result, Guid correlationId)
		{
			DoWithValidation(proxy => proxy.SendWorkstationCommandResult(result, correlationId));
		}

		public void SetConnectedServerName(string serverName)
		{
			DoWithValidation(proxy => proxy.SetConnectedServerName(serverName));
		}

		#endregion
	}
}
