/*
 * Declares the WCF service contract that client code calls for tokens, users, profiles, card
 * readers, workstation identity, notifications and multi-step actions, along with two small
 * supporting types. Every operation declares the ClientSecurityExceptionDetail and
 * ClientTransportExceptionDetail faults, so a caller can catch those as typed FaultException<T>
 * errors. AddClientNotifications also declares EAPExceptionDetail. The action operations pass
 * ActionDataToServer and ActionDataToClient objects back and forth, and the interface shares no
 * state between calls.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using System.ServiceModel;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Common;
using MelmeLin.Common.WCF;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Common.Localization;

namespace MelmeLin.Transport
{
    #region EAuthState
    /// <summary>
    /// The Resource class defines strings keyed EAuthState_Authenticated and
    /// EAuthState_NotAuthenticated, which match these member names.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum EAuthState
    {
        /// <summary>
        /// The numeric values are explicit, so NotAuthenticated is 0 and is therefore the value of
        /// default(EAuthState) and of any field of this type that is never assigned.
        /// </summary>
        Authenticated = 1,
        NotAuthenticated = 0
    };
    #endregion

    #region EndpointPrefixes
    /// <summary>
    /// Empty is a null constant, not an empty string, so comparing a prefix to string.Empty will
    /// not match it.
    /// </summary>
    public static class EndpointPrefixes
    {
        public const string Empty = null;
    }
    #endregion

    /// <summary>
    /// ServiceKnownType makes WCF call the static KnownTypeHelper.GetKnownTypes to find extra types
    /// the serializer may meet in parameters and results beyond the declared ones.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType("GetKnownTypes", typeof(KnownTypeHelper))]
    public interface IClientManager
    {
        //------------------------------------------------------------------
        //работа с пользовательскими ключами

        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        Token[] GetUserTokens();

        /// <summary>
        /// Here the token id and model id are strings, while RevokeToken and
        /// GenerateResponseByChallenge take the token id as an int.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
		Token GetToken(string tokenId, string modelId);

        /// <summary>
        /// Takes the same string id pair as GetToken and GetCardReader.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
		void LockToken(string tokenId, string modelId);

        /// <summary>
        /// The revoke reason and free-text comments travel with the int token id in a single call.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        void RevokeToken(int tokenId, TokenRevokeReason reason, string comments);

        /// <summary>
        /// Returns the response string for the given challenge, scoped to one token and one applet
        /// by their int ids.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        string GenerateResponseByChallenge(string challenge, int tokenId, int appletId);

        /// <summary>
        /// Takes no arguments and returns nothing, so a failed call can only be seen through a
        /// fault or a transport exception.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        void Heatbeat();

        //---------------------------------------------
        //рабочая станция
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        int? GetWorkstationAccountId();

        //---------------------------------------------
        [OperationContractAttribute()]
        [FaultContract(typeof(EAPExceptionDetail))]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        void AddClientNotifications(Notification[] notifications);

        //---------------------------------------------
        // работа с сценариями подачи действий
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        ActionDataToClient BeginAction(ActionParams actionParams);

        /// <summary>
        /// The bool result and the out parameter both come back in the same WCF reply, so
        /// dataToClient is filled from the server's response and not from the caller's variable.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        bool ProcessAction(ActionDataToServer dataToServer, out ActionDataToClient dataToClient);

        /// <summary>
        /// Takes the last client data and returns an ActionType rather than client data.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        ActionType FinishAction(ActionDataToServer dataToServer);


        //---------------------------------

        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        User GetUserById(int userId);

        /// <summary>
        /// Looks a token up by an int model id plus a string global id, not by the ids that
        /// GetToken uses.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        Token GetTokenByGlobalId(int tokenModelId, string globalId);

        /// <summary>
        /// Returns every token model as an array.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        TokenModel[] GetTokenModels();

        /// <summary>
        /// Finds a user by an external string id, as opposed to the int id that GetUserById takes.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        User GetUserByExternalId(string externalId);

        /// <summary>
        /// Returns a bool for a token and user pair, and checkExternalSystem widens the check.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        bool CheckNeedToSynchronize(int tokenId, int userId, bool checkExternalSystem);

        /// <summary>
        /// Unlike CheckNeedToSynchronize, this is keyed by a token's global id string and returns
        /// an int instead of a bool.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        int CheckNeedToSynchronizeUserStore(string tokenGlobalId, bool checkExternalSystem);

        /// <summary>
        /// Selects one of the user's profiles by its metadata code.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        Profile GetUserProfile(string profileMetadataCode);

        /// <summary>
        /// Returns all workstation profiles, while GetWorkstationProfile selects one of them by
        /// metadata code.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        Profile[] GetWorkstationProfiles();

        /// <summary>
        /// Takes the same metadata code form as GetUserProfile, but for the workstation.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        Profile GetWorkstationProfile(string profileMetadataCode);

        /// <summary>
        /// Scoped by applet id only, with no token or user argument.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        void DeactivateNeedCredentialsChange(int appletId);

        /// <summary>
        /// Returns the caller's card readers as an array.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        CardReader[] GetUserCardReaders();

        /// <summary>
        /// Looks a reader up by the same string token and model id pair as GetToken.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        CardReader GetCardReader(string tokenId, string modelId);

        /// <summary>
        /// RegisterCardReader and AssignCardReader both send a whole CardReader object and return
        /// nothing.
        /// </summary>
        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        void RegisterCardReader(CardReader cardReader);

        [OperationContractAttribute()]
        [FaultContract(typeof(ClientSecurityExceptionDetail))]
        [FaultContract(typeof(ClientTransportExceptionDetail))]
        void AssignCardReader(CardReader cardReader);
    }
}
