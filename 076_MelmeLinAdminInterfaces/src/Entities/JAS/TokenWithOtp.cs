/*
 * Pairs a Token with its OTP-token details and an issuer, and supplies field names, sort metadata
 * and a search subset for lists of such tokens. The constructor taking an OtpToken copies its
 * identity and dates into the inherited Token fields and keeps the OtpToken itself.
 * SearchPropertyInfos is built by position from SortPropertyInfos, so the two arrays must change
 * together.
 */
using System;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.DataObject;

using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common.SmartList;

namespace MelmeLin.Admin.Interfaces.Entities.JAS
{
    public class TokenWithOtp : Token
    {
        /// <summary>
        /// Fixed identifier strings for the hardware and software model and applet types, kept as
        /// text; nothing here parses them as Guid values.
        /// </summary>
        public static readonly string TokenModelId_HardwareOtp = "711112AB-361C-5669-77E1-5138EE15FA77"; //wtp3, wtp4, wtm2
        public static readonly string TokenModelId_SoftwareOtp = "11111280-121C-5669-77E1-4538EE15FAAA"; //softotp
        public static readonly string AppletTypeId_HardwareOtp = "560912AB-431C-7069-07E4-7838EE15FA53"; //otp0xxx, оtp1xxx
        public static readonly string AppletTypeId_SoftwareOtp = "22111280-221C-2269-77E1-4538EE15FAAA"; //softotp

        public static class Params
        {
            public const string OtpTokenProperty = "OtpToken";
            public const string TokenProperty = "Token";
            public const string GlobalId = "GlobalId";
            public const string SerialNumber = "SerialNumber";
            public const string TokenModelName = "TokenModelName";
            public const string OtpTokenModel = "TokenModel";
            public const string ManufactureDate = "ManufactureDate";
            public const string UserDomain = "UserDomain";
            public const string UserName = "UserName";
            public const string UserEmail = "UserEmail";
            public const string OtpPin = "OtpPin";
            public const string State = "State";
            public const string CreatedDate = "CreatedDate";
            public const string ModifiedDate = "ModifiedDate";
            public const string AlgorithmTypes = "AlgorithmTypes";
            public const string DisableReason = "DisableReason";
            public const string FQDN = "FQDN";            
            public const string UPN = "UPN";

            /// <summary>
            /// Dotted forms name the owning object, Token or OtpToken. OtpTokenModel maps to the
            /// short name TokenModel, while TokenModelName has no dotted form and is passed to its
            /// sort entry as is.
            /// </summary>
            public const string TokenGlobalId = "Token.GlobalId";
            public const string OtpTokenModelName = "OtpToken.TokenModel";
            public const string OtpTokenSerialNumber = "OtpToken.SerialNumber";
            public const string TokenManufactureDate = "Token.ManufactureDate";
            public const string OtpTokenUserDomain = "OtpToken.UserDomain";
            public const string OtpTokenUserName = "OtpToken.UserName";
            public const string OtpTokenUserEmail = "OtpToken.UserEmail";
            public const string OtpTokenOtpPin = "OtpToken.OtpPin";
            public const string TokenStateMask = "Token.StateMask";
            public const string TokenCreatedDate = "Token.CreatedDate";
            public const string TokenModifiedDate = "Token.ModifiedDate";
            public const string OtpTokenAlgorithmTypes = "OtpToken.AlgorithmTypes";
            public const string OtpTokenDisableReason = "OtpToken.DisableReason";
            public const string OtpTokenFQDN = "OtpToken.FQDN";            
            public const string OtpTokenUPN = "OtpToken.UPN";

            /// <summary>
            /// Default sort by creation date; its path literal equals TokenCreatedDate. It must
            /// stay above SortPropertyInfos, because static fields initialise in text order and the
            /// array would otherwise take null.
            /// </summary>
            public static readonly SortPropertyInfo DefaultSortPropertyInfo = new SortPropertyInfo("CreatedDate", "Token.CreatedDate", DisplayNames.OTP_TOKEN_CREATED_DATE, typeof(DateTime?)) { DefaultSort = true };

