/*
 * Emulates a token-backed crypto service entirely in memory. Key pairs that are generated,
 * imported or made for the authenticator become InternalKeyPair records in one list, tagged with
 * reader name, container name, key id and provider. Generation first removes any record for the
 * same reader and container and then adds the new one. Certificate requests, certificate binding,
 * signing and deletion find records by those tags while holding a lock on the list.
 * Password-protected PKCS#12 memory stores carry key backups in and out, and many of the remaining
 * calls pass Config to static CryptoService helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Crypto;
using Aladdin.CAPI;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using MelmeLin.Common.Exceptions;
using System.Security.Cryptography.X509Certificates;
using IAuthResult = MelmeLin.Common.Crypto.IAuthResult;
using ITokenSession = MelmeLin.Common.Tokens.ITokenSession;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.CAPI.PKCS12;
using System.IO;
using log4net;
using SYRERIX.Common;
using System.Xml.Linq;
using MelmeLin.Common.Tokens.Authentication;
using Stream=System.IO.Stream;
using StreamReader=System.IO.StreamReader;
using File=System.IO.File;
using FileMode=System.IO.FileMode;
using BigInteger=Aladdin.Math.BigInteger;
using KeyUsage=Aladdin.CAPI.KeyUsage;
using Certificate=Aladdin.CAPI.Certificate;
using ILog = log4net.ILog;
using IProvider = Aladdin.CAPI.IProvider;
using Container = Aladdin.CAPI.Container;
using Extensions = Aladdin.ASN1.ISO.PKIX.Extensions;
using ASN1 = Aladdin.ASN1;


namespace MelmeLin.CAPI.Adapter.SyncStub
{
    /// <summary>
    /// Plays the part of a physical token: every record lives only in this instance's list, so it
    /// is gone when the instance is.
    /// </summary>
    public class CryptoServiceInMemoryStub : ServiceBase, ICryptoService
    {

        /// <summary>
        /// One shared log4net logger, used by the error paths and by the begin and end messages in
        /// SignData.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(CryptoService));

        

        /// <summary>
        /// Read only by GetAuthMechanism; when it is null, the library's PIN dialog authentication
        /// is chosen.
        /// </summary>
        private Func<string> m_PasswordCallback;
        /// <summary>
        /// Seeded from the current millisecond (0 to 999) and used only to make the two random
        /// key-id bytes in CreateAuthenticator.
        /// </summary>
        private Random m_Random = new Random(DateTime.Now.Millisecond);

        /// <summary>
        /// Storage for containers key
        /// </summary>
        private List<InternalKeyPair> m_InternalKeyPairs = new List<InternalKeyPair>();


        /// <summary>
        /// Starts with an empty key-pair list.
        /// </summary>
        public CryptoServiceInMemoryStub()
        {           
        }

        /// <summary>
        /// Preloads the list with the given records, so lookups by reader, container and key id can
        /// find them at once.
        /// </summary>
        public CryptoServiceInMemoryStub(InternalKeyPair[] keyPairs)
        {
            // A null array is rejected here, before AddRange would see it.
            SYRERIX.Common.Helpers.CheckNull(keyPairs, "KeyPairs");
            // The records are added as given and not checked for duplicate reader and container
            // pairs.
            m_InternalKeyPairs.AddRange(keyPairs);
        }


        /// <summary>
        /// Picks the authentication object the generation, request and import methods ask for.
        /// </summary>
        private Authentication GetAuthMechanism()
        {
            if (m_PasswordCallback == null)
            {
                // With no callback set, the library's interactive PIN dialog authentication is
                // used.
                return Aladdin.CAPI.GUI.PinDialog.Authentication;
            }

            // With a callback set, password authentication is built around a PasswordCallback
            // lambda.
            return new PasswordAuthentication(new PasswordCallback((info, function) => m_PasswordCallback));
        }


        #region ICryptoService Members

        /// <summary>
        /// Supplies authentication data for the base class. GetAuthData forwards to it, and
        /// IsAuthRequired reports whether any handler is attached.
        /// </summary>
        public event AuthDelegate OnAuthRequired;
        /// <summary>
        /// Invokes the event with all four arguments and returns whatever the handler returns.
        /// </summary>
        protected override IAuthResult GetAuthData(string readerName, ITokenSession session, string appletId, IAuthenticator authenticator)
        {
            // If no handler is attached, this call throws NullReferenceException, so it relies on
            // IsAuthRequired being checked first.
            return OnAuthRequired(readerName, session, appletId, authenticator);
        }

        protected override bool IsAuthRequired
        {
            // True exactly when at least one handler is subscribed to OnAuthRequired.
            get { return OnAuthRequired != null; }
        }

        /// <summary>
        /// Collects certificates from every configured provider by calling the per-provider
        /// overload once for each, then flattens them into one array.
        /// </summary>
        public ITokenCertificate[] EnumerateCertificates(IPhysicalToken token)
        {
            // A failure for any one provider is raised as a CAPIAdapterException from the inner
            // call, and that stops the whole enumeration.
            return GetNortaVioviders().SelectMany(p => EnumerateCertificates(token, p.Name)).ToArray();
        }


        /// <summary>
        /// Returns the certificates bound to stored key pairs for this reader and provider. Records
        /// with no certificate are skipped.
        /// </summary>
        public ITokenCertificate[] EnumerateCertificates(IPhysicalToken token, string providerName)
        {
            try
            {
                ITokenCertificate[] certs = null;
                // Resolves the provider by name so its Name can be compared with each record's
                // Provider.Id.
                IProvider provider = CryptoService.GetProviderByName(Config, providerName);
                lock (m_InternalKeyPairs)
                {
                    // Reader names are matched exactly. Provider ids are matched ignoring case, so
                    // "Prov" and "PROV" are treated as the same.
                    certs = (from p in m_InternalKeyPairs where p.TokenKeyPair.ReaderName == token.ReaderName && p.TokenKeyPair.Provider.Id.Equals(provider.Name, StringComparison.InvariantCultureIgnoreCase) && p.TokenKeyPair.Certificate != null select p.TokenKeyPair.Certificate).ToArray();
                }
                // Copies the array that was built inside the lock, so the caller gets an array the
                // list does not share.
                return certs.ToArray();
            }
            catch (Exception ex)
            {
                logger.Error("Error enum certificates", ex);
                // Every failure, including a bad provider name, becomes an enum-certificates
                // CAPIAdapterException that keeps the original as its inner exception.
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_ENUM_CERT_ERROR, ex, ex.Message);
            }
        }

        /// <summary>
        /// Not available in this in-memory variant; every call throws.
        /// </summary>
        public ITokenCertificate[] EnumerateCertificates(IPhysicalToken token, ITokenKeyPair keyPair)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The list of providers comes from configuration through the shared CryptoService helper.
        /// </summary>
        public NortaViovider[] GetNortaVioviders()
        {
            return CryptoService.GetNortaVioviders(Config);
        }

        /// <param name="keySize">in bits</param>
        public ITokenKeyPair GenerateKeyPair(IPhysicalToken token, string providerName, KeySpecs keySpec, int keySize, string containerName)
        {
            // Creates a key pair in memory and registers it under this reader and container. Any
            // earlier record for that pair is replaced.
            try
            {
                // The token, provider name and container name must be present, or the call fails
                // before anything is removed.
                Helpers.CheckNull(token, "token");
                Helpers.CheckNullOrEmpty(providerName, "providerName");
                Helpers.CheckNullOrEmpty(containerName, "containerName");

                // The provider name determines the algorithm culture OID, which then drives the
                // key parameters, the random source and AlgType.
                string cultureOID = CryptoService.GetCultureOID(providerName);
                ICulture culture = null;
                // KeySpecs is turned into a library KeyUsage, which is passed both to the
                // parameter lookup and to the generator.
                KeyUsage keyUsage = CryptoService.GetKeyUsage(keySpec);

                KeyFlags keyFlags = 0;
                IPublicKey publicKey = null;
                IPrivateKey privateKey = null;

                Authentication auth = GetAuthMechanism();

                lock (m_InternalKeyPairs)
                {
                    // Every record for this reader and container is dropped before generation,
                    // whatever its key spec. If a later step throws, the old keys stay removed.
                    m_InternalKeyPairs.RemoveAll(p => p.TokenKeyPair.ReaderName == token.ReaderName && p.TokenKeyPair.ContainerName == containerName);
                }

                culture = Config.Culture(cultureOID);
                IProvider provider = CryptoService.GetProviderByName(Config, providerName);

                // Culture key parameters for the OID and usage select the key factory that the
                // in-memory generator uses.
                AlgorithmIdentifier parameters = culture.KeyParameters(cultureOID, keyUsage);
                IKeyFactory keyFactory = provider.Factory.GetKeyFactory(parameters);
                IRand random = Config.Rand(cultureOID, RandType.Default);
                // keySize is in bits and goes unchanged to the generator helper.
                IKeyPairGenerator generator = CryptoService.GetInMemoryKeyPairGenerator(provider, random, keyFactory, keySize);
                String containerPath = String.Format(@"\\.\{0}\{1}", token.ReaderName, containerName);

                // No flags are passed, and the null argument means no key id is supplied to the
                // generator.
                generator.Generate(keyUsage, keyFlags, null, out publicKey, out privateKey);

                // The public descriptor of the new pair. KeyId is fixed by key spec: "01" for
                // exchange, "02" for signature.
                ITokenKeyPair tkp = new TokenKeyPairExt()
                {
                    ContainerName = containerName,
                    KeySpecs = keySpec,
                    KeyId = GetKeyId(keySpec),
                    ReaderName = token.ReaderName,
                    Provider = GetNortaVioviders().FirstOrDefault(p => p.Name.Equals(providerName)),
                    AlgType = CryptoService.OidToAlgType(cultureOID)
                };

                // Keeps the real key objects next to the descriptor. Later lookups that match the
                // descriptor use these keys.
                var internalRecord = new InternalKeyPair()
                {
                    PrivateKey = privateKey,
                    PublicKey = publicKey,
                    TokenKeyPair = tkp,
                };

                lock (m_InternalKeyPairs)
                {
                    // The record is added in a second lock after generation, so between the
                    // removal and this add the container has no record.
                    m_InternalKeyPairs.Add(internalRecord);
                }

                // Returns the descriptor only. The keys stay inside this instance.
                return tkp;
            }
            catch (Exception ex)
            {
                logger.Error("Error at generate key pair", ex);
                // Failures are logged and rethrown as a generate-key-pair CAPIAdapterException
                // with the cause attached.
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_GENERATE_KEY_PAIR_ERROR, ex, ex.Message);
            }
        }

        /// <param name="keySize">in bits</param>
        public ITokenKeyPair GenerateKeyPairWithExport(IPhysicalToken token, string providerName, KeySpecs keySpec, int keySize, string containerName, string backupPassword, out byte[] exportedKeyPair)
        {
             // Does what GenerateKeyPair does and also returns the new pair as a PKCS#12 memory
             // store protected by backupPassword.
             try
            {
                Helpers.CheckNull(token, "token");
                Helpers.CheckNullOrEmpty(providerName, "providerName");
                Helpers.CheckNullOrEmpty(containerName, "containerName");
                // Unlike GenerateKeyPair, a backup password is also required.
                Helpers.CheckNullOrEmpty(backupPassword, "backupPassword");

                // Assigned first so the out parameter has a value on every path before the try
                // block can throw.
                exportedKeyPair = null;

                string cultureOID = CryptoService.GetCultureOID(providerName);
                ICulture culture = null;
                KeyUsage keyUsage = CryptoService.GetKeyUsage(keySpec);

                KeyFlags keyFlags = 0;
                IPublicKey publicKey = null;
                IPrivateKey privateKey = null;

                Authentication auth = GetAuthMechanism();

                lock (m_InternalKeyPairs)
                {
                    // Same replacement rule as GenerateKeyPair: every earlier record for this
                    // reader and container is removed first.
                    m_InternalKeyPairs.RemoveAll(p => p.TokenKeyPair.ReaderName == token.ReaderName && p.TokenKeyPair.ContainerName == containerName);
                }

                culture = Config.Culture(cultureOID);
                IProvider provider = CryptoService.GetProviderByName(Config, providerName);

                AlgorithmIdentifier parameters = culture.KeyParameters(cultureOID, keyUsage);
                IKeyFactory keyFactory = provider.Factory.GetKeyFactory(parameters);
                IRand random = Config.Rand(cultureOID, RandType.Default);
                IKeyPairGenerator generator = CryptoService.GetInMemoryKeyPairGenerator(provider, random, keyFactory, keySize);
                String containerPath = String.Format(@"\\.\{0}\{1}", token.ReaderName, containerName);

                // The key pair is generated once and used twice, for the in-memory record and for
                // the exported container.
                generator.Generate(keyUsage, keyFlags, null, out publicKey, out privateKey);

                ITokenKeyPair tkp = new TokenKeyPairExt()
                {
                    ContainerName = containerName,
                    KeySpecs = keySpec,
                    KeyId = GetKeyId(keySpec),
                    ReaderName = token.ReaderName,
                    Provider = GetNortaVioviders().FirstOrDefault(p=>p.Name.Equals(providerName)),
                    AlgType = CryptoService.OidToAlgType(cultureOID)

                };

                var internalRecord = new InternalKeyPair()
                {
                    PrivateKey = privateKey,
                    PublicKey = publicKey,
                    TokenKeyPair = tkp,
                };

                lock (m_InternalKeyPairs)
                {
                    // The record is stored before the export runs, so it stays in the list even if
                    // the export step later throws.
                    m_InternalKeyPairs.Add(internalRecord);
                }

                // Exports keys to memory container
                Aladdin.CAPI.PKCS12.Provider provider12 = new Aladdin.CAPI.PKCS12.Provider(Config.Factories);
                // The PKCS#12 provider takes the same culture, and the same random source is
                // passed for both of its random arguments.
                provider12.SetCulture(culture, random, random);
                using (MemoryStream ms = new MemoryStream())
                {
                    // The memory store writes its content into ms, and the bytes are taken from ms
                    // once the container is done.
                    MemoryStore store = new MemoryStore(provider12, ms);
                    {
                        ContainerInfo info = store.GetContainerInfo(containerName);
                        // This password protects the exported container. It is independent of the
                        // in-memory record.
                        Authentication authentication = new PasswordAuthentication(backupPassword);

                        // A fresh container named after containerName is created in the store.
                        // Disposing it ends the write before ms is read.
                        using (Container container2 = store.CreateContainer(info, authentication))
                        {
                            // Writes the generated public and private key under the same usage and
                            // flags used to generate them.
                            container2.SetKeyPair(random, keyUsage, keyFlags, publicKey, privateKey);
                        }
                        // ToArray copies exactly the bytes written so far, and that copy becomes
                        // the exported backup.
                        exportedKeyPair = ms.ToArray();
                        return tkp;
                    }
                }

            }
             catch (Exception ex)
             {
                 logger.Error("Error at generate key pair with export", ex);
                 // Any failure, whether in generation or in export, becomes a generate-with-export
                 // CAPIAdapterException.
                 throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_GENERATE_KEY_PAIR_WITH_EXPORT_ERROR, ex, ex.Message);
             }
        }

        /// <summary>
        /// Returns the descriptors of all records whose reader name matches exactly, for every
        /// container and key spec.
        /// </summary>
        public ITokenKeyPair[] EnumerateKeyPairs(IPhysicalToken token)
        {
            lock(m_InternalKeyPairs)
            {
                return m_InternalKeyPairs.Where(p=>p.TokenKeyPair.ReaderName == token.ReaderName).Select(p=>p.TokenKeyPair).ToArray();
            }
        }

        /// <summary>
        /// Not available here; every call throws.
        /// </summary>
        public ITokenKeyPair[] EnumerateKeyPairs(IPhysicalToken token, ITokenContainer container)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds one TokenContainer for each stored record on this reader. The nortaViovider
        /// argument is not used as a filter.
        /// </summary>
        public ITokenContainer[] EnumerateContainers(IPhysicalToken token, NortaViovider nortaViovider)
        {
            lock (m_InternalKeyPairs)
            {
                // A container that holds both an exchange and a signature pair produces two
                // entries with the same name.
                return m_InternalKeyPairs.Where(p => p.TokenKeyPair.ReaderName == token.ReaderName).Select(p=>p.TokenKeyPair).ToArray().Select(p=>new TokenContainer()
                {
                    Name = p.ContainerName,
                    Provider = p.Provider,
                    ReaderName = p.ReaderName
                }).ToArray();
            }
        }

        /// <summary>
        /// Builds a PKCS#10 request signed with a stored private key and returns it as Base64 text
        /// of the DER encoding.
        /// </summary>
        public string CreateCertRequest(IPhysicalToken token, string providerName, string containerName, KeySpecs keySpec, string keyId, string subject, CertificateExtension[] extentions)
        {
            try
            {
                Helpers.CheckNull(token, "Token");
                Helpers.CheckNullOrEmpty(providerName, "ProviderName");
                Helpers.CheckNullOrEmpty(subject, "Subject");
                // Extensions must not be null, but the array may be empty.
                Helpers.CheckNull(extentions, "Extensions");

                // The default key usage comes from keySpec. A KeyUsageExtension in the list
                // replaces it further down.
                KeyUsage keyUsage = CryptoService.GetKeyUsage(keySpec);

                IPublicKey publicKey = null;
                IPrivateKey privateKey = null;

                Authentication auth = GetAuthMechanism();

                IProvider provider = CryptoService.GetProviderByName(Config, providerName);

                lock (m_InternalKeyPairs)
                {
                    InternalKeyPair internalKeyPair = null;
                    // With no keyId, the match uses reader, key spec and container. With a keyId,
                    // the stored KeyId must also equal it exactly, as a string.
                    if (String.IsNullOrEmpty(keyId))
                    {
                        internalKeyPair = m_InternalKeyPairs.FirstOrDefault(p => p.TokenKeyPair.ReaderName == token.ReaderName && p.TokenKeyPair.KeySpecs == keySpec && p.TokenKeyPair.ContainerName == containerName);
                    }
                    else
                    {
                        // The keyId is converted from hex here. The resulting bytes are not kept,
                        // and the match below compares the keyId string itself.
                        Common.Helpers.HexStringToByteArray(keyId);
                        internalKeyPair = m_InternalKeyPairs.FirstOrDefault(p => p.TokenKeyPair.ReaderName == token.ReaderName
                        && p.TokenKeyPair.KeySpecs == keySpec
                        && p.TokenKeyPair.ContainerName == containerName && p.TokenKeyPair.KeyId == keyId);
                    }

                    // When no record matches, the request fails with key-container-not-found for
                    // this container name.
                    if (internalKeyPair == null)
                    {
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND, containerName);
                    }
                    publicKey = internalKeyPair.PublicKey;
                    privateKey = internalKeyPair.PrivateKey;
                                        

                    // The subject string is encoded as an X.500 distinguished name for the
                    // request.
                    IEncodable subject2 = Aladdin.CAPI.PKI.EncodeDistinguishedName(subject);

                    // The culture is taken from the stored public key's factory OID, not from
                    // providerName.
                    string cultureOID = publicKey.KeyFactory.Oid;
                    ICulture culture = Config.Culture(cultureOID);

                    IRand random = Config.Rand(cultureOID, RandType.Default);
                    // Signature parameters come from that culture, using the culture's own random
                    // source.
                    AlgorithmIdentifier parameters = culture.SignParameters(cultureOID, random);
                                        

                    if (extentions != null && extentions.Length > 0 )
                    {
                        // Only the first KeyUsageExtension in the array counts. Its value is cast
                        // directly to the library's KeyUsage flags.
                        var keyUsageExtension = extentions.FirstOrDefault(ext => ext is KeyUsageExtension) as KeyUsageExtension;
                        if (keyUsageExtension != null)
                        {
                            keyUsage = (KeyUsage)keyUsageExtension.KeyUsage;
                        }
                    }

                    logger.DebugFormat("KeyUsage: '{0}'", keyUsage);

                    extentions = extentions.Where(ext => ext.Oid != "2.5.29.15").ToArray();

                    // The request is built from the random source, subject, key pair, key usage,
                    // the converted remaining extensions and the signature parameters, then taken
                    // as encoded bytes.
                    byte[] request = Aladdin.CAPI.PKI.CreateCertificationRequest(random, subject2, publicKey, privateKey, keyUsage, new Extensions(CryptoService.ConvertExtensions(extentions)), parameters).Encoded;
                    return Convert.ToBase64String(request);
                }
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Error at CreateCertRequest. {0}{1}{2}", e.Message, Environment.NewLine, e.StackTrace);
                // The original exception is logged with its stack trace, but only its message goes
                // into the CAPIAdapterException.
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CREATE_CERT_REQUEST_ERROR, e.Message);
            }
        }

        /// <summary>
        /// Attaches an issued certificate, given as Base64 DER, to a stored key pair and returns
        /// the certificate's descriptor.
        /// </summary>
        public ITokenCertificate SetCertificate(IPhysicalToken token, string providerName, string containerName, KeySpecs keySpec, string keyId, bool setDefaultContainer, string certResponse)
        {
            try
            {
                Helpers.CheckNull(token, "token");
                Helpers.CheckNullOrEmpty(providerName, "providerName");
                Helpers.CheckNullOrEmpty(containerName, "containerName");
                Helpers.CheckNullOrEmpty(certResponse, "certResponse");

               
                IProvider provider = CryptoService.GetProviderByName(Config, providerName);

                // The selected authentication object is not passed to any later call in this
                // method.
                Authentication auth = GetAuthMechanism();
                KeyUsage keyUsage = CryptoService.GetKeyUsage(keySpec);

                lock (m_InternalKeyPairs)
                {


                    // When keyId is given, the match uses it exactly as given, including its case,
                    // and does not check keySpec. With no keyId, keySpec is matched instead.
                    InternalKeyPair internalKeyPair = m_InternalKeyPairs.FirstOrDefault(p => p.TokenKeyPair.ReaderName == token.ReaderName && p.TokenKeyPair.ContainerName == containerName && (String.IsNullOrEmpty(keyId) ? p.TokenKeyPair.KeySpecs == keySpec : p.TokenKeyPair.KeyId == keyId));
                    if (internalKeyPair == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND, containerName);
                    // The Base64 response is decoded and parsed as a certificate. Malformed input
                    // throws here and is wrapped below.
                    Certificate certificate = new Certificate(Convert.FromBase64String(certResponse), Config.Factories);
                    // The descriptor reuses the stored pair's KeyId. KeySpecs is derived from
                    // keySpec's usage, and the provider is matched by exact name.
                    var tokenCertificate = GetCertificate(certificate, keyUsage, token.ReaderName, containerName, internalKeyPair.TokenKeyPair.KeyId,
                                                          GetNortaVioviders().FirstOrDefault(
                                                              p => p.Name.Equals(providerName)));

                    (internalKeyPair.TokenKeyPair as TokenKeyPair).Certificate = tokenCertificate;
                    (internalKeyPair.TokenKeyPair as TokenKeyPair).DefaultKeyContainer = setDefaultContainer;

                    // GetCertificate returns null when the certificate cannot be read. In that
                    // case null is stored on the pair and returned here.
                    return tokenCertificate;
                }
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Error set certificate: {0}{1}{2}", e.Message, Environment.NewLine, e.StackTrace);
                // Failures such as a missing container or bad Base64 become a set-certificate
                // CAPIAdapterException that carries only the message.
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SET_CERT_ERROR, e.Message);
            }
        }

        /// <summary>
        /// Restores a key pair from a password-protected PKCS#12 backup, binds certBody to it and
        /// stores it as a new in-memory record.
        /// </summary>
        public ITokenCertificate ImportCertificateBackup(IPhysicalToken token, KeySpecs keySpec, byte[] keysBackup, byte[] certBody, string providerName, string containerName, string password, bool setDefaultContainer)
        {
            try
            {
                Helpers.CheckNull(token, "token");
                Helpers.CheckNull(keysBackup, "keysBackup");
                Helpers.CheckNull(certBody, "certBody");
                Helpers.CheckNullOrEmpty(providerName, "providerName");
                Helpers.CheckNullOrEmpty(containerName, "containerName");
                // The backup password must be non-empty. The container inside the backup is opened
                // with it.
                Helpers.CheckNullOrEmpty(password, "password");

                IProvider provider = CryptoService.GetProviderByName(Config, providerName);

                Authentication auth = GetAuthMechanism();
                KeyUsage keyUsage = CryptoService.GetKeyUsage(keySpec);

                Aladdin.CAPI.PKCS12.Provider provider12 = new Aladdin.CAPI.PKCS12.Provider(Config.Factories);

                string cultureOID = CryptoService.GetCultureOID(providerName);
                ICulture culture = Config.Culture(cultureOID);
                IRand random = Config.Rand(cultureOID, RandType.Default);

                // Inits provider12 with given culture, random for generation and async calback
                provider12.SetCulture(culture, random, random);

                // The stream wraps the caller's keysBackup array, and the container is opened for
                // read and write on it.
                using (MemoryStream ms = new MemoryStream(keysBackup))
                {
                    MemoryStore store = new MemoryStore(provider12, ms);
                    // The container inside the backup is looked up by the same containerName that
                    // the restored record will use.
                    ContainerInfo info = store.GetContainerInfo(containerName);
                    Authentication authentication = new PasswordAuthentication(password);

                    using (Container container2 = store.OpenContainer(info,  FileAccess.ReadWrite, authentication))
                    {
                        // Only key ids with the usage derived from keySpec are considered. If
                        // there are none, the import fails with key-pair-not-found.
                        byte[][] keyIds = container2.GetKeyIDs(keyUsage);
                        if (keyIds == null || keyIds.Length == 0) throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_PAIR_NOT_FOUND, "");


                        // When several keys match, the first id is taken for both the public and
                        // the private key.
                        IPublicKey publicKey = container2.GetPublicKey(keyIds[0]);
                        IPrivateKey privateKey = container2.GetPrivateKey(keyIds[0]);

                        Certificate certificate = new Certificate(certBody, Config.Factories);
                        // The descriptor does not reuse the key id stored in the backup. It gets
                        // the fixed "01" or "02" from keySpec.
                        ITokenKeyPair tokenKeyPair = new TokenKeyPairExt()
                        {
                            ContainerName = containerName,
                            KeySpecs = keySpec,
                            KeyId = GetKeyId(keySpec),
                            ReaderName = token.ReaderName,
                            Provider = GetNortaVioviders().FirstOrDefault(p => p.Name.Equals(providerName)),
                            AlgType = CryptoService.OidToAlgType(cultureOID)
                        };

                        // If the certificate cannot be read, GetCertificate returns null, and a
                        // null certificate is both stored and returned.
                        TokenCertificate tokenCertificate = GetCertificate(certificate, keyUsage, token.ReaderName, containerName, tokenKeyPair.KeyId, tokenKeyPair.Provider);
                        (tokenKeyPair as TokenKeyPair).Certificate = tokenCertificate;
                        (tokenKeyPair as TokenKeyPair).DefaultKeyContainer = setDefaultContainer;

                        var internalRecord = new InternalKeyPair()
                        {
                            PrivateKey = privateKey,
                            PublicKey = publicKey,
                            TokenKeyPair = tokenKeyPair,
                        };
                        lock (m_InternalKeyPairs)
                        {
                            // Existing records for this reader and container are left in place.
                            // Lookups with FirstOrDefault find whichever matching record was added
                            // first.
                            m_InternalKeyPairs.Add(internalRecord);
                        }

                        return tokenCertificate;
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Error import certificate: {0}{1}{2}", e.Message, Environment.NewLine, e.StackTrace);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_IMPORT_CERT_BACKUP_ERROR, e.Message);
            }
        }

      

        /// <summary>
        /// Removes the first record that matches the reader and the container name. If there is
        /// none, nothing happens.
        /// </summary>
        public void DeleteContainer(IPhysicalToken token, ITokenContainer container)
        {
            try
            {
                // If the provider lookup in the factories yields null, the method returns at once
                // without touching the list.
                if (Config.Factories.Providers[container.Provider.Name] == null) return;
                lock (m_InternalKeyPairs)
                {
                    // Only one record is removed, so when a container holds two key pairs, the
                    // second one remains.
                    InternalKeyPair internalKeyPair = m_InternalKeyPairs.FirstOrDefault(p => p.TokenKeyPair.ReaderName == token.ReaderName && p.TokenKeyPair.ContainerName == container.Name);
                    if(internalKeyPair!=null)
                    {
                        m_InternalKeyPairs.Remove(internalKeyPair);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged and raised as a delete-container CAPIAdapterException.
                logger.Error("Error delete certificate", e);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_CONTAINER_ERROR, e.Message);
            }
        }

        /// <summary>
        /// Removes the whole record, key pair included, that carries a certificate with the same
        /// thumbprint, reader, container and key id.
        /// </summary>
        public void DeleteCertificate(IPhysicalToken token,  ITokenCertificate certificate)
        {
            try
            {
                // The provider is resolved only as a check: an unknown provider name throws and is
                // wrapped below.
                IProvider provider = CryptoService.GetProviderByName(Config, certificate.Provider.Name);
                
                lock (m_InternalKeyPairs)
                {
                    // Records with no certificate never match. If nothing matches, the call does
                    // nothing and raises no error.
                    InternalKeyPair internalKeyPair = m_InternalKeyPairs.FirstOrDefault(p => p.TokenKeyPair.ReaderName == token.ReaderName 
                        && p.TokenKeyPair.ContainerName == certificate.ContainerName
                        && p.TokenKeyPair.KeyId == certificate.KeyId
                        && p.TokenKeyPair.Certificate!=null
                        && p.TokenKeyPair.Certificate.Thumbprint == certificate.Thumbprint);

                    if (internalKeyPair != null)
                    {
                        m_InternalKeyPairs.Remove(internalKeyPair);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("Error delete certificate", e);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_CERT_ERROR, e.Message);
            }
        }

        /// <summary>
        /// Removes the record with the same reader, container and key id. A missing record is
        /// reported as an error, unlike DeleteContainer and DeleteCertificate.
        /// </summary>
        public void DeleteKeyPair(IPhysicalToken token,  ITokenKeyPair keyPair)
        {
            try
            {
                lock (m_InternalKeyPairs)
                {
                    InternalKeyPair internalKeyPair = m_InternalKeyPairs.FirstOrDefault(p => p.TokenKeyPair.ReaderName == token.ReaderName
                        && p.TokenKeyPair.ContainerName == keyPair.ContainerName
                        && p.TokenKeyPair.KeyId == keyPair.KeyId);

                    if (internalKeyPair == null)
                    {
                        // This not-found exception is caught below and wrapped once more as a
                        // delete-key-pair error.
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND, keyPair.ContainerName);
                    }
                    m_InternalKeyPairs.Remove(internalKeyPair);
                }        
            }
            catch (Exception e)
            {
                logger.Error("Error delete keypair", e);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_KEY_PAIR_ERROR, e.Message);
            }
        }

        /// <summary>
        /// Drops every record for this reader, the authenticator record included.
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
            catch (Exception e)
            {
                logger.Error("Error delete all containers", e);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_ALL_CONTAINERS_ERROR, e.Message);
            }
        }

        /// <summary>
        /// Reads the subject name out of an encoded request through the shared helper.
        /// </summary>
        public string GetRequestSubject(string request)
        {
            // Null or empty input is rejected before the try block, so that error is not wrapped.
            Helpers.CheckNullOrEmpty(request, "Request");
            try
            {
                return CryptoService.GetRequestSubjectName(request);
            }
            catch (Exception e)
            {
                // Parse failures are rethrown as a plain Exception with the cause attached.
                throw new Exception("Error at building request", e);
            }
        }

        /// <summary>
        /// Returns a PKCS#12 memory store that holds a new RSA key pair and a self-signed
        /// certificate for "CN=" + subject.
        /// </summary>
        public byte[] CreateSelfsignedCertificate(string subject, CertificateExtension[] extentions)
        {
            
            using (MemoryStream ms = new MemoryStream())
            {
                // Both entries use the rsaEncryption OID. Only the second one, for digital
                // signature, is used below.
                KeyValuePair<string, KeyUsage>[] list = new KeyValuePair<string, KeyUsage>[] {
                new KeyValuePair<string, KeyUsage>("1.2.840.113549.1.1.1", KeyUsage.keyEncipherment),
                new KeyValuePair<string, KeyUsage>("1.2.840.113549.1.1.1", KeyUsage.digitalSignature)
            };

                // This path uses the ANSI culture and factory directly, not the configured Config
                // culture.
                ICulture culture = Aladdin.CAPI.ANSI.Culture.Instance;
                IFactory factory = new Aladdin.CAPI.ANSI.Factory();
                Aladdin.CAPI.PKCS12.Provider provider = new Aladdin.CAPI.PKCS12.Provider(factory);

                provider.SetCulture(culture, Rand.Instance, Rand.Instance);
                // The key parameters are chosen for rsaEncryption with digitalSignature usage.
                AlgorithmIdentifier parameters = culture.KeyParameters(list[1].Key, list[1].Value);

                MemoryStore store = new MemoryStore(provider, ms);
                // Passing null asks the store for its default container info. The same info is
                // used to create, reopen and delete the container.
                ContainerInfo info = store.GetContainerInfo(null);
                PasswordAuthentication authentication = new PasswordAuthentication("");

                Certificate certificate = null;
                byte[] keyId = null;
                
                using (Container container = store.CreateContainer(info, authentication))
                {
                    IPublicKey publicKey;
                    IPrivateKey privateKey;
                    // The generated key is exportable and is written into the new container. The
                    // returned id is used later to attach the certificate.
                    keyId = Crypto.GenerateKeyPair(factory, parameters, list[1].Value, KeyFlags.Exportable, container, out publicKey, out privateKey);

                    AlgorithmIdentifier parameters2 = culture.SignParameters(privateKey.KeyFactory.Oid, Rand.Instance);
                    // The same name is used as both subject and issuer, which is what makes the
                    // certificate self-signed.
                    IEncodable distinguishedName = Aladdin.CAPI.PKI.EncodeDistinguishedName("CN=" + subject);
                    // Validity runs from now until exactly one year later. For example, a start on
                    // 10 March gives an end on 10 March the following year.
                    DateTime dateTime = DateTime.Now;
                    DateTime value = dateTime.AddYears(1);

                    // Extensions are converted only when an array is given. With null, the
                    // certificate is built with no extension set.
                    Extensions extensions = extentions != null ? new Extensions(CryptoService.ConvertExtensions(extentions)) : null;


                    // The serial number is zero, and the certificate is signed with the new
                    // private key using the signature parameters for that key's OID.
                    certificate = Aladdin.CAPI.PKI.CreateCertificate(factory, Rand.Instance, distinguishedName, Aladdin.Math.BigInteger.Zero, distinguishedName, publicKey, list[1].Value, dateTime, value, extensions, parameters2, privateKey);

                }

                // The container is reopened so the certificate can be stored under the key id that
                // generation returned.
                using (Container container = store.OpenContainer(info, FileAccess.ReadWrite, authentication))
                {
                    container.SetCertificate(keyId, certificate);
            
                }
                Byte[] result;
                // ToArray copies only the written data, so the result carries no bytes past the
                // end of the store's content.
                result = ms.ToArray();

                // The container is deleted only after the bytes were copied, so the returned array
                // still contains it.
                store.DeleteContainer(info, authentication);
                return result;
                
            }
        }

        /// <summary>
        /// Lists the certificate's extensions through the shared helper with Config.
        /// </summary>
        public CertificateExtension[] GetCertificateExtensions(byte[] certBlob)
        {
            return CryptoService.GetCertificateExtensions(Config, certBlob);
        }

        /// <summary>
        /// Delegates the backup export entirely to the shared helper, passing both passwords
        /// through.
        /// </summary>
        public byte[] ExportCertificateBackup(byte[] keysBackup, byte[] certBody, KeySpecs keySpec, string providerName, string containerName, string backupPassword, string exportPassword)
        {
            return CryptoService.ExportCertificateBackup(Config, keysBackup, certBody, keySpec, providerName, containerName, backupPassword, exportPassword);
        }

        /// <summary>
        /// Reads the certificate out of a PKCS#12 blob with the shared helper. The in-memory list
        /// is not touched.
        /// </summary>
        public ITokenCertificate GetCertificateFromPkcs12Container(byte[] pkcs12Container, string containerPassword)
        {
            return CryptoService.GetCertificateFromPkcs12Container(Config, pkcs12Container, containerPassword);
        }

        /// <summary>
        /// Re-wraps the keys from a PKCS#12 blob as a backup protected by backupPassword, again
        /// through the shared helper.
        /// </summary>
        public byte[] ExportKeysBackupFromPkcs12Container(byte[] pkcs12Container, string containerPassword, string backupPassword)
        {
            return CryptoService.ExportKeysBackupFromPkcs12Container(Config, pkcs12Container, containerPassword, backupPassword);
        }

        /// <summary>
        /// Fills size bytes from the platform's cryptographic random generator. providerName is not
        /// used.
        /// </summary>
        public byte[] GetRandomData(string providerName, int size)
        {
            // A negative size throws when the array is created. A size of zero returns an empty
            // array.
            byte[] randomData = new byte[size];
            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                rng.GetBytes(randomData);
            }
            return randomData;
        }

        /// <summary>
        /// Not available here; every call throws.
        /// </summary>
        public void ImportPkcs12Container(IPhysicalToken token, byte[] pkcs12Container, string providerName,
           string containerName, string password, bool setDefaultContainer)
        {
            throw new NotSupportedException();
        }

       
        /// <summary>
        /// Reports the provider of this reader's authenticator record, the one stored under the
        /// container name "Authenticator". Returns null if there is none.
        /// </summary>
        public StsAuthenticatorInfo GetAuthenticatorInfo(IPhysicalToken token)
        {
            StsAuthenticatorInfo result = null;
            lock (m_InternalKeyPairs)
            {
                // Records with a null descriptor are skipped, so they cannot cause a null
                // dereference in the match.
                var internalKeyPair = m_InternalKeyPairs.FirstOrDefault(t => t.TokenKeyPair !=null &&
                                                                                      t.TokenKeyPair.ReaderName ==
                                                                                      token.ReaderName &&
                                                                                      t.TokenKeyPair.ContainerName ==
                                                                                      "Authenticator");
                if (internalKeyPair != null)
                {
                    result = new StsAuthenticatorInfo();
                    result.Provider = internalKeyPair.TokenKeyPair.Provider.Name;
                }

            }
            return result;
        }

        /// <summary>
        /// Produces a CMS SignedData over data using the stored private key that matches the
        /// certificate's reader, container and key id, wrapped in a ContentInfo.
        /// </summary>
        public byte[] SignData(IPhysicalToken token, ITokenCertificate signCertificate, byte[] data, SignCryptographicObject signCryptographicObject)
        {
            logger.Debug(">>> SignDataByToken begin");
           
            try
            {


                // The culture and random source are chosen from the certificate's provider name.
                string cultureOID = CryptoService.GetCultureOID(signCertificate.Provider.Name);
                ICulture culture = Config.Culture(cultureOID);

                KeyUsage keyUsage = CryptoService.GetKeyUsage(signCertificate.KeySpecs);

                IRand random = Config.Rand(cultureOID, RandType.Default);
                lock (m_InternalKeyPairs)
                {
                    InternalKeyPair internalKeyPair = m_InternalKeyPairs.FirstOrDefault(p => p.TokenKeyPair.ReaderName == token.ReaderName && p.TokenKeyPair.ContainerName == signCertificate.ContainerName && p.TokenKeyPair.KeyId == signCertificate.KeyId);
                    if (internalKeyPair == null)
                    {
                        // Without a matching record, a not-found CAPIAdapterException is thrown.
                        // This method does not wrap it or any other exception.
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND, signCertificate.ContainerName);
                    }
                    IPrivateKey privateKey = internalKeyPair.PrivateKey;
                    // The signer certificate is parsed from the descriptor's Body and placed in
                    // the signed message.
                    Certificate certificate = new Certificate(signCertificate.Body, Config.Factories);

                    // Hash parameters come from the culture, while signature-over-hash parameters
                    // follow the private key's own OID.
                    AlgorithmIdentifier hashParameters = culture.HashParameters(random);
                    AlgorithmIdentifier parameters = culture.SignHashParameters(privateKey.KeyFactory.Oid, random);

                    Attributes signedAttributes = null;
                    // Signed attributes are used only when they are supplied. They arrive as
                    // Base64 of an encoded attribute set.
                    if (signCryptographicObject != null && signCryptographicObject.EncodedAttributes != null)
                    {
                        signedAttributes = new Attributes(ASN1.Encodable.Decode(Convert.FromBase64String(signCryptographicObject.EncodedAttributes)));
                    }

                    // The content type is id-data (1.2.840.113549.1.7.1). The final argument is
                    // passed as null.
                    SignedData signedData = Aladdin.CAPI.CMS.SignData(Config.Factories, random, privateKey, certificate, hashParameters, parameters, "1.2.840.113549.1.7.1", data, signedAttributes, null);

                    // The result is wrapped as a PKCS#7 signedData ContentInfo
                    // (1.2.840.113549.1.7.2) and returned in its encoded form.
                    return ((Encodable)new ContentInfo("1.2.840.113549.1.7.2", signedData)).Encoded;
                }
            }
            finally
            {
                // The end message is logged whether signing succeeded or threw.
                logger.Debug("<<< SignDataByToken begin");
            }
        }


        /// <summary>
        /// Создает аутентификатор.
        /// Аутентификатор представляет собой самоподписанный сертификат.
        /// </summary>
        /// <param name="providerName">Имя провайдера</param>
        public byte[] CreateAuthenticator(Common.Tokens.IPhysicalToken token, string providerName, CertificateExtension[] extentions = null)
        {
            // Creates an in-memory key-exchange pair, stores it under the container name
            // "Authenticator" for this reader and returns a self-signed certificate for it.
            IPublicKey publicKey = null;
            IPrivateKey privateKey = null;
            KeyFlags keyFlags = KeyFlags.None;
            KeyUsage keyUsage = KeyUsage.keyEncipherment;

            try
            {
                IProvider provider = CryptoService.GetProviderByName(Config, providerName);
                // A provider that resolves to null is turned into an explicit error, which the
                // catch block then wraps.
                if (provider == null)
                {
                    throw new Exception(string.Format("Provider \"{0}\" not found", providerName));
                }

                string cultureOID = CryptoService.GetCultureOID(providerName);
                ICulture culture = Config.Culture(cultureOID);

                AlgorithmIdentifier parameters = culture.KeyParameters(cultureOID, keyUsage);
                IKeyFactory keyFactory = provider.Factory.GetKeyFactory(parameters);
                IRand random = Config.Rand(cultureOID, RandType.Default);
                // The key size is fixed at 1024 bits for the authenticator.
                IKeyPairGenerator generator = CryptoService.GetInMemoryKeyPairGenerator(provider, random, keyFactory, 1024);
                // Two random bytes become the key id, written as four hex characters with no
                // separator.
                byte[] keyId = new byte[2];

                generator.Generate(keyUsage, keyFlags, null, out publicKey, out privateKey);

                m_Random.NextBytes(keyId);

                ITokenKeyPair tokenKeyPair = new TokenKeyPairExt()
                {
                    ContainerName = "Authenticator",
                    KeySpecs = KeySpecs.KeyExchange,
                    KeyId = Common.Helpers.ByteArrayToHexString(keyId, ""),
                    ReaderName = token.ReaderName,
                    Provider = GetNortaVioviders().FirstOrDefault(p => p.Name.Equals(providerName)),
                    AlgType = CryptoService.OidToAlgType(cultureOID)
                };

                var keyPair = new InternalKeyPair()
                {
                    PrivateKey = privateKey,
                    PublicKey = publicKey,
                    TokenKeyPair = tokenKeyPair
                };
                lock (m_InternalKeyPairs)
                {
                    var item =
                        m_InternalKeyPairs.FirstOrDefault(
                            t => t.TokenKeyPair != null && t.TokenKeyPair.ReaderName == token.ReaderName && t.TokenKeyPair.ContainerName == "Authenticator");
                    // Any earlier authenticator record for this reader is replaced, so there is at
                    // most one authenticator per reader.
                    if (item != null)
                    {
                        m_InternalKeyPairs.Remove(item);
                    }
                    m_InternalKeyPairs.Add(keyPair);
                }

                Extensions ext = extentions == null ? null : new Extensions(CryptoService.ConvertExtensions(extentions));

                // Subject and issuer are both "CN=Authenticator".
                IEncodable distinguishedName = Aladdin.CAPI.PKI.EncodeDistinguishedName("CN=Authenticator");

                AlgorithmIdentifier signParameters = culture.SignParameters(cultureOID, random);

                // Serial number one, valid from now for three years, signed with the new private
                // key. Only the certificate is returned, never the key.
                return Aladdin.CAPI.PKI.CreateCertificate(Config.Factories, random, distinguishedName, BigInteger.One, distinguishedName, publicKey, keyUsage, System.DateTime.Now, System.DateTime.Now.AddYears(3), ext, signParameters, privateKey).Encoded;
            }
            catch (Exception e)
            {
                // Every failure is raised as a token-authentication exception with the
                // create-authenticator code.
                throw new StsTokenAuthenticationException(StsTokenAuthenticationException.E_EAP_TOKEN_AUTH_CREATE_AUTHENTICATOR, e);
            }
        }

        /// <summary>
        /// Answers a server challenge: it decrypts the server's random with the authenticator key,
        /// adds 32 fresh bytes of its own and signs the combination.
        /// </summary>
        public StsRandomClientResponse CreateStsClientResponse(Common.Tokens.IPhysicalToken token, StsGetRandomResult randomResult)
        {
            InternalKeyPair result = null;
            lock (m_InternalKeyPairs)
            {
                result =
                     m_InternalKeyPairs.FirstOrDefault(
                         k => k.TokenKeyPair != null && k.TokenKeyPair.ReaderName == token.ReaderName &&
                              k.TokenKeyPair.ContainerName == "Authenticator") ;
            }
            // Without an authenticator record for this reader, the call fails with a plain
            // Exception whose message is in Russian.
            if(result == null)
            {
                throw new Exception("Не найдена ключевая пара аутентифкатора на КН.");
            }

            // The provider is the one named in the challenge, not necessarily the one the
            // authenticator key was made with.
            var provider = CryptoService.GetProviderByName(Config, randomResult.AuthenticatorProvider);
            StsRandomClientResponse resp = new StsRandomClientResponse(randomResult);

            // The challenge carries a Base64 CMS EnvelopedData addressed to the authenticator
            // certificate.
            byte[] data = Convert.FromBase64String(randomResult.EncryptRandomStr);
            IRand rand = provider.GetRand(RandType.Default);
            IPrivateKey privateKey = result.PrivateKey;
            // The certificate comes from the challenge's PublicAuthenticator and is used to pick
            // the recipient in the envelope.
            Certificate cert = new Certificate(randomResult.PublicAuthenticator, provider.Factory);
            var data2 = DecryptData(privateKey, cert, data);

            // 32 new random bytes from the provider's default generator form the client's half of
            // the random.
            byte[] newRandom = new byte[32];
            rand.Generate(newRandom, 0, newRandom.Length);
            StsRandom random = new StsRandom(data2, newRandom);

            // Signature parameters follow the private key's OID, using the culture registered for
            // that OID.
            AlgorithmIdentifier signParameters = Config.Culture(privateKey.KeyFactory.Oid).SignParameters(privateKey.KeyFactory.Oid, rand);

            // The signed bytes are the UTF-8 text of StsRandom.ToString(), so the other side has
            // to rebuild exactly that string to verify them.
            byte[] dataToSign = Encoding.UTF8.GetBytes(random.ToString());
            byte[] sign = SignData(rand, privateKey, signParameters, dataToSign);

            resp.Random = random;
            resp.ClientSign = Convert.ToBase64String(sign);

            return resp;
        }

        /// <summary>
        /// Accepts only a ContentInfo of type envelopedData (1.2.840.113549.1.7.3). Any other type
        /// raises InvalidDataException.
        /// </summary>
        protected byte[] DecryptData(IPrivateKey privateKey, Certificate certificate, byte[] encrypted)
        {
            ContentInfo contentInfo = new ContentInfo(Encodable.Decode(encrypted));
            if (contentInfo.ContentType.Value != "1.2.840.113549.1.7.3")
            {
                throw new InvalidDataException();
            }
            EnvelopedData p7 = new EnvelopedData(contentInfo.Inner);
            string oid;
            // The content's algorithm OID returned by Decrypt is not kept; only the plaintext is
            // returned.
            return Aladdin.CAPI.CMS.Decrypt(Config.Factories, privateKey, certificate, p7, out oid);

        }

        /// <summary>
        /// Creates a signer for the given parameters through the private key's own provider and
        /// signs the whole data array.
        /// </summary>
        protected byte[] SignData(IRand rand, IPrivateKey privateKey, AlgorithmIdentifier parameters, byte[] data)
        {
            // If the created algorithm is not an ISignData, the cast yields null and that null
            // goes on to Crypto.SignData.
            var signData = privateKey.Provider.CreateAlgorithm(parameters, typeof(ISignData), new object[]{privateKey}) as ISignData;
            return Crypto.SignData(signData, privateKey, rand, data, 0, data.Length);
        }
        #endregion

        /// <summary>
        /// Turns a library certificate into a TokenCertificate descriptor. On a null input or any
        /// parse failure it returns null.
        /// </summary>
        private TokenCertificate GetCertificate(Certificate certificate, KeyUsage keyUsage, string readerName, string containerName, string keyId, NortaViovider provider)
        {
            TokenCertificate result = null;

            try
            {
                if (certificate != null)
                {

                    // The thumbprint and serial number come from the platform X509Certificate2
                    // parsing of the same encoded bytes.
                    X509Certificate2 x509cert = new X509Certificate2(certificate.Encoded);

                    result = new TokenCertificate();
                    result.Body = certificate.Encoded;
                    result.IssuerName = certificate.IssuerName;
                    result.SubjectName = certificate.SubjectName;
                    result.ExpiredOn = certificate.NotAfter;
                    result.IssuedOn = certificate.NotBefore;

                    // The public key is encoded as bytes and rendered as dash-separated hex, for
                    // example "30-82-01".
                    result.PublicKeyInfo = BitConverter.ToString(certificate.PublicKey.KeyFactory.EncodePublicKey(certificate.PublicKey).Value);
                    result.Thumbprint = x509cert.Thumbprint;
                    result.SerialNumber = x509cert.SerialNumber;
                    result.ReaderName = readerName;
                    result.ContainerName = containerName;
                    result.Provider = provider;
                    result.KeyId = keyId;
                    // KeySpecs is derived back from the key usage, not taken from the stored pair.
                    result.KeySpecs = CryptoService.GetKeySpecs(keyUsage);
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so callers receive null rather than an
                // exception.
                logger.ErrorFormat("Error fetсhing certificate from container {0}: {1}", containerName, e.Message);
            }

            return result;
        }

        /// <summary>
        /// Maps a key spec to its fixed id. These strings are also what the lookups by KeyId
        /// compare against.
        /// </summary>
        internal static string GetKeyId(KeySpecs keySpec)
        {
            switch (keySpec)
            {
                case KeySpecs.KeyExchange:
                    return "01";
                case KeySpecs.Signature:
                    return "02";
                default:
                    // Any other key spec value is rejected.
                    throw new ArgumentException("Invalid keySpec value");
            }
        }

        /// <summary>
        /// Picks the provider for a token. It prefers the applet with the fixed id and falls back
        /// to the token's first applet.
        /// </summary>
        internal static NortaViovider GetTokenDefaultProvider(Aladdin.CAPI.IEnvironment config, IPhysicalToken token)
        {
            // A token with no applets gives null before any lookup is made.
            if (token.Applets == null || token.Applets.Length == 0)
            {
                return null;
            }
            // The applet id is compared ignoring case. If no applet has the fixed id, the first
            // applet in the array is used.
            var defaultTokenApplet = (from a in token.Applets
                                      where String.Equals(a.AppletId, "DBBF8885-DBD3-416E-A112-39108869BF0E", StringComparison.InvariantCultureIgnoreCase)
                                      select a).FirstOrDefault() ??
                    token.Applets.First();

            // The config must be an ITokenEnvironment. The applet's description is found by
            // comparing its Id string, ignoring case.
            IAppletDescription applet =  (from d in ((ITokenEnvironment)config).TokenServices.SupportedApplets where d.Id.ToString().Equals(defaultTokenApplet.AppletId, StringComparison.InvariantCultureIgnoreCase) select d).FirstOrDefault();
            // An applet with no registered description is an error, not a null result.
            if (applet == null)
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);
            IProvider provider = null;
            IProvider[] providers = applet.AvailableProviders;
            // An applet that lists no providers gives null.
            if (providers.Length == 0)
                return null;

            provider = providers.First();
            if (provider != null)
                return (from c in CryptoService.GetNortaVioviders(config) where c.Name.Equals(provider.Name) select c).FirstOrDefault();
            return null;
        }


        #region ICryptoService Members

        /// <summary>
        /// Returns the UTF-8 bytes of the password. sid is not used, and a null password gives
        /// null.
        /// </summary>
        public byte[] EncryptSecurLogonProfilePassword(string sid, string password)
        {
            if (password == null)
            {
                return null;
            }
            return Encoding.UTF8.GetBytes(password);
        }

        /// <summary>
        /// Reverses EncryptSecurLogonProfilePassword by decoding UTF-8. Null data gives null.
        /// </summary>
        public string DecryptSecurLogonProfilePassword(string sid, byte[] passwordData)
        {
            if (passwordData == null)
            {
                return null;
            }
            return Encoding.UTF8.GetString(passwordData);
        }

        #endregion
        #region ICryptoService Members


        /// <summary>
        /// Not available here; every call throws.
        /// </summary>
        public byte[] GetCertificateBackupFromArchivedKey(CertificateInfo[] keyRecoveryCertificates, byte[] archivedKeyBlob, string targetCertificateThumbprint, string backupPassword)
        {
            throw new NotSupportedException();
        }

        #endregion




        #region ICryptoService Members


        /// <summary>
        /// Not available here; every call throws.
        /// </summary>
        public void ChangeContainerPin(IPhysicalToken token, ITokenContainer container, string currentPin, string newPin)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
