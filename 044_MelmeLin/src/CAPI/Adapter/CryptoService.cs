/*
 * Connects token operations to the CAPI provider library: it chooses an authentication mechanism
 * for each reader and provider, lists certificates held in key containers, opens a container for a
 * callback, and issues a self-signed authenticator certificate. Most operations take the same
 * path. They find the non-empty reader whose name matches the token, resolve the provider by name
 * from Config and get that provider's store for the reader. They then build the container name
 * with MakeContainerName and open or create the container with the Authentication returned by
 * GetAuthMechanism. PIN prompts reach the host through OnAuthRequired, and most failures are
 * rethrown wrapped in CAPIAdapterException or StsTokenAuthenticationException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Aladdin.CAPI;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Tokens.Authentication;
using MelmeLin.Common.Crypto;

using MelmeLin.Common;
using SYRERIX.Common.Tracing;
using log4net;
using SYRERIX.Common;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.CAPI.CSP;
using Aladdin.Math;
using MelmeLin.CAPI.Adapter.LocalStore;

using IProvider = Aladdin.CAPI.IProvider;
using IReader = Aladdin.CAPI.IReader;
using KeyUsage = Aladdin.CAPI.KeyUsage;
using ProviderStore = Aladdin.CAPI.ProviderStore;
using Container = Aladdin.CAPI.Container;
using Certificate = Aladdin.CAPI.Certificate;
using Helpers = MelmeLin.Common.Helpers;

namespace MelmeLin.CAPI.Adapter
{
    [Trace]
    public partial class CryptoService : ServiceBase, ICryptoServiceExt
    {
        /// <summary>
        /// Provider names, compared against provider Name strings. In the code below, only
        /// cObmelorASEProvider and cMsBaseSmartCardProvider are tested, and those two decide
        /// whether GetAuthMechanism probes the card's applets.
        /// </summary>
        public const string cMsBaseSmartCardProvider = "Microsoft Base Smart Card Crypto Provider";
        public const string cMsEnhancedRsaProvider = "Microsoft Enhanced RSA and AES Cryptographic Provider";
        public const string cETokenBaseProvider = "eToken Base Cryptographic Provider";
        public const string cObmelorASEProvider = "Obmelor ASECard Crypto CSP";

        public const string cAladdinGostProvider = "Aladdin GOST PKCS11 Cryptographic Provider";
        public const string cNortaVioProvider = "NortaVio GOST R 34.10-2001 Cryptographic Service Provider";

        public const string cNortaVio_2012_256_Provider = "NortaVio GOST R 34.10-2012 Cryptographic Service Provider";
        public const string cNortaVio_2012_512_Provider = "NortaVio GOST R 34.10-2012 Strong Cryptographic Service Provider";
        public const string cNortaVio_2012_256_NZK_Provider = "NortaVio GOST R 34.10-2012 (NZK) Cryptographic Service Provider";
        

        public const string cBelromexRuTokenProvider = "Belromex ruToken CSP v1.0";
        public const string cGostETokenProvider = "GOST R 34.10-2001 eToken CSP";
        public const string cInfotecsProvider = "Infotecs Cryptographic Service Provider";

        public const string cInfotecs_2012_256_Provider = "Infotecs GOST 2012/512 Cryptographic Service Provider";
        public const string cInfotecs_2012_512_Provider = "Infotecs GOST 2012/1024 Cryptographic Service Provider";
        public const string cInfotecs_2012_256_NZK_Provider = "Infotecs GOST 2012/512 (NZK) Cryptographic Service Provider";


        /// <summary>
        /// Fixed container name for the authenticator key. CreateAuthenticator deletes and
        /// recreates a container under this name, and CreateStsClientResponse opens it to decrypt
        /// and sign.
        /// </summary>
        public const string AuthenticatorContainerName = "Authenticator";
        
        /// <summary>
        /// Applet identifiers are kept as GUID strings. FindProviderForApplet parses an applet's
        /// AppletId with new Guid, so any identifier used there must be in GUID format.
        /// </summary>
        public const string CryptotokenAppletId = "DBBF8885-DBD3-416E-A112-39108869BF0E";
        public const string LaserAppletId = "7F258209-7691-4B2C-A5E9-33CFCAE47023";
        public const string LaserBioAppletId = "097FF50A-0335-4863-A81F-2E1C497EACF3";
        public const string ProAppletId = "4376D672-750E-4EE0-89C3-41EE2F58E296";
        public const string ProJavaAppletId = "DDF0C439-B4DB-4FE3-A876-D62474FC2C7B";
        public const string DataStoreAppletId = "68AC9EA6-C32E-4654-9AD0-751863B3D56B";
        public const string RuTokenSAppletId = "8E4756BC-6878-4595-9A0A-FA068EBFF56E";
        public const string RuTokenECPAppletId = "62FCB7BC-C125-4488-B409-0F21D18848C6";
        public const string RuTokenLiteAppletId = "B67A32DD-C420-499C-AE83-27F37275E3D4";
        public const string FKCAppletId = "40BAE017-D859-43AA-95D9-8D7D77A03EEF";
        public const string Cryptotoken2AppletId = "F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD";
        public const string SFAppletId = "4D181CB8-35A4-4A6B-862A-58B836E67D5C";
        public const string DorsarioAppletId = "60CE6BFD-A1C9-4E34-9371-685829032FEF";
        public const string DorsarioGostAppletId = "8EC14068-2CA0-4F6B-8302-48E5D2E01D0E";
        public const string LocalStoreAppletId = "1245AAFB-1859-56A1-34D9-1D7D77AAAEEA";
        public const string JcReaderAppletId = "F6ACEBDC-8613-4B31-ACFF-E77B555F120A";
        //	Период действия аутентификатора
        public const int AuthenticatorLifeTimeYear = 3;
        /// <summary>
        /// PEM armor lines that enclose a base64 certificate request.
        /// </summary>
        internal const String cCsrHeader = "-----BEGIN CERTIFICATE REQUEST-----";
        internal const String cCsrFooter = "-----END CERTIFICATE REQUEST-----";
        /// <summary>
        /// The return value of a multicast delegate is the result of its last handler. With several
        /// subscribers, only the last one's IAuthResult is used.
        /// </summary>
        public event AuthDelegate OnAuthRequired;
        /// <summary>
        /// Passed as the callback to DualFactorAuthenticaton. With no subscriber it returns null,
        /// so the service receives no credentials from the host.
        /// </summary>
        protected override IAuthResult GetAuthData(string readerName, ITokenSession session, string appletId, IAuthenticator authenticator)
        {
            if (OnAuthRequired != null)
                return OnAuthRequired(readerName, session, appletId, authenticator);
            return null;
        }

        /// <summary>
        /// True only while a handler is attached to OnAuthRequired.
        /// </summary>
        protected override bool IsAuthRequired
        {
            get
            {
                return OnAuthRequired != null;
            }
        }

        /// <summary>
        /// When the specification demands a signing PIN, the two-factor mechanism is returned for
        /// every reader type, and the same PerformAuthentication callback serves both PINs.
        /// Otherwise the choice falls to the provider-name overload. IsDsPinRequired must hold a
        /// value, because reading .Value on an empty nullable throws InvalidOperationException.
        /// </summary>
        protected Authentication GetAuthMechanism(IEnvironment env, IReader reader, IPhysicalToken token, KeyPairSpecification keyPairSpecification, AuthActionType authActionType = AuthActionType.Unspecified)
        {
            using (new DiagScope("JCC", "GetAuthMechanism", logger))
            {
                Authentication auth = null;
                if (keyPairSpecification.IsDsPinRequired.Value)
                {
                    DualFactorAuthenticaton service = new DualFactorAuthenticaton(env, reader, token, keyPairSpecification.ProviderName, GetAuthData, authActionType);
                    return new Aladdin.CAPI.PKCS11.PassAuthWithSignPin(service.PerformAuthentication, service.PerformAuthentication);
                }
                else
                {
                    auth = GetAuthMechanism(env, reader, token, keyPairSpecification.ProviderName, authActionType);
                }
                return auth;
            }
        }

        /// <summary>
        /// Возвращает механизм аутентификации
        /// </summary>
        protected Authentication GetAuthMechanism(IEnvironment env, IReader reader, IPhysicalToken token, string providerName, AuthActionType authActionType = AuthActionType.Unspecified)
        {
            using (new DiagScope("JCC", "GetAuthMechanism", logger))
            {
                // Readers that are not PC/SC get VendorAuthentication at once, and no
                // DualFactorAuthenticaton service is built for them.
                if (!(reader is Aladdin.CAPI.SCard.PCSC.Reader))
                    return new VendorAuthentication();
                {
                    var service = new DualFactorAuthenticaton(env, reader, token, providerName, GetAuthData, authActionType);
                    // A Sign action gets the two-PIN mechanism and every other action gets plain
                    // password authentication. Both are bound to the one service created just
                    // above.
                    Authentication auth =
                        (authActionType == AuthActionType.Sign)
                            ? new Aladdin.CAPI.PKCS11.PassAuthWithSignPin(service.PerformAuthentication, service.PerformAuthentication)
                            : (Authentication) new PasswordAuthentication(service.PerformAuthentication);

                    logger.DebugFormat("ProviderName: '{0}'", providerName);
                    // Applet probing opens an exclusive card session, and only the Obmelor and
                    // Microsoft base smart card providers get it. Other providers on a PC/SC
                    // reader keep the PIN-based mechanism without touching the card.
                    if (providerName.Equals(cObmelorASEProvider, StringComparison.InvariantCultureIgnoreCase)
                        || providerName.Equals(cMsBaseSmartCardProvider, StringComparison.InvariantCultureIgnoreCase))
                        using (var session =
                            (reader as Aladdin.CAPI.SCard.PCSC.Reader).CreateSession(
                                Aladdin.CAPI.SCard.PCSC.ReaderMode.Exclusive,
                                Aladdin.CAPI.SCard.PCSC.CardProtocol.Any))
                        {
                            // The token model is matched by comparing GUID values, so differences
                            // in case or format of ModelId do not matter. Guid.Parse throws
                            // FormatException on a non-GUID ModelId. If no supported model
                            // matches, tokenModel is null when it reaches GetSCardApplets.
                            var tokenModel =
                                Config.TokenModels.SupportedTokenModels().FirstOrDefault(
                                    i => i.Id() == Guid.Parse(token.ModelId));
                            var applets = GetSCardApplets(session, tokenModel);
                            // A card that exposes no applets cannot be mapped to a login type, so
                            // the method fails instead of guessing.
                            if (applets == null || !applets.Any())
                                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_APPLETS_FOUND);
                            logger.DebugFormat("Detect applet by provider '{0}'", providerName);
                            IApplet applet = null;
                            try
                            {
                                // SelectPriorityApplet signals a missing match with
                                // ObjectNotFoundException. It is reported as an incorrectly
                                // plugged token, with the original kept as the inner exception.
                                applet = Config.TokenServices.SelectPriorityApplet(applets, providerName);
                            }
                            catch (ObjectNotFoundException ex)
                            {
                                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_TOKEN_INCORRECT_PLUGGED, ex);
                            }

                            logger.DebugFormat("Applet type: '{0}'", (applet != null)? applet.Description.DisplayName(null) : "Null");
                            logger.Debug("Detecting authentication type...");
                            // An applet without an IAppletBio service falls through to the else
                            // branch and keeps the password mechanism.
                            var bioTypeService = applet.GetAppletService(typeof(IAppletBio)) as IAppletBio;
                            logger.DebugFormat("Applet has IAppletBio service: '{0}'", bioTypeService != null);
                            if (bioTypeService != null)
                            {
                                logger.Debug("BioService select...");
                                // Select runs before the login type and enrolled fingers are
                                // queried, so those queries go to this applet.
                                bioTypeService.Select();
                                logger.Debug("BioService get loginType...");

                                var loginType = bioTypeService.getLoginType();
                                logger.DebugFormat("IAppletBio->LoginType: '{0}'", loginType);

                                // Decision table: a PIN login returns auth. A BIO login with a
                                // null or empty finger list also returns auth. A BIO login with
                                // fingers enrolled, or any other login type, returns
                                // VendorAuthentication. Example: AuthTypeBIO with zero fingers
                                // gives password authentication, and AuthTypeBIO with two fingers
                                // gives vendor authentication.
                                if (loginType == enumAuthType.AuthTypePIN)
                                {
                                    return auth;
                                }
                                else
                                {
                                    var enrolledFingers = bioTypeService.getEnrolledFingers();

                                    if (loginType == enumAuthType.AuthTypeBIO)
                                    {
                                        if (enrolledFingers == null || enrolledFingers.Length == 0)
                                        {
                                            logger.Debug("Fingers aren't enrolled at SmartCard, use password auth.");
                                            return auth;
                                        }
                                    }
                                    logger.Debug("Fingers are enrolled at SmartCard, use vendor auth for Obmelor CSP");
                                    return new VendorAuthentication();
                                }
                            }
                            else return auth;
                        }
                    // Reached for PC/SC readers whose provider is neither of the two names tested
                    // above, so those providers keep the PIN-based mechanism.
                    return auth;
                }
            }
        }

        /// <summary>
        /// Returns null when the current Windows identity is not authenticated. Otherwise it
        /// returns a current-user store token whose default provider may be null if no supported
        /// provider is installed.
        /// </summary>
        public IPhysicalToken GetCurrentUserStore()
        {
            if (!System.Security.Principal.WindowsIdentity.GetCurrent().IsAuthenticated)
                return null;
            var local = new CurrentUserStoreToken();
            local.DefaultNortaViovider = FindProviderForApplet(local.DefaultApplet);
            return local;
        }

        /// <summary>
        /// Same as GetCurrentUserStore but without the identity check.
        /// </summary>
        public IPhysicalToken GetLocalMachineStore()
        {
            var local = new LocalMachineStoreToken();
            local.DefaultNortaViovider = FindProviderForApplet(local.DefaultApplet);
            return local;
        }

        /// <summary>
        /// Goes through the provider names Config supports for the applet, in that order, and maps
        /// each to an installed provider by exact name. The first one installed wins, and the
        /// result is null if none is installed. Example: supported names [A, B] with only B
        /// installed returns B.
        /// </summary>
        private NortaViovider FindProviderForApplet(ITokenApplet applet)
        {
            var providers = GetNortaVioviders();
            return Config.GetSupportedProvidersForApplet(new Guid(applet.AppletId))
                .Select(name=> providers.FirstOrDefault(p=> p.Name == name))
                .FirstOrDefault(p=> p!=null);
        }


        /// <summary>
        /// Возвращает сертификаты ключевой пары
        /// </summary>
        public ITokenCertificate[] EnumerateCertificates(IPhysicalToken token, ITokenKeyPair keyPair)
        {
            using (DiagScope ds = new DiagScope("JCC", "EnumerateCertificates", logger))
            {
                try
                {
                    ds.Stage("provider {0}, container {1}", keyPair.Provider.Name, keyPair.ContainerName);
                    List<ITokenCertificate> result = new List<ITokenCertificate>();
                    // A missing reader gives null rather than an exception. Callers must handle
                    // null as well as an empty array.
                    Aladdin.CAPI.IReader reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == keyPair.ReaderName);
                    if (reader == null)
                        return null;
                    Aladdin.CAPI.IProvider provider = GetProviderByName(Config, keyPair.Provider.Name);

                    // No action type is passed, so the authentication is built for
                    // AuthActionType.Unspecified, which gives password authentication on PC/SC
                    // readers.
                    Authentication auth = GetAuthMechanism(Config, reader, token, keyPair.Provider.Name);
                    ds.Stage("Enumerating containers...");
                    var store = provider.GetStore(reader.Name);
                    string containerName = FindContainer(keyPair.ContainerName, reader, store);
                    // This exception is thrown inside the outer try, so callers see it rewrapped
                    // as E_EAP_CAPI_ENUM_CERT_ERROR with the not-found error as its inner
                    // exception.
                    if (String.IsNullOrEmpty(containerName))
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND, keyPair.ContainerName);
                    var nameManaged = MakeContainerName(token, reader, containerName, store);
                    ContainerInfo info = store.GetContainerInfo(nameManaged);

                    // The list holds one usage, so the container is opened once. The certificate
                    // is looked up by key ID, not by usage.
                    foreach (var keyUsage in new[] { KeyUsage.keyExchange })
                    {
                        using (var cont = store.OpenContainer(info, FileAccess.Read, auth))
                        {
                            ds.Stage("Сontainer {0} opened", info.Name);
                            try
                            {
                                // KeyId is stored as a hex string and turned back into bytes to
                                // select the certificate bound to that key.
                                Aladdin.CAPI.Certificate cert = cont.GetCertificate(Helpers.HexStringToByteArray(keyPair.KeyId));
                                TokenCertificate cer = null;
                                if (cert != null)
                                {
                                    ds.Stage("Building certificate...");
                                    cer = new TokenCertificate();
                                    cer.Body = cert.Encoded;
                                    cer.IssuerName = cert.IssuerName;
                                    cer.SubjectName = cert.SubjectName;
                                    cer.ExpiredOn = cert.NotAfter;
                                    cer.IssuedOn = cert.NotBefore;
                                    // BitConverter.ToString gives dash-separated hex pairs.
                                    // Example: the bytes 0x30, 0x82 become "30-82".
                                    cer.PublicKeyInfo = System.BitConverter.ToString(cert.PublicKey.KeyFactory.EncodePublicKey(cert.PublicKey).Value);
                                    cer.ReaderName = reader.Name;
                                    cer.ContainerName = info.Name;
                                    cer.Provider = keyPair.Provider;
                                    cer.KeyId = keyPair.KeyId;
                                    result.Add(cer);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure while reading the certificate is logged and swallowed,
                                // so the method still returns what it collected, which may be an
                                // empty array.
                                logger.ErrorFormat("Error fetсhing certificate from container {0}: {1}", cont.Info.Name, ex.Message);
                            }
                        }
                    }
                    return result.ToArray();
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("Error enum certificates from key pair {0}-{1}: {2}", keyPair.ContainerName, keyPair.KeyId, ex.Message);
                    // Every other failure, including reader, provider, authentication and
                    // container errors, leaves the method as E_EAP_CAPI_ENUM_CERT_ERROR carrying
                    // the original message.
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_ENUM_CERT_ERROR, ex, ex.Message);
                }
            }
        }

        /// <summary>
        /// Searches the store within the given scope, ignoring case under the current culture, and
        /// logs whether a match was found. The store's result is returned as is, so callers check
        /// for null or empty.
        /// </summary>
        private string FindContainer(string containerName, IScope scope, ProviderStore store)
        {
            using (var scope1 = new DiagScope("CAPI", "FindContainer", logger))
            {
                var result = store.FindContainer(scope, containerName, StringComparison.CurrentCultureIgnoreCase);
                if (string.IsNullOrEmpty(result))
                {
                    scope1.Stage("Container {0} was not found", containerName);
                }
                else
                {
                    scope1.Stage("Found container {0}", result);
                }
                return result;
            }
            
        }

        /// <summary>
        /// Возвращает доступные криптопровайдеры
        /// </summary>
        public NortaViovider[] GetNortaVioviders()
        {
            // Uses the service's Config as the environment.
            return GetNortaVioviders(Config);
        }

        /// <summary>
        /// Возвращает все сертификаты на токене
        /// </summary>
        public ITokenCertificate[] EnumerateCertificates(IPhysicalToken token)
        {
            // Providers whose enumeration returns null contribute no certificates when
            // SelectMany flattens the results.
            return GetSupportedTokenProviders(token)
                .SelectMany(
                    (p) => EnumerateCertificates(token, p.Name) ?? new ITokenCertificate[0]
                )
                .ToArray();
        }

        /// <summary>
        /// The argument checks run inside the try, so whatever they raise is rewrapped as
        /// E_EAP_CAPI_ENUM_CERT_ERROR. A reader that is not found returns null, and the
        /// all-providers overload turns that into no certificates.
        /// </summary>
        public ITokenCertificate[] EnumerateCertificates(IPhysicalToken token, string providerName)
        {
            using (DiagScope ds = new DiagScope("JCC", "EnumerateCertificates", logger))
            {
                try
                {
                    SYRERIX.Common.Helpers.CheckNull(token, "token");
                    SYRERIX.Common.Helpers.CheckNullOrEmpty(providerName, "providerName");

                    ds.Stage("provider {0}", providerName);
                    List<ITokenCertificate> result = new List<ITokenCertificate>();
                    IReader reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                    if (reader == null)
                        return null;
                    IProvider provider = GetProviderByName(Config, providerName);

                    Authentication auth = GetAuthMechanism(Config, reader, token, providerName);
                    ds.Stage("Enumerating containers on {0}", reader.Name);
                    var store = provider.GetStore(reader.Name);
                    string[] containers;
                    using (var scope = new DiagScope("CAPI", "EnumerateContainers", logger))
                    {
                        // Container names can come back path-qualified with backslashes. Only
                        // their last segment is used below.
                        containers = store.EnumerateContainers(reader);
                    }
                    ds.Stage("Found {0} containers", containers.Length);
                    foreach (var c in containers)
                    {
                        ds.Stage("Processing container {0}", c);
                        // Example: "\\.\Reader\Cont1" gives "Cont1". A name with no backslash is
                        // used whole.
                        var name = c.Split('\\');
                        var nameManaged = MakeContainerName(token, reader, name[name.Length-1], store);
                        ContainerInfo info = store.GetContainerInfo(nameManaged);

                        // A digital signature certificate is tried before a key exchange one. The
                        // break stops at the first certificate found, so each container adds at
                        // most one certificate and the signature certificate is preferred.
                        foreach (var keyUsage in new[] { KeyUsage.digitalSignature, KeyUsage.keyExchange })
                        {
                            
                            // The provider descriptor is found by exact, case-sensitive name on
                            // every pass. It is null if no installed provider has exactly that
                            // name.
                            var cer = GetCertificate(
                                    store,
                                    info,
                                    keyUsage,
                                    reader.Name, 
                                    this.GetNortaVioviders().FirstOrDefault(p=> p.Name.Equals(providerName)),
                                    auth
                                );
                            if (cer != null)
                            {
                           		result.Add(cer);
                                break;
                            }
                        }
                    }
                    return result.ToArray();
                }
                catch(Exception ex)
                {
                    logger.Error("Error enum certificates", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_ENUM_CERT_ERROR, ex, ex.Message);
                }
            }
        }

        /// <summary>
        /// Подготавливает структуру с данными для фазы случайных данных (установки Authenticator).
        /// </summary>
        public StsRandomClientResponse CreateStsClientResponse(IPhysicalToken token, StsGetRandomResult randomResult)
        {
            // 1. Создаем обертку
            var wrapper = new StsRandomClientResponse(randomResult);
            // A malformed base64 string throws FormatException here, before any container is
            // opened or any PIN is requested.
            var randomData = Convert.FromBase64String(randomResult.EncryptRandomStr);
            // All key use happens inside the callback while the authenticator container is open.
            // The wrapper's fields are set only if the callback finishes, and any exception leaves
            // this method unhandled.
            OpenContainer(token, randomResult.AuthenticatorProvider, AuthenticatorContainerName, (container, provider) =>
            {
                // 2. Расшифровываем полученные данные закрытым ключом Authenticator
                var rand = provider.GetRand(RandType.Default);
                // The first key-encipherment key ID is used. An empty ID array would throw
                // IndexOutOfRangeException.
                var privateKeys = container.GetKeyIDs(KeyUsage.keyEncipherment);
                var privateKey = container.GetPrivateKey(privateKeys[0]);
                // The server's authenticator certificate is parsed with the provider's factory and
                // passed with the private key to DecryptData.
                var publicKey = new Certificate(randomResult.PublicAuthenticator, provider.Factory);
                var data = DecryptData(privateKey, publicKey, randomData);

                // 2'. Генерируем случайные числа
                byte[] rnd = new byte[32];
                // Fills the 32-byte buffer with fresh random bytes from the provider's generator.
                // They are combined with the decrypted data into the StsRandom object.
                rand.Generate(rnd, 0, rnd.Length);
                var objRandom = new StsRandom(data, rnd);
                // The signature parameters follow the culture of the private key's algorithm OID,
                // so they match the key type.
                var parameters = Config.Culture(privateKey.KeyFactory.Oid).SignParameters(privateKey.KeyFactory.Oid, rand);
                var serialized = objRandom.ToString();
                logger.Debug("Client-> Random XmlSerialization: " + serialized);
                // The signature covers the UTF-8 bytes of the exact string that is also logged. A
                // verifier has to serialize StsRandom to the same text to check it.
                var dataForSigning = Encoding.UTF8.GetBytes(serialized);

                var sign = SignData(rand, privateKey, parameters, dataForSigning);
                wrapper.Random = objRandom;
                wrapper.ClientSign = Convert.ToBase64String(sign);
                logger.Debug("Client-> ClientSign: " + wrapper.ClientSign);
            }, FileAccess.Read);
            return wrapper;
        }

        /// <summary>
        /// The container is disposed as soon as action returns, so the callback must not keep the
        /// Container or its keys. The authentication is built for the OpenContainer action.
        /// </summary>
        internal void OpenContainer(IPhysicalToken token, string providerName, string containerName, Action<Container, IProvider> action, FileAccess fileAccess = FileAccess.Read)
        {
            SYRERIX.Common.Helpers.CheckNull(token, "Token");
            using (DiagScope ds = new DiagScope("JCC", "OpenContainer", logger))
            {
                IReader reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                // Unlike EnumerateCertificates, a missing reader is an exception here, not a null
                // result.
                if (reader == null)
                    throw new Exception("Reader not found");
                Aladdin.CAPI.IProvider provider = GetProviderByName(Config, providerName);
                var store = provider.GetStore(reader.Name);
                var contName = MakeContainerName(token, reader, containerName, store);
                var contInfo = store.GetContainerInfo(contName);
                var auth = GetAuthMechanism(Config, reader, token, provider.Name, AuthActionType.OpenContainer);
                using (var container = store.OpenContainer(contInfo, FileAccess.Read, auth))
                {
                    ds.Stage("Container opened");
                    action(container, provider);
                }

            }
        }

        /// <summary>
        /// Создает сертификат Authenticator для заданного токена
        /// </summary>
        public byte[] CreateAuthenticator(IPhysicalToken token, string providerName, CertificateExtension[] extentions = null)
        {
            // Extensions are converted only when supplied. The key gets both signing and
            // encipherment usage, and it expires AuthenticatorLifeTimeYear years after the current
            // local time.
            var extendedData = extentions == null ? null : new Extensions(ConvertExtensions(extentions));
            return CreateAuthenticator(token, providerName, KeyUsage.digitalSignature | KeyUsage.keyEncipherment, DateTime.Now.AddYears(AuthenticatorLifeTimeYear), extendedData);
        }

        /// <summary>
        /// The work runs in a fixed order: resolve reader and provider, then derive the culture
        /// from the provider name, then key parameters, key factory, random generator and key pair
        /// generator. After that it authenticates, replaces the container, generates keys and signs
        /// the certificate. The certificate's encoding is returned.
        /// </summary>
        internal byte[] CreateAuthenticator(IPhysicalToken token, string providerName, KeyUsage keyUsage, DateTime expirationDate, Extensions extensions = null)
        {
            IPublicKey publicKey = null;
            IPrivateKey privateKey = null;
            KeyFlags keyFlags = 0;
            int keyLength = 1024;
            using(DiagScope ds = new DiagScope("JCC", "CreateAuthenticator", logger))
            try
            {
                logger.DebugFormat("Issuing authenticator on {0} {1}", token.ModelTag, providerName);
                Aladdin.CAPI.IReader reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                if (reader == null)
                    throw new Exception(String.Format("Reader \"{0}\" not found", token.ReaderName));
                Aladdin.CAPI.IProvider provider = GetProviderByName(Config, providerName);
                if (provider == null)
                    throw new Exception(String.Format("Provider \"{0}\" not found", providerName));
                // The culture OID depends only on the provider name, and the key parameters,
                // random generator and signature parameters are all derived from it.
                var cultureOid =  GetCultureOID(providerName);
                logger.DebugFormat("Find culture iod: {0}", cultureOid);
                var culture =  Config.Culture(cultureOid);
                logger.DebugFormat("Get culture: {0}", culture != null);
                AlgorithmIdentifier keyParameters = culture.KeyParameters(cultureOid, keyUsage);
                logger.DebugFormat("Get KeyParameters: {0}", keyParameters != null);
                Aladdin.CAPI.IKeyFactory keyFactory = provider.Factory.GetKeyFactory(keyParameters);
                logger.DebugFormat("Get keyFactory: {0}", keyFactory.Oid);
                Aladdin.CAPI.IRand rand = Config.Rand(cultureOid, RandType.Default);
                logger.DebugFormat("Rand: {0}", rand != null);
                IKeyPairGenerator keyPairGenerator = GetKeyPairGenerator(provider, rand, keyFactory, keyLength);
                logger.DebugFormat("Get keyGenerator: {0}", keyPairGenerator != null);
                ds.Stage("Authenticator parameters collected");

                // Authentication is requested for the DigitalCertLogon action, so on PC/SC readers
                // it is password authentication, or vendor authentication when biometrics apply.
                Authentication auth = GetAuthMechanism(Config, reader, token, provider.Name, AuthActionType.DigitalCertLogon);
                ProviderStore Store = provider.GetStore(reader.Name);
                logger.DebugFormat("Get store: {0}", Store != null);

                string contName = MakeContainerName(token, reader, AuthenticatorContainerName, Store);
                
                ds.Stage("Trying to delete old authenticator");
                // Any existing container under the same managed name is removed first. Reissuing
                // therefore replaces the earlier authenticator instead of running into it.
                DeleteExistingContainer(reader, contName, Store, auth);
                
                ContainerInfo contInfo = Store.GetContainerInfo(contName);
                logger.DebugFormat("GetContainerInfo: {0}", contInfo != null);
                ds.Stage("Creating container");
                // The new container is created with the same authentication, and the key pair is
                // generated into it.
                using (Container container = Store.CreateContainer(contInfo, auth))
                {
                    ds.Stage("Generating key");
                    using(new DiagScope("CAPI", "GeneratePair", logger))
                        keyPairGenerator.Generate(keyUsage, keyFlags, container, out publicKey, out privateKey);
                    
                    // Subject and issuer are the same name, the serial number is one, validity
                    // runs from now to expirationDate, and the certificate is signed with the new
                    // private key. The result is a self-signed certificate.
                    Aladdin.ASN1.IEncodable subjectName = PKI.EncodeDistinguishedName("CN=Authenticator");
                    AlgorithmIdentifier signParam = culture.SignParameters(cultureOid, rand);
                    ds.Stage("Creating certificate");
                    Certificate certificate = PKI.CreateCertificate(
                        Config.Factories,
                        rand, 
                        subjectName, 
                        BigInteger.One, 
                        subjectName, 
                        publicKey, 
                        keyUsage,
                        DateTime.Now,
                        expirationDate,
                        extensions,
                        signParam,
                        privateKey);
                    logger.DebugFormat("CreateSelfSignedCertificate: {0}", certificate != null);
                    return certificate.Encoded;
                }
            }
            catch (Exception ex)
            {
                // Every failure in this method is wrapped as
                // E_EAP_TOKEN_AUTH_CREATE_AUTHENTICATOR, including a missing reader or provider,
                // with the cause kept as the inner exception.
                throw new StsTokenAuthenticationException(StsTokenAuthenticationException.E_EAP_TOKEN_AUTH_CREATE_AUTHENTICATOR, ex);
            }
        }
    }
}
