using System;
using System.ServiceModel.Description;
using System.ServiceModel.Configuration;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using MelmeLin.Transport;
using log4net;

namespace MelmeLin.Client.Components
{
	/// <summary>
	/// Behavior для добавление данных о версии клиента.
	/// Для конкректной ноды(endpoint) добавление данных осуществляется на стороне клиента
	/// </summary>
	public class SecurityClientBehavior : BehaviorExtensionElement, IEndpointBehavior
	{
		/// <summary>
		/// The client-side work is done only in ApplyClientBehavior; this and the other empty
		/// members exist because IEndpointBehavior requires them.
		/// </summary>
		public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
		{
		}

		/// <summary>
		/// Добавление MessageInspector, который добавит sign-данные на стороне клиента
		/// </summary>
		/// <param name="endpoint"></param>
		/// <param name="clientRuntime"></param>
		public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
		{
            // One inspector is added per endpoint it is applied to, so every request on that
            // endpoint gets the version headers.
            clientRuntime.MessageInspectors.Add(new SecurityClientMessageInspector());
		}

		public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
		{
		}

		public void Validate(ServiceEndpoint endpoint)
		{
		}

		public override Type BehaviorType
		{
			get
			{
				return typeof(SecurityClientBehavior);
			}
		}

		/// <summary>
		/// Lets the class be registered as a behavior extension in configuration; each configured
		/// use gets a fresh instance.
		/// </summary>
		protected override object CreateBehavior()
		{
			return new SecurityClientBehavior();
		}
	}
}
