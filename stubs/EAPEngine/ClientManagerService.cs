// Stand-in EAP server: the ClientManager (IClientManager, for calls that carry a token its STS
// issued) and the connectivity check (IConnectivity). Answers come from the data file and from
// what the client sent before (notifications, heartbeats, action steps). A call without a
// valid token gets the security fault that makes the client authenticate again.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common;
using MelmeLin.Transport;
using Notification = MelmeLin.Transport.Notification;

namespace EAPEngine
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
    public class ClientManagerService : IClientManager, IConnectivity
    {
        private const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

        private readonly EapServer m_Server;

        public ClientManagerService(EapServer server)
        {
            m_Server = server;
        }

        public void Check()
        {
        }

        /// <summary>The account of the token the call carries.</summary>
        private Account Caller()
        {
            MessageHeaders headers = OperationContext.Current.IncomingMessageHeaders;
            int index = headers.FindHeader("Security", WsseNamespace);
            Account account = null;
            if (index >= 0)
            {
                XElement token;
                using (XmlDictionaryReader reader = headers.GetReaderAtHeader(index))
                    token = XElement.Load(reader).Element(EapServer.TokenNamespace + "Token");
                if (token != null)
                    m_Server.IssuedTokens.TryGetValue((string)token.Attribute("Id"), out account);
            }
            if (account == null || account.Expires < DateTime.UtcNow)
                throw new FaultException<ClientSecurityExceptionDetail>(new ClientSecurityExceptionDetail { Code = "E_EAP_ACCESS_DENIED" },
                    new FaultReason("The call carries no valid token of this server."), new FaultCode("FailedAuthenticationException"));
            return account;
        }

        private Account Workstation()
        {
            Account caller = Caller();
            if (!caller.IsWorkstation)
                throw new FaultException<ClientSecurityExceptionDetail>(new ClientSecurityExceptionDetail { Code = "E_EAP_ACCESS_DENIED" },
                    new FaultReason("Only a workstation may call this."), new FaultCode("SecurityException"));
            return caller;
        }

        private IEnumerable<XElement> UserTokens(Account caller)
        {
            return m_Server.Data.Tokens.Where(t => (string)t.Attribute("User") == caller.Id);
        }

        public Token[] GetUserTokens()
        {
            return UserTokens(Caller()).Select(ServerData.ToToken).ToArray();
        }

        public Token GetToken(string tokenId, string modelId)
        {
            return UserTokens(Caller()).Where(t => (string)t.Attribute("Id") == tokenId && (string)t.Attribute("TokenModelId") == modelId)
                .Select(ServerData.ToToken).FirstOrDefault();
        }

        public void LockToken(string tokenId, string modelId)
        {
            Record(Caller(), "LockToken " + tokenId);
        }

        public void RevokeToken(int tokenId, TokenRevokeReason reason, string comments)
        {
            Record(Caller(), "RevokeToken " + tokenId + " " + reason);
        }

        public string GenerateResponseByChallenge(string challenge, int tokenId, int appletId)
        {
            Caller();
            throw NotSupported("GenerateResponseByChallenge");
        }

        public void Heatbeat()
        {
            Record(Caller(), "Heatbeat");
        }

        public int? GetWorkstationAccountId()
        {
            Account workstation = Workstation();
            int? id = (int?)workstation.Data.Attribute("AccountId");
            if (id == null)
                throw new FaultException<ClientTransportExceptionDetail>(new ClientTransportExceptionDetail { Code = "E_EAP_WORKSTATION_NOT_REGISTERED" },
                    new FaultReason("The workstation has no account."), new FaultCode("CannotProcessException"));
            return id;
        }

        /// <summary>
        /// Keeps the notifications up to the first without an event category, which is refused
        /// with the index of the last one kept (0 also when the first is refused: the client
        /// then drops that one).
        /// </summary>
        public void AddClientNotifications(Notification[] notifications)
        {
            Account caller = Caller();
            for (int i = 0; i < notifications.Length; i++)
            {
                if (string.IsNullOrEmpty(notifications[i].EventCategotyCode))
                    throw new FaultException<EAPExceptionDetail>(new EAPExceptionDetail { Code = EAPException.E_EAP_ACCEPT_OPERATION_NOTIFICATION_ERROR, Message = "No event category", Arg = Math.Max(i - 1, 0) },
                        new FaultReason("Notification without event category"));
                lock (m_Server.Notifications)
                    m_Server.Notifications.Add(notifications[i]);
                Record(caller, "Notification " + notifications[i].EventCategotyCode);
            }
        }

        public ActionDataToClient BeginAction(ActionParams actionParams)
        {
            Account caller = Caller();
            caller.ActionStep = 0;
            // A workstation sync goes on in the workstation's own action data (the client casts to it).
            ActionDataToClient data = actionParams is WorkstationSyncActionParams
                ? new WorkstationActionDataToClient { Context = new WorkstationActionContext() } : new ActionDataToClient { ActionType = actionParams.ActionType };
            data.Commands = m_Server.Data.ActionStep(actionParams.ActionType, 0) ?? new TokenCommand[0];
            return data;
        }

        /// <summary>The next step's commands; false once the action has no more steps.</summary>
        public bool ProcessAction(ActionDataToServer dataToServer, out ActionDataToClient dataToClient)
        {
            Account caller = Caller();
            Record(caller, "Results " + string.Join(" ", (dataToServer.Results ?? new TokenCommandResult[0]).Select(r => r.GetType().Name)));
            TokenCommand[] commands = m_Server.Data.ActionStep(dataToServer.ActionType, ++caller.ActionStep);
            dataToClient = dataToServer is WorkstationActionDataToServer ? new WorkstationActionDataToClient() : new ActionDataToClient { ActionType = dataToServer.ActionType };
            dataToClient.Context = dataToServer.Context;
            dataToClient.Commands = commands ?? new TokenCommand[0];
            return commands != null;
        }

        public ActionType FinishAction(ActionDataToServer dataToServer)
        {
            Record(Caller(), "FinishAction " + dataToServer.ActionType);
            return dataToServer.ActionType;
        }

        public User GetUserById(int userId)
        {
            Caller();
            return ServerData.ToUser(m_Server.Data.FindUser(u => (int)u.Attribute("Id") == userId));
        }

        public Token GetTokenByGlobalId(int tokenModelId, string globalId)
        {
            Caller();
            return m_Server.Data.Tokens.Where(t => (int)t.Attribute("TokenModelId") == tokenModelId && (string)t.Attribute("GlobalId") == globalId)
                .Select(ServerData.ToToken).FirstOrDefault();
        }

        public TokenModel[] GetTokenModels()
        {
            Caller();
            return m_Server.Data.TokenModels();
        }

        public User GetUserByExternalId(string externalId)
        {
            Caller();
            return ServerData.ToUser(m_Server.Data.FindUser(u => (string)u.Attribute("ExternalId") == externalId));
        }

        public bool CheckNeedToSynchronize(int tokenId, int userId, bool checkExternalSystem)
        {
            Caller();
            return false;
        }

        public int CheckNeedToSynchronizeUserStore(string tokenGlobalId, bool checkExternalSystem)
        {
            Caller();
            return 0;
        }

        public Profile GetUserProfile(string profileMetadataCode)
        {
            Caller();
            return m_Server.Data.Profiles("User").FirstOrDefault(p => p.Code == profileMetadataCode);
        }

        public Profile[] GetWorkstationProfiles()
        {
            Workstation();
            return m_Server.Data.Profiles("Workstation");
        }

        public Profile GetWorkstationProfile(string profileMetadataCode)
        {
            return GetWorkstationProfiles().FirstOrDefault(p => p.Code == profileMetadataCode);
        }

        public void DeactivateNeedCredentialsChange(int appletId)
        {
            Record(Caller(), "DeactivateNeedCredentialsChange " + appletId);
        }

        public CardReader[] GetUserCardReaders()
        {
            Caller();
            return new CardReader[0];
        }

        public CardReader GetCardReader(string tokenId, string modelId)
        {
            Caller();
            return null;
        }

        public void RegisterCardReader(CardReader cardReader)
        {
            Caller();
            throw NotSupported("RegisterCardReader");
        }

        public void AssignCardReader(CardReader cardReader)
        {
            Caller();
            throw NotSupported("AssignCardReader");
        }

        private static FaultException NotSupported(string operation)
        {
            return new FaultException<ClientTransportExceptionDetail>(new ClientTransportExceptionDetail { Code = "E_EAP_NOT_SUPPORTED" },
                new FaultReason(operation + " is not supported by this server."), new FaultCode("NotSupportedException"));
        }

        private void Record(Account caller, string call)
        {
            Console.WriteLine("ClientManager: {0}: {1}", caller.Name, call);
            lock (m_Server.Calls)
                m_Server.Calls.Add(caller.Name + ": " + call);
        }
    }
}
