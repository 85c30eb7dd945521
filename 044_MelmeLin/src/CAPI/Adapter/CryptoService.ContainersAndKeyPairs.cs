/*
 * Wraps Aladdin CAPI containers on smart-card readers to build CMS enveloped data and open it,
 * sign and verify byte arrays, read a container's certificate, list containers and key pairs, and
 * generate new key pairs. Each token-facing method takes the same path: it picks the reader by
 * name from the non-empty readers, resolves the provider by name from the shared Config, gets that
 * provider's store for the reader, and builds the store-specific container name through
 * MakeContainerName before opening or creating a container. The public methods log failures and
 * rethrow them as CAPIAdapterException with a method-specific code. Containers are opened inside
 * using blocks, so they are closed before each method returns.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.IO;
using System.Resources;
using System.Security;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard.PCSC;
using Aladdin.CAPI.GUI;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;

using log4net;
using SYRERIX.Common.Tracing;

using COMEnvironment = Aladdin.CAPI.Environment;
using KeyUsage = Aladdin.CAPI.KeyUsage;
using IProvider = Aladdin.CAPI.IProvider;
using ITokenModel = Aladdin.CAPI.ITokenModel;

// Methods XML comments see in MelmeLin.Common.Crypto.ICryptoService

namespace MelmeLin.CAPI.Adapter
{
    /// <summary>
    /// The CryptoService class implements ICryptoService interface
    /// </summary>
    public partial class CryptoService : ServiceBase, ICryptoServiceExt
    {
        #region Encrypt / Decrypt
        /// <summary>
        /// Uses the given provider's own algorithm factory and default random source, unlike the
        /// overload below, which uses the global Config.Factories and Rand.Instance. The key
        /// algorithm OID of the certificate's public key selects the culture, which decides the
        /// encryption algorithms. Culture.Encrypt gets a fixed content-type OID and a null last
        /// argument, and only the Encoded bytes of its result are returned.
        /// </summary>
        internal byte[] EncryptData(IProvider provider, Aladdin.CAPI.Certificate certificate, byte[] data)
        {
            // Фабрика алгоритмов
            IFactory factory = provider.Factory;

            // Датчик случайных чисел
            IRand rand = provider.GetRand(RandType.Default);

            // Регламент шифрования
            ICulture culture = Config.Culture(certificate.PublicKey.KeyFactory.Oid);

            // Зашифровать данные
            return Culture.Encrypt(factory, culture, rand, certificate, "1.2.840.113549.1.7.1", data, null).Encoded;
        }

        /// <summary>
        /// Encrypt data to certificate
        /// </summary>
        /// <param name="certificate"></param>
        /// <param name="data"></param>
        /// <returns>Encrypted data</returns>
        protected byte[] EncryptData(Aladdin.CAPI.Certificate certificate, byte[] data)
        {
            // Датчик случайных чисел
            IRand rand = Rand.Instance;

            // Регламент шифрования
            ICulture culture = Config.Culture(certificate.PublicKey.KeyFactory.Oid);

            // Зашифровать данные
            return Culture.Encrypt(Config.Factories, culture, rand, certificate, "1.2.840.113549.1.7.1", data, null).Encoded;
        }

        /// <summary>
        /// Parses the input as a ContentInfo and decrypts it with the given private key and
        /// certificate through Config.Factories. The recipient ID that CMS.Decrypt reports is
        /// discarded, and only the decrypted bytes are returned.
        /// </summary>
        protected byte[] DecryptData(IPrivateKey privateKey, Aladdin.CAPI.Certificate certificate, byte[] encrypted)
        {
            // Прочитать структуру данных
            ContentInfo  ci = new ContentInfo(Encodable.Decode(encrypted));
            // The content type must equal this OID before the inner value is read as
            // EnvelopedData. Any other type is rejected with InvalidDataException before
            // decryption is attempted.
            if (ci.ContentType.Value != "1.2.840.113549.1.7.3") throw new System.IO.InvalidDataException();

            // Прочитать структуру данных
            EnvelopedData ed = new EnvelopedData(ci.Inner);

            // Расшифровать данные
            string  recipientID;
            return CMS.Decrypt(Config.Factories, privateKey, certificate, ed, out recipientID);
        }
       #endregion
        
        #region Sign / Verify
        /// <summary>
        /// The signing algorithm is created by the private key's own provider and is bound to that
        /// key, so the signature is computed where the key lives. The whole array is signed, from
        /// offset 0 to data.Length.
        /// </summary>
        protected byte[] SignData(IRand rand, IPrivateKey privateKey, AlgorithmIdentifier parameters, byte[] data)
        {
            // Создать алгоритм хэширования
            ISignData hash = (ISignData)privateKey.Provider.CreateAlgorithm(
                                                 parameters, typeof(ISignData), privateKey);
            // Захэшировать данные
            return Crypto.SignData(hash, privateKey, rand, data, 0, data.Length);
        }

        /// <summary>
        /// Unlike SignData, the algorithm comes from a factory the caller supplies and is not bound
        /// to a key. The public key is passed at verification time, and the result is the boolean
        /// from Crypto.VerifyData for the whole data array.
        /// </summary>
        protected bool VerifyData(IFactory factory, IPublicKey publicKey, AlgorithmIdentifier parameters,
            byte[] data, byte[] signature)
        {
            // Создать алгоритм хэширования
            IVerifyData hash = (IVerifyData)factory.CreateAlgorithm(parameters, typeof(IVerifyData));

            // Захэшировать данные
            return Crypto.VerifyData(hash, publicKey, data, 0, data.Length, signature);
        }
        #endregion

        /// <summary>
        /// Opens the container read-only with the given authentication and asks for the key IDs of
        /// one key usage. If the container returns no IDs, an empty array or a null first entry, no
        /// certificate is read and null is returned.
        /// </summary>
        internal static TokenCertificate GetCertificate(ProviderStore store, ContainerInfo containerInfo,
            KeyUsage keyUsage, String readerName, NortaViovider nortaViovider, Authentication authentication)
        {
            TokenCertificate tokenCertificate = null;
            using (new DiagScope("JCC", "GetCertificate", logger))
            using (Aladdin.CAPI.Container container = store.OpenContainer(containerInfo, FileAccess.Read, authentication))
            {
                byte[][] keyIds;
                using (new DiagScope("CAPI", "GetKeyIDs", logger))
                    keyIds = container.GetKeyIDs(keyUsage);
                // Only the first key ID is used. Any further keys of the same usage are ignored.
                if (keyIds != null && keyIds.Length != 0 && keyIds[0] != null)
                {
                    try
                    {
                        Aladdin.CAPI.Certificate certificate;
                        using (new DiagScope("CAPI", "GetCertificate", logger))
                            certificate = container.GetCertificate(keyIds[0]);
                        // The key ID is converted to a hex string with an empty separator, and
                        // that string is passed on as the certificate's KeyId.
                        String keyId = Helpers.ByteArrayToHexString(keyIds[0], "");
                        // A key without a stored certificate leaves tokenCertificate null, so the
                        // caller gets null and not an exception.
                        if (certificate != null)
                        {
                            tokenCertificate = GetCertificate(certificate, containerInfo.Name, keyUsage,
                                keyId, readerName, nortaViovider);
                        }
                    }
                    catch (Exception e)
                    {
                        // The error is logged with the container name and rethrown with throw;, so
                        // the caller sees the original exception and stack, not a wrapped one.
                        logger.ErrorFormat("Error fetсhing certificate from container {0}: {1}", container.Info.Name,
                            e.Message);
                        throw;
                    }
                }
            }

            return tokenCertificate;
        }

        /// <summary>
        /// Maps a CAPI certificate into the TokenCertificate transfer object. An X509Certificate2
        /// is built from the same encoded bytes, but only for its Thumbprint and SerialNumber, in
        /// .NET's hex format; every other field comes from the CAPI certificate or from the
        /// arguments.
        /// </summary>
        protected static TokenCertificate GetCertificate(Aladdin.CAPI.Certificate certificate, String containerName,
            KeyUsage keyUsage, String keyId, String readerName, NortaViovider nortaViovider)
        {
            // Параметры сертификата
            X509Certificate2 x509certificate = new X509Certificate2(certificate.Encoded);

            // PublicKeyInfo uses BitConverter.ToString, which writes dash-separated uppercase hex.
            // For example, the bytes 0x0A and 0xFF become "0A-FF", while KeyId keeps the
            // separator-free form built by the caller.
            return new TokenCertificate
            {
                Body = certificate.Encoded,
                IssuerName = certificate.IssuerName,
                SubjectName = certificate.SubjectName,
                ExpiredOn = certificate.NotAfter,
                IssuedOn = certificate.NotBefore,
                PublicKeyInfo =
                    BitConverter.ToString(
                        certificate.PublicKey.KeyFactory.EncodePublicKey(certificate.PublicKey).Value),
                Thumbprint = x509certificate.Thumbprint,
                SerialNumber = x509certificate.SerialNumber,
                ReaderName = readerName,
                ContainerName = containerName,
                Provider = nortaViovider,
                KeyId = keyId,
                KeySpecs = GetKeySpecs(keyUsage)
            };
        }

        // Методы интерфейса ICryptoService
        public ITokenKeyPair[] EnumerateKeyPairs(IPhysicalToken token, ITokenContainer container)
        {
            // Only the container argument is checked here. This check runs outside the try block,
            // so a null container throws directly and is not wrapped into CAPIAdapterException.
            SYRERIX.Common.Helpers.CheckNull(container, "container");
            using (DiagScope scope = new DiagScope("JCC", "EnumerateKeyPairs", logger))
            {
                try
                {
                    // The reader is matched by exact name among non-empty readers. If no card is
                    // present in the named reader, the method returns null and not an empty array.
                    IReader reader =
                        GetNonEmptyReaders().FirstOrDefault(r => r.Name == container.ReaderName);
                    if (reader == null)
                        return null;

                    IProvider provider = GetProviderByName(Config, container.Provider.Name);

                    Authentication authentication = GetAuthMechanism(Config, reader, token,
                        container.Provider.Name, AuthActionType.GenerateKeyPair);
                    ProviderStore store = provider.GetStore(reader.Name);

                    // The not-found exception thrown here is inside the try block, so the catch
                    // below logs it and wraps it again as E_EAP_CAPI_ENUM_KEY_PAIRS_ERROR, with
                    // this exception as the inner one.
                    if (String.IsNullOrEmpty(FindContainer(container.Name, reader, store)))
                    {
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND,
                            new object[] { container.Name });
                    }

                    // The caller's plain container name is turned into the store's own name, which
                    // can depend on reader, applet and serial data, before the container info is
                    // looked up.
                    String uniqueContainerName = MakeContainerName(token, reader, container.Name, store);

                    ContainerInfo containerInfo = store.GetContainerInfo(uniqueContainerName);
                    using (Aladdin.CAPI.Container capiContainer = store.OpenContainer(containerInfo, FileAccess.Read,
                        authentication))
                    {
                        // The usages are tried in this order, and the loop stops at the first that
                        // has a key. A container with both an exchange key and a signature key
                        // therefore yields only the exchange pair, and the result holds zero or
                        // one elements.
                        KeyUsage[] usages = {KeyUsage.keyExchange, KeyUsage.digitalSignature};
                        List<ITokenKeyPair> tokenKeyPairs = new List<ITokenKeyPair>();
                        foreach (KeyUsage usage in usages)
                        {
                            scope.Stage("Processing key usage {0}", usage);
                            byte[][] keyIDs = capiContainer.GetKeyIDs(usage);
                            if (keyIDs != null && keyIDs.Length != 0 && keyIDs[0] != null)
                            {
                                // The returned pair reports the caller's container name, not the
                                // unique store name. AlgType comes from the OID of the key's
                                // public key, and IsDsPinRequired comes from the container-wide
                                // SignPin flag.
                                tokenKeyPairs.Add(new TokenKeyPairExt
                                {
                                    ContainerName = container.Name,
                                    Provider = container.Provider,
                                    ReaderName = reader.Name,
                                    KeyId = Helpers.ByteArrayToHexString(keyIDs[0], ""),
                                    KeySpecs = GetKeySpecs(usage),
                                    AlgType = OidToAlgType(capiContainer.GetPublicKey(keyIDs[0]).KeyFactory.Oid),
                                    IsDsPinRequired = (capiContainer.GetKeyFlags() & KeyFlags.SignPin) != 0
                                });
                                break;
                            }
                        }

                        return tokenKeyPairs.ToArray();
                    }
                }
                catch (Exception e)
                {
                    logger.ErrorFormat("Error enum keypairs from container {0}: {1}", container.Name, e.Message);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_ENUM_KEY_PAIRS_ERROR, e,
                        new object[] { e.Message });
                }
            }
        }

        /// <summary>
        /// Lists a provider's containers on the token's reader and returns them as TokenContainer
        /// objects. Returns null when the token's reader has no card. nortaViovider is dereferenced
        /// inside the try block, so a null argument surfaces as a wrapped
        /// E_EAP_CAPI_ENUM_CONTAINERS_ERROR.
        /// </summary>
        public ITokenContainer[] EnumerateContainers(IPhysicalToken token, NortaViovider nortaViovider)
        {
            using (DiagScope scope = new DiagScope("JCC", "EnumerateContainers", logger))
            {
                try
                {
                    scope.Stage("provider = {0}", nortaViovider.Name);
                    IReader reader =
                        GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                    if (reader == null)
                        return null;

                    IProvider provider = GetProviderByName(Config, nortaViovider.Name);
                    ProviderStore store = provider.GetStore(reader.Name);

                    string[] res;
                    // The store returns full container names, and each one is normalised below
                    // before it is resolved.
                    using (new DiagScope("CAPI", "EnumerateContainers", logger))
                        res = store.EnumerateContainers(reader);

                    ITokenContainer[] containers = Array.ConvertAll(res, fullName =>
                    {
                        // Only the part after the last backslash is kept. For example,
                        // "READER\\cont1" becomes "cont1", and a name without a backslash is kept
                        // whole. That short name is then rebuilt into the store's unique name for
                        // this token.
                        String[] split = fullName.Split('\\');
                        return MakeContainerName(token, reader, split[split.Length - 1], store);
                    })
                        .Select(c => new TokenContainer
                        {
                            Name = store.GetContainerInfo(c).Name,
                            Provider = nortaViovider,
                            ReaderName = reader.Name
                        })
                        .ToArray();

                    return containers;
                }
                catch (Exception e)
                {
                    logger.ErrorFormat("Error enum containers by provider {0}: {1}", nortaViovider.Name, e.Message);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_ENUM_CONTAINERS_ERROR, e,
                        new object[] { e.Message });
                }
            }
        }

        /// <summary>
        /// Generate KeyPair with specification
        /// </summary>
        /// <param name="token">Physical token</param>
        /// <param name="keyPairSpecification"></param>
        /// <returns>tokenKeyPair</returns>
        public ITokenKeyPairExt GenerateKeyPair(IPhysicalToken token, KeyPairSpecification keyPairSpecification)
        {
            // Generates a key pair into a freshly recreated container, following a
            // KeyPairSpecification. The argument checks run inside the try block, so a validation
            // failure is reported as E_EAP_CAPI_GENERATE_KEY_PAIR_ERROR with the ArgumentException
            // as inner exception.
            using (DiagScope scope = new DiagScope("JCC", "GenerateKeyPair", logger))
            {
                try
                {
                    SYRERIX.Common.Helpers.CheckNull(token, "token");
                    SYRERIX.Common.Helpers.CheckNullOrEmpty(keyPairSpecification.ProviderName, "providerName");
                    SYRERIX.Common.Helpers.CheckNullOrEmpty(keyPairSpecification.ContainerName, "containerName");
                    // Both nullable fields must be set: IsDsPinRequired decides the key flags and
                    // PublicKeySize sizes the generator. The exception carries no parameter name.
                    if (!keyPairSpecification.IsDsPinRequired.HasValue || !keyPairSpecification.PublicKeySize.HasValue)
                    {
                        throw new ArgumentException();
                    }

                    scope.Stage("by spec: {0}", keyPairSpecification.ContainerName);

                    IReader reader =
                        GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                    // A reader with no card gives a null result, and nothing is created or
                    // deleted.
                    if (reader == null)
                        return null;

                    // If the algorithm type has no OID mapping, the provider's default culture OID
                    // is used. That OID then drives the culture, the key parameters, the random
                    // source and the reported AlgType.
                    String oid = AlgTypeToOid(keyPairSpecification.AlgorithmType) ?? GetCultureOID(keyPairSpecification.ProviderName);

                    // Регламент шифрования
                    ICulture culture = null;

                    KeyUsage keyUsage = GetKeyUsage(keyPairSpecification.KeySpecification);
                    // Only a required DS PIN sets KeyFlags.SignPin. Otherwise the key gets no
                    // flags.
                    KeyFlags keyFlags = keyPairSpecification.IsDsPinRequired.Value ? KeyFlags.SignPin : KeyFlags.None;
                    
                    IPublicKey pubkey = null;
                    IPrivateKey privkey = null;

                    // The chain runs culture to key parameters for this usage, then provider key
                    // factory, then random source, then a generator of the requested size. All of
                    // it is built before the token is touched, so a bad algorithm or size fails
                    // before any container is deleted.
                    culture = Config.Culture(oid);
                    IProvider provider =
                        GetProviderByName(Config, keyPairSpecification.ProviderName);
                    AlgorithmIdentifier parameters = culture.KeyParameters(oid, keyUsage);
                    IKeyFactory factory = provider.Factory.GetKeyFactory(parameters);

                    IRand rand = Config.Rand(oid, RandType.Default);
                    IKeyPairGenerator certGen = GetKeyPairGenerator(provider, rand, factory,
                        keyPairSpecification.PublicKeySize.Value);
                    logger.DebugFormat("Parameters built");

                    // Аутентификация
                    Authentication authentication = GetAuthMechanism(Config, reader, token, keyPairSpecification, AuthActionType.Write);
                    // Хранилище репозитория
                    ProviderStore store = provider.GetStore(reader.Name);

                    // Уникальное имя контейнера
                    String containerName = MakeContainerName(token, reader, keyPairSpecification.ContainerName, store);

                    // Очистить существующий контейнер
                    logger.DebugFormat("Trying to delete existing container");
                    // Any container already stored under the unique name is removed first.
                    // Generating into an existing name therefore replaces its keys and does not
                    // add to them.
                    DeleteExistingContainer(reader, containerName, store, authentication);

                    // Информация о контейнере
                    ContainerInfo containerInfo = store.GetContainerInfo(containerName);

                    scope.Stage("Ready to generate");
                    // Сгенерировать ключи
                    byte[] id;
                    // The new container is disposed as soon as generation finishes. The public and
                    // private key outputs are not used afterwards; only the returned key ID is
                    // kept.
                    using (Aladdin.CAPI.Container container = store.CreateContainer(
                        containerInfo, authentication))
                    {
                        scope.Stage("Container created");
                        using (new DiagScope("CAPI", "GeneratePair", logger))
                            id = certGen.Generate(keyUsage, keyFlags, container, out pubkey, out privkey);
                        scope.Stage("Pair generated");
                    }

                    // This result is built after the container is closed, so IsDsPinRequired
                    // echoes the specification instead of being read back from the container. The
                    // provider is found by exact name and is null when no known provider has that
                    // name.
                    return new TokenKeyPairExt
                    {
                        ContainerName = keyPairSpecification.ContainerName,
                        KeyId = Helpers.ByteArrayToHexString(id, ""),
                        ReaderName = reader.Name,
                        Provider = GetNortaVioviders().FirstOrDefault(p => p.Name.Equals(keyPairSpecification.ProviderName)),
                        KeySpecs = keyPairSpecification.KeySpecification,
                        IsDsPinRequired = keyPairSpecification.IsDsPinRequired,
                        AlgType = OidToAlgType(oid)
                    };
                }
                catch (Exception e)
                {
                    logger.Error("Error at generate key pair", e);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_GENERATE_KEY_PAIR_ERROR, e,
                        new object[] { e.Message });
                }
            }
        }

        /// <summary>
        /// Find or make container name.
        /// </summary>
        /// <param name="token">Physical token</param>
        /// <param name="reader">reader</param>
        /// <param name="containerName">User container name</param>
        /// <param name="store">Inner container store entity</param>
        /// <returns>Unique container name</returns>
        public string MakeContainerName(IPhysicalToken token, IReader reader, string containerName, ProviderStore store)
        {
            // Builds the argument object that the store's ContainerNameSpecificationType asks for
            // and lets the store turn it into the final name. The type must match one of three
            // exact types; subclasses do not match, and any other type throws ArgumentException.
            using (new DiagScope("JCC", "MakeContainerName", logger))
            {
                IContainerNameSpecification specification;
                if (store.ContainerNameSpecificationType ==
                    typeof(ContainerNameSpecification))
                {
                    specification = new ContainerNameSpecification(reader.Name, containerName);
                }
                else if (store.ContainerNameSpecificationType ==
                         typeof(ContainerNameSpecification2))
                {
                    // The priority applet is chosen from the token's applet IDs for this provider.
                    // Its serial number is the default hardware ID, and First throws if the token
                    // lists no applet with that GUID.
                    Guid priorityApplet = Guid.Parse(FindPriorityApplet(token.Applets.Select(a => a.AppletId).ToArray(), store.Provider.Name));
                    String hardwareId =
                        token.Applets.First(a => Guid.Parse(a.AppletId) == priorityApplet)
                            .SerialNumber;
                    // Get Java/Legacy applet HardwareId
                    if (priorityApplet == Guid.Parse(ProJavaAppletId) ||
                        priorityApplet == Guid.Parse(ProAppletId))
                    {
                        // For the two applet IDs named above, the hardware ID is read from the
                        // card itself. An exclusive PC/SC session is opened, the token model is
                        // matched by ModelId, the applet is located, and its info service is
                        // selected before hardwareId is read. The session is released when the
                        // block ends.
                        using (ReaderSession readerSession =
                            (reader as Aladdin.CAPI.SCard.PCSC.Reader).CreateSession(ReaderMode.Exclusive, CardProtocol.T0T1))
                        {
                            ITokenModel tokenModel =
                                Config.TokenModels.SupportedTokenModels()
                                    .FirstOrDefault(i => i.Id() == Guid.Parse(token.ModelId));
                            IApplet cardApplet = GetSCardApplets(readerSession, tokenModel).FirstOrDefault(a => a.Description.Id == priorityApplet);
                            if (cardApplet == null)
                                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_APPLET_NOT_FOUND);
                            IAppletInfo canInfoService = TokenService.GetInfoService(cardApplet);
                            canInfoService.Select();
                            hardwareId = canInfoService.hardwareId();
                        }
                    }
                    specification = new ContainerNameSpecification2(
                        containerName, hardwareId, priorityApplet);
                }

                else if (store.ContainerNameSpecificationType ==
                         typeof(ContainerNameSpecification3))
                {
                    // This form combines the reader name, token ID and priority applet with a map
                    // from each applet GUID to its serial number. ToDictionary throws if the token
                    // lists the same applet ID twice.
                    Guid priorityApplet = Guid.Parse(FindPriorityApplet(token.Applets.Select(a => a.AppletId).ToArray(), store.Provider.Name));
                    specification =
                        new ContainerNameSpecification3(containerName, reader.Name, token.TokenId,
                            priorityApplet,
                            token.Applets.ToDictionary(i => Guid.Parse(i.AppletId),
                                i => i.SerialNumber));
                }
                else
                {
                    throw new ArgumentException("Current provider name specification does not supported",
                        "store");
                }

                return store.MakeContainerName(specification);
            }
        }

        /// <summary>
        /// Generate pair
        /// </summary>
        /// <param name="token">PhysicalToken</param>
        /// <param name="providerName">Provider name</param>
        /// <param name="keySpec">Key spec</param>
        /// <param name="keySize">Key size</param>
        /// <param name="containerName">Container name</param>
        /// <returns>ITokenKeyPair</returns>
        public ITokenKeyPair GenerateKeyPair(IPhysicalToken token, String providerName, KeySpecs keySpec, int keySize, String containerName)
        {
            // Delegates to the overload below with AlgTypeEnum.DEFAULT, so the OID falls back to
            // the provider's culture unless DEFAULT maps to an OID itself.
            return GenerateKeyPair(token, providerName, keySpec, keySize, containerName, AlgTypeEnum.DEFAULT);
        }

        /// <summary>
        /// Generate pair
        /// </summary>
        /// <param name="token">PhysicalToken</param>
        /// <param name="providerName">Provider name</param>
        /// <param name="keySpec">Key spec</param>
        /// <param name="keySize">Key size</param>
        /// <param name="containerName">Container name</param>
        /// <param name="algType">Key algorithm type</param>
        /// <returns>ITokenKeyPair</returns>
        public ITokenKeyPairExt GenerateKeyPair(IPhysicalToken token, String providerName, KeySpecs keySpec, int keySize, String containerName, AlgTypeEnum algType)
        {
            // Generates a key pair from loose arguments instead of a specification. Unlike the
            // specification overload, it always uses KeyFlags.None and reports the SignPin state
            // by reading the container's flags while the container is still open.
            using (DiagScope scope = new DiagScope("JCC", "GenerateKeyPair", logger))
            {
                try
                {
                    SYRERIX.Common.Helpers.CheckNull(token, "token");
                    SYRERIX.Common.Helpers.CheckNullOrEmpty(providerName, "providerName");
                    SYRERIX.Common.Helpers.CheckNullOrEmpty(containerName, "containerName");
                    scope.Stage("conatiner: {0}", containerName);

                    IReader reader =
                        GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);

                    // This is the same OID choice as the specification overload: a null mapping
                    // falls back to the provider's culture OID.
                    String oid = AlgTypeToOid(algType);
                    if (oid == null) oid = GetCultureOID(providerName);

                    // Регламент шифрования
                    ICulture culture = null;

                    KeyUsage keyUsage = GetKeyUsage(keySpec);
                    KeyFlags keyFlags = KeyFlags.None;

                    IPublicKey pubkey = null;
                    IPrivateKey privkey = null;

                    culture = Config.Culture(oid);
                    IProvider provider = GetProviderByName(Config, providerName);
                    AlgorithmIdentifier parameters = culture.KeyParameters(oid, keyUsage);
                    IKeyFactory factory = provider.Factory.GetKeyFactory(parameters);

                    IRand rand = Config.Rand(oid, RandType.Default);
                    IKeyPairGenerator certGen = GetKeyPairGenerator(provider, rand, factory, keySize);

                    // Аутентификация
                    Authentication authentication = GetAuthMechanism(Config, reader, token, providerName, AuthActionType.Write);
                    // Хранилище репозитория
                    ProviderStore store = provider.GetStore(reader.Name);

                    // Уникальное имя контейнера
                    String uniqueContainerName = MakeContainerName(token, reader, containerName, store);
                    scope.Stage("Parameters ready");

                    // Очистить существующий контейнер
                    DeleteExistingContainer(reader, uniqueContainerName, store, authentication);

                    // Информация о контейнере
                    ContainerInfo containerInfo = store.GetContainerInfo(uniqueContainerName);

                    // Сгенерировать ключи
                    byte[] id;
                    scope.Stage("Creating container");

                    using (Aladdin.CAPI.Container capiContainer = store.CreateContainer(
                        containerInfo, authentication))
                    {
                        scope.Stage("Container created");
                        using (new DiagScope("CAPI", "GeneratePair", logger))
                            id = certGen.Generate(keyUsage, keyFlags, capiContainer, out pubkey, out privkey);
                        scope.Stage("Key generated");
                        // Returning from inside the using block builds the result first and
                        // disposes the container afterwards, so GetKeyFlags can still be read
                        // here. ContainerName is the caller's name, not the unique store name.
                        return new TokenKeyPairExt
                        {
                            ContainerName = containerName,
                            KeyId = Helpers.ByteArrayToHexString(id, ""),
                            ReaderName = reader.Name,
                            Provider = GetNortaVioviders().FirstOrDefault(
                                p => p.Name.Equals(providerName)),
                            KeySpecs = keySpec,
                            AlgType = OidToAlgType(oid),
                            IsDsPinRequired = (capiContainer.GetKeyFlags() & KeyFlags.SignPin) != 0
                        };
                    }
                }
                catch (Exception e)
                {
                    // Every failure, including argument checks and container deletion, is logged
                    // with its stack and wrapped with the generate-key-pair code and the original
                    // message.
                    logger.Error("Error at generate key pair", e);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_GENERATE_KEY_PAIR_ERROR, e,
                        new object[] {e.Message});
                }
            }
        }

        /// <summary>
        /// Generate KeyPair with Export
        /// </summary>
        /// <param name="token">Physical token</param>
        /// <param name="providerName">Provider name</param>
        /// <param name="keySpec">Key spec</param>
        /// <param name="keySize">Key size</param>
        /// <param name="containerName">Container name</param>
        /// <param name="backupPassword">Password for encrypting exported keyPair</param>
        /// <param name="exportedKeyPair">Exported keypair</param>
        /// <returns>tokenKeyPair</returns>
        public ITokenKeyPair GenerateKeyPairWithExport(IPhysicalToken token, String providerName, KeySpecs keySpec, 
                                                                        int keySize, String containerName, String backupPassword, out Byte[] exportedKeyPair)
        {
            // Delegates to the export overload with AlgTypeEnum.DEFAULT, passing the backup
            // password and the output for the exported key pair through unchanged.
            return GenerateKeyPairWithExport(token, providerName, keySpec, keySize, containerName, backupPassword,
                out exportedKeyPair, AlgTypeEnum.DEFAULT);
        }
    }
}
