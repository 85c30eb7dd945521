/*
 * Certificate operations for hardware and local-store tokens. SetCertificate writes a CA-issued
 * certificate onto matching key pairs in an existing container. ImportCertificateBackup and
 * ImportPkcs12Container read a key pair and certificate from an in-memory blob and write them into
 * a freshly created container, replacing any container with the same name. The methods that touch
 * a token share the same resolution chain: reader by token.ReaderName, provider by name, an
 * authentication mechanism chosen by action type, the reader's store, and MakeContainerName to get
 * the name the store looks up. For local-store tokens, results are also published to the Windows
 * personal certificate store, and SignData produces an encoded CMS signed message.
 */
using System;
using System.Linq;
using log4net;
using System.IO;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using Aladdin.CAPI;
using Attribute = Aladdin.ASN1.ISO.Attribute;
using Helpers = SYRERIX.Common.Helpers;

using SYRERIX.Common;
using MelmeLin.CAPI.Adapter.LocalStore;
using Aladdin.CAPI.PKCS12;
using Aladdin.CAPI.PKCS11;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Tokens.Authentication;
using System.Runtime.ExceptionServices;
using System.Collections.Concurrent;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using Aladdin.ASN1.ISO;
using Container = Aladdin.CAPI.Container;
using KeyUsage = Aladdin.CAPI.KeyUsage;

