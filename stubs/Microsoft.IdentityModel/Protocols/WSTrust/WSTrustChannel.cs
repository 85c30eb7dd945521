// Stand-in for the WIF 3.5 WS-Trust client runtime (Microsoft.IdentityModel.Protocols.WSTrust):
// the channel factory and channel that send an RST to an STS and read its RSTR, and the
// ChannelFactoryOperations that let a business channel carry the issued token. The STS call
// is a plain WCF request/reply of the WS-Trust 1.3 Issue action over the binding the caller
// gives; the factory's user name credentials travel as a WS-Security UsernameToken header,
// and the issued token as a WS-Security header of every business call.
using System;
using System.IdentityModel.Tokens;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Security;
using System.ServiceModel.Security.Tokens;
using System.Xml;

namespace Microsoft.IdentityModel.Protocols.WSTrust
{
    [ServiceContract(Name = "WSTrust13Sync", Namespace = WSTrust13Constants.NamespaceURI)]
    public interface IWSTrust13SyncContract
    {
        [OperationContract(Name = "Trust13Issue", Action = WSTrust13Constants.NamespaceURI + "/RST/Issue",
            ReplyAction = WSTrust13Constants.NamespaceURI + "/RSTR/IssueFinal")]
        Message ProcessTrust13Issue(Message message);
    }

    public class WSTrustChannelFactory : ChannelFactory<IWSTrust13SyncContract>
    {
        public WSTrustChannelFactory(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
            WSTrustRequestSerializer = new WSTrust13RequestSerializer();
            WSTrustResponseSerializer = new WSTrust13ResponseSerializer();
        }

        /// <summary>
        /// Setting this has no effect in this stub: the channel always uses the WS-Trust 1.3
        /// contract and serializers, whereas in WIF the trust version chooses them.
        /// </summary>
        public TrustVersion TrustVersion { get; set; }

        public WSTrustRequestSerializer WSTrustRequestSerializer { get; set; }

        public WSTrustResponseSerializer WSTrustResponseSerializer { get; set; }

        public new WSTrustChannel CreateChannel()
        {
            return new WSTrustChannel(this, base.CreateChannel());
        }
    }

    public class WSTrustChannel
    {
        private readonly WSTrustChannelFactory m_Factory;
        private readonly IWSTrust13SyncContract m_Inner;

        public WSTrustChannel(WSTrustChannelFactory factory, IWSTrust13SyncContract inner)
        {
            m_Factory = factory;
            m_Inner = inner;
        }

        public SecurityToken Issue(RequestSecurityToken rst)
        {
            RequestSecurityTokenResponse rstr;
            return Issue(rst, out rstr);
        }

