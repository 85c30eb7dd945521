/*
 * Runs the client's WCF proxies against an in-process EapServer that listens on a loopback port
 * and is loaded from a data file in the test output folder. xUnit creates a new instance for each
 * test, so the constructor picks a free port, builds the STS and ClientManager addresses and
 * starts a new server, and Dispose stops it. Config fills any proxy config with these addresses
 * and the client's version strings; User adds password and token callbacks, and Workstation asks
 * for token logon under a DNS name. The tests cover connectivity, user and workstation logon,
 * refusals, server loss, silent re-logon after a server restart, multi-step actions and typed
 * faults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Text;
using EAPEngine;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Client.Interfaces;
using MelmeLin.Common;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens.Authentication;
using MelmeLin.Common.WCF;
using MelmeLin.Transport;
using MelmeLin.Transport.STS;
using MelmeLin.Transport.STS.Proxies;
using MelmeLin.Transport.STS.ProxyConfig;
using Xunit;

namespace MelmeLin.Transport.Tests
{
    /// <summary>
    /// The client's proxies (048 over 066) against the stand-in EAP server on a loopback port,
    /// with the binding of App.config.
    /// </summary>
    public class TransportTests : IDisposable
    {
        /// <summary>The key of Alice's token; the server's data file holds its public half.</summary>
        private const string AliceTokenKey = "<RSAKeyValue><Modulus>o2I56vM0Rze6DQAjVeVt+mtvwnN6C9C80MSbMKeHxx4WgjOXvLKTqzJmHmDwBQSdFr/U9EAgvAaRX2U7anQx9fUbsZDnB1mR+9MqQRZkxo5nVLahw6MFyKnHRp3YUbyktbrodxMEhtjBzK2lPWT1QkKvITSAcTAZ2XIFEgHchns=</Modulus><Exponent>AQAB</Exponent><P>1+JSSKaDG7IzhjKuLq1AGx8OK7zRe9mChD5sMMu+BOIaX1IWEHRqr0gVJh9ztr0VdvdfwdH/Cmq0MYWi/pzYyw==</P><Q>wb5xu5t4iQaxkKPbVw4yXj46ZX5xcPvAA+znYz/tIVjTNdN1fob+StiGtc1+regA2AIOi0lIiPydl69VgH9DEQ==</Q><DP>EnhLf+m3F9yEKfwWCOpLrMZYaQeLiKQQVY4dpYMY68QIa5VTS+8Z3Ys2O/++36iHuJjreWKlBlgguIftbQkwRw==</DP><DQ>VuPifhEr7chiukvCgziKvlmKNxqOJe3CIACPhaOV5e7AStObTjOcuFSDleWjersiJb5GZ5FmRomE5BJudkKdAQ==</DQ><InverseQ>DtRHY7HU4NvjIpTWMx9UkoDBKJpZE/q+nTrkwCeSoYg0wYjZy+THaMS53P1FoOk7EH+PETd9x5rLt0WcqA/CjQ==</InverseQ><D>PVruyxeHw1LfEHDD1EbzVP4xmwFIjNVXgsLCULQpHhJje4OqcNdS8xBbHv9iQ1AnOdrSOuM2J8YDo6JdfK2j8NLFyB1wAYRpncsdWSr/G69G9aa55o4EjOpkKRG+A7Uqhln/5/fOgKQRPkcTgT7d3JOJ4WRaLhVFSgKQG3Rpk+E=</D></RSAKeyValue>";

        /// <summary>
        /// Both addresses use the port chosen in the constructor, so a restarted server listens
        /// where the proxies already point.
        /// </summary>
        private readonly string m_Sts;
        private readonly string m_ClientManager;
        /// <summary>
        /// Not readonly, because StartServer replaces the server when a test restarts it.
        /// </summary>
        private EapServer m_Server;

        public TransportTests()
        {
            // Port 0 lets the system pick a free port; the listener is stopped right away so that
            // the server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            m_Sts = "http://localhost:" + port + "/EAPEngine/Default/STS";
            m_ClientManager = "http://localhost:" + port + "/EAPEngine/Default/ClientManager";
            StartServer();
        }

        private void StartServer()
        {
            // The server takes its users, tokens and profiles from EAPEngine.data.xml in the
            // output folder and serves both addresses.
            m_Server = new EapServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EAPEngine.data.xml"), m_Sts, m_ClientManager, "WSHttp");
        }

        public void Dispose()
        {
            m_Server.Dispose();
        }

        /// <summary>
        /// Generic, so that callers get their derived config type back. The business address is the
        /// ClientManager address plus the federation suffix, and the version strings come from the
        /// shared ClientVersionContext.
        /// </summary>
        private T Config<T>(T config, string workstation) where T : WsTrustBaseClientProxyConfig
        {
            config.StsAddress = m_Sts;
            config.BlServiceAddress = m_ClientManager + RemoteClientBase.FederationSuffix;
            config.ClientAssemblyVersion = ClientVersionContext.GetInstance().ClientAssemblyVersionStr;
            config.ClientTransportVersion = ClientVersionContext.GetInstance().ClientTransportVersionStr;
            config.WorkstationFullName = workstation;
            return config;
        }

        /// <summary>
        /// The default key must be a compile-time constant, which is why AliceTokenKey is a const.
        /// The proxy calls these callbacks only when it needs credentials, and the selected token
        /// is fixed.
        /// </summary>
        private WsTrustUserClientManagerProxy User(string name, string password, string tokenKey = AliceTokenKey)
        {
            var config = Config(new WsTrustUserProxyConfig(), "ws1.example.local");
            config.GetUserNameAndPassword = type => new PasswordCredentials { UserName = name, UserPassword = password };
            config.GetTokenAuthentication = info => new KeyToken(tokenKey);
            return new WsTrustUserClientManagerProxy(config) { GetSelectedToken = () => new TokenInfo { TokenId = "10", ModelId = "1" } };
        }

        private WsTrustWorkstationClientManagerProxy Workstation(string name)
        {
            // The same name serves as DnsName and as WorkstationFullName, and token credentials
            // are tried first.
            var config = Config(new WsTrustWorkstationProxyConfig { PriorityCredentialType = EClientCredentialType.Token, DnsName = name }, name);
            return new WsTrustWorkstationClientManagerProxy(config);
        }

        [Fact]
        public void ConnectivityCheckReachesTheServerAndLearnsItsName()
        {
            // The connectivity endpoint is the ClientManager address plus its own suffix, over the
            // configured basic HTTP binding.
            var factory = new ChannelFactory<IConnectivity>(RemoteClientBase.GetConfiguredBasicHttpBinding(false), m_ClientManager + RemoteClientBase.ConnectivitySuffix);
            factory.Endpoint.Behaviors.Add(new ClientMachineNameBehavior());
            // The machine name is cleared first, so the assertion can only pass if this call set
            // it.
            ClientMachineNameContext.GetInstance().RemoteMachineName = null;

            factory.CreateChannel().Check();

            // The server runs in this process, so the name it reports is this machine's name.
            Assert.Equal(Environment.MachineName, ClientMachineNameContext.GetInstance().RemoteMachineName);
        }

        [Fact]
        public void UserLogsOnWithPasswordAndCallsTheClientManagerWithTheIssuedToken()
        {
            var proxy = User("alice", "alice-pass");
            AuthEventArgs authenticated = null;
            proxy.Authenticated += (s, e) => authenticated = e;

            proxy.Authenticate(EClientCredentialType.Password);

            Assert.True(proxy.IsAuthenticated);
            // The Authenticated event carries the full name with its LOCAL prefix.
            Assert.Equal(@"LOCAL\alice", authenticated.Info.FullName);
            // These calls pass only if the proxy sends the token it was issued at logon.
            Assert.Equal("0A1B2C3D", proxy.GetUserTokens().Single().GlobalId);
            Assert.Equal("Token enroll policy", proxy.GetUserProfile("TOKEN_ENROLL_POLICY").Name);
            Assert.Equal("bob", proxy.GetUserByExternalId("S-1-5-21-1000-1002").AccountName);
        }

        [Fact]
        public void UserLogsOnWithTokenByChallengeResponse()
        {
            // With no name or password, only the token's challenge and response can succeed.
            var proxy = User(null, null);

            proxy.Authenticate(EClientCredentialType.Token);

            Assert.True(proxy.IsAuthenticated);
            Assert.Equal("alice", proxy.GetUserById(1).AccountName);
            // A token whose key the server does not know fails the verification.
            string otherKey;
            // A new 1024-bit key that the server's data file does not hold.
            using (var rsa = new RSACryptoServiceProvider(1024))
                otherKey = rsa.ToXmlString(true);
            Assert.Throws<StsTokenAuthenticationException>(() => User(null, null, otherKey).Authenticate(EClientCredentialType.Token));
        }

        [Fact]
        public void WrongPasswordEndsInTheClientsAuthenticationException()
        {
            var proxy = User("alice", "wrong");
            AuthErrorEventArgs notAuthenticated = null;
            proxy.NotAuthenticated += (s, e) => notAuthenticated = e;

            // A wrong password is thrown as NotAuthenticateException with the server's message as
            // inner exception, and the NotAuthenticated event is not raised.
            var refused = Assert.Throws<NotAuthenticateException>(() => proxy.Authenticate(EClientCredentialType.Password));

            Assert.False(proxy.IsAuthenticated);
            Assert.Equal("The user name or password is incorrect.", refused.InnerException.Message);
            Assert.Null(notAuthenticated);
        }

        [Fact]
        public void LogonWithTheServerDownReportsTheServerNotAvailable()
        {
            var proxy = User("alice", "alice-pass");
            AuthErrorEventArgs notAuthenticated = null;
            proxy.NotAuthenticated += (s, e) => notAuthenticated = e;
            // The server is stopped before logon. Unlike a refused password, this does not throw:
            // it is reported through the event with its reason and the endpoint exception.
            m_Server.Dispose();

            proxy.Authenticate(EClientCredentialType.Password);

            Assert.False(proxy.IsAuthenticated);
            Assert.Equal(EAuthErrorReason.ServerIsNotAvailable, notAuthenticated.Reason);
            Assert.IsType<EndpointNotFoundException>(notAuthenticated.Error);
        }

        [Fact]
        public void WorkstationLogsOnAndGetsItsAccountProfilesAndHeartbeat()
        {
            var proxy = Workstation("ws1.example.local");

            // AuthenticateIsNeed logs the workstation on.
            proxy.AuthenticateIsNeed();

            Assert.Equal(7, proxy.GetWorkstationAccountId());
            // The codes are asserted in this order, so the order the server returns is part of the
            // check.
            Assert.Equal(new[] { "CLIENT_POLICY", "EMS_WORKSTATION_SYNC_POLICY" }, proxy.GetWorkstationProfiles().Select(p => p.Code));
            // Heatbeat is the API's own spelling, and the server records the call as the
            // workstation name followed by that word.
            proxy.Heatbeat();
            Assert.Contains("ws1.example.local: Heatbeat", m_Server.Calls);
        }

        [Fact]
        public void NotificationsAndActionStepsReachTheServer()
        {
            var proxy = Workstation("ws1.example.local");
            proxy.AuthenticateIsNeed();

            proxy.AddClientNotifications(new[] { new Notification { EventCategotyCode = "TOKEN_SYNC", Description = "synced" } });
            Assert.Equal("synced", m_Server.Notifications.Single().Description);

            // The action runs in steps. BeginAction gives the first commands, FromDataToClient
            // builds the answer, and ProcessAction returns true with the next step while more
            // follow. The second call returns false, and FinishAction returns the action's type.
            ActionDataToClient step = proxy.BeginAction(new WorkstationSyncActionParams());
            Assert.IsType<EnumCertificateObjectsCommand>(step.Commands.Single());
            var dataToServer = ActionDataToServer.FromDataToClient(step);
            Assert.True(proxy.ProcessAction(dataToServer, out step));
            Assert.IsType<EnumCryptoDeviceObjectsCommand>(step.Commands.Single());
            Assert.False(proxy.ProcessAction(dataToServer, out step));
            Assert.Equal(ActionType.WorkstationSync, proxy.FinishAction(dataToServer));
        }

        [Fact]
        public void WorkstationReauthenticatesSilentlyAfterASecurityFault()
        {
            var proxy = Workstation("ws1.example.local");
            proxy.AuthenticateIsNeed();
            var reasons = new List<EAuthErrorReason>();
            proxy.NotAuthenticated += (s, e) => reasons.Add(e.Reason);

            // A restarted server knows no token issued before.
            m_Server.Dispose();
            // The new server uses the same addresses, so the proxy reaches it with a token the new
            // server never issued.
            StartServer();

            // The call succeeds after exactly one InvalidCredential event, which means the proxy
            // logged on again and repeated the call without throwing.
            Assert.Equal(7, proxy.GetWorkstationAccountId());
            Assert.Equal(EAuthErrorReason.InvalidCredential, reasons.Single());
            Assert.True(proxy.IsAuthenticated);
        }

        [Fact]
        public void FaultsReachTheClientAsItsFaultTypes()
        {
            var proxy = User("alice", "alice-pass");
            proxy.Authenticate(EClientCredentialType.Password);
            var failed = new List<Exception>();
            proxy.InvokeFailed += (s, e) => failed.Add(e.Error);

            // A typed fault the client does not re-authenticate for is reported and thrown.
            var fault = Assert.Throws<FaultException<ClientSecurityExceptionDetail>>(() => proxy.GetWorkstationAccountId());
            // The authenticated user's token is refused for this workstation call with an
            // access-denied code.
            Assert.Equal("E_EAP_ACCESS_DENIED", fault.Detail.Code);
            // Refused notifications come back with the index of the last one accepted.
            var refused = Assert.Throws<FaultException<EAPExceptionDetail>>(() => proxy.AddClientNotifications(new[] { new Notification { EventCategotyCode = "A" }, new Notification() }));
            // InvokeFailed is raised with the fault before it is thrown.
            Assert.IsType<FaultException<EAPExceptionDetail>>(failed.Last());
            Assert.Equal(EAPException.E_EAP_ACCEPT_OPERATION_NOTIFICATION_ERROR, refused.Detail.Code);
            // Only the first notification has a category, so Arg 0 points at it.
            Assert.Equal(0, refused.Detail.Arg);
        }

        /// <summary>A token holding an RSA key: signs the server's random.</summary>
        private class KeyToken : IStsClientTokenAuthentication
        {
            /// <summary>
            /// Holds the key's XML, including its private part, which signing needs.
            /// </summary>
            private readonly string m_Key;

            public KeyToken(string key)
            {
                m_Key = key;
            }

            public StsRandomClientResponse GenerateResponse(StsGetRandomResult randomResult)
            {
                // The server's random arrives as base64 and is decoded into an StsRandom.
                var random = new StsRandom(Convert.FromBase64String(randomResult.EncryptRandomStr), new byte[8]);
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(m_Key);
                    // Signs the UTF-8 text of the random with SHA-256; the server checks this
                    // signature with the public half it holds.
                    byte[] sign = rsa.SignData(Encoding.UTF8.GetBytes(random.ToString()), CryptoConfig.MapNameToOID("SHA256"));
                    return new StsRandomClientResponse(randomResult) { Random = random, ClientSign = Convert.ToBase64String(sign) };
                }
            }

            /// <summary>
            /// Nothing to release, because the RSA object is disposed inside each GenerateResponse
            /// call.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
