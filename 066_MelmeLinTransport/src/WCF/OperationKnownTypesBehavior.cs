using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using System.Xml;

namespace MelmeLin.Transport
{
    /// <summary>
    /// Hands an operation's known types ([ServiceKnownType]) to its serializers. Mono's WCF gives
    /// the serializers of synchronous operations none of them, so a derived data contract (such
    /// as a token command) would not be expected there.
    /// </summary>
    public class OperationKnownTypesBehavior : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription m_Operation;

        public OperationKnownTypesBehavior(OperationDescription operation)
            : base(operation)
        {
            m_Operation = operation;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, KnownTypes(knownTypes));
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, KnownTypes(knownTypes));
        }

        private IList<Type> KnownTypes(IEnumerable<Type> knownTypes)
        {
            return (knownTypes ?? new Type[0]).Union(m_Operation.KnownTypes).ToList();
        }

        /// <summary>
        /// Puts the behavior in place of the serializer behavior of every operation of the
        /// endpoint.
        /// </summary>
        public static void Apply(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new OperationKnownTypesBehavior(operation));
            }
        }
    }
}
