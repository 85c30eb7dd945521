/*
 * Combines a device read from hardware with its optional registered record into one read-only view
 * for token lists. Properties fall back to empty strings, null or false when the record is
 * missing. Device-side values come from _physicalToken, and record-side values come from _token.
 * SortParameters describes which of these properties can be sorted and displayed. The constructor
 * and RefreshToken both convert the record's dates to local time in place. RefreshToken swaps the
 * record, the rights flag and the object count while keeping the same device.
 */
using System;
using System.Linq;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;
using MelmeLin.Common.Tokens;
using DisplayNames=MelmeLin.Admin.Interfaces.Localization.DisplayNames;
using Messages = MelmeLin.Admin.Interfaces.Localization.Messages;

namespace MelmeLin.Admin.Interfaces.Entities.Tokens
{
	public class PhysicalTokenWrapper
	{
		#region Constructs

		/// <summary>
		/// token is null for an unregistered device. Because its dates are rewritten in place, the
		/// caller's Token object is changed too. physicalToken is not null-checked here, and
		/// several properties dereference it directly.
		/// </summary>
		public PhysicalTokenWrapper(IPhysicalToken physicalToken, Token token, bool haveRights, string noRightsMessage, int? tokenObjectCount)
		{
		    _haveRights = haveRights;
		    _noRightsMessage = noRightsMessage;
			_physicalToken = physicalToken;
			_token = token;
		    _tokenObjectCount = tokenObjectCount;
            if (_token != null)
			{
			    _token.CreatedDate = GetLocalDateTime(_token.CreatedDate);
			    _token.DeletedDate = GetLocalDateTime(_token.DeletedDate);
			    _token.ManufactureDate = GetLocalDateTime(_token.ManufactureDate);
			    _token.ModifiedDate = GetLocalDateTime(_token.ModifiedDate);
			    _token.RevokeDate = GetLocalDateTime(_token.RevokeDate);
			}
		}

		#endregion

        #region Private members

        /// <summary>
        /// The constructor and RefreshToken overwrite both of these fields.
        /// </summary>
        private string _noRightsMessage =  String.Empty;
        private bool _haveRights = true;

        #endregion

		#region Properties

		public string ModelName 					{ get { return _physicalToken.ModelName; }}
		public string ModelId 						{ get { return _physicalToken.ModelId; }}
		public string ModelTag 						{ get { return _physicalToken.ModelTag; }}
		public string InternalModelName 			{ get { return _physicalToken.InternalModelName; }}
		public string Id 							{ get { return _physicalToken.TokenId; }}
		public string Owner 						{ get { return ((_token == null) ? string.Empty : _token.UserName); }}
		/// <summary>
		/// Joins the labels of every applet on the device. For example, applets labelled "A" and
		/// "B" give "A, B".
		/// </summary>
		public string Label 						{ get { return ( _physicalToken.Applets != null && _physicalToken.Applets.Any() ? string.Join(", ", _physicalToken.Applets.Select(a=>a.Label)) : string.Empty); }}
        /// <summary>
        /// Reads applets from the registered record rather than the device, and skips blank usage
        /// values.
        /// </summary>
        public string Usage                         { get { return (Token != null && Token.Applets != null && Token.Applets.Any() ? string.Join(", ", Token.Applets.Where(a => !string.IsNullOrWhiteSpace(a.Usage)).Select(a => a.Usage)) : string.Empty); } }
	    /// <summary>
	    /// True only when a record exists, it has an Authenticator and its provider name is not
	    /// blank.
	    /// </summary>
	    public bool Authenticator                   { get { return !(_token == null || _token.Authenticator == null || string.IsNullOrWhiteSpace(_token.AuthenticatorProvider)); } }
		public string BodyId 						{ get { return (_token == null ? string.Empty : _token.BodyId); }}
		public string SkziId 						{ get { return (_token == null ? string.Empty : _token.SkziId); }}
		public string SziId 						{ get { return (_token == null ? string.Empty : _token.SziId);  }}
		/// <summary>
		/// Without rights the text is always the unknown message. Otherwise it is the
		/// not-registered message, or the record's state mask converted to localized enum text.
		/// </summary>
		public string State 						{ get { return _haveRights ? ((_token == null) ? Messages.I_EAP_COMMON_NOT_REGISTERED : LocalizedEnumConverter.ConvertToString((TokenStateMask) _token.StateMask)) : Messages.I_EAP_COMMON_UNKNOWN; }}
		public string NoRightsMessage 				{ get { return _noRightsMessage; }}
        public bool HaveRights                      { get { return _haveRights; } }
		public bool IsRegistered 					{ get { return (_token != null); }}
		/// <summary>
		/// True if any applet on the device reports a PIN lock. With no device or no applets, the
		/// result is false.
		/// </summary>
		public bool UserIsLocked
		{
			get
			{
                if (_physicalToken == null) return false;

			    if (_physicalToken.Applets == null || _physicalToken.Applets.Length == 0) return false;

			    return _physicalToken.Applets.Any(a => a.UserIsLocked == true); 
			}
           
		}
        public bool UserIsBioLocked
        {
            get
            {
                if (_physicalToken == null) return false;

                if (_physicalToken.Applets == null || _physicalToken.Applets.Length == 0) return false;

                return _physicalToken.Applets.Any(a => a.UserBioIsLocked == true);
            }
        }