namespace MelmeLin.CAPI.Adapter
{
    public partial class CryptoService : ServiceBase, ICryptoServiceExt
    {
        /// <summary>
        /// Sets the certificate issued by CA into the key container on the token.
        /// Publishes it into windows store of CurrentUser or LocalMachine for local store tokens
        /// </summary>
        public ITokenCertificate SetCertificate(IPhysicalToken token, string providerName, string containerName, KeySpecs keySpec, string keyId, bool setDefaultContainer, string certResponse)
        {
            // Everything, including the catch block, runs inside this scope, so it is disposed
            // only after any failure has been logged and rewrapped.
            using (new DiagScope("JCC", "SetCertificate", logger))
            {
                // Every exception raised below is caught and replaced by one carrying
                // E_EAP_CAPI_SET_CERT_ERROR and only the original message. This includes the
                // argument checks and the reader or container not-found errors.
                try
                {
                    // Null or empty arguments fail here, before any reader, provider or store is
                    // touched.
                    Helpers.CheckNull(token, "token");
                    Helpers.CheckNullOrEmpty(providerName, "providerName");
                    Helpers.CheckNullOrEmpty(containerName, "containerName");
                    Helpers.CheckNullOrEmpty(certResponse, "certResponse");

                    // The token is matched to a reader by exact, case-sensitive name among the
                    // readers GetNonEmptyReaders returns; the first match wins.
                    var reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                    if (reader == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_READER_NOT_FOUND, token.ReaderName);

                    var provider = GetProviderByName(this.Config, providerName);

                    // In this method, keyUsage does not select the key pair; that is done by
                    // public key below. It is used only in the not-found error and in the returned
                    // token certificate.
                    var keyUsage = GetKeyUsage(keySpec);
                    // Authentication is resolved for the SetCertificate action because the
                    // container is opened read-write below.
                    var auth = GetAuthMechanism(Config, reader, token, providerName, AuthActionType.SetCertificate);
                    var store = provider.GetStore(reader.Name);

                    // FindContainer maps the caller's name to the store's unique container name; a
                    // null or empty result means no container matched.
                    var uniqueContainerName = FindContainer(containerName, reader, store);

                    if (String.IsNullOrEmpty(uniqueContainerName))
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND, containerName);

                    //4. open container to setting certificate
                    string oracleContainerName = MakeContainerName(token, reader, uniqueContainerName, store);
                    // The lookup uses the name built by MakeContainerName from token, reader and
                    // unique name, not the unique name itself.
                    var containerInfo = store.GetContainerInfo(oracleContainerName);

                    // Opened read-write because certificates are written into it; the using block
                    // disposes it on the return inside as well as on exceptions.
                    using (var container = store.OpenContainer(containerInfo, FileAccess.ReadWrite, auth))
                    {
                        // certResponse is base64 text. A FormatException from bad input is caught
                        // below and reported as a set-certificate error.
                        var certificate = new Aladdin.CAPI.Certificate(Convert.FromBase64String(certResponse), Config.Factories);

                        byte[][] keyIds;

                        using (new DiagScope("CAPI", "GetKeyIDs", logger))
                        {
                            //5. get key pair ids
                            keyIds = container.GetKeyIDs(certificate.PublicKeyInfo);
                            // An empty match means the certificate does not belong to any key in
                            // this container.
                            if (keyIds == null || keyIds.Length == 0)
                                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_PAIR_NOT_FOUND, keyUsage);
                        }

                        // After the loop this holds the hex id of the last key pair processed;
                        // with ids [A, B], both get the certificate and hexKeyId is the hex of B.
                        string hexKeyId = null;

                        //for each found key pair
                        foreach (var keyID in keyIds)
                        {
                            //6. set certificate in store
                            using (new DiagScope("CAPI", "SetCertificate", logger))
                            {
                                // The same certificate object is written against every matching
                                // key id.
                                container.SetCertificate(keyID, certificate);
                            }
                            // The empty separator yields a contiguous hex string, the form
                            // SignData later compares against signCertificate.KeyId.
                            hexKeyId = MelmeLin.Common.Helpers.ByteArrayToHexString(keyID, "");
                        }

                        // The container is marked default only after the certificate has been
                        // written to it.
                        if (setDefaultContainer)
                        {
                            SetDefaultContainer(store, container);
                        }


                        //7. Create token certificate
                        var tokenCertificate = GetCertificate(certificate, containerInfo.Name, keyUsage, hexKeyId, reader.Name,
                                this.GetNortaVioviders().FirstOrDefault(p => p.Name.Equals(providerName)));

                        // Publishing runs after the token write. If it fails, the outer catch
                        // reports a set-certificate error even though the container already holds
                        // the certificate. The caller's containerName is passed, not the unique
                        // name.
                        if (token is LocalStoreToken)
                        {
                            PublishCertificate(token, tokenCertificate, providerName, containerName, keySpec);
                        }

                        // The returned certificate records containerInfo.Name, which may differ
                        // from the containerName argument.
                        return tokenCertificate;
                    }
                }
                catch (Exception ex)
                {
                    // The full message and stack trace are logged here because the rethrown
                    // exception carries only ex.Message.
                    logger.ErrorFormat("Error set certificate: {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_SET_CERT_ERROR, ex.Message);
                }
            }
        }

