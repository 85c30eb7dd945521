/*
 * Joins the two views of one token, the local device object (IPhysicalToken) and the server entity
 * (ITokenEntity), under a single token id, and projects their applets into TokenAppletInfo rows
 * for the UI. Constructors and both setters check that every attached object carries the same id,
 * compared ignoring case, and they never leave both objects unset. Applet data comes from the
 * device when present, with server usage merged in, and otherwise from the server record with
 * localized display names. Lock and bio queries read only the device side, and GetTokenLabel picks
 * a label by a fixed priority of applet ids.
 */
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Client.Interfaces;
using MelmeLin.Client.UI.Extensibility.Localization;
using MelmeLin.Common;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.UI.Locale;
using MelmeLin.CryptoCore.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelmeLin.Client.UI.Extensibility
{
	/// <summary>
	/// Public fields such as Visible, TransitionState, ConnectedState, NeedSync and SyncFaultCount
	/// are plain mutable state with no checks; only the two token objects go through validation.
	/// </summary>
	public sealed class MetaToken
    {
		private readonly string _tokenId;
		private readonly string _modelId;

        public bool Visible = true;

		public string TokenId
		{
			get { return _tokenId; }
		}

		public string ModelId
		{
			get { return _modelId; }
		}

		private IPhysicalToken _talToken;
		private ITokenEntity _serverToken;

		public string TransitionState;
		public bool ObtainingServerInfo;
		public TokenClientState ConnectedState;

		public bool Linked;
		public bool InProcess;
		public ESyncNeedState NeedSync;
		public int SyncFaultCount = 0;

		public bool? HasAuthentificator = null;

		#region Constructors

		//	If we have both TAL and server objects
		public MetaToken(IPhysicalToken talToken, Token serverToken)
		{
			// Both objects and both ids must be present, and the ids must then match ignoring
			// case, so ABC and abc pair but a different id throws.
			if (talToken == null || serverToken == null ||
				string.IsNullOrEmpty(talToken.TokenId) || string.IsNullOrEmpty(serverToken.GlobalId))
				throw new ArgumentNullException(Messages.MetaToken_GivenTokenIsNull);
			if (!string.Equals(talToken.TokenId, serverToken.GlobalId, StringComparison.InvariantCultureIgnoreCase))
				throw new Exception(Messages.MetaToken_InvalidGlobalId);

			_talToken = talToken;
			_serverToken = serverToken;

			// Token and model ids are taken from the device object and never change afterwards;
			// both setters compare new objects against _tokenId.
			_tokenId = talToken.TokenId;
			_modelId = talToken.ModelId;

			//	Set to do not check immediately
			ObtainingServerInfo = true;
		}

		//	If we have only TAL object
		public MetaToken(IPhysicalToken talToken)
		{
			// Only the device token id is required here; ModelId is copied without any check.
			if (talToken == null || string.IsNullOrEmpty(talToken.TokenId))
				throw new ArgumentNullException(Messages.MetaToken_GivenTokenIsNull);

			_talToken = talToken;

			_tokenId = talToken.TokenId;
			_modelId = talToken.ModelId;
		}

		//	If we have only server object
		public MetaToken(ITokenEntity serverToken)
		{
			if (serverToken == null || string.IsNullOrEmpty(serverToken.GlobalId))
				throw new ArgumentNullException(Messages.MetaToken_GivenTokenIsNull);

			_serverToken = serverToken;

			_tokenId = serverToken.GlobalId;
			_modelId = serverToken.TokenModel.GlobalId;

			// The localizer is static and shared by every instance. It is created under the lock
			// the first time a server-only token is built, and the null check inside the lock
			// keeps two threads from both creating it.
			lock (syncObject)
			{
				if (_appletNameLocalizer == null)
				{
					_appletNameLocalizer = new TALAppletNameLocalizer();
				}
			}
		}

		#endregion

		public bool IsCardReader
		{
			get { return CardReader.IsCardReader((IPhysicalTokenWithTokenModel)_talToken); }
		}

		public bool IsOtpToken
		{
			get 
			{
				// Gives false rather than an error when there is no server object or model, since
				// the OTP flag is read only from the server model.
				return _serverToken != null && _serverToken.TokenModel != null && _serverToken.TokenModel.IsOtpTokenType;
			}
		}

		public bool HasServerObject
		{
			get { return _serverToken != null; }
		}

        public bool HasTalObject
        {
            get { return _talToken != null; }
        }

		/// <summary>
		/// Gets or sets TAL object of the token.
		/// </summary>
        public IPhysicalToken TalToken
        {
            get
            {
                return _talToken;
            }
            set
            {
                // A null device object is accepted only while a server object remains, which keeps
                // at least one side attached. A non-null value must match _tokenId and the
                // server's GlobalId, ignoring case, or it throws.
                if (value == null)
                {
                    if (ServerToken != null) _talToken = value;
					else throw new ArgumentNullException(Messages.MetaToken_GivenTokenIsNull);
                }
                else if (!string.Equals(value.TokenId, _tokenId, StringComparison.InvariantCultureIgnoreCase))
                    throw new Exception(string.Format(Messages.MetaToken_GivenTokensAreNotEqual, value.TokenId, _tokenId));
                else if (_serverToken != null && !string.Equals(_serverToken.GlobalId, value.TokenId, StringComparison.InvariantCultureIgnoreCase))
                    throw new Exception(Messages.MetaToken_InvalidGlobalId);
                else _talToken = value;
            }
        }

		/// <summary>
		/// Gets or sets server object of the token.
		/// </summary>
		public ITokenEntity ServerToken
        {
            get
            {
                return _serverToken;
            }
            set
            {
                // Detaching the server object is allowed only while a device object exists, and it
                // also clears ObtainingServerInfo.
                if (value == null)
                {
                    if (_talToken != null)
                    {
						_serverToken = null;
						ObtainingServerInfo = false;
					}
					else throw new ArgumentNullException(Messages.MetaToken_GivenTokenIsNull);
                }
                else if (!string.Equals(value.GlobalId, _tokenId, StringComparison.InvariantCultureIgnoreCase))
                    throw new Exception(string.Format(Messages.MetaToken_GivenTokensAreNotEqual, value.GlobalId, _tokenId));
                else if (_talToken != null && !string.Equals(_talToken.TokenId, value.GlobalId, StringComparison.InvariantCultureIgnoreCase))
                    throw new Exception(string.Format(Messages.MetaToken_TALTokenIdInvalid, _talToken.TokenId, value.GlobalId));
                else _serverToken = value;
            }
        }

        /// <summary>
        /// Gets list of applets on the token or stored in the database.
        /// </summary>
        public TokenAppletInfo[] Applets
        {
            get
            {
                // Device applets take priority: when a device object exists, server applets only
                // supply Usage and never add rows of their own.
                var appletInfos = new List<TokenAppletInfo>();

                if (HasTalObject)
                {
                    foreach (var talApplet in TalToken.Applets)
                    {
                        // The DS PIN status may be null, in which case both DS PIN fields stay
                        // null instead of false.
                        var dsPinStatus = talApplet.GetDsPinStatus();

                        // Each Support flag is true when its Capability bit is set in the applet's
                        // mask, since Convert.ToBoolean of the masked enum tests for non-zero.
                        var appletInfo = new TokenAppletInfo(talApplet.AppletId)
                        {
                            UserIsLocked = talApplet.UserIsLocked,
                            UserBioIsLocked = talApplet.UserBioIsLocked,
                            DsPinIsSet = dsPinStatus != null ? dsPinStatus.IsSet : (bool?)null,
                            DsPinIsLocked = dsPinStatus != null ? dsPinStatus.IsLocked : (bool?)null,
                            Name = talApplet.Name,
							DisplayName = talApplet.DisplayName,
                            Label = talApplet.Label,
                            ContainsPin = talApplet.AuthFactorType.ContainsPin(),
                            SupportCR = Convert.ToBoolean(talApplet.Capabilities & Capability.ChallengeResponse),
                            SupportDSPin = Convert.ToBoolean(talApplet.Capabilities & Capability.DsPin),
                            SupportPuk = Convert.ToBoolean(talApplet.Capabilities & Capability.Puk),
                            SupportAuth = Convert.ToBoolean(talApplet.Capabilities & Capability.Auth),
                            SupportContainerAuth = Convert.ToBoolean(talApplet.Capabilities & Capability.ContainerAuth)
                        };

						// When the server lists applets, a device applet with no server match is
						// skipped, so only applets known to both appear. When the server list is
						// null or empty, every device applet is kept and Usage stays unset.
						if (HasServerObject && ServerToken.Applets != null && ServerToken.Applets.Any())
						{
							var applet = ServerToken.Applets.FirstOrDefault(a => string.Equals(a.GlobalId, appletInfo.AppletId, StringComparison.InvariantCultureIgnoreCase));
							if (applet == null) continue;
							appletInfo.Usage = applet.Usage;
						}

                        appletInfos.Add(appletInfo);
                    }
                }
                else if (HasServerObject)
                {
                    // A server object with a null applet list yields an empty array, not an error.
                    if (ServerToken.Applets != null)
                    foreach (var serverApplet in ServerToken.Applets)
                    {
                        var appletInfo = new TokenAppletInfo(serverApplet.GlobalId)
                        {
                            Usage = serverApplet.Usage,
                            Name = serverApplet.Name,
                            Label = serverApplet.Label,
                            DisplayName =
                                _appletNameLocalizer != null
                                    ? _appletNameLocalizer.LocaleName(serverApplet.Name)
                                    : serverApplet.Name
                        };
                        appletInfos.Add(appletInfo);
                    }
                }
                else
                {
                    // Reached only if neither object is set, which the constructors and setters
                    // above do not allow.
                    throw new Exception(Messages.MetaToken_ServerObject_TalObject);
                }

                return appletInfos.ToArray();
            }
        }

        /// <summary>
        /// Null means unknown (no device or no applets). True as soon as any applet is locked under
        /// its own factor rule; a "password and bio" applet needs either lock, an "or" applet needs
        /// both. Other factor types never lock.
        /// </summary>
        public bool? PhysicalLocked
        {
            get
            {
                if (!HasTalObject || TalToken.Applets == null || TalToken.Applets.Length == 0) return null;

                foreach (var applet in TalToken.Applets)
                {
                    switch (applet.AuthFactorType)
                    {
                        case AuthFactorType.Pin:
                            if (applet.UserIsLocked == true)
                                return true;
                            break;
                        case AuthFactorType.Bio:
                            if (applet.UserBioIsLocked == true)
                                return true;
                            break;
                        case AuthFactorType.PinAndBio:
                            if (applet.UserIsLocked == true || applet.UserBioIsLocked == true)
                                return true;
                            break;
                        case AuthFactorType.PinOrBio:
                            // Null lock flags count as unlocked: a PinOrBio applet with
                            // UserIsLocked true and UserBioIsLocked null is not locked, because
                            // null == true is false.
                            if (applet.UserIsLocked == true && applet.UserBioIsLocked == true)
                                return true;
                            break;
                    }
                }

                return false;
            }
        }

        public bool? HasBioAuth
        {
            get
            {
                if (!HasTalObject || TalToken.Applets == null || TalToken.Applets.Length == 0)
                    return null;

                // True when any device applet has the BioModeSupport bit. Null when the device or
                // its applets are absent, which keeps unknown apart from false.
                return TalToken.Applets.Any(
                    a => Convert.ToBoolean(a.Capabilities & Capability.BioModeSupport));
            }
        }

        /// <summary>
        /// Returns null both when there is no device data and when the applet id is not found;
        /// otherwise returns that applet's BioModeSupport bit.
        /// </summary>
        public bool? IsBioApplet(string appletId)
        {
            if (!HasTalObject || TalToken.Applets == null || TalToken.Applets.Length == 0)
                return null;

            var applet = TalToken.Applets.FirstOrDefault(a => a.AppletId.Equals(appletId, StringComparison.InvariantCultureIgnoreCase));
            if (applet == null) return null;

            return Convert.ToBoolean(applet.Capabilities & Capability.BioModeSupport);
        }

        /// <summary>
        /// Gets label of the token.
        /// </summary>
        public static string GetTokenLabel(MetaToken token)
        {
            // Reads the Applets projection, which never returns null; an empty array gives the
            // no-data message.
            var applets = token.Applets;
            if (applets == null || !applets.Any())
                return Messages.MetaToken_NoData;

            // Ids are upper-cased on both sides so that Intersect, which uses default string
            // equality, matches regardless of case.
            var appletsBlackList = new[]
            {
                "7f258209-7691-4b2c-a5e9-33cfcae47023",
                "097ff50a-0335-4863-a81f-2e1c497eacf3",
                "4376d672-750e-4ee0-89c3-41ee2f58e296",
                "ddf0c439-b4db-4fe3-a876-d62474fc2c7b",
                "8e4756bc-6878-4595-9a0a-fa068ebff56e"
            }.Select(a => a.ToUpper());

            var appletsIds = applets.Select(a => a.AppletId.ToUpper());

            // Intersect keeps the order of the token's own applets, so when several listed ids are
            // present, the one that comes first on the token wins and its Label is returned.
            string rsaIntersect = appletsIds.Intersect(appletsBlackList).FirstOrDefault();
            if (rsaIntersect != null)
            {
                return applets.First(a => string.Equals(rsaIntersect, a.AppletId, StringComparison.InvariantCultureIgnoreCase)).Label;
            }

            // When no listed id is present, two specific applet ids are tried in this order, then
            // the first applet of any kind.
            TokenAppletInfo applet = applets.FirstOrDefault(a => string.Equals(a.AppletId, "DBBF8885-DBD3-416E-A112-39108869BF0E", StringComparison.InvariantCultureIgnoreCase));
            if (applet != null) return applet.Label;

            applet = applets.FirstOrDefault(a => string.Equals(a.AppletId, "68AC9EA6-C32E-4654-9AD0-751863B3D56B", StringComparison.InvariantCultureIgnoreCase));
            if (applet != null) return applet.Label;

            applet = applets.FirstOrDefault();
            if (applet != null) return applet.Label;

            return Messages.MetaToken_NotAvaliable;
        }

        #region appletNameLocalizer

        /// <summary>
        /// Lock object that guards creation of the shared static localizer.
        /// </summary>
        static private object syncObject = new object();
        /// <summary>
        /// Stays null until a server-only MetaToken is built, so server applets projected before
        /// then use their raw Name as DisplayName.
        /// </summary>
        static TALAppletNameLocalizer _appletNameLocalizer = null;

        #endregion appletNameLocalizer
    }

	/// <summary>
	/// One flat row per applet for the UI. Fields the source does not set stay null or false, so
	/// the nullable lock fields tell unknown apart from unlocked.
	/// </summary>
	public class TokenAppletInfo
	{
		public string AppletId;
        public string Name;
		public string DisplayName;
		public string Usage;
		public string Label;

        public bool? UserIsLocked;
        public bool? UserBioIsLocked;
        public bool? DsPinIsLocked;
        public bool? DsPinIsSet;
        public bool? ContainsPin;

        public bool SupportCR;
        public bool SupportDSPin;
        public bool SupportPuk;
        public bool SupportAuth;
        public bool SupportContainerAuth;

        public TokenAppletInfo (string appletId)
		{
		    AppletId = appletId;
		}
	}
}
