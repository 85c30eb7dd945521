/*
 * Defines the state carried through a token enrollment action and the per-applet parameters it
 * uses. EnrollTokenActionContext gathers the user, the enroll profile, the token, revoke details,
 * self-publish modes, sync profiles and print options. It also holds an array of
 * EnrollAppletParams with one entry per applet. Both types are data contracts, so each DataMember
 * property travels with the object when it is serialized.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class EnrollTokenActionContext : ActionContext
    {
        /// <summary>
        /// A DataContractSerializer does not run constructors. These defaults therefore apply only
        /// to contexts created in code, and deserialized ones take the payload's values.
        /// </summary>
        public EnrollTokenActionContext()
        {
            this.EnrollInternalStage = EnrollInternalStage.Unknown;
            this.SelfEnrollCryptoDevice = false;
        }

        [DataMember]
        public EnrollInternalStage EnrollInternalStage { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public ActionBehaviourType ActionBehaviourType { get; set; }

        [DataMember]
        public Profile EnrollProfile { get; set; }

        [DataMember]
        public EnrollAppletParams[] EnrollAppletParams { get; set; }

        [DataMember]
        public String EnrollingAppletGlobalId { get; set; }

        [DataMember]
        public String AuthenticatorNortaVioviderId { get; set; }

        [DataMember]
        public String AuthenticatorAppletId { get; set; }

        [DataMember]
        public int TokenLifetime { get; set; }

        /// <summary>
        /// There are three separate self-publish modes, each a SelfEnrollTypes value kept
        /// independently.
        /// </summary>
        [DataMember]
        public SelfEnrollTypes SelfPublishNotRegisteredMode { get; set; }

        [DataMember]
        public SelfEnrollTypes SelfPublishRegisteredMode { get; set; }

        [DataMember]
        public SelfEnrollTypes SelfPublishAssignedMode { get; set; }

        [DataMember]
        public bool EnableRevokeWithRestore { get; set; }

        [DataMember]
        public bool EnableReplaceFromClient { get; set; }

        [DataMember]
        public string[] SyncProfiles { get; set; }

        [DataMember]
        public int AccountSystemId { get; set; }

        [DataMember]
        public string ParentObjectId { get; set; }

        [DataMember]
        public Token Token { get; set; }

        /// <summary>
        /// Nullable: null means no revoked token id is set. RevokeReason is nullable in the same
        /// way.
        /// </summary>
        [DataMember]
        public Int32? RevokedTokenId { get; set; }

        [DataMember]
        public TokenRevokeReason? RevokeReason { get; set; }

        [DataMember]
        public String RevokeComment { get; set; }

        [DataMember]
        public Boolean RevokeWithRestore { get; set; }

        [DataMember]
        public Guid ClientContextId { get; set; }

        [DataMember]
        public Boolean PrintTokenRequestFlag { get; set; }

        [DataMember]
        public Boolean PrintTokenActFlag { get; set; }

        [DataMember]
        public Entities.Printing.BookmarkValue[] PrintDocumentBookmarks { get; set; }

        [DataMember]
        public Boolean SelfEnrollCryptoDevice { get; set; }
    }

    /// <summary>
    /// Parameters for one applet in an enrollment: its global id, its label and usage with flags
    /// for changing them, the init type and profile, PIN values, the auth factor type, the enroll
    /// parameter type and whether it is already enrolled.
    /// </summary>
    [DataContract]
    public class EnrollAppletParams
    {
        public const string cUserPin = "userPIN";
        /// <summary>
        /// AuthType starts as Unknown only for instances built in code. Every other property keeps
        /// its type default, which is null, false or zero.
        /// </summary>
        public EnrollAppletParams()
        {
            AuthType = AuthFactorType.Unknown;
        }

        [DataMember]
        public string AppletGlobalId { get; set; }

        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public string Usage { get; set; }

        [DataMember]
        public bool IsInitToken { get; set; }

        [DataMember]
        public TokenInitializationType InitType { get; set; }

        [DataMember]
        public bool ChangeLabel { get; set; }

        [DataMember]
        public string AdminPIN { get; set; }

        [DataMember]
        public string CurrentAdminPIN { get; set; }

        [DataMember]
        public string UserPIN { get; set; }

        [DataMember]
        public AuthFactorType AuthType { get; set; }

        [DataMember]
        public Profile InitProfile { get; set; }

        [DataMember]
        public bool Enrolled { get; set; }

        [DataMember]
        public bool EnforceUserPinChange { get; set; }

        [DataMember]
        public SetAppletEnrollParamType EnrollParamType { get; set; }

        [DataMember]
        public bool ChangeUsage { get; set; }

        [DataMember]
        public bool IsEmptyLabel { get; set; }
    }

}
