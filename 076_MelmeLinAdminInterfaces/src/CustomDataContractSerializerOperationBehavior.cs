/*
 * Subclass of WCF's DataContractSerializerOperationBehavior that carries a reference-preservation
 * flag and a maximum object-graph item count into the serializers it creates. With the flag set,
 * shared or cyclic object graphs can round-trip.
 */
using System.ServiceModel.Description;
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;
using System.Xml;

namespace MelmeLin.Admin.Interfaces
{
	public class CustomDataContractSerializerOperationBehavior : DataContractSerializerOperationBehavior
	{
		bool _preserveReferences;
		Int32 _maxItemsInObjectGraph = 65536;

		public CustomDataContractSerializerOperationBehavior(OperationDescription operationDescription,
			bool preserveReferences, Int32 maxItemsInObjectGraph)
			: base(operationDescription)
		{
			this._preserveReferences = preserveReferences;
			this._maxItemsInObjectGraph = maxItemsInObjectGraph;
		}

		public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
		{
			return new DataContractSerializer(type, name, ns, knownTypes);
		}

		public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name,
			XmlDictionaryString ns, IList<Type> knownTypes)
		{
			// Combines the stored limit and flag with the IgnoreExtensionDataObject and
			// DataContractSurrogate settings inherited from the base behavior.
			return new DataContractSerializer(type, name, ns, knownTypes,
				 _maxItemsInObjectGraph,
				 this.IgnoreExtensionDataObject,
				 _preserveReferences,
				 this.DataContractSurrogate);
		}
	}
}