        /// <summary>
        /// Returns null rather than false when there are no applets. This lets callers tell
        /// "unknown" apart from "no biometric factor".
        /// </summary>
        public bool? ContainsBio
        {
            get
            {
                if (_physicalToken == null || _physicalToken.Applets == null || !_physicalToken.Applets.Any())
                    return null;

                return _physicalToken.Applets.Any(a => a.AuthFactorType.ContainsBio());
            }
        }

        public bool? ContainsPin
        {
            get
            {
                if(_physicalToken == null || _physicalToken.Applets == null || !_physicalToken.Applets.Any())
                    return null;

                return _physicalToken.Applets.Any(a => a.AuthFactorType.ContainsPin());
            }
        }

        /// <summary>
        /// Only the first applet's factor type is used, and factor types of the other applets are
        /// ignored.
        /// </summary>
        public AuthFactorType? AuthFactorType
        {
            get
            {
               if (_physicalToken == null || _physicalToken.Applets == null || !_physicalToken.Applets.Any()) return null;
                return _physicalToken.Applets.First().AuthFactorType;
            }
        }

        /// <summary>
        /// Whether the user is locked out given how the token authenticates: with "Or" both
        /// factors must be locked, with "And" one is enough.
        /// </summary>
        public bool IsPhysicalLocked
        {
            get
            {
                if (_physicalToken == null || _physicalToken.Applets == null || !_physicalToken.Applets.Any())
                    return false;

                // The factor type comes from the first applet, while the two lock flags below look
                // at all applets.
                var factorType = AuthFactorType;
                if (factorType == null)
                    return false;

                var bioLocked = UserIsBioLocked;
                var pinLocked = UserIsLocked;

                switch (factorType.Value)
                {
                    case MelmeLin.Common.Tokens.AuthFactorType.Pin:
                        return pinLocked;
                    case MelmeLin.Common.Tokens.AuthFactorType.Bio:
                        return bioLocked;
                    // Either factor can unlock, so the user counts as locked only when both are.
                    // For example, with the PIN locked and biometrics not locked, the result is
                    // false.
                    case MelmeLin.Common.Tokens.AuthFactorType.PinOrBio:
                        return pinLocked && bioLocked;
                    // Both factors are required, so one locked factor is enough. With the same
                    // example, the result is true.
                    case MelmeLin.Common.Tokens.AuthFactorType.PinAndBio:
                        return pinLocked || bioLocked;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// The record's dates were already converted to local time by the constructor or by
        /// RefreshToken.
        /// </summary>
        public DateTime? CreatedDate 						{ get { return (_token == null ? null : _token.CreatedDate); }}
		/// <summary>
		/// This value comes from the device object, not the record, so the local-time conversion
		/// applied to the record's ManufactureDate does not reach it.
		/// </summary>
		public DateTime? ManufactureDate 					{ get { return PhysicalToken.ManufactureDate;  }}
		public DateTime? RevokeDate 						{ get { return (_token == null ? null : _token.RevokeDate); }}
		public DateTime? LastSyncDate 						{ get { return (_token == null ? null : _token.LastSyncDate); }}
        /// <summary>
        /// The cast gives the conditional operator a nullable type, so null and the enum value can
        /// share one result.
        /// </summary>
        public TokenRevokeReason? TokenRevokeReason         { get { return _token == null ? (TokenRevokeReason?)null : _token.TokenRevokeReason; } }
        public string RevokeComment                         { get { return _token == null ? null : _token.RevokeComment; } }
		/// <summary>
		/// False for an unregistered device, even though no record exists to say otherwise.
		/// </summary>
		public bool Initialized 							{ get { return (_token != null) && _token.Initialized;  }}
		public IPhysicalToken PhysicalToken 				{ get { return _physicalToken; }}
		public Token Token 									{ get { return _token;}}
	    public int? TokenObjectCount                        { get { return _tokenObjectCount; } }

		#endregion

		#region Members

		private readonly IPhysicalToken _physicalToken;
        private Token _token;
        private int? _tokenObjectCount;

	    /// <summary>
	    /// Each entry pairs a property name with a second name, a display-name resource and a value
	    /// type. ContainerPath has no property in this class and is marked IsBound = false. State
	    /// is declared with type TokenStateMask, while its property returns localized text.
	    /// </summary>
	    public static readonly SortPropertyInfo[] SortParameters = new []
	                                                               {
	                                                                   new SortPropertyInfo("ModelName", "ModelName", DisplayNames.TOKEN_MODEL_DESCRIPTION, typeof (string)) {VisibleIndex = 1, DefaultSort = true},
	                                                                   new SortPropertyInfo("Id", "Id", DisplayNames.TOKEN_GLOBAL_ID, typeof (string)) {VisibleIndex = 2},
								                                       new SortPropertyInfo("Owner", "Owner", DisplayNames.TOKEN_OWNER, typeof (string)){VisibleIndex = 3},
								                                       new SortPropertyInfo("Label", "Label", DisplayNames.TOKEN_LABEL, typeof (string)) {VisibleIndex = 4},
							                                           new SortPropertyInfo("ContainerPath", "ContainerPath", DisplayNames.TOKEN_CONTAINER_PATH, typeof (string)){ IsBound = false, VisibleIndex = 5 },
							                                           new SortPropertyInfo("State", "State", DisplayNames.STATUS, typeof (TokenStateMask)){ VisibleIndex = 6},
							                                           new SortPropertyInfo("TokenRevokeReason", "RevokeReason", DisplayNames.TOKEN_REVOKE_REASON, typeof (TokenRevokeReason?)),
                                                                       new SortPropertyInfo("RevokeComment", "RevokeComment", DisplayNames.TOKEN_REVOKE_COMMENT, typeof (string)),
							                                           new SortPropertyInfo("RevokeDate", "RevokeDate", DisplayNames.TOKEN_REVOKE_DATE, typeof (DateTime?)),
							                                           new SortPropertyInfo("ManufactureDate", "ManufactureDate", DisplayNames.TOKEN_MANUFACTURE_DATE, typeof (DateTime?)),
							                                           new SortPropertyInfo("LastSyncDate", "LastSyncDate", DisplayNames.TOKEN_LAST_SYNC_DATE, typeof (DateTime?)),
							                                           new SortPropertyInfo("CreatedDate", "CreatedDate", DisplayNames.TOKEN_CREATED_DATE, typeof (DateTime?)),
							                                           new SortPropertyInfo("BodyId", "BodyId", DisplayNames.TOKEN_BODY_ID, typeof (string)),
							                                           new SortPropertyInfo("SkziId", "SkziId", DisplayNames.TOKEN_SKZI, typeof (string)),
							                                           new SortPropertyInfo("SziId", "SziId", DisplayNames.TOKEN_SZI, typeof (string)),
							                                           new SortPropertyInfo("InternalModelName", "InternalModelName", DisplayNames.TOKEN_MODEL_NAME, typeof (string)),
							                                           new SortPropertyInfo("ModelTag", "ModelTag", DisplayNames.TOKEN_MODEL_TAG, typeof (string)),
                                                                       new SortPropertyInfo("Initialized", "Initialized", DisplayNames.TOKEN_INITIALIZED, typeof (bool)),
                                                                       new SortPropertyInfo("Authenticator", "Authenticator", DisplayNames.TOKEN_AUTHENTICATOR, typeof (bool)),
                                                                       new SortPropertyInfo("UserIsLocked", "UserIsLocked", DisplayNames.ONLINE_TOKEN_USER_LOCKED, typeof (bool)),
								                                       new SortPropertyInfo("UserIsBioLocked", "UserIsBioLocked", DisplayNames.ONLINE_TOKEN_USER_BIO_LOCKED, typeof (bool)),
                                                                       new SortPropertyInfo("AuthFactorType", "AuthFactorType", DisplayNames.ONLINE_TOKEN_AUTH_FACTOR_TYPE, typeof (AuthFactorType?)),
	                                                                   new SortPropertyInfo("TokenObjectCount", "SortPropertyInfo", DisplayNames.TOKEN_OBJECT_COUNT, DisplayNames.TOKEN_OBJECT_COUNT_TOOLTIP, typeof (int?)){ VisibleIndex=12},
                                                                       new SortPropertyInfo("Usage", "Usage", DisplayNames.TOKEN_USAGE, typeof (string))
	                                                               };

	    /// <summary>
	    /// Replaces the record-side state and keeps the same device. The new record's dates are
	    /// converted to local time in place, exactly as in the constructor.
	    /// </summary>
	    public void RefreshToken(Token token, bool haveRights, string noRightsMessage, int? tokenObjectCount)
	    {
            _haveRights = haveRights;
            _noRightsMessage = noRightsMessage;
            _token = token;
            _tokenObjectCount = tokenObjectCount;
	        if (_token != null)
	        {
	            _token.CreatedDate = GetLocalDateTime(_token.CreatedDate);
	            _token.DeletedDate = GetLocalDateTime(_token.DeletedDate);
	            _token.ManufactureDate = GetLocalDateTime(_token.ManufactureDate);
	            _token.ModifiedDate = GetLocalDateTime(_token.ModifiedDate);
	            _token.RevokeDate = GetLocalDateTime(_token.RevokeDate);
	        }
	    }

	    /// <summary>
	    /// Null passes through unchanged. ToLocalTime treats an Unspecified value as UTC and leaves
	    /// a Local value as it is. A second conversion of the same record therefore does not shift
	    /// the time again. For example, 10:00 UTC in a UTC+3 zone becomes 13:00 local.
	    /// </summary>
	    public static DateTime? GetLocalDateTime(DateTime? dateTime)
	    {
	        if (dateTime == null)
	            return null;

	        return dateTime.Value.ToLocalTime();
	    }

        #endregion

    }
}
