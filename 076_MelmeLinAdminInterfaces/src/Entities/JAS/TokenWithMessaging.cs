/*
 * Pairs a Token with its messaging-token details and an issuer, and supplies the field names and
 * sort metadata that lists of such tokens use. Params gives each field a short name and a dotted
 * path that names the owning object, Token or MessagingToken. SortPropertyInfos builds the column
 * set from those paths. The static identifiers and the prefix are fixed strings shared by all
 * instances.
 */
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.JAS
{
    public class TokenWithMessaging : Token
    {
        public static readonly string PhoneNumberPrefix = "+";
        /// <summary>
        /// Fixed identifier strings, kept as text; nothing here parses them as Guid values.
        /// </summary>
        public static readonly string TokenModelId_Messaging = "78111255-671C-1269-77E1-1238EE15FAAA";
        public static readonly string AppletTypeId_Messaging = "12111267-AA1C-1269-77E1-2238EE15FABC";

        public static class Params
        {
            public const string MessagingTokenProperty = "MessagingToken";
            public const string TokenProperty = "Token";
            public const string GlobalId = "GlobalId";
            public const string SystemId = "SystemId";
            public const string UserDomain = "UserDomain";
            public const string UserName = "UserName";
            public const string UserEmail = "UserEmail";
            public const string Algorithm = "Algorithm";
            public const string AuthenticationMode = "AuthenticationMode";
            public const string MessagingTokenPin = "MessagingTokenPin";
            public const string State = "State";
            public const string CreatedDate = "CreatedDate";
            public const string ModifiedDate = "ModifiedDate";
            public const string PhoneNumber = "PhoneNumber";
            public const string FQDN = "FQDN";
            public const string UPN = "UPN";


            /// <summary>
            /// Dotted forms address each property through its owner, Token or MessagingToken. The
            /// sort entries below pass these as their second argument.
            /// </summary>
            public const string TokenGlobalId = "Token.GlobalId";
            public const string MessagingTokenSystemId = "MessagingToken.SystemId";
            public const string MessagingTokenUserDomain = "MessagingToken.UserDomain";
            public const string MessagingTokenUserName = "MessagingToken.UserName";
            public const string MessagingTokenUserEmail = "MessagingToken.UserEmail";
            public const string MessagingTokenAlgorithm = "MessagingToken.Algorithm";
            public const string TokenStateMask = "Token.StateMask";
            public const string TokenCreatedDate = "Token.CreatedDate";
            public const string TokenModifiedDate = "Token.ModifiedDate";
            public const string MessagingTokenPhoneNumber = "MessagingToken.PhoneNumber";
            public const string MessagingTokenFQDN = "MessagingToken.FQDN";          
            public const string MessagingTokenUPN = "MessagingToken.UPN";

            /// <summary>
            /// Sorts by creation date by default. It is declared before SortPropertyInfos, which
            /// holds this same instance, because static fields initialise in text order and a later
            /// declaration would leave null in the array.
            /// </summary>
            public static readonly SortPropertyInfo DefaultSortPropertyInfo = new SortPropertyInfo("CreatedDate", TokenCreatedDate, DisplayNames.MESSAGING_TOKEN_CREATED_DATE, typeof(System.DateTime?)) { DefaultSort = true };

            /// <summary>
            /// VisibleIndex runs 1, 2 and then 4 to 8 across the first seven entries, with no entry
            /// at 3; the last four entries set no VisibleIndex. The State column reads
            /// Token.StateMask and is typed as TokenStateMask.
            /// </summary>
            public static readonly SortPropertyInfo[] SortPropertyInfos = new[] 
            { 
                new SortPropertyInfo("GlobalId", TokenGlobalId, DisplayNames.MESSAGING_TOKEN_EXTERNAL_ID, typeof(string)) { VisibleIndex = 1 },
                new SortPropertyInfo("MessagingToken.SystemId", MessagingTokenSystemId, DisplayNames.MESSAGING_TOKEN_SYSTEM_ID, typeof(string)) { VisibleIndex = 2 },
                new SortPropertyInfo("MessagingToken.UserDomain", MessagingTokenUserDomain, DisplayNames.MESSAGING_TOKEN_USER_DOMAIN, typeof(string)) { VisibleIndex = 4 },
                new SortPropertyInfo("MessagingToken.UserName", MessagingTokenUserName, DisplayNames.MESSAGING_TOKEN_USER_NAME, typeof(string)) { VisibleIndex = 5 },
                new SortPropertyInfo("MessagingToken.UserEmail", MessagingTokenUserEmail, DisplayNames.MESSAGING_TOKEN_USER_EMAIL, typeof(string)) { VisibleIndex = 6 },
                new SortPropertyInfo("State", TokenStateMask, DisplayNames.MESSAGING_TOKEN_ENABLED, typeof(TokenStateMask)) { VisibleIndex = 7 },
                new SortPropertyInfo("MessagingToken.Algorithm", MessagingTokenAlgorithm, DisplayNames.MESSAGING_TOKEN_ALGORITHM, typeof(string)) { VisibleIndex = 8 },
                DefaultSortPropertyInfo,
                new SortPropertyInfo("ModifiedDate", TokenModifiedDate, DisplayNames.MESSAGING_TOKEN_MODIFIED_DATE, typeof(System.DateTime?)),
                new SortPropertyInfo("MessagingToken.FQDN", MessagingTokenFQDN, DisplayNames.MESSAGING_TOKEN_FQDN, typeof(string)),
                new SortPropertyInfo("MessagingToken.UPN", MessagingTokenUPN, DisplayNames.MESSAGING_TOKEN_UPN, typeof(string))                
            };
        }

        /// <summary>
        /// Serialized as a data member; defaults to null.
        /// </summary>
        [DataMember]
        public MelmeLin.Admin.Interfaces.JAS.MessagingToken MessagingToken { get; set; }

        [DataMember]
        public string Issuer { get; set; }

        /// <summary>
        /// Leaves MessagingToken and Issuer null.
        /// </summary>
        public TokenWithMessaging()
        {

        }

    }
}
