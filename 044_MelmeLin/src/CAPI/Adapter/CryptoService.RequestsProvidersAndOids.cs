/*
 * Converts between certificate-request text, subject names and public-key bytes, and manages token
 * containers and provider metadata for the CAPI-based crypto service. The request helpers take
 * base64 PKCS#10 data and parse it with the CAPI CertificateRequest type; a request wrapped in CMS
 * signed data is unpacked first. The container operations resolve a reader from the non-empty
 * readers, a provider by name from the environment's provider dictionary, and then a store and a
 * container name inside that store. Provider descriptions are built from the same dictionary and
 * then overridden by fixed per-name tables. The OID, algorithm-type and key-spec converters are
 * pure switch mappings that throw on values outside their tables.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography.Pkcs;
using System.Collections.Generic;

using log4net;

using SYRERIX.Common;
using SYRERIX.Common.Tracing;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Crypto;

using Aladdin.Math;
using Aladdin.CAPI;
using Aladdin.CAPI.PKCS12;
using Aladdin.CAPI.CSP;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.ANSI;
using Aladdin.CAPI.GOST;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using KeyUsage = Aladdin.CAPI.KeyUsage;
using IProvider = Aladdin.CAPI.IProvider;
using ProviderStore = Aladdin.CAPI.ProviderStore;
using AlgorithmIdentifier = Aladdin.ASN1.ISO.AlgorithmIdentifier;


namespace MelmeLin.CAPI.Adapter
{
    /// <summary>
    /// Реализация сервиса криптографии на CAPI
    /// </summary>
    public partial class CryptoService : ServiceBase, ICryptoServiceExt
	{
        /// <summary>
        /// Удалить структурную обертку запрос на сертификат
        /// </summary>
        /// <param name="request">String</param>
        /// <returns>String</returns>
        private static string StripCsrEnvelope(string request)
        {
            // Null or empty input is rejected here, outside the try, so that error is not wrapped
            // in the generic conversion exception below.
            Helpers.CheckNullOrEmpty(request, "Request");
            try
            {
                StringBuilder sb = new StringBuilder(request);
                // Each Replace removes every occurrence, not only a leading header or trailing
                // footer. For example, header + "\r\nMIIB\r\nAAA\r\n" + footer becomes "MIIBAAA".
                // Spaces and tabs are kept, so the result is plain base64 only if the input has no
                // other whitespace.
                sb.Replace(cCsrHeader, "");
                sb.Replace(cCsrFooter, "");
                sb.Replace("\n", "");
                sb.Replace("\r", "");
                return sb.ToString();
            }
            catch (Exception exp)
            {
                // Any failure is rethrown as a plain Exception with the original as inner
                // exception, so callers see one message whatever the cause.
                throw new Exception("Error at converting request", exp);
            }
        }

		/// <summary>
		/// Getting request subject's name
		/// </summary>
		/// <param name="request">Request in Base64 without envelope</param>
        /// <returns>Subject name of the request</returns>
        public static string GetRequestSubject(string request)
        {
            Helpers.CheckNullOrEmpty(request, "Request");
            try
            {
                // Expects bare base64 without the PEM lines; the CMS signed-data unwrapping done
                // in GetRequestPublicKeyInfo is not applied here.
                return GetRequestSubjectName(request);
            }
			catch (Exception exp)
			{
                throw new Exception("Error at building request", exp);
			}
        }

        /// <summary>
        /// Получение Public Key Info из PKCS10 запроса
        /// </summary>
        /// <param name="request">PKCS10 запрос в формате Base64</param>
        /// <returns>Hex строка, состоящая из объино TLV, хранящего Public Key Info</returns>
        public static string GetRequestPublicKeyInfo(string request) {
            Helpers.CheckNullOrEmpty(request, "Request");
            try
            {
				// The base64 text must already be stripped of its envelope, for example by
				// StripCsrEnvelope; otherwise FromBase64String throws and the error is wrapped
				// below.
				byte[] requestDerObject = Convert.FromBase64String(request);
				IEncodable algorithmObject = Encodable.Decode(requestDerObject);

				// Both a bare PKCS#10 request and a CMS ContentInfo are ASN.1 sequences, so this
				// only rules out input that is neither.
				if (algorithmObject.Tag != Tag.Sequence)
					throw new ArgumentException("Expected ASN.1 sequence", "request");

				// Unpack an extended request and read content
				IEncodable signedData = new Sequence(algorithmObject).FirstOrDefault();

				// A ContentInfo starts with its content-type OID, while a bare PKCS#10 request
				// starts with a nested sequence. If the first element is the CMS signed-data
				// identifier, the request is the signed content and is pulled out with SignedCms;
				// otherwise the bytes are parsed as they are.
				if (signedData != null && signedData.Tag == Tag.ObjectIdentifier && 
					(new ObjectIdentifier(signedData)).Value == "1.2.840.113549.1.7.2")
				{
					SignedCms signedCmsSoft = new SignedCms();
					signedCmsSoft.Decode(requestDerObject);
					requestDerObject = signedCmsSoft.ContentInfo.Content;
				}

				CertificateRequest certificateRequest = 
					new CertificateRequest(requestDerObject);

				// BitConverter gives upper-case hex pairs joined by hyphens, for example bytes
				// 0x04 0x40 become "04-40". Only the value of the subject public key field is
				// returned, not the algorithm identifier around it.
				return BitConverter.ToString(certificateRequest.PublicKeyInfo.SubjectPublicKey.Value);
			}
			catch (Exception exp)
			{
                throw new Exception("Error at get request public key info", exp);
			}
        }

        /// <summary>
        /// Удалить сертификат
        /// </summary>
        /// <param name="token">Управляемый токен</param>
        /// <param name="certificate">Удаляемый сертификат</param>
		public void DeleteCertificate(IPhysicalToken token, ITokenCertificate certificate)
		{
            // The argument checks sit inside the try, so a missing token, provider or container
            // name also reaches the catch and is reported as a delete-certificate error.
            try
            {
				// Проверка аргументов 
				Helpers.CheckNull(token, "token");
				Helpers.CheckNull(certificate, "certificate");

                Helpers.CheckNullOrEmpty(token.ReaderName, "readerName");
				Helpers.CheckNullOrEmpty(token.TokenId, "tokenId");
                Helpers.CheckNull(certificate.Provider, "provider");
				Helpers.CheckNullOrEmpty(certificate.Provider.Name, "providerName");
				Helpers.CheckNullOrEmpty(certificate.ContainerName, "containerName");
            
                // The reader name is taken from the token itself; DeleteContainer returns quietly
                // if that reader is not among the non-empty readers or the container is not found.
                DeleteContainer(token.ReaderName,
                                token,
                                certificate.Provider.Name,
                                certificate.ContainerName);
            }
			catch (Exception exp)
			{
				// Every failure is logged and wrapped in one adapter error code, so callers cannot
				// tell a bad argument from a failed store deletion except through the inner
				// exception.
				logger.Error("Error delete certificate", exp);
				throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_DELETE_CERT_ERROR, exp);
			}
		}

        /// <summary>
        /// Создание самоподписанного сертификата
        /// </summary>
        /// <param name="subject">Данные Subject</param>
        /// <param name="extentions">Список расширений</param>
        /// <returns>Сертификат</returns>
        public byte[] CreateSelfsignedCertificate(string subject, CertificateExtension[] extentions)
        {
            // The whole certificate is built in memory with the software PKCS#12 provider; no
            // token or reader is involved.
            using (new DiagScope("JCC", "CreateSelfsignedCertificate", logger))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Only the second entry, the RSA signature usage, is used below for key
                    // parameters, key generation and the certificate's key usage.
                    KeyValuePair<string, Aladdin.CAPI.KeyUsage>[] keyUsage = new KeyValuePair<string, KeyUsage>[]
                    {
                        new KeyValuePair<string, KeyUsage>("1.2.840.113549.1.1.1", KeyUsage.keyExchange),
                        new KeyValuePair<string, KeyUsage>("1.2.840.113549.1.1.1", KeyUsage.digitalSignature)
                    };

                    ICulture culture = Aladdin.CAPI.ANSI.Culture.Instance;
                    IFactory factory = new Aladdin.CAPI.ANSI.Factory();
                    Aladdin.CAPI.PKCS12.Provider softwareProvider = new Aladdin.CAPI.PKCS12.Provider(factory);
                    // The software provider needs a culture and random sources before it can
                    // create keys; the same Rand.Instance is passed for both sources.
                    softwareProvider.SetCulture(culture, Rand.Instance, Rand.Instance);

                    AlgorithmIdentifier keyParameters = culture.KeyParameters(keyUsage[1].Key, keyUsage[1].Value);
                 
                    // The store writes its contents into ms, which is why the bytes returned at
                    // the end hold the generated key and certificate.
                    MemoryStore memStore = new MemoryStore(softwareProvider, ms);
                    ContainerInfo containerInfo = memStore.GetContainerInfo(null);
                    // The same authentication object is used to create, reopen and delete the
                    // container, so the three calls must agree on it.
                    PasswordAuthentication authentication = new PasswordAuthentication(string.Empty);

                    Aladdin.CAPI.Certificate certificate = null;
                    byte[] keyId = null;

                    // The first container session only generates the key pair and signs the
                    // certificate; the certificate is attached in a second session opened for
                    // writing.
                    using (Aladdin.CAPI.Container container = memStore.CreateContainer(containerInfo, authentication))
                    {
                        IPublicKey publicKey;
                        IPrivateKey privateKey;

                        // The returned keyId identifies the new key pair and is needed later to
                        // bind the certificate to it with SetCertificate.
                        keyId = Aladdin.CAPI.Crypto.GenerateKeyPair(factory, keyParameters, keyUsage[1].Value,
                                                                    KeyFlags.Exportable, container, out publicKey, out privateKey);

                        // The signature algorithm is derived from the OID of the generated private
                        // key's factory, so it always matches the key type produced above.
                        AlgorithmIdentifier signParameters = culture.SignParameters(privateKey.KeyFactory.Oid, Rand.Instance);

                        // The subject text is prefixed with "CN=", so a subject "Test" becomes the
                        // distinguished name CN=Test.
                        IEncodable subjectName = Aladdin.CAPI.PKI.EncodeDistinguishedName("CN=" + subject);

                        // Validity runs from the current local time for one year; for example a
                        // call made on the first of March is valid until the first of March of the
                        // next year at the same time.
                        DateTime notBefore = DateTime.Now;
                        DateTime notAfter = notBefore.AddYears(1);

                        // A null extension array yields a certificate without extensions instead
                        // of an empty extension list.
                        Extensions extensions = extentions != null ? new Extensions(ConvertExtensions(extentions)) : null;

                        // Issuer and subject are the same name and the key signs its own
                        // certificate, which is what makes it self-signed; the serial number is
                        // zero.
                        certificate = Aladdin.CAPI.PKI.CreateCertificate(factory, Rand.Instance, subjectName, Aladdin.Math.BigInteger.Zero,
                                                                         subjectName, publicKey, keyUsage[1].Value, notBefore, notAfter,
                                                                         extensions, signParameters, privateKey);
                    }

                    using (Aladdin.CAPI.Container container = memStore.OpenContainer(containerInfo, FileAccess.ReadWrite, authentication))
                    {
                        // Attaching the certificate to keyId links it with the private key stored
                        // in the same container before the store bytes are copied.
                        container.SetCertificate(keyId, certificate);
                    }

                    // A copy of the written bytes: the container is removed from the in-memory
                    // store afterwards, so the returned bytes still hold the certificate and key.
                    byte[] result = ms.ToArray();
                    memStore.DeleteContainer(containerInfo, authentication);
                    return result;
                }
            }
        }

        /// <summary>
        /// Получение токенного аплета по умолчанию
        /// </summary>
        /// <param name="applets">Список аплетов</param>
        /// <returns>Токенный аплет</returns>
        internal static ITokenApplet GetTokenDefaultApplet(ITokenApplet[] applets)
        {
            // A null list gives null; an empty list also gives null through the final
            // FirstOrDefault.
            if (applets == null) return null;

            // Known applets are tried in a fixed priority order with case-insensitive ids, and
            // only if none matches is the first applet in the list taken.
            return
                applets.FirstOrDefault(a => String.Equals(a.AppletId, LaserAppletId, StringComparison.InvariantCultureIgnoreCase)) ??
                applets.FirstOrDefault(a => String.Equals(a.AppletId, LaserBioAppletId, StringComparison.InvariantCultureIgnoreCase)) ??
                applets.FirstOrDefault(a => String.Equals(a.AppletId, ProJavaAppletId, StringComparison.InvariantCultureIgnoreCase)) ??
                applets.FirstOrDefault(a => String.Equals(a.AppletId, DataStoreAppletId, StringComparison.InvariantCultureIgnoreCase)) ??
                applets.FirstOrDefault();
        }

        /// <summary>
        /// Получение криптопровайдера прикладного ПО по умолчанию
        /// </summary>
        /// <param name="config">Окружение</param>
        /// <param name="applets">Список аплетов</param>
        /// <param name="applet">Токенный аплет</param>
        /// <returns>Криптопровайдер прикладного ПО</returns>
        internal static NortaViovider GetTokenDefaultProvider(IEnvironment config, IApplet[] applets, ITokenApplet applet)
        {
            // Only applet is checked; config and applets are used as given.
            Helpers.CheckNull(applet, "applet");

            // Providers come in the priority order returned for the applet, each is matched by
            // exact, case-sensitive name against the provider descriptions, names without a
            // description are skipped, and the first remaining match wins. The AppletId must parse
            // as a GUID or the Guid constructor throws FormatException.
            NortaViovider tokenNortaViovider =
                config.TokenServices
                    .SelectProvidersWithPriorityByApplet(applets, new Guid(applet.AppletId))
                    .Select(i => GetNortaVioviders(config).FirstOrDefault(p => p.Name.Equals(i.Name)))
                    .Where(i => i != null)
                    .FirstOrDefault();

            // Not finding a provider is only a warning; callers receive null and must handle it.
            if (tokenNortaViovider == null)
            {
                logger.WarnFormat("Could not find default provider for applet: '{0}'", applet.Name);
            }

            return tokenNortaViovider;
        }

        /// <summary>
        /// Генерация случайных данных с помощью указанного провайдера
        /// </summary>
        /// <param name="providerName">Имя криптопровайдера</param>
        /// <param name="size">Размер генерируемых данных</param>
        /// <returns>Случайные данные</returns>
        public byte[] GetRandomData(string providerName, int size)
        {
            // An unknown provider name throws the adapter's provider-not-found exception from
            // GetProviderByName.
            IRand rand =
                GetProviderByName(Config, providerName).
                    GetRand(RandType.Default);

            // A size of zero yields an empty array; a negative size makes the array allocation
            // throw.
            byte[] buffer = new byte[size];
            rand.Generate(buffer, 0, size);
            return buffer;
        }

        /// <summary>
        /// Удаление парной ключевой пары и сертификата
        /// </summary>
        /// <param name="readerName">Считыватель</param>
        /// <param name="token">Токен</param>
        /// <param name="providerName">Имя криптопровайдера</param>
        /// <param name="containerName">Имя контейнера (CN сертификата)</param>
        private void DeleteContainer(string readerName, IPhysicalToken token, string providerName, string containerName)
        {
            using (new DiagScope("JCC", "DeleteContainer", logger))
            {
				logger.DebugFormat("ContainerName: '{0}'", containerName);

                // Readers are matched by exact name; if the reader is not present the method
                // returns without error, so DeleteCertificate reports success.
                IReader reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == readerName);
                if (reader == null) return;

				IProvider provider = GetProviderByName(Config, providerName);

                // The authentication mechanism is obtained before the container is searched, so it
                // is requested even when the container turns out not to exist.
                var auth = GetAuthMechanism(Config, reader, token, 
                    providerName, AuthActionType.DeleteContainer);

				ProviderStore store = provider.GetStore(reader.Name);

				// FindContainer maps the requested name to the name held in the store; an empty
				// result means no match and nothing is deleted.
				string _containerName = FindContainer(containerName, reader, store);

				if (!String.IsNullOrEmpty(_containerName))
				{
					// The found name is turned into the full name the store expects before its
					// container info is looked up.
					string _name = MakeContainerName(token, reader, _containerName, store);

					ContainerInfo containerInfo = store.GetContainerInfo(_name);

					using (new DiagScope("CAPI", "DeleteContainer", logger))
					{
						store.DeleteContainer(containerInfo, auth);
					}

					// Logs the name the caller asked for, not the resolved store name.
					logger.InfoFormat("Container '{0}' has been deleted", containerName);
				}
				else
				{
					logger.DebugFormat("Container '{0}' was not found", containerName);
				}
            }
        }

		/// <summary>
		/// Смена пароля на контейнер
		/// </summary>
		/// <param name="token">Токен</param>
		/// <param name="providerName">Имя криптопровайдера</param>
		/// <param name="containerName">Имя контейнера</param>
		/// <param name="currentPassword">Текущий пароль</param>
		/// <param name="newPassword">Новый пароль</param>
		private void ChangeContainerPin(IPhysicalToken token, string providerName, string containerName, string currentPassword, string newPassword)
		{
			using (new DiagScope("JCC", "ChangeContainerPin", logger))
			{
                logger.Debug(">>> ChangeContainerPin begin");
                logger.DebugFormat("ReaderName: '{0}', Provider: '{1}', ContainerName: '{2}'",
					token.ReaderName, providerName, containerName);

                // As in DeleteContainer, a missing reader ends the method quietly without changing
                // any password.
                IReader reader = GetNonEmptyReaders().FirstOrDefault(r => r.Name == token.ReaderName);
                if (reader == null) return;

				IProvider provider = GetProviderByName(Config, providerName);

				// Changing the PIN is only handled for smart-card stores; other store types are
				// reported as not supporting it.
				SCardStore store = provider.GetStore(reader.Name) as SCardStore;

                if (store == null)
                {
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_PROVIDER_DOESNT_SUPPORT_CHANGING_CONTAINER_PIN, provider.Name);
                }

				// Unlike DeleteContainer, a container that cannot be found is an error here.
				string _containerName = FindContainer(containerName, reader, store);

                if (string.IsNullOrEmpty(_containerName))
                {
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_CONTAINER_NOT_FOUND, containerName);
                }
				
				string _name = MakeContainerName(token, reader, _containerName, store);

				ContainerInfo containerInfo = store.GetContainerInfo(_name);

                // Opening with the current password checks it before the change is attempted; the
                // result must be a CSP container because only that type offers ChangePassword.
                Aladdin.CAPI.CSP.Container container = store.OpenContainer(containerInfo, System.IO.FileAccess.ReadWrite, 
					new PasswordAuthentication(currentPassword)) as Aladdin.CAPI.CSP.Container;

                if (container == null)
                {
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_PROVIDER_DOESNT_SUPPORT_CHANGING_CONTAINER_PIN, provider.Name);
                }

                try
                {
                    // The using ensures the container is disposed after the password change,
                    // whether or not it succeeds.
                    using (container)
                    {
                        container.ChangePassword(currentPassword, newPassword);
                    }
                }
                catch (NotImplementedException)
                {
                    // A provider that does not implement password change is reported with the same
                    // error code as an unsupported store.
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_PROVIDER_DOESNT_SUPPORT_CHANGING_CONTAINER_PIN, provider.Name);
                }

				logger.DebugFormat("Container password '{0}' has been changed", containerName);
			}
		}

		/// <summary>
		/// Установка контейнера по умолчанию для хранилища
		/// </summary>
		/// <param name="store">Хранилище</param>
		/// <param name="container">Контейнер</param>
		private void SetDefaultContainer(ProviderStore store, Aladdin.CAPI.Container container)
		{
            // Only a smart-card store paired with a CSP container is handled; for any other
            // combination the call does nothing.
            if (store is SCardStore && container is Aladdin.CAPI.CSP.Container)
            {
                logger.Debug(">>> Set default container begin");

                SCardStore scardStore = (SCardStore)(store);
                Aladdin.CAPI.CSP.Container cspContainer = (Aladdin.CAPI.CSP.Container)(container);

                // The store receives the native handle of the open container, so the container
                // must still be open at this point.
                scardStore.SetDefaultContainer(cspContainer.Handle);

                logger.Debug("<<< Set default container end");
            }
		}

		/// <summary>
		/// Получение идентификаторов алгоритма для криптопровайдера
		/// </summary>
		/// <param name="providerName">Имя криптопровайдера</param>
        /// <returns>Идентификаторы алгоритма</returns>
        public static string GetCultureOID(string providerName)
        {
            // Known provider names map to fixed algorithm OIDs that match the OidToAlgType table:
            // RSA, GOST R 34.10-2001, and GOST 2012 with 256 or 512 bits.
            switch (providerName)
            {
                case CryptoService.cMsBaseSmartCardProvider:
				case CryptoService.cETokenBaseProvider:
				case CryptoService.cObmelorASEProvider:
				case CryptoService.cBelromexRuTokenProvider:
				case CryptoService.cMsEnhancedRsaProvider:
					return "1.2.840.113549.1.1.1";

                case CryptoService.cAladdinGostProvider:
				case CryptoService.cNortaVioProvider:
				case CryptoService.cGostETokenProvider:
				case CryptoService.cInfotecsProvider:
                    return "1.2.643.2.2.19";
					
				case CryptoService.cNortaVio_2012_256_Provider:
				case CryptoService.cNortaVio_2012_256_NZK_Provider:
				case CryptoService.cInfotecs_2012_256_Provider:
                case CryptoService.cInfotecs_2012_256_NZK_Provider:
					return "1.2.643.7.1.1.1.1";
				
				case CryptoService.cNortaVio_2012_512_Provider:
				case CryptoService.cInfotecs_2012_512_Provider:
					return "1.2.643.7.1.1.1.2";

                default:
                    // Any other name must exist in the current environment, because
                    // GetProviderByName throws the provider-not-found exception otherwise.
                    var provider = CryptoService.GetProviderByName(EnvironmentHelper.CurrentEnvironment, providerName);

                    // A provider that exists but does not describe itself through IProviderInfo
                    // ends in the unsupported-provider exception below.
                    if (provider != null && provider is IProviderInfo)
                    {
                        return (provider as IProviderInfo).CultureOid;
                    }

                    throw new Exception(String.Format("Unsupported provider: '{0}'", providerName));
			}
        }

		/// <summary>
		/// Преобразование OID в AlgType
		/// </summary>
		/// <param name="oid">OID алгоритма</param>
		/// <returns>Тип алгоритма</returns>
		public static AlgTypeEnum OidToAlgType(string oid)
		{
			// The four OIDs match those returned by AlgTypeToOid, so the two methods are inverses
			// for these algorithms; any other OID, including null, throws.
			switch (oid)
			{
				case "1.2.840.113549.1.1.1":
					return AlgTypeEnum.RSA;
				case "1.2.643.2.2.19":
					return AlgTypeEnum.GOST_3410_2001;
				case "1.2.643.7.1.1.1.1":
					return AlgTypeEnum.GOST_3410_2012_256;
				case "1.2.643.7.1.1.1.2":
					return AlgTypeEnum.GOST_3410_2012_512;
			}

			throw new NotSupportedException(String.Format("OID '{0}' is not supported", oid));
		}
		
		/// <summary>
		/// Преобразование типа алгоритма в OID
		/// </summary>
		/// <param name="algType">Тип алгоритма</param>
		/// <returns>OID для типа алгоритма</returns>
		public static String AlgTypeToOid(AlgTypeEnum algType)
		{
			// Stays null for DEFAULT, so the caller gets no OID rather than an exception for that
			// value.
			String oid = null;

			switch(algType)
			{
				case AlgTypeEnum.RSA:
					oid = "1.2.840.113549.1.1.1";
					break;

				case AlgTypeEnum.GOST_3410_2001:
					oid = "1.2.643.2.2.19";
					break;

				case AlgTypeEnum.GOST_3410_2012_256:
					oid = "1.2.643.7.1.1.1.1";
					break;

				case AlgTypeEnum.GOST_3410_2012_512:
					oid = "1.2.643.7.1.1.1.2";
					break;

				// DEFAULT is the only known type without an OID; passing the resulting null to
				// OidToAlgType throws NotSupportedException.
				case AlgTypeEnum.DEFAULT:
					break;

                default:
                    throw new NotSupportedException(String.Format("Algorithm type '{0}' is not supported", algType.ToString()));
			}
			
			return oid;
		}

        /// <summary>
        /// Получить провайдер по имени
        /// </summary>
        /// <param name="config">Конфигурация криптоядра CAPI</param>
        /// <param name="providerName">Имя провайдера</param>
        /// <returns>Криптопровайдер</returns>
        internal static IProvider GetProviderByName(IEnvironment config, string providerName)
        {
            // The lookup uses the dictionary's own key comparison; an unknown name ends in the
            // adapter's provider-not-found exception instead of a KeyNotFoundException.
            if (config.Factories.Providers.ContainsKey(providerName))
            {
                return config.Factories.Providers[providerName];
            }

            throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CRYPTO_PROVIDER_NOT_FOUND, providerName);
        }

        /// <summary>
        /// Возвращает список доступных провайдеров
        /// </summary>
        /// <param name="config">Конфигурация криптоядра CAPI</param>
        /// <returns>Провайдеры криптографии</returns>
        internal static NortaViovider[] GetNortaVioviders(IEnvironment config)
        {
            // The matching end message is written in the finally block, so it also appears when
            // building the list throws.
            logger.Debug(">>> GetNortaVioviders begin");

            try
            {
                List<NortaViovider> providers = new List<NortaViovider>();

                // One description is made for each registered provider, with id and name both set
                // to the provider name.
                providers.AddRange(config.Factories.Providers.Select((pair) => 
                    {
                        // Any provider that is not an IProviderRSA is classed as GOST, including
                        // providers of other kinds.
                        CryptographyTypes cryptoType = pair.Value is IProviderRSA
                                ? CryptographyTypes.RSA
                                : CryptographyTypes.GOST;

                        // These 1024-bit key sizes and no key backup are defaults that
                        // IProviderInfo data or the name tables below may replace.
                        NortaViovider nortaViovider = new NortaViovider
                        {
                            Id = pair.Value.Name,
                            Name = pair.Value.Name,
                            CryptoType = cryptoType,
                            BackupKeyPair = BackupKeyPairTypes.NotSupported,
                            KeySizeStep = 1024,
                            MinKeySize = 1024,
                            MaxKeySize = 1024,
                        };

                        IProviderInfo providerInfo = pair.Value as IProviderInfo;
                        if(providerInfo != null)
                        {
                            nortaViovider.KeySizeStep = providerInfo.KeySizeStep;
                            nortaViovider.MinKeySize = providerInfo.MinKeySize;
                            nortaViovider.MaxKeySize = providerInfo.MaxKeySize;

                            // A provider with backup not supported keeps NotSupported; otherwise
                            // the exportability flag picks one of the two backup kinds.
                            if(providerInfo.KeyBackupSupported)
                            {
                                nortaViovider.BackupKeyPair = providerInfo.KeyBackupNotExportable
                                    ? BackupKeyPairTypes.SupportedWithNotExportableKeyPair
                                    : BackupKeyPairTypes.SupportedWithExportableKeyPair;
                            }
                            // A zero or negative length leaves the description's own default
                            // untouched.
                            if(providerInfo.MinContainerNameLength > 0)
                            {
                                nortaViovider.MinContainerNameLength = providerInfo.MinContainerNameLength;
                            }
                        }

                        return nortaViovider;
                    }));

                // The name tables run after the IProviderInfo values and replace them for every
                // listed name; for example a provider named cObmelorASEProvider ends with step 16,
                // sizes 512 to 2048, a minimum container name length of 5 and non-exportable
                // backup, whatever its IProviderInfo says.
                foreach (NortaViovider provider in providers)
                {
                    switch (provider.Name)
                    {
                        case cETokenBaseProvider:
                        case cMsBaseSmartCardProvider:
                        case cMsEnhancedRsaProvider:
                        case cObmelorASEProvider:
                        case cBelromexRuTokenProvider:
                            // RSA providers: key sizes from 512 to 2048 bits in steps of 16.
                            provider.KeySizeStep = 16;
                            provider.MinKeySize = 512;
                            provider.MaxKeySize = 2048;
                            break;

                        case cAladdinGostProvider:
                        case cNortaVioProvider:
                        case cGostETokenProvider:
                        case cNortaVio_2012_256_Provider:
                        case cNortaVio_2012_256_NZK_Provider:
                        case cInfotecsProvider:
                        case cInfotecs_2012_256_Provider:
                        case cInfotecs_2012_256_NZK_Provider:
                            // GOST 2001 and GOST 2012 256-bit providers get one fixed size of 512,
                            // whatever their own description says.
                            provider.KeySizeStep = 512;
                            provider.MinKeySize = 512;
                            provider.MaxKeySize = 512;
                            break;

                        case cNortaVio_2012_512_Provider:
                        case cInfotecs_2012_512_Provider:
                            // GOST 2012 512-bit providers get one fixed size of 1024.
                            provider.KeySizeStep = 1024;
                            provider.MinKeySize = 1024;
                            provider.MaxKeySize = 1024;
                            break;
                    }

                    switch (provider.Name)
                    {
                        case cObmelorASEProvider:
                            provider.MinContainerNameLength = 5;
                            break;
                    }

                    // Backup support is set by name after the IProviderInfo result, so for these
                    // names the table decides; names not listed keep the earlier value.
                    switch (provider.Name)
                    {
                        case cAladdinGostProvider:
                        case cNortaVio_2012_256_NZK_Provider:
                        case cInfotecs_2012_256_NZK_Provider:
                            provider.BackupKeyPair = BackupKeyPairTypes.NotSupported;
                            break;

                        case cNortaVioProvider:
                        case cNortaVio_2012_256_Provider:
                        case cNortaVio_2012_512_Provider:
                        case cGostETokenProvider:
                        case cMsEnhancedRsaProvider:
                            provider.BackupKeyPair = BackupKeyPairTypes.SupportedWithExportableKeyPair;
                            break;

                        case cETokenBaseProvider:
                        case cMsBaseSmartCardProvider:
                        case cObmelorASEProvider:
                        case cBelromexRuTokenProvider:
                            provider.BackupKeyPair = BackupKeyPairTypes.SupportedWithNotExportableKeyPair;
                            break;
                    }
                }

                providers.ForEach(p => logger.DebugFormat("Provider: '{0}'", p.Name));

                return providers.ToArray();
            }
            finally
            {
                logger.Debug("<<< GetNortaVioviders end");
            }
        }

        /// <summary>
        /// Возвращает KeyUsage по KeySpec
        /// </summary>
        /// <param name="keySpec">Спецификация ключа</param>
        /// <returns>Использование ключа</returns>
        internal static KeyUsage GetKeyUsage(KeySpecs keySpec)
        {
            // Only the two key specs map; any other value throws. GetKeySpecs performs the reverse
            // mapping.
            switch (keySpec)
            {
                case KeySpecs.KeyExchange:
                    return KeyUsage.keyExchange;
                case KeySpecs.Signature:
                    return KeyUsage.digitalSignature;
            }

            throw new Exception(String.Format("Unsupported KeySpec: {0}", keySpec));
        }

        /// <summary>
        /// Возвращает KeySpec по KeyUsage
        /// </summary>
        /// <param name="keyUsage">Использование ключа</param>
        /// <returns>Спецификация ключа</returns>
        internal static KeySpecs GetKeySpecs(KeyUsage keyUsage)
        {
            // Reverse of GetKeyUsage; any other usage, such as one combining flags, throws.
            switch (keyUsage)
            {
                case KeyUsage.digitalSignature:
                    return KeySpecs.Signature;

                case KeyUsage.keyExchange:
                    return KeySpecs.KeyExchange;
            }

            throw new Exception(String.Format("Unsupported KeyUsage: {0}", keyUsage));
        }

        /// <summary>
        /// Получение Subject name из Request
        /// </summary>
        /// <param name="request">Request</param>
        /// <returns>Subject name</returns>
        internal static string GetRequestSubjectName(string request)
        {
            // The request text must be bare base64 of a PKCS#10 request; no envelope is stripped
            // and no CMS wrapper is unpacked here.
            return new CertificateRequest(Convert.FromBase64String(request)).SubjectName;
        }

        ///<summary>
        /// Получить расширения сертификата в кодированном виде
        /// </summary>
        /// <param name="certificateExtensions">Расширенные атрибуты сертификата</param>
        /// <returns>Кодированные расширения сертификата</returns>
        public static byte[] GetEncodedCertificateExtensions(CertificateExtension[] certificateExtensions)
        {
            // Uses the same extension conversion as CreateSelfsignedCertificate and returns the
            // encoded Extensions structure.
            return new Extensions(ConvertExtensions(certificateExtensions)).Encoded;
        }
    }
}
