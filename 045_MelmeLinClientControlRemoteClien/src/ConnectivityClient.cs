/*
 * Builds a WCF client for the IConnectivity contract from a URL. When the URL's scheme is https it
 * switches the binding to transport security. It reports connectivity by combining the base
 * connection state with a live remote Check call.
 */
using System;
using MelmeLin.Transport;
using MelmeLin.Common.WCF;
using log4net;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Client.ControlRemoteClient
{
	public class ConnectivityClient :
		RemoteClientBase<IConnectivity> // inner client
	{
		readonly ILog _logger;

		[Trace]
		public ConnectivityClient(string url)
		{
			_logger = LogManager.GetLogger("ConnectivityClient");
				
			_logger.DebugFormat("Given url: {0}", url);
			var uri = new Uri(url);
			bool security = false;
			string scheme = uri.Scheme;
			if (scheme == "https")
			{
				security = true;
			}
			else
			{
				security = false;
			}
			_logger.DebugFormat("Enable security: {0}", security);
			InitByUrl(url, security);
			// Runs only after InitByUrl, since m_BaseBinding must exist; the cast throws
			// InvalidCastException if that binding is not a WSHttpBinding.
			if (security)
			{
                ((System.ServiceModel.WSHttpBinding)m_BaseBinding).Security.Mode = System.ServiceModel.SecurityMode.Transport;
                ((System.ServiceModel.WSHttpBinding)m_BaseBinding).Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.None;
                ((System.ServiceModel.WSHttpBinding)m_BaseBinding).Security.Message.ClientCredentialType = System.ServiceModel.MessageCredentialType.None;
			}
			m_factoryWrapper.FactoryEndpoint.Behaviors.Add(new ClientMachineNameBehavior());
		}
		[Trace]
		public override bool Connected
		{
			get
			{
				var connected = base.Connected;
				_logger.DebugFormat("base.Connected: {0}", connected);
				// Skips the remote round trip when the base already reports a disconnect.
				if (!connected)  return false;
				try
				{
			        // Any failure of the remote Check, of whatever exception type, is logged and
			        // turned into false instead of propagating to the caller.
			        DoWithValidation(x => x.Check());
                    _logger.Warn("Check passed");
					return true;
				}
				catch(Exception ex)
				{
                    _logger.Warn("Check failed", ex);
					return false;
				}
			}
		}

		public string ServerName
		{
			get
			{
				// Read from the process-wide ClientMachineNameContext singleton rather than from
				// this instance, so the value is shared by all clients.
				return ClientMachineNameContext.GetInstance().RemoteMachineName;
			}
		}
	}

}
