/*
 * Implements the ICryptoService operations against an in-memory list of key pairs, each tagged
 * with a reader name, container name, key id and optional certificate. Generation and import
 * methods build keys through the Aladdin CAPI objects that Config supplies and add them to the
 * list. Request, PKCS#12, certificate and signing methods find an entry by reader and container,
 * plus keySpec or keyId. Delete methods remove entries. A key pair must be generated or imported
 * before those lookups can find it, and CreateAuthenticator must run before
 * CreateStsClientResponse or GetAuthenticatorInfo. After construction, every read and write of the
 * list holds a lock on the list itself, and most failures are logged and rethrown as
 * CAPIAdapterException with an operation-specific code.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

using Aladdin.CAPI.GUI;
using Aladdin.CAPI.PKCS12;

using Aladdin.CAPI.ANSI;

using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKIX;

using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Tokens.Authentication;
using MelmeLin.Common.UserStoreSyncStubs;

using log4net;

using ServiceBase = MelmeLin.CAPI.Adapter.ServiceBase;
using InternalKeyPair = MelmeLin.CAPI.Adapter.SyncStub.InternalKeyPair;

namespace MelmeLin.CryptoCore.SyncStub
{
    // CAPI. is Aladdin.CAPI here, not the adapter's MelmeLin.CAPI
    using CAPI = Aladdin.CAPI;

    public partial class CryptoServiceInMemoryStub : ServiceBase, ICryptoService
    {
        /// <summary>
        /// Takes its log4net logger from typeof(CryptoService), so entries from this class are
        /// logged under that class's logger name, not under this one.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(CryptoService));

        /// <summary>
        /// Used only by CreateAuthenticator to fill its two-byte KeyId. The seed is the millisecond
        /// part of the current time, so it is always a value from 0 to 999.
        /// </summary>
        private Random m_Random = new Random(DateTime.Now.Millisecond);

        /// <summary>
        /// The whole key store of this instance and also the lock object for it.
        /// ImportCertificateBackup and the constructor add entries without removing earlier ones,
        /// so several entries can share a reader and container; lookups that use FirstOrDefault
        /// then return the one added earliest.
        /// </summary>
        private List<InternalKeyPair> m_InternalKeyPairs = new List<InternalKeyPair>();
        private Func<string> m_PasswordCallback;
        /// <summary>
        /// Set by the parameterless constructor and used only by ExportCertificateBackup, which
        /// works on byte arrays and does not read the in-memory list.
        /// </summary>
        private readonly CryptoService m_InternalCryptoService;


        #region Constructor
        /// <summary>
        /// Starts with an empty key list; the other constructor chains here so the internal
        /// CryptoService exists either way.
        /// </summary>
        public CryptoServiceInMemoryStub()
        {
            m_InternalCryptoService = new CryptoService();
        }

        /// <summary>
        /// This constructor also sets m_InternalCryptoService through the parameterless
        /// constructor, so ExportCertificateBackup works on instances built with either one.
        /// </summary>
        public CryptoServiceInMemoryStub(InternalKeyPair[] keyPairs) : this()
        {
            // A null array throws before anything is added. Elements are not checked, and the
            // lookup lambdas later dereference each entry's TokenKeyPair.
            SYRERIX.Common.Helpers.CheckNull(keyPairs, "KeyPairs");
            // Copies the given pairs into the list in array order, so on duplicate reader and
            // container names the first array element wins in later FirstOrDefault lookups. No
            // lock is taken because no other thread can hold the instance yet.
            m_InternalKeyPairs.AddRange(keyPairs);
        }
        #endregion

        #region Auth mechanism

        /// <summary>
        /// Uses the PIN dialog's authentication when no password callback has been set; otherwise
        /// it wraps the callback field in a PasswordAuthentication.
        /// </summary>
        private CAPI.Authentication GetAuthMechanism()
        {
            if (m_PasswordCallback == null)
            {
                return PinDialog.Authentication;
            }
            return new CAPI.PasswordAuthentication(new CAPI.PasswordCallback((info, function) => m_PasswordCallback));
        }

        /// <summary>
        /// Consulted through GetAuthData and IsAuthRequired, which the ServiceBase override points
        /// connect to this event.
        /// </summary>
        public event AuthDelegate OnAuthRequired;

        protected override IAuthResult GetAuthData(string readerName, ITokenSession session, string appletId, IAuthenticator authenticator)
        {
            // Invokes the event directly. With several handlers attached, the result is that of
            // the last one, as with any multicast delegate that returns a value. With none
            // attached, the call throws NullReferenceException.
            return OnAuthRequired(readerName, session, appletId, authenticator);
        }

        protected override bool IsAuthRequired
        {
            get
            {
                // Reports true as soon as any handler is subscribed to OnAuthRequired, which is
                // the condition under which GetAuthData can be invoked without a null delegate.
                return OnAuthRequired != null;
            }
        }

        #endregion Auth mechanism

        #region CAPI2 Management
        public ITokenCertificate[] EnumerateCertificates(IPhysicalToken token)
        {
            // Runs the per-provider overload once for each provider name and concatenates the
            // results. Each call wraps its own failures, so an error for one provider aborts the
            // whole enumeration.
            return GetNortaVioviders()
                    .SelectMany(p => EnumerateCertificates(token, p.Name)).ToArray();
        }

        public ITokenCertificate[] EnumerateCertificates(IPhysicalToken token, string providerName)
        {
            try
            {
                ITokenCertificate[] certificates = null;

                // Resolves the name through Config first. The filter below then compares the
                // entry's Provider.Id with this provider's Name, ignoring case.
                var provider = CryptoService.GetProviderByName(Config, providerName);

                lock (m_InternalKeyPairs)
                {
                    // Keeps only entries for this token's reader that already have a certificate.
                    // Key pairs that were generated but never given a certificate through
                    // SetCertificate are left out.
                    certificates = m_InternalKeyPairs.Where(p =>
                                   p.TokenKeyPair.ReaderName
                                 == token.ReaderName
                                 &&
                                 p.TokenKeyPair.Provider.Id.
                                 Equals(provider.Name,
                                    StringComparison.InvariantCultureIgnoreCase)
                                 &&
                                 p.TokenKeyPair.Certificate != null).
                    Select(p => p.TokenKeyPair.Certificate).ToArray();
                }

                // The array built under the lock is copied once more before returning, so callers
                // never share it.
                return certificates.ToArray();
            }
            catch (Exception exc)
            {
                logger.Error("Error enum certificates", exc);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_ENUM_CERT_ERROR, exc, exc.Message);
            }
        }

        public ITokenCertificate[] EnumerateCertificates(IPhysicalToken token, ITokenKeyPair keyPair)
        {
            throw new NotImplementedException();
        }

        public NortaViovider[] GetNortaVioviders()
        {
            return CryptoService.GetNortaVioviders(Config);
        }

        /// <summary>
        /// Creates an in-memory key pair for the container, replacing any earlier entries of that
        /// reader and container. Key parameters come from the culture chosen by the provider name,
        /// and the key factory and generator come from the resolved provider.
        /// </summary>
        public ITokenKeyPair GenerateKeyPair(IPhysicalToken token, string providerName, KeySpecs keySpec, int keySize, string containerName)
        {
            try
            {
                SYRERIX.Common.Helpers.CheckNull(token, "token");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(providerName, "providerName");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(containerName, "containerName");

                // The culture OID derived from the provider name drives the culture, the key
                // parameters and the random generator below.
                var cultureOID = CryptoService.GetCultureOID(providerName);

                CAPI.ICulture culture = null;
                // keySpec is turned into a CAPI key usage, and no key flags are set on the
                // generated pair.
                CAPI.KeyUsage keyUsage = CryptoService.GetKeyUsage(keySpec);
                CAPI.KeyFlags keyFlags = 0;

                CAPI.IPublicKey publicKey = null;
                CAPI.IPrivateKey privateKey = null;

                GetAuthMechanism();

                lock (m_InternalKeyPairs)
                {
                    // Removes every entry for the same reader and container, whatever its KeyId,
                    // before generating. If generation then fails, the old entries are already
                    // gone.
                    m_InternalKeyPairs.RemoveAll(p =>
                                                p.TokenKeyPair.ReaderName
                                                == token.ReaderName
                                                &&
                                                p.TokenKeyPair.ContainerName
                                                == containerName);
                }

                // Culture, provider, key factory and random source are all fetched from Config. A
                // name that GetProviderByName does not resolve makes the call fail, and the
                // failure is rethrown with the generate error code.
                culture = Config.Culture(cultureOID);
                var cAlg = CryptoService.GetProviderByName(Config, providerName);
                var parameters = culture.KeyParameters(cultureOID, keyUsage);
                var keyFactory = cAlg.Factory.GetKeyFactory(parameters);
                var rand = Config.Rand(cultureOID, CAPI.RandType.Default);

                var generator = CryptoService.GetInMemoryKeyPairGenerator(cAlg, rand, keyFactory, keySize);

                var uri = String.Format(@"\\.\{0}\{1}", token.ReaderName, containerName);

                // Produces the public and private key objects, which are kept only in the list
                // entry built below.
                generator.Generate(keyUsage, keyFlags, null, out publicKey, out privateKey);

                // KeyId depends only on keySpec, "01" for KeyExchange and "02" for Signature.
                // Provider is looked up by an exact, case-sensitive name match and is null when no
                // name matches.
                var generatedKeyPair = new TokenKeyPair
                {
                    ContainerName = containerName,
                    KeySpecs = keySpec,
                    KeyId = GetKeyId(keySpec),
                    ReaderName = token.ReaderName,
                    Provider = GetNortaVioviders().FirstOrDefault(p => p.Name.Equals(providerName))
                };

                var internalKeyPair = new InternalKeyPair
                {
                    PrivateKey = privateKey,
                    PublicKey = publicKey,
                    TokenKeyPair = generatedKeyPair
                };

                // Adding takes a separate lock from the removal above, so another thread may add
                // an entry for the same container between the two steps.
                lock (m_InternalKeyPairs)
                {
                    m_InternalKeyPairs.Add(internalKeyPair);
                }

                return generatedKeyPair;
            }
            catch (Exception exc)
            {
                logger.Error("Error at generate key pair", exc);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_GENERATE_KEY_PAIR_ERROR, exc, exc.Message);
            }
        }

        /// <summary>
        /// Generates an in-memory key pair like GenerateKeyPair and also returns it in
        /// exportedKeyPair as a PKCS#12 image protected by backupPassword.
        /// </summary>
        public ITokenKeyPair GenerateKeyPairWithExport(IPhysicalToken token, string providerName, KeySpecs keySpec, int keySize, string containerName, string backupPassword, out byte[] exportedKeyPair)
        {
            try
            {
                SYRERIX.Common.Helpers.CheckNull(token, "token");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(providerName, "providerName");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(containerName, "containerName");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(backupPassword, "backupPassword");

                exportedKeyPair = null;

                string cultureOID = CryptoService.GetCultureOID(providerName);

                CAPI.ICulture culture = null;
                CAPI.KeyUsage keyUsage = CryptoService.GetKeyUsage(keySpec);
                CAPI.KeyFlags keyFlags = 0;

                CAPI.IPublicKey publicKey = null;
                CAPI.IPrivateKey privateKey = null;

                GetAuthMechanism();

                lock (m_InternalKeyPairs)
                {
                    // Every earlier entry for this reader and container is dropped before the new
                    // pair is made, as in GenerateKeyPair.
                    m_InternalKeyPairs.RemoveAll(p =>
                                                 p.TokenKeyPair.ReaderName
                                                 ==
                                                 token.ReaderName
                                                 &&
                                                 p.TokenKeyPair.ContainerName
                                                 ==
                                                 containerName);
                }

                culture = Config.Culture(cultureOID);
                CAPI.IProvider cAlg = CryptoService.GetProviderByName(Config, providerName);
                AlgorithmIdentifier parameters = culture.KeyParameters(cultureOID, keyUsage);
                CAPI.IKeyFactory keyFactory = cAlg.Factory.GetKeyFactory(parameters);
                CAPI.IRand rand = Config.Rand(cultureOID, CAPI.RandType.Default);

                CAPI.IKeyPairGenerator generator = CryptoService.GetInMemoryKeyPairGenerator(cAlg, rand, keyFactory, keySize);

                var uri = String.Format(@"\\.\{0}\{1}", token.ReaderName, containerName);

                generator.Generate(keyUsage, keyFlags, null, out publicKey, out privateKey);

                ITokenKeyPair tokenKeyPair = new TokenKeyPair
                {
                    ContainerName = containerName,
                    KeySpecs = keySpec,
                    KeyId = GetKeyId(keySpec),
                    ReaderName = token.ReaderName,
                    Provider = GetNortaVioviders().FirstOrDefault(p => p.Name.Equals(providerName))
                };

                // The pair joins the list before the PKCS#12 export runs, so an export failure
                // still leaves the new pair stored while the method throws.
                var internalKeyPair = new InternalKeyPair { PrivateKey = privateKey, PublicKey = publicKey, TokenKeyPair = tokenKeyPair };

                lock (m_InternalKeyPairs)
                {
                    m_InternalKeyPairs.Add(internalKeyPair);
                }

                CAPI.PasswordAuthentication auth;
                // The PKCS#12 provider uses Config's factories and the same culture and random
                // source as the key generation; rand is passed for both random arguments.
                Provider pkcs12Provider = new Aladdin.CAPI.PKCS12.Provider(Config.Factories);
                pkcs12Provider.SetCulture(culture, rand, rand);

                using (var ms = new System.IO.MemoryStream())
                {
                    // The store writes its container into ms, so the stream's bytes are the
                    // exported image.
                    CAPI.MemoryStore store = new CAPI.MemoryStore(pkcs12Provider, ms);

                    CAPI.ContainerInfo info = store.GetContainerInfo(containerName);

                    auth = new CAPI.PasswordAuthentication(backupPassword);

                    // The container is opened with backupPassword, which protects only the
                    // exported bytes and plays no part in the in-memory entry.
                    using (CAPI.Container strong = store.CreateContainer(info, auth))
                    {
                        strong.SetKeyPair(rand, keyUsage, keyFlags, publicKey, privateKey);
                    }


                    // Read after the container's using block has ended, so the bytes are taken
                    // only once the container has been disposed.
                    exportedKeyPair = ms.ToArray();

                    return tokenKeyPair;
                }
            }
            catch (Exception exc)
            {
                logger.Error("Error at generate key pair with export", exc);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_GENERATE_KEY_PAIR_WITH_EXPORT_ERROR, exc, exc.Message);
            }
        }

        /// <summary>
        /// Returns a snapshot of all pairs for the token's reader, with or without certificates.
        /// There is no try block here, so a null token surfaces as a plain NullReferenceException.
        /// </summary>
        public ITokenKeyPair[] EnumerateKeyPairs(IPhysicalToken token)
        {
            lock (m_InternalKeyPairs)
            {
                return m_InternalKeyPairs.Where(p => p.TokenKeyPair.ReaderName == token.ReaderName).
                                          Select(p => p.TokenKeyPair).ToArray();
            }
        }

        public ITokenKeyPair[] EnumerateKeyPairs(IPhysicalToken token, ITokenContainer container)
        {
            throw new NotImplementedException();
        }

        public ITokenContainer[] EnumerateContainers(IPhysicalToken token, NortaViovider nortaViovider)
        {
            ITokenContainer[] containers = null;

            lock (m_InternalKeyPairs)
            {
                // Builds one container record per key pair, not per distinct name. A container
                // holding both a KeyExchange pair and a Signature pair therefore appears twice.
                containers =
                            m_InternalKeyPairs.Where(p => p.TokenKeyPair.ReaderName == token.ReaderName).
                                                   Select(p => p.TokenKeyPair).ToArray().
                                                   Select(p => new TokenContainer
                                                   {
                                                       Name = p.ContainerName,
                                                       Provider =
                                                                    p.Provider,
                                                       ReaderName =
                                                                    p.ReaderName
                                                   }).
                                                   ToArray();
            }

            return containers;
        }


        /// <summary>
        /// Builds a PKCS#10 certification request, returned in Base64, for a stored key pair. The
        /// signing culture and random source come from the public key's own algorithm OID, not from
        /// providerName.
        /// </summary>
        public string CreateCertRequest(IPhysicalToken token, string providerName, string containerName, KeySpecs keySpec, string keyId, string subject, CertificateExtension[] extentions)
        {
            try
            {
                SYRERIX.Common.Helpers.CheckNull(token, "Token");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(providerName, "ProviderName");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(subject, "Subject");
                SYRERIX.Common.Helpers.CheckNull(extentions, "Extensions");

                CAPI.KeyUsage keyUsage = CryptoService.GetKeyUsage(keySpec);
                CAPI.IPublicKey publicKey = null;
                CAPI.IPrivateKey privateKey = null;

                GetAuthMechanism();

                var cAlg = CryptoService.GetProviderByName(Config, providerName);

                lock (m_InternalKeyPairs)
                {
                    InternalKeyPair keyChainKeyPair = null;

                    // With no keyId, the first pair matching reader, keySpec and container is
                    // used; with a keyId, that id must also match exactly as a string, for example
                    // "02" for a Signature pair.
                    if (string.IsNullOrEmpty(keyId))
                    {
                        keyChainKeyPair = m_InternalKeyPairs.FirstOrDefault(p =>
                                                                        p.TokenKeyPair.ReaderName == token.ReaderName
                                                                        &&
                                                                        p.TokenKeyPair.KeySpecs == keySpec
                                                                        &&
                                                                        p.TokenKeyPair.ContainerName == containerName);
                    }
                    else
                    {
                        Helpers.HexStringToByteArray(keyId);

                        keyChainKeyPair = m_InternalKeyPairs.FirstOrDefault(p =>
                                                                        p.TokenKeyPair.ReaderName == token.ReaderName
                                                                        &&
                                                                        p.TokenKeyPair.KeySpecs == keySpec
                                                                        &&
                                                                        p.TokenKeyPair.ContainerName == containerName
                                                                        &&
                                                                        p.TokenKeyPair.KeyId == keyId);
                    }

                    // This not-found exception is caught by the method's own catch block and
                    // rethrown with the create-request error code, so callers never see
                    // KEY_CONTAINER_NOT_FOUND from this method.
                    if (keyChainKeyPair == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND, new object[] { containerName });

                    publicKey = keyChainKeyPair.PublicKey;
                    privateKey = keyChainKeyPair.PrivateKey;

                    var encSubject = CAPI.PKI.EncodeDistinguishedName(subject);

                    // The key's factory OID selects the culture, random source and signature
                    // parameters, so requests for one stored key always use that key's algorithm
                    // family.
                    var algID = publicKey.KeyFactory.Oid;

                    CAPI.ICulture culture = Config.Culture(algID);
                    CAPI.IRand rand = Config.Rand(algID, CAPI.RandType.Default);

                    AlgorithmIdentifier parameters = culture.SignParameters(algID, rand);

                    // A KeyUsageExtension in the list replaces the usage derived from keySpec. For
                    // example, a Signature pair whose extension carries keyAgreement is requested
                    // with keyAgreement.
                    if (extentions != null && extentions.Length > 0)
                    {
                        var ku = extentions.FirstOrDefault(ext => ext is KeyUsageExtension) as KeyUsageExtension;

                        if (ku != null)
                        {
                            keyUsage = (CAPI.KeyUsage)ku.KeyUsage;
                        }
                    }

                    logger.DebugFormat("KeyUsage: '{0}'", keyUsage);

                    extentions = extentions.Where(ext => ext.Oid != "2.5.29.15").ToArray();

                    var req = CAPI.PKI.CreateCertificationRequest(rand, encSubject,
                                                             publicKey, privateKey, keyUsage,
                                                             new Extensions(CryptoService.ConvertExtensions(extentions)), parameters);
                    // Convert.ToBase64String yields the encoded request as a single Base64 line
                    // with no header or footer lines.
                    return Convert.ToBase64String(req.Encoded);
                }
            }
            catch (Exception exc)
            {
                logger.ErrorFormat("Error at CreateCertRequest. {0}{1}{2}", exc.Message, Environment.NewLine, exc.StackTrace);

                // The rethrown exception carries only the message text, not the original
                // exception; the stack trace survives only in the log line above.
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CREATE_CERT_REQUEST_ERROR, new object[] { exc.Message });
            }
        }

        /// <summary>
        /// Packs a stored key pair and the issued certificate from certResponse into a new PKCS#12
        /// image protected by containerPassword, and returns its bytes. The in-memory list is only
        /// read.
        /// </summary>
        public byte[] GetPkcs12Container(IPhysicalToken token, string providerName, string containerName, KeySpecs keySpec, string keyId, string certResponse, string containerPassword)
        {
            try
            {
                SYRERIX.Common.Helpers.CheckNull(token, "Token");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(providerName, "ProviderName");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(certResponse, "CertResponse");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(containerPassword, "ContainerPassword");

                CAPI.KeyUsage keyUsage = CryptoService.GetKeyUsage(keySpec);
                CAPI.KeyFlags keyFlags = 0;

                CAPI.IPublicKey publicKey = null;
                CAPI.IPrivateKey privateKey = null;

                GetAuthMechanism();

                var cAlg = CryptoService.GetProviderByName(Config, providerName);

                lock (m_InternalKeyPairs)
                {
                    InternalKeyPair keyChainKeyPair = null;

                    if (string.IsNullOrEmpty(keyId))
                    {
                        keyChainKeyPair = m_InternalKeyPairs.FirstOrDefault(p =>
                                                                        p.TokenKeyPair.ReaderName == token.ReaderName
                                                                        &&
                                                                        p.TokenKeyPair.KeySpecs == keySpec
                                                                        &&
                                                                        p.TokenKeyPair.ContainerName == containerName);
                    }
                    else
                    {
                        Helpers.HexStringToByteArray(keyId);

                        keyChainKeyPair = m_InternalKeyPairs.FirstOrDefault(p =>
                                                                        p.TokenKeyPair.ReaderName == token.ReaderName
                                                                        && p.TokenKeyPair.KeySpecs == keySpec
                                                                        && p.TokenKeyPair.ContainerName == containerName
                                                                        && p.TokenKeyPair.KeyId == keyId);
                    }

                    if (keyChainKeyPair == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND, new object[] { containerName });

                    publicKey = keyChainKeyPair.PublicKey;
                    privateKey = keyChainKeyPair.PrivateKey;

                    var algID = publicKey.KeyFactory.Oid;

                    CAPI.ICulture culture = Config.Culture(algID);
                    CAPI.IRand rand = Config.Rand(algID, CAPI.RandType.Default);

                    AlgorithmIdentifier parameters = culture.SignParameters(algID, rand);

                    // certResponse must be Base64 of an encoded certificate. Invalid Base64 throws
                    // FormatException, which is rethrown below with the generic code.
                    var cert = new CAPI.Certificate(Convert.FromBase64String(certResponse), Config.Factories);

                    var pkcs12Provider = new CAPI.PKCS12.Provider(Config.Factories);
                    pkcs12Provider.SetCulture(culture, rand, rand);

                    using (var ms = new System.IO.MemoryStream())
                    {
                        CAPI.MemoryStore store = new CAPI.MemoryStore(pkcs12Provider, ms);
                        var info = store.GetContainerInfo(containerName);

                        var auth = new CAPI.PasswordAuthentication(containerPassword);

                        using (CAPI.Container container = store.CreateContainer(info, auth))
                        {
                            container.SetKeyPair(rand, keyUsage, keyFlags, publicKey, privateKey);

                            // Key ids are read back after SetKeyPair, and the certificate is
                            // attached to the first id returned for this key usage.
                            var ids = container.GetKeyIDs(keyUsage);

                            if (ids == null || ids.Length == 0)
                                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_PAIR_NOT_FOUND, new object[] { "" });

                            var certId = ids[0];
                            container.SetCertificate(certId, cert);
                        }

                        return ms.ToArray();
                    }
                }
            }
            catch (Exception exc)
            {
                logger.ErrorFormat("Error at GetPkcs12Container. {0}{1}{2}", exc.Message, Environment.NewLine, exc.StackTrace);
                // Every failure, including a missing key pair, leaves the method with
                // E_EAP_CAPI_GENERIC and the original message.
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_GENERIC, exc.Message);
            }
        }

        /// <summary>
        /// Attaches the certificate from certResponse to the stored pair and sets its
        /// default-container flag. The token itself is not touched; only the list entry changes.
        /// </summary>
        public ITokenCertificate SetCertificate(IPhysicalToken token, string providerName, string containerName, KeySpecs keySpec, string keyId, bool setDefaultContainer, string certResponse)
        {
            try
            {
                SYRERIX.Common.Helpers.CheckNull(token, "token");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(providerName, "providerName");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(containerName, "containerName");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(certResponse, "certResponse");

                var cAlg = CryptoService.GetProviderByName(Config, providerName);

                GetAuthMechanism();

                var keyUsage = CryptoService.GetKeyUsage(keySpec);

                lock (m_InternalKeyPairs)
                {
                    // A given keyId is compared exactly and keySpec is not checked; with no keyId,
                    // keySpec is matched instead, as in the request methods.
                    var keyChainKeyPair = m_InternalKeyPairs.FirstOrDefault(p =>
                                                                        p.TokenKeyPair.ReaderName == token.ReaderName
                                                                        &&
                                                                        p.TokenKeyPair.ContainerName == containerName
                                                                        &&
                                                                        (string.IsNullOrEmpty(keyId) ? p.TokenKeyPair.KeySpecs == keySpec : p.TokenKeyPair.KeyId == keyId));

                    if (keyChainKeyPair == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND, new object[] { containerName });

                    // The Base64 response is decoded into a CAPI certificate using Config's
                    // factories.
                    var cert = new CAPI.Certificate(Convert.FromBase64String(certResponse), Config.Factories);

                    // GetCertificate logs and returns null when building the token certificate
                    // fails, in which case null is stored on the entry and returned to the caller.
                    var tokenCert = GetCertificate(cert,
                                                   keyUsage, token.ReaderName,
                                                   containerName, keyChainKeyPair.TokenKeyPair.KeyId,
                        GetNortaVioviders().FirstOrDefault(p => p.Name.Equals(providerName)));

                    (keyChainKeyPair.TokenKeyPair as TokenKeyPair).Certificate = tokenCert;
                    (keyChainKeyPair.TokenKeyPair as TokenKeyPair).DefaultKeyContainer = setDefaultContainer;

                    return tokenCert;
                }
            }
            catch (Exception exc)
            {
                logger.ErrorFormat("Error set certificate: {0}{1}{2}", exc.Message, Environment.NewLine, exc.StackTrace);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SET_CERT_ERROR, new object[] { exc.Message });
            }
        }

        /// <summary>
        /// Restores a key pair from a PKCS#12 backup into the list, together with a certificate
        /// built from certBody. The entry is appended without removing entries that already exist
        /// for the same reader and container.
        /// </summary>
        public ITokenCertificate ImportCertificateBackup(IPhysicalToken token, KeySpecs keySpec, byte[] keysBackup, byte[] certBody, string providerName, string containerName, string password, bool setDefaultContainer)
        {
            try
            {
                SYRERIX.Common.Helpers.CheckNull(token, "token");
                SYRERIX.Common.Helpers.CheckNull(keysBackup, "keysBackup");
                SYRERIX.Common.Helpers.CheckNull(certBody, "certBody");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(providerName, "providerName");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(containerName, "containerName");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(password, "password");

                var cAlg = CryptoService.GetProviderByName(Config, providerName);

                GetAuthMechanism();

                var keyUsage = CryptoService.GetKeyUsage(keySpec);

                CAPI.PKCS12.Provider pkcs12Provider = new CAPI.PKCS12.Provider(Config.Factories);
                string algID = CryptoService.GetCultureOID(providerName);
                CAPI.ICulture culture = Config.Culture(algID);
                CAPI.IRand rand = Config.Rand(algID, CAPI.RandType.Default);
                pkcs12Provider.SetCulture(culture, rand, rand);

                // The stream wraps the caller's array, so the store reads the backup exactly as
                // given.
                using (var ms = new System.IO.MemoryStream(keysBackup))
                {
                    var store = new CAPI.MemoryStore(pkcs12Provider, ms);
                    var info = store.GetContainerInfo(containerName);

                    var auth = new CAPI.PasswordAuthentication(password);
                    // The container is opened with the backup password; a wrong password fails
                    // here, and the failure is rethrown with the import error code.
                    using (var container = store.OpenContainer(info, System.IO.FileAccess.ReadWrite, auth))
                    {
                        var ids = container.GetKeyIDs(keyUsage);

                        if (ids == null || ids.Length == 0)
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_PAIR_NOT_FOUND, new object[] { "" });

                        // Only the first key id for the key usage derived from keySpec is
                        // restored, even if the backup holds more.
                        var publicKey = container.GetPublicKey(ids[0]);
                        var privateKey = container.GetPrivateKey(ids[0]);

                        var cert = new CAPI.Certificate(certBody, Config.Factories);

                        // KeyId is computed from keySpec, as for generated pairs, and is not read
                        // from the backup.
                        ITokenKeyPair tokenKeyPair = new TokenKeyPair
                        {
                            ContainerName = containerName,
                            KeySpecs = keySpec,
                            KeyId = GetKeyId(keySpec),
                            ReaderName = token.ReaderName,
                            Provider = GetNortaVioviders().FirstOrDefault(p => p.Name.Equals(providerName))
                        };

                        var tokenCert = GetCertificate(cert, keyUsage, token.ReaderName, containerName, tokenKeyPair.KeyId, tokenKeyPair.Provider);

                        (tokenKeyPair as TokenKeyPair).Certificate = tokenCert;
                        (tokenKeyPair as TokenKeyPair).DefaultKeyContainer = setDefaultContainer;
                        var internalKeyPair = new InternalKeyPair
                        {
                            PrivateKey = privateKey,
                            PublicKey = publicKey,
                            TokenKeyPair = tokenKeyPair
                        };

                        // The new entry goes to the end of the list, so an older entry with the
                        // same reader and container still wins lookups that use FirstOrDefault.
                        lock (m_InternalKeyPairs)
                        {
                            m_InternalKeyPairs.Add(internalKeyPair);
                        }

                        return tokenCert;
                    }
                }
            }
            catch (Exception exc)
            {
                logger.ErrorFormat("Error import certificate: {0}{1}{2}", exc.Message, Environment.NewLine, exc.StackTrace);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_IMPORT_CERT_BACKUP_ERROR, new object[] { exc.Message });
            }
        }

        /// <summary>
        /// Removes one stored pair for the container. The provider name must resolve in
        /// Config.Factories.Providers; when the indexer yields null, the method returns without
        /// touching the list.
        /// </summary>
        public void DeleteContainer(IPhysicalToken token, ITokenContainer container)
        {
            try
            {
                var cAlg = Config.Factories.Providers[container.Provider.Name];

                if (cAlg == null)
                {
                    return;
                }

                lock (m_InternalKeyPairs)
                {
                    // Only the first matching entry is removed, so with both a KeyExchange and a
                    // Signature pair in one container the other pair stays listed. No match is
                    // silently accepted.
                    var keysCont = m_InternalKeyPairs.FirstOrDefault(p =>
                                                                        p.TokenKeyPair.ReaderName == token.ReaderName
                                                                        &&
                                                                        p.TokenKeyPair.ContainerName == container.Name);

                    if (keysCont != null)
                    {
                        m_InternalKeyPairs.Remove(keysCont);
                    }
                }
            }
            catch (Exception exc)
            {
                logger.Error("Error delete certificate", exc);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_CONTAINER_ERROR, new object[] { exc.Message });
            }
        }

        /// <summary>
        /// Removes the whole key pair entry whose certificate matches, including its keys, not just
        /// the certificate. GetProviderByName is still called first, so an unknown provider name
        /// fails with the delete-certificate error code.
        /// </summary>
        public void DeleteCertificate(IPhysicalToken token, ITokenCertificate certificate)
        {
            try
            {
                var cAlg = CryptoService.GetProviderByName(Config, certificate.Provider.Name);

                lock (m_InternalKeyPairs)
                {
                    // An entry matches only on reader, container, KeyId and a non-null certificate
                    // with an equal thumbprint; a certificate with no match leaves the list
                    // unchanged and raises no error.
                    var keyChainKeyPair = m_InternalKeyPairs.FirstOrDefault(p =>
                                                                        p.TokenKeyPair.ReaderName == token.ReaderName
                                                                        &&
                                                                        p.TokenKeyPair.ContainerName == certificate.ContainerName
                                                                        &&
                                                                        p.TokenKeyPair.KeyId == certificate.KeyId
                                                                        &&
                                                                        p.TokenKeyPair.Certificate != null
                                                                        &&
                                                                        p.TokenKeyPair.Certificate.Thumbprint == certificate.Thumbprint);

                    if (keyChainKeyPair != null)
                    {
                        m_InternalKeyPairs.Remove(keyChainKeyPair);
                    }
                }
            }
            catch (Exception exc)
            {
                logger.Error("Error delete certificate", exc);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_CERT_ERROR, new object[] { exc.Message });
            }
        }

        /// <summary>
        /// Unlike DeleteContainer and DeleteCertificate, a pair that cannot be found is treated as
        /// an error.
        /// </summary>
        public void DeleteKeyPair(IPhysicalToken token, ITokenKeyPair keyPair)
        {
            try
            {
                lock (m_InternalKeyPairs)
                {
                    var keyChainKeyPair = m_InternalKeyPairs.FirstOrDefault(p =>
                                                                        p.TokenKeyPair.ReaderName == token.ReaderName
                                                                        &&
                                                                        p.TokenKeyPair.ContainerName == keyPair.ContainerName
                                                                        &&
                                                                        p.TokenKeyPair.KeyId == keyPair.KeyId);

                    // Thrown inside the try block, so callers receive it rewrapped with the
                    // delete-key-pair code and the original message.
                    if (keyChainKeyPair == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND, new object[] { keyPair.ContainerName });

                    m_InternalKeyPairs.Remove(keyChainKeyPair);
                }
            }
            catch (Exception exc)
            {
                logger.Error("Error delete keypair", exc);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_KEY_PAIR_ERROR, new object[] { exc.Message });
            }
        }

        /// <summary>
        /// Drops every entry for the token's reader, including the pair in the "Authenticator"
        /// container.
        /// </summary>
        public void ClearTokenContent(IPhysicalToken token)
        {
            try
            {
                lock (m_InternalKeyPairs)
                {
                    m_InternalKeyPairs.RemoveAll(p => p.TokenKeyPair.ReaderName == token.ReaderName);
                }
            }
            catch (Exception exc)
            {
                logger.Error("Error delete all containers", exc);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_ALL_CONTAINERS_ERROR, new object[] { exc.Message });
            }
        }
        #endregion

        #region CAPI2

        public string GetRequestSubject(string request)
        {
            // Checked outside the try block, so a null or empty request reaches the caller as the
            // check's own exception, not wrapped with the build message.
            SYRERIX.Common.Helpers.CheckNullOrEmpty(request, "Request");

            try
            {
                return CryptoService.GetRequestSubjectName(request);
            }
            catch (Exception exc)
            {
                throw new Exception("Error at building request", exc);
            }
        }

        /// <summary>
        /// Creates a key pair and a self-signed certificate for "CN=" plus subject, and returns
        /// both as a PKCS#12 image with an empty password. It uses a fresh Factory and the ANSI
        /// culture rather than Config, and never touches the in-memory list.
        /// </summary>
        public byte[] CreateSelfsignedCertificate(string subject, CertificateExtension[] extentions)
        {
            using (var ms = new System.IO.MemoryStream())
            {
                KeyValuePair<string, CAPI.KeyUsage>[] keyUsages =
                {
                    new KeyValuePair<string, CAPI.KeyUsage>("1.2.840.113549.1.1.1", CAPI.KeyUsage.keyAgreement),
                    new KeyValuePair<string, CAPI.KeyUsage>("1.2.840.113549.1.1.1", CAPI.KeyUsage.digitalSignature)
                };

                // The culture is fixed to the ANSI instance, and both random arguments use the
                // shared CAPI.Rand instance.
                CAPI.ICulture culture = CAPI.ANSI.Culture.Instance;

                var factory = new Factory();
                var pkcs12Provider = new Aladdin.CAPI.PKCS12.Provider(factory);
                pkcs12Provider.SetCulture(culture, CAPI.Rand.Instance, CAPI.Rand.Instance);
                // Key parameters and the usage used for both key and certificate come from the
                // second keyUsages entry, digitalSignature.
                var parameters = culture.KeyParameters(keyUsages[1].Key, keyUsages[1].Value);

                var store = new CAPI.MemoryStore(pkcs12Provider, ms);
                // The container is created under a null name and an empty password, and the same
                // info and auth are used again for the reopen and delete below.
                var info = store.GetContainerInfo(null);

                var auth = new CAPI.PasswordAuthentication("");

                Aladdin.CAPI.Certificate cert = null;
                byte[] certID = null;

                using (var container = store.CreateContainer(info, auth))
                {
                    CAPI.IPublicKey publicKey;
                    CAPI.IPrivateKey privateKey;

                    // The key is generated straight into the container as exportable, and the
                    // returned id later names the slot that receives the certificate.
                    certID = CAPI.Crypto.GenerateKeyPair(factory, parameters, keyUsages[1].Value, CAPI.KeyFlags.Exportable, container, out publicKey, out privateKey);


                    var signParameters = culture.SignParameters(privateKey.KeyFactory.Oid, CAPI.Rand.Instance);

                    // The subject is prefixed with "CN=", so a subject of "Alice" encodes as the
                    // name "CN=Alice", used both as subject and issuer.
                    var encSubject = CAPI.PKI.EncodeDistinguishedName("CN=" + subject);
                    var notBefore_dt = DateTime.Now;
                    var notAfter_dt = notBefore_dt.AddYears(1);

                    Extensions exts = extentions != null ? new Extensions(CryptoService.ConvertExtensions(extentions)) : null;

                    // Serial number zero; validity runs from the local current time to one year
                    // later. A null extensions array gives a certificate with no extensions.
                    cert = CAPI.PKI.CreateCertificate(factory, CAPI.Rand.Instance, encSubject, Aladdin.Math.BigInteger.Zero, encSubject,
                                                 publicKey, keyUsages[1].Value, notBefore_dt, notAfter_dt, exts, signParameters, privateKey);
                }

                // The container is reopened for writing because the certificate exists only after
                // the creating block has closed.
                using (var container = store.OpenContainer(info, System.IO.FileAccess.ReadWrite, auth))
                {
                    container.SetCertificate(certID, cert);
                }

                // ToArray copies only the data written, so the image is not affected by the
                // delete below.
                var buffer = ms.ToArray();

                // Runs after the bytes were copied, so deleting the container from the store does
                // not empty the returned image.
                store.DeleteContainer(info, auth);

                return buffer;
            }
        }



        public CertificateExtension[] GetCertificateExtensions(byte[] certBlob)
        {
            return CryptoService.GetCertificateExtensions(Config, certBlob);
        }

        #endregion

        #region Certificates backup restore

        /// <summary>
        /// Forwards unchanged to the CryptoService instance made in the constructor; the in-memory
        /// list is not consulted.
        /// </summary>
        public byte[] ExportCertificateBackup(byte[] keysBackup, byte[] certBody, KeySpecs keySpec, string providerName, string containerName, string backupPassword, string exportPassword)
        {
            return m_InternalCryptoService.ExportCertificateBackup(keysBackup, certBody, keySpec, providerName, containerName, backupPassword, exportPassword);
        }

        #endregion Certificates backup restore

        #region

        public ITokenCertificate GetCertificateFromPkcs12Container(byte[] pkcs12Container, string containerPassword)
        {
            throw new NotImplementedException();
        }

        public byte[] ExportKeysBackupFromPkcs12Container(byte[] pkcs12Container, string containerPassword, string backupPassword)
        {
            throw new NotImplementedException();
        }

        #endregion



        #region Misc
        public byte[] GetRandomData(string providerName, int size)
        {
            // The bytes come from the platform random number generator, and providerName has no
            // influence on them. size 0 gives an empty array; a negative size throws
            // OverflowException when the array is allocated.
            var bytes = new byte[size];
            System.Security.Cryptography.RandomNumberGenerator.Create().GetBytes(bytes);
            return bytes;
        }

        public void ImportPkcs12Container(IPhysicalToken token, byte[] pkcs12Container, string providerName, string containerName, string password, bool setDefaultContainer)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reports the provider of this reader's "Authenticator" pair, or null when
        /// CreateAuthenticator has not stored one.
        /// </summary>
        public StsAuthenticatorInfo GetAuthenticatorInfo(IPhysicalToken token)
        {
            StsAuthenticatorInfo ret = null;
            lock (m_InternalKeyPairs)
            {
                InternalKeyPair keyChainKeyPair = m_InternalKeyPairs.FirstOrDefault(t => t.TokenKeyPair != null && t.TokenKeyPair.ReaderName == token.ReaderName && t.TokenKeyPair.ContainerName == "Authenticator");
                if (keyChainKeyPair != null)
                {
                    ret = new StsAuthenticatorInfo();
                    ret.Provider = keyChainKeyPair.TokenKeyPair.Provider.Name;
                }
            }
            return ret;
        }

        /// <summary>
        /// Produces a CMS SignedData message over data with the private key of the stored pair
        /// matching the certificate's reader, container and KeyId, then returns the encoded
        /// ContentInfo. There is no catch block, so failures reach the caller unchanged.
        /// </summary>
        public byte[] SignData(IPhysicalToken token, ITokenCertificate signCertificate, byte[] data, SignCryptographicObject signCryptographicObject)
        {
            logger.Debug(">>> SignDataByToken begin");

            try
            {
                var cultureOID = CryptoService.GetCultureOID(signCertificate.Provider.Name);

                var culture = Config.Culture(cultureOID);

                var keyUsage = CryptoService.GetKeyUsage(signCertificate.KeySpecs);

                var rand = Config.Rand(cultureOID, CAPI.RandType.Default);

                lock (m_InternalKeyPairs)
                {
                    // keySpec is not part of this match; the KeyId carried by the certificate,
                    // such as "01" or "02", selects the pair.
                    var keyChainKeyPair = m_InternalKeyPairs.FirstOrDefault(p =>
                                                                        p.TokenKeyPair.ReaderName == token.ReaderName
                                                                        &&
                                                                        p.TokenKeyPair.ContainerName ==
                                                                        signCertificate.ContainerName
                                                                        &&
                                                                        p.TokenKeyPair.KeyId == signCertificate.KeyId);

                    if (keyChainKeyPair == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND, new object[] { signCertificate.ContainerName });

                    var privateKey = keyChainKeyPair.PrivateKey;

                    // The certificate body is embedded as the signer certificate. Hash and
                    // signature parameters come from the culture of the certificate's provider and
                    // from the private key's OID.
                    var cert = new CAPI.Certificate(signCertificate.Body, Config.Factories);

                    AlgorithmIdentifier hashParameters = culture.HashParameters(rand);
                    AlgorithmIdentifier signParameters =
                        culture.SignHashParameters(privateKey.KeyFactory.Oid, rand);

                    Attributes attributes = null;
                    // Signed attributes are optional. When present, they must be Base64 of an
                    // encoded attribute set, which is decoded before signing.
                    if ((signCryptographicObject != null) && (signCryptographicObject.EncodedAttributes != null))
                    {
                        attributes = new Attributes(Encodable.Decode(Convert.FromBase64String(signCryptographicObject.EncodedAttributes)));
                    }


                    //1.2.840.113549.1.7.1 - dataType , data  (dataType - data,  signedData, envelopedData, digestData, encrypted, authenticatedData, digestedData, compressedData
                    var sd = CAPI.CMS.SignData(Config.Factories, rand, privateKey,
                                                       cert, hashParameters, signParameters, "1.2.840.113549.1.7.1", data, attributes, null);

                    // The SignedData is wrapped in a ContentInfo, and its encoding is the returned
                    // message.
                    var signedMsg = new ContentInfo("1.2.840.113549.1.7.2", sd);
                    return signedMsg.Encoded;

                }
            }
            finally
            {
                // Runs in finally, so the closing debug line is written even when signing throws.
                logger.Debug("<<< SignDataByToken begin");
            }
        }

        /// <summary>
        /// Generates a 1024-bit keyAgreement pair, stores it as this reader's single
        /// "Authenticator" entry, and returns a certificate for it that is signed with its own
        /// private key. Every failure is rethrown as StsTokenAuthenticationException.
        /// </summary>
        public byte[] CreateAuthenticator(IPhysicalToken token, string providerName, CertificateExtension[] extentions = null)
        {
            CAPI.IPublicKey pubkey = null;
            CAPI.IPrivateKey privkey = null;
            CAPI.KeyFlags kf = CAPI.KeyFlags.None;
            CAPI.KeyUsage ku = CAPI.KeyUsage.keyAgreement;
            try
            {
                CAPI.IProvider cAlg = CryptoService.GetProviderByName(Config, providerName);

                if (cAlg == null)
                {
                    throw new Exception(string.Format("Provider \"{0}\" not found", providerName));
                }

                string algID = CryptoService.GetCultureOID(providerName);

                CAPI.ICulture culture = Config.Culture(algID);
                AlgorithmIdentifier parameters = culture.KeyParameters(algID,
                    (CAPI.KeyUsage)ku);
                CAPI.IKeyFactory keyFactory =
                    cAlg.Factory.GetKeyFactory(parameters);
                CAPI.IRand rand = Config.Rand(algID, CAPI.RandType.Default);

                // The key size is fixed at 1024 and the usage at keyAgreement, whatever the
                // provider.
                CAPI.IKeyPairGenerator generator = CryptoService.GetInMemoryKeyPairGenerator(cAlg, rand, keyFactory, 1024);

                // The two random bytes from m_Random become the KeyId as four hex characters, so
                // ids range over 65536 values.
                var id = new byte[2];
                generator.Generate(ku, kf, null, out pubkey, out privkey);
                m_Random.NextBytes(id);
                var tokenKeyPair = new TokenKeyPair
                    {
                        ContainerName = "Authenticator",
                        KeySpecs = KeySpecs.KeyExchange,
                        KeyId = Helpers.ByteArrayToHexString(id),
                        ReaderName = token.ReaderName,
                        Provider = GetNortaVioviders().FirstOrDefault(p => p.Name.Equals(providerName))
                    };

                var internalKeyPair = new InternalKeyPair
                    {
                        PrivateKey = privkey,
                        PublicKey = pubkey,
                        TokenKeyPair = tokenKeyPair
                    };


                lock (m_InternalKeyPairs)
                {
                    // Any earlier authenticator of this reader is removed in the same lock as the
                    // add, so at most one entry per reader is added here. The pair is stored
                    // before the certificate is built, so a certificate failure still leaves the
                    // new pair stored.
                    var agent = m_InternalKeyPairs.FirstOrDefault(t => t.TokenKeyPair != null && t.TokenKeyPair.ReaderName == token.ReaderName && t.TokenKeyPair.ContainerName == "Authenticator");
                    if (agent != null) m_InternalKeyPairs.Remove(agent);
                    m_InternalKeyPairs.Add(internalKeyPair);
                }

                var parExt = extentions == null ? null : new Extensions(CryptoService.ConvertExtensions(extentions));
                var encodedName = CAPI.PKI.EncodeDistinguishedName("CN=Authenticator");
                var signParameters = culture.SignParameters(algID, rand);
                // Subject and issuer are both "CN=Authenticator", the serial is one, and the
                // validity runs three years from the local current time; only the encoded bytes
                // are returned.
                return CAPI.PKI.CreateCertificate(Config.Factories, rand, encodedName, Aladdin.Math.BigInteger.One,
                                                                   encodedName, (CAPI.IPublicKey)pubkey, ku,
                                                                   DateTime.Now, DateTime.Now.AddYears(3),
                                                                   parExt, signParameters, (CAPI.IPrivateKey)privkey).Encoded;
            }
            catch (Exception exc)
            {
                throw new StsTokenAuthenticationException(StsTokenAuthenticationException.E_EAP_TOKEN_AUTH_CREATE_AUTHENTICATOR, exc);
            }
        }

        /// <summary>
        /// Answers an STS challenge. The encrypted random is decrypted with the reader's
        /// authenticator key and the server certificate, combined with 32 fresh random bytes, and
        /// the combined value is signed. The method has no catch block, so every failure
        /// propagates.
        /// </summary>
        public StsRandomClientResponse CreateStsClientResponse(IPhysicalToken token, StsGetRandomResult randomResult)
        {
            InternalKeyPair keyChainKeyPair = null;

            lock (m_InternalKeyPairs)
            {
                keyChainKeyPair = m_InternalKeyPairs.FirstOrDefault(k => k.TokenKeyPair != null && k.TokenKeyPair.ReaderName == token.ReaderName && k.TokenKeyPair.ContainerName == "Authenticator");

            }
            // Thrown when CreateAuthenticator has not run for this reader or the entry was
            // cleared; the message is a fixed text.
            if (keyChainKeyPair == null)
            {
                throw new Exception("Не найдена ключевая пара аутентифкатора на КН.");
            }
            CAPI.IProvider nortaViovider = CryptoService.GetProviderByName(Config, randomResult.AuthenticatorProvider);
            StsRandomClientResponse res = new StsRandomClientResponse(randomResult);

            // EncryptRandomStr must be Base64; the decoded bytes, the private key and the
            // certificate built from PublicAuthenticator go to DecryptData.
            byte[] enc = Convert.FromBase64String(randomResult.EncryptRandomStr);
            CAPI.IRand rand = nortaViovider.GetRand(CAPI.RandType.Default);
            CAPI.IPrivateKey privateKey = keyChainKeyPair.PrivateKey;
            CAPI.Certificate cert = new CAPI.Certificate(randomResult.PublicAuthenticator, nortaViovider.Factory);
            byte[] ResRand1 = DecryptData(privateKey, cert, enc);

            // The client contributes 32 bytes from the provider's default random generator, and
            // StsRandom pairs them with the decrypted server value.
            byte[] byRandom = new byte[32];
            rand.Generate(byRandom, 0, byRandom.Length);
            StsRandom r = new StsRandom(ResRand1, byRandom);

            AlgorithmIdentifier signParameters = Config.Culture(privateKey.KeyFactory.Oid).SignParameters(privateKey.KeyFactory.Oid, rand);

            // The signed data is the UTF-8 form of the StsRandom's string form, so the verifier
            // must rebuild that exact string.
            byte[] dataToSign = System.Text.Encoding.UTF8.GetBytes(r.ToString());

            var signResult = SignData(rand, privateKey, signParameters, dataToSign);
            res.Random = r;
            res.ClientSign = Convert.ToBase64String(signResult);
            return res;
        }

        /// <summary>
        /// Creates an ISignData algorithm through the private key's own provider and signs the
        /// whole array, from offset 0 to data.Length.
        /// </summary>
        protected byte[] SignData(CAPI.IRand rand, CAPI.IPrivateKey privateKey, AlgorithmIdentifier parameters, byte[] data)
        {
            var alg = (CAPI.ISignData)privateKey.Provider.CreateAlgorithm(parameters, typeof(CAPI.ISignData), privateKey);
            return CAPI.Crypto.SignData(alg, privateKey, rand, data, 0, data.Length);
        }

        #endregion Misc

        #region

        /// <summary>
        /// Converts a CAPI certificate into a TokenCertificate bound to the given reader,
        /// container, key id and provider. A null certificate gives null, and any failure is logged
        /// and also gives null instead of throwing.
        /// </summary>
        private TokenCertificate GetCertificate(CAPI.Certificate certificate, CAPI.KeyUsage keyUsage, string readerName, string containerName, string keyId, NortaViovider provider)
        {
            TokenCertificate tcert = null;

            try
            {
                if (certificate != null)
                {
                    // The framework X509Certificate2 is built only to read the thumbprint and
                    // serial number in its hex string form.
                    var cert = new X509Certificate2(certificate.Encoded);

                    tcert = new TokenCertificate();
                    tcert.Body = certificate.Encoded;
                    tcert.IssuerName = certificate.IssuerName;
                    tcert.SubjectName = certificate.SubjectName;
                    tcert.ExpiredOn = certificate.NotAfter;
                    tcert.IssuedOn = certificate.NotBefore;
                    // BitConverter.ToString writes the encoded public key as dash-separated hex
                    // pairs, so the bytes 0x0A and 0xFF become "0A-FF".
                    tcert.PublicKeyInfo = BitConverter.ToString(certificate.PublicKey.
                                                    KeyFactory.EncodePublicKey(
                                                    certificate.PublicKey).Value);
                    tcert.Thumbprint = cert.Thumbprint;
                    tcert.SerialNumber = cert.SerialNumber;
                    tcert.ReaderName = readerName;
                    tcert.ContainerName = containerName;
                    tcert.Provider = provider;
                    tcert.KeyId = keyId;
                    tcert.KeySpecs = CryptoService.GetKeySpecs(keyUsage);
                }
            }
            catch (Exception exc)
            {
                // The exception is swallowed here, and callers receive null.
                logger.ErrorFormat("Error fetсhing certificate from container {0}: {1}", containerName, exc.Message);
            }

            return tcert;
        }
        #endregion

        /// <summary>
        /// Maps the key spec to the fixed KeyId stored on each pair: KeyExchange to "01" and
        /// Signature to "02". Any other value throws ArgumentException.
        /// </summary>
        internal static string GetKeyId(KeySpecs keySpec)
        {
            switch (keySpec)
            {
                case KeySpecs.KeyExchange: { return "01"; }
                case KeySpecs.Signature: { return "02"; }
            }
            throw new ArgumentException("Invalid keySpec value");
        }

        internal static NortaViovider GetTokenDefaultProvider(CAPI.IEnvironment config, IPhysicalToken token)
        {
            // For a user store token, the provider is fixed by name; the result is null when that
            // name is not among the configured providers.
            if (UserStoreSyncHelper.IsUserStore(token.TokenId))
            {
                return CryptoService.GetNortaVioviders(config).Where(p => p.Name == "Microsoft Base Smart Card Crypto Provider").FirstOrDefault();
            }
            if (token.Applets == null || token.Applets.Length == 0)
            {
                return null;
            }
            // The applet with the fixed id is preferred, matched case-insensitively; otherwise the
            // token's first applet is used.
            ITokenApplet applet = token.Applets.FirstOrDefault(a => string.Equals(a.AppletId, "DBBF8885-DBD3-416E-A112-39108869BF0E", StringComparison.InvariantCultureIgnoreCase))
                    ??
                    token.Applets.First();
            // The applet must be listed among the supported applets by id, compared
            // case-insensitively, or E_EAP_CAPI_APPLET_NOT_FOUND is thrown.
            CAPI.IAppletDescription desc = config.TokenServices.SupportedApplets.FirstOrDefault(d => d.Id.ToString().Equals(applet.AppletId, StringComparison.InvariantCultureIgnoreCase));
            if (desc == null)
            {
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);
            }
            CAPI.IProvider bestProvider = null;
            CAPI.IProvider[] providers = desc.AvailableProviders;
            if (providers.Length == 0)
            {
                return null;
            }
            // The first available provider is chosen and mapped to a NortaViovider by exact name;
            // no match, an empty list or a null first element all give null.
            bestProvider = providers.First();
            if (bestProvider != null)
            {
                return CryptoService.GetNortaVioviders(config).FirstOrDefault(c => c.Name.Equals(bestProvider.Name));
            }
            return null;
        }

        /// <summary>
        /// Returns the password's UTF-8 bytes, and null for a null password.
        /// </summary>
        public byte[] EncryptSecurLogonProfilePassword(string sid, string password)
        {
            if (password == null)
            {
                return null;
            }
            return System.Text.Encoding.UTF8.GetBytes(password);
        }

        /// <summary>
        /// Reverses EncryptSecurLogonProfilePassword by UTF-8 decoding, so a round trip returns the
        /// original string, and null maps to null.
        /// </summary>
        public string DecryptSecurLogonProfilePassword(string sid, byte[] passwordData)
        {
            if (passwordData == null)
            {
                return null;
            }
            return System.Text.Encoding.UTF8.GetString(passwordData);
        }

        public byte[] GetCertificateBackupFromArchivedKey(CertificateInfo[] keyRecoveryCertificates, byte[] archivedKeyBlob, string targetCertificateThumbprint, string backupPassword)
        {
            throw new NotImplementedException();
        }

        public void ChangeContainerPin(IPhysicalToken token, ITokenContainer container, string currentPin, string newPin)
        {
            throw new NotImplementedException();
        }
    }
}