        /// <summary>
        /// Imports key pair (PKCS#8 encoded KeysBackup) and loads certificate into 
        /// token container. (Certificate must match key pair)
        /// </summary>
        /// <param name="token">Target token</param>
        /// <param name="keysBackup">PKCS#8 encoded key pair</param>
        /// <param name="certBody">Certificate</param>
        /// <param name="containerName">New container name</param>
        /// <param name="providerName">Provider name</param>
        /// <param name="password">Container password</param>
        /// <returns>Certificate items with corresponding container</returns>
        public ITokenCertificate ImportCertificateBackup(IPhysicalToken token, KeySpecs keySpec, byte[] keysBackup, byte[] certBody,
            string providerName, string containerName, string password,  bool setDefaultContainer)
        {            
            // Flow: open the backup blob as an in-memory store, take the first key pair with the
            // requested usage, recreate the target container, import the pair, attach the
            // certificate, then optionally set it as default and publish it.
            using (new DiagScope("JCC", "ImportCertificateBackup", logger))
            {
                try
                {
                    logger.Debug(">>> ImportCertificateBackup begin");

                    // keysBackup and certBody are only null-checked, so an empty array passes here
                    // and fails later while parsing; password must be non-empty.
                    Helpers.CheckNull(token, "token");
                    Helpers.CheckNull(keysBackup, "keysBackup");
                    Helpers.CheckNull(certBody, "certBody");
                    Helpers.CheckNullOrEmpty(providerName, "providerName");
                    Helpers.CheckNullOrEmpty(containerName, "containerName");
                    Helpers.CheckNullOrEmpty(password, "password");

                    var reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                    if (reader == null)
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_READER_NOT_FOUND, token.ReaderName);
                    
                    var provider = GetProviderByName(this.Config, providerName);

                    // This ImportKeyPair authentication is used for both deleting and creating the
                    // target container.
                    var auth = GetAuthMechanism(Config, reader, token, providerName, AuthActionType.ImportKeyPair);

                    // keyUsage decides which key pair is taken from the backup and with which
                    // usage it is imported into the token.
                    var keyUsage = GetKeyUsage(keySpec);
                    var keyFlags = KeyFlags.None;

                    //keysBackup -> MemoryStore -> find pair & certificate                    
                    var keysBackupProvider = new Provider(Config.Factories);
                    // The culture and random generator come from providerName's culture OID and
                    // configure a separate provider that parses only the backup.
                    var cultureOID = GetCultureOID(providerName);
                    var culture = Config.Culture(cultureOID);
                    var rand = Config.Rand(cultureOID, RandType.Default);

                    // The same rand instance fills both random-source arguments.
                    keysBackupProvider.SetCulture(culture, rand, rand);

                    using (var keysBackupStream = new MemoryStream(keysBackup))
                    {
                        // The store reads its container from the caller's byte array through the
                        // stream, which is disposed when this block ends.
                        var backupStore = new MemoryStore(keysBackupProvider, keysBackupStream);
                        // containerName is used twice: to find the container inside the backup
                        // and, further down, to name the new container on the token.
                        var containerInfo = backupStore.GetContainerInfo(containerName);

                        // The backup container is opened with the caller's password, independent
                        // of the token authentication in auth.
                        var passAuth = new PasswordAuthentication(password);
                        using (Container backupContainer = backupStore.OpenContainer(containerInfo, FileAccess.ReadWrite, passAuth))
                        {
                            byte[][] keyIds = backupContainer.GetKeyIDs(keyUsage);
                            if (keyIds == null || keyIds.Length == 0)
                                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_PAIR_NOT_FOUND, keyUsage);
                            
                            // Only keyIds[0] is imported; if the backup holds two pairs with this
                            // usage, the second is ignored.
                            var publicKey = backupContainer.GetPublicKey(keyIds[0]);
                            var privateKey = backupContainer.GetPrivateKey(keyIds[0]);

                            //parse certificate
                            var certificate = new Aladdin.CAPI.Certificate(certBody, Config.Factories);

                            var store = provider.GetStore(reader.Name);


                            string oracleContainerName = MakeContainerName(token, reader, containerName, store);
                            var newContainerInfo = store.GetContainerInfo(oracleContainerName);

                            //prng for import
                            var newRand = store.Provider.GetRand(RandType.Default);
                            
                            byte[] bodyKeyId = null;
                                                                                    
                            string[] containerNames;
                            using (new DiagScope("CAPI", "EnumerateContainers", logger))
                            {
                                containerNames = store.EnumerateContainers(reader);
                            }

                            logger.DebugFormat("Store containers: '{0}'", String.Join(";", containerNames));
                            logger.DebugFormat("New container name: '{0}'", newContainerInfo.UniqueName);
                            // Names are compared case-insensitively with the current culture. An
                            // existing "KEY1" matches a new "key1" and is deleted with all its
                            // keys and certificates before the new container is created.
                            if (containerNames.Any(c => String.Equals(c, newContainerInfo.UniqueName, StringComparison.CurrentCultureIgnoreCase)))
                            {
                                logger.Debug("Container exists! Delete it...");
                                store.DeleteContainer(newContainerInfo, auth);
                            }

                            // If deletion above failed, its exception has already left the method,
                            // so creation is never attempted over an existing container.
                            using (Container container = store.CreateContainer(newContainerInfo, auth))
                            {
                                IPublicKey importedPublicKey = null;
                                IPrivateKey importedPrivateKey = null;
                                // ImportKeyPair returns the key id assigned inside the new
                                // container. The certificate and the returned hex id are tied to
                                // that id, not to the backup's id.
                                bodyKeyId = Crypto.ImportKeyPair(publicKey, privateKey, newRand, container, keyUsage, 
                                    keyFlags, out importedPublicKey, out importedPrivateKey);
                                        
                                // The certificate is stored against the imported key id.
                                container.SetCertificate(bodyKeyId, certificate);

                                if (setDefaultContainer)
                                {
                                    SetDefaultContainer(store, container);                                    
                                }


                                string certHexKeyID = MelmeLin.Common.Helpers.ByteArrayToHexString(bodyKeyId, "");

                                var tokenCertificate = GetCertificate(certificate, newContainerInfo.Name, keyUsage, certHexKeyID, reader.Name,
                                    this.GetNortaVioviders().FirstOrDefault(p => p.Name.Equals(providerName)));

                                // The caller's containerName is published, the same value passed
                                // to MakeContainerName above.
                                if (token is LocalStoreToken) // external tokens are NOT supported
                                {
                                    PublishCertificate(token, tokenCertificate, providerName, containerName, keySpec);
                                }
                                
                                return tokenCertificate;
                            }
                        }
                    }                    
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("Error import certificate: {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace);
                    // All failures, including key-pair-not-found, surface with this single error
                    // code and the inner message.
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_IMPORT_CERT_BACKUP_ERROR, ex.Message); 
                }
                finally
                {
                    // Runs on success and on failure, so each begin entry in the log has a
                    // matching end.
                    logger.Debug("<<< ImportCertificateBackup end");
                }
            }
        }


        /// <summary>
        /// Adds the certificate to the personal store of the current user or the local machine:
        /// LocalMachineStoreToken selects LocalMachine, and any other LocalStoreToken selects
        /// CurrentUser.
        /// </summary>
        public void PublishCertificate(IPhysicalToken token, TokenCertificate certificate, string providerName, string containerName, KeySpecs keySpec)
        {
            // token is not null-checked; a null token fails the LocalStoreToken test below and
            // ends as the publishing-failed error. providerName and containerName are checked only
            // for null, not for empty.
            Helpers.CheckNull(certificate, "certificate");
            Helpers.CheckNull(providerName, "providerName");
            Helpers.CheckNull(containerName, "containerName");

            try
            {
                if (!(token is LocalStoreToken))
                {
                    throw new NotImplementedException("Publishing physical token certificates not supported");
                }

                // The encoded certificate body is loaded into a platform X509Certificate2 so it
                // can be handed to X509Store.
                var osCertificate = new X509Certificate2(certificate.Body);
                var provider = GetProviderByName(this.Config, providerName);
                var storeLocation = (token is LocalMachineStoreToken ? StoreLocation.LocalMachine : StoreLocation.CurrentUser);
                // Runs before the store add and gets the same storeLocation, so the key
                // association and the store use one location.
                osCertificate.SetPrivateKey(provider, containerName, storeLocation, keySpec);

                var publicStore = new X509Store(StoreName.My, storeLocation);
                // The personal store is opened read-write; the finally below closes it even when
                // Add throws.
                publicStore.Open(OpenFlags.ReadWrite);
                try
                {
                    publicStore.Add(osCertificate);
                }
                finally
                {
                    publicStore.Close();
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("Error publishing certificate with key in {0}: {1}", containerName, ex);
                // Unlike the other methods, the original exception is kept as the inner exception,
                // not just its message.
                throw new CAPIAdapterExceptionExt(
                    CAPIAdapterExceptionExt.E_EAP_CAPI_CERT_PUBLISHING_FAILED, ex, ex.Message); 
            }
        }

        /// <summary>
        /// Imports key pair and certificate (PkCS#12 container) and loads certificate into 
        /// token container. (Certificate must match key pair).
        /// </summary>
        /// <param name="token">Target token</param>
        /// <param name="pkcs12Container">PkCS#12 encoded container with certificate and key pair</param>
        /// <param name="providerName">Provider name</param>
        /// <param name="containerName">New container name</param>
        /// <param name="password">PkCS#12 container password</param>
        public void ImportPkcs12Container(IPhysicalToken token, byte[] pkcs12Container,
            string providerName, string containerName, string password, bool setDefaultContainer)
        {
            // Same replace-and-import flow as ImportCertificateBackup, but the key pair and
            // certificate both come from the PKCS#12 data, key usage is detected instead of passed
            // in, and nothing is published or returned.
            try
            {
                logger.Debug(">>> ImportPkcs12Container begin");

                Helpers.CheckNull(token, "token");
                Helpers.CheckNull(pkcs12Container, "pkcs12Container");
                Helpers.CheckNullOrEmpty(providerName, "providerName");
                Helpers.CheckNullOrEmpty(containerName, "containerName");
                Helpers.CheckNullOrEmpty(password, "password");

                var reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                if (reader == null)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_READER_NOT_FOUND, token.ReaderName);

                var provider = GetProviderByName(this.Config, providerName);

                var auth = GetAuthMechanism(Config, reader, token, providerName, AuthActionType.ImportKeyPair);

                var keyUsage = KeyUsage.keyExchange | KeyUsage.dataSignature;
                var keyFlags = KeyFlags.None;

                var pkcs12Provider = new Provider(Config.Factories);
                var cultureOID = GetCultureOID(providerName);
                var culture = Config.Culture(cultureOID);
                var rand = Config.Rand(cultureOID, RandType.Default);
                pkcs12Provider.SetCulture(culture, rand, rand);

                using (var containerStream = new MemoryStream(pkcs12Container))
                {
                    var container12Store = new MemoryStore(pkcs12Provider, containerStream);
                    // containerName both locates the container inside the PKCS#12 data and names
                    // the container created on the token.
                    var containerInfo = container12Store.GetContainerInfo(containerName);

                    var passAuth = new PasswordAuthentication(password);
                    using (Container sourceContainer = container12Store.OpenContainer(containerInfo, FileAccess.ReadWrite, passAuth))
                    {
                        // The usage tried first is key exchange plus digital signature; if no pair
                        // matches, digital signature alone is tried.
                        keyUsage = KeyUsage.keyExchange | KeyUsage.digitalSignature;

                        // Example: a signature-only key gives no ids on the first lookup and one
                        // id on the second. keyUsage stays digitalSignature, and the key is
                        // imported with that usage.
                        byte[][] keyIds = sourceContainer.GetKeyIDs(keyUsage);
                        if (keyIds == null || keyIds.Length == 0)
                        {
                            keyUsage = KeyUsage.digitalSignature;
                            keyIds = sourceContainer.GetKeyIDs(keyUsage);
                            if (keyIds == null || keyIds.Length == 0)
                                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_PAIR_NOT_FOUND, keyUsage);
                        }

                        IPublicKey publicKey = sourceContainer.GetPublicKey(keyIds[0]);
                        IPrivateKey privateKey = sourceContainer.GetPrivateKey(keyIds[0]);
                        // The certificate must be stored in the PKCS#12 data under the same key
                        // id; without one, the import stops before the token is touched.
                        Aladdin.CAPI.Certificate certificate = sourceContainer.GetCertificate(keyIds[0]);
                        if(certificate == null)
                            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_PKCS12_CONTAINS_NO_CERTIFICATE);

                        var store = provider.GetStore(reader.Name);

                        string oracleContainerName = MakeContainerName(token, reader, containerName, store);
                        var newContainerInfo = store.GetContainerInfo(oracleContainerName);
                        //prng for import
                        var newRand = store.Provider.GetRand(RandType.Default);

                        byte[] containerKeyId = null;

                        string[] containerNames;
                        using (new DiagScope("CAPI", "EnumerateContainers", logger))
                        {
                            containerNames = store.EnumerateContainers(reader);
                        }

                        logger.DebugFormat("Store containers: '{0}'", String.Join(";", containerNames));
                        logger.DebugFormat("New container name: '{0}'", newContainerInfo.UniqueName);

                        // Any existing container whose name matches case-insensitively is deleted,
                        // with its keys and certificates, before recreation.
                        if (containerNames.Any(c => String.Equals(c, newContainerInfo.UniqueName, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            logger.Debug("Container exists! Delete it...");
                            store.DeleteContainer(newContainerInfo, auth);
                        }

                        using (Container container = store.CreateContainer(newContainerInfo, auth))
                        {
                            IPublicKey importedPublicKey = null;
                            IPrivateKey importedPrivateKey = null;
                            // The pair gets a new key id in the target container; the certificate
                            // is bound to that id below.
                            containerKeyId = Crypto.ImportKeyPair(publicKey, privateKey, newRand, container, keyUsage,
                                keyFlags, out importedPublicKey, out importedPrivateKey);

                            container.SetCertificate(containerKeyId, certificate);

                            if (setDefaultContainer)
                            {
                                SetDefaultContainer(store, container);
                            }


                            string HexKeyID = MelmeLin.Common.Helpers.ByteArrayToHexString(containerKeyId, "");
                        }
                    }
                }                
                return;
            }
            catch (Exception ex)
            {
                // Failures here use the same error code as ImportCertificateBackup, so callers
                // cannot tell the two import paths apart by code.
                logger.ErrorFormat("Error import certificate: {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_IMPORT_CERT_BACKUP_ERROR, ex.Message);
            }
            finally
            {
                logger.Debug("<<< ImportPkcs12Container end");
            }
        }

        /// <summary>
        /// Checks token for containing of authentication object "Autheticator"
        /// </summary>
        /// <param name="token">Token for checking</param>
        /// <returns>Info containing the Provider for Sts Authenticator or NULL if no one exists</returns>
        public StsAuthenticatorInfo GetAuthenticatorInfo(IPhysicalToken token)
        {
            // This runs before the try, so a failure here escapes without the authenticator error
            // wrapper.
            Helpers.CheckNull(token, "Token");
            logger.Debug(">>> GetAuthenticatorInfo begin");
            try
            {
                logger.DebugFormat("ReaderName: '{0}', TokenID: '{1}'", token.ReaderName, token.TokenId);

                StsAuthenticatorInfo retVal = null;
                // The query is lazy and FirstOrDefault stops at the first match. If the
                // authenticator container sits in the first provider, EnumerateContainers is never
                // called for the later ones.
                var authContainer = GetNortaVioviders() // EnumerateContainers may be long-running action
                    .Select(provider => new
                {
                    provider,
                    containers = EnumerateContainers(token, provider),
                })
                    .Where(a => a.containers != null && a.containers.Length > 0)
                    .SelectMany(a => a.containers)
                    .FirstOrDefault(c => c.Name.Equals(AuthenticatorContainerName, StringComparison.CurrentCultureIgnoreCase));

                logger.DebugFormat("Auth container is found: '{0}'", (authContainer != null));

                if (authContainer != null)
                {
                    logger.DebugFormat("Auth container provider: '{0}'", authContainer.Provider.Name);
                    // The result is non-null only when the container exists and holds at least one
                    // key pair; otherwise null is returned without an error.
                    var authKeyPairs = EnumerateKeyPairs(token, authContainer);
                    if (authKeyPairs != null && authKeyPairs.Length > 0)
                    {
                        retVal = new StsAuthenticatorInfo();
                        // The provider of the first key pair is reported, which may not be the
                        // provider whose enumeration found the container.
                        retVal.Provider = authKeyPairs[0].Provider.Name;
                        logger.Debug("Auth key pair is found");
                    }
                    else
                    {
                        logger.Debug("Auth key pair is not found");
                    }
                }
                return retVal;
            }
            catch (Exception ex)
            {
                logger.Error("Error at GetAuthenticatorInfo", ex);
                // The error code comes from StsTokenAuthenticationException but is raised as
                // CAPIAdapterException with the original exception as inner.
                throw new CAPIAdapterException(StsTokenAuthenticationException.E_EAP_TOKEN_GET_AUTHENTICATOR_ERROR, ex);
            }
            finally
            {
                logger.Debug("<<< GetAuthenticatorInfo end");
            }
        }

        /// <summary>
        /// Signs data by token
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="signCertificate">Certificate of the signing key</param>
        /// <param name="data">Data to sign</param>
        /// <param name="signCryptographicObject">Object with encoded authenticated attributes</param>
        /// <returns>CMS</returns>
        public byte[] SignData(IPhysicalToken token, ITokenCertificate signCertificate, byte[] data, SignCryptographicObject signCryptographicObject)
        {
            // No catch here: reader and key-pair errors reach the caller as thrown, and the
            // finally only logs.
            logger.Debug(">>> SignDataByToken begin");
            try
            {
                // A missing reader is reported as token-not-found with the token id.
                var reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                if (reader == null)
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_TOKEN_NOT_FOUND,
                        token.TokenId);

                // Culture and rand come from the certificate's provider; they choose the hash and
                // signature algorithms below.
                var cultureOID = GetCultureOID(signCertificate.Provider.Name);
                var culture = Config.Culture(cultureOID);
                var keyUsage = GetKeyUsage(signCertificate.KeySpecs);

                var rand = Config.Rand(cultureOID, RandType.Default);
                var provider = GetProviderByName(this.Config, signCertificate.Provider.Name);
                var store = provider.GetStore(reader.Name);
                
                // The container is located from the ContainerName recorded in signCertificate,
                // through the same MakeContainerName mapping the import methods use.
                var oracleContainerName = MakeContainerName(token, reader, signCertificate.ContainerName, store);
                var containerInfo = store.GetContainerInfo(oracleContainerName);

                // Sign authentication is enough because the container is opened read-only.
                var auth = GetAuthMechanism(Config, reader, token, provider.Name, AuthActionType.Sign);

                using (Container container = store.OpenContainer(containerInfo, FileAccess.Read, auth))
                {
                    // find necessary KeyID by given keyUsage
                    byte[][] keyIds = container.GetKeyIDs(keyUsage);
                    // This first check only ensures some key with the requested usage exists; the
                    // exact key is selected next.
                    if (keyIds == null || keyIds.Length == 0)
                        throw new CAPIAdapterException(
                            CAPIAdapterException.E_EAP_CAPI_KEY_PAIR_NOT_FOUND,
                            signCertificate.KeySpecs);

                    var hexKeyId = signCertificate.KeyId;
                    // The match is exact string equality against ByteArrayToHexString(keyId, ""),
                    // the form SetCertificate and the import methods put in the returned
                    // certificate; a KeyId in any other hex form finds nothing.
                    var keyID = keyIds.Where(keyId => MelmeLin.Common.Helpers.ByteArrayToHexString(keyId, "").Equals(hexKeyId)).FirstOrDefault();
                    if (keyID == null)
                        throw new CAPIAdapterException(
                            CAPIAdapterException.E_EAP_CAPI_KEY_PAIR_NOT_FOUND,
                            signCertificate.KeySpecs);


                    IPrivateKey privateKey = container.GetPrivateKey(keyID);
                    // The certificate embedded in the signature is read from the container, not
                    // from signCertificate.
                    Aladdin.CAPI.Certificate certificate = container.GetCertificate(keyID);

                    AlgorithmIdentifier hashAlgorithm = culture.HashParameters(rand);
                    // The signature algorithm depends on the private key's factory OID, so the
                    // same culture yields different parameters for different key types.
                    AlgorithmIdentifier signAlgorithm = culture.SignHashParameters(privateKey.KeyFactory.Oid, rand);

                    Attributes authenticatedAttributes = null;
                    // Authenticated attributes are optional. They are base64 text of an encoded
                    // attribute set, decoded here; with no object or no attributes, null is passed
                    // to the signer.
                    if(signCryptographicObject != null && signCryptographicObject.EncodedAttributes != null)
                        authenticatedAttributes = new Attributes(Aladdin.ASN1.Encodable.Decode(Convert.FromBase64String(signCryptographicObject.EncodedAttributes)));

                    // data is the signed content and is passed directly to CMS.SignData.
                    var signedData = CMS.SignData(Config.Factories,
                        rand,
                        privateKey,
                        certificate,
                        hashAlgorithm,
                        signAlgorithm,
                        "1.2.840.113549.1.7.1",                        // data
                        data,
                        authenticatedAttributes,
                        null);

                    // The signed data is wrapped in a ContentInfo carrying the CMS signed-data
                    // content type, and its encoding is returned.
                    var signedContentInfo = new Aladdin.ASN1.ISO.PKCS.ContentInfo("1.2.840.113549.1.7.2", signedData);

                    return signedContentInfo.Encoded;
                };
            }
            finally
            {
                logger.Debug("<<< SignDataByToken begin");
            }
        }

        /// <summary>
        /// Export certificate and PKCS#8 encoded key pair (KeysBackup) to PKCS#12 container.
        /// </summary>
        /// <param name="keysBackup">PKCS#8 encoded key pair</param>
        /// <param name="certBody">Certificate</param>
        /// <param name="providerName">Provider name</param>
        /// <param name="containerName">Container name</param>
        /// <param name="backupPassword">PKCS#8 encoded key pair password</param>
        /// <param name="exportPassword">Exported container password</param>
        /// <returns>PKCS#12 container</returns>
        public byte[] ExportCertificateBackup(byte[] keysBackup, byte[] certBody, KeySpecs keySpec, string providerName, string containerName, string backupPassword, string exportPassword)
        {
            // Delegates to the overload that takes the configuration explicitly, passing this
            // instance's Config.
            return ExportCertificateBackup(Config, keysBackup, certBody, keySpec, providerName, containerName, backupPassword, exportPassword);
        }        

        /// <summary>
        /// Extracts certificate body from PKCS#12 container
        /// </summary>
        /// <param name="pkcs12Container">PKCS#12 container</param>
        /// <param name="containerPassword">Container password</param>
        /// <returns>Token certificate</returns>
        public ITokenCertificate GetCertificateFromPkcs12Container(byte[] pkcs12Container, string containerPassword)
        {
            // Delegates to the Config-taking overload with this instance's configuration.
            return GetCertificateFromPkcs12Container(Config, pkcs12Container, containerPassword);
        }

        /// <summary>
        /// Extracts key pair from PKCS#12 container and exports key pair to PKCS#8 encoded KeysBackup
        /// </summary>
        /// <param name="pkcs12Container">PKCS#12 container</param>
        /// <param name="containerPassword">Container password</param>
        /// <param name="backupPassword">PKCS#8 encoded key pair</param>
        /// <returns>PKCS#8 encoded key pair</returns>
        public byte[] ExportKeysBackupFromPkcs12Container(byte[] pkcs12Container, string containerPassword, string backupPassword)
        {
            // Delegates to the Config-taking overload with this instance's configuration.
            return ExportKeysBackupFromPkcs12Container(Config, pkcs12Container, containerPassword, backupPassword);
        }
    }
}
