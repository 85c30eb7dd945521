/*
 * Adapts a smart-card token library to the application's token interfaces. It enumerates readers
 * and tokens, describes each applet and its capabilities, and opens read, user, admin,
 * digital-sign and challenge-response sessions. It also runs PKCS#11 data-object, logon-profile,
 * PIN, label, format and numeric file-system operations. Most public calls start from
 * OpenReadSession or a loop over readers, identify the card through GetSCardInfo, pick an applet,
 * authenticate, act and then reset authentication. Two per-reader caches keep the last identified
 * model and token id so later calls can skip model detection. Library errors are logged and
 * rethrown as CAPIAdapterException with an operation-specific code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Crypto;
using MelmeLin.CAPI.Adapter.Model;
using log4net;
using Aladdin.Math;
using System.Globalization;
using System.Runtime.InteropServices;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.LaserBio;
using Aladdin.CAPI.Biometric.Obmelor;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.SecureLogon;
using System.Collections.Concurrent;
using Aladdin.CAPI.SCard.PKCS11;
using Aladdin.CAPI.PKCS11;
using MelmeLin.Common.Exceptions;
using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using static MelmeLin.Common.Helpers;
using MelmeLin.Common;
using MelmeLin.CAPI.Adapter.Bio;
using Aladdin.CAPI.SCard.ApduServices;
using Aladdin.CAPI;
using MelmeLin.CAPI.Adapter.Journals;
using ILog = log4net.ILog;

namespace MelmeLin.CAPI.Adapter
{
    [Trace]
    public partial class TokenService : ServiceBase, ITokenServiceExt, ITokenService, IAuditJournalCreator
    {
        internal const string cRutokenReaderPrefix = "Belromex";
        /// <summary>
        /// Id of the format parameter whose presence in an applet description adds the
        /// SimplePassTool capability in GetTokenApplets; it is compared with OrdinalIgnoreCase, so
        /// "SOPIN" matches as well.
        /// </summary>
        private const string cSoPinFormatParam = "soPIN";
        /// <summary>
        /// Byte limit for a label after UTF-8 encoding. TruncateStringByBytes drops trailing
        /// characters until the encoded label fits, and both InitApplet and SetLabel apply it
        /// before anything reaches the card.
        /// </summary>
        private const int cMaxLabelSizeInBytes = 32;
        /// <summary>
        /// Name of the init parameter that InitApplet truncates to cMaxLabelSizeInBytes before it
        /// is copied into the format parameters; the name is compared case-insensitively.
        /// </summary>
        private const string cLabelParamName = "label";

        /// <summary>
        /// Shared log4net logger; the DiagScope objects created throughout the class also write
        /// their stage messages through it.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger("CryptoCore");
        private static readonly object _locker = new object();
        /// <summary>
        /// Static lock that serializes the authenticating session openers (user, admin,
        /// challenge-response, digital-sign and typed OpenSession). It also guards
        /// m_ResponseHandler, which OpenAdminSessionCR sets and ReceiveChallenge reads, and because
        /// it is static one lock covers every instance.
        /// </summary>
        private static readonly object cr_locker = new object();

        /// <summary>
        /// Date with zero ticks in UTC. BuildTokenInfo treats a production date equal to it as "not
        /// set" and stores null in ManufactureDate instead of year 1.
        /// </summary>
        private readonly DateTime cUnspecifiedDate = new DateTime(0, DateTimeKind.Utc);
        private readonly Encoding cLabelEncoding = Encoding.UTF8;

        /// <summary>
        /// Maps a reader name to the token model and token id last identified in that reader.
        /// IdentifyConnected fills it and GetSCardApplets reads it, and GetConnectedTokens drops
        /// the entries of readers that are no longer listed. Being a ConcurrentDictionary, single
        /// lookups and updates need no outside lock.
        /// </summary>
        private ConcurrentDictionary<string, ConnectedTokenInfo> _tokenCache = new ConcurrentDictionary<string, ConnectedTokenInfo>();
        /// <summary>
        /// Same mapping as _tokenCache, but it is filled from Config.ReaderModels. GetSCardInfo
        /// checks it first, so a reader-side model and a card-side model can both be reported for
        /// one reader name. GetConnectedTokens only prunes _tokenCache, not this dictionary.
        /// </summary>
        private ConcurrentDictionary<string, ConnectedTokenInfo> _readerCache = new ConcurrentDictionary<string, ConnectedTokenInfo>();

        /// <summary>
        /// Response callback for the challenge-response exchange that is running.
        /// OpenAdminSessionCR sets it, its finally block clears it and ReceiveChallenge calls it,
        /// all while cr_locker is held.
        /// </summary>
        private OnResponse m_ResponseHandler = null;

        /// <summary>
        /// Subscribers supply interactive authentication data. When no handler is attached,
        /// GetAuthData returns null and IsAuthRequired reports false.
        /// </summary>
        public event AuthDelegate OnAuthRequired;

        /// <summary>
        /// Base-class hook that the DualFactorAuthenticaton instances below receive as a callback.
        /// It forwards to OnAuthRequired; with several subscribers, a multicast Invoke returns the
        /// result of the last handler.
        /// </summary>
        protected override IAuthResult GetAuthData(string readerName, ITokenSession session, string appletId, IAuthenticator authenticator)
        {
            if (OnAuthRequired != null)
                return this.OnAuthRequired.Invoke(readerName, session, appletId, authenticator);

            return null;
        }

        protected override bool IsAuthRequired
        {
            get
            {
                // True exactly when an OnAuthRequired handler is attached, which lets the base
                // class know whether asking for auth data can succeed.
                return this.OnAuthRequired != null;
            }
        }

        /// <summary>
        /// Wraps each reader reported by the biometric services in a FingerPrintReader adapter. Any
        /// failure is logged and rethrown with the fingerprint-reader enumeration code, so callers
        /// get either the full list or an exception, never a partial list.
        /// </summary>
        public IFingerPrintReader[] EnumerateFingerPrintReaders()
        {
            var result = new List<IFingerPrintReader>();

            logger.Debug("EnumerateFingerPrintReaders begin...");
            try
            {
                var fps = Config.BiometricServices.EnumAvailableReaders();
                fps.ToList().ForEach(fp => result.Add(new Bio.FingerPrintReader(fp)));
                logger.DebugFormat("Connected fingerprint readers count: {0}", result.Count);
            }
            catch (Exception ex)
            {
                logger.Error("Error at EnumerateFingerPrintReaders", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_FINGERPRINT_READERS_ENUM_ERROR, ex);
            }
  
            return result.ToArray();
        }

        /// <summary>
        /// Lists the tokens in all non-empty readers. Cache entries of vanished readers are dropped
        /// first. Each reader is then opened in shared mode, identified through GetSCardInfo and
        /// turned into one IPhysicalToken per identified model. A reader that throws is logged and
        /// skipped, so one bad card does not abort the list; only failures outside the per-reader
        /// loop become the token-enumeration error. With includeUnknownModels, a reader whose card
        /// matches no model yields a placeholder of type Unknown.
        /// </summary>
        public IPhysicalToken[] GetConnectedTokens(bool includeUnknownModels = false)
        {
            using (var diag = new DiagScope("JCC", "GetConnectedTokens", logger))
            {
                try
                {
                    // Entries that are not Reader are filtered out, since every session below is
                    // opened through Reader.CreateSession.
                    var readers = GetNonEmptyReaders().Select(r => r as Reader).Where(r => r != null).ToArray();
                    var result = new List<IPhysicalTokenExt>();

                    diag.Stage("Readers count: '{0}'", readers.Length);

                    //remove cache items
                    foreach (var rdr in _tokenCache.Where(i => !readers.Any(j => j.Name == i.Key)).Select(i => i.Key).ToArray())
                    {
                        // The stale keys were collected with ToArray before this loop, so removal
                        // works on a fixed list. For example, with readers A and B cached and only
                        // A present, B's entry is removed.
                        ConnectedTokenInfo info = null;
                        _tokenCache.TryRemove(rdr, out info);
                    }

                    //read unknown tokens
                    foreach(var reader in readers)
                    {
                        try
                        {
                            logger.DebugFormat("Reader Name: '{0}'", reader.Name);
                            //skip unused reader
                            if (reader.Name.StartsWith("PRILEREN VR", StringComparison.InvariantCultureIgnoreCase))
                                continue;
                            
                            // Shared mode with T0 or T1 leaves the card available to other PC/SC
                            // clients. The using block disposes the session at the end of each
                            // reader's iteration, including when processing throws.
                            using (var rdrSession = reader.CreateSession(ReaderMode.Shared, CardProtocol.T1 | CardProtocol.T0))
                            {
                                diag.Stage("Reader session created: '{0}'", reader.Name);

                                ConnectedToken[] connectedTokens;
                                // GetSCardInfo can return two entries for one reader, one from
                                // reader models and one from token models. Each entry becomes its
                                // own IPhysicalToken with the same ReaderName.
                                if (this.GetSCardInfo(rdrSession, out connectedTokens))
                                {
                                    foreach (var connectedToken in connectedTokens)
                                    {
                                        // Applets are read with the model that was just
                                        // identified, so the card is not identified a second time.
                                        var applets = GetSCardApplets(rdrSession, connectedToken.Model);
                                        var info = BuildTokenInfo(rdrSession, connectedToken.Model, connectedToken.Id, applets);
                                        logger.InfoFormat("Detected token {0} : {1}", info.ModelTag, info.TokenId);
                                        result.Add(info);
                                    }
                                }
                                else if (includeUnknownModels)
                                {
                                    logger.DebugFormat("Unknown token model. Reader:{0}", reader.Name);
                                    // The placeholder carries only the reader name and the Unknown
                                    // type; TokenId, applets and model data stay unset.
                                    result.Add(new PhysicalToken { ReaderName = reader.Name, TokenType = Common.Tokens.TokenType.Unknown });
                                }
                                diag.Stage("Reader processed: {0}", reader.Name);
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error(string.Format("Error at read token info from reader '{0}'. Skip reader.", reader.Name), ex);
                        }
                    }
                    logger.DebugFormat("Connected tokens count: {0}", result.Count);
                    return result.ToArray();
                }
                catch (Exception ex)
                {
                    logger.Error("Error at GetConnectedTokens", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_TOKEN_ENUM_ERROR, ex);
                }
            }
        }

        /// <summary>
        /// Builds the public token description from one identified model and the unique data read
        /// through this reader session. The model id is upper-cased to match the form of ids used
        /// elsewhere. The default applet is chosen from the built applet list, and the default
        /// provider then depends on that applet, so these assignments must keep their order;
        /// features are read last.
        /// </summary>
        private IPhysicalTokenExt BuildTokenInfo(ReaderSession rdrSession, Aladdin.CAPI.ITokenModel tokenModel, ITokenUniqueData uniqueData, IApplet[] tokenApplets)
        {
            using (new DiagScope("JCC", "BuildTokenInfo", logger))
            {
                // GetTokenApplets runs inside this initializer, so every per-applet card read
                // (format state, info, bio and PIN status) happens while the token object is
                // built.
                var token = new PhysicalToken()
                {
                    ReaderName = rdrSession.Reader.Name,
                    TokenType = GetTokenType(tokenModel.DeviceType()),
                    ModelId = tokenModel.Id().ToString().ToUpper(),
                    InternalModelName = tokenModel.Name(),
                    ModelName = tokenModel.FriendlyName(),
                    Applets = GetTokenApplets(this.Config, tokenApplets, rdrSession),
                    TokenId = uniqueData.TokenID(),
                    ModelTag = uniqueData.TokenModelTag(),
                    ManufactureDate = uniqueData.ProductionDate() == cUnspecifiedDate ? null : new DateTime?(uniqueData.ProductionDate())
                };
                //Load default applet
                token.DefaultApplet = CryptoService.GetTokenDefaultApplet(token.Applets);

                //Load default crypto provider
                token.DefaultNortaViovider = CryptoService.GetTokenDefaultProvider(this.Config, tokenApplets, token.DefaultApplet);

                //Read token features
                ReadTokenFeatures(tokenModel, token, rdrSession);

                return token;
            }
        }

        /// <summary>
        /// Identifies what sits in a reader by trying reader models first and token models second,
        /// each with its own cache. Returns true when at least one matched; tokens then holds one
        /// or two entries in that order, otherwise an empty array.
        /// </summary>
        private bool GetSCardInfo(ReaderSession rdrSession, out ConnectedToken[] tokens)
        {
            using (new DiagScope("JCC", "GetSCardInfo", logger))
            {
                var connectedReaders = new List<ConnectedToken>();

                var rdrInfo = IdentifyConnected(rdrSession, this.Config.ReaderModels, _readerCache);
                if (rdrInfo != null)
                    connectedReaders.Add(rdrInfo);

                var tknInfo = IdentifyConnected(rdrSession, this.Config.TokenModels, _tokenCache);
                if (tknInfo != null)
                    connectedReaders.Add(tknInfo);

                tokens = connectedReaders.ToArray();
                return connectedReaders.Count > 0;
            }
        }

        /// <summary>
        /// Fast path: when the cache has an entry for this reader, the cached model re-reads the
        /// unique data, and the entry is used only if the token id is unchanged; on a mismatch or a
        /// throw it is removed. Slow path: the provider identifies the model, its unique data is
        /// read and the cache is updated. Slow-path failures are logged and give null, which
        /// callers treat as an unknown model.
        /// </summary>
        private ConnectedToken IdentifyConnected(ReaderSession rdrSession, ITokenModelProvider modelProvider, ConcurrentDictionary<string, ConnectedTokenInfo> cache)
        {
            using (var diag = new DiagScope("JCC", "IdentifyConnected", logger))
            {
                try
                {
                    ConnectedTokenInfo cachedToken = null;
                    if (cache.TryGetValue(rdrSession.Reader.Name, out cachedToken))
                    {
                        // Re-reading the id catches a card swap in the same reader. For example,
                        // with cached id "A" and a card that now reports "B", the entry is removed
                        // and full identification follows.
                        var uniqueData = cachedToken.Model.ReadUniqueData(rdrSession);
                        if(uniqueData != null && cachedToken.Id == uniqueData.TokenID())
                        {
                            diag.Stage("Token cache hit for '{0}': {1}", rdrSession.Reader.Name, cachedToken);
                            return new ConnectedToken(cachedToken.Model, uniqueData);
                        }
                        ConnectedTokenInfo dummy = null;
                        cache.TryRemove(rdrSession.Reader.Name, out dummy);
                    }
                }
                catch (Exception ex)
                {
                    // A throwing re-read is logged only at debug level and handled like a plain
                    // miss, so identification continues below.
                    logger.Debug(string.Format("Cache miss with error at reader '{0}'", rdrSession.Reader.Name), ex);
                    ConnectedTokenInfo dummy = null;
                    cache.TryRemove(rdrSession.Reader.Name, out dummy);
                }

                try
                {
                    diag.Stage("Identifying token model...");
                    var connectedModel = modelProvider.IdentyfyModel(rdrSession);
                    if (connectedModel != null)
                    {
                        diag.Stage("Well-known token model: {0}. Reader:{1}", connectedModel.FriendlyName(), rdrSession.Reader.Name);
                        var connectedUniqueData = connectedModel.ReadUniqueData(rdrSession);
                        if (connectedUniqueData != null)
                        {
                            diag.Stage("Token id: {0}", connectedUniqueData.TokenID());
                            var tokenInfo = new ConnectedTokenInfo(connectedUniqueData.TokenID(), connectedModel);
                            // AddOrUpdate replaces any earlier entry under this reader name with
                            // the new model and id.
                            cache.AddOrUpdate(rdrSession.Reader.Name, tokenInfo, (i, t) => tokenInfo);
                            return new ConnectedToken(connectedModel, connectedUniqueData);
                        }
                    }
                    //else return default value below
                }
                catch (Exception ex)
                {
                    logger.Error(string.Format("Error at read info from reader '{0}'. Skip reader.", rdrSession.Reader.Name), ex);
                }
            }
            // Reached when no model matched, when the model gave no unique data, or when
            // identification threw.
            return null;
        }

        /// <summary>
        /// Returns the applets on the card in a reader. When the cached token id still matches the
        /// card, the model-specific overload is used. Otherwise the configured token services read
        /// the applets from the card. An entry whose id differs is left in place; only an exception
        /// during the check removes it.
        /// </summary>
        private IApplet[] GetSCardApplets(ReaderSession rdrSession)
        {
            using (DiagScope scope = new DiagScope("JCC", "GetSCardApplets", logger))
            {
                try
                {
                    //use cache if possible
                    ConnectedTokenInfo cachedToken = null;
                    if (_tokenCache.TryGetValue(rdrSession.Reader.Name, out cachedToken))
                    {
                        var uniqueData = cachedToken.Model.ReadUniqueData(rdrSession);
                        if(cachedToken.Id == uniqueData.TokenID())
                        {
                            scope.Stage("Token cache hit for '{0}': {1}", rdrSession.Reader.Name, cachedToken);
                            return GetSCardApplets(rdrSession, cachedToken.Model);
                        }
                    }
                    scope.Stage("Cache miss at reader '{0}'", rdrSession.Reader.Name);
                }
                catch (Exception ex)
                {
                    logger.Debug(string.Format("Cache miss with error at reader '{0}'", rdrSession.Reader.Name), ex);
                    ConnectedTokenInfo dummy = null;
                    _tokenCache.TryRemove(rdrSession.Reader.Name, out dummy);
                }

                //read from smart card as last option
                return ((IAppletProvider)this.Config.TokenServices).GetSCardApplets(rdrSession);
            }
        }

        /// <summary>
        /// TokenFeatures becomes null rather than an empty array when the model has no feature
        /// reader or the reader returns nothing, so consumers must handle null. Native features are
        /// wrapped one by one in AdapterTokenFeature, keeping their order.
        /// </summary>
        private void ReadTokenFeatures(Aladdin.CAPI.ITokenModel model, PhysicalToken token, IReaderSession rdrSession)
        {
            var featureReader = model.FeatureReader;
            if (featureReader == null)
            {
                token.TokenFeatures = null;
                return;
            }

            var readerFeatures = featureReader.Read(rdrSession);
            if (readerFeatures == null || readerFeatures.Length == 0)
            {
                token.TokenFeatures = null;
                return;
            }

            var collector = new List<ITokenFeature>();
            foreach (var f in readerFeatures)
            {
                collector.Add(new AdapterTokenFeature(f));
            }

            token.TokenFeatures = collector.ToArray();
        }

        /// <summary>
        /// Accepts only the adapter's own TokenSession, because the underlying reader session is
        /// needed; any other ITokenSession implementation throws.
        /// </summary>
        public ITokenApplet[] GetTokenApplets(ITokenSession session)
        {
            CheckNull(session, "TokenSession");

            var castedSession = session as TokenSession;
            if (castedSession == null)
                throw new Exception("Given session is not TokenSession");
            return GetTokenApplets(this.Config, GetSCardApplets(castedSession.Session), castedSession.Session);
        }

        /// <summary>
        /// For six listed applet ids, the PKCS#11 auth service (CPkcs11Auth) is requested
        /// explicitly; every other applet gets its generic IAppletAuth service. The method throws
        /// when neither lookup yields an IAppletAuth, so callers never receive null from it.
        /// </summary>
        internal static IAppletAuth GetAuthService(IApplet applet)
        {
            IAppletAuth svcAuth = null;
            if (applet.Description.Id == new Guid("7F258209-7691-4B2C-A5E9-33CFCAE47023")/*Laser*/ ||
                applet.Description.Id == new Guid("097FF50A-0335-4863-A81F-2E1C497EACF3")/*LaserBio*/ ||
                applet.Description.Id == new Guid("F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD")/*Криптотокен-2*/ ||
                applet.Description.Id == new Guid("4D181CB8-35A4-4A6B-862A-58B836E67D5C")/*SF*/||
                applet.Description.Id == new Guid("DBBF8885-DBD3-416E-A112-39108869BF0E")/*Cryptotoken*/ ||
                applet.Description.Id == new Guid("68AC9EA6-C32E-4654-9AD0-751863B3D56B")/*Data Store*/)
                svcAuth = applet.GetAppletService(typeof(CPkcs11Auth)) as IAppletAuth;
            else
                svcAuth = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;

            if (svcAuth == null)
                throw new Exception("Null applet info service");

            return svcAuth;
        }

        /// <summary>
        /// For three listed applet ids the JcPkcs11InfoService is requested; other applets get the
        /// generic IAppletInfo. Unlike GetAuthService, this can return null, and callers check for
        /// that.
        /// </summary>
        internal static IAppletInfo GetInfoService(IApplet applet)
        {
            IAppletInfo svcInfo = null;
            if (applet.Description.Id == new Guid("7F258209-7691-4B2C-A5E9-33CFCAE47023") ||
                applet.Description.Id == new Guid("097FF50A-0335-4863-A81F-2E1C497EACF3") ||
                applet.Description.Id == new Guid("F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD"))
                svcInfo = applet.GetAppletService(typeof(JcPkcs11InfoService)) as IAppletInfo;
            else
                svcInfo = applet.GetAppletService(typeof(IAppletInfo)) as IAppletInfo;

            return svcInfo;
        }

        /// <summary>
        /// Convenience overload that reads the applets itself through the cache-aware
        /// GetSCardApplets before describing them.
        /// </summary>
        public ITokenApplet[] GetTokenApplets(IEnvironment environment, Aladdin.CAPI.SCard.PCSC.ReaderSession rdrSession)
        {
            return GetTokenApplets(environment, GetSCardApplets(rdrSession), rdrSession);
        }

        /// <summary>
        /// Builds one TokenApplet per library applet. Each one gets format state and info values
        /// read under LockWithAppCheck, and a Capability bit set from the services it exposes and
        /// from fixed id lists. Biometric settings and counters are added when the login type
        /// involves fingerprints, then PIN status and policy. An info read failure is logged and
        /// leaves defaults, but any other exception aborts the whole list with the
        /// applet-enumeration code.
        /// </summary>
        public ITokenApplet[] GetTokenApplets(IEnvironment environment, IApplet[] applets, ReaderSession rdrSession)
        {
            CheckNull(environment, "Environment");
            CheckNull(rdrSession, "RdrSession");

            using (var logScope = new DiagScope("JCC", "GetTokenApplets", logger))
            {
                try
                {
                    var tokenApplets = new List<ITokenApplet>();
                    foreach (var applet in applets)
                    {
                        logScope.Stage("Processing {0}", applet.Description.DisplayName(CultureInfo.CurrentUICulture));

                        //Gather base info about applet
                        var appletId = String.Empty;
                        var name = String.Empty;
                        var displayName = String.Empty;
                        var isFormatted = false;
                        var label = String.Empty;
                        var serial = String.Empty;
                        var version = String.Empty;
                        // Memory counters default to 0 (UInt32.MinValue) when there is no info
                        // service or the info read fails.
                        var memoryTotal = UInt32.MinValue;
                        var memoryFree = UInt32.MinValue;
                        // The nullable flags and counters stay null when a value was not read, so
                        // null means "unknown" rather than false or zero.
                        bool? isUserLocked = null;
                        bool? isUserBioLocked = null;
                        bool? isAdminLocked = null;
                        bool? isUserEnforcePinChange = null;
                        uint? userTrysCurrent = null;
                        uint? userTrysMax = null;
                        uint? userBioTrysCurrent = null;
                        uint? userBioTrysMax = null;
                        uint? adminTrysCurrent = null;
                        uint? adminTrysMax = null;
                        int? maxFingers = null;
                        int? imageQuality = null;
                        FarLevel? farLevel = null;
                        int? enrolledFingers = null;

                        var description = applet.Description;
                        if (description != null)
                        {
                            // Ids are upper-cased so later comparisons and the internal-name
                            // lookup see one form. GetAppletInternalName throws for an id that is
                            // neither in its fixed list nor in the configuration, and that aborts
                            // the whole enumeration.
                            appletId = description.Id.ToString().ToUpper();
                            name = GetAppletInternalName(appletId);
                            displayName = description.DisplayName(CultureInfo.CurrentUICulture);
                        }

                        //get formatted flag
                        var appletFormat = applet.GetAppletService(typeof(Aladdin.CAPI.IAppletFormat)) as IAppletFormat;
                        if (appletFormat != null)
                        {
                            // Each card access goes through LockWithAppCheck with this applet's
                            // description; the lambda writes into the captured locals.
                            new LockWithAppCheck(logger, rdrSession, applet.Description).PerformFunc(
                                () => { isFormatted = appletFormat.IsFormatted(); }
                            );
                            logScope.Stage("Applet is formatted: '{0}'", isFormatted);
                        }

                        //get info /*isInitialize *memory *Serial *version *label */
                        var appletInfo = GetInfoService(applet);
                        if (appletInfo != null)
                        {
                            // Only this block tolerates failure. Because the assignments run in
                            // order, label, serial and version may already be set when a later
                            // getter throws.
                            try
                            {
                                new LockWithAppCheck(logger, rdrSession, applet.Description).PerformFunc(
                                    () => {
                                        label = appletInfo.label();
                                        serial = appletInfo.softwareId();
                                        version = appletInfo.softwareVersion();
                                        memoryTotal = appletInfo.memoryTotal();
                                        memoryFree = appletInfo.memoryFree();
                                    }
                                );
                            }
                            catch (Exception ex)
                            {
                                logger.Error(string.Format("Error at select applet '{0}'",
                                    description != null ? description.DisplayName(CultureInfo.CurrentUICulture) : "unknown"), ex);
                            }
                        }

                        logScope.Stage("Base applet info gathered");

                        // Capabilities start as None and gain one flag per service found. For
                        // example, an applet with info, format and auth services but no file
                        // system gets Info | Init | Auth.
                        var capabilities = Common.Tokens.Capability.None;
                        //test on info
                        if (appletInfo != null)
                            capabilities |= Common.Tokens.Capability.Info;

                        //test on fs
                        var svcFs = applet.GetAppletService(typeof(IAppletFS));
                        if (svcFs != null)
                            capabilities |= Common.Tokens.Capability.FileSystem;

                        //test on format
                        var svcFmt = applet.GetAppletService(typeof(IAppletFormat));
                        if (svcFmt != null)
                            capabilities |= Common.Tokens.Capability.Init;

                        //test on auth and challenge-response support
                        IAppletAuth svcAuth = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;
                        // An auth service adds Auth. ChallengeResponse is added only when one of
                        // its authenticators reports IChallengeResponseSequence as its sequence
                        // type, the same test OpenAdminSessionCR uses to pick its sequence.
                        if (svcAuth != null)
                        {
                            capabilities |= Common.Tokens.Capability.Auth;

                            new LockWithAppCheck(logger, rdrSession, applet.Description).PerformFunc(
                                () => {
                                    svcAuth.Select();
                                    var crSequence = svcAuth.GetAuthenticators()
                                        .FirstOrDefault(p => p.SequenceType() == typeof(IChallengeResponseSequence)) as IChallengeResponseSequence;
                                    if (crSequence != null)
                                        capabilities |= Common.Tokens.Capability.ChallengeResponse;
                                }
                            );
                        }

                        //test on object manager
                        var svcDataObjMgr = applet.GetAppletService(typeof(IObjectManagementFunctions));
                        if (svcDataObjMgr != null)
                        {
                            capabilities |= Common.Tokens.Capability.DataObject;
                        }

                        // SecurLogon is granted by applet id alone, matching the same id test in
                        // GetSupportedApplets.
                        if (!String.IsNullOrEmpty(appletId)
                            && appletId.Equals("40BAE017-D859-43AA-95D9-8D7D77A03EEF", StringComparison.InvariantCultureIgnoreCase))
                            capabilities |= Common.Tokens.Capability.SecurLogon;

                        // X509 is granted to a fixed list of nine applet ids; no service check is
                        // involved.
                        if (!String.IsNullOrEmpty(appletId)
                            && (appletId.Equals("4376D672-750E-4EE0-89C3-41EE2F58E296", StringComparison.InvariantCultureIgnoreCase)
                            || appletId.Equals("DDF0C439-B4DB-4FE3-A876-D62474FC2C7B", StringComparison.InvariantCultureIgnoreCase)
                            || appletId.Equals("7F258209-7691-4B2C-A5E9-33CFCAE47023", StringComparison.InvariantCultureIgnoreCase)
                            || appletId.Equals("097FF50A-0335-4863-A81F-2E1C497EACF3", StringComparison.InvariantCultureIgnoreCase)
                            || appletId.Equals("8E4756BC-6878-4595-9A0A-FA068EBFF56E", StringComparison.InvariantCultureIgnoreCase)
                            || appletId.Equals("62FCB7BC-C125-4488-B409-0F21D18848C6", StringComparison.InvariantCultureIgnoreCase)
                            || appletId.Equals("B67A32DD-C420-499C-AE83-27F37275E3D4", StringComparison.InvariantCultureIgnoreCase)
                            || appletId.Equals("60CE6BFD-A1C9-4E34-9371-685829032FEF", StringComparison.InvariantCultureIgnoreCase)
                            || appletId.Equals("8EC14068-2CA0-4F6B-8302-48E5D2E01D0E", StringComparison.InvariantCultureIgnoreCase)))
                            capabilities |= Common.Tokens.Capability.X509;

                        logScope.Stage("Applet capabilities gathered");

                        //get bio type
                        var bioService = applet.GetAppletService(typeof(IAppletBio)) as IAppletBio;
                        // default(AuthFactorType) is the enum's zero value. A bio applet that is
                        // not formatted keeps it, because its login type is read only when
                        // isFormatted is true.
                        var authFactorType = default(AuthFactorType);
                        if (bioService != null)
                        {
                            capabilities |= Common.Tokens.Capability.BioAuth;
                            // On an unformatted bio applet nothing more is read, so maxFingers,
                            // imageQuality, farLevel and enrolledFingers stay null.
                            if (isFormatted)
                            {
                                new LockWithAppCheck(logger, rdrSession, applet.Description).PerformFunc(
                                    () => {
                                        authFactorType = GetAuthFactorType(bioService.getLoginType());
                                        // Finger settings are read only for the three factor types
                                        // that involve a fingerprint: PinAndBio, PinOrBio and Bio.
                                        if (authFactorType == AuthFactorType.PinAndBio || authFactorType == AuthFactorType.PinOrBio || authFactorType == AuthFactorType.Bio)
                                        {
                                            maxFingers = bioService.getMaxFingers();
                                            imageQuality = bioService.getFingerQuality();
                                            farLevel = GetFarLevel(bioService.getFarLevel());
                                            // Stores the count of enrolled fingers, taken as the
                                            // length of the returned array.
                                            enrolledFingers = bioService.getEnrolledFingers().Length;
                                        }
                                    }
                                );
                            }
                        }
                        else
                        {
                            // Applets without a bio service are treated as PIN-only.
                            authFactorType = AuthFactorType.Pin;
                        }

                        // For the same three fingerprint factor types, the bio lock flag and try
                        // counters come from the info service. For pure Bio, the user PIN fields
                        // are set to null explicitly.
                        if (authFactorType == AuthFactorType.PinAndBio
                            || authFactorType == AuthFactorType.PinOrBio
                            || authFactorType == AuthFactorType.Bio)
                        {
                            new LockWithAppCheck(logger, rdrSession, applet.Description).PerformFunc(
                                () => {
                                    isUserBioLocked = appletInfo.UserBioIsLocked();
                                    userBioTrysCurrent = appletInfo.UserBioTrysCurrent();
                                    userBioTrysMax = appletInfo.UserBioTrysMax();
                                }
                            );
                            if (authFactorType == AuthFactorType.Bio)
                            {
                                isUserLocked = null;
                                userTrysCurrent = null;
                                userTrysMax = null;
                            }
                        }

                        if (description != null)
                        {
                            // SimplePassTool marks applets whose format parameters include the
                            // soPIN entry.
                            if (description.GetFormatParams().Any(p => string.Equals(p.Id, cSoPinFormatParam, StringComparison.OrdinalIgnoreCase)))
                            {
                                capabilities |= Common.Tokens.Capability.SimplePassTool;
                            }
                        }

                        logScope.Stage("Applet auth capabilities gathered");

                        //make Appletdo s
                        var tokenApplet = new TokenApplet();
                        // Every gathered value is copied into the public object; fields not filled
                        // above keep their null or default values.
                        tokenApplet.AppletId = appletId;
                        tokenApplet.Name = name;
                        tokenApplet.DisplayName = displayName;
                        tokenApplet.Label = label;
                        tokenApplet.IsInitialized = isFormatted;
                        tokenApplet.SerialNumber = serial;
                        tokenApplet.Version = version;
                        tokenApplet.MemoryTotal = memoryTotal;
                        tokenApplet.MemoryFree = memoryFree;
                        tokenApplet.Capabilities = capabilities;
                        tokenApplet.UserIsLocked = isUserLocked;
                        tokenApplet.UserBioIsLocked = isUserBioLocked;
                        tokenApplet.AdminIsLocked = isAdminLocked;
                        tokenApplet.UserTrysCurrent = userTrysCurrent;
                        tokenApplet.UserTrysMax = userTrysMax;
                        tokenApplet.UserBioTrysCurrent = userBioTrysCurrent;
                        tokenApplet.UserBioTrysMax = userBioTrysMax;
                        tokenApplet.AdminTrysCurrent = adminTrysCurrent;
                        tokenApplet.AdminTrysMax = adminTrysMax;
                        tokenApplet.IsEnforcedPinChange = isUserEnforcePinChange;
                        tokenApplet.AuthFactorType = authFactorType;
                        tokenApplet.MaxFingers = maxFingers;
                        tokenApplet.ImageQuality = imageQuality;
                        tokenApplet.FarLevel = farLevel;
                        tokenApplet.EnrolledFingers = enrolledFingers;

                        //get AU/PT status info
                        SetAuthenticatorStatusAndPolicy(tokenApplet, applet);

                        tokenApplets.Add(tokenApplet);
                        logScope.Stage("Applet object created");
                    }

                    return tokenApplets.ToArray();
                }
                catch (Exception ex)
                {
                    // Any exception in the loop ends the whole call with the applet-enumeration
                    // code, including one from GetAppletInternalName or
                    // SetAuthenticatorStatusAndPolicy.
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_ENUM_ERROR, ex);
                }
            }
        }

        /// <summary>
        /// Only applets exposing IAuthenticatorInfo get PIN status and policy; for others these
        /// properties stay unset. Status is read for the user, digital-sign and admin PINs, with
        /// the admin one stored as PukStatus. Policy is read only for the user and digital-sign
        /// PINs.
        /// </summary>
        private void SetAuthenticatorStatusAndPolicy(TokenApplet tokenApplet, IApplet applet)
        {
            var authInfo = applet.GetAppletService(typeof(IAuthenticatorInfo)) as IAuthenticatorInfo;
            if (authInfo == null)
                return;

            tokenApplet.UserPinStatus = GetAuthenticatorStatusInfo(authInfo, AutheticatorTypeEnum.UserPin);

            tokenApplet.DsPinStatus = GetAuthenticatorStatusInfo(authInfo, AutheticatorTypeEnum.DigitalSignPin);

            tokenApplet.PukStatus = GetAuthenticatorStatusInfo(authInfo, AutheticatorTypeEnum.AdminPin);

            tokenApplet.UserPinPolicy = GetAuthenticatorPolicyInfo(authInfo, AutheticatorTypeEnum.UserPin);

            tokenApplet.DsPinPolicy = GetAuthenticatorPolicyInfo(authInfo, AutheticatorTypeEnum.DigitalSignPin);
        }

        /// <summary>
        /// A NotSupportedException from the library means this PIN kind is not available and
        /// becomes null. Other exceptions propagate to GetTokenApplets.
        /// </summary>
        private AuthenticatorStatus GetAuthenticatorStatusInfo(IAuthenticatorInfo authInfo, AutheticatorTypeEnum authType)
        {
            IAutheticatorStatus userAuthStatus = null;
            try
            {
                userAuthStatus = authInfo.GetPinStatus(authType);
            }
            catch (NotSupportedException) { return null; }

            return new AuthenticatorStatus(
                userAuthStatus.IsSet, 
                userAuthStatus.MaxErrorCount, 
                userAuthStatus.ErrorCount);
        }

        /// <summary>
        /// Same rule as GetAuthenticatorStatusInfo: an unsupported PIN kind gives null, and the six
        /// policy fields are copied otherwise.
        /// </summary>
        private AuthenticatorPolicy GetAuthenticatorPolicyInfo(IAuthenticatorInfo authInfo, AutheticatorTypeEnum authType)
        {
            IAutheticatorPolicy userAuthStatus = null;
            try
            {
                userAuthStatus = authInfo.GetPinPolicy(authType);
            }
            catch (NotSupportedException) { return null; }

            return new AuthenticatorPolicy(
                userAuthStatus.UseUpperCaseLetters, 
                userAuthStatus.UseLowerCaseLetters, 
                userAuthStatus.UseDigits, 
                userAuthStatus.UseSpecial,
                userAuthStatus.MustBeChanged,
                userAuthStatus.MinLengthAddition);
        }

        /// <summary>
        /// Shared frame for the PKCS#11 data-object operations. It opens a read session on the
        /// token and finds the applet, then logs in as user through DualFactorAuthenticaton, which
        /// can call GetAuthData. It runs the action with the object-management service and logs out
        /// afterwards. A null action returns before any session is opened, and the using block
        /// disposes the read session in every case.
        /// </summary>
        protected virtual void ExecuteDataObjectAction(string tokenId, string appletId, Action<IObjectManagementFunctions> objectManagmentAction)
        {
            if (objectManagmentAction == null)
                return;

            using (var session = OpenReadSession(tokenId))
            {
                var tokenSession = session as TokenSession;
                if (tokenSession == null)
                    throw new Exception("Need user token session");

                var applets = GetSCardApplets(tokenSession.Session);
                if (applets == null || !applets.Any())
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_APPLETS_FOUND);

                var connectedApplet = GetApplet(applets, appletId);
                if (connectedApplet == null)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_APPLETS_FOUND);

                //get pkcs11 auth service
                var pkcs11Auth = connectedApplet.GetAppletService(typeof(CPkcs11Auth)) as CPkcs11Auth;
                if (pkcs11Auth == null)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_PKCS11_AUTH_SERVICE, connectedApplet.Description.Id);

                // PasswordAuthentication gets a callback rather than a fixed PIN, so the PIN and
                // any second factor are obtained only when the library asks during Authenticate.
                var auth = new PasswordAuthentication(new DualFactorAuthenticaton(Config, tokenSession.Session, tokenId, connectedApplet, GetAuthData).PerformAuthentication);

                // Tracks whether AuthReset is due. It is set before the service lookup and the
                // action run, so the finally block logs out even when either of them throws.
                var authWasSucceeded = false;
                try
                {
                    //perform authentication if needed
                    try
                    {
                        pkcs11Auth.SelectAuthObject(TAuthType.User, auth);
                        pkcs11Auth.Authenticate();
                        authWasSucceeded = true;
                    }
                    catch (PKCS11Exception ex)
                    {
                        // A user who is already logged in counts as success: the action still runs
                        // and AuthReset still follows. Any other PKCS#11 error propagates, and the
                        // finally block then skips AuthReset.
                        authWasSucceeded = ex.ErrorCode == PKCS11.CKR_USER_ALREADY_LOGGED_IN;
                        if (ex.ErrorCode != PKCS11.CKR_USER_ALREADY_LOGGED_IN)
                            throw;
                    }

                    var dataManager = connectedApplet.GetAppletService(typeof(IObjectManagementFunctions)) as IObjectManagementFunctions;
                    if (dataManager == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_DATA_OBJECT_SERVICE, connectedApplet.Description.Id);

                    //Invoke action
                    objectManagmentAction.Invoke(dataManager);
                }
                finally
                {
                    //reset        
                    if (authWasSucceeded)
                        pkcs11Auth.AuthReset();
                }
            }
        }

        /// <summary>
        /// Reads six attributes of each found object into its DataObject wrapper with a single
        /// GetAttributeValue call, then copies them to a TokenDataObject. The output keeps the
        /// order of tokenObjects.
        /// </summary>
        protected TokenDataObject[] Map(IObjectManagementFunctions manager, IPkcs11Object[] tokenObjects)
        {
            var collector = new List<TokenDataObject>();
            foreach (var o in tokenObjects)
            {
                var dataObj = new DataObject(o as Pkcs11Object);

                manager.GetAttributeValue(dataObj,
                    new AttributesEnum[] { 
                        AttributesEnum.CKA_APPLICATION, 
                        AttributesEnum.CKA_LABEL, 
                        AttributesEnum.CKA_MODIFIABLE, 
                        AttributesEnum.CKA_PRIVATE, 
                        AttributesEnum.CKA_TOKEN, 
                        AttributesEnum.CKA_VALUE
                });

                collector.Add(new TokenDataObject
                {
                    Application = dataObj.Application,
                    Label = dataObj.Label,
                    Modifiable = dataObj.Modifiable,
                    Private = dataObj.Private,
                    Token = dataObj.Token,
                    Value = dataObj.Value
                });
            }
            return collector.ToArray();
        }

        /// <summary>
        /// Builds a search template from the criteria and sends only the attributes the caller set,
        /// so unset fields do not narrow the search. Unset booleans carry true in the template, but
        /// their attribute is not in the list. For example, a search with only Label "x" sends
        /// [CKA_LABEL].
        /// </summary>
        private IPkcs11Object[] FindObjects(IObjectManagementFunctions manager, TokenDataObjectSearch search)
        {
            var filter = new DataObject
            {
                Application = search.Application,
                Label = search.Label,
                Modifiable = search.Modifiable.GetValueOrDefault(true),
                Private = search.Private.GetValueOrDefault(true),
                Token = search.Token.GetValueOrDefault(true),
                Value = search.Value
            };
            var attrs = new List<AttributesEnum>();
            if (search.Application != null)
                attrs.Add(AttributesEnum.CKA_APPLICATION);
            if (search.Label != null)
                attrs.Add(AttributesEnum.CKA_LABEL);
            if (search.Private.HasValue)
                attrs.Add(AttributesEnum.CKA_PRIVATE);
            if (search.Modifiable.HasValue)
                attrs.Add(AttributesEnum.CKA_MODIFIABLE);
            if (search.Token.HasValue)
                attrs.Add(AttributesEnum.CKA_TOKEN);
            if (search.Value != null)
                attrs.Add(AttributesEnum.CKA_VALUE);

            return manager.FindObjects(filter, attrs.ToArray());
        }

        /// <summary>
        /// Requires at least one search criterion, so an empty search cannot list every object.
        /// Returns an empty array when FindObjects yields null. A CAPIAdapterException passes
        /// through with its own code, and anything else becomes the enumerate error.
        /// </summary>
        public TokenDataObject[] EnumerateDataObjects(IPhysicalToken token, string appletId, TokenDataObjectSearch search)
        {
            CheckNull(token, "Token");
            CheckNullOrEmpty(appletId, "AppletId");
            CheckNull(search, "Search");

            try
            {
                // Starts empty and is replaced from inside the lambda, which
                // ExecuteDataObjectAction runs synchronously before returning.
                TokenDataObject[] items = new TokenDataObject[] { };

                if (search.IsEmpty())
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CKO_DATA_OBJECT_EMPTY_ENUM_CRITERIA);

                ExecuteDataObjectAction(token.TokenId, appletId, (manager) =>
                {
                    var tokenObjects = FindObjects(manager, search);
                    if (tokenObjects == null)
                        return;
                    items = Map(manager, tokenObjects);
                });

                return items;
            }
            catch (CAPIAdapterException ex)
            {
                logger.Error("Error at EnumerateDataObjects", ex);
                throw;
            }
            catch (Exception ex)
            {
                logger.Error("Error at EnumerateDataObjects", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CKO_DATA_OBJECT_ENUM_ERROR, ex);
            }
        }

        /// <summary>
        /// Creates the object, then searches again with every attribute it was given, value
        /// included; if that search finds nothing the create is reported as failed. The returned
        /// object is built from the values sent, not from what the token reads back.
        /// </summary>
        public TokenDataObject CreateDataObject(IPhysicalToken token, string appletId, string application, string label, byte[] value, bool @private, bool modifiable, bool tokenPersistence)
        {
            CheckNull(token, "Token");
            CheckNullOrEmpty(appletId, "AppletId");

            try
            {
                TokenDataObject result = null;

                ExecuteDataObjectAction(token.TokenId, appletId, (manager) =>
                {
                    //create object
                    var obj = new DataObject()
                    {
                        Application = application,
                        Label = label,
                        Modifiable = modifiable,
                        Private = @private,
                        Token = tokenPersistence,
                        Value = value
                    };
                    // The object is written first; the search below then checks that the token
                    // holds it.
                    manager.CreateObject(obj);

                    //read created object
                    if (FindObjects(manager, new TokenDataObjectSearch
                    {
                        Application = application,
                        Label = label,
                        Modifiable = modifiable,
                        Private = @private,
                        Token = tokenPersistence,
                        Value = value
                    }).Length == 0)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CKO_DATA_OBJECT_CREATED_NOT_FOUND);

                    result = new TokenDataObject
                    {
                        Application = obj.Application,
                        Label = obj.Label,
                        Modifiable = obj.Modifiable,
                        Private = obj.Private,
                        Token = obj.Token,
                        Value = obj.Value
                    };
                });

                return result;
            }
            catch (CAPIAdapterException ex)
            {
                logger.Error("Error at CreateDataObject", ex);
                throw;
            }
            catch (Exception ex)
            {
                logger.Error("Error at CreateDataObject", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CKO_DATA_OBJECT_CREATE_ERROR, ex);
            }
        }

        /// <summary>
        /// Destroys every matching object, which may be several; no match is not an error. Empty
        /// criteria are refused, as in EnumerateDataObjects.
        /// </summary>
        public void DeleteDataObject(IPhysicalToken token, string appletId, TokenDataObjectSearch search)
        {
            CheckNull(token, "Token");
            CheckNullOrEmpty(appletId, "AppletId");
            CheckNull(search, "Search");

            try
            {
                if (search.IsEmpty())
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CKO_DATA_OBJECT_EMPTY_ENUM_CRITERIA);

                ExecuteDataObjectAction(token.TokenId, appletId, (manager) =>
                {
                    //find objs
                    var tokenObjects = FindObjects(manager, search);

                    //destroy founded objects
                    foreach (var obj in tokenObjects)
                    {
                        manager.DestroyObject(obj);
                    }
                });
            }
            catch (CAPIAdapterException ex)
            {
                logger.Error("Error at DeleteDataObject", ex);
                throw;
            }
            catch (Exception ex)
            {
                logger.Error("Error at DeleteDataObject", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CKO_DATA_OBJECT_DELETE_ERROR, ex);
            }
        }

        /// <summary>
        /// Requires exactly one match: none or more than one throws before anything is written. The
        /// new value is written with SetAttributeValue, and the search is then repeated with the
        /// value included. The result is read back from the token and mapped.
        /// </summary>
        public TokenDataObject ModifyDataObject(IPhysicalToken token, string appletId, TokenDataObjectSearch search, byte[] newValue)
        {
            CheckNull(token, "Token");
            CheckNullOrEmpty(appletId, "AppletId");
            CheckNull(search, "Search");
            CheckNull(newValue, "newValue");

            try
            {
                if (search.IsEmpty())
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CKO_DATA_OBJECT_EMPTY_ENUM_CRITERIA);

                TokenDataObject result = null;

                ExecuteDataObjectAction(token.TokenId, appletId, (manager) =>
                {
                    //Find object toment
                    var tokenObjects = FindObjects(manager, search);

                    // Zero and multiple matches get distinct error codes, so a caller can tell
                    // "not found" from "ambiguous".
                    if (tokenObjects.Length == 0)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CKO_DATA_OBJECT_NOT_FOUND);
                    if (tokenObjects.Length > 1)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CKO_DATA_OBJECT_MODIFY_FOUND_GREATE_ONE);

                    //write new value to token
                    var obj = new DataObject(tokenObjects.First() as Pkcs11Object);
                    obj.Value = newValue;
                    manager.SetAttributeValue(obj, new AttributesEnum[] { AttributesEnum.CKA_VALUE });

                    //read modified object to check correctly
                    search.Value = newValue;
                    var modified = FindObjects(manager, search);
                    if (modified == null || modified.Length == 0)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CKO_DATA_OBJECT_NOT_FOUND);

                    //map to TokenDataObject
                    result = Map(manager, modified).First();
                });

                return result;
            }
            catch (CAPIAdapterException ex)
            {
                logger.Error("Error at ModifyDataObject", ex);
                throw;
            }
            catch (Exception ex)
            {
                logger.Error("Error at ModifyDataObject", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CKO_DATA_OBJECT_MODIFY_ERROR, ex);
            }
        }

        /// <summary>
        /// Narrows GetSupportedApplets to a fixed list of six applet ids, compared
        /// case-insensitively. The result keeps the order of GetSupportedApplets, not the order of
        /// this list.
        /// </summary>
        public IAppletType[] GetSecurLogonSupportedApplets()
        {
            string[] hardcodedAppletsId = new string[]
            {
                "7F258209-7691-4B2C-A5E9-33CFCAE47023", //Laser
                "097FF50A-0335-4863-A81F-2E1C497EACF3", //LaserBio
                "68AC9EA6-C32E-4654-9AD0-751863B3D56B", //DataStore
                "DDF0C439-B4DB-4FE3-A876-D62474FC2C7B", //JC ProX
                "4376D672-750E-4EE0-89C3-41EE2F58E296", //CardOS ProX
                "DBBF8885-DBD3-416E-A112-39108869BF0E" //Cryptotoken
            };
            return GetSupportedApplets().Where(a => hardcodedAppletsId.Any(id => id.Equals(a.Id, StringComparison.InvariantCultureIgnoreCase))).ToArray();
        }

        /// <summary>
        /// Asks the token services which applet has logon priority on the card, then returns the
        /// matching entry from the caller's token.Applets, or null if that list lacks it. A missing
        /// priority applet throws, and every failure, that one included, is rethrown with the
        /// get-priority code.
        /// </summary>
        public ITokenApplet GetSecurLogonPriorityApplet(IPhysicalToken token)
        {
            CheckNull(token, nameof(token));
            logger.Debug("Begin GetSecurLogonPriorityApplet...");
            logger.DebugFormat("GetSecurLogonPriorityApplet input params TokenId='{0}'", token.TokenId);

            try
            {
                var tokenId = token.TokenId;
                using (var session = OpenReadSession(tokenId))
                {
                    var tokenSession = session as TokenSession;
                    if (tokenSession == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_OPEN_READ_SESSION);

                    IApplet prioritySL = InternalSecurLogonPriorityApplet(tokenSession.Session);

                    if (prioritySL == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SECUR_LOGON_PRIORITY_APPLET_NOT_FOUND);

                    // The comparison ignores case because AppletId is stored upper-cased while
                    // Guid.ToString gives lower case.
                    var taken = token.Applets.FirstOrDefault(a => a.AppletId.Equals(prioritySL.Description.Id.ToString(), StringComparison.InvariantCultureIgnoreCase));

                    logger.DebugFormat("End GetSecurLogonPriorityApplet. Result Applet='{0}'", taken == null ? "NULL" : taken.AppletId);
                    return taken;
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error at EnumerateSecurLogonObject", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SECUR_LOGON_GET_PRIORITY_APPLET_FAIL, ex);
            }
        }

        /// <summary>
        /// Reads all logon profiles from the chosen applet, which is the priority applet when
        /// appletId is null or blank. Encrypted passwords are returned only when includePrivateData
        /// is true, and only then does the call log in, since the flag is also passed as needAuth.
        /// A null list from the service gives an empty array.
        /// </summary>
        public TokenSecurLogonProfile[] EnumerateSecurLogonObject(IPhysicalToken token, bool includePrivateData = false, string appletId = null)
        {
            CheckNull(token, nameof(token));
            // Starts as an empty array, so a store with no authenticators yields [] rather than
            // null.
            TokenSecurLogonProfile[] result = new TokenSecurLogonProfile[0];
            logger.Debug("Begin EnumerateSecurLogonObject...");
            logger.DebugFormat("EnumerateSecurLogonObject input params TokenId='{0}' AppletId='{1}'", token.TokenId, appletId);
            
            try
            {
                var includedPrivateData = includePrivateData;
                // Passed as needAuth, so reading without private data runs without a login.
                ExecuteSecurLogonAction(token, appletId, (slService, currentApplet) =>
                {
                    logger.DebugFormat("Current AppletId='{0}'", currentApplet.Description.Id);
                    ISlAuthenticator[] authenticators = slService.ReadAllAuthenticators();
                    if (authenticators == null)
                        return;

                    result = authenticators.Select(a => Map(a, currentApplet.Description.Id.ToString(), includePrivateData)).ToArray();
                    logger.DebugFormat("EnumerateSecurLogonObject AppletId='{0}' Count='{1}'", currentApplet.Description.Id, result.Length);
                }, includedPrivateData);
                
            }
            catch (Exception ex)
            {
                logger.Error("Error at EnumerateSecurLogonObject", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SECUR_LOGON_ENUM_FAIL, ex);
            }
            logger.Debug("End EnumerateSecurLogonObject");
            return result;
        }

        /// <summary>
        /// Creates an authenticator through the service and fills SID, logon name, domain and
        /// password mode. It stores the encrypted password, saves the authenticator and, if asked,
        /// makes it the default. The saved authenticator is then read back by id and returned with
        /// its password. This always runs with a login, and any failure, including a
        /// CAPIAdapterException raised inside, is rewrapped with the create-action code.
        /// </summary>
        public TokenSecurLogonProfile CreateSecurLogonObject(IPhysicalToken token, string sid, string userName, string domain, bool isDefault, int profileType, byte[] encryptPassword, string appletId = null)
        {
            CheckNull(token, nameof(token));
            CheckNullOrEmpty(sid, nameof(sid));
            CheckNullOrEmpty(userName, nameof(userName));
            CheckNullOrEmpty(domain, nameof(domain));
            CheckNull(encryptPassword, nameof(encryptPassword));
            TokenSecurLogonProfile profile = null;
            logger.Debug("Begin CreateSecurLogonObject...");
            logger.DebugFormat("CreateSecurLogonObject input params TokenId='{0}' Sid='{1}' UserName='{2}' Domain='{3}' IsDefault='{4}' ProfileType='{5}' PasswordLength='{6}' AppletId='{7}'",
                token.TokenId, sid, userName, domain, isDefault, profileType, encryptPassword.Length, appletId);

            try
            {
                ExecuteSecurLogonAction(token, appletId, (slService, currentApplet) =>
                {
                    logger.DebugFormat("Current AppletId='{0}'", currentApplet.Description.Id);
                    ISlAuthenticator auth = slService.CreateAuthenticator();
                    if (auth == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SECUR_LOGON_CREATE_AUTHENTICATOR_ERROR, GetAppletExceptionText(currentApplet));
                    logger.DebugFormat("New token authenticator: {0}", PrintAuthenticator(auth));

                    auth.Sid = ToBinarySid(sid);
                    auth.LogonName = userName;
                    auth.Domain = domain;
                    // Profile type 1 gives WindowsPassword and 2 gives EmailAccountPassword; any
                    // other value throws before anything is saved.
                    auth.PasswordMode = ConvertToPasswordMode(profileType);
                    auth.ChangePassword(encryptPassword);
                    
                    logger.DebugFormat("Begin ISlAuthenticatorsService.SaveAuthenticator...");
                    slService.SaveAuthenticator(auth);
                    logger.DebugFormat("End ISlAuthenticatorsService.SaveAuthenticator");

                    if (isDefault)
                    {
                        logger.DebugFormat("Begin ISlAuthenticatorsService.SetDefaultAuthenticator...");
                        slService.SetDefaultAuthenticator(auth);
                        logger.DebugFormat("End ISlAuthenticatorsService.SetDefaultAuthenticator");
                    }

                    // Reading back by id returns the stored state, including the default flag set
                    // just before.
                    var savedAuth = SearchAuthenticator(slService, currentApplet, auth.Id);
                    logger.DebugFormat("Created token authenticator: {0}", PrintAuthenticator(savedAuth));
                    profile = Map(savedAuth, currentApplet.Description.Id.ToString(), true);

                }, true);
            }
            catch (Exception ex)
            {
                logger.Error("Error at CreateSecurLogonObject", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SECUR_LOGON_CREATE_ACTION_FAIL, ex);
            }
            logger.Debug("End CreateSecurLogonObject");
            return profile;
        }

        /// <summary>
        /// Finds the stored authenticator by FileNameKey, overwrites domain, name, SID, mode and
        /// password, and saves it. It then makes the authenticator the default if the profile asks
        /// for it and it is not yet the default. A profile with IsDefault false leaves an existing
        /// default unchanged. The result is read again from the card.
        /// </summary>
        public TokenSecurLogonProfile UpdateSecurLogonObject(IPhysicalToken token, TokenSecurLogonProfile tokenSecurLogonProfile, string appletId = null)
        {
            CheckNull(token, nameof(token));
            CheckNull(tokenSecurLogonProfile, nameof(tokenSecurLogonProfile));
            CheckNullOrEmpty(tokenSecurLogonProfile.Sid, "tokenSecurLogonProfile.Sid");
            CheckNullOrEmpty(tokenSecurLogonProfile.UserName, "tokenSecurLogonProfile.UserName");
            CheckNullOrEmpty(tokenSecurLogonProfile.DomainName, "tokenSecurLogonProfile.DomainName");
            CheckNull(tokenSecurLogonProfile.EncryptedPassword, "tokenSecurLogonProfile.EncryptedPassword");
            logger.Debug("Begin UpdateSecurLogonObject...");
            logger.DebugFormat("UpdateSecurLogonObject input params: TokenId='{0}' Profile='{1}' AppletId='{2}'", token.TokenId, tokenSecurLogonProfile, appletId);
            TokenSecurLogonProfile result = null;
            try
            {
                ExecuteSecurLogonAction(token, appletId, (slService, currentApplet) =>
                {
                    logger.DebugFormat("Current AppletId='{0}'", currentApplet.Description.Id);

                    var updatedAuth = SearchAuthenticator(slService, currentApplet, tokenSecurLogonProfile.FileNameKey);
                    logger.DebugFormat("Befor update token authenticator: {0}", PrintAuthenticator(updatedAuth));
                    
                    updatedAuth.Domain = tokenSecurLogonProfile.DomainName;
                    updatedAuth.LogonName = tokenSecurLogonProfile.UserName;
                    updatedAuth.Sid = ToBinarySid(tokenSecurLogonProfile.Sid);
                    updatedAuth.PasswordMode = ConvertToPasswordMode(tokenSecurLogonProfile.ProfileType);
                    updatedAuth.ChangePassword(tokenSecurLogonProfile.EncryptedPassword);

                    logger.DebugFormat("Begin ISlAuthenticatorsService.SaveAuthenticator...");
                    slService.SaveAuthenticator(updatedAuth);
                    logger.DebugFormat("End ISlAuthenticatorsService.SaveAuthenticator");

                    // Uses the flag as held by the authenticator after SaveAuthenticator. For
                    // example, stored false and requested true calls SetDefaultAuthenticator,
                    // while stored true and requested false makes no call.
                    if (!updatedAuth.IsDefault && tokenSecurLogonProfile.IsDefault)
                    {
                        logger.DebugFormat("Begin ISlAuthenticatorsService.SetDefaultAuthenticator...");
                        slService.SetDefaultAuthenticator(updatedAuth);
                        logger.DebugFormat("End ISlAuthenticatorsService.SetDefaultAuthenticator");
                    }

                    // Looked up again so the returned profile reflects what the card now stores
                    // rather than the edited object.
                    updatedAuth = SearchAuthenticator(slService, currentApplet, tokenSecurLogonProfile.FileNameKey);
                    logger.DebugFormat("After update token authenticator: {0}", PrintAuthenticator(updatedAuth));

                    result = Map(updatedAuth, currentApplet.Description.Id.ToString(), true);
                    logger.DebugFormat("UpdateSecurLogonObject output profile: {0}", result);
                }, true);
            }
            catch (Exception ex)
            {
                logger.Error("Error at UpdateSecurLogonObject", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SECUR_LOGON_UPDATE_ACTION_FAIL, ex);
            }
            logger.Debug("End UpdateSecurLogonObject");
            return result;
        }

        /// <summary>
        /// Looks up the authenticator by FileNameKey and deletes it; a missing id throws from
        /// SearchAuthenticator. Of the profile, only FileNameKey is used.
        /// </summary>
        public void DeleteSecurLogonObject(IPhysicalToken token, TokenSecurLogonProfile tokenSecurLogonProfile, string appletId = null)
        {
            CheckNull(token, nameof(token));
            CheckNull(tokenSecurLogonProfile, nameof(tokenSecurLogonProfile));
            logger.Debug("Begin DeleteSecurLogonObject...");
            logger.DebugFormat("DeleteSecurLogonObject input params TokenId='{0}' tokenSecurLogonProfile='{1}' appletId='{2}'", token.TokenId, tokenSecurLogonProfile, appletId);
            try
            {
                ExecuteSecurLogonAction(token, appletId, (slService, currentApplet) =>
                {
                    logger.DebugFormat("Current AppletId='{0}'", currentApplet.Description.Id);

                    var forDeleteAuth = SearchAuthenticator(slService, currentApplet, tokenSecurLogonProfile.FileNameKey);
                    logger.DebugFormat("DeleteSecurLogonObject deleting authenticator='{0}'", forDeleteAuth);
                    slService.DeleteAuthenticator(forDeleteAuth);
                }, true);
            }
            catch (Exception ex)
            {
                logger.Error("Error at DeleteSecurLogonObject", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SECUR_LOGON_DELETE_ACTION_FAIL, ex);
            }
            logger.Debug("End DeleteSecurLogonObject");
        }

        /// <summary>
        /// Frame for the logon-profile operations. It opens a read session by token id and resolves
        /// the applet, using the priority applet when appletId is blank, then gets its
        /// ISlAuthenticatorsService. The action then runs after that service is selected. With
        /// needAuth, the user logs in through DualFactorAuthenticaton first and AuthReset runs in
        /// finally after the action. The using block disposes the read session.
        /// </summary>
        protected void ExecuteSecurLogonAction(IPhysicalToken token, string appletId, SecurLogonAction executedAction, bool needAuth = true)
        {
            CheckNull(token, nameof(token));
            CheckNull(executedAction, nameof(executedAction));

            var tokenId = token.TokenId;
            using (var session = OpenReadSession(tokenId))
            {
                var readerSession = session as TokenSession;
                if (readerSession == null)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_OPEN_READ_SESSION);

                var currentApplet = GetSecurLogonApplet(appletId, readerSession.Session);

                var slService = currentApplet.GetAppletService(typeof(ISlAuthenticatorsService)) as ISlAuthenticatorsService;
                if (slService == null)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SECUR_LOGON_APPLET_DOESNT_HAVE_SERVICE, GetAppletExceptionText(currentApplet));

                // Selecting the service, the login, the action and the logout all run inside one
                // LockIfNotLocked call on the reader session.
                new LockIfNotLocked(logger, readerSession.Session).PerformFunc(()=> {
                    // Select service
                    ((IAppletService)slService).Select();

                    if (!needAuth)
                    {
                        executedAction(slService, currentApplet);
                        return;
                    }

                    var authService = currentApplet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;
                    if (authService == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE, GetAppletExceptionText(currentApplet));

                    // Auth
                    var auth = new PasswordAuthentication(new DualFactorAuthenticaton(Config, readerSession.Session, tokenId, currentApplet, GetAuthData).PerformAuthentication);
                    // Becomes true only after Authenticate returns, so a failed login skips
                    // AuthReset.
                    var isLoginNeeded = false;
                    authService.SelectAuthObject(TAuthType.User, auth);
                    authService.Authenticate();
                    isLoginNeeded = true;

                    // Do the deed
                    try
                    {
                        executedAction(slService, currentApplet);
                    }
                    finally
                    {
                        // Logout 
                        if (isLoginNeeded)
                            authService.AuthReset();
                    }
                });
            }
        }

        /// <summary>
        /// Throws distinct errors for an empty store and for an id that is not found. If ids
        /// repeat, FirstOrDefault returns the first authenticator with that id.
        /// </summary>
        protected ISlAuthenticator SearchAuthenticator(ISlAuthenticatorsService service, IApplet applet, int id)
        {
            CheckNull(service, nameof(service));
            CheckNull(applet, nameof(applet));
            var allAuthenticators = service.ReadAllAuthenticators();
            if (allAuthenticators == null || !allAuthenticators.Any())
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SECUR_LOGON_NO_AUTHENTICATORS, applet.Description.Id);

            var searched = allAuthenticators.FirstOrDefault(a => a.Id == id);
            if (searched == null)
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SECUR_LOGON_AUTHENTICATOR_NOT_FOUND_BY_ID, GetAppletExceptionText(applet), id);

            return searched;
        }

        /// <summary>
        /// A null or blank appletId means the priority applet is used. Otherwise the applet is
        /// matched by its Guid string, ignoring case. Both paths throw instead of returning null
        /// when nothing is found.
        /// </summary>
        protected IApplet GetSecurLogonApplet(string appletId, ReaderSession session)
        {
            CheckNull(session, nameof(session));
            logger.DebugFormat("GetSecurLogonApplet input AppletId='{0}'", appletId);
            if (string.IsNullOrWhiteSpace(appletId))
            {
                var prioritySL = InternalSecurLogonPriorityApplet(session);

                if (prioritySL == null)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SECUR_LOGON_PRIORITY_APPLET_NOT_FOUND);

                logger.DebugFormat("GetSecurLogonApplet GetSecureLogonPriorityApplet='{0}'", GetAppletExceptionText(prioritySL));
                return prioritySL;
            }
            

            var applets = GetSCardApplets(session);
            if (applets == null || !applets.Any())
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_APPLETS_FOUND);

            var currentApplet = applets.FirstOrDefault(a => appletId.Equals(a.Description.Id.ToString(), StringComparison.InvariantCultureIgnoreCase));
            if (currentApplet == null)
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);

            logger.DebugFormat("GetSecurLogonApplet founded applet='{0}'", GetAppletExceptionText(currentApplet));
            return currentApplet;
        }

        /// <summary>
        /// Leaves the choice of priority applet to the configured token services.
        /// </summary>
        protected IApplet InternalSecurLogonPriorityApplet(ReaderSession session)
        {
            return this.Config.TokenServices.GetSecureLogonPriorityApplet(session);
        }

        /// <summary>
        /// EncryptedPassword is copied only when includedPrivateData is true and is null otherwise.
        /// FileNameKey is the authenticator id cast to int, the key that SearchAuthenticator later
        /// compares against.
        /// </summary>
        protected TokenSecurLogonProfile Map(ISlAuthenticator authenticator, string appletId, bool includedPrivateData)
        {
            CheckNull(authenticator, nameof(authenticator));
            return new TokenSecurLogonProfile
            {
                FileNameKey = (int)authenticator.Id,
                CreatedDate = authenticator.AuthCreateDate,
                DomainName = authenticator.Domain,
                EncryptedPassword = includedPrivateData ? authenticator.EncryptedPassword : null,
                IsDefault = authenticator.IsDefault,
                PasswordChangeDate = authenticator.PasswordCreateDate,
                ProfileType = (int)authenticator.PasswordMode,
                Sid = ToStringSid(authenticator.Sid),
                UserName = authenticator.LogonName,
                AppletId = appletId
            };
        }

        #region Some converters

        /// <summary>
        /// Maps the public integer profile type to the library's password mode; every value other
        /// than 1 or 2 throws with the unknown-profile code.
        /// </summary>
        private TPasswordMode ConvertToPasswordMode(int profileType)
        {
            switch (profileType)
            {
                case 1: return TPasswordMode.WindowsPassword;
                case 2: return TPasswordMode.EmailAccountPassword;
                default: throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SECUR_LOGON_UNKNOWN_PROFILE_TYPE, profileType);
            }
        }

        /// <summary>
        /// Log text for an authenticator. The password shows only as NULL or "(hidden)", and a null
        /// or empty SID shows as "(none)".
        /// </summary>
        private string PrintAuthenticator(ISlAuthenticator auth)
        {
            return string.Format("Id='{0}' Domain='{1}' LogonName='{2}' Sid='{3}' IsDefault='{4}' PasswordMode='{5}' AuthCreateDate='{6}' PasswordCreateDate='{7}' EncryptedPassword='{8}'",
                auth.Id, auth.Domain, auth.LogonName, auth.Sid == null || auth.Sid.Length == 0 ? "(none)" : ToStringSid(auth.Sid), auth.IsDefault, auth.PasswordMode, auth.AuthCreateDate,
                auth.PasswordCreateDate, auth.EncryptedPassword == null ? "NULL" : "(hidden)");
        }

        /// <summary>
        /// Text for error messages: "none" for a null applet, "unknown" when it has no description,
        /// and otherwise the localized display name or, if that is blank, the Guid.
        /// </summary>
        private string GetAppletExceptionText(IApplet applet)
        {
            if (applet == null)
                return "none";
            if (applet.Description == null)
                return "unknown";

            var name = applet.Description.DisplayName(CultureInfo.CurrentUICulture);
            if (!string.IsNullOrWhiteSpace(name))
                return name;
            return applet.Description.Id.ToString();
        }
        #endregion

        public Common.Tokens.IProvider[] GetAvailableProviders(string appletId)
        {
            // Passes the base class's provider list through unchanged.
            return base.GetAvailableProviders(appletId);
        }

        /// <summary>
        /// Describes each applet type the token services support, with no card involved.
        /// Capabilities come from the declared service types: a flag is set when a service type
        /// implements, or is assignable from, one of six interfaces. SecurLogon again comes from
        /// the id alone. Init parameters and environment issues are copied into plain values and
        /// strings.
        /// </summary>
        public IAppletType[] GetSupportedApplets()
        {
            using (new DiagScope("JCC", "GetSupportedApplets", logger))
            {
                try
                {
                    var result = new List<IAppletTypeExt>();

                    foreach (var applet in ((IAppletProvider)this.Config.TokenServices).SupportedApplets)
                    {
                        var appInfo = new AppletType { Id = applet.Id.ToString().ToUpper() };
                        appInfo.Name = GetAppletInternalName(appInfo.Id);
                        appInfo.DisplayName = applet.DisplayName(CultureInfo.CurrentUICulture);
                        appInfo.SupportedProviders = applet.SupportedProviders;
                        var providers = applet.AvailableProviders;
                        if (providers != null)
                            appInfo.AvailableProviders = providers.Select(p => new Provider
                            {
                                Id = p.ToString(),
                                Name = p.Name
                            }).ToArray();

                        appInfo.Capabilities = Common.Tokens.Capability.None;
                        foreach (var service in applet.AvailableServices)
                        {
                            var serviceType = service.ServiceType;
                            // Each test checks two cases: the service type lists the interface
                            // among its interfaces, or the service type is the interface itself or
                            // a base of it (IsAssignableFrom).
                            if (serviceType.GetInterfaces().Contains(typeof(IAppletInfo))
                                || serviceType.IsAssignableFrom(typeof(IAppletInfo)))
                                if (!((appInfo.Capabilities & Common.Tokens.Capability.Info) == Common.Tokens.Capability.Info))
                                    appInfo.Capabilities |= Common.Tokens.Capability.Info;

                            if (serviceType.GetInterfaces().Contains(typeof(IAppletFormat))
                                || serviceType.IsAssignableFrom(typeof(IAppletFormat)))
                                if (!((appInfo.Capabilities & Common.Tokens.Capability.Init) == Common.Tokens.Capability.Init))
                                    appInfo.Capabilities |= Common.Tokens.Capability.Init;

                            if (serviceType.GetInterfaces().Contains(typeof(IAppletFS))
                                || serviceType.IsAssignableFrom(typeof(IAppletFS)))
                                if (!((appInfo.Capabilities & Common.Tokens.Capability.FileSystem) == Common.Tokens.Capability.FileSystem))
                                    appInfo.Capabilities |= Common.Tokens.Capability.FileSystem;

                            if (serviceType.GetInterfaces().Contains(typeof(IAppletAuth))
                                || serviceType.IsAssignableFrom(typeof(IAppletAuth)))
                                if (!((appInfo.Capabilities & Common.Tokens.Capability.Auth) == Common.Tokens.Capability.Auth))
                                    appInfo.Capabilities |= Common.Tokens.Capability.Auth;

                            if (serviceType.GetInterfaces().Contains(typeof(IAppletBio))
                                || serviceType.IsAssignableFrom(typeof(IAppletBio)))
                                if (!((appInfo.Capabilities & Common.Tokens.Capability.BioAuth) == Common.Tokens.Capability.BioAuth))
                                    appInfo.Capabilities |= Common.Tokens.Capability.BioAuth;

                            if (serviceType.GetInterfaces().Contains(typeof(IObjectManagementFunctions))
                                || serviceType.IsAssignableFrom(typeof(IObjectManagementFunctions)))
                                if (!((appInfo.Capabilities & Common.Tokens.Capability.DataObject) == Common.Tokens.Capability.DataObject))
                                    appInfo.Capabilities |= Common.Tokens.Capability.DataObject;
                        }

                        if (!String.IsNullOrEmpty(appInfo.Id)
                            && appInfo.Id.Equals("40BAE017-D859-43AA-95D9-8D7D77A03EEF", StringComparison.InvariantCultureIgnoreCase))
                            appInfo.Capabilities |= Common.Tokens.Capability.SecurLogon;

                        // Format parameters become AppletInitParam entries, with the parameter
                        // type rendered as its name string.
                        appInfo.InitParams = applet.GetFormatParams().Select(p => new AppletInitParam()
                            {
                                Id = p.Id,
                                DefaultValue = p.DefaultValue,
                                ParamType = p.ParamType.ToString(),
                                Description = p.Description,
                                Min = p.Min,
                                Max = p.Max
                            }).ToArray();

                        // Each environment issue becomes "IssueType, Description".
                        appInfo.EnvironmentIssues = applet.checkEnviroment().Select(i =>
                            String.Format("{0}, {1}", i.IssueType.ToString(), i.Description)).ToArray();

                        result.Add(appInfo);
                    }

                    return result.ToArray();
                }
                catch (Exception ex)
                {
                    logger.Error("Error at GetSupportedApplets", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SUPPORTED_APPLETS_ENUM_ERROR, ex);
                }
            }
        }

        public string GetPriorityApplet(string[] appletIds, string providerName)
        {
            // Passes the call through to FindPriorityApplet unchanged.
            return FindPriorityApplet(appletIds, providerName);
        }

        /// <summary>
        /// Lists token models and reader models together; Union removes duplicates by the models'
        /// own equality. Memory is parsed with UInt32.Parse, so an empty or non-numeric value
        /// aborts the whole list with the models error code. Installed applet ids become internal
        /// names, and an unknown id throws there too.
        /// </summary>
        public Common.Tokens.ITokenModel[] GetTokenModels()
        {
            using (new DiagScope("JCC", "GetTokenModels", logger))
            {
                try
                {
                    var result = new List<Common.Tokens.ITokenModel>();

                    foreach (var tokenModel in this.Config.TokenModels.SupportedTokenModels().Union(this.Config.ReaderModels.SupportedTokenModels()).ToArray())
                    {
                        var model = new TokenModel();
                        model.Id = tokenModel.Id().ToString().ToUpper();
                        model.CaseType = tokenModel.CaseType();
                        model.Name = tokenModel.Name();
                        model.FriendlyName = tokenModel.FriendlyName();
                        model.Color = tokenModel.Color();
                        model.TokenType = GetTokenType(tokenModel.DeviceType());
                        model.Memory = UInt32.Parse(tokenModel.Memory());
                        model.Applets = tokenModel.InstalledApplets()
                            .Select(d => GetAppletInternalName(d.Id.ToString()))
                            .ToArray();

                        result.Add(model);
                    }
                    return result.ToArray();
                }
                catch (Exception ex)
                {
                    logger.Error("Error at GetTokenModels", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SUPPORTED_MODELS_ENUM_ERROR, ex);
                }
            }
        }
        
        /// <summary>
        /// Needs an admin session holding an auth service, whose applet has a bio service and a
        /// login type other than PIN-only. Templates must be EnrollTemplate instances, since Cast
        /// throws for any other type. Every failure becomes a plain Exception with a fixed message
        /// rather than CAPIAdapterException.
        /// </summary>
        public void EnrollFingerprints(ITokenSession session, IEnrollTemplate[] templates)
        {
            CheckNull(session, "Session");

            var adminSession = session as TokenAdminSession;
            if (adminSession == null)
                throw new Exception("Given session is not TokenAdminSession");
            if (adminSession.AppletAuth == null)
                throw new Exception("TokenAdminSession does not contain valid AppletAuth");
            CheckNull(templates, "Templates");
            logger.DebugFormat("Templates count:'{0}'", templates.Length);

            try
            {
                var appletBio = adminSession.Applet.GetAppletService(typeof(IAppletBio)) as IAppletBio;
                if (appletBio != null)
                {
                    var authType = appletBio.getLoginType();
                    if (authType == enumAuthType.AuthTypePIN)
                        throw new Exception("Invalid auth type");

                    // The reader session's lock state is read so it can be restored: a locked
                    // session is unlocked for enrollFingers and locked again once that call
                    // returns.
                    var isLdUnlocked = adminSession.Session.IsLocked();
                    if(isLdUnlocked)
                        adminSession.Session.Unlock();

                    appletBio.enrollFingers(templates.Cast<EnrollTemplate>().Select(t => t.InternalTemplate).ToArray());

                    if (isLdUnlocked)
                        adminSession.Session.Lock();
                }
                else
                    throw new Exception("Applet is not bio");
            }
            catch (Exception ex)
            {
                logger.Error("Error at EnrollFingerprints", ex);
                throw new Exception("Ошибка при Enroll отпечатков", ex);
            }
        }

        /// <summary>
        /// Formats an applet. The token is found through a full GetConnectedTokens enumeration and
        /// its reader by name, and a new shared session is opened. Init parameters are written into
        /// the applet's format parameters, with the label cut to 32 UTF-8 bytes. Synchronous mode
        /// runs TokenInitializationContext and disposes the session in finally. Async mode starts
        /// the library's format thread plus a watcher that joins it and disposes the session, and
        /// returns at once.
        /// </summary>
        private void InitApplet(string tokenId, string appletId, IAppletInitParam[] initParams, bool isAsync, Action<bool, string> progressCallback)
        {
            logger.DebugFormat("TokenId:'{0}'", tokenId);
            logger.DebugFormat("AppletId:'{0}'", appletId);

            using (var diag = new DiagScope("JCC", "InitApplet", logger))
            {
                try
                {
                    //search token by id
                    var token = GetConnectedTokens().FirstOrDefault(t => t.TokenId.Equals(tokenId));
                    // The token id is matched with Equals, which is case-sensitive, while
                    // OpenReadSession compares ids ignoring case.
                    if (token == null)
                        throw new Exception("Token not found");
                    diag.Stage("Token found");

                    var reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName) as Reader;
                    var session = reader.CreateSession(ReaderMode.Shared, CardProtocol.T0 | CardProtocol.T1);
                    System.Threading.Thread formatThread = null;
                    try
                    {
                        diag.Stage("Session opened");

                        var applets = GetSCardApplets(session);
                        var applet = GetApplet(applets, appletId);
                        var appletDescr = applet.Description;
                        diag.Stage("Applet connected");

                        var appletInfo = GetInfoService(applet);
                        // Without an info service the block is skipped and the method returns
                        // without formatting and without an error.
                        if (appletInfo != null)
                        {
                            appletInfo.Select();

                            var formatParams = applet.Description.GetFormatParams();
                            foreach (var initParam in initParams)
                            {
                                // For example, a 40-byte UTF-8 label loses trailing characters
                                // until it is 32 bytes or less. The caller's IAppletInitParam is
                                // modified in place.
                                if (initParam.Id.Equals(cLabelParamName, StringComparison.InvariantCultureIgnoreCase) && !String.IsNullOrEmpty(initParam.Value))
                                {
                                    logger.Debug("Truncate token label");
                                    var fixedLabel = TruncateStringByBytes(initParam.Value, cLabelEncoding, cMaxLabelSizeInBytes);
                                    initParam.Value = cLabelEncoding.GetString(fixedLabel);
                                }
                                // Each passed parameter is found by id in the applet's format
                                // parameters and overwrites its value; parameters that are not
                                // passed keep their current values.
                                formatParams[initParam.Id].Value = initParam.Value;
                            }
                            if (logger.IsDebugEnabled)
                                Common.Helpers.LogInitAppletParams(logger, initParams);

                            var appletFormat = applet.GetAppletService(typeof(IAppletFormat)) as IAppletFormat;
                            if (appletFormat != null)
                            {
                                // The synchronous path runs through TokenInitializationContext.
                                // The async path hands progress straight to the caller's callback,
                                // and this method returns before formatting finishes; the reader
                                // session is closed when the formatting thread ends.
                                if (!isAsync)
                                {
                                    diag.Stage("Formatting...");
                                    var context = new TokenInitializationContext(appletFormat);
                                    context.Execute(formatParams);
                                }
                                else
                                {
                                    diag.Stage("Starting async formatting");
                                    // ExecuteAsync returns the thread that performs the format.
                                    // Storing it also tells the finally block that the session now
                                    // belongs to the watcher thread.
                                    formatThread = appletFormat.ExecuteAsync(
                                        formatParams,
                                        (source, status, message) => progressCallback(status, message));
                                    new System.Threading.Thread(() =>
                                    {
                                        formatThread.Join();
                                        try { session.Dispose(); }
                                        catch (Exception ex) { logger.Error("Error at InitApplet", ex); }
                                    }).Start();
                                }
                            }
                            else
                                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_INIT_NOT_SUPPORTED, appletDescr.DisplayName(CultureInfo.CurrentUICulture));
                        }
                    }
                    finally
                    {
                        // In async mode formatThread is set and the watcher thread disposes the
                        // session, so disposing it here would close it under the running format. A
                        // failure before ExecuteAsync leaves formatThread null, and the session is
                        // closed here.
                        if (formatThread == null)
                            session.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Error at InitApplet", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_INIT_ERROR, ex);
                }
            }
        }

        /// <summary>
        /// Synchronous entry point: returns after formatting has finished.
        /// </summary>
        public void InitApplet(string tokenId, string appletId, IAppletInitParam[] initParams)
        {
            CheckNullOrEmpty(tokenId, "TokenId");
            CheckNullOrEmpty(appletId, "AppletId");
            CheckNull(initParams, "InitParams");

            InitApplet(tokenId, appletId, initParams, false, null);
        }

        /// <summary>
        /// Asynchronous entry point: returns once formatting has started, and progress and
        /// completion arrive only through progressCallback. Errors raised before the format thread
        /// starts still surface here.
        /// </summary>
        public void InitAppletAsync(string tokenId, string appletId, IAppletInitParam[] initParams, Action<bool, string> progressCallback)
        {
            CheckNullOrEmpty(tokenId, "Tokenid");
            CheckNullOrEmpty(appletId, "AppletId");
            CheckNull(initParams, "InitParams");
            CheckNull(progressCallback, "ProgressCallback");

            InitApplet(tokenId, appletId, initParams, true, progressCallback);
        }

        /// <summary>
        /// Scans every reader, identifies its card and, for the card whose token id matches
        /// ignoring case, selects the applet's info service and returns its user-locked flag. A
        /// null flag is reported as not locked. No match throws the token-not-found error, which
        /// the catch wraps again in the is-locked error.
        /// </summary>
        public bool IsTokenLocked(string tokenId, string appletId)
        {
            CheckNullOrEmpty(tokenId, "TokenId");
            CheckNullOrEmpty(appletId, "AppletId");

            using (new DiagScope("JCC", "IsTokenLocked", logger))
            {
                try
                {
                    foreach (var reader in GetNonEmptyReaders().Select(r => r as Reader).Where(r => r != null))
                    {
                        using (var rdrSession = reader.CreateSession(ReaderMode.Shared, CardProtocol.T0 | CardProtocol.T1))
                        {
                            ConnectedToken[] connectedTokens;
                            if (this.GetSCardInfo(rdrSession, out connectedTokens))
                            {
                                foreach (var connectedToken in connectedTokens)
                                {
                                    if (string.Compare(tokenId, connectedToken.Id.TokenID(), StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        var applets = GetSCardApplets(rdrSession, connectedToken.Model);
                                        var appletInfo = GetInfoService(GetApplet(applets, appletId));
                                        if (appletInfo == null)
                                            throw new Exception("GetAppletService returned null");

                                        appletInfo.Select();

                                        var locked = appletInfo.UserIsLocked();
                                        if(!locked.HasValue)
                                        {
                                            logger.DebugFormat("UserIsLocked returned null for {0}", tokenId);
                                            return false;
                                        }
                                        return locked.Value;
                                    }
                                }
                            }
                            else
                            {
                                logger.WarnFormat("Unknown token model. Reader:{0}", reader.Name);
                            }
                        }
                    }
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_TOKEN_NOT_FOUND, tokenId);
                }
                catch (Exception ex)
                {
                    logger.Error("Error at IsTokenLocked", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_TOKEN_IS_LOCKED_ERROR, ex);
                }
            }
        }

        /// <summary>
        /// Opens a shared session on each reader in turn until the card matches tokenId, and
        /// returns that session wrapped in TokenSession; the caller owns it and must dispose it.
        /// Sessions of non-matching readers are disposed in finally. Identification errors do not
        /// stop the scan, because IdentifyConnected catches them.
        /// </summary>
        public ITokenSession OpenReadSession(string tokenId)
        {
            CheckNullOrEmpty(tokenId, "TokenId");

            using (new DiagScope("JCC", "OpenReadSession", logger))
            {
                try
                {
                    var readers = GetNonEmptyReaders();
                    if (readers == null || !readers.Any())
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_READERS);

                    // find by token id
                    foreach (var rdr in readers)
                    {
                        var reader = rdr as Reader;
                        if (reader != null)
                        {
                            var session = reader.CreateSession(ReaderMode.Shared, CardProtocol.T0 | CardProtocol.T1);
                            var recHolder = false;
                            try
                            {
                                ConnectedToken[] connectedTokens;
                                if (this.GetSCardInfo(session, out connectedTokens))
                                {
                                    foreach (var connectedToken in connectedTokens)
                                    {
                                        if (string.Compare(tokenId, connectedToken.Id.TokenID(), StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            // Set before returning so that the finally block keeps
                                            // this session open for the returned TokenSession.
                                            recHolder = true;
                                            return new TokenSession(session, tokenId);
                                        }
                                    }
                                }
                                else
                                {
                                    logger.WarnFormat("Unknown token model. Reader: {0}", rdr.Name);
                                }
                            }
                            finally
                            {
                                // close session object in no-success case
                                if (!recHolder)
                                    session.Dispose();
                            }
                        }
                    }
                    // Reached when no reader's card matched; the catch below wraps it in the
                    // open-read-session error.
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_TOKEN_NOT_FOUND, tokenId);
                }
                catch (Exception ex)
                {
                    logger.Error("Error at OpenReadSession", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_OPEN_READ_SESSION, ex);
                }
            }
        }

        /// <summary>
        /// Opens a read session, finds the applet and selects its info service, and returns a
        /// session that carries both the reader session and the applet. The applet must have an
        /// info service; no login takes place.
        /// </summary>
        public ITokenSession OpenSession(string tokenId, string appletId)
        {
            using (new DiagScope("JCC", "OpenSession", logger))
            {
                try
                {
                    CheckNullOrEmpty(tokenId, "TokenId");
                    var readSession = OpenReadSession(tokenId) as TokenSession;
                    if (readSession == null)
                        throw new Exception("Unknown session type");

                    var applets = GetSCardApplets(readSession.Session);
                    if (applets == null || !applets.Any())
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_APPLETS_FOUND);

                    var applet = GetApplet(applets, appletId);

                    var serv = GetInfoService(applet);
                    if (serv == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_INFO_SERVICE);
                    serv.Select();

                    return new TokenSession(readSession, tokenId, applet);
                }
                catch (Exception ex)
                {
                    logger.Error("Error at OpenSession", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_OPEN_READ_SESSION, ex);
                }
            }
        }

        /// <summary>
        /// Logs in as user with a fixed PIN on the applet of an existing TokenSession.
        /// GetAuthService is used, so the listed applets authenticate through the PKCS#11 auth
        /// service. The returned TokenAdminSession shares the reader session and keeps the auth
        /// service for later PIN changes.
        /// </summary>
        public ITokenSession OpenUserSession(ITokenSession session, string userPin)
        {
            using (new DiagScope("JCC", "OpenUserSession", logger))
            {
                try
                {
                    CheckNullOrEmpty(userPin, "User Pin");

                    var castedSession = session as TokenSession;
                    if (castedSession == null)
                        throw new Exception("Unknown session type");

                    var applet = castedSession.Applet;
                    IAppletAuth certService = GetAuthService(applet);
                    if (certService == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE, applet.Description.Id);

                    certService.Select();

                    var auth = new PasswordAuthentication(userPin);
                    certService.SelectAuthObject(TAuthType.User, auth);
                    certService.Authenticate();

                    return new TokenAdminSession(castedSession.Session, castedSession.TokenId, applet, certService);
                }
                catch (Exception ex)
                {
                    logger.Error("Error at OpenUserSession", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_OPEN_READ_SESSION, ex);
                }
            }
        }

        /// <summary>
        /// Works like the session-based overload but opens its own read session, under cr_locker,
        /// and uses the applet's generic IAppletAuth. An OperationCanceledException passes through
        /// unwrapped, so a caller can tell a cancellation from a failure; anything else becomes the
        /// open-session error.
        /// </summary>
        public ITokenSession OpenUserSession(string tokenId, string appletId, string userPin)
        {
            lock (cr_locker)
            {
                using (new DiagScope("JCC", "OpenUserSession", logger))
                {
                    try
                    {
                        CheckNullOrEmpty(tokenId, "TokenId");
                        CheckNullOrEmpty(appletId, "AppletId");
                        CheckNullOrEmpty(userPin, "Admin Pin");

                        var readSession = OpenReadSession(tokenId) as TokenSession;
                        if (readSession == null)
                            throw new Exception("Unknown session type");

                        var applet = GetApplet(GetSCardApplets(readSession.Session), appletId);

                        IAppletAuth certService = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;
                        if (certService == null)
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE, applet.Description.Id);

                        certService.Select();

                        var auth = new PasswordAuthentication(userPin);
                        certService.SelectAuthObject(TAuthType.User, auth);

                        certService.Authenticate();

                        return new TokenAdminSession(readSession, tokenId, applet, certService);
                    }
                    catch (OperationCanceledException ex)
                    {
                        logger.DebugFormat("Operation canceled by callback: {0}", ex.Message);
                        throw;
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Error at OpenUserSession", ex);
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_OPEN_READ_SESSION, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Same as OpenUserSession by id, but authenticates the Admin object with adminPin and
        /// wraps errors with the admin-session code.
        /// </summary>
        public ITokenSession OpenAdminSession(string tokenId, string appletId, string adminPin)
        {
            lock (cr_locker)
            {
                using (new DiagScope("JCC", "OpenAdminSession", logger))
                {
                    try
                    {
                        CheckNullOrEmpty(tokenId, "TokenId");
                        CheckNullOrEmpty(appletId, "AppletId");
                        CheckNullOrEmpty(adminPin, "Admin Pin");

                        var readSession = OpenReadSession(tokenId) as TokenSession;
                        if (readSession == null)
                            throw new Exception("Unknown session type");

                        var applets = GetSCardApplets(readSession.Session);
                        if (applets == null || !applets.Any())
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_APPLETS_FOUND);

                        var applet = GetApplet(applets, appletId);

                        IAppletAuth certService = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;
                        if (certService == null)
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE, applet.Description.Id);
                        certService.Select();

                        var auth = new PasswordAuthentication(adminPin);
                        certService.SelectAuthObject(TAuthType.Admin, auth);

                        certService.Authenticate();

                        return new TokenAdminSession(readSession, tokenId, applet, certService);
                    }
                    catch (OperationCanceledException ex)
                    {
                        logger.DebugFormat("Operation canceled by callback: {0}", ex.Message);
                        throw;
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Error at OpenAdminSession", ex);
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_OPEN_ADMIN_SESSION, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Admin login by challenge-response. The caller's GetResponse is stored first, the
        /// applet's challenge-response sequence gets ReceiveChallenge as its UI hook, and
        /// RunSequence drives the exchange. ReceiveChallenge passes each challenge to GetResponse.
        /// The handler is cleared in finally, and cr_locker keeps other calls from replacing it
        /// meanwhile. CAPIAdapterException and cancellation pass through unchanged.
        /// </summary>
        public ITokenSession OpenAdminSessionCR(string tokenId, string appletId, OnResponse GetResponse)
        {
            lock (cr_locker)
            {
                // Set before the null check below; if GetResponse is null, that check throws and
                // the finally block clears the field again.
                m_ResponseHandler = GetResponse;
                using (new DiagScope("JCC", "OpenAdminSessionCR", logger))
                {
                    try
                    {
                        CheckNullOrEmpty(tokenId, "TokenId");
                        CheckNullOrEmpty(appletId, "AppletId");
                        CheckNull(GetResponse, "GetResponse delegate");

                        var readSession = OpenReadSession(tokenId) as TokenSession;
                        if (readSession == null)
                            throw new Exception("Unknown session type");

                        var applets = GetSCardApplets(readSession.Session);
                        if (applets == null || !applets.Any())
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_APPLETS_FOUND);

                        var applet = GetApplet(applets, appletId);
                        var appletDescription = applet.Description;
                        var appletDisplayName = appletDescription.DisplayName(CultureInfo.CurrentUICulture);
                        IAppletAuth certService = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;
                        if (certService == null)
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE, appletDisplayName);
                        certService.Select();

                        // Takes the first authenticator whose sequence type is
                        // IChallengeResponseSequence; the explicit cast throws if that
                        // authenticator does not implement the interface.
                        var sequence = (IChallengeResponseSequence)certService.GetAuthenticators().FirstOrDefault(p => p.SequenceType() == typeof(IChallengeResponseSequence));
                        if (sequence == null)
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CR, appletDisplayName);

                        // Hooks ReceiveChallenge into the sequence, so RunSequence calls it to get
                        // each response.
                        sequence.ReceiveResponseUI(ReceiveChallenge);
                        try
                        {
                            sequence.RunSequence();
                        }
                        catch (Exception ex)
                        {
                            logger.Error("RunSequence failed", ex);
                            throw;
                        }

                        // The returned session keeps certService, which the PIN-change methods
                        // later use without a new login.
                        return new TokenAdminSession(readSession, tokenId, applet, certService);
                    }
                    catch (OperationCanceledException ex)
                    {
                        logger.DebugFormat("Operation canceled by callback: {0}", ex.Message);
                        throw;
                    }
                    catch (CAPIAdapterException) { throw; }
                    catch (Exception ex)
                    {
                        logger.Error("Error at OpenAdminSessionCR", ex);
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_OPEN_ADMIN_SESSION_CR, ex);
                    }
                    finally
                    {
                        m_ResponseHandler = null;
                    }
                }
            }
        }

        //=========================================================================

        public void ChangeAdminPin(ITokenSession session, string newAdminPin)
        {
            // Changes the admin PIN through the auth service held by a TokenAdminSession, which
            // comes from one of the session openers above. The change runs on that already
            // authenticated service, and no new login is made.
            using (new DiagScope("JCC", "ChangeAdminPin", logger))
            {
                try
                {
                    CheckNull(session, "Session");
                    CheckNull(newAdminPin, "New admin pin-code");

                    var castedSession = session as TokenAdminSession;
                    if (!(session is TokenAdminSession))
                        throw new Exception("Given session is not TokenAdminSession");

                    var auth = castedSession.AppletAuth;
                    if (auth == null)
                        throw new Exception("TokenAdminSession does not contain valid AppletAuth");

                    auth.ChangeAuthData(TAuthType.Admin, newAdminPin);
                }
                catch (Exception ex)
                {
                    logger.Error("Error at ChangeAdminPin", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CHANGE_ADMIN_PIN_FAILED, ex);
                }
            }
        }

        public void ChangeUserPin(ITokenSession session, string newUserPin)
        {
            // Same as ChangeAdminPin but for the user PIN, with its own error code.
            using (new DiagScope("JCC", "ChangeAdminPin", logger))
            {
                try
                {
                    CheckNull(session, "Session");
                    CheckNull(newUserPin, "New user pin-code");

                    var castedSession = session as TokenAdminSession;
                    if (!(session is TokenAdminSession))
                        throw new Exception("Given session is not TokenAdminSession");

                    var auth = castedSession.AppletAuth;
                    if (auth == null)
                        throw new Exception("TokenAdminSession does not contain valid AppletAuth");

                    auth.ChangeAuthData(TAuthType.User, newUserPin);
                }
                catch (Exception ex)
                {
                    logger.Error("Error at ChangeUserPin", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CHANGE_USER_PIN_FAILED, ex);
                }
            }
        }

        /// <summary>
        /// Finds the supported applet by id string ignoring case and requires it to declare a
        /// response generator. That generator type is then loaded by its assembly-qualified name.
        /// Passing true to Type.GetType makes a type that cannot be loaded throw instead of
        /// returning null.
        /// </summary>
        private Type GetGeneratorTypeByAppletId(string appletId)
        {
            var appletDescription = ((IAppletProvider)this.Config.TokenServices).SupportedApplets
                .FirstOrDefault(app => app.Id.ToString().Equals(appletId, StringComparison.InvariantCultureIgnoreCase));
            if (appletDescription == null)
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);
            if (appletDescription.ResponseGenerator == null)
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_SUPPORT_CR, appletDescription.DisplayName(CultureInfo.CurrentCulture));

            var typeStr = appletDescription.ResponseGenerator.AssemblyQualifiedName;
            logger.DebugFormat("Generator FQDN type of {0} applet is {1}", appletId, typeStr);
            if (string.IsNullOrEmpty(typeStr))
                throw new Exception("Generator type is empty or null");

            return Type.GetType(typeStr, true);
        }

        /// <summary>
        /// Checks that the user can log in. It opens a read session, logs in through
        /// DualFactorAuthenticaton and resets at once. Success means no exception is thrown; a
        /// failed login is wrapped as user-auth failed, and the using block disposes the session.
        /// </summary>
        public void CheckUserAuthentication(string tokenId, string appletId)
        {
            CheckNullOrEmpty(tokenId, "tokenId");
            CheckNullOrEmpty(appletId, "AppletId");
            using (new DiagScope("JCC", "CheckUserAuthentication", logger))
            {
                try
                {
                    using (var readSession = OpenReadSession(tokenId) as TokenSession)
                    {
                        if (readSession == null)
                            throw new Exception("Unknown session type");

                        var applets = GetSCardApplets(readSession.Session);
                        if (applets == null || !applets.Any())
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_APPLETS_FOUND);

                        var applet = GetApplet(applets, appletId);

                        IAppletAuth certService = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;
                        if (certService == null)
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE, applet.Description.Id);

                        certService.Select();

                        var auth = new PasswordAuthentication(new DualFactorAuthenticaton(Config, readSession.Session, tokenId, applet, GetAuthData).PerformAuthentication);
                        certService.SelectAuthObject(TAuthType.User, auth);
                        certService.Authenticate();
                        certService.AuthReset();
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Error at CheckUserAuthentication", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_USER_AUTH_FAILED, ex);
                }
            }
        }

        /// <summary>
        /// Writes a new label. It cuts the label to 32 UTF-8 bytes, selects the info service, logs
        /// in as user through DualFactorAuthenticaton, writes the label and resets authentication.
        /// For example, twenty 3-byte characters (60 bytes) become ten characters (30 bytes).
        /// </summary>
        public void SetLabel(string tokenId, string appletId, string newLabel)
        {
            using (new DiagScope("JCC", "SetLabel", logger))
            {
                try
                {
                    CheckNullOrEmpty(tokenId, "tokenId");
                    CheckNullOrEmpty(appletId, "AppletId");
                    CheckNullOrEmpty(newLabel, "NewLabel");

                    var readSession = OpenReadSession(tokenId) as TokenSession;
                    using (readSession)
                    {
                        if (readSession == null)
                            throw new Exception("Unknown session type");

                        var applets = GetSCardApplets(readSession.Session);
                        if (applets == null || !applets.Any())
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_APPLETS_FOUND);

                        var applet = GetApplet(applets, appletId);

                        IAppletAuth certService = GetAuthService(applet);
                        if (certService == null)
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE, applet.Description.Id);

                        var info = GetInfoService(applet);
                        info.Select();

                        // Truncation happens before the login, so a label that is too long is
                        // shortened silently rather than rejected.
                        var fixedNewLabel = TruncateStringByBytes(newLabel, cLabelEncoding, cMaxLabelSizeInBytes);

                        var auth = new PasswordAuthentication(new DualFactorAuthenticaton(Config, readSession.Session, tokenId, applet, GetAuthData).PerformAuthentication);
                        certService.SelectAuthObject(TAuthType.User, auth);
                        certService.Authenticate();
                        info.label(fixedNewLabel);
                        certService.AuthReset();
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Error at SetLabel", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SET_LABEL_ERROR, ex);
                }
            }
        }

        /// <summary>
        /// Logs in with the given user PIN, sets or clears the flag that makes the user change the
        /// PIN, then resets authentication. The generic IAppletInfo is used here, not
        /// GetInfoService.
        /// </summary>
        public void EnforceUserPinChange(string tokenId, string appletId, string userPin, bool enforceFlag)
        {
            using (new DiagScope("JCC", "EnforceUserPinChange", logger))
            {
                try
                {
                    CheckNullOrEmpty(tokenId, "tokenId");
                    CheckNullOrEmpty(appletId, "AppletId");
                    CheckNullOrEmpty(userPin, "UserPIN");

                    var readSession = OpenReadSession(tokenId) as TokenSession;
                    using (readSession)
                    {
                        if (readSession == null)
                            throw new Exception("Unknown session type");

                        var applets = GetSCardApplets(readSession.Session);
                        if (applets == null || !applets.Any())
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_APPLETS_FOUND);
                        var applet = GetApplet(applets, appletId);

                        IAppletAuth certService = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;
                        if (certService == null)
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE, applet.Description.Id);

                        IAppletInfo appInfo = applet.GetAppletService(typeof(IAppletInfo)) as IAppletInfo;
                        appInfo.Select();

                        var auth = new PasswordAuthentication(userPin);
                        certService.SelectAuthObject(TAuthType.User, auth);
                        certService.Authenticate();
                        appInfo.enforcePinChange(enforceFlag);
                        certService.AuthReset();
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Error at EnforceUserPinChange", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SET_ENFORCE_PIN_CHANGE_ERROR, ex);
                }
            }
        }

        #region IFileSystemService Members
        public ITokenFile[] EnumerateFiles(IPhysicalToken token)
        {
            // Returns an empty array whatever token is passed.
            return new ITokenFile[0];
        }

        #region old methods
        /// <summary>
        /// Finds, across all readers and applets, the applet whose info service reports a
        /// softwareId equal to serial, ignoring case. It returns a single root directory whose
        /// subtree is built recursively. The first match wins. If nothing matches, the
        /// applet-not-found error is thrown and then wrapped in the directory error.
        /// </summary>
        public ITokenDir[] EnumerateDirectories(string serial)
        {
            try
            {
                CheckNullOrEmpty(serial, "serial");
                var found = false;
                ITokenDir[] result = null;
                foreach (var reader in GetNonEmptyReaders().Select(r => r as Reader).Where(r => r != null))
                {
                    using (var rdrSession = reader.CreateSession(ReaderMode.Shared, CardProtocol.T0 | CardProtocol.T1))
                    {
                        foreach (var applet in GetSCardApplets(rdrSession))
                        {
                            var appletInfo = GetInfoService(applet);
                            if (appletInfo != null)
                            {
                                appletInfo.Select();
                                // softwareId is the value GetTokenApplets exposes as SerialNumber,
                                // so serial selects the applet by that value.
                                if (appletInfo.softwareId().Equals(serial, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    found = true;
                                    var fileService = applet.GetAppletService(typeof(IAppletFS)) as IAppletFS;
                                    // An empty path selects the applet's root. ReadAccess and
                                    // WriteAccess are cast between the library and public enums,
                                    // so both enums must use the same numbers.
                                    fileService.select(new ushort[] { });
                                    var info = fileService.info();
                                    var rootDir = new TokenDir
                                    {
                                        DisplayName = "Root",
                                        Name = "",
                                        Parent = null,
                                        ReadAccess = (TokenAuthType)info.ReadAccess(),
                                        WriteAccess = (TokenAuthType)info.WriteAccess()
                                    };
                                    // Passing null starts the recursion at the root path.
                                    rootDir.Childs = GetDirectories(fileService, null);

                                    return new ITokenDir[] { rootDir };
                                }
                            }
                        }
                    }
                }
                if (!found)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);

                return result;
            }
            catch (Exception ex)
            {
                logger.Error("Error enum directories", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_ENUM_DIRS_ERROR, ex);
            }
        }

        /// <summary>
        /// Finds the applet by serial as EnumerateDirectories does, then lists the files of the
        /// given directory, where an empty Name means the root. FileName is the numeric id, and
        /// DisplayName is "0x" plus hex, for example id 4097 gives "0x1001". Rights and size are
        /// read after selecting each file's full path. SEHException is logged with its hex error
        /// code.
        /// </summary>
        public ITokenFile[] EnumerateFiles(string serial, ITokenDir directory)
        {
            try
            {
                CheckNullOrEmpty(serial, "serial");
                CheckNull(directory, "directory");
                var found = false;
                var result = new List<ITokenFile>();
                foreach (var reader in GetNonEmptyReaders().Select(r => r as Reader).Where(r => r != null))
                {
                    using (var rdrSession = reader.CreateSession(ReaderMode.Shared, CardProtocol.T0 | CardProtocol.T1))
                    {
                        foreach (var applet in GetSCardApplets(rdrSession))
                        {
                            var appletInfo = GetInfoService(applet);
                            if (appletInfo != null)
                            {
                                appletInfo.Select();
                                if (appletInfo.softwareId().Equals(serial, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    found = true;
                                    var fileService = applet.GetAppletService(typeof(IAppletFS)) as IAppletFS;
                                    ushort[] nativeParent = !string.IsNullOrEmpty(directory.Name) ? GetNativePath(directory) : new ushort[] { };
                                    fileService.select(nativeParent);
                                    foreach (var fNat in fileService.list(TFileType.@file))
                                    {
                                        var file = new TokenFile();
                                        file.FileName = fNat.ToString();
                                        file.DisplayName = string.Format("0x{0}", fNat.ToString("X"));
                                        file.Dir = directory;
                                        // The full path is the parent path plus the file id.
                                        // Selecting it moves the service's current position, so
                                        // each iteration selects again from its own full path.
                                        var selectPath = nativeParent.Concat(new ushort[] { fNat });
                                        fileService.select(selectPath.ToArray());
                                        var info = fileService.info();
                                        file.ReadAccess = (TokenAuthType)info.ReadAccess();
                                        file.WriteAccess = (TokenAuthType)info.WriteAccess();
                                        file.Size = info.GetFileSize();
                                        result.Add(file);
                                    }
                                    return result.ToArray();
                                }
                            }
                        }
                    }
                }
                if (!found)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);

                return result.ToArray();
            }
            catch (SEHException seh)
            {
                logger.ErrorFormat("Error enum files. ErrorCode:0x{0}", seh.ErrorCode.ToString("X"));
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_ENUM_FILES_ERROR, seh);
            }
            catch (Exception ex)
            {
                logger.Error("Error enum files", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_ENUM_FILES_ERROR, ex);
            }
        }

        /// <summary>
        /// Finds the applet by serial, logs in when the file declares a read right, selects the
        /// file by path and reads file.Size bytes from offset 0. passwordCallback is called only
        /// when the library asks, with the file's read access type.
        /// </summary>
        public byte[] ReadFile(string serial, ITokenFile file, Func<TokenAuthType, string> passwordCallback)
        {
            try
            {
                CheckNullOrEmpty(serial, "serial");
                CheckNull(file, "file");
                var found = false;
                var result = new List<ITokenFile>();
                foreach (var reader in GetNonEmptyReaders().Select(r => r as Reader).Where(r => r != null))
                {
                    using (var rdrSession = reader.CreateSession(ReaderMode.Shared, CardProtocol.T0 | CardProtocol.T1))
                    {
                        foreach (var applet in GetSCardApplets(rdrSession))
                        {
                            var appletInfo = GetInfoService(applet);
                            if (appletInfo != null)
                            {
                                appletInfo.Select();
                                if (appletInfo.softwareId().Equals(serial, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    found = true;
                                    var fileService = applet.GetAppletService(typeof(IAppletFS)) as IAppletFS;
                                    var authService = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;

                                    if (file.ReadAccess != TokenAuthType.NotDefined)
                                    {
                                        // The public TokenAuthType is cast directly to TAuthType,
                                        // so the User and Admin values must match in both enums.
                                        authService.SelectAuthObject((TAuthType)file.ReadAccess,
                                             new PasswordAuthentication((info, function) => passwordCallback(file.ReadAccess)));

                                        authService.Authenticate();
                                    }

                                    ushort[] nativePath = GetNativePath(file);
                                    fileService.select(nativePath);

                                    // The buffer size comes from the caller's ITokenFile, such as
                                    // a Size read earlier by EnumerateFiles.
                                    var resultArray = new byte[file.Size];
                                    fileService.read(resultArray, 0);

                                    return resultArray;
                                }
                            }
                        }
                    }
                }
                if (!found)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);

                return null;
            }
            catch (SEHException seh)
            {
                logger.ErrorFormat("Error enum files. ErrorCode:0x{0}", seh.ErrorCode.ToString("X"));
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_READ_FILE_ERROR, seh);
            }
            catch (Exception ex)
            {
                logger.Error("Error read file", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_READ_FILE_ERROR, ex);
            }
        }

        /// <summary>
        /// Selects the parent, logs in with the parent's write right if it has one, and creates a
        /// directory whose id is dirName parsed as a decimal UInt16. Only the parent's right
        /// decides the login here, unlike CreateFile, where the new item's write right also counts.
        /// </summary>
        public void CreateDirectory(string serial, ITokenDir parentDir, string dirName, TokenAuthType readAccess, TokenAuthType writeAccess, Func<TokenAuthType, string> passwordCallback)
        {
            try
            {
                CheckNullOrEmpty(serial, "serial");
                CheckNull(parentDir, "parentDir");
                CheckNullOrEmpty(dirName, "dirName");
                var found = false;
                var result = new List<ITokenFile>();
                foreach (var reader in GetNonEmptyReaders().Select(r => r as Reader).Where(r => r != null))
                {
                    using (var rdrSession = reader.CreateSession(ReaderMode.Shared, CardProtocol.T0 | CardProtocol.T1))
                    {
                        foreach (var applet in GetSCardApplets(rdrSession))
                        {
                            var appletInfo = GetInfoService(applet);
                            if (appletInfo != null)
                            {
                                appletInfo.Select();
                                if (appletInfo.softwareId().Equals(serial, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    found = true;
                                    var fileService = applet.GetAppletService(typeof(IAppletFS)) as IAppletFS;
                                    ushort[] nativeParent = !string.IsNullOrEmpty(parentDir.Name) ? GetNativePath(parentDir) : new ushort[] { };
                                    fileService.select(nativeParent);

                                    var authService = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;

                                    #region auth service logic
                                    // parentDir has passed CheckNull, so the level is just the
                                    // parent's write right, or NotDefined for no login.
                                    var parentWriteAccess = (parentDir != null && parentDir.WriteAccess != TokenAuthType.NotDefined)
                                        ? parentDir.WriteAccess : TokenAuthType.NotDefined;

                                    TokenAuthType resultAuth = parentWriteAccess;

                                    if (resultAuth != TokenAuthType.NotDefined)
                                    {
                                        authService.SelectAuthObject((TAuthType)resultAuth,
                                             new PasswordAuthentication((info, function) => passwordCallback(resultAuth)));

                                        authService.Authenticate();
                                    }
                                    #endregion

                                    // A directory is created with size 0 and the requested read
                                    // and write rights.
                                    var nativeInfo = new CAppFileInfo(
                                         TFileType.dir, 0,
                                         (TAuthType)readAccess,
                                         (TAuthType)writeAccess);

                                    fileService.create(UInt16.Parse(dirName), nativeInfo);
                                    return;
                                }
                            }
                        }
                    }
                }
                if (!found)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);
            }
            catch (SEHException seh)
            {
                logger.ErrorFormat("Error create directory. ErrorCode:0x{0}", seh.ErrorCode.ToString("X"));
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CREATE_DIR_ERROR, seh);
            }
            catch (Exception ex)
            {
                logger.Error("Error create directory", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CREATE_DIR_ERROR, ex);
            }
        }

        /// <summary>
        /// Selects the parent and logs in at the higher of the parent's and the new file's write
        /// rights. It then creates the file with its content length, selects it and writes the
        /// content from offset 0. The id is fileName parsed as a decimal UInt16, so "70000" throws.
        /// </summary>
        public void CreateFile(string serial, ITokenDir parentDir, string fileName, byte[] fileContent, TokenAuthType readAccess, TokenAuthType writeAccess, Func<TokenAuthType, string> passwordCallback)
        {
            try
            {
                CheckNullOrEmpty(serial, "serial");
                CheckNull(parentDir, "parentDir");
                CheckNullOrEmpty(fileName, "fileName");
                CheckNull(fileContent, "fileContent");
                var found = false;
                var result = new List<ITokenFile>();
                foreach (var reader in GetNonEmptyReaders().Select(r => r as Reader).Where(r => r != null))
                {
                    using (var rdrSession = reader.CreateSession(ReaderMode.Shared, CardProtocol.T0 | CardProtocol.T1))
                    {
                        foreach (var applet in GetSCardApplets(rdrSession))
                        {
                            var appletInfo = GetInfoService(applet);
                            if (appletInfo != null)
                            {
                                appletInfo.Select();
                                if (appletInfo.softwareId().Equals(serial, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    found = true;
                                    var fileService = applet.GetAppletService(typeof(IAppletFS)) as IAppletFS;
                                    ushort[] nativeParent = !string.IsNullOrEmpty(parentDir.Name) ? GetNativePath(parentDir) : new ushort[] { };
                                    fileService.select(nativeParent);

                                    var authService = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;

                                    #region auth service logic
                                    var parentWriteAccess = (parentDir != null)
                                        ? parentDir.WriteAccess : TokenAuthType.NotDefined;

                                    var currentReadAccess = readAccess;
                                    var currentWriteAccess = writeAccess;

                                    TokenAuthType resultAuth = TokenAuthType.NotDefined;
                                    // Admin outranks User, which outranks None. Either the
                                    // parent's or the item's write right can raise the level, for
                                    // example parent User and file Admin gives Admin. The auth
                                    // object of that level is selected, and the callback is asked
                                    // for its password.
                                    if (parentWriteAccess == TokenAuthType.Admin || currentWriteAccess == TokenAuthType.Admin)
                                        resultAuth = TokenAuthType.Admin;
                                    else if (parentWriteAccess == TokenAuthType.User || currentWriteAccess == TokenAuthType.User)
                                        resultAuth = TokenAuthType.User;
                                    else
                                        resultAuth = TokenAuthType.NotDefined;

                                    if (resultAuth != TokenAuthType.NotDefined)
                                    {
                                        authService.SelectAuthObject((TAuthType)resultAuth,
                                             new PasswordAuthentication((info, function) => passwordCallback(resultAuth)));

                                        authService.Authenticate();
                                    }
                                    #endregion

                                    var nativeInfo = new CAppFileInfo(
                                         TFileType.@file, fileContent.Length,
                                         (TAuthType)readAccess,
                                         (TAuthType)writeAccess);

                                    // UInt16.Parse accepts decimal 0 to 65535; anything else
                                    // throws and becomes the create-file error.
                                    var id = UInt16.Parse(fileName);
                                    fileService.create(id, nativeInfo);

                                    var newNative = nativeParent.Concat(new ushort[] { id }).ToArray();
                                    fileService.select(newNative);

                                    // The write comes after creating and selecting the new path,
                                    // so the data lands in the new file.
                                    fileService.write(fileContent, 0);
                                    return;
                                }
                            }
                        }
                    }
                }
                if (!found)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);
            }
            catch (SEHException seh)
            {
                logger.ErrorFormat("Error create file. ErrorCode:0x{0}", seh.ErrorCode.ToString("X"));
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CREATE_FILE_ERROR, seh);
            }
            catch (Exception ex)
            {
                logger.Error("Error create file", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CREATE_FILE_ERROR, ex);
            }
        }

        /// <summary>
        /// Selects the file, logs in at the higher of the directory's and the file's write rights,
        /// and removes the current selection. A file whose Dir is null uses only its own right.
        /// </summary>
        public void DeleteFile(string serial, ITokenFile file, Func<TokenAuthType, string> passwordCallback)
        {
            try
            {
                CheckNullOrEmpty(serial, "serial");
                CheckNull(file, "file");
                var found = false;
                var result = new List<ITokenFile>();
                foreach (var reader in GetNonEmptyReaders().Select(r => r as Reader).Where(r => r != null))
                {
                    using (var rdrSession = reader.CreateSession(ReaderMode.Shared, CardProtocol.T0 | CardProtocol.T1))
                    {
                        foreach (var applet in GetSCardApplets(rdrSession))
                        {
                            var appletInfo = GetInfoService(applet);
                            if (appletInfo != null)
                            {
                                appletInfo.Select();
                                if (appletInfo.softwareId().Equals(serial, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    found = true;
                                    var fileService = applet.GetAppletService(typeof(IAppletFS)) as IAppletFS;
                                    ushort[] nativePath = GetNativePath(file);
                                    fileService.select(nativePath);

                                    var authService = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;

                                    #region auth service logic
                                    var parentWriteAccess = (file.Dir != null)
                                        ? file.Dir.WriteAccess : TokenAuthType.NotDefined;

                                    var currentWriteAccess = file.WriteAccess;

                                    TokenAuthType resultAuth = TokenAuthType.NotDefined;
                                    if (parentWriteAccess == TokenAuthType.Admin || currentWriteAccess == TokenAuthType.Admin)
                                        resultAuth = TokenAuthType.Admin;
                                    else if (parentWriteAccess == TokenAuthType.User || currentWriteAccess == TokenAuthType.User)
                                        resultAuth = TokenAuthType.User;
                                    else
                                        resultAuth = TokenAuthType.NotDefined;

                                    if (resultAuth != TokenAuthType.NotDefined)
                                    {
                                        authService.SelectAuthObject((TAuthType)resultAuth,
                                             new PasswordAuthentication((info, function) => passwordCallback(resultAuth)));

                                        authService.Authenticate();
                                    }
                                    #endregion

                                    // remove acts on the current selection, which is why the file
                                    // was selected first.
                                    fileService.remove();
                                    return;
                                }
                            }
                        }
                    }
                }
                if (!found)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);
            }
            catch (SEHException seh)
            {
                logger.ErrorFormat("Error delete file. ErrorCode:0x{0}", seh.ErrorCode.ToString("X"));
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_FILE_ERROR, seh);
            }
            catch (Exception ex)
            {
                logger.Error("Error delete file", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_FILE_ERROR, ex);
            }
        }

        /// <summary>
        /// Same as DeleteFile but for a directory, with the parent directory's write right as the
        /// other input; a directory without a Parent uses only its own right.
        /// </summary>
        public void DeleteDirectory(string serial, ITokenDir dir, Func<TokenAuthType, string> passwordCallback)
        {
            try
            {
                CheckNullOrEmpty(serial, "serial");
                CheckNull(dir, "dir");
                var found = false;
                var result = new List<ITokenFile>();
                foreach (var reader in GetNonEmptyReaders().Select(r => r as Reader).Where(r => r != null))
                {
                    using (var rdrSession = reader.CreateSession(ReaderMode.Shared, CardProtocol.T0 | CardProtocol.T1))
                    {
                        foreach (var applet in GetSCardApplets(rdrSession))
                        {
                            var appletInfo = GetInfoService(applet);
                            if (appletInfo != null)
                            {
                                appletInfo.Select();
                                if (appletInfo.softwareId().Equals(serial, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    found = true;
                                    var fileService = applet.GetAppletService(typeof(IAppletFS)) as IAppletFS;
                                    ushort[] nativePath = GetNativePath(dir);
                                    fileService.select(nativePath);

                                    var authService = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;

                                    #region auth service logic
                                    var parentWriteAccess = (dir.Parent != null)
                                        ? dir.Parent.WriteAccess : TokenAuthType.NotDefined;

                                    var currentWriteAccess = dir.WriteAccess;

                                    TokenAuthType resultAuth = TokenAuthType.NotDefined;
                                    // The same ranking as in CreateFile: Admin wins over User, and
                                    // User wins over NotDefined, which means no login.
                                    if (parentWriteAccess == TokenAuthType.Admin || currentWriteAccess == TokenAuthType.Admin)
                                        resultAuth = TokenAuthType.Admin;
                                    else if (parentWriteAccess == TokenAuthType.User || currentWriteAccess == TokenAuthType.User)
                                        resultAuth = TokenAuthType.User;
                                    else
                                        resultAuth = TokenAuthType.NotDefined;

                                    if (resultAuth != TokenAuthType.NotDefined)
                                    {
                                        authService.SelectAuthObject((TAuthType)resultAuth,
                                             new PasswordAuthentication((info, function) => passwordCallback(resultAuth)));

                                        authService.Authenticate();
                                    }
                                    #endregion

                                    // Removes the directory selected above by its full native
                                    // path.
                                    fileService.remove();
                                    return;
                                }
                            }
                        }
                    }
                }
                if (!found)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);
            }
            catch (SEHException seh)
            {
                logger.ErrorFormat("Error delete directory. ErrorCode:0x{0}", seh.ErrorCode.ToString("X"));
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_DIR_ERROR, seh);
            }
            catch (Exception ex)
            {
                logger.Error("Error delete directory", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_DIR_ERROR, ex);
            }
        }
        #endregion

        /// <summary>
        /// Builds the numeric path from the root down by recursing through Parent; an empty name
        /// (the root) adds nothing. For example, root "" then child "10" then child "3" gives [10,
        /// 3].
        /// </summary>
        private ushort[] GetNativePath(ITokenDir dir)
        {
            var listOfNumber = new List<ushort>();
            if (dir.Parent != null)
                listOfNumber.AddRange(GetNativePath(dir.Parent));

            if (!string.IsNullOrEmpty(dir.Name))
                listOfNumber.Add(Convert.ToUInt16(dir.Name));

            return listOfNumber.ToArray();
        }

        /// <summary>
        /// Directory path plus the file's own id. File "5" in directory [10] gives [10, 5], and a
        /// file in the root gives [5].
        /// </summary>
        private ushort[] GetNativePath(ITokenFile file)
        {
            var listOfNumber = new List<ushort>();
            if (file.Dir != null && !string.IsNullOrEmpty(file.Dir.Name))
                listOfNumber.AddRange(GetNativePath(file.Dir));

            listOfNumber.Add(Convert.ToUInt16(file.FileName));

            return listOfNumber.ToArray();
        }

        /// <summary>
        /// Depth-first walk: lists the subdirectories of a path, selects each to read its rights,
        /// then recurses into it. Each call selects its own path again, so after return the current
        /// selection is the last visited directory.
        /// </summary>
        private ITokenDir[] GetDirectories(IAppletFS fileService, ITokenDir dir)
        {
            ushort[] nativePath = null;
            if (dir == null)
                nativePath = new ushort[] { };
            else
                nativePath = GetNativePath(dir);

            fileService.select(nativePath);
            var nativeSubDirs = fileService.list(TFileType.dir);
            var result = new List<ITokenDir>();

            foreach (var subDir in nativeSubDirs)
            {
                var nativeSubDirPath = nativePath.Concat(new ushort[] { subDir }).ToArray();
                fileService.select(nativeSubDirPath);
                var nativeInfo = fileService.info();
                var tokenDir = new TokenDir
                {
                    Parent = dir,
                    Name = subDir.ToString(),
                    DisplayName = String.Format("0x{0}", subDir.ToString("X")),
                    ReadAccess = (TokenAuthType)nativeInfo.ReadAccess(),
                    WriteAccess = (TokenAuthType)nativeInfo.WriteAccess()
                };
                tokenDir.Childs = GetDirectories(fileService, tokenDir).ToArray();
                result.Add(tokenDir);
            }
            return result.ToArray();
        }

        #region new declared
        public ITokenFile CreateFile(IPhysicalToken token, string fileName, byte[] fileContent)
        {
            // Throws NotSupportedException for every call.
            throw new NotSupportedException();
        }

        public void DeleteFile(IPhysicalToken token, ITokenFile file)
        {
            // Throws NotSupportedException for every call.
            throw new NotSupportedException();
        }

        #endregion

        #endregion

        /// <summary>
        /// Converts each algorithm OID configured for the applet and provider into AlgTypeEnum,
        /// keeping the configured order.
        /// </summary>
        public AlgTypeEnum[] GetAppletProviderAlgs(Guid appletId, string provName)
        {
            var algList = new List<AlgTypeEnum>();
            foreach (var alg in this.Config.GetAppletProviderAlgorithms(appletId, provName))
                algList.Add(CryptoService.OidToAlgType(alg));
            return algList.ToArray();
        }

        //======================================================================
        private class ConnectedTokenInfo
        {
            /// <summary>
            /// Cache entry: the token id as read when it was cached, plus the model used to read it
            /// again. The private setters keep an entry unchanged; the cache replaces the entry
            /// instead of editing it.
            /// </summary>
            public string Id { get; private set; }

            public Aladdin.CAPI.ITokenModel Model { get; private set; }

            public ConnectedTokenInfo(string id, Aladdin.CAPI.ITokenModel model)
            {
                this.Id = id;
                this.Model = model;
            }

            public override string ToString()
            {
                return $"{this.Model.Name()}:{this.Id}";
            }
        }

        /// <summary>
        /// Result of identification: the model together with its freshly read unique data. ToString
        /// prints the model name and token id.
        /// </summary>
        public class ConnectedToken
        {
            public ITokenUniqueData Id { get; private set; }

            public Aladdin.CAPI.ITokenModel Model { get; private set; }

            public ConnectedToken(Aladdin.CAPI.ITokenModel model, ITokenUniqueData id)
            {
                this.Id = id;
                this.Model = model;
            }

            public override string ToString()
            {
                return $"{this.Model.Name()}:{this.Id.TokenID()}";
            }
        }

        /// <summary>
        /// Action run by ExecuteSecurLogonAction with the selected logon service and the applet it
        /// belongs to.
        /// </summary>
        protected delegate void SecurLogonAction(ISlAuthenticatorsService manager, IApplet applet);

        //======================================================================
        private Common.Tokens.TokenType GetTokenType(Aladdin.CAPI.TokenType nativeTokenType)
        {
            // Maps library device types one to one onto public token types; any value not listed
            // becomes Unknown instead of throwing.
            switch (nativeTokenType)
            {
                case Aladdin.CAPI.TokenType.RuTokenS: return Common.Tokens.TokenType.RuTokenS;
                case Aladdin.CAPI.TokenType.RuTokenECP: return Common.Tokens.TokenType.RuTokenECP;
                case Aladdin.CAPI.TokenType.ESMARTGOST: return Common.Tokens.TokenType.ESMARTGOST;
                case Aladdin.CAPI.TokenType.Unknown: return Common.Tokens.TokenType.Unknown;
                case Aladdin.CAPI.TokenType.CardOS: return Common.Tokens.TokenType.CardOS;
                case Aladdin.CAPI.TokenType.JavaToken: return Common.Tokens.TokenType.JavaToken;
                case Aladdin.CAPI.TokenType.Virtual: return Common.Tokens.TokenType.Virtual;
                case Aladdin.CAPI.TokenType.Other: return Common.Tokens.TokenType.Other;
                case Aladdin.CAPI.TokenType.DORSARIO: return Common.Tokens.TokenType.DORSARIO;
                case Aladdin.CAPI.TokenType.RuTokenLITE: return Common.Tokens.TokenType.RuTokenLite;
                default: return Common.Tokens.TokenType.Unknown;
            }
        }

        /// <summary>
        /// Returns a short internal name for a known applet id, compared ignoring case. Ids outside
        /// the fixed list fall back to the configuration, where Guid.Parse throws for a string that
        /// is not a Guid. An id found in neither place throws.
        /// </summary>
        private string GetAppletInternalName(string appletId)
        {
            CheckNullOrEmpty(appletId, "appletId");

            if (appletId.Equals("4376D672-750E-4EE0-89C3-41EE2F58E296", StringComparison.InvariantCultureIgnoreCase))
                return "PRO CardOS";
            if (appletId.Equals("DDF0C439-B4DB-4FE3-A876-D62474FC2C7B", StringComparison.InvariantCultureIgnoreCase))
                return "PRO Java";
            if (appletId.Equals("DBBF8885-DBD3-416E-A112-39108869BF0E", StringComparison.InvariantCultureIgnoreCase))
                return "Cryptotoken";
            if (appletId.Equals("68AC9EA6-C32E-4654-9AD0-751863B3D56B", StringComparison.InvariantCultureIgnoreCase))
                return "DataStore";

            if (appletId.Equals("7F258209-7691-4B2C-A5E9-33CFCAE47023", StringComparison.InvariantCultureIgnoreCase))
                return "LASER";
            if (appletId.Equals("097FF50A-0335-4863-A81F-2E1C497EACF3", StringComparison.InvariantCultureIgnoreCase))
                return "LASERBIO";
            if (appletId.Equals("8E4756BC-6878-4595-9A0A-FA068EBFF56E", StringComparison.InvariantCultureIgnoreCase))
                return "RuToken";
            if (appletId.Equals("62FCB7BC-C125-4488-B409-0F21D18848C6", StringComparison.InvariantCultureIgnoreCase))
                return "RuToken ECP";
            if (appletId.Equals("B67A32DD-C420-499C-AE83-27F37275E3D4", StringComparison.InvariantCultureIgnoreCase))
                return "RuToken Lite";
            if (appletId.Equals("40BAE017-D859-43AA-95D9-8D7D77A03EEF", StringComparison.InvariantCultureIgnoreCase))
                return "FKC";
            if (appletId.Equals("F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD", StringComparison.InvariantCultureIgnoreCase))
                return "Cryptotoken 2";
            if (appletId.Equals("4D181CB8-35A4-4A6B-862A-58B836E67D5C", StringComparison.InvariantCultureIgnoreCase))
                return "SF";

            if (appletId.Equals("60CE6BFD-A1C9-4E34-9371-685829032FEF", StringComparison.InvariantCultureIgnoreCase))
                return "DORSARIO";
            if (appletId.Equals("8EC14068-2CA0-4F6B-8302-48E5D2E01D0E", StringComparison.InvariantCultureIgnoreCase))
                return "DORSARIO GOST";
            if (appletId.Equals("1245AAFB-1859-56A1-34D9-1D7D77AAAEEA", StringComparison.InvariantCultureIgnoreCase))
                return "LocalStore";

            if (appletId.Equals("F6ACEBDC-8613-4B31-ACFF-E77B555F120A", StringComparison.InvariantCultureIgnoreCase))
                return "JcReader";
            
            //Fool-proof - try to found by GUID
            var applet = Config.GetAppletConfig(Guid.Parse(appletId));
            if (applet != null)
                return applet.Name;

            throw new Exception($"Unsupported appletId: '{appletId}'");
        }

        /// <summary>
        /// Hook that the challenge-response sequence calls during RunSequence. It finds the entry
        /// named "challenge", passes its value to the handler set by OpenAdminSessionCR and appends
        /// a "response" entry to the same list, which is how the answer reaches the sequence. It
        /// throws when the handler, the list, the challenge or the response is missing.
        /// </summary>
        void ReceiveChallenge(List<INamedData> exchangeData)
        {
            CheckNull(m_ResponseHandler, "ResponseHandler");
            CheckNull(exchangeData, "exchangeData");
            var challengeData = exchangeData.FirstOrDefault(e => e != null && e.Name() == "challenge");
            if (challengeData == null)
                throw new Exception("'challenge' named data is not found in exchangeData");
            var challenge = challengeData.Value();
            logger.DebugFormat("Challenge: {0}", challenge);
            var response = m_ResponseHandler(challenge);
            logger.DebugFormat("Response: {0}", response);
            CheckNull(response, "response");
            exchangeData.Add(new CIdentityData("response", response));
        }

        #region Label methods

        //Truncate label by bytes size of label, original label may contains spaces, for example:
        //Test\r\nteststse\r\ntestsets\r\ntestetset\r\nteststes or
        //Laser \U0001f63bসঁ০ CryptoToken2[ \ud83c\udde6] Test \ud83c\udfc1日本 Message\r\nteststse\r\ntestsets\r\ntestetset\r\nteststes (second without spaces)
        private byte[] TruncateStringByBytes(string source, Encoding bytesEncoding, int bytesArraySize)
        {
            // Removes one UTF-16 code unit at a time from the end and encodes again until the byte
            // count fits, then returns the bytes, not the string. For example, "abcdé" is 6 bytes
            // with limit 5, so é is dropped, leaving "abcd" at 4 bytes.
            var bytes = bytesEncoding.GetBytes(source);
            logger.DebugFormat("Bytes array size:'{0}'", bytes.Length);

            var result = source;
            while (bytes.Length > bytesArraySize)
            {
                result = result.Substring(0, result.Length - 1);
                bytes = bytesEncoding.GetBytes(result);
            }
            logger.DebugFormat("New bytes array size:'{0}', value:'{1}'", bytes.Length, result);
            return bytes;
        }

        #endregion

        /// <summary>
        /// Generic form of ChangeAdminPin and ChangeUserPin. The public auth type is cast to the
        /// library's TAuthType, so the two enums must use the same numbers.
        /// </summary>
        public void ChangePin(ITokenSession session, TokenAuthTypeExt tokenAuthType, string newPin)
        {
            using (new DiagScope("JCC", "ChangePin", logger))
            {
                try
                {
                    CheckNull(session, "Session");
                    CheckNull(newPin, "New pin-code");

                    var castedSession = session as TokenAdminSession;
                    if (!(session is TokenAdminSession))
                        throw new Exception("Given session is not TokenAdminSession");

                    var auth = castedSession.AppletAuth;
                    if (auth == null)
                        throw new Exception("TokenAdminSession does not contain valid AppletAuth");

                    auth.ChangeAuthData((TAuthType)tokenAuthType, newPin);
                }
                catch (Exception ex)
                {
                    logger.Error("Error at ChangePin", ex);
                    throw new CAPIAdapterException(CAPIAdapterExceptionExt.E_EAP_CAPI_CHANGE_PIN_FAILED, ex);
                }
            }
        }

        /// <summary>
        /// Same checks as ChangePin, but calls SetPin on the auth service, which takes the PIN
        /// before the type.
        /// </summary>
        public void SetPin(ITokenSession session, TokenAuthTypeExt tokenAuthType, string newPin)
        {
            using (new DiagScope("JCC", "SetPin", logger))
            {
                try
                {
                    CheckNull(session, "Session");
                    CheckNull(newPin, "New pin-code");

                    var castedSession = session as TokenAdminSession;
                    if (!(session is TokenAdminSession))
                        throw new Exception("Given session is not TokenAdminSession");

                    var auth = castedSession.AppletAuth;
                    if (auth == null)
                        throw new Exception("TokenAdminSession does not contain valid AppletAuth");

                    auth.SetPin(newPin, (TAuthType)tokenAuthType);
                }
                catch (Exception ex)
                {
                    logger.Error("Error at SetPin", ex);
                    throw new CAPIAdapterException(CAPIAdapterExceptionExt.E_EAP_CAPI_SET_PIN_FAILED, ex);
                }
            }
        }

        /// <summary>
        /// Selects both the user PIN and the digital-sign PIN objects on the existing session's
        /// applet and authenticates once. When PKCS#11 reports an incorrect PIN, authentication is
        /// reset before the error is rethrown; other errors leave the state unchanged. The returned
        /// TokenAdminSession shares the reader session.
        /// </summary>
        public ITokenSession OpenDigitalSignSession(ITokenSession session, string userPin, string dsPin)
        {
            IAppletAuth certService = null;
            try
            {
                CheckNullOrEmpty(userPin, "User Pin");
                CheckNullOrEmpty(dsPin, "Digital Sign Pin");

                var castedSession = session as TokenSession;
                if (castedSession == null)
                    throw new Exception("Unknown session type");

                var applet = castedSession.Applet;
                certService = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;
                if (certService == null)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE, applet.Description.Id);

                // Both PIN objects are selected before the single Authenticate call.
                certService.SelectAuthObject(TAuthType.User, new PasswordAuthentication(userPin));
                certService.SelectAuthObject(TAuthType.DSPIN, new PasswordAuthentication(dsPin));
                certService.Authenticate();

                return new TokenAdminSession(castedSession.Session, castedSession.TokenId, applet, certService); ;
            }
            catch (PKCS11Exception pEx)
            {
                logger.Error("Error at OpenDigitalSignSession", pEx);

                if (pEx.ErrorCode == PKCS11.CKR_PIN_INCORRECT && certService != null)
                    certService.AuthReset();

                logger.Error("Error at OpenDigitalSignSession", pEx);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_OPEN_READ_SESSION, pEx);
            }
            catch (Exception ex)
            {
                logger.Error("Error at OpenDigitalSignSession", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_OPEN_READ_SESSION, ex);
            }
        }

        /// <summary>
        /// Variant that works by id: it opens its own read session under cr_locker and follows the
        /// same reset-on-incorrect-PIN rule; a cancellation passes through unwrapped.
        /// </summary>
        public ITokenSession OpenDigitalSignSession(string tokenId, string appletId, string userPin, string dsPin)
        {
            lock (cr_locker)
            {
                IAppletAuth certService = null;
                try
                {
                    CheckNullOrEmpty(tokenId, "TokenId");
                    CheckNullOrEmpty(appletId, "AppletId");
                    CheckNullOrEmpty(userPin, "User Pin");
                    CheckNullOrEmpty(dsPin, "Digital Sign Pin");

                    var readSession = OpenReadSession(tokenId) as TokenSession;
                    if (readSession == null)
                        throw new Exception("Unknown session type");
                    
                    var applets = GetSCardApplets(readSession.Session);
                    if (applets == null || !applets.Any())
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_APPLETS_FOUND);
                    var applet = GetApplet(applets, appletId);

                    certService = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;
                    if (certService == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE, applet.Description.Id);

                    var authUser = new PasswordAuthentication(userPin);
                    certService.SelectAuthObject(TAuthType.User, authUser);
                    var authDigitalSing = new PasswordAuthentication(dsPin);
                    certService.SelectAuthObject(TAuthType.DSPIN, authDigitalSing);
                    certService.Authenticate();

                    return new TokenAdminSession(readSession, tokenId, applet, certService); ;
                }
                catch (OperationCanceledException ex)
                {
                    logger.DebugFormat("Operation canceled by callback: {0}", ex.Message);
                    throw;
                }
                catch (PKCS11Exception pEx)
                {
                    logger.Error("Error at OpenDigitalSignSession", pEx);

                    if (pEx.ErrorCode == PKCS11.CKR_PIN_INCORRECT && certService != null)
                        certService.AuthReset();

                    logger.Error("Error at OpenDigitalSignSession", pEx);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_OPEN_READ_SESSION, pEx);
                }
                catch (Exception ex)
                {
                    logger.Error("Error at OpenDigitalSignSession", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_OPEN_READ_SESSION, ex);
                }
            }
        }

        /// <summary>
        /// Authenticates the given auth type with authValue. The cast requires TokenAuthTypeExt
        /// values to match TAuthType. Like the other login methods, it runs under cr_locker.
        /// </summary>
        public ITokenSession OpenSession(string tokenId, string appletId, TokenAuthTypeExt authType, string authValue)
        {
            lock(cr_locker)
            {
                IAppletAuth certService = null;
                using (new DiagScope("JCC", "OpenSession", logger))
                {
                    try
                    {
                        CheckNullOrEmpty(tokenId, "TokenId");
                        CheckNullOrEmpty(appletId, "AppletId");
                        CheckNullOrEmpty(authValue, "Authenticator value");

                        var readSession = OpenReadSession(tokenId) as TokenSession;
                        if (readSession == null)
                            throw new Exception("Unknown session type");

                        var applets = GetSCardApplets(readSession.Session);
                        if (applets == null || !applets.Any())
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_APPLETS_FOUND);

                        var applet = GetApplet(applets, appletId);

                        certService = applet.GetAppletService(typeof(IAppletAuth)) as IAppletAuth;
                        if (certService == null)
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_DOESNT_HAVE_AUTH_SERVICE, applet.Description.Id);

                        var auth = new PasswordAuthentication(authValue);
                        certService.SelectAuthObject((TAuthType)authType, auth);

                        certService.Authenticate();

                        return new TokenAdminSession(readSession, tokenId, applet, certService);
                    }
                    catch (OperationCanceledException ex)
                    {
                        logger.DebugFormat("Operation canceled by callback: {0}", ex.Message);
                        throw;
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Error at OpenDigitalSignSession", ex);
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_OPEN_READ_SESSION, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the journal by T, checking in order. If T is EventSecureLog or a base of it, a
        /// SecureJournal is returned; otherwise, if T is EventNsdLog or a base of it, an
        /// NsdJournal; anything else throws NotSupportedException. A T that is a base of both types
        /// gets SecureJournal, because that test comes first.
        /// </summary>
        public IAuditJournal<T> CreateAuditJournal<T>(TokenAdminSession session) where T: EventBase
        {
            if (typeof(T).IsAssignableFrom(typeof(EventSecureLog)))
            {
                return (IAuditJournal<T>)(object)new SecureJournal(session, Config);
            }
            if (typeof(T).IsAssignableFrom(typeof(EventNsdLog)))
            {
                return (IAuditJournal<T>)(object)new NsdJournal(session, Config);
            }
            throw new NotSupportedException();
        }
    }
}
