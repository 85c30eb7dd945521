/*
 * Operation-level attribute that swaps in a DataContractSerializer configured with a
 * reference-preservation flag and an object-graph item limit. On both the client proxy and the
 * service dispatcher it builds a fresh CustomDataContractSerializerOperationBehavior from its
 * stored settings and delegates to that behavior. The binding-parameter and validation hooks do
 * nothing.
 */
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System;

namespace MelmeLin.Admin.Interfaces
{
	public class CustomDataContractSerializerAttribute : Attribute, IOperationBehavior
	{
		bool _preserveReferences;
		/// <summary>
		/// The only constructor always overwrites this default of 65536.
		/// </summary>
		Int32 _maxItemsInObjectGraph = 65536;

		public CustomDataContractSerializerAttribute(bool preserveReferences, Int32 maxItemsInObjectGraph)
		{
			this._preserveReferences = preserveReferences;
			this._maxItemsInObjectGraph = maxItemsInObjectGraph;
		}

		public void AddBindingParameters(OperationDescription description, System.ServiceModel.Channels.BindingParameterCollection parameters)
		{
		}

		public void ApplyClientBehavior(OperationDescription description, ClientOperation proxy)
		{
			// A new behavior is built on each call, so the client and dispatcher sides share no
			// serializer state.
			var dcsOperationBehavior = new CustomDataContractSerializerOperationBehavior(
				 description, _preserveReferences, _maxItemsInObjectGraph);
			((IOperationBehavior)dcsOperationBehavior).ApplyClientBehavior(description, proxy);
		}

		public void ApplyDispatchBehavior(OperationDescription description, DispatchOperation dispatch)
		{
			var dcsOperationBehavior = new CustomDataContractSerializerOperationBehavior(
				 description, _preserveReferences, _maxItemsInObjectGraph);
			((IOperationBehavior)dcsOperationBehavior).ApplyDispatchBehavior(description, dispatch);
		}

		public void Validate(OperationDescription description)
		{
		}
	}
}