            /// <summary>
            /// Fifteen entries at positions 0 to 14. AlgorithmTypes is visible but marked AllowSort
            /// = false. VisibleIndex does not follow array order; for example, TokenModel at the
            /// end carries 3.
            /// </summary>
            public static readonly SortPropertyInfo[] SortPropertyInfos = new[]
            {
                new SortPropertyInfo("GlobalId", TokenGlobalId, DisplayNames.OTP_TOKEN_EXTERNAL_ID, typeof(string)),
                new SortPropertyInfo("OtpToken.SerialNumber", OtpTokenSerialNumber, DisplayNames.OTP_TOKEN_SERIAL_NUMBER, typeof(string)) { VisibleIndex = 1},
                new SortPropertyInfo("TokenModelName", TokenModelName, DisplayNames.OTP_TOKEN_TOKEN_MODEL_TYPE, typeof(string)) { VisibleIndex = 2 },                
                new SortPropertyInfo("OtpToken.AlgorithmTypes", OtpTokenAlgorithmTypes, DisplayNames.OTP_TOKEN_ALGORITHM_TYPES, typeof(string)){ VisibleIndex = 4, AllowSort = false },
                new SortPropertyInfo("ManufactureDate", TokenManufactureDate, DisplayNames.OTP_TOKEN_MANUFACTURE_DATE, typeof(DateTime?)) { VisibleIndex = 5 },
                new SortPropertyInfo("OtpToken.UserDomain", OtpTokenUserDomain, DisplayNames.OTP_TOKEN_USER_DOMAIN, typeof(string)) { VisibleIndex = 6 },
                new SortPropertyInfo("OtpToken.UserName", OtpTokenUserName, DisplayNames.OTP_TOKEN_USER_NAME, typeof(string)) { VisibleIndex = 7 },
                new SortPropertyInfo("OtpToken.UserEmail", OtpTokenUserEmail, DisplayNames.OTP_TOKEN_USER_EMAIL, typeof(string)) { VisibleIndex = 8 },
                new SortPropertyInfo("State", TokenStateMask, DisplayNames.OTP_TOKEN_ENABLED, typeof(TokenStateMask)) { VisibleIndex = 9 },
                DefaultSortPropertyInfo,
                new SortPropertyInfo("ModifiedDate", TokenModifiedDate, DisplayNames.OTP_TOKEN_MODIFIED_DATE, typeof(DateTime?)),                
                new SortPropertyInfo("OtpToken.DisableReason", OtpTokenDisableReason, DisplayNames.OTP_TOKEN_DISABLE_REASON, typeof(MelmeLin.Admin.Interfaces.JAS.TokenDisableReason?)) { VisibleIndex = 9 },                
                new SortPropertyInfo("OtpToken.FQDN", OtpTokenFQDN, DisplayNames.OTP_TOKEN_FQDN, typeof(string)),
                new SortPropertyInfo("OtpToken.UPN", OtpTokenUPN, DisplayNames.OTP_TOKEN_UPN, typeof(string)),
                new SortPropertyInfo("OtpToken.TokenModel", OtpTokenModel, DisplayNames.OTP_TOKEN_TOKEN_MODEL, typeof(string)) { VisibleIndex = 3}
            };

            /// <summary>
            /// Picks entries by index: 0 GlobalId, 1 SerialNumber, 2 TokenModelName, 5 UserDomain,
            /// 6 UserName, 7 UserEmail, 12 FQDN, 13 UPN and 14 TokenModel. Inserting, removing or
            /// reordering entries in SortPropertyInfos silently changes this list. It must stay
            /// declared after that array, or it reads null and the type initializer fails.
            /// </summary>
            public static readonly SortPropertyInfo[] SearchPropertyInfos = new[]
            {
                SortPropertyInfos[0],
                SortPropertyInfos[1],
                SortPropertyInfos[2],
                SortPropertyInfos[5],
                SortPropertyInfos[6],
                SortPropertyInfos[7],
                SortPropertyInfos[12],
                SortPropertyInfos[13],
                SortPropertyInfos[14]
            };
        }

        /// <summary>
        /// Defaults to null; the OtpToken constructor sets it.
        /// </summary>
        [DataMember]
        public MelmeLin.Admin.Interfaces.JAS.OtpToken OtpToken { get; set; }

        [DataMember]
        public string Issuer { get; set; }

        /// <summary>
        /// Leaves OtpToken and Issuer null.
        /// </summary>
        public TokenWithOtp()
        {

        }
        /// <summary>
        /// Copies ExternalId into the inherited GlobalId along with the manufacture, creation and
        /// modification dates, then keeps the same OtpToken instance. Later edits to that instance
        /// show through OtpToken but not through the copied fields, and Issuer stays null. A null
        /// otpToken throws NullReferenceException on the first read.
        /// </summary>
        public TokenWithOtp(MelmeLin.Admin.Interfaces.JAS.OtpToken otpToken)
        {
            GlobalId = otpToken.ExternalId;
            ManufactureDate = otpToken.ManufactureDate;
            CreatedDate = otpToken.CreatedDate;
            ModifiedDate = otpToken.ModifiedDate;
            OtpToken = otpToken;
        }
    }
}
