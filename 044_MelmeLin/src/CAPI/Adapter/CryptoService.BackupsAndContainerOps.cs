/*
 * Moves key pairs and certificates between password-protected PKCS#12 images held in memory,
 * rebuilds a PFX from a private key archived inside a CMS message, and manages containers on
 * physical tokens. The export methods wrap a byte array in a MemoryStore, open its container with
 * one password and take the first key ID for a key usage. They write the pair, plus a certificate
 * for certificate backups, into a new container named "ExportContainer" inside a fresh
 * MemoryStream, and return its bytes. Key recovery decodes an outer SignedCms and then its inner
 * EnvelopedCms, and matches a recipient against the supplied KRA certificates. It decrypts through
 * either the local certificate store or a token container, then exports the target certificate
 * with the recovered RSA key as PFX. The container and recovery entry points log failures and
 * rethrow them as CAPIAdapterException with an operation-specific code, while the request-string
 * utilities wrap failures in a plain Exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Runtime.Remoting;
using Aladdin.CAPI;
using Aladdin.CAPI.ANSI;
using Aladdin.CAPI.CSP;
using Aladdin.CAPI.GUI;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI.PKCS12;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using SYRERIX.Common;
using Helpers = MelmeLin.Common.Helpers;
using SYRERIX.Common.Tracing;
using log4net;
using ProviderStore = Aladdin.CAPI.ProviderStore;
using Provider = Aladdin.CAPI.PKCS12.Provider;
using IProvider = Aladdin.CAPI.IProvider;
using Culture = Aladdin.CAPI.ANSI.Culture;
using MelmeLin.Common;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using KeySpecs = MelmeLin.Common.Crypto.KeySpecs;
using MelmeLin.Common.Crypto;
using KeyUsage = Aladdin.CAPI.KeyUsage;

namespace MelmeLin.CAPI.Adapter
{
    public partial class CryptoService: ServiceBase, Common.Crypto.ICryptoServiceExt, Common.Crypto.ICryptoService
    {
        #region Запрос обезличенной резервной копии ключей и сертификата

        /// <summary>
        /// Opens the PKCS#12 image with containerPassword and copies a single key pair into a new
        /// PFX protected by backupPassword. keyExchange is tried before digitalSignature, and the
        /// method returns on the first usage that has a key, so a container holding both yields
        /// only the exchange pair. It returns null when neither usage has a key.
        /// </summary>
        internal static byte[] ExportKeysBackupFromPkcs12Container(IEnvironment config, byte[] pkcs12Container, string containerPassword, string backupPassword)
        {
            try
            {
                logger.Debug(">>> ExportKeysBackupFromPkcs12Container begin");

                // The checks sit inside the try, so anything they throw is logged and rethrown as
                // CAPIAdapterException with the export error code like any other failure.
                Helpers.CheckNull(pkcs12Container, "pkcs12Container");
                Helpers.CheckNullOrEmpty(containerPassword, "containerPassword");
                Helpers.CheckNullOrEmpty(backupPassword, "backupPassword");

                var provider = new Provider(config.Factories);
                // The culture and random generator for opening the source come from this fixed
                // OID, whatever algorithm the stored keys actually use.
                var oid = "1.2.840.113549.1.1.1";
                var culture = config.Culture(oid);
                var rand = config.Rand(oid, RandType.Default);
                provider.SetCulture(culture, rand, rand);//используется при создании pfx файла

                using (MemoryStream containerStream = new MemoryStream(pkcs12Container))
                {
                    var store = new MemoryStore(provider, containerStream);
                    // An empty container name is passed because the store is backed only by this
                    // one byte array.
                    var containerInfo = store.GetContainerInfo(String.Empty);
                    Authentication auth = new PasswordAuthentication(containerPassword);
                    using (var container = store.OpenContainer(containerInfo, FileAccess.ReadWrite, auth))
                    {
                        var keyUsages = new[] {KeyUsage.keyExchange, KeyUsage.digitalSignature};

                        foreach (var keyUsage in keyUsages)
                        {
                            logger.DebugFormat("Try to get KeyID by keyUsage:'{0}'", keyUsage);
                            // Only keyIDs[0] is used; any further key IDs for the same usage are
                            // ignored.
                            var keyIDs = container.GetKeyIDs(keyUsage);
                            if (keyIDs == null || keyIDs.Length == 0)
                            {
                                logger.WarnFormat("KeyID for KeyUsage '{0}' is not found",keyUsage);
                                continue;
                            }
                            
                            logger.DebugFormat("KeyID for KeyUsage '{0}' is '{1}'", keyUsage,keyIDs[0]);
                            var publicKey = container.GetPublicKey(keyIDs[0]);
                            var privateKey = container.GetPrivateKey(keyIDs[0]);


                            // A second provider is configured from the public key's own factory
                            // OID, so the output container gets a culture that matches the key
                            // algorithm rather than the fixed OID used to read the source.
                            var providerNew = new Provider(config.Factories);
                            var oidNew = publicKey.KeyFactory.Oid;
                            var cultureNew = config.Culture(oidNew);
                            var randNew = config.Rand(oidNew, RandType.Default);
                            providerNew.SetCulture(cultureNew, randNew, randNew);

                            using (MemoryStream resultStream = new MemoryStream())
                            {
                                var storeNew = new MemoryStore(providerNew, resultStream);
                                // The produced PFX names its container "ExportContainer";
                                // GetKeysFromPfx later looks the container up by whatever name its
                                // caller passes.
                                var containerInfoNew = storeNew.GetContainerInfo("ExportContainer");
                                Authentication authNew = new PasswordAuthentication(backupPassword);
                                using (var containerNew = storeNew.CreateContainer(containerInfoNew, authNew))
                                {
                                    // KeyFlags.Exportable is set so that ExportCertificateBackup
                                    // can read the pair back out of this backup.
                                    containerNew.SetKeyPair(randNew, keyUsage, KeyFlags.Exportable, publicKey, privateKey);
                                }
                                // ToArray runs after the container's using block has disposed it,
                                // so the returned bytes reflect the closed container.
                                return resultStream.ToArray();
                            }
                        }
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("Error export keys backup: {0}{1}{2}",ex.Message,Environment.NewLine,ex.StackTrace);
                // Only the message goes into the new exception; the stack trace survives only in
                // the log line above.
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_EXPORT_KEYS_BACKUP_FROM_PKCS12_ERROR, ex.Message);
            }
            finally
            {
                logger.Debug("<<< ExportKeysBackupFromPkcs12Container end");
            }
        }

        /// <summary>
        /// Reads the key pair for keySpec from the keysBackup PFX, using containerName and
        /// backupPassword. It pairs that key with the certificate in certBody and writes both into
        /// a new PFX protected by exportPassword. The culture comes from providerName rather than
        /// from a fixed OID.
        /// </summary>
        internal static byte[] ExportCertificateBackup(IEnvironment config, byte[] keysBackup, byte[] certBody,
            KeySpecs keySpec, string providerName, string containerName, string backupPassword, string exportPassword)
        {
            
            try
            {
                logger.Debug(">>> ExportCertificateBackup begin");

                Helpers.CheckNull(keysBackup, "keysBackup");
                Helpers.CheckNull(certBody, "certBody");
                Helpers.CheckNullOrEmpty(providerName, "providerName");
                Helpers.CheckNullOrEmpty(containerName, "containerName");
                Helpers.CheckNullOrEmpty(backupPassword, "backupPassword");
                Helpers.CheckNullOrEmpty(exportPassword, "exportPassword");

                logger.DebugFormat("KeysBackup size: '{0}'",keysBackup.Length);
                logger.DebugFormat("CertBody size: '{0}'",certBody.Length);
                logger.DebugFormat("KeySpec: '{0}'",keySpec);
                logger.DebugFormat("ProviderName: '{0}'", providerName);
                logger.DebugFormat("ContainerName: '{0}'", containerName);

                // keySpec is mapped to the Aladdin KeyUsage used both to find the pair in the
                // backup and to store it in the output.
                var keyUsage = GetKeyUsage(keySpec);

                var provider = new Provider(config.Factories);
                var oid = GetCultureOID(providerName);
                var culture = config.Culture(oid);
                var rand = config.Rand(oid, RandType.Default);
                provider.SetCulture(culture, rand, rand);//используется при создании pfx файла

                IPublicKey publicKeyNew;
                IPrivateKey privateKeyNew;
                // GetKeysFromPfx lets OpenContainer exceptions through unchanged, which is what
                // lets this catch tell an AuthenticationException apart from other failures.
                try
                {
                    GetKeysFromPfx(keysBackup, provider, containerName, backupPassword, keyUsage,
                                          out publicKeyNew, out privateKeyNew);
                }
                catch (AuthenticationException ex)
                {
                    //при открытии pfx нельзя получить информацию о том была ли ошибка из-за неверного пароля 
                    //или из-за неподдерживаемого провайдером алгоритма. В этом случае необходимо попробовать открыть
                    //контейнер ANSI-провайдером. Мы докажем что пароль правильный, если его успешно удасться открыть с использования другого алгоритма
                    if (culture is Culture)
                    {
//значит ошибка не в криптоалгоритме, а пароле
                        throw ex;
                    }
                    // The retry uses Culture.Instance with the same random generator; if it also
                    // fails, the exception reaches the outer catch and becomes
                    // CAPIAdapterException.
                    logger.Debug("Opening keys backup in compatibility mode");
                    var provider2 = new Provider(config.Factories);
                    provider2.SetCulture(Culture.Instance, rand, rand);
                    GetKeysFromPfx(keysBackup, provider2, containerName, backupPassword, keyUsage,
                                          out publicKeyNew, out privateKeyNew);
                }

                // The certificate body is parsed with the environment's factories, independently
                // of which provider ended up reading the keys.
                var certNew = new Certificate(certBody, config.Factories);

                using (MemoryStream resultStream = new MemoryStream())
                {
                                
                    // The output store uses the first provider, configured from providerName, even
                    // when the keys were read through the compatibility provider.
                    var storeNew = new MemoryStore(provider, resultStream);
                    var containerInfoNew = storeNew.GetContainerInfo("ExportContainer");
                    Authentication authNew = new PasswordAuthentication(exportPassword);

                    using (var containerNew = storeNew.CreateContainer(containerInfoNew, authNew))
                    {
                        // SetKeyPair returns a blob identifying the stored pair; SetCertificate
                        // uses it to attach the certificate to exactly that pair.
                        var signaturePublicKeyBlob = containerNew.SetKeyPair(rand, keyUsage, KeyFlags.Exportable,
                                                                            publicKeyNew, privateKeyNew);
                        containerNew.SetCertificate(signaturePublicKeyBlob, certNew);
                    }
                    return resultStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("Error export certificate backup: {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_EXPORT_CERT_BACKUP_ERROR, ex.Message);
            }
            finally
            {
                logger.Debug("<<< ExportCertificateBackup end");
            }
        }

        /// <summary>
        /// Opens the named container in the PFX image with backupPassword and returns the public
        /// and private key for the first key ID of keyUsage. It throws CAPIAdapterException with
        /// the key-not-found code when the usage has no keys. Exceptions from OpenContainer, such
        /// as a wrong password, are not caught here.
        /// </summary>
        private static void GetKeysFromPfx(byte[] keysBackup, SoftwareProvider provider, string containerName, string backupPassword,
                                        KeyUsage keyUsage, out IPublicKey publicKey, out IPrivateKey privateKey)
        {
            
            using (MemoryStream containerStream = new MemoryStream(keysBackup))
            {
                var store = new MemoryStore(provider, containerStream);
                var containerInfo = store.GetContainerInfo(containerName);
                Authentication auth = new PasswordAuthentication(backupPassword);

                using (var container = store.OpenContainer(containerInfo, FileAccess.ReadWrite, auth))
                {
                    var keyIDs = container.GetKeyIDs(keyUsage);
                    if (keyIDs != null && keyIDs.Length > 0)
                    {
                        publicKey = container.GetPublicKey(keyIDs[0]);
                        privateKey = container.GetPrivateKey(keyIDs[0]);
                    }
                    else
                    {
                        throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_PAIR_NOT_FOUND,
                                                       keyUsage);
                    }
                }
            }
           
        }

        /// <summary>
        /// Получает сертификат из PKCS12 контейнера
        /// </summary>
        /// <param name="config">Конфигурация окружения</param>
        /// <param name="pkcs12Container">PFX контейнер</param>
        /// <param name="containerPassword">Пароль доступа к ключам контейнера</param>
        /// <returns></returns>
        internal static ITokenCertificate GetCertificateFromPkcs12Container(IEnvironment config, byte[] pkcs12Container, string containerPassword)
        {

            // Tries keyExchange and then digitalSignature, returning the first certificate
            // GetCertificate finds. It returns null when neither usage yields one, and any
            // exception becomes CAPIAdapterException with the PKCS#12 certificate code.
            try
            {
                logger.Debug(">>> GetCertificateFromPkcs12Container begin");

                Helpers.CheckNull(pkcs12Container, "pkcs12Container");
                Helpers.CheckNullOrEmpty(containerPassword, "containerPassword");

                var provider = new Provider(config.Factories);
                var oid = "1.2.840.113549.1.1.1";
                var culture = config.Culture(oid);
                var rand = config.Rand(oid, RandType.Default);
                provider.SetCulture(culture, rand, rand);//используется при создании pfx файла

                using (MemoryStream containerStream = new MemoryStream(pkcs12Container))
                {
                    ProviderStore store = new MemoryStore(provider, containerStream);
                    var containerInfo = store.GetContainerInfo(String.Empty);
                    Authentication auth = new PasswordAuthentication(containerPassword);
                    // The provider descriptor is matched by the store's provider name;
                    // FirstOrDefault means it may be null, and it is passed on to GetCertificate
                    // as is.
                    var nortaViovider = GetNortaVioviders(config).FirstOrDefault(p => p.Name.Equals(store.Provider.Name));
                    var keyUsages = new[] { KeyUsage.keyExchange, KeyUsage.digitalSignature };

                    foreach (var keyUsage in keyUsages)
                    {
                        // The literal "FileStorage" is handed to GetCertificate together with the
                        // opened store, container info and password authentication.
                        var tokenCert = GetCertificate(store, containerInfo, keyUsage, "FileStorage", nortaViovider, auth);
                        if (tokenCert != null)
                            return tokenCert;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("Error at GetCertificateFromPkcs12Container: {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_GET_CERT_FROM_PKCS12_ERROR, ex.Message);
            }
            finally
            {
                logger.Debug("<<< GetCertificateFromPkcs12Container end");
            }
        }

        #endregion

        #region Восстановление ключей и сертификата из резервной копии

        /// <summary>
        /// Loads a CSP private key blob into an RSACryptoServiceProvider of type PROV_RSA_FULL with
        /// the exchange key number. It attaches the key to targetCertificate and exports the pair
        /// as PFX under backupPassword. The caller's certificate object is modified, because its
        /// PrivateKey is replaced.
        /// </summary>
        private byte[] ImportPrivateKeyBlobToCertificate(X509Certificate2 targetCertificate, byte[] privateKeyBlob, string backupPassword)
        {
            const int PROV_RSA_FULL = 1;

            var rsaProvider = new RSACryptoServiceProvider(new CspParameters
                {
                    KeyContainerName = String.Empty,
                    ProviderType = PROV_RSA_FULL,
                    KeyNumber = (int) KeyNumber.Exchange
                });

            rsaProvider.ImportCspBlob(privateKeyBlob);
            //у импортированной из блоба сессионной пары нет информации об алгоритмах подписи и хэширования. Она восстанавливается из сертификата
            //при вызове PrivateKey.set
            targetCertificate.PrivateKey = rsaProvider;

            return targetCertificate.Export(X509ContentType.Pfx,backupPassword);
        }

        /// <summary>
        /// Decodes pkcs7Blob as SignedCms and picks the embedded certificate whose thumbprint
        /// matches. It returns the signed content bytes, which the caller decodes as an
        /// EnvelopedCms. targetCertificate is set to null first so the out parameter is assigned
        /// even when a later step throws.
        /// </summary>
        private byte[] GetInnerPkcs7MessageAndCertificate(byte[] pkcs7Blob, string targetCertificateThumbprint,out X509Certificate2 targetCertificate)
        {
            targetCertificate = null;

            SignedCms innerSignedCms = new SignedCms();
            innerSignedCms.Decode(pkcs7Blob);
            
            // validOnly is false, so a matching certificate is returned whether or not its chain
            // validates; when several match, the first one is used.
            var certificateCollection = innerSignedCms.Certificates.Find(X509FindType.FindByThumbprint,
                                                                         targetCertificateThumbprint, false);
            if (certificateCollection.Count == 0)
            {
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_CERTIFICATE_FOUND_IN_PKCS7_FORMAT, targetCertificateThumbprint);
            }
            targetCertificate = certificateCollection[0];
           
            return innerSignedCms.ContentInfo.Content;
        }

        /// <summary>
        /// Recovers the archived private key for the certificate with targetCertificateThumbprint
        /// and returns it as a PFX protected by backupPassword. Decryption uses whichever KRA
        /// certificate from keyRecoveryCertificates matches a recipient of the enveloped message.
        /// Any failure, including no matching KRA, is logged and rethrown with the archive-recovery
        /// error code and the original exception as inner.
        /// </summary>
        public byte[] GetCertificateBackupFromArchivedKey (CertificateInfo[] keyRecoveryCertificates, byte[] archivedKeyBlob, string targetCertificateThumbprint, string backupPassword)
        {
            try
            {
                Helpers.CheckNull(keyRecoveryCertificates, "keyRecoveryCertificates");
                Helpers.CheckNull(archivedKeyBlob, "archivedKeyBlob");
                Helpers.CheckNullOrEmpty(targetCertificateThumbprint, "targetCertificateThumbprint");
                Helpers.CheckNullOrEmpty(backupPassword, "backupPassword");

                logger.DebugFormat("KeyRecoveryCertificates count: '{0}'", keyRecoveryCertificates.Length);
                if (logger.IsDebugEnabled)
                {
                    foreach (var kra in keyRecoveryCertificates)
                    {
                        logger.DebugFormat("KRA serial:'{0}' thumb:'{1}' location:'{2}'",kra.SerialNumber,kra.Thumbprint,kra.LocationStore);
                    }
                }
                logger.DebugFormat("ArchivedKeyBlob size: '{0}'", archivedKeyBlob.Length);
                logger.DebugFormat("TargetCertificateThumbprint: '{0}'", targetCertificateThumbprint);

                //разбор CMS message 
                X509Certificate2 targetCertificate = null;
                var envelopedData = GetInnerPkcs7MessageAndCertificate(archivedKeyBlob, targetCertificateThumbprint,out targetCertificate);

                Helpers.CheckNull(envelopedData, "envelopedData");
                logger.DebugFormat("EnvelopedData length: '{0}'",envelopedData.Length);

                var envelopedCms = new EnvelopedCms();
                envelopedCms.Decode(envelopedData);

                RecipientInfo certRecipientInfo = null;
                CertificateInfo usedKraCertificate = null;

                // Sorting by LocationStore in descending enum order decides which KRA entry wins
                // when several entries share the same serial number.
                var krasOrderedByLocation =
                    keyRecoveryCertificates.OrderByDescending(x => x.LocationStore).ToArray();

                //пробег по всем рецепиентам внтури CMS Message.
                //находим сертификат из CMS Message соответствующий нашему КРА и если он есть ранее был определён, то это и есть наш KRA сертификат. Считаем это зашифрованный ключ наши
                //и все дальнейшие действия совершаем с ним
                var recipientInfoEnumerator = envelopedCms.RecipientInfos.GetEnumerator();
                // Recipients are the outer loop, so the first recipient in the message that
                // matches any KRA is chosen; KRA order matters only among entries with equal
                // serials.
                while (recipientInfoEnumerator.MoveNext())
                {
                    var recipientInfo = recipientInfoEnumerator.Current;
                    // Only recipients identified by issuer and serial number are considered;
                    // recipients identified in other ways, such as by subject key identifier, are
                    // skipped.
                    if (recipientInfo.RecipientIdentifier.Type == SubjectIdentifierType.IssuerAndSerialNumber)
                    {
                        var issuerSerial = (X509IssuerSerial)recipientInfo.RecipientIdentifier.Value;

                        logger.DebugFormat("RecipientIdentifier serial:'{0}'",issuerSerial.SerialNumber);
                        // Only the serial string is compared, case-sensitively, and the issuer is
                        // ignored. For example, "1A2B" matches "1A2B" but not "1a2b".
                        var kra = krasOrderedByLocation.FirstOrDefault(
                            x => issuerSerial.SerialNumber.Equals(x.SerialNumber, StringComparison.InvariantCulture));

                        if (kra != null)
                        {
                            logger.DebugFormat("Selected KRA certificate serial: '{0}'", issuerSerial.SerialNumber);
                            certRecipientInfo = recipientInfo;
                            usedKraCertificate = kra;
                            break;
                        }
                    }
                }
                // When no recipient matches any supplied KRA certificate, the key cannot be
                // decrypted and the method fails with the no-KRA code.
                if (certRecipientInfo == null)
                {
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_NO_KRA_CERTIFICATE_FIT);
                }

                logger.DebugFormat("Selected KRA certificate location: '{0}'", usedKraCertificate.LocationStore);
                // CurrentUser decrypts through the local certificate store using the chosen
                // RecipientInfo. Token decrypts through the token container and passes on the raw
                // enveloped bytes instead. Any other value throws, and the outer catch wraps that
                // error too.
                switch (usedKraCertificate.LocationStore)
                {
                    case CertificateLocationStore.CurrentUser:
                        return CertficateBackupFromArchivedKeyByUserCert(certRecipientInfo, envelopedCms, targetCertificate,
                                                                  backupPassword);
                    case CertificateLocationStore.Token:
                        return CertficateBackupFromArchivedKeyByTokenCert(usedKraCertificate.Token, usedKraCertificate.TokenCertificate,envelopedData,
                                                                  targetCertificate,
                                                                  backupPassword);
                    default:
                        throw new ArgumentOutOfRangeException("kraCertificateInfo.LocationStore", usedKraCertificate.LocationStore, "Unknown value of CertificateLocationStore enum");

                }

            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_GET_CERT_BACKUP_FROM_ARCHIVE_FAILED, ex);
            }
        }

        /// <summary>
        /// Used when the matching KRA certificate lives in the current user's store; the decrypted
        /// content is treated as a CSP private key blob.
        /// </summary>
        private byte[] CertficateBackupFromArchivedKeyByUserCert(RecipientInfo recipientInfo,EnvelopedCms envelopedCms, X509Certificate2 targetCertificate,string backupPassword)
        {
            // Decrypt locates the private key of the recipient's certificate in the local
            // certificate stores. After that, ContentInfo.Content holds the decrypted content,
            // which is the archived key blob.
            envelopedCms.Decrypt(recipientInfo);

            var privateKeyBlob = envelopedCms.ContentInfo.Content;

            return ImportPrivateKeyBlobToCertificate(targetCertificate, privateKeyBlob, backupPassword);
        }

        /// <summary>
        /// Opens the KRA container on the token read-only and decrypts envelopedData with its
        /// private key inside the OpenContainer callback. The result is carried out through the
        /// captured exportedPfx, which stays null unless the callback completes.
        /// </summary>
        private byte[] CertficateBackupFromArchivedKeyByTokenCert(IPhysicalToken keyRecoveryToken, ITokenCertificate keyRecoveryCertificate, byte[] envelopedData, X509Certificate2 targetCertificate, string backupPassword)
        {
            byte[] exportedPfx = null;
            OpenContainer(keyRecoveryToken, keyRecoveryCertificate.Provider.Name,keyRecoveryCertificate.ContainerName,
                          (container, provider) =>
                              {
                                  // The key usage comes from the KRA certificate's KeySpecs, and
                                  // the first key ID for that usage holds the decrypting private
                                  // key.
                                  var keyUsage =GetKeyUsage(keyRecoveryCertificate.KeySpecs);

                                  var keyIDs = container.GetKeyIDs(keyUsage);
                                  if (keyIDs == null || keyIDs.Length == 0)
                                  {
                                      throw new CAPIAdapterException( CAPIAdapterException.E_EAP_CAPI_KEY_PAIR_NOT_FOUND,
                                                                    keyUsage);
                                  }

                                  var kraPrivateKey = container.GetPrivateKey(keyIDs[0]);
                                  // The KRA certificate is rebuilt from its body with the opened
                                  // provider's factory, so DecryptData works with objects from the
                                  // same provider as the private key.
                                  var keyRecoveryCert = new Certificate(keyRecoveryCertificate.Body, provider.Factory);

                                  var privateKeyBlob = DecryptData(kraPrivateKey, keyRecoveryCert, envelopedData);

                                  exportedPfx = ImportPrivateKeyBlobToCertificate(targetCertificate, privateKeyBlob,
                                                                                  backupPassword);
                              }, FileAccess.Read);

            return exportedPfx;
        }

         #endregion

        #region ICryptoServiceExt

        /// <summary>
        /// Удаление контейнера
        /// </summary>
        /// <param name="token">Токен</param>
        /// <param name="container">Информация пользователя о контейнере</param>
        public void DeleteContainer(IPhysicalToken token, ITokenContainer container)
        {
            try
            {
                Helpers.CheckNull(token, "token");
                Helpers.CheckNull(container, "container");
                Helpers.CheckNullOrEmpty(token.ReaderName, "readerName");
                Helpers.CheckNullOrEmpty(token.TokenId, "tokenId");
                Helpers.CheckNull(container.Provider, "provider");
                Helpers.CheckNullOrEmpty(container.Provider.Name, "providerName");
                Helpers.CheckNullOrEmpty(container.Name, "containerName");

                DeleteContainer(token.ReaderName, token, container.Provider.Name, container.Name);
            }
            catch (Exception ex)
            {
                logger.Error("Error delete certificate", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_CONTAINER_ERROR, ex,
                                                          ex.Message);
            }
        }

        /// <summary>
        /// Смена PIN'а контейнера
        /// </summary>
        /// <param name="token">Токен с поддерживаемым аплетом</param>
        /// <param name="container">Информация о контейнере</param>
        /// <param name="currentPin">Текущий PIN</param>
        /// <param name="newPin">Новый PIN</param>
        public void ChangeContainerPin(IPhysicalToken token, ITokenContainer container, string currentPin, string newPin)
        {
            try
            {
                Helpers.CheckNull(token, "token");
                Helpers.CheckNull(container, "container");
                Helpers.CheckNullOrEmpty(token.ReaderName, "readerName");
                Helpers.CheckNull(container.Provider, "provider");
                Helpers.CheckNullOrEmpty(container.Provider.Name, "providerName");
                Helpers.CheckNullOrEmpty(container.Name, "containerName");
                Helpers.CheckNullOrEmpty(currentPin, "currentPin");
                Helpers.CheckNullOrEmpty(newPin, "newPin");

                ChangeContainerPin(token, container.Provider.Name, container.Name, currentPin, newPin);
            }
            catch (Exception ex)
            {
                logger.Error("Error change container pin", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CHANGE_CONTAINER_PIN_FAILED, ex);
            }
        }

        /// <summary>
        /// Удаление ключевой пары
        /// </summary>
        /// <param name="token">Токен</param>
        /// <param name="keyPair">Ключевая пара</param>
        public void DeleteKeyPair(IPhysicalToken token, ITokenKeyPair keyPair)
        {
            try
            {
                Helpers.CheckNull(token, "token");
                Helpers.CheckNull(keyPair, "keyPair");
                Helpers.CheckNullOrEmpty(token.ReaderName, "readerName");
                Helpers.CheckNullOrEmpty(token.TokenId, "tokenId");
                Helpers.CheckNull(keyPair.Provider, "provider");
                Helpers.CheckNullOrEmpty(keyPair.Provider.Name, "providerName");
                Helpers.CheckNullOrEmpty(keyPair.ContainerName, "containerName");

                DeleteContainer(token.ReaderName, token, keyPair.Provider.Name, keyPair.ContainerName);
            }
            catch (Exception ex)
            {
                logger.Error("Error delete keypair", ex);
                throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_KEY_PAIR_ERROR,
                                               ex.Message);
            }
        }

        /// <summary>
        /// Keeps the configured providers whose name is offered by at least one applet on the
        /// token. For example, applets offering X and Y, with X, Y and Z configured, yield X and Y.
        /// A token with no applets yields an empty array.
        /// </summary>
        private IProvider[] GetSupportedTokenProviders(IPhysicalToken token)
        {
            IEnumerable<IProvider> all = Config.Factories.Providers.Values;
            List<IProvider> supported = new List<IProvider>();
            
            if ((token.Applets != null)&&(token.Applets.Length>0))
            {
                supported.AddRange(all.Where(provider => token.Applets.Any(
                    applet => GetAvailableProviders(applet.AppletId).Any(p => p.Name.Equals(provider.Name)))));
            }

            return supported.ToArray();
        }
       
        /// <summary>
        /// Очищение токена
        /// </summary>
        /// <param name="token">Токен</param>
        public void ClearTokenContent(IPhysicalToken token)
        {
            using (new DiagScope("JCC", "ClearTokenContent", logger))
            {
                try
                {
                    IReader targetReader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                    if (targetReader == null) return;

                    foreach (IProvider provider in GetSupportedTokenProviders(token))
                    {
                        try
                        {
                            logger.DebugFormat("Delete containers for '{0}'", provider.Name);

                            // Verify authentication is obtained once per provider and reused for
                            // each of that provider's containers.
                            var auth = GetAuthMechanism(Config, targetReader, token, provider.Name,
                                                        AuthActionType.Verify);

                            var store = provider.GetStore(targetReader.Name);

                            string[] containerNames;
                            using (new DiagScope("CAPI", "EnumerateContainers", logger))
                            {
                                containerNames = store.EnumerateContainers(targetReader);
                            }
                            foreach (var containerName in containerNames)
                            {
                                // Only the part after the last backslash is kept, so
                                // "READER\cont1" becomes "cont1", and MakeContainerName rebuilds
                                // the full name in the form this store expects. A name without a
                                // backslash is kept whole.
                                var cn = containerName.Split('\\');
                                var rawName = cn[cn.Length - 1];
                                var name = MakeContainerName(token, targetReader, rawName, store);
                                var containerInfo = store.GetContainerInfo(name);

                                // If one deletion throws, the remaining containers of this
                                // provider are skipped, because the catch is per provider rather
                                // than per container.
                                store.DeleteContainer(containerInfo, auth);
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error("Error at delete container", ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Error delete all containers", ex);
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_ALL_CONTAINERS_ERROR,
                                                   ex.Message);

                }
            }
        }

        #endregion

        #region Утилиты

        /// <summary>
        /// Конвертирует строку PKCS#10 запроса (выполненного в Base64) в массив байт
        /// </summary>
        /// <param name="request"> Строка PKCS#10 запроса (выполненного в Base64)</param>  
        /// 
        public static byte[] GetRequestBytes(string request)
        {
            Helpers.CheckNullOrEmpty(request, "Request");
            try
            {
                return Convert.FromBase64String(StripCsrEnvelope(request));
            }
            catch (Exception ex)
            {
                throw new Exception("Error at converting request", ex);
            }

        }

        /// <summary>
        /// Конвертирует строку запроса в запрос с заменой символов конца строки
        /// </summary>
        /// <param name="request"> PKCS#10 запрос (выполненный в Base64)</param>
        /// <return>Запрос выполненный в Base64 c разделителями(заменой переноса строки)</return>
        /// 
        public static string GetRequestEnvelope(string request)
        {
            Helpers.CheckNullOrEmpty(request, "Request");
            try
            {
                const int lineLength = 64;
                string base64Req = StripCsrEnvelope(request);
                StringBuilder result = new StringBuilder();

                result.AppendLine(cCsrHeader);
                // For a 150-character body the loop emits lines of 64, 64 and 22 characters; an
                // empty body produces the header immediately followed by the footer.
                for (int i = 0; i < base64Req.Length; i += lineLength)
                {
                    result.AppendLine(base64Req.Substring(i, Math.Min(base64Req.Length - i, lineLength)));
                }
                // The footer is appended without a trailing line break, unlike the header and body
                // lines.
                result.Append(cCsrFooter);

                return result.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("Error at converting request", ex);
            }
        }
        #endregion
    }
}
