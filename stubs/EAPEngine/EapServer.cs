// Stand-in EAP server: the hosts. The STS answers on {sts}/Windows/v33, /Password/v33,
// /Token/v33 and /Domain/v33, the ClientManager on {clientManager}Federation/v33 (token calls)
// and {clientManager}Connectivity: the current endpoints of the client (UseLegacyEndpoint
// false). The legacy ones without "/v33" are not served, as Mono's HTTP listener hands a
// request to the endpoint whose address is a prefix of its own. The binding is one that Mono's WCF runs (BasicHttp, WSHttp or NetTcp without
// security); the issued token travels in a WS-Security header instead of federation security.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Common.Context;
using MelmeLin.Common.WCF;
using MelmeLin.Transport;
using Microsoft.IdentityModel.Protocols.WSTrust;

namespace EAPEngine
{
    public class EapServer : IDisposable
    {
        public static readonly XNamespace TokenNamespace = "urn:EAPEngine:token";

        private readonly List<ServiceHost> m_Hosts = new List<ServiceHost>();

        public ServerData Data { get; private set; }

        /// <summary>Accounts by the id of the token issued to them.</summary>
        public ConcurrentDictionary<string, Account> IssuedTokens { get; private set; }

        public List<Notification> Notifications { get; private set; }

        /// <summary>Calls that change state, as "account: call".</summary>
        public List<string> Calls { get; private set; }

        public EapServer(string dataFile, string stsAddress, string clientManagerAddress, string bindingName)
        {
            Data = new ServerData(dataFile);
            IssuedTokens = new ConcurrentDictionary<string, Account>();
            Notifications = new List<Notification>();
            Calls = new List<string>();
            KnownTypeHelper.Initialize(new IKnownTypeResolver[] { new TokenCommandKnownTypeResolver(), new WorkstationCommandKnownTypeResolver() });

            var sts = new ServiceHost(new StsService(this));
            foreach (string endpoint in new[] { "Windows", "Password", "Token", "Domain" })
                sts.AddServiceEndpoint(typeof(IWSTrust13SyncContract), CreateBinding(bindingName), stsAddress.TrimEnd('/') + "/" + endpoint + "/v33");
            m_Hosts.Add(sts);

            var clientManager = new ServiceHost(new ClientManagerService(this));
            clientManager.AddServiceEndpoint(typeof(IClientManager), CreateBinding(bindingName), clientManagerAddress + "Federation/v33");
            // The connectivity client takes BasicHttp for http addresses.
            clientManager.AddServiceEndpoint(typeof(IConnectivity), CreateBinding("BasicHttp"), clientManagerAddress + "Connectivity");
            foreach (ServiceEndpoint endpoint in clientManager.Description.Endpoints)
            {
                endpoint.Behaviors.Add(new MachineNameBehavior());
                OperationKnownTypesBehavior.Apply(endpoint);
            }
            m_Hosts.Add(clientManager);

            foreach (ServiceHost host in m_Hosts)
                host.Open();
        }

        public static Binding CreateBinding(string name)
        {
            switch (name)
            {
                case "BasicHttp":
                    return new BasicHttpBinding(BasicHttpSecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
                case "NetTcp":
                    return new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
                default:
                    return new WS2007HttpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
            }
        }

        public void Dispose()
        {
            foreach (ServiceHost host in m_Hosts)
                host.Abort();
        }

        /// <summary>Answers each call with the server's MachineName header (055's inspector).</summary>
        private class MachineNameBehavior : IEndpointBehavior
        {
            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
            }

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
            }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
                endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new ServerMachineNameMessageInspector());
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }
        }
    }

    /// <summary>A user or workstation of the data file that holds a token.</summary>
    public class Account
    {
        public Account(XElement data, bool isWorkstation)
        {
            Data = data;
            IsWorkstation = isWorkstation;
        }

        public XElement Data { get; private set; }

        public bool IsWorkstation { get; private set; }

        public string Id
        {
            get { return (string)Data.Attribute("Id"); }
        }

        public string Name
        {
            get { return (string)Data.Attribute(IsWorkstation ? "Name" : "AccountName"); }
        }

        public string ExternalId
        {
            get { return (string)Data.Attribute("ExternalId"); }
        }

        public string AccountSystem
        {
            get { return (string)Data.Attribute("AccountSystem"); }
        }

        public DateTime Expires { get; set; }

        public int ActionStep { get; set; }
    }
}
