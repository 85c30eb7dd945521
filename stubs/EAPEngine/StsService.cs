// Stand-in EAP server: the STS. Answers WS-Trust 1.3 Issue requests on the endpoints Windows,
// Password, Token and Domain. Password logon checks the UsernameToken against the data file;
// Token logon is the two-step challenge-response (a random, then its signature by the token's
// key, checked with the public key of the data file); a Token request without CryptoParameter
// is a workstation logon by its name. Windows and Domain logons can't be checked here and are
// refused.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using MelmeLin.Common;
using MelmeLin.Common.ClaimsIdentity;
using MelmeLin.Common.Tokens.Authentication;
using Microsoft.IdentityModel.Protocols.WSTrust;

namespace EAPEngine
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
    public class StsService : IWSTrust13SyncContract
    {
        private const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

        private readonly EapServer m_Server;
        private readonly ConcurrentDictionary<string, byte[]> m_Randoms = new ConcurrentDictionary<string, byte[]>();

        public StsService(EapServer server)
        {
            m_Server = server;
        }

        public Message ProcessTrust13Issue(Message message)
        {
            string[] segments = message.Headers.To.Segments;
            string endpoint = segments[segments.Length - 1].TrimEnd('/');
            if (endpoint == "v33")
                endpoint = segments[segments.Length - 2].TrimEnd('/');
            XElement security = ReadSecurityHeader(message);
            RequestSecurityToken rst;
            using (XmlDictionaryReader reader = message.GetReaderAtBodyContents())
                rst = new RequestSerializer().ReadXml(reader, new WSTrustSerializationContext());

            var rstr = new RequestSecurityTokenResponse { Context = rst.Context };
            Account account;
            switch (endpoint)
            {
                case "Password":
                    XNamespace wsse = WsseNamespace;
                    XElement userNameToken = security == null ? null : security.Element(wsse + "UsernameToken");
                    string name = userNameToken == null ? null : (string)userNameToken.Element(wsse + "Username");
                    XElement user = m_Server.Data.FindUser(u => (string)u.Attribute("AccountName") == name);
                    if (user == null || (string)user.Attribute("Password") != (string)userNameToken.Element(wsse + "Password"))
                        return Refuse(message, "The user name or password is incorrect.");
                    account = new Account(user, false);
                    break;
                case "Token":
                    object cryptoParameter;
                    if (!rst.Properties.TryGetValue(JmsClaimsUserAccountIdentity.CryptoParameter, out cryptoParameter))
                    {
                        object workstationName;
                        rst.Properties.TryGetValue(JmsAuthInfo.JmsClientWorkstationFullName, out workstationName);
                        XElement workstation = m_Server.Data.FindWorkstation((string)workstationName);
                        if (workstation == null)
                            return Refuse(message, string.Format("Workstation '{0}' is not registered.", workstationName));
                        account = new Account(workstation, true);
                        break;
                    }
                    account = ProcessTokenStep((string)cryptoParameter, (string)rst.Properties[JmsClaimsUserAccountIdentity.TokenAuthenticationData], rstr);
                    if (account == null)
                        return Reply(message, rstr);
                    break;
                default:
                    return Refuse(message, string.Format("{0} authentication is not available on this server.", endpoint));
            }

            string tokenId = "_" + Guid.NewGuid().ToString("N");
            DateTime created = DateTime.UtcNow;
            account.Expires = created + m_Server.Data.TokenLifetime;
            m_Server.IssuedTokens[tokenId] = account;
            var tokenXml = new XmlDocument();
            tokenXml.LoadXml(new XElement(EapServer.TokenNamespace + "Token", new XAttribute("Id", tokenId), new XAttribute("Account", account.Name)).ToString());
            rstr.RequestedSecurityToken = new RequestedSecurityToken(tokenXml.DocumentElement);
            rstr.Lifetime = new Lifetime(created, account.Expires);
            rstr.Properties[JmsAuthInfo.JmsAuthInfoUserName] = account.Name;
            rstr.Properties[JmsAuthInfo.JmsAuthInfoUserExternalId] = account.ExternalId;
            rstr.Properties[JmsAuthInfo.JmsAuthInfoAccountSystemName] = account.AccountSystem;
            rstr.Properties[JmsAuthInfo.JmsAuthInfoClientCredentialType] = endpoint;
            Console.WriteLine("STS: token issued to '{0}' ({1})", account.Name, endpoint);
            return Reply(message, rstr);
        }

        /// <summary>
        /// One step of the token logon; the account once the signature checks out, else null with
        /// the step's answer in the RSTR.
        /// </summary>
        private Account ProcessTokenStep(string state, string data, RequestSecurityTokenResponse rstr)
        {
            StsTokenAuthenticationState step;
            Enum.TryParse(state, out step);
            if (step == StsTokenAuthenticationState.ClientRequestRandom)
            {
                var random = new byte[StsRandom.RandomSize];
                using (var rng = RandomNumberGenerator.Create())
                    rng.GetBytes(random);
                string context = Guid.NewGuid().ToString("N");
                m_Randoms[context] = random;
                SetTokenStep(rstr, StsTokenAuthenticationState.ServerResponseRandom, BinarySerializationHelpers.SerializeString(new StsGetRandomResult
                {
                    EncryptRandomStr = Convert.ToBase64String(random),
                    AuthenticatorProvider = "RSA-SHA256",
                    ServerContext = context
                }));
                return null;
            }

            byte[] expected;
            var response = step == StsTokenAuthenticationState.ClientRequestVerify ? BinarySerializationHelpers.DeserializeString<StsRandomClientResponse>(data) : null;
            if (response == null || !m_Randoms.TryRemove(response.ServerContext ?? string.Empty, out expected))
            {
                SetTokenStep(rstr, StsTokenAuthenticationState.Error, "Unknown token authentication step or context.");
                return null;
            }

            byte[] signed = Encoding.UTF8.GetBytes(response.Random.ToString());
            XElement token = response.Random.Random == Convert.ToBase64String(expected)
                ? m_Server.Data.Tokens.FirstOrDefault(t => Verify((string)t.Attribute("Authenticator"), signed, response.ClientSign))
                : null;
            XElement user = token == null ? null : m_Server.Data.FindUser(u => (string)u.Attribute("Id") == (string)token.Attribute("User"));
            SetTokenStep(rstr, StsTokenAuthenticationState.ServerResponseVerify, (user != null).ToString());
            return user == null ? null : new Account(user, false);
        }

        private static bool Verify(string publicKeyXml, byte[] data, string signature)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(publicKeyXml);
                return rsa.VerifyData(data, CryptoConfig.MapNameToOID("SHA256"), Convert.FromBase64String(signature ?? string.Empty));
            }
        }

        private static void SetTokenStep(RequestSecurityTokenResponse rstr, StsTokenAuthenticationState state, string data)
        {
            rstr.Properties[JmsClaimsUserAccountIdentity.CryptoParameter] = state.ToString();
            rstr.Properties[JmsClaimsUserAccountIdentity.TokenAuthenticationData] = data;
        }

        private static XElement ReadSecurityHeader(Message message)
        {
            int index = message.Headers.FindHeader("Security", WsseNamespace);
            if (index < 0)
                return null;
            using (XmlDictionaryReader reader = message.Headers.GetReaderAtHeader(index))
                return XElement.Load(reader);
        }

        /// <summary>The refusal as a fault reply (Mono's dispatcher answers a thrown FaultException as an internal error).</summary>
        private static Message Refuse(Message request, string reason)
        {
            Console.WriteLine("STS: refused: {0}", reason);
            return Message.CreateMessage(request.Version, MessageFault.CreateFault(FaultCode.CreateSenderFaultCode("FailedAuthentication", WSTrust13Constants.NamespaceURI), new FaultReason(reason)), request.Headers.Action);
        }

        private static Message Reply(Message request, RequestSecurityTokenResponse rstr)
        {
            return Message.CreateMessage(request.Version, WSTrust13Constants.NamespaceURI + "/RSTR/IssueFinal", new RstrWriter(rstr));
        }

        private class RstrWriter : BodyWriter
        {
            private readonly RequestSecurityTokenResponse m_Rstr;

            public RstrWriter(RequestSecurityTokenResponse rstr) : base(true)
            {
                m_Rstr = rstr;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                new ResponseSerializer().WriteXml(m_Rstr, writer, new WSTrustSerializationContext());
            }
        }

        /// <summary>Reads every extra element that the client proxies write.</summary>
        private class RequestSerializer : JmsBaseRequestSerializer
        {
            public override string[] GetCustomParameters()
            {
                return new[]
                {
                    JmsClaimsUserAccountIdentity.ClientAssemblyVersionParameter, JmsClaimsUserAccountIdentity.ClientTransportVersionParameter,
                    JmsAuthInfo.JmsClientWorkstationFullName, JmsClaimsUserAccountIdentity.CryptoParameter, JmsClaimsUserAccountIdentity.TokenAuthenticationData,
                    JmsClaimsWorkstationAccountIdentity.IsWorkstation, JmsClaimsWorkstationAccountIdentity.JmsClientDnsName,
                    JmsClaimsWorkstationAccountIdentity.JmsClientOSName, JmsClaimsWorkstationAccountIdentity.JmsClientOSVersion
                };
            }
        }

        /// <summary>Writes the logon details and the token logon steps.</summary>
        private class ResponseSerializer : JmsBaseResponseSerializer
        {
            public override string[] GetCustomParameters()
            {
                return JmsAuthInfo.All.Concat(new[] { JmsClaimsUserAccountIdentity.CryptoParameter, JmsClaimsUserAccountIdentity.TokenAuthenticationData }).ToArray();
            }
        }
    }
}