        /// <summary>
        /// Sends the RST; a fault reply is thrown as FaultException. The token is the XML of the
        /// RSTR's RequestedSecurityToken, valid for its Lifetime.
        /// </summary>
        public SecurityToken Issue(RequestSecurityToken rst, out RequestSecurityTokenResponse rstr)
        {
            MessageVersion version = m_Factory.Endpoint.Binding.MessageVersion;
            Message request = Message.CreateMessage(version, WSTrust13Constants.NamespaceURI + "/RST/Issue",
                new XmlBodyWriter(w => m_Factory.WSTrustRequestSerializer.WriteXml(rst, w, new WSTrustSerializationContext())));
            UserNamePasswordClientCredential userName = m_Factory.Credentials.UserName;
            if (!string.IsNullOrEmpty(userName.UserName))
                request.Headers.Add(new SecurityHeader(w =>
                {
                    w.WriteStartElement("UsernameToken", SecurityHeader.WsseNamespace);
                    w.WriteElementString("Username", SecurityHeader.WsseNamespace, userName.UserName);
                    w.WriteElementString("Password", SecurityHeader.WsseNamespace, userName.Password ?? string.Empty);
                    w.WriteEndElement();
                }));
            Message reply = m_Inner.ProcessTrust13Issue(request);
            if (reply.IsFault)
                throw FaultException.CreateFault(MessageFault.CreateFault(reply, int.MaxValue), typeof(object));
            using (XmlDictionaryReader reader = reply.GetReaderAtBodyContents())
                rstr = m_Factory.WSTrustResponseSerializer.ReadXml(reader, new WSTrustSerializationContext());
            if (rstr.RequestedSecurityToken == null)
                return null;
            DateTime created = DateTime.UtcNow, expires = DateTime.MaxValue;
            if (rstr.Lifetime != null)
            {
                created = rstr.Lifetime.Created ?? created;
                expires = rstr.Lifetime.Expires ?? expires;
            }
            // The symmetric proof key the RST asked for; it bears the token's Id.
            XmlElement tokenXml = rstr.RequestedSecurityToken.SecurityTokenXml;
            // This stub makes the proof key on the client from random bytes, KeySizeInBits or else
            // 256 bits (32 bytes); WIF builds the proof key from what the RSTR returns, so the STS
            // knows it too.
            var proofKey = new byte[(rst.KeySizeInBits ?? 256) / 8];
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                rng.GetBytes(proofKey);
            var proofToken = new BinarySecretSecurityToken(tokenXml.GetAttribute("Id"), proofKey);
            // The attached and unattached token references are passed as null here, while WIF
            // takes them from the RSTR.
            return new GenericXmlSecurityToken(tokenXml, proofToken, created, expires, null, null, null);
        }

        public void Abort()
        {
            ((ICommunicationObject)m_Inner).Abort();
        }
    }

    /// <summary>
    /// ConfigureChannelFactory does nothing in this stub; in WIF it replaces the factory's
    /// ClientCredentials with FederatedClientCredentials.
    /// </summary>
    public static class ChannelFactoryOperations
    {
        /// <summary>Nothing to prepare: the issued token is joined in CreateChannelWithIssuedToken.</summary>
        public static void ConfigureChannelFactory<T>(ChannelFactory<T> channelFactory)
        {
        }

        /// <summary>A channel whose every request carries the token in a WS-Security header.</summary>
        public static T CreateChannelWithIssuedToken<T>(ChannelFactory<T> factory, SecurityToken issuedToken)
        {
            var xmlToken = (GenericXmlSecurityToken)issuedToken;
            factory.Endpoint.Behaviors.Add(new IssuedTokenBehavior(xmlToken.TokenXml));
            return factory.CreateChannel();
        }

        private class IssuedTokenBehavior : IEndpointBehavior, IClientMessageInspector
        {
            private readonly XmlElement m_TokenXml;

            public IssuedTokenBehavior(XmlElement tokenXml)
            {
                m_TokenXml = tokenXml;
            }

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
                clientRuntime.MessageInspectors.Add(this);
            }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }

            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                // Only the token XML is copied into the header; unlike WIF, nothing here signs the
                // message with the token's proof key.
                request.Headers.Add(new SecurityHeader(m_TokenXml.WriteTo));
                return null;
            }

            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
            }
        }
    }

    /// <summary>The wsse:Security header with the given content.</summary>
    internal class SecurityHeader : MessageHeader
    {
        public const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

        private readonly Action<XmlWriter> m_WriteContents;

        public SecurityHeader(Action<XmlWriter> writeContents)
        {
            m_WriteContents = writeContents;
        }

        public override string Name
        {
            get { return "Security"; }
        }

        public override string Namespace
        {
            get { return WsseNamespace; }
        }

        protected override void OnWriteHeaderContents(XmlDictionaryWriter writer, MessageVersion messageVersion)
        {
            m_WriteContents(writer);
        }
    }

    internal class XmlBodyWriter : BodyWriter
    {
        private readonly Action<XmlWriter> m_Write;

        public XmlBodyWriter(Action<XmlWriter> write)
            : base(true)
        {
            m_Write = write;
        }

        protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
        {
            m_Write(writer);
        }
    }
}
