/*
 * Generates key pairs in token containers while also producing a password-protected PKCS#12 copy.
 * It also lists the key pairs already held on a token and builds Base64 certificate requests from
 * a stored pair. Each public method first finds a non-empty reader whose name matches the token's
 * reader name. It then resolves authentication, a provider store and a full container name through
 * MakeContainerName before it opens or creates a container. Key IDs leave
 * GenerateKeyPairWithExport and EnumerateKeyPairs as hex strings with no separator, and both
 * CreateCertRequest overloads decode that same form back to bytes. Failures inside the public
 * methods are logged and rethrown as CAPIAdapterException with a code specific to each method.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SYRERIX.Common;
using Aladdin.CAPI;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Crypto;
using Aladdin.ASN1.ISO;
using System.IO;
using System.Linq;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS.PKCS1;
using Aladdin.CAPI.PKCS12;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using KeyUsage = Aladdin.CAPI.KeyUsage;
using Container = Aladdin.CAPI.Container;
using CertificateRequest = Aladdin.CAPI.CertificateRequest;
using IProvider = Aladdin.CAPI.IProvider;

namespace MelmeLin.CAPI.Adapter
{
    public partial class CryptoService : ServiceBase, ICryptoServiceExt
    {
        /// <summary>
        /// Recreates the named container on the token, generates a pair for keySpec, stores it and
        /// describes it in the returned object. The same pair is written into an in-memory PKCS#12
        /// image that comes back through exportedKeyPair. Returns null, with exportedKeyPair null,
        /// when no non-empty reader carries the token's reader name; every other failure surfaces
        /// as CAPIAdapterException with the generate-with-export code.
        /// </summary>
        public ITokenKeyPairExt GenerateKeyPairWithExport(IPhysicalToken token, 
            string providerName, 
            KeySpecs keySpec, 
            int keySize,
            string containerName, 
            string backupPassword, 
            out byte[] exportedKeyPair,
            AlgTypeEnum algType)
        {
            // The try block is the body of the using statement, so the diagnostic scope is
            // disposed only after the catch has logged and rethrown.
            using (var scope = new DiagScope("JCC", "GenerateKeyPairWithExport", logger))
                try
                {
                    SYRERIX.Common.Helpers.CheckNull(token, "token");
                    SYRERIX.Common.Helpers.CheckNullOrEmpty(providerName, "providerName");
                    SYRERIX.Common.Helpers.CheckNullOrEmpty(containerName, "containerName");
                    SYRERIX.Common.Helpers.CheckNullOrEmpty(backupPassword, "backupPassword");
                    scope.Stage("provider {0}, container {1}", providerName, containerName);
                    // Assigned before the early return below, so a missing reader yields null both
                    // for the result and for the backup bytes.
                    exportedKeyPair = null;

                    var reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                    if (reader == null) return null;

                    // получаем идетификатор для алгоритма его параметров
                    string oid = AlgTypeToOid(algType);
                    // When algType has no OID mapping, the OID falls back to one taken from the
                    // provider name. The result's AlgType is later recomputed from this final OID
                    // rather than copied from algType.
                    if (oid == null)
                        oid = GetCultureOID(providerName);

                    // получаем информацию о назначении для ключей
                    KeyUsage capiKeyUsage = GetKeyUsage(keySpec);

                    // готовим ключи и параметры
                    var flags = KeyFlags.None;
                    // Filled by whichever branch below generates the pair, then used both for the
                    // token copy and for the PKCS#12 export.
                    IPublicKey public_key = null;
                    IPrivateKey private_key = null;

                    // получаем тип аутентификации при работе с устройством
                    var authentication = GetAuthMechanism(Config, reader, token, providerName, AuthActionType.GenerateKeyPair);

                    // получаем информацию о культуре
                    ICulture culture = Config.Culture(oid);

                    // получаем информацию о провайдере
                    IProvider provider = GetProviderByName(Config, providerName);

                    // получаем параметры алгоритма
                    AlgorithmIdentifier algorithm = culture.KeyParameters(oid, capiKeyUsage);

                    // создаем фабрику ключей
                    var keyGenFactory = provider.Factory.GetKeyFactory(algorithm);

                    // создаем the system or source random generator.
                    IRand random = Config.Rand(oid, RandType.Default);

                    // получаем хранилище контейнеров
                    var containerStore = provider.GetStore(reader.Name);
                    // определяем имя контейнера
                    var container = MakeContainerName(token, reader, containerName, containerStore);

                    // Everything above only resolves parameters; from here the token is changed,
                    // starting with removal of any container that has the same name.
                    scope.Stage("Parameters built");

                    // проверяем существования контейнера, если есть то удаляем его
                    DeleteExistingContainer(reader, container, containerStore, authentication);

                    // получаем информацию о существующем контейнере
                    var containerInfo = containerStore.GetContainerInfo(container);

                    // получаем пары ключей
                    byte[] keyId = null;
                    // Taken from the container's key flags once the pair is stored, not from the
                    // flags passed to generation; true when the SignPin bit is set.
                    bool isDsPinRequired = false;
                    // Only the three NortaVio providers generate the key on the token, and it is
                    // generated with the Exportable flag so that the same key pair can still be
                    // written into the PKCS#12 backup. Every other provider generates the pair in
                    // memory and then writes it to the token.
                    if (providerName == cNortaVioProvider || 
                        providerName == cNortaVio_2012_256_Provider ||
                        providerName == cNortaVio_2012_512_Provider)
                    {
                        // This generator is given the token container, so the pair is produced
                        // inside it; the key objects it returns are then reused for the PKCS#12
                        // export.
                        var generator = GetKeyPairGenerator(provider, random, keyGenFactory, keySize);

                        using (Container c = containerStore.CreateContainer(containerInfo, authentication))
                        {
                            // генерируем пару ключей
                            scope.Stage("Generating on token");
                            // keyId identifies the new pair within the container and later becomes
                            // the hex KeyId of the result.
                            keyId = generator.Generate(capiKeyUsage, KeyFlags.Exportable, c, out public_key, out private_key);

                            scope.Stage("Importing to pkcs12");
                            // The PKCS#12 container is named with the caller's short
                            // containerName, not the full token container name built by
                            // MakeContainerName.
                            exportedKeyPair = ImportKeyPairToPKCS12(containerName, backupPassword, culture, random, capiKeyUsage, public_key, private_key);

                            isDsPinRequired = ((c.GetKeyFlags() & KeyFlags.SignPin) == KeyFlags.SignPin);
                        }
                    }
                    else
                    {
                        scope.Stage("Generating in-memory");
                        // Here the pair exists only in memory until SetKeyPair copies it to the
                        // token. flags stays KeyFlags.None for the token copy, while
                        // ImportKeyPairToPKCS12 writes its copy with KeyFlags.Exportable.
                        var generator = GetInMemoryKeyPairGenerator(provider, random, keyGenFactory, keySize);
                        // создаем пару ключей
                        generator.Generate(capiKeyUsage, flags, null, out public_key, out private_key);

                        scope.Stage("Sending to token");
                        // The token container is created only after in-memory generation has
                        // succeeded, so a generation failure leaves the deleted container absent
                        // rather than created and empty.
                        using (var c = containerStore.CreateContainer(containerInfo, authentication))
                        {
                            // высылаем пару в контейнер
                            keyId = c.SetKeyPair(random, capiKeyUsage, flags, public_key, private_key);

                            scope.Stage("Importing to pkcs12");
                            exportedKeyPair = ImportKeyPairToPKCS12(containerName, backupPassword, culture, random, capiKeyUsage, public_key, private_key);

                            isDsPinRequired = ((c.GetKeyFlags() & KeyFlags.SignPin) == KeyFlags.SignPin);
                        }
                    }

                    // Provider is the GetNortaVioviders entry whose name equals providerName, or
                    // null when none matches. KeyId is keyId rendered as hex with no separator, so
                    // two ID bytes become four hex digits.
                    var result = new TokenKeyPairExt
                    {
                        ContainerName = containerName,
                        KeyId = MelmeLin.Common.Helpers.ByteArrayToHexString(keyId, string.Empty),
                        ReaderName = reader.Name,
                        Provider = GetNortaVioviders().FirstOrDefault(p => p.Name.Equals(providerName)),
                        KeySpecs = keySpec,
                        AlgType = OidToAlgType(oid),
                        IsDsPinRequired = isDsPinRequired
                    };
                    return result;
                }
                catch (Exception exc)
                {
                    // Failures of the argument checks are caught here too; the original exception
                    // is passed on as the inner exception.
                    logger.Error("Error at generate key pair with export", exc);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_GENERATE_KEY_PAIR_WITH_EXPORT_ERROR,
                        exc, exc.Message);
                }
        }

        /// <summary>
        /// Deletes fullContainerName only if FindContainer locates it by its last
        /// backslash-separated segment; for example, A\B\keys is searched as keys. Returns true
        /// only when a deletion happened, and GenerateKeyPairWithExport ignores the result.
        /// </summary>
        private bool DeleteExistingContainer(IScope scope, string fullContainerName, ProviderStore store, Authentication authentication)
        {
            using (var scope2 = new DiagScope("JCC", "DeleteExistingContainer", logger))
            {
                if (string.IsNullOrEmpty(FindContainer(fullContainerName.Split('\\').Last(), scope, store)))
                    return false;

                scope2.Stage("Deleting {0}", fullContainerName);
                // Deletion uses the full name, while the lookup above used only the last segment.
                var containerInfo = store.GetContainerInfo(fullContainerName);
                store.DeleteContainer(containerInfo, authentication);
                return true;
            }
        }

        /// <summary>
        /// Writes the pair into a PKCS#12 image held entirely in a MemoryStream and returns its
        /// bytes; nothing goes to disk or to the token. The image holds one container named
        /// containerName and is protected by backupPassword.
        /// </summary>
        private byte[] ImportKeyPairToPKCS12(string containerName, string backupPassword,
            ICulture culture, IRand rand, KeyUsage keyUsage, IPublicKey pubKey, IPrivateKey privKey)
        {
            using (var scope = new DiagScope("JCC", "ImportKeyPairToPKCS12", logger))
            {
                var pkcs12Provider = new Aladdin.CAPI.PKCS12.Provider(Config.Factories);
                // The same random source is passed for both random parameters of the culture
                // setup.
                pkcs12Provider.SetCulture(culture, rand, rand);

                using (var backupFileStream = new MemoryStream())
                {
                    var softStore = new MemoryStore(pkcs12Provider, backupFileStream);

                    ContainerInfo pkcs12Container = softStore.GetContainerInfo(containerName);

                    var authentication = new PasswordAuthentication(backupPassword);

                    // сохраняем пары ключ в PKCS12
                    using (Container pk12c = softStore.CreateContainer(pkcs12Container, authentication))
                    {
                        // Always stored with KeyFlags.Exportable, whatever flags the token copy
                        // used.
                        pk12c.SetKeyPair(rand, keyUsage, KeyFlags.Exportable, pubKey, privKey);
                    }

                    // Read only after the PKCS#12 container has been disposed. ToArray copies the
                    // bytes out, so the array stays valid after the stream is disposed.
                    return backupFileStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Decodes the encoded public key as a PKCS#1 RSAPublicKey and takes the bit size from the
        /// modulus length, dropping one byte for a leading zero octet. For example, a 2048-bit
        /// modulus with its top bit set is a 257-byte DER integer, giving (257 - 1) * 8 = 2048.
        /// </summary>
        private int? GetRsaPublicKeySize(IPublicKey key)
        {
            var pub = new RSAPublicKey(Encodable.Decode(key.KeyFactory.EncodePublicKey(key).Value));

            return (((byte[])pub.Modulus.Content).Length - 1/*0x00 first*/) * 8;
        }

        /// <summary>
        /// Returns a size only for RSA keys. Every other algorithm, and any exception while
        /// decoding, gives null, with the exception logged at debug level, so enumeration is not
        /// stopped by a key it cannot measure.
        /// </summary>
        private int? GetPublicKeySize(IPublicKey key, AlgTypeEnum alg)
        {
            var keySize = default(int?);

            try
            {
                if (alg == AlgTypeEnum.RSA)
                    keySize = GetRsaPublicKeySize(key);
            }
            catch (Exception e)
            {
                logger.DebugFormat("GetPublicKeySize failed with exception '{0}'", e);
            }

            return keySize;
        }

        /// <summary>
        /// Lists at most one key pair per container for each supported provider on the token's
        /// reader, adding certificate details when the container holds a certificate for that key.
        /// Returns null when no non-empty reader matches the token, and an empty array when no
        /// container yields a key ID.
        /// </summary>
        public ITokenKeyPair[] EnumerateKeyPairs(IPhysicalToken token)
        {
            using (var scope = new DiagScope("JCC", "EnumerateKeyPairs", logger))
                try
                {
                    SYRERIX.Common.Helpers.CheckNull(token, "token");

                    IReader reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                    if (reader == null) return null;

                    var resultKeyPairs = new List<ITokenKeyPair>(10);

                    var providers = GetSupportedTokenProviders(token);
                    foreach (var provider in providers)
                    {
                        scope.Stage("Enumerating {0}", provider.Name);

                        // Null when the provider is not among GetNortaVioviders; every pair from
                        // this provider then carries a null Provider.
                        var nortaViovider = GetNortaVioviders().FirstOrDefault(p => p.Name.Equals(provider.Name));

                        //получаем тип аутентификации при работе с устройством                        
                        var authentication = GetAuthMechanism(Config, reader, token, provider.Name, AuthActionType.Enumerate);

                        // находим хранилище ключей
                        ProviderStore store = provider.GetStore(reader.Name);

                        // получаем список контейнеров
                        string[] containers;
                        // Containers are enumerated through the reader object, giving names whose
                        // last backslash segment is rebuilt into a full name below.
                        using (new DiagScope("CAPI", "EnumerateContainers", logger))
                            containers = store.EnumerateContainers(reader);

                        scope.Stage("Found {0} containers", containers.Length);
                        foreach (string ci in containers)
                        {
                            scope.Stage("Processing container {0}", ci);
                            // For example, an enumerated name A\B\keys becomes keys before
                            // MakeContainerName builds the full store name again.
                            var arr = ci.Split('\\');
                            string name = MakeContainerName(token, reader, arr[arr.Length - 1], store);

                            ContainerInfo containerInfo = store.GetContainerInfo(name);

                            // Opened read-only with the enumeration authentication. A container
                            // that fails to open ends the whole enumeration through the catch
                            // below rather than being skipped.
                            using (Container cont = store.OpenContainer(containerInfo, FileAccess.Read, authentication))
                            {
                                // Encryption/agreement usage is tried before signature, and the
                                // first usage with a non-null first ID wins. A key found under
                                // both usages is therefore reported with the KeySpecs of the
                                // encryption/agreement usage.
                                foreach (var keyUsage in new KeyUsage[] { KeyUsage.keyEncipherment | KeyUsage.keyAgreement, KeyUsage.digitalSignature })
                                {
                                    byte[][] id = cont.GetKeyIDs(keyUsage);
                                    // Only id[0] is used; further IDs under the same usage are not
                                    // listed.
                                    if (id != null && id.Length > 0 && id[0] != null)
                                    {
                                        var keyId = id[0];
                                        var pubKey = cont.GetPublicKey(keyId);
                                        // The algorithm type comes from the public key's OID, not
                                        // from the provider, and decides whether GetPublicKeySize
                                        // measures the key.
                                        var algType = OidToAlgType(cont.GetPublicKey(keyId).KeyFactory.Oid);
                                        var keyPair = new TokenKeyPairExt
                                        {
                                            ContainerName = containerInfo.Name,
                                            ReaderName = reader.Name,
                                            KeyId = MelmeLin.Common.Helpers.ByteArrayToHexString(keyId, string.Empty),
                                            Provider = nortaViovider,
                                            KeySpecs = GetKeySpecs(keyUsage),
                                            AlgType = algType,
                                            IsDsPinRequired = ((cont.GetKeyFlags() & KeyFlags.SignPin) == KeyFlags.SignPin),
                                            PublicKeySize = GetPublicKeySize(pubKey, algType)
                                        };
                                        // Looked up by the same key ID; without a certificate the
                                        // entry is still added, with Certificate left unset.
                                        var capiCert = cont.GetCertificate(keyId);

                                        if (capiCert != null)
                                        {
                                            // получаем параметры сертификата из .NET
                                            var netCert = new X509Certificate2(capiCert.Encoded);

                                            // получаем параметры сертификата из CAPI
                                            var n_cert = new TokenCertificate();

                                            // Names, dates and body come from the library
                                            // certificate, while SerialNumber and Thumbprint come
                                            // from .NET's X509Certificate2 parsing of the same
                                            // encoded bytes. PublicKeyInfo is the encoded public
                                            // key in BitConverter form; for example, bytes 0x30
                                            // 0x0A give "30-0A".
                                            n_cert = new TokenCertificate()
                                            {
                                                Body = capiCert.Encoded,
                                                IssuerName = capiCert.IssuerName,
                                                SubjectName = capiCert.SubjectName,
                                                ExpiredOn = capiCert.NotAfter,
                                                IssuedOn = capiCert.NotBefore,
                                                PublicKeyInfo = BitConverter.ToString(capiCert.PublicKey.KeyFactory.EncodePublicKey(capiCert.PublicKey).Value),
                                                Thumbprint = new X509Certificate2(capiCert.Encoded).Thumbprint,
                                                SerialNumber = netCert.SerialNumber,
                                                ReaderName = token.ReaderName,
                                                ContainerName = containerInfo.Name,
                                                Provider = keyPair.Provider,
                                                KeyId = MelmeLin.Common.Helpers.ByteArrayToHexString(keyId, string.Empty)
                                            };

                                            // DefaultKeyContainer is cleared only for entries that
                                            // have a certificate.
                                            keyPair.Certificate = n_cert;
                                            keyPair.DefaultKeyContainer = false;
                                        }

                                        resultKeyPairs.Add(keyPair);
                                        break; // берем только один ключ, т.к. один и тот-же ключ может использоваться для точек с разными keyUsage
                                    }
                                }
                            }
                        }
                    }
                    // Order follows the providers, then the containers in the order each store
                    // enumerated them.
                    return resultKeyPairs.ToArray();
                }
                catch (Exception exc)
                {
                    // The first failure ends enumeration, and the pairs already collected are
                    // discarded.
                    logger.Error("Error enum keypairs", exc);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_ENUM_KEY_PAIRS_ERROR, exc, exc.Message);
                }
        }

        /// <summary>
        /// Builds a certificate request for the pair described by keyPair and returns the encoded
        /// request as Base64. keyPair.KeyId is expected in the hex form produced by
        /// EnumerateKeyPairs and GenerateKeyPairWithExport. Unlike those methods, a missing reader
        /// throws the reader-not-found code instead of returning null.
        /// </summary>
        public string CreateCertRequest(IPhysicalToken token, 
            ITokenKeyPairExt keyPair, 
            string subject,
            CertificateExtension[] extentions)
        {
            using (new DiagScope("JCC", "CreateCertRequest", logger))
                try
                {
                    SYRERIX.Common.Helpers.CheckNull(token, "Token");
                    SYRERIX.Common.Helpers.CheckNullOrEmpty(keyPair.Provider.Name, "ProviderName");
                    SYRERIX.Common.Helpers.CheckNullOrEmpty(subject, "Subject");
                    SYRERIX.Common.Helpers.CheckNull(extentions, "Extensions");
                    logger.DebugFormat("CreateCertRequest > provider name '{0}', container name '{1}', subject '{2}'"
                        , keyPair.Provider.Name, keyPair.ContainerName, subject);

                    IReader reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                    if (reader == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_READER_NOT_FOUND, token.ReaderName);

                    // получем информацию о назначении ключей
                    KeyUsage keyUsage = GetKeyUsage(keyPair.KeySpecs);

                    IPublicKey pubKey = null;
                    IPrivateKey privKey = null;

                    //получаем тип аутентификации при работе с устройством                        
                    var authentication = GetAuthMechanism(Config, reader, token, keyPair.ToKeyPairSpecification(), AuthActionType.CreateCertRequest);

                    // находим хранилище ключей
                    var store = GetProviderByName(Config, keyPair.Provider.Name).GetStore(reader.Name);

                    // keyPair.ContainerName is expanded to the store's full container name, as in
                    // generation and enumeration.
                    var container = MakeContainerName(token, reader, keyPair.ContainerName, store);

                    // получаем информацию о контейнере
                    var containerInfo = store.GetContainerInfo(container);
                    // Opened read-only; the keys are only read here, and the private key is only
                    // used to sign the request.
                    using (Container cont = store.OpenContainer(containerInfo, FileAccess.Read, authentication))
                    {
                        // получаем пару ключей в контейнере
                        if (string.IsNullOrEmpty(keyPair.KeyId))
                        {
                            // Without a KeyId, the first ID registered for the usage mapped from
                            // keyPair.KeySpecs is taken; a null or empty list throws the
                            // key-pair-not-found code.
                            byte[][] id;
                            using (new DiagScope("CAPI", "GetKeyIDs", logger))
                                id = cont.GetKeyIDs(keyUsage);
                            if (id == null || id.Length == 0) 
                                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_PAIR_NOT_FOUND, keyUsage);

                            using (new DiagScope("CAPI", "GetKeys", logger))
                            {
                                pubKey = cont.GetPublicKey(id[0]);
                                privKey = cont.GetPrivateKey(id[0]);
                            }
                        }
                        else
                        {
                            // Decodes the hex KeyId back to raw ID bytes, reversing
                            // ByteArrayToHexString from listing or generation.
                            var byteKeyId = MelmeLin.Common.Helpers.HexStringToByteArray(keyPair.KeyId);
                            using (new DiagScope("CAPI", "GetKeys", logger))
                            {
                                pubKey = cont.GetPublicKey(byteKeyId);
                                privKey = cont.GetPrivateKey(byteKeyId);
                            }
                        }

                        // получаем строку с запросом на сертификат
                        var issuer = PKI.EncodeDistinguishedName(subject);
                        // The culture, random source and signature algorithm are all chosen from
                        // the public key's OID, so the stored key, not the provider name, decides
                        // how the request is signed.
                        var oid = pubKey.KeyFactory.Oid;

                        // получаем алгоритм и параметры хэширования требуемые для данного типа ключей
                        ICulture culture = Config.Culture(oid);
                        // получаем рандом
                        IRand random = Config.Rand(oid, RandType.Default);
                        AlgorithmIdentifier algorithm = culture.SignParameters(oid, random);

                        // The first KeyUsageExtension in the list, if any, replaces the usage
                        // derived from KeySpecs, so the request's key usage then comes from the
                        // caller's extension.
                        if (extentions != null && extentions.Length > 0)
                        {
                            var keyUsageExt = extentions
                                .FirstOrDefault(ext => ext is KeyUsageExtension) as KeyUsageExtension;
                            if (keyUsageExt != null)
                                keyUsage = (KeyUsage)keyUsageExt.KeyUsage;
                        }

                        logger.DebugFormat("KeyUsage: '{0}'", keyUsage);

                        extentions =
                            extentions
                            .Where(ext => ext.Oid != "2.5.29.15")
                            .ToArray();

                        CertificateRequest request;
                        using (new DiagScope("CAPI", "CreateCertificationRequest", logger))
                            request = PKI.CreateCertificationRequest(random, issuer, pubKey, privKey, keyUsage, new Aladdin.ASN1.ISO.PKIX.Extensions(ConvertExtensions(extentions)), algorithm);
                        // The request's encoded bytes are returned as Base64 text.
                        return Convert.ToBase64String(request.Encoded);
                    }
                }
                catch (Exception exc)
                {
                    // The stack trace is written to the log here, because the thrown exception
                    // carries only the message.
                    logger.ErrorFormat("Error at CreateCertRequest. {0}{1}{2}", exc.Message, Environment.NewLine, exc.StackTrace);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CREATE_CERT_REQUEST_ERROR, exc.Message);
                }
        }

        /// <summary>
        /// Does the same request building as the other overload, but takes the pair as separate
        /// arguments and resolves authentication from providerName rather than from a key-pair
        /// specification. An empty keyId selects the first key for the usage mapped from keySpec.
        /// </summary>
        public string CreateCertRequest(
            IPhysicalToken token,
            string providerName,
            string containerName,
            KeySpecs keySpec,
            string keyId,
            string subject,
            CertificateExtension[] extentions)
        {
            using (new DiagScope("JCC", "CreateCertRequest", logger))
            try
            {
                SYRERIX.Common.Helpers.CheckNull(token, "Token");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(providerName, "ProviderName");
                SYRERIX.Common.Helpers.CheckNullOrEmpty(subject, "Subject");
                SYRERIX.Common.Helpers.CheckNull(extentions, "Extensions");
                logger.DebugFormat("CreateCertRequest > provider name '{0}', key type '{1}', container name '{2}', subject '{3}'"
                    , providerName, keySpec, containerName, subject);

                IReader reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                if (reader == null)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_READER_NOT_FOUND, token.ReaderName);

                // получем информацию о назначении ключей
                KeyUsage keyUsage = GetKeyUsage(keySpec);
                
                IPublicKey pubKey = null;
                IPrivateKey privKey = null;

                //получаем тип аутентификации при работе с устройством                        
                var authentication = GetAuthMechanism(Config, reader, token, providerName, AuthActionType.CreateCertRequest);

                // находим хранилище ключей
                var store = GetProviderByName(Config, providerName).GetStore(reader.Name);

                // containerName is expanded to the store's full name before lookup, as in the
                // other overload.
                var container = MakeContainerName(token, reader, containerName, store);

                // получаем информацию о контейнере
                var containerInfo = store.GetContainerInfo(container);
                using (Container cont = store.OpenContainer(containerInfo, FileAccess.Read, authentication))
                {
                    // получаем пару ключей в контейнере
                    if (string.IsNullOrEmpty(keyId))
                    {
                        byte[][] id;
                        using (new DiagScope("CAPI", "GetKeyIDs", logger))
                            id = cont.GetKeyIDs(keyUsage);
                        // A null or empty ID list throws before any key is read.
                        if (id == null || id.Length == 0)
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_PAIR_NOT_FOUND, keyUsage);

                        using (new DiagScope("CAPI", "GetKeys", logger))
                        {
                            pubKey = cont.GetPublicKey(id[0]);
                            privKey = cont.GetPrivateKey(id[0]);
                        }
                    }
                    else
                    {
                        // Expects the hex form this class produces for KeyId, and the decoded
                        // bytes select both halves of the pair.
                        var byteKeyId = MelmeLin.Common.Helpers.HexStringToByteArray(keyId);
                        using (new DiagScope("CAPI", "GetKeys", logger))
                        {
                            pubKey = cont.GetPublicKey(byteKeyId);
                            privKey = cont.GetPrivateKey(byteKeyId);
                        }
                    }

                    // получаем строку с запросом на сертификат
                    var issuer = PKI.EncodeDistinguishedName(subject);
                    var oid = pubKey.KeyFactory.Oid;

                    // получаем алгоритм и параметры хэширования требуемые для данного типа ключей
                    ICulture culture = Config.Culture(oid);
                    // получаем рандом
                    IRand random = Config.Rand(oid, RandType.Default);
                    AlgorithmIdentifier algorithm = culture.SignParameters(oid, random);

                    // As in the other overload, a KeyUsageExtension overrides the usage derived
                    // from keySpec.
                    if (extentions != null && extentions.Length > 0)
                    {
                        var keyUsageExt = extentions
                            .FirstOrDefault(ext => ext is KeyUsageExtension) as KeyUsageExtension;
                        if (keyUsageExt != null)
                            keyUsage = (KeyUsage)keyUsageExt.KeyUsage;
                    }

                    logger.DebugFormat("KeyUsage: '{0}'", keyUsage);

                    // The key usage extension is filtered out after its value has been taken,
                    // leaving the other extensions for ConvertExtensions.
                    extentions =
                        extentions
                        .Where(ext => ext.Oid != "2.5.29.15")
                        .ToArray();

                    
                    CertificateRequest request;
                    using (new DiagScope("CAPI", "CreateCertificationRequest", logger))
                        request = PKI.CreateCertificationRequest(random, issuer, pubKey, privKey, keyUsage, new Aladdin.ASN1.ISO.PKIX.Extensions(ConvertExtensions(extentions)), algorithm);
                    // Returned while the container is still open; the using block disposes it
                    // afterwards.
                    return Convert.ToBase64String(request.Encoded);
                }
            }
            catch (Exception exc)
            {
                // Only the message goes into the thrown exception, so the log here is the one
                // place that keeps the stack trace.
                logger.ErrorFormat("Error at CreateCertRequest. {0}{1}{2}", exc.Message, Environment.NewLine, exc.StackTrace);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CREATE_CERT_REQUEST_ERROR, exc.Message);
            }
        }
    }
}
