using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MelmeLin.Admin.Interfaces.Entities;
using SYRERIX.WizardFramework;
using MelmeLin.Admin.Interfaces.Actions;
using System.ServiceModel;
using MelmeLin.Common.Tokens;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Common.Crypto;
using MelmeLin.Admin.Interfaces.Entities.Printing;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
	/// <summary>
	/// Represents context object for token wizards.
	/// </summary>
    public class TokenWizardContext : WizardContext, IPrintingWizardContext
    {
		/// <summary>
		/// Creates new instance of token wizard context object.
		/// </summary>
        public TokenWizardContext()
        {
            // Created here so pages can set CRParams members without checking for null first.
            CRParams = new ChallengeResponseParams();
            NormativeDocumentsCount = 0;
            // Every context gets its own id, which the Guid type makes unique. Callers may set it
            // to null afterwards.
            ClientContextId = Guid.NewGuid();
        }

		/// <summary>
		/// Returns true when token is allowed to be processed only if the Crypto Device is inserted. False otherwise.
		/// </summary>
		public bool UseCryptoDeviceLicense { get; set; }

		/// <summary>
		/// Returns false when context parameters lead the wizard in a state, when wizard cannot be correctly shown to user and 
		/// should be closed or shown error message.
		/// </summary>
		public bool IsValid { get; set; }

		/// <summary>
		/// Returns type of token wizard. 
		/// </summary>
		public TokenWizardType TokenWizardType { get; set; }

		/// <summary>
		/// Returns target token model id. Used to retrieve template of token to work with.
		/// </summary>
		public int TokenModelId { get; set; }

		/// <summary>
		/// Returns target token global id.
		/// </summary>
		public string TokenGlobalId { get; set; }

        private Token _token;
		/// <summary>
		/// Returns target token. 
		/// </summary>
		public Token Token
        {
			get { return _token; }
            set
            {
                _token = value;
                // IsSkziReadOnly is set only here, so changing _token directly leaves that flag
                // out of date. It is true only for a non-null token with a non-empty SkziId.
                IsSkziReadOnly = _token != null && !string.IsNullOrEmpty(_token.SkziId);
            }
        }

		/// <summary>
		/// Returns type of entity to work with (Smart cart, USB token, Software token).
		/// </summary>
		public TokenEntityType TokenEntityType { get { return GetType() == typeof(TokenWizardContext) ? TokenEntityType.Token : TokenEntityType.CardReader; } }

		/// <summary>
		/// Returns target account system id.
		/// </summary>
		public int AccountSystemId { get; set; }

		/// <summary>
		/// Returns object container's name where registered token must be published.
		/// </summary>
		public string ParentObjectId { get; set; }

		/// <summary>
		/// Returns container's name where token should belong.
		/// </summary>
		public string ContatinerName { get; set; }

		/// <summary>
		/// Returns physical token using to work with.
		/// </summary>
		public IPhysicalToken PhysicalToken { get; set; }

		/// <summary>
		/// Returns target token model to process.
		/// </summary>
		public TokenModel TokenModel { get; set; }

		/// <summary>
		/// Returns token model collection that can be suitable for selected token.
		/// </summary>
		public IEnumerable<TokenModel> TokenModels { get; set; }

		/// <summary>
		/// Returns target synchronization profiles.
		/// </summary>
        public string[] SyncProfiles { get; set; }

		/// <summary>
		/// Returns target token lifetime.
		/// </summary>
		public int TokenLifetime { get; set; }

		/// <summary>
		/// Returns target user id.
		/// </summary>
		public int UserId { get; set; }

		/// <summary>
		/// Returns token that needs to be revoked.
		/// </summary>
		public Token RevokedToken { get; set; }

		/// <summary>
		/// Returns token revocation reason.
		/// </summary>
		public TokenRevokeReason RevokeReason { get; set; }

		/// <summary>
		/// True when wizard can make restoration of revoked token.
		/// </summary>
		public bool RevokeWithRestore { get; set; }

		/// <summary>
		/// Revoke comment message associated with target revoked token.
		/// </summary>
		public string RevokeComment { get; set; }

        /// <summary>
        /// True when wizard can enable enrolled token
        /// </summary>
        public bool EnableRevokeWithRestore { get; set; }

        /// <summary>
        /// Store exception info if exception happened during token processing.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Challenge/Response parameters, used if token not physically present and can be reached only using s/r
        /// </summary>
        public ChallengeResponseParams CRParams { get; set; }

        /// <summary>
        /// Target token session
        /// </summary>
        public ITokenSession TokenSession { get; set; }

        /// <summary>
        /// Current action session that is used to work with token.
        /// </summary>
        public ActionDataToClient ActionDataToClient { get; set; }

        /// <summary>
        /// True when token is already selected and need not to be selected once again.
        /// </summary>
        public bool TokenAlreadySelected { get; set; }

        /// <summary>
        /// Report from synchronization process.
        /// </summary>
        public MelmeLin.Admin.Interfaces.Actions.Sync.SyncReport SyncReport { get; set; }

        /// <summary>
        /// Client unique session identifier. Is used to updated synchronization progress.
        /// </summary>
        public Guid? ClientContextId { get; set; }

        /// <summary>
        /// Target normative documents amount to page page token.
        /// </summary>
        public int NormativeDocumentsCount { get; set; }

		/// <summary>
		/// Returns array of valid token states depending on wizard type.
		/// </summary>
        public TokenStateMask[] ValidTokenStates 
        {
            // The result depends only on TokenWizardType, and a new array is returned on each
            // read.
            get { 
                // Revoke, and any wizard type not listed below, gets an empty array rather than
                // null.
                TokenStateMask[] validTokenStates = new TokenStateMask[0];
                switch (TokenWizardType) {
                    case TokenWizardType.Publish:
                        validTokenStates = new TokenStateMask[] { TokenStateMask.Registered, TokenStateMask.Assigned };
                        break;
                    case TokenWizardType.Revoke:
                        break;
                    case TokenWizardType.Change:
                        validTokenStates = new TokenStateMask[] { TokenStateMask.Registered, TokenStateMask.Assigned };
                        break;
                    case TokenWizardType.Assign:
                        validTokenStates = new TokenStateMask[] { TokenStateMask.Registered };
                        break;
                    case TokenWizardType.Register:
                        validTokenStates = new TokenStateMask[] { TokenStateMask.Registered };
                        break;
                    case TokenWizardType.Sync:
                        validTokenStates = new TokenStateMask[] { TokenStateMask.InUsage, TokenStateMask.InUsage, TokenStateMask.Locked };
                        break;
                }

                return validTokenStates;
            }
        }

        /// <summary>
        /// True when enroll parameters already loaded
        /// </summary>
        public bool PreEnrollDataLoaded { get; set; }
        
        public TokenCredentials UserCredentials { get; set; }

        /// <summary>
        /// Contains user name retrieved from directory profile
        /// </summary>
        public string UserName { get; set; }

        #region Visual applets support

        /// <summary>
        /// Parameters for visual applets
        /// </summary>
        public EnrollWizardAppletParams[] EnrollAppletParams { get; set; }

        /// <summary>
        /// Index of currently loaded visual applet
        /// </summary>
        public int VisualAppletParamsIndex { get; set; }

        /// <summary>
        /// Try to get params for current visual applet
        /// </summary>
        /// <returns>Returns EnrollWizardAppletParams or null if EnrollAppletParams array is null</returns>
        public EnrollWizardAppletParams GetVisualEnrollParams()
        {
            // Returns null for a negative index, a missing array, or an index past the end. For
            // example, an index of 2 with an array of length 2 gives null.
            if (VisualAppletParamsIndex < 0 || EnrollAppletParams == null || EnrollAppletParams.Length < VisualAppletParamsIndex + 1)
                return null;

            return EnrollAppletParams[VisualAppletParamsIndex];
        }
        
        /// <summary>
        /// Tries to move to next visual applet
        /// </summary>
        /// <returns>Returns false if impossible to move next, e.g. if no more visual applets in array</returns>
        public bool MoveNextApplet()
        {
            // Requires EnrollAppletParams to be non-null. Moving stops at the last element, so an
            // index of 2 with length 3 returns false. An index already past the end is not caught
            // here and keeps increasing.
            if (VisualAppletParamsIndex + 1 == EnrollAppletParams.Length)
            {
                return false;
            }

            VisualAppletParamsIndex++;
            return true;
        }

        /// <summary>
        /// Tries to move to previous visual applet
        /// </summary>
        /// <returns>Returns false if impossible to move back, e.g. if index is currently 0</returns>
        public bool MovePrevApplet()
        {
            // The index never goes below zero through this method.
            if (VisualAppletParamsIndex > 0)
            {
                VisualAppletParamsIndex--;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks whether applet is the first one
        /// </summary>
        /// <returns>True when VisualAppletParamsIndex == 0, false otherwise</returns>
        public bool IsFirstApplet()
        {
            // A negative index is not treated as first.
            return VisualAppletParamsIndex == 0;
        }

        #endregion

        /// <summary>
        /// Only the Token setter changes this value.
        /// </summary>
        public bool IsSkziReadOnly { get; private set; }

        #region Printing

        /// <summary>
        /// Target printing document to work with.
        /// </summary>
        public PrintingDocument PrintingDocument { get; set; }
        
        #endregion

        public bool UseEnterpriseLicense { get; set; }
    }

    /// <summary>
    /// Parameters for challenge/response over the socket mode
    /// </summary>
    public class ChallengeResponseParams
    {
        /// <summary>
        /// Applet id of the token selected by user
        /// </summary>
        public string AppletId { get; set; }

        /// <summary>
        /// New pin for the user (in change pin mode)
        /// </summary>
        public string NewUserPin { get; set; }

        /// <summary>
        /// Target connection mode to physical token.
        /// </summary>
        public CRConnectionMode ConnectionMode { get; set; }

        /// <summary>
        /// Target profile instance for which token should be initialized.
        /// </summary>
        public Profile InitProfile { get; set; }
    }
}
