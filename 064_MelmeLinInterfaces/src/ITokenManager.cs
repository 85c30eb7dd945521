/*
 * Declares the session-bound WCF contract for tokens and their applets. It covers applet-type
 * configuration and token model registration, then the token life cycle from pre-registration
 * through registration, enrollment, linking, locking, return and revocation. It also covers paged
 * searches, admin PIN retrieval and storage, crypto provider and algorithm lookups, user-store
 * tokens and card readers. Every exposed operation carries an EamActionAttribute. Several list
 * more than one action, joined with "|" into one constant string, because attribute arguments must
 * be compile-time constants. A few members have no OperationContract and are reachable only
 * in-process, and the file ends with a two-value enum.
 */
using System;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.Tokens;
using MelmeLin.Common;
using MelmeLin.Common.AccountSystem;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.SmartList;
using MelmeLin.Common.Tokens;
using System.ServiceModel;
using MelmeLin.Admin.Interfaces.Actions.Enroll;
using MelmeLin.Interfaces.Extensions;
using Action = MelmeLin.Admin.Interfaces.Action;

namespace MelmeLin.Interfaces
{
    /// <summary>
    /// SessionMode.Required means WCF will host or call this contract only over a binding that
    /// supports sessions.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface ITokenManager
    {
        // token configuration
        [OperationContract]
        [EamActionAttribute(MethodSecurityMode = Action.MethodSecurityMode.None)]
        AppletTypeConfig GetAppletTypeConfig();

        /// <summary>
        /// Only the update names the TokenTypeConfigure action. The separate
        /// ValidateAppletTypeConfig below takes a config but sets only SkipUserCheck.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenTypeConfigure)]
        void UpdateAppletTypeConfig(AppletTypeConfig config);

        [OperationContract]
        [EamActionAttribute(SkipUserCheck = true)]
        void ValidateAppletTypeConfig(AppletTypeConfig newConfig);

        [OperationContract]
        [EamActionAttribute(SkipUserCheck = true)]
        void RefreshCachedEntities();

        /// <summary>
        /// The type argument selects the extension and is constrained to ITokenManagerExtension.
        /// All other inputs travel in one TokenExtensionParams object.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(SkipUserCheck = true)]
        void ExecuteExtension<T>(TokenExtensionParams parameters) 
            where T : ITokenManagerExtension;

        // token models
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenModelView)]
        TokenModel[] GetTokenModels();

        /// <summary>
        /// The distinct Name lets this paged overload coexist with the parameterless
        /// GetTokenModels, which keeps the default name. The total count of matches comes back
        /// through the out parameter.
        /// </summary>
        [OperationContract(Name = "GetTokenModelsPaged")]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenModelView)]
        TokenModel[] GetTokenModels(TokenModelSearchParameter searchParameter, 
                                    SortParameter sortParameter, 
                                    int start, 
                                    int size,
                                    out int totalCount);

        // applet types

        [OperationContract]
        [EamActionAttribute(MethodSecurityMode = Action.MethodSecurityMode.None)]
        AppletType[] GetAppletTypes();

        /// <summary>
        /// Like GetAppletTypes and GetAppletTypeConfig, this read uses MethodSecurityMode.None
        /// instead of naming an action.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(MethodSecurityMode = Action.MethodSecurityMode.None)]
        AppletType GetAppletTypeByGlobalId(string globalId);

        /// <summary>
        /// Takes the applet type's string global id and the profile metadata's int id.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenModelPropertyOverride)]
        void SetAppletTypeInitializationProfileMetadata(string appletTypeGlobalId,
                                                        int    profileMetadataId);

        // action handlers
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenModelRegister)]
        void RegisterTokenModel(TokenModel tokenModel, string[] appletTypesGlobalIds);

        /// <summary>
        /// Unregistering takes the numeric model id, while EnableTokenModel takes the string global
        /// id. Callers must pass the matching kind of id.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenModelUnregister)]
        void UnRegisterTokenModel(int tokenModelId);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenModelEnable)]
        void EnableTokenModel(string tokenModelGlobalId, bool isEnabled);

        
        /// <summary>
        /// Accepts either TokenUpdate or PKITokenCredentialsReissue under AtLeastOne. As the inline
        /// comments mark, each tuple pairs an applet token id with that applet's admin PIN data.
        /// The body, SKZI and SZI ids are passed apart from the token.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
             SkipUserCheck = true,
             MethodSecurityMode = Admin.Interfaces.Action.MethodSecurityMode.AtLeastOne,
             AdminAction =
                 Constants.Actions.V2.TokenUpdate + "|" +
                 Constants.Actions.V2.PKITokenCredentialsReissue)]
        void UpdateToken(Token currentToken,
                         string bodyId,
                         string SKZIId,
                         string SZIId,
                         Tuple<int/* applet token id */, string/* adminPinData */>[] appletUsages);

        /// <summary>
        /// Uses the same pair of accepted actions as UpdateToken.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
            MethodSecurityMode = Admin.Interfaces.Action.MethodSecurityMode.AtLeastOne,
            AdminAction =
                Constants.Actions.V2.TokenUpdate + "|" +
                Constants.Actions.V2.PKITokenCredentialsReissue,
            SkipUserCheck = true
        )]
        void SetLastSyncDate(int tokenId, DateTime lastSyncDate);

        /// <summary>
        /// Takes the token with its applets, plus an account system id and a parent object id, and
        /// returns an int. MethodSecurityMode is AtLeastOne although only one action is named.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
            AdminAction = Constants.Actions.V2.TokenRegister,
            MethodSecurityMode = Admin.Interfaces.Action.MethodSecurityMode.AtLeastOne,
            SkipUserCheck = true)]
        int RegisterToken(Token token, Applet[] applets, int accountSystemId, string parentObjectId);

        /// <summary>
        /// Pre-registration passes the identifying fields one by one instead of a Token. The
        /// manufacture date is nullable, and the same account system and parent arguments as
        /// RegisterToken follow.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenRegister)]
        int PreRegisterToken(int tokenModelId, string tokenGlobalId, string tokenBodyId, string tokenSkziId,
            string tokenSziId, DateTime? tokenManufactureDate, int accountSystemId, string parentObjectId);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenRegister)]
        bool ImportToken(Token token);
        
        /// <summary>
        /// Has the same parameters as RegisterToken but returns nothing. It accepts either
        /// TokenRegister or PKITokenCredentialRequest.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
            MethodSecurityMode = Admin.Interfaces.Action.MethodSecurityMode.AtLeastOne,
            AdminAction = 
                Constants.Actions.V2.TokenRegister + "|" +
                Constants.Actions.V2.PKITokenCredentialRequest, 
            SkipUserCheck = true)]
        void FillToken(Token token, Applet[] applets, int accountSystemId, string parentObjectId);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenUnregister)]
        void UnRegisterToken(Token token);

        /// <summary>
        /// One operation covers both states: the isLocked flag selects which one is set.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenLock)]
        void LockToken(Token token, bool isLocked);

        /// <summary>
        /// The obsolete overload shares its method name with the one below, so it carries
        /// a distinct Name for WCF to host the contract.
        /// </summary>
        [OperationContract(Name = "EnrollTokenObsolete")]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenEnroll)]
        [Obsolete]
        void EnrollToken(Token token, string adminPIN, bool initialize);

        /// <summary>
        /// This current overload keeps the operation name EnrollToken and takes per-applet
        /// enrollment parameters. The [Obsolete] overload above makes the compiler warn C# callers
        /// who still use it.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenEnroll)]
        void EnrollToken(Token currentToken, EnrollAppletParams[] enrollAppletParams);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenReturn, 
            MethodSecurityMode = Action.MethodSecurityMode.AtLeastOne)]
        int ReturnToken(Token token);

        /// <summary>
        /// Revocation carries a reason value and free-text comments.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenRevoke, 
            MethodSecurityMode = Action.MethodSecurityMode.AtLeastOne)]
        void RevokeToken(Token token, TokenRevokeReason reason, string comments);

        /// <summary>
        /// Takes both the revoked token and the new token, with the same reason and comments as
        /// RevokeToken.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenRevokeWithRestore, 
            MethodSecurityMode = Action.MethodSecurityMode.AtLeastOne)]
        void RevokeTokenWithRestore(Token revokedToken, Token newToken, TokenRevokeReason reason, string comments);

        /// <summary>
        /// A global id is looked up together with a token model id, not on its own.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
            AdminAction = Constants.Actions.V2.TokenView,
            MethodSecurityMode = Admin.Interfaces.Action.MethodSecurityMode.AtLeastOne,
            SkipUserCheck = true
        )]
        Token GetTokenByGlobalId(int tokenModelId, string globalId);

        /// <summary>
        /// The C# compiler applies the default includeDeleted = false at the call site, so clients
        /// generated from service metadata must pass it themselves.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
            AdminAction = Constants.Actions.V2.TokenView,
            MethodSecurityMode = Admin.Interfaces.Action.MethodSecurityMode.AtLeastOne,
            SkipUserCheck = true
        )]
        Token GetTokenById(int tokenId, bool includeDeleted = false);

        [OperationContract]
        [EamActionAttribute(
            AdminAction = Constants.Actions.V2.TokenView,
            MethodSecurityMode = Admin.Interfaces.Action.MethodSecurityMode.AtLeastOne,
            SkipUserCheck = true
        )]
        Applet[] GetTokenApplets(int tokenId);

        /// <summary>
        /// Lists the tokens of one user id and sets SkipUserCheck, unlike the paged search below.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenView,
            MethodSecurityMode = Action.MethodSecurityMode.AtLeastOne, 
            SkipUserCheck = true)]
        Token[] GetUserTokens(int userId);

        /// <summary>
        /// GetTokens, GetOtpTokens and GetMessagingTokens share one paged signature but are tagged
        /// with three different view actions.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenView)]
        Token[] GetTokens(TokenSearchParam searchParameter, 
                          SortParameter sortParameter, 
                          int start, 
                          int size, 
                          out int totalCount);

        /// <summary>
        /// Returns the same kind of paged Token array as GetTokens, under the OTP view action.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.OtpTokensView)]
        Token[] GetOtpTokens(TokenSearchParam searchParameter, 
                                                 SortParameter sortParameter,
                                                 int start, 
                                                 int size, 
                                                 out int totalCount);

        /// <summary>
        /// Returns the same kind of paged Token array as GetTokens, under the messaging view
        /// action.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.MessagingTokensView)]
        Token[] GetMessagingTokens(TokenSearchParam searchParameter, 
                                                 SortParameter sortParameter,
                                                 int start, 
                                                 int size, 
                                                 out int totalCount);

        /// <summary>
        /// Returns nothing, so any problem it detects can reach the caller only as an exception or
        /// fault. It accepts TokenView or TokenUpdate.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
            MethodSecurityMode = Admin.Interfaces.Action.MethodSecurityMode.AtLeastOne,
            AdminAction = Constants.Actions.V2.TokenView + "|" +
                Constants.Actions.V2.TokenUpdate, SkipUserCheck = true)]
        void CheckUserTokenMaxCount(User user);

        /// <summary>
        /// Links a token to a user. The linkToChange flag is passed through alongside the pair.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenLink, 
            MethodSecurityMode = Action.MethodSecurityMode.AtLeastOne)]
        void LinkTokenUser(Token token, User user, bool linkToChange);

        /// <summary>
        /// Unlinking takes only the token, not the user.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenUnlink)]
        void UnlinkTokenUser(Token token);

        /// <summary>
        /// Links a token to a container instead of a user, under the same TokenLink action.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenLink, 
            MethodSecurityMode = Action.MethodSecurityMode.AtLeastOne)]
        void LinkTokenContainer(Token token, Container container);

        /// <summary>
        /// Генерация ответа на challenge, выполненная системой в отсутствии пользователя
        /// (используется только в пакетных операциях).
        /// </summary>
        /// <param name="challenge"> строка challenge </param>
        /// <param name="token">токен </param>
        /// <param name="applet">аплет </param>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenView)]
        string GenerateResponseByChallenage(string challenge, Token token,
            Applet applet);
        
        // Запрошенный администраторский PIN аплета
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenView)]
        string GetTokenAppletAdminPIN(
            int tokenModelId, string tokenGlobalId, string appletGlobalId);

        // Запрошенный администраторский PIN аплета
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenView)]
        string GetLastTwoTokenAppletAdminPIN(
            int tokenModelId, string tokenGlobalId, string appletGlobalId);

        // Запрошенный администраторский PIN аплета
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenView)]
        string GetLastNonEnrolledAppletAdminPIN(
            int tokenModelId, string tokenGlobalId, string appletGlobalId);

        // Запрошенный администраторский PIN по умолчанию для аплета
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenView)]
        string GetDefaultTokenAdminPIN(string appletTypeGlobalId);

        /// <summary>
        /// Проверяет состояние токена на соответствие какому-либо из переданных.
        /// </summary>
        /// <param name="currentState">состояние токена для проверки</param>
        /// <param name="validStates">допустимые варианты</param>
        void CheckTokenState(TokenStateMask currentState, 
            TokenStateMask[] validStates);

        /// <summary>
        /// Список всех провайдеров данного типа аплетов.
        /// </summary>
        /// <param name="appletTypeGlobalId">глобальный идентификатор типа</param>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenView)]
        IProvider[] GetAppletAvailableProviders(string appletTypeGlobalId);

        /// <summary>
        /// Возвращение списка крипто-провайдеров
        /// </summary>
        /// <returns> Массив крипто-провайдеров </returns>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenView)]
        NortaViovider[] GetNortaVioviders();

        /// <summary>
        /// Возвращение интерфейса для работы с криптографией
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenView)]
        ICryptoService GetCryptoService();

        /// <param name="appletTypeId">идентификатор типа апплета</param>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenTypeConfigure)]
        AppletInitMetadata[] GetAppletInitParameters(string appletTypeId);

        /// <summary>
        /// Takes the raw certificate bytes rather than a certificate object, and returns an array
        /// of extensions.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenView)]
        CertificateExtension[] GetCertificateExtensions(byte[] certBlob);

        /// <summary>
        /// Checks the enroll license for a token, identified by model id and global id, and a user.
        /// It returns nothing, so a failure can surface only as an exception.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenModelCheckEnroleLicense)]
        void CheckTokenEnrollLicense(int tokenModelId, string tokenGlobalId, User user);

        /// <summary>
        /// Accepts any of five actions under AtLeastOne. The inline comment marks the last one, and
        /// SkipUserCheck is set.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
            MethodSecurityMode = Action.MethodSecurityMode.AtLeastOne,
            AdminAction = 
                Constants.Actions.V2.PasswordChange + "|" +
                Constants.Actions.V2.TokenEnroll + "|" +
                Constants.Actions.V2.TokenUpdate + "|" +
                Constants.Actions.V2.TokenVerifyPin + "|" +
                Constants.Actions.V2.PKITokenCredentialRequest /* EAP EMS*/,
            SkipUserCheck = true)]
        void SwitchAppletNeedChangeCredentials(Applet applet, bool value);

        /// <summary>
        /// Разшифровывает Admin PIN апплета.
        /// </summary>
        /// <param name="token">токен</param>
        /// <param name="applet">апплет, содержащий info.AdminPinData.</param>
        /// <returns>Admin PIN</returns>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenUpdate +
                                        "|" + Constants.Actions.V2.TokenView,
                                        SkipUserCheck = true)]
        string GetAppletAdminPin(Token token, Applet applet);

        /// <summary>
        /// Шифрует Admin PIN для апплета.
        /// </summary>
        /// <param name="applet">апплет, содержащий info.AdminPinData.</param>
        /// <param name="adminPinValue">Admin PIN</param>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenUpdate +
            "|" + Constants.Actions.V2.TokenView,
            SkipUserCheck = true)]
        void SetAppletAdminPin(Applet applet, string adminPinValue);

        /// <summary>
        /// Accepts TokenView, PKITokenCredentialsReissue or SecurLogonEventsEdit.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
            MethodSecurityMode = Action.MethodSecurityMode.AtLeastOne,
            AdminAction =
                Constants.Actions.V2.TokenView + "|" +
                Constants.Actions.V2.PKITokenCredentialsReissue +
                "|" + Constants.Actions.V2.SecurLogonEventsEdit,
            SkipUserCheck = true)]
        AppletType[] GetSecurLogonSupportedApplets();

        /// <summary>
        /// Selects one applet of a token by the token id and a nortaVioviderName string.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenView)]
        Applet GetPriorityApplet(int tokenId, string nortaVioviderName);

        /// <summary>
        /// возвращение модели нового токена
        /// </summary>
        /// <param name="modelId">идентификатор модели</param>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenView)]
        TokenModel GetTokenModelById(int modelId);

        /// <summary>
        /// Lists algorithms for one applet type global id and provider id pair.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.TokenView)]
        AlgTypes[] GetProviderAlgs(string appletTypeGlobalId, string providerId);
        
        /// <summary>
        /// The user-store operations find a token by its global id alone, without the token model
        /// id that GetTokenByGlobalId needs.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
            MethodSecurityMode = Action.MethodSecurityMode.AtLeastOne,
            AdminAction =
                Constants.Actions.V2.TokenUpdate,
            SkipUserCheck = true)]
        Token GetUserStoreToken(string tokenGlobalId);


        /// <summary>
        /// Takes the global id and a user, and returns an int.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
            MethodSecurityMode = Action.MethodSecurityMode.AtLeastOne,
            AdminAction = Constants.Actions.V2.TokenEnroll,
            SkipUserCheck = true)]
        int EnrollUserStoreToken(string tokenGlobalId, User user);

        /// <summary>
        /// Returns a bool under the TokenEnroll action with SkipUserCheck.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
            MethodSecurityMode = Action.MethodSecurityMode.AtLeastOne,
            AdminAction = Constants.Actions.V2.TokenEnroll,
            SkipUserCheck = true)]
        bool CheckUserStoreLicenseAndEnrollProfile(User user);


        /// <summary>
        /// Card reader search follows the same paged pattern as tokens, with start, size and an out
        /// totalCount.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
           MethodSecurityMode = Admin.Interfaces.Action.MethodSecurityMode.AtLeastOne,
           AdminAction = Constants.Actions.V2.CardReaderView)]
        CardReader[] GetCardReaders(
            CardReaderSearchParam searchParameter,
            SortParameter sortParameter,
            int start,
            int size,
            out int totalCount);

        [OperationContract]
        [EamActionAttribute(
            AdminAction = Constants.Actions.V2.CardReaderView)]
        CardReader GetCardReaderById(int cardReaderId);

        /// <summary>
        /// As with tokens, a global id is paired with a token model id.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(
            AdminAction = Constants.Actions.V2.CardReaderView)]
        CardReader GetCardReaderByGlobalId(int tokenModelId, string globalId);

        /// <summary>
        /// The per-user reader list sets SkipUserCheck, as GetUserTokens does.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.CardReaderView,
            MethodSecurityMode = Admin.Interfaces.Action.MethodSecurityMode.AtLeastOne, 
            SkipUserCheck = true)]
        CardReader[] GetUserCardReaders(int userId);


        /// <summary>
        /// Unlike RegisterToken, which returns an int, this returns a CardReader.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.CardReaderRegister)]
        CardReader RegisterCardReader(CardReader cardReader, int accountSystemId, string parentObjectId);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.CardReaderUnregister)]
        void UnRegisterCardReader(CardReader cardReader);

        /// <summary>
        /// Linking a reader to a user or to a container shares the CardReaderLink action, mirroring
        /// the token link operations.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.CardReaderLink,
            MethodSecurityMode = Action.MethodSecurityMode.AtLeastOne)]
        void LinkCardReaderUser(CardReader cardReader, User user);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.CardReaderLink,
            MethodSecurityMode = Action.MethodSecurityMode.AtLeastOne)]
        void LinkCardReaderContainer(CardReader cardReader, Container container);

        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.CardReaderUnlink)]
        void UnlinkCardReaderUser(CardReader cardReader);

        /// <summary>
        /// Import is tagged with the register action and returns a bool, like ImportToken.
        /// </summary>
        [OperationContract]
        [EamActionAttribute(AdminAction = Constants.Actions.V2.CardReaderRegister)]
        bool ImportCardReader(CardReader cardReader);

        /// <summary>
        /// Has no OperationContract, so only in-process callers of the implementation can use it.
        /// </summary>
        void CheckTokenModelAppletType(int tokenModelId);
        
    }

    /// <summary>
    /// The members have no explicit values, so Registration is 0 and Enrollment is 1 in declaration
    /// order. Inserting or reordering members would change the numbers of any stored or transmitted
    /// values.
    /// </summary>
    public enum TokenRegistrationSource
    {
        Registration,
        Enrollment
    }
}
