/*
 * Models a token as a persisted entity and gives it the views an administration client needs. The
 * physical-token constructor builds a new Registered token from data read off a device. It matches
 * the device's model and each applet to known types and throws TokenMgrException when one is
 * missing. Wrap produces a detached copy that drops the admin PIN, secure data and model
 * reference, and marks itself so it is never copied again. Computed properties such as State,
 * GenericLabel and GenericUsage are derived from the stored fields and applets, and identity for
 * equality and hashing is the Id alone.
 */
using MelmeLin.Admin.Interfaces.Accounts;
using MelmeLin.Admin.Interfaces.Entities.JAS;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.SmartList;
using MelmeLin.Common.Tokens;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// The known types let a serializer accept the three derived token classes wherever a Token is
    /// declared, so a TokenWithOtp or TokenWithMessaging can travel as a Token.
    /// </summary>
    [KnownType( typeof( Token ) )]
    [KnownType( typeof( TokenWithOtp ) )]
    [KnownType( typeof( TokenWithMessaging ) )]
    [KnownType( typeof( TokenWithU2f ) )]
    public class Token : IAuditableEntity, IObjectVersion, IWrapping<Token>, IEquatable<Token>, IParentObjectNameTranslator, ITokenEntity
    {
        /// <summary>
        /// Built on the first read of SortParameters and then shared by every caller; guarded by
        /// _staticLock.
        /// </summary>
        private static SortPropertyInfo[] _sortParameters;
        private static readonly object _staticLock = new object();
        /// <summary>
        /// Set only on copies made by Wrap; a Wrap call on such a copy returns it unchanged instead
        /// of copying again.
        /// </summary>
        protected bool m_Wrapped;
        ///<summary>
        /// Имя предка владельца КС учетной записи.
        /// Значение выставляется сервисом TranslateParentReferenceService.
        /// Т.к. в настоящий  момент существуют единичные случаи когда требуется знать имя родителя в клиенте - вешаем атрибут [DataMember]
        /// В противном случае - в MemberwiseClone не попадает _parentObjectName
        ///</summary>
        private string _parentObjectName = string.Empty;

        /// <summary>
        /// Starts with empty applet and document sets so code that enumerates them works on a new
        /// token. The physical-token constructor does not chain here, so it leaves TokenDocuments
        /// null, and Applets null when the device has no applets.
        /// </summary>
        public Token()
        {
            Applets = new HashSet<Applet>();
            TokenDocuments = new HashSet<TokenDocument>();
        }

        public const string TOKEN_COUNT_FEATURE = "TokenCount";

        public int Id { get; set; }
        public string GlobalId { get; set; }
        public int TokenModelId { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? DeletedDate { get; set; }
        public int ObjectVersion { get; set; }
        public bool Initialized { get; set; }
        public bool Enabled { get; set; }
        public int StateMask { get; set; }
        public int? UserId { get; set; }
        public DateTime? ManufactureDate { get; set; }
        public DateTime? RevokeDate { get; set; }
        public int? RevokeReason { get; set; }
        public string RevokeComment { get; set; }
        public int? AdminPinSecureId { get; set; }
        public int UnlockCounter { get; set; }
        public bool ConnectedOnline { get; set; }
        public int? PreviousUserId { get; set; }
        public int? Lifetime { get; set; }
        public string BodyId { get; set; }
        public string SkziId { get; set; }
        public string SziId { get; set; }
        public DateTime? LastSyncDate { get; set; }
        public string ModelTag { get; set; }
        public byte[] Authenticator { get; set; }
        public string AuthenticatorProvider { get; set; }
        public int AccountSystemId { get; set; }
        public string ParentObjectId { get; set; }
        public int? JasProfileId { get; set; }
        public virtual AccountSystem AccountSystem { get; set; }
        public virtual ICollection<Applet> Applets { get; set; }
        public virtual SecureData SecureData { get; set; }
        public virtual UserEntity User { get; set; }
        public virtual TokenModel TokenModel { get; set; }
        public virtual UserEntity User1 { get; set; }
        public virtual ICollection<TokenDocument> TokenDocuments { get; set; }

        public static SortPropertyInfo[] SortParameters
        {
            get
            {
                // Every read takes the lock, so two threads cannot both build the array. After the
                // first build the same array instance is returned to all callers, so changing an
                // entry changes it for everyone.
                lock ( _staticLock )
                {
                    if ( _sortParameters == null )
                    {
                        // Only the first six entries get a VisibleIndex (1 to 6), and only
                        // TokenModelDescription is the default sort. ContainerPath is marked
                        // IsBound = false, and TokenAuthenticator is typed bool while its second
                        // key names AuthenticatorProvider.
                        _sortParameters = new[]
                                          {
                                              new SortPropertyInfo( nameof( TokenModelDescription ), "TokenModelDescription", DisplayNames.TOKEN_MODEL_DESCRIPTION, typeof( string ) ) { VisibleIndex = 1, DefaultSort = true },
                                              new SortPropertyInfo( "GlobalId", "Token.GlobalId", DisplayNames.TOKEN_GLOBAL_ID, typeof( string ) ) { VisibleIndex = 2 },
                                              new SortPropertyInfo( "UserName", "UserAccountName", DisplayNames.TOKEN_OWNER, typeof( string ) ) { VisibleIndex = 3 },
                                              new SortPropertyInfo( nameof( GenericLabel ), "AppletLabel", DisplayNames.TOKEN_LABEL, typeof( string ) ) { VisibleIndex = 4 },
                                              new SortPropertyInfo( "ContainerPath", "ContainerPath", DisplayNames.TOKEN_CONTAINER_PATH, typeof( string ) ) { IsBound = false, VisibleIndex = 5 },
                                              new SortPropertyInfo( nameof( State ), "Token.StateMask", DisplayNames.STATUS, typeof( TokenStateMask ) ) { VisibleIndex = 6 },
                                              new SortPropertyInfo( nameof( TokenRevokeReason ), "Token.RevokeReason", DisplayNames.TOKEN_REVOKE_REASON, typeof( TokenRevokeReason? ) ),
                                              new SortPropertyInfo( "ModelTag", "Token.ModelTag", DisplayNames.TOKEN_MODEL_TAG, typeof( string ) ),
                                              new SortPropertyInfo( "RevokeComment", "Token.RevokeComment", DisplayNames.TOKEN_REVOKE_COMMENT, typeof( string ) ),
                                              new SortPropertyInfo( "RevokeDate", "Token.RevokeDate", DisplayNames.TOKEN_REVOKE_DATE, typeof( DateTime? ) ),
                                              new SortPropertyInfo( "ManufactureDate", "Token.ManufactureDate", DisplayNames.TOKEN_MANUFACTURE_DATE, typeof( DateTime? ) ),
                                              new SortPropertyInfo( "LastSyncDate", "Token.LastSyncDate", DisplayNames.TOKEN_LAST_SYNC_DATE, typeof( DateTime? ) ),
                                              new SortPropertyInfo( "CreatedDate", "Token.CreatedDate", DisplayNames.TOKEN_CREATED_DATE, typeof( DateTime? ) ),
                                              new SortPropertyInfo( "DeletedDate", "Token.DeletedDate", DisplayNames.DELETED_DATE, typeof( DateTime? ) ),
                                              new SortPropertyInfo( "BodyId", "Token.BodyId", DisplayNames.TOKEN_BODY_ID, typeof( string ) ),
                                              new SortPropertyInfo( "SkziId", "Token.SkziId", DisplayNames.TOKEN_SKZI, typeof( string ) ),
                                              new SortPropertyInfo( "SziId", "Token.SziId", DisplayNames.TOKEN_SZI, typeof( string ) ),
                                              new SortPropertyInfo( "TokenModelName", "TokenModelName", DisplayNames.TOKEN_MODEL_NAME, typeof( string ) ),
                                              new SortPropertyInfo( "Initialized", "Token.Initialized", DisplayNames.TOKEN_INITIALIZED, typeof( bool ) ),
                                              new SortPropertyInfo( "TokenAuthenticator", "Token.AuthenticatorProvider", DisplayNames.TOKEN_AUTHENTICATOR, typeof( bool ) ),
                                              new SortPropertyInfo( nameof( GenericUsage ), "AppletUsage", DisplayNames.TOKEN_USAGE, typeof( string ) )
                                          };
                    }
                }
                return _sortParameters;
            }
        }

        ///<summary>
        /// Имя предка владельца КС учетной записи.
        /// Значение выставляется сервисом TranslateParentReferenceService.
        /// Т.к. в настоящий  момент существуют единичные случаи когда требуется знать имя родителя в клиенте - вешаем атрибут [DataMember]
        /// В противном случае - в MemberwiseClone не попадает _parentObjectName
        ///</summary>
        [DataMember]
        public string ParentObjectName
        {
            get { return _parentObjectName;  }
            set { _parentObjectName = value;  }
        }

        /// <summary>
        /// Copies into a new plain Token; to get a derived type, the caller passes its own target
        /// to the overload below.
        /// </summary>
        public Token Wrap()
        {
            return Wrap( new Token() );
        }

        public Token Wrap( Token token )
        {
            // A copy is never copied again: on a wrapped instance the passed target is ignored and
            // this is returned, so callers must use the return value, not the argument.
            if ( m_Wrapped )
            {
                return this;
            }

            // Marking the target first makes any later Wrap on it return it unchanged. Because the
            // caller supplies the target, it may be an instance of a derived type such as
            // TokenWithOtp.
            token.m_Wrapped = true;

            token.Id                  = Id;
            token.GlobalId            = GlobalId;
            token.Enabled             = Enabled;
            token.ObjectVersion       = ObjectVersion;
            token.UserId              = UserId;
            token.Initialized         = Initialized;
            token.StateMask           = StateMask;
            token.TokenModelId        = TokenModelId;
            token.ManufactureDate     = ManufactureDate;
            token.RevokeDate          = RevokeDate;
            token.RevokeReason        = RevokeReason;
            token.RevokeComment       = RevokeComment;
            token.UnlockCounter       = UnlockCounter;
            // The admin PIN, its secure-data id, SecureData and TokenModel are cleared rather than
            // copied, so the copy carries no PIN, no secure data and no model graph.
            // TokenModelName and TokenModelDescription still travel as plain strings.
            token.AdminPIN            = null;
            token.AdminPinSecureId    = null;
            token.UserName            = UserName;
            token.ConnectedOnline     = ConnectedOnline;
            token.PreviousUserId      = PreviousUserId;
            token.Lifetime            = Lifetime;
            token.Label               = Label;
            token.BodyId              = BodyId;
            token.SkziId              = SkziId;
            token.SziId               = SziId;
            token.ModelTag            = ModelTag;
            token.TokenModelName      = TokenModelName;
            token.TokenModelDescription = TokenModelDescription;
            token.AuthenticatorProvider = AuthenticatorProvider;
            token.Authenticator         = Authenticator;
            token.TokenModel            = null;
            // Applets are replaced by the result of their own Wrap. AccountSystem, User, User1 and
            // TokenDocuments are not assigned, so they keep whatever the target already held; for
            // Wrap() that is an empty TokenDocuments set and null for the rest.
            token.Applets               = Applets.Wrap();
            token.SecureData            = null;
            token.AccountSystemId       = AccountSystemId;
            token.ParentObjectId        = ParentObjectId;
            token.ParentObjectName      = ParentObjectName;
            token.LastSyncDate          = LastSyncDate;
            token.CreatedDate           = CreatedDate;
            token.ModifiedDate          = ModifiedDate;
            token.DeletedDate           = DeletedDate;
            token.JasProfileId          = JasProfileId;

            return token;
        }

        // Добавление токена
        public Token( MelmeLin.Common.Tokens.IPhysicalToken physicalToken, IEnumerable<TokenModel> tokenModels )
        {
            Enabled          = true;
            // GlobalId is normalised by trimming and upper-casing, e.g. " ab12 " becomes "AB12",
            // so TokenId must not be null. The new token starts enabled, uninitialised and
            // Registered, with no revoke data and a zero unlock counter.
            GlobalId         = physicalToken.TokenId.Trim().ToUpper();
            Initialized      = false;
            ManufactureDate  = physicalToken.ManufactureDate;
            State            = TokenStateMask.Registered;
            RevokeDate       = null;
            RevokeReason     = null;
            RevokeComment    = null;
            UnlockCounter    = 0;
            AdminPIN         = null;
            Lifetime         = null;
            ModelTag         = physicalToken.ModelTag;

            // Создаем набор аплетов.
            TokenModel model = tokenModels.FirstOrDefault( m => m.GlobalId.Equals( physicalToken.ModelId, StringComparison.InvariantCultureIgnoreCase ) );
            // The lookup above ignores case and takes the first matching model; when no model has
            // the device's ModelId, construction stops with E_EAP_TM_UNKNOWN_TOKEN_TYPE_ID.
            if ( model == null )
            {
                throw new TokenMgrException( TokenMgrException.E_EAP_TM_UNKNOWN_TOKEN_TYPE_ID );
            }

            TokenModelId = model.Id;
            TokenModel = model;


            // Если на устройстве аплеты отсутствуют (Данная ситуация возможна на JaCarta SHIP)
            // То не создаем аплетов в объекте Token.
            if ( physicalToken.Applets == null || physicalToken.Applets.Length == 0 )
            {
                // Не создаем аплетов в БД для данного токена.
            }
            else
            {
                // Создаем аплеты на основе информации прочитанной с устройства.
                var applets = new List<Applet>();
                // Each device applet must match exactly one applet type of the model by GlobalId,
                // ignoring case. No match throws E_EAP_TM_INVALID_APPLET_TYPE, and two matching
                // types make SingleOrDefault throw InvalidOperationException. Any failure abandons
                // the whole token, not just that applet.
                foreach ( var tokenApplet in physicalToken.Applets )
                {
                    var type = model.AppletTypes.SingleOrDefault( ( at ) => at.GlobalId.Equals( tokenApplet.AppletId, StringComparison.InvariantCultureIgnoreCase ) );

                    if ( type == null )
                    {
                        throw new TokenMgrException( TokenMgrException.E_EAP_TM_INVALID_APPLET_TYPE );
                    }

                    var applet = new Applet( type.Id, tokenApplet );
                    // An applet without its own serial number takes the token's normalised
                    // GlobalId as its serial.
                    if ( string.IsNullOrEmpty( applet.SerialNumber ) )
                    {
                        applet.SerialNumber = GlobalId;
                    }

                    applets.Add( applet );
                }

                // Applets is assigned only here; a device with no applets leaves it null, because
                // this constructor does not run the parameterless one.
                Applets = applets.ToArray();
            }

            JasProfileId = null;
        }

        public TokenStateMask State
        {
            get
            {
                // Only stored InUsage and Locked are reinterpreted, and TokenWithOtp is checked
                // before TokenWithMessaging. For those types a stored Locked reads as InUsage when
                // the OTP or messaging token is enabled, and the reverse. Every other stored
                // value, including one with no named member, is cast back unchanged.
                if ( StateMask == ( int ) TokenStateMask.InUsage || StateMask == ( int ) TokenStateMask.Locked )
                {
                    // Состояние токена зависит он активных аплетов
                    // В случае если у токена типов The Token with OTP или Token with Messaging
                    // то его состояние зависит от того заблокирован ли его OATH аплет.

                    TokenWithOtp tokenWithOtpApplet = this as TokenWithOtp;
                    if ( tokenWithOtpApplet != null )
                    {
                        return tokenWithOtpApplet.OtpToken.Enabled ? TokenStateMask.InUsage : TokenStateMask.Locked;
                    }

                    TokenWithMessaging tokenWithMessaging = this as TokenWithMessaging;
                    if ( tokenWithMessaging != null )
                    {
                        return tokenWithMessaging.MessagingToken.Enabled ? TokenStateMask.InUsage : TokenStateMask.Locked;
                    }
                }
                return ( TokenStateMask ) StateMask;
            }
            set
            {
                // The setter stores the value as given, and the override above applies only on
                // read, so reading State back can differ from what was set.
                StateMask = ( int ) value;
            }
        }

        public TokenRevokeReason? TokenRevokeReason
        {
            // A null RevokeReason stays null; any stored integer is cast without checking that the
            // enum defines it.
            get { return ( TokenRevokeReason? ) RevokeReason; }
        }

        public bool TokenAuthenticator
        {
            // True only when Authenticator is non-null (an empty array still counts) and the
            // provider name is not blank.
            get { return ( Authenticator != null && !string.IsNullOrWhiteSpace( AuthenticatorProvider ) ); }
        }

        [DataMember]
        public string TokenModelName { get; set; }
        [DataMember]
        public string TokenModelDescription { get; set; }
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string Label { get; set; }
        [DataMember]
        public string AdminPIN { get; set; }

        [IgnoreDataMember]
        public string GenericLabel
        {
            get
            {
                // With no applets the token's own Label is shown. Otherwise the applet labels are
                // joined, e.g. "A" and "B" give "A, B", and a null label adds an empty entry such
                // as "A, ".
                if ( Applets == null || !Applets.Any() )
                {
                    return Label;
                }
                return string.Join( ", ", AppletLabels );
            }
        }

        [IgnoreDataMember]
        public string[] AppletsNames => Applets?.Select( a => a.Name ).ToArray();

        [IgnoreDataMember]
        public string[] AppletLabels => Applets?.Select( a => a.Label ).ToArray();

        /// <summary>
        /// Null and empty usages are dropped before joining, unlike labels.
        /// </summary>
        [IgnoreDataMember]
        public string[] AppletUsages => Applets?.Select( a => a.Usage ).Where( x => !string.IsNullOrEmpty( x ) ).ToArray();

        [IgnoreDataMember]
        public string GenericUsage
        {
            get
            {
                // With applets present the filtered usages are joined, e.g. "X", "" and "Y" give
                // "X, Y". With no applets the result is an empty string, not null.
                if ( Applets == null || !Applets.Any() )
                {
                    return string.Empty;
                }
                return string.Join( ", ", AppletUsages );
            }
        }

        #region IEquatable

        public bool Equals(Token other)
        {
            // Equality rests on Id alone, so two unsaved tokens that both still have Id 0 compare
            // equal, and every other field is ignored.
            if (other == null)
                return false;
            return other.Id == this.Id;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // The as-cast lets a derived token such as TokenWithOtp equal a plain Token with the
            // same Id.
            Token objAsPart = obj as Token;
            if (objAsPart == null)
                return false;
            return this.Id == objAsPart.Id;
        }

        public override int GetHashCode()
        {
            // Hashing on Id keeps hash codes consistent with both Equals overloads.
            return this.Id.GetHashCode();
        }

        #endregion
    }
}
