/*
 * Wraps an adapter service object behind the ICryptoService2 interface and adds static helpers for
 * certificates, certificate requests and extensions. Every instance operation goes to the one
 * adapter created in the constructor. Some operations reshape the adapter's data on the way, such
 * as key pair specifications, wrapped certificates and user-store token ids. The static helpers
 * read certificates, requests, distinguished names and extensions with the Aladdin ASN.1 and CAPI
 * types, using either EnvironmentHelper.CurrentEnvironment or an IEnvironment passed in. Tables
 * keyed on the provider-name constants set each provider's culture OID, key-size range, backup
 * mode and cryptography type. GetCertificate and SetCertificateToPKCS12 combine these tables to
 * describe a .NET certificate or to write a certificate into an in-memory PKCS#12 blob.
 */
using Aladdin.CAPI;
using Aladdin.CAPI.ANSI;
using Aladdin.CAPI.Environment;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Tokens.Authentication;
using MelmeLin.Common.UserStoreSyncStubs;
using MelmeLin.CryptoCore.Localization;
using MelmeLin.CryptoCore.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using pkix = Aladdin.ASN1.ISO.PKIX;
using asn1 = Aladdin.ASN1;
using SYRERIX.Common;
using IProvider = Aladdin.CAPI.IProvider;
using KeyUsage = Aladdin.CAPI.KeyUsage;
using Certificate = Aladdin.CAPI.Certificate;
using CertificateInfo = MelmeLin.Common.Crypto.CertificateInfo;

namespace MelmeLin.CryptoCore {
  using log4net;
  using SYRERIX.Common.Tracing;
  using MelmeLin.CAPI.Adapter;
  using System.Security.Cryptography.X509Certificates;
  using Aladdin.CAPI.PKCS12;
  using System.Security.Principal;
  using System.IO;
  using MelmeLin.CryptoCore.Utils;
  using MelmeLin.Admin.Interfaces.Entities.EMS;
  using CertificateRequest = Aladdin.CAPI.CertificateRequest;
  using Container = Aladdin.CAPI.Container;

  /// <summary>
  /// Instance members need no setup beyond construction, because the adapter field is assigned once
  /// in the constructor and is readonly. Static members never touch that field. They parse data
  /// themselves, call the adapter type's static methods, or read the shared environment.
  /// </summary>
  [Trace]
  public class CryptoService : ICryptoService2 {

    #region Implementation ICryptoService
    /// <summary>
    /// The add and remove accessors attach handlers straight to the adapter's own OnAuthRequired
    /// event. This class keeps no handler list, so the adapter decides when authentication is
    /// requested and calls the handlers itself.
    /// </summary>
    public event AuthDelegate OnAuthRequired {
      add {
        if (internalCryptoService != null)
          internalCryptoService.OnAuthRequired += value;
      }
      remove {
        if (internalCryptoService != null)
          internalCryptoService.OnAuthRequired -= value;
      }
    }

    public ITokenCertificate[] EnumerateCertificates(IPhysicalToken token, ITokenKeyPair keyPair) {
      return internalCryptoService.EnumerateCertificates(token, keyPair);
    }

    public NortaViovider[] GetNortaVioviders() {
      return internalCryptoService.GetNortaVioviders();
    }

    public ITokenCertificate[] EnumerateCertificates(IPhysicalToken token) {
      return internalCryptoService.EnumerateCertificates(token);
    }

    public ITokenCertificate[] EnumerateCertificates(IPhysicalToken token, string providerName) {
      return internalCryptoService.EnumerateCertificates(token, providerName);
    }

    public StsRandomClientResponse CreateStsClientResponse(IPhysicalToken token, StsGetRandomResult randomResult) {
      return internalCryptoService.CreateStsClientResponse(token, randomResult);
    }


    public byte[] CreateAuthenticator(IPhysicalToken token, string providerName, CertificateExtension[] extentions = null) {
      return internalCryptoService.CreateAuthenticator(token, providerName, extentions);
    }

    public ITokenKeyPair[] EnumerateKeyPairs(IPhysicalToken token, ITokenContainer container) {
      return internalCryptoService.EnumerateKeyPairs(token, container);
    }

    public ITokenContainer[] EnumerateContainers(IPhysicalToken token, NortaViovider nortaViovider) {
      return internalCryptoService.EnumerateContainers(token, nortaViovider);
    }

    /// <summary>
    /// This shorter overload goes through the AlgTypes overload below, which also receives
    /// isDsPinRequired as false from that overload's default value.
    /// </summary>
    public ITokenKeyPair GenerateKeyPair(IPhysicalToken token, string providerName, KeySpecs keySpec, int keySize, string containerName) {
      // AlgTypes.DEFAULT lets the adapter choose the algorithm from the provider.
      return GenerateKeyPair(token, providerName, keySpec, keySize, containerName, AlgTypes.DEFAULT);
    }



    /// <summary>
    /// The seven-argument overload below receives AlgTypes.DEFAULT. Its ITokenKeyPair2 result is
    /// returned here as ITokenKeyPair, and exportedKeyPair is whatever the adapter writes into the
    /// out parameter.
    /// </summary>
    public ITokenKeyPair GenerateKeyPairWithExport(IPhysicalToken token, string providerName, KeySpecs keySpec, int keySize, string containerName, string backupPassword, out byte[] exportedKeyPair) {
      return GenerateKeyPairWithExport(token, providerName, keySpec, keySize, containerName, backupPassword, out exportedKeyPair, AlgTypes.DEFAULT);
    }

    public ITokenKeyPair[] EnumerateKeyPairs(IPhysicalToken token) {
      return internalCryptoService.EnumerateKeyPairs(token);
    }

    public string CreateCertRequest(IPhysicalToken token, string providerName, string containerName, KeySpecs keySpec, string keyId, string subject, CertificateExtension[] extentions) {
      return internalCryptoService.CreateCertRequest(token, providerName, containerName, keySpec, keyId, subject, extentions);
    }

    /// <summary>
    /// The adapter's certificate is passed to the TokenCertificate constructor. The caller
    /// therefore gets a new TokenCertificate object and not the object the adapter returned.
    /// </summary>
    public ITokenCertificate SetCertificate(IPhysicalToken token, string providerName, string containerName, KeySpecs keySpec, string keyId, bool setDefaultContainer, string certResponse) {
      var cert = internalCryptoService.SetCertificate(token, providerName, containerName, keySpec, keyId, setDefaultContainer, certResponse);
      return new TokenCertificate(cert);
    }

    public ITokenCertificate ImportCertificateBackup(IPhysicalToken token, KeySpecs keySpec, byte[] keysBackup, byte[] certBody, string providerName, string containerName, string password, bool setDefaultContainer)
    {
      return internalCryptoService.ImportCertificateBackup(token, keySpec, keysBackup, certBody, providerName, containerName, password, setDefaultContainer);
    }

    public void ImportPkcs12Container(IPhysicalToken token, byte[] pkcs12Container, string providerName, string containerName, string password, bool setDefaultContainer)
    {
        internalCryptoService.ImportPkcs12Container(token, pkcs12Container, providerName, containerName, password, setDefaultContainer);
    }

    public StsAuthenticatorInfo GetAuthenticatorInfo(IPhysicalToken token) {
      return internalCryptoService.GetAuthenticatorInfo(token);
    }

    public byte[] SignData(IPhysicalToken token, ITokenCertificate signCertificate, byte[] data, SignCryptographicObject signCryptographicObject)
    {
        return internalCryptoService.SignData(token, signCertificate, data, signCryptographicObject);
    }

    public byte[] ExportCertificateBackup(byte[] keysBackup, byte[] certBody, KeySpecs keySpec, string providerName, string containerName, string backupPassword, string exportPassword) {
      return internalCryptoService.ExportCertificateBackup(keysBackup, certBody, keySpec, providerName, containerName, backupPassword, exportPassword);
    }

    public ITokenCertificate GetCertificateFromPkcs12Container(byte[] pkcs12Container, string containerPassword) {
      return internalCryptoService.GetCertificateFromPkcs12Container(pkcs12Container, containerPassword);
    }
    
    public byte[] ExportKeysBackupFromPkcs12Container(byte[] pkcs12Container, string containerPassword, string backupPassword) {
      return internalCryptoService.ExportKeysBackupFromPkcs12Container(pkcs12Container, containerPassword, backupPassword);
    }

    /// <summary>
    /// All four arguments go to the adapter unchanged, in the same order, and the adapter builds
    /// the returned backup bytes.
    /// </summary>
    public byte[] GetCertificateBackupFromArchivedKey(
      CertificateInfo[] keyRecoveryCertificates,
      byte[] archivedKeyBlob,
      string targetCertificateThumbprint,
      string backupPassword)
    {
      return internalCryptoService.GetCertificateBackupFromArchivedKey(
        keyRecoveryCertificates, archivedKeyBlob, targetCertificateThumbprint, backupPassword);
    }

    public void DeleteContainer(IPhysicalToken token, ITokenContainer container) {
      internalCryptoService.DeleteContainer(token, container);
    }

    public void ChangeContainerPin(IPhysicalToken token, ITokenContainer container, string currentPin, string newPin) {
      internalCryptoService.ChangeContainerPin(token, container, currentPin, newPin);
    }

    public void DeleteKeyPair(IPhysicalToken token, ITokenKeyPair keyPair) {
      internalCryptoService.DeleteKeyPair(token, keyPair);
    }

    public void ClearTokenContent(IPhysicalToken token) {
      internalCryptoService.ClearTokenContent(token);
    }

    /// <summary>
    /// Получение subject из указанного запроса
    /// </summary>
    /// <param name="request">Base-64 запрос</param>
    public static string GetRequestSubject(string request)
    {
        // Parsing happens in the adapter's static method. GetRequestSubjectName further down reads
        // the same kind of Base-64 request with this file's own CertificateRequest parsing
        // instead.
        return MelmeLin.CAPI.Adapter.CryptoService.GetRequestSubject(request);
    }


    /// <summary>
    /// Получение информации об открытом ключе из указанного запроса
    /// </summary>
    /// <param name="request">Base-64 запрос</param>
    public static string GetRequestPublicKeyInfo(string request) {
      return MelmeLin.CAPI.Adapter.CryptoService.GetRequestPublicKeyInfo(request);
    }


    public void DeleteCertificate(IPhysicalToken token, ITokenCertificate certificate) {
      internalCryptoService.DeleteCertificate(token, certificate);
    }

    public byte[] CreateSelfsignedCertificate(string subject, CertificateExtension[] extentions)
    {
        return internalCryptoService.CreateSelfsignedCertificate(subject, extentions);
    }

    public byte[] GetRandomData(string providerName, int size) {
      return internalCryptoService.GetRandomData(providerName, size);
    }

    #endregion ICryptoService

    #region Приватные поля
    /// <summary>
    /// Created once by the constructor and never replaced, so every forwarded call and every
    /// OnAuthRequired subscription on this instance reaches the same adapter object.
    /// </summary>
    private readonly MelmeLin.CAPI.Adapter.CryptoService internalCryptoService;

    /// <summary>
    /// A single logger shared by all instances and static helpers, named after the class's short
    /// name "CryptoService".
    /// </summary>
    private static readonly ILog logger = LogManager.GetLogger(typeof(CryptoService).Name);
    #endregion Приватные поля

    #region Конструкторы

    /// <summary>
    /// Each CryptoService builds its own adapter. Two instances therefore share no adapter state
    /// and no event subscriptions.
    /// </summary>
    public CryptoService() {
      internalCryptoService = new MelmeLin.CAPI.Adapter.CryptoService();
    }

    #endregion Конструкторы

    #region Поля-константы
    /// <summary>
    /// Провайдер майкрософт (смарт-карта)
    /// </summary>
    public const string cMsBaseSmartCardProvider = "Microsoft Base Smart Card Crypto Provider";

    /// <summary>
    /// eToken с RSA
    /// </summary>
    public const string cETokenBaseProvider = "eToken Base Cryptographic Provider";

    /// <summary>
    /// ASE
    /// </summary>
    public const string cObmelorASEProvider = "Obmelor ASECard Crypto CSP";

    /// <summary>
    /// ГОСТ Р34.10 провайдер (криптопровайдер в Рутокен)
    /// </summary>
    public const string cAladdinGostProvider = "Aladdin GOST PKCS11 Cryptographic Provider";

    /// <summary>
    /// Крипто-Про ГОСТ Р 34.10-2001 провайдер
    /// </summary>
    public const string cNortaVioProvider = "NortaVio GOST R 34.10-2001 Cryptographic Service Provider";

    /// <summary>
    /// Криптопровайдер Крипто-Про ГОСТ Р 34.10-2012/256 (256 bit)
    /// </summary>
    public const string cNortaVio_2012_256_Provider = "NortaVio GOST R 34.10-2012 Cryptographic Service Provider";

    /// <summary>
    /// Криптопровайдер Крипто-Про ГОСТ Р 34.10-2012/512 (256/512 bit)
    /// </summary>
    public const string cNortaVio_2012_512_Provider = "NortaVio GOST R 34.10-2012 Strong Cryptographic Service Provider";

    /// <summary>
    /// Криптопровайдер с портала Роскомнадзора Крипто-Про ГОСТ Р 34.10-2012 NZK
    /// </summary>
    public const string cNortaVio_2012_256_NZK_Provider = "NortaVio GOST R 34.10-2012 (NZK) Cryptographic Service Provider";

    /// <summary>
    /// Belromex ruToken
    /// </summary>
    public const string cBelromexRuTokenProvider = "Belromex ruToken CSP v1.0";

    /// <summary>
    /// Криптопровайдер eToken с ГОСТ
    /// </summary>
    public const string cGostETokenProvider = "GOST R 34.10-2001 eToken CSP";

    /// <summary>
    /// Matched by exact, case-sensitive string comparison in GetCultureOID, GetNortaVioviders and
    /// GetCryptographyTypeByProviderName, where it always falls in the GOST group.
    /// </summary>
    public const string cInfotecsProvider = "Infotecs Cryptographic Service Provider";

    /// <summary>
    /// Имя контейнера с ключевой парой аутентификатора.
    /// Это значение также служит для ID и Name аутентификатора
    /// </summary>
    public const string AuthenticatorContainerName = "Authenticator";

    /// <summary>
    /// Id крипто-апплета 
    /// </summary>
    public const string CryptotokenAppletId = "DBBF8885-DBD3-416E-A112-39108869BF0E";

    /// <summary>
    /// Id апплета Лазерный пропуск
    /// </summary>
    public const string LaserAppletId = "7F258209-7691-4B2C-A5E9-33CFCAE47023";

    /// <summary>
    /// Id апплета Лазерный пропуск with fingerprint
    /// </summary>
    public const string LaserBioAppletId = "097FF50A-0335-4863-A81F-2E1C497EACF3";

    /// <summary>
    /// Id апплета Крипто про (общего назначения)
    /// </summary>
    public const string ProAppletId = "4376D672-750E-4EE0-89C3-41EE2F58E296";
    /// <summary>
    /// Id апплета Securenty common java 
    /// </summary>
    public const string ProJavaAppletId = "DDF0C439-B4DB-4FE3-A876-D62474FC2C7B";

    /// <summary>
    /// Id апплета токена со встроенным хранилищем данных
    /// </summary>
    public const string DataStoreAppletId = "68AC9EA6-C32E-4654-9AD0-751863B3D56B";

    /// <summary>
    /// Id апплета Рутокен S
    /// </summary>
    public const string RuTokenSAppletId = "8E4756BC-6878-4595-9A0A-FA068EBFF56E";

    /// <summary>
    /// Id апплета Рутокен ECP
    /// </summary>
    public const string RuTokenECPAppletId = "62FCB7BC-C125-4488-B409-0F21D18848C6";
    /// <summary>
    /// Like the other public const strings here, this value is compiled into any assembly that
    /// reads it. Changing it means those assemblies must be rebuilt to see the new value.
    /// </summary>
    public const string RuTokenLiteAppletId = "B67A32DD-C420-499C-AE83-27F37275E3D4";

    public const string FKCAppletId = "40BAE017-D859-43AA-95D9-8D7D77A03EEF";
    /// <summary>
    /// Id апплета КриптоТокен2 / JaCarta PKI
    /// </summary>
    public const string Cryptotoken2AppletId = "F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD";
    public const string SFAppletId = "4D181CB8-35A4-4A6B-862A-58B836E67D5C";

    /// <summary>
    /// dorsaRio-token апплет поддерживает рсли и гост
    /// </summary>
    public const string DorsarioAppletId = "60CE6BFD-A1C9-4E34-9371-685829032FEF";
    public const string DorsarioGostAppletId = "8EC14068-2CA0-4F6B-8302-48E5D2E01D0E";

    public const string JcReaderAppletId = "F6ACEBDC-8613-4B31-ACFF-E77B555F120A";

    public const string UserStoreAppletId = "1245AAFB-1859-56A1-34D9-1D7D77AAAEEA";
    public const string UserStoreTokenModelId = "02336F55-12B6-AAC1-FE09-1253E57223B9";
    public const string UserStoreName = "UserStore";

    public const string HardwareOTPAppletId = "560912AB-431C-7069-07E4-7838EE15FA53";
    public const string SoftwareOTPAppletId = "22111280-221C-2269-77E1-4538EE15FAAA";
    public const string MessaingAppletId = "12111267-AA1C-1269-77E1-2238EE15FABC";
    public const string U2FAppletId = "91111219-661C-AA53-3BE1-3B38EE15FA69";

    /// <summary>
    /// A public const int, so callers compile the value 3 into their own code in the same way as
    /// the string constants.
    /// </summary>
    public const int AuthenticatorLifeTimeYear = 3;
    #endregion Поля-константы

    #region Internal-методы

    /// <summary>
    /// Получение OID культуры по имени криптопровайдера
    /// </summary>
    /// <param name="providerName">Имя криптопровайдера</param>
    /// <returns>OID культуры</returns>
    internal static string GetCultureOID(string providerName) {
      // Providers that GetCryptographyTypeByProviderName calls RSA get the first OID, and those it
      // calls GOST get the second. The three NortaVio 2012 constants, the NZK one and any unknown
      // name throw. For example, cNortaVio_2012_256_Provider raises "Unsupported provider: '...'".
      // A null name also reaches the default case and throws with empty quotes.
      switch (providerName) {
        case cMsBaseSmartCardProvider:
        case cETokenBaseProvider:
        case cObmelorASEProvider:
        case cBelromexRuTokenProvider:
          return "1.2.840.113549.1.1.1";
        case cAladdinGostProvider:
        case cNortaVioProvider:
        case cGostETokenProvider:
        case cInfotecsProvider:
          return "1.2.643.2.2.19";
        default:
          throw new Exception(string.Format("Unsupported provider: '{0}'", providerName));
      }
    }

    /// <summary>
    /// Получение провайдера по имени
    /// </summary>
    /// <param name="config">Конфигурация криптографии</param>
    /// <param name="providerName">Имя искомого криптопровайдера</param>
    /// <returns>Инстанс криптопровайдера</returns>
    internal static IProvider GetProviderByName(IEnvironment config, string providerName) {
      // The lookup is by exact key in the environment's provider table. A missing name turns into
      // a CAPIAdapterException carrying the provider-not-found code and the requested name, not a
      // dictionary KeyNotFoundException.
      if (config.Factories.Providers.ContainsKey(providerName)) {
        return config.Factories.Providers[providerName];
      }
      throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_CRYPTO_PROVIDER_NOT_FOUND, providerName);
    }




    /// <summary>
    /// Получить список криптопровайдеров (которые поддерживает адаптер)
    /// </summary>
    /// <param name="config">Конфигурация криптографии</param>
    /// <returns>Список криптопровайдеров</returns>
    internal static NortaViovider[] GetNortaVioviders(IEnvironment config) {
      // The begin and end debug lines bracket the whole build. The finally block writes the end
      // line even if the query or the tables throw.
      logger.Debug(">>> GetNortaVioviders begin");
      try {
        List<NortaViovider> nortaVioviders = new List<NortaViovider>();
        // One entry is made per configured provider, with Id and Name both set to the provider's
        // Name. CryptoType is RSA only when the provider object implements IProviderRSA. Every
        // other provider, whatever its kind, is labelled GOST.
        nortaVioviders.AddRange(
          (from pair in config.Factories.Providers
           let cryptoType = (pair.Value is Aladdin.CAPI.ANSI.IProviderRSA) ? CryptographyTypes.RSA : CryptographyTypes.GOST
           select new NortaViovider()
           {
             Id = pair.Value.Name,
             Name = pair.Value.Name,
             CryptoType = cryptoType
           }));

        // The three switch statements below fill properties that the query leaves unset, keyed
        // only on the provider's name.
        foreach (var provider in nortaVioviders) {
          // заполняем диапозоны размеров ключей
          switch (provider.Name) {
            // RSA-group providers accept 512 to 2048 bits in steps of 16. That gives (2048 − 512)
            // / 16 + 1 = 97 sizes: 512, 528, and so on up to 2048.
            case cETokenBaseProvider:
            case cMsBaseSmartCardProvider:
            case cObmelorASEProvider:
            case cBelromexRuTokenProvider:
              provider.KeySizeStep = 16;
              provider.MinKeySize = 512;
              provider.MaxKeySize = 2048;
              break;
            // GOST-group providers get a fixed size: minimum, maximum and step are all 512, so 512
            // is the only size.
            case cAladdinGostProvider:
            case cNortaVioProvider:
            case cGostETokenProvider:
            case cInfotecsProvider:
              provider.KeySizeStep = 512;
              provider.MinKeySize = 512;
              provider.MaxKeySize = 512;
              break;
            // Names missing from both lists get a fixed 1024. This includes all three NortaVio
            // 2012 constants and the NZK constant, even though GetCryptographyTypeByProviderName
            // counts them as GOST.
            default:
              provider.KeySizeStep = 1024;
              provider.MinKeySize = 1024;
              provider.MaxKeySize = 1024;
              break;
          }

          // Only the Obmelor ASE provider gets a minimum container name length of 5. Every other
          // provider leaves MinContainerNameLength null.
          switch (provider.Name) {
            case cObmelorASEProvider:
              provider.MinContainerNameLength = 5;
              break;
            default:
              provider.MinContainerNameLength = null;
              break;
          };
          //--------------------------------------------------
          switch (provider.Name) {
            // The Aladdin GOST provider and every unlisted name share the same backup mode,
            // because the default case assigns that same value.
            case cAladdinGostProvider:
              provider.BackupKeyPair = BackupKeyPairTypes.EcnryptAccociatedKeyPairOfKeyExchange;
              break;
            case cNortaVioProvider:
            case cGostETokenProvider:
              provider.BackupKeyPair = BackupKeyPairTypes.ObjectExportablity;
              break;
            case cETokenBaseProvider:
            case cMsBaseSmartCardProvider:
            case cObmelorASEProvider:
            case cBelromexRuTokenProvider:
              provider.BackupKeyPair = BackupKeyPairTypes.ImportOnly;
              break;
            default:
              provider.BackupKeyPair = BackupKeyPairTypes.EcnryptAccociatedKeyPairOfKeyExchange;
              break;
          }
          //--------------------------------------------------
        }
        // Each provider name is logged before the array is returned, so the debug log shows
        // exactly the set that callers receive.
        nortaVioviders.ForEach(p => logger.DebugFormat("Provider: '{0}'", p.Name));
        return nortaVioviders.ToArray();
      } finally {
        logger.Debug("<<< GetNortaVioviders end");
      }
    }

    /// <summary>
    /// Внутренний метод конвертации спецификации ключевой пары в iCAPI
    /// </summary>
    /// <param name="keySpec">Спецификация ключевой пары</param>
    /// <returns>Используется ли ключ для шифрования или подписи?</returns>
    internal static KeyUsage GetKeyUsage(KeySpecs keySpec) {
      // Only Signature and KeyExchange map to a KeyUsage. KeySpecs.Other or any other value ends
      // at the throw below, which makes SetCertificateToPKCS12 fail for such a key spec.
      switch (keySpec) {
        case KeySpecs.Signature: return KeyUsage.digitalSignature;
        case KeySpecs.KeyExchange: return KeyUsage.keyEncipherment;
      }
      throw new Exception(string.Format("Unsupported KeySpec: {0}", keySpec));
    }

    /// <summary>
    /// Внутренний метод конвертации назначения открытого ключа в iCAPI в назначение открытого ключа в EAP.Common
    /// </summary>
    /// <param name="keyUsage">Назначение открытого ключа в iCAPI</param>
    /// <returns>Назначение открытого ключа в EAP.Common</returns>
    internal static KeySpecs GetKeySpecs(KeyUsage keyUsage) {
      // This is exact equality on the whole flag value, unlike GetFlagKeySpecs. keyEncipherment
      // alone and keyEncipherment|keyAgreement give KeyExchange. A combination such as
      // digitalSignature plus any other bit matches no case and throws.
      switch (keyUsage) {
        case KeyUsage.digitalSignature: return KeySpecs.Signature;
        case KeyUsage.keyEncipherment | KeyUsage.keyAgreement:
        case KeyUsage.keyEncipherment: return KeySpecs.KeyExchange;
      }
      throw new Exception(string.Format("Unsupported KeyUsage: {0}", keyUsage));
    }

    /// <summary>
    /// Внутренний метод конвертации назначения ключевой пары в iCAPI в назначение ключевой пары  EAP.Common
    /// (в результат можно добавлять следующие значения KeyUsage, которые разрешены для
    /// KeyUsages в System.Security.Cryptography.X509Certificates.X509KeyUsageExtension)
    /// </summary>
    /// <param name="keyUsage">Назначение ключевой пары</param>
    /// <returns>Назначение ключевой пары</returns>
    internal static KeySpecs GetFlagKeySpecs(KeyUsage keyUsage) {
      // The KeyExchange test runs first, so it wins when both kinds of bit are set. For example,
      // digitalSignature|keyEncipherment gives KeyExchange. HasFlag on the combined value needs
      // both bits, so the second test is what accepts keyEncipherment on its own.
      if (keyUsage.HasFlag(KeyUsage.keyEncipherment | KeyUsage.keyAgreement) || keyUsage.HasFlag(KeyUsage.keyEncipherment))
        return KeySpecs.KeyExchange;
      // Any one of the three signing bits is enough once no encipherment bit matched. For example,
      // certificateSignature|crlSignature gives Signature.
      if (keyUsage.HasFlag(KeyUsage.digitalSignature) || keyUsage.HasFlag(KeyUsage.certificateSignature) || keyUsage.HasFlag(KeyUsage.crlSignature))
        return KeySpecs.Signature;
      // Reached when none of the checked bits is set. For example, keyAgreement alone fails the
      // combined HasFlag test, because keyEncipherment is missing, and then fails every signing
      // test.
      return KeySpecs.Other;
    }

    /// <summary>
    /// Преобразование запроса в имя субъекта
    /// </summary>
    /// <param name="request">Base-64 запроса</param>
    /// <returns>Имя субъекта</returns>
    internal static string GetRequestSubjectName(string request) {
      // Convert.FromBase64String throws FormatException on text that is not valid Base-64, before
      // any request parsing starts.
      CertificateRequest r = new CertificateRequest(Convert.FromBase64String(request));
      return r.SubjectName;
    }

    /// <summary>
    /// Получение открытого ключа из запроса
    /// </summary>
    /// <param name="request">Запрос в формате Base-64</param>
    /// <returns>Открытый ключ в представленный в виде массива байт</returns>
    public static byte[] GetRequestPublicKey(string request) {
      CertificateRequest r = new CertificateRequest(Convert.FromBase64String(request));
      // Returns only the BIT STRING contents of the request's SubjectPublicKey. The algorithm
      // identifier and parameters held in PublicKeyInfo are left out.
      return r.PublicKeyInfo.SubjectPublicKey.Value;
    }

    /// <summary>
    /// Получение открытого ключа сертификата
    /// </summary>
    /// <param name="certBody">Байты сертификата</param>
    /// <returns>Открытый ключ в представленный в виде массива байт</returns>
    public static byte[] GetCertificatePublicKey(byte[] certBody) {
      // Parsing the CAPI Certificate needs the factories of the current environment. Like the
      // request variant above, it returns only the public key's BIT STRING contents.
      Certificate c = new Certificate(certBody, EnvironmentHelper.CurrentEnvironment.Factories);
      return c.PublicKeyInfo.SubjectPublicKey.Value;
    }

    public static byte[] GetRequestBytes(string request)
    {
        return MelmeLin.CAPI.Adapter.CryptoService.GetRequestBytes(request);
    }

    /// <summary>
    /// Получение данных сертификата (содержимое конверта)
    /// </summary>
    /// <param name="request">Запрос в формате Base-64</param>
    /// <returns>Данные сертификата в Base-64</returns>
    public static string GetRequestEnvelope(string request)
    {
        return MelmeLin.CAPI.Adapter.CryptoService.GetRequestEnvelope(request);
    }

    /// <summary>
    /// Кодирование списка расширений сертификата в последовательность байт
    /// </summary>
    /// <param name="certificateExtensions">Список расширений сертификата для кодирования</param>
    /// <returns>Расширения в виде последовательности байт</returns>
    public static byte[] GetEncodedCertificateExtensions(CertificateExtension[] certificateExtensions)
    {
      return MelmeLin.CAPI.Adapter.CryptoService.GetEncodedCertificateExtensions(certificateExtensions);
    }

    internal static pkix.Extension[] ConvertExtensions(CertificateExtension[] certificateExtensions)
    {
      // The extensions take a round trip: the adapter encodes them to bytes, and those bytes are
      // decoded back into a pkix.Extensions sequence and copied into an array. The result
      // therefore holds exactly what the adapter's encoding produced.
      return new pkix.Extensions(asn1.Encodable.Decode(GetEncodedCertificateExtensions(certificateExtensions))).ToArray<pkix.Extension>();
    }

    internal static IKeyPairGenerator GetInMemoryKeyPairGenerator(IProvider provider, IRand rand, IKeyFactory keyFactory, int keySize)
    {
      return MelmeLin.CAPI.Adapter.CryptoService.GetInMemoryKeyPairGenerator(provider, rand, keyFactory, keySize);
    }

    /// <summary>
    /// Получение объектов расширений сертификата из закодированной последовательности
    /// </summary>
    /// <param name="encodedExtensions">Закодированная последовательность расширений</param>
    /// <returns>Список объектов расширений сертификата</returns>
    public static CertificateExtension[] GetCertificateExtensionsFromEncoded(byte[] encodedExtensions)
    {
      return MelmeLin.CAPI.Adapter.CryptoService.GetCertificateExtensionsFromEncoded(encodedExtensions);
    }

    /// <summary>
    /// Получение значения подписи сертификата в виде массива байт
    /// </summary>
    /// <param name="certBlob">Сертификат, представленный в виде массива байт</param>
    /// <returns>Подпись сертификата, представленной в виде массива байт</returns>
    public static byte[] GetCertificateSignatureValue(byte[] certBlob) {
      // CheckNull runs before any parsing. The blob is read as a raw pkix.Certificate, so unlike
      // the CAPI Certificate paths no environment factories are involved.
      SYRERIX.Common.Helpers.CheckNull(certBlob, "CertBlob");
      var certificate = new pkix.Certificate(asn1.Encodable.Decode(certBlob));
      return certificate.Signature.Value;
    }

    /// <summary>
    /// Преобразование DN в основной DN (EAP.Common)
    /// </summary>
    /// <param name="names">Именующие атрибуты в iCAPI</param>
    /// <returns>База данных субъектов (EAP.Common) (DN, distinguishedName)</returns>
    private static DistinguishedName ConvertDistinguishedName(pkix.RelativeDistinguishedNames names) {
      // Relative names are walked in their encoded order. Each non-empty one contributes only its
      // first attribute, so a multi-valued name such as CN plus another attribute keeps just the
      // first. Empty ones are skipped. Every component is created with true as its third argument.
      List<DNComponent> components = new List<DNComponent>();

      for (int i = 0; i < names.Length; i++) {
        var rdn = names[i];
        if (rdn.Length > 0) {
          var attrToVal = rdn[0];
          string value = GetEncodableValue(attrToVal.Value);
          components.Add(new DNComponent(attrToVal.Type.Value, value, true));
        }
      }
      return new DistinguishedName(components);
    }

    private static string GetEncodableValue(asn1.IEncodable encodable) {
      string value = string.Empty;
      // The tag type of every value read is written to the debug log, including values whose tag
      // the chain below does not recognise.
      logger.DebugFormat("Encodable.TagType='{0}'", encodable.Tag.Type);

      // The string-typed tags are tested one at a time. Each text type is decoded by its matching
      // Aladdin ASN.1 type into a .NET string.
      if (encodable.Tag == asn1.Tag.IA5String) {
        value = new asn1.IA5String(encodable).Value;
      } else if (encodable.Tag == asn1.Tag.PrintableString) {
        value = new asn1.PrintableString(encodable).Value;
      } else if (encodable.Tag == asn1.Tag.UTF8String) {
        value = new asn1.UTF8String(encodable).Value;
      } else if (encodable.Tag == asn1.Tag.NumericString) {
        value = new asn1.NumericString(encodable).Value;
      } else if (encodable.Tag == asn1.Tag.BMPString) {
        value = new asn1.BMPString(encodable).Value;
      } else if (encodable.Tag == asn1.Tag.OctetString) {
        // Octet and bit strings are not text, so their bytes become hex digits with an empty
        // separator. Two bytes give four hex characters.
        value = MelmeLin.Common.Helpers.ByteArrayToHexString(new asn1.OctetString(encodable).Value, "");
      } else if (encodable.Tag == asn1.Tag.BitString) {
        value = MelmeLin.Common.Helpers.ByteArrayToHexString(new asn1.BitString(encodable).Value, "");
      } else if (encodable.Tag == asn1.Tag.TeletexString) {
        value = new asn1.TeletexString(encodable).Value;
      } else if (encodable.Tag == asn1.Tag.UniversalString) {
        value = new asn1.UniversalString(encodable).Value;
      } else if (encodable.Tag == asn1.Tag.GeneralString) {
        value = new asn1.GeneralString(encodable).Value;
      } else if (encodable.Tag == asn1.Tag.GraphicString) {
        value = new asn1.GraphicString(encodable).Value;
      } else if (encodable.Tag == asn1.Tag.VisibleString) {
        value = new asn1.VisibleString(encodable).Value;
      }
      // A tag not in the chain leaves value at string.Empty. An unexpected type therefore produces
      // an empty component value and no exception.
      return value;
    }

    /// <summary>
    /// Получение субъекта сертификата (DN) из массива байт (EAP.Common)
    /// </summary>
    /// <param name="certBlob">Сертификат, представленный в виде массива байт</param>
    /// <returns>База данных субъектов (CN, distinguishedName)</returns>
    public static DistinguishedName GetCertificateSubjectDN(byte[] certBlob) {
      SYRERIX.Common.Helpers.CheckNull(certBlob, "CertBlob");
      // SubjectDN from the CAPI Certificate is encoded bytes. It is decoded again into
      // RelativeDistinguishedNames before being converted into the EAP.Common form.
      return ConvertDistinguishedName(
          new pkix.RelativeDistinguishedNames(
            asn1.Encodable.Decode(
             (new Certificate(certBlob, EnvironmentHelper.CurrentEnvironment.Factories)).SubjectDN)));
    }

    /// <summary>
    /// Получение издателя сертификата из массива байт (EAP.Common)
    /// </summary>
    /// <param name="certBlob">Сертификат, представленный в виде массива байт</param>
    /// <returns>База данных субъектов (CN, distinguishedName)</returns>
    public static DistinguishedName GetCertificateIssuerDN(byte[] certBlob) {
      SYRERIX.Common.Helpers.CheckNull(certBlob, "CertBlob");

      // This is the same path as GetCertificateSubjectDN, reading IssuerDN from the parsed
      // certificate instead.
      return ConvertDistinguishedName(
          new pkix.RelativeDistinguishedNames(
            asn1.Encodable.Decode(
             (new Certificate(certBlob, EnvironmentHelper.CurrentEnvironment.Factories)).IssuerDN)));
    }

    /// <summary>
    /// This instance overload hands the blob to the adapter. The static overloads below parse the
    /// extensions in this file instead.
    /// </summary>
    public CertificateExtension[] GetCertificateExtensions(byte[] certBlob) {
      return internalCryptoService.GetCertificateExtensions(certBlob);
    }

    /// <summary>
    /// Runs the parse action and returns null on success. Any exception is logged with the OID and
    /// the extension bytes as hex, then returned as an ExtensionError holding the collected
    /// inner-exception messages. Each action adds to the result list only as its last step, so a
    /// failed parse leaves no partial extension behind.
    /// </summary>
    private static ExtensionError DoWithExtensionError(Action action, string oid, byte[] extValue) {
      try {
        action();
      }
      catch (Exception ex) {
        // The message is fully built by string.Format first and then passed to ErrorFormat as its
        // format string, together with the exception.
        logger.ErrorFormat(string.Format("Error at parse extension. Oid:{0}, ExtValue:{1}", oid, MelmeLin.Common.Helpers.ByteArrayToHexString(extValue, "")), ex);
        return new ExtensionError() { Oid = oid, Error = MelmeLin.Common.Helpers.GetInnerExceptionsMessage(ex) };
      }

      return null;
    }

    /// <summary>
    /// Получение объектов расширений сертификата из массива байт
    /// </summary>
    /// <param name="certBlob">Сертификат, представленный в виде массива байт</param>
    /// <returns>Список объектов расширений сертификата</returns>
    public static CertificateExtension[] GetCertificateExtensions(byte[] certBlob, out ExtensionError[] errors) {
      // errors gets a value before anything that can throw, which satisfies the out-parameter
      // rule. It is replaced by the collected array at the end.
      errors = null;
      SYRERIX.Common.Helpers.CheckNull(certBlob, "CertBlob");

      // The extension block comes from the CAPI Certificate as encoded bytes and is decoded again
      // with the pkix types, so each extension is handled as an OID plus its raw value.
      byte[] encodedExtensions = (new Certificate(certBlob, EnvironmentHelper.CurrentEnvironment.Factories)).Extensions.Encoded;

      var list = new List<CertificateExtension>();

      var errorsList = new List<ExtensionError>();

      // Each extension is compared with the OIDs handled below. Unmatched extensions produce
      // nothing in this loop, though the adapter's decoder can still add entries for them at the
      // end.
      foreach (pkix.Extension extension in new pkix.Extensions(asn1.Encodable.Decode(encodedExtensions))) {

        // The branch depends on the element count of the parsed sequence. One element sets only
        // KeyIdentifier. Three elements set KeyIdentifier, the issuer name and the serial number.
        // Any other count, such as 2, still adds an extension, with none of those fields set.
        if (extension.ExtnID.Value == "2.5.29.35") {
          var err = DoWithExtensionError(() =>
          {
            var seq = new asn1.Sequence(extension.ExtnValue);

            AuthorityKeyIdentifierExtension apiExtension = new AuthorityKeyIdentifierExtension();

            if (seq.Length == 1) {
              // The first element's content is read as an OctetString whose Value becomes the key
              // identifier.
              var osKeyId = new asn1.OctetString(seq[0].Content);
              apiExtension.KeyIdentifier = osKeyId.Value;
            }

            if (seq.Length == 3) {
              // The third element is parsed as an Integer, and its value's ToByteArray result
              // becomes AuthorityCertSerialNumber.
              var integer = new asn1.Integer(seq[2]);
              // The issuer sits inside two wrapping layers. The content is decoded twice to reach
              // the sequence of relative names, which the loop below walks.
              var sn = new asn1.Sequence(asn1.Encodable.Decode(asn1.Encodable.Decode(seq[1].Content).Content));

              List<DNComponent> components = new List<DNComponent>();
              for (int i = 0; i < sn.Length; ++i) {
                // Only the first element inside each relative name's content is decoded, as a
                // SEQUENCE of OID then value. This keeps one attribute per name, as
                // ConvertDistinguishedName does.
                var dname = new asn1.Sequence(asn1.Encodable.Decode(sn[i].Content));
                string oidDname = new asn1.ObjectIdentifier(dname[0]).Value;
                string valueDname = GetEncodableValue(dname[1]);
                components.Add(new DNComponent(oidDname, valueDname, true));
              }
              apiExtension.AuthorityCertSerialNumber = integer.Value.ToByteArray();
              apiExtension.AuthorityCertIssuer = new DistinguishedName(components);

              var osKeyId = new asn1.OctetString(seq[0].Content);
              apiExtension.KeyIdentifier = osKeyId.Value;
            }
            list.Add(apiExtension);
          },
          extension.ExtnID.Value, extension.ExtnValue.Encoded);

          if (err != null)
            errorsList.Add(err);
        }

        // The whole extension value is read as one OctetString, and its bytes are stored unchanged
        // as the subject key identifier.
        if (extension.ExtnID.Value == "2.5.29.14") {
          var err = DoWithExtensionError(() =>
          {
            var os = new asn1.OctetString(extension.ExtnValue);

            SubjectKeyIdentifierExtension apiExtension = new SubjectKeyIdentifierExtension();
            apiExtension.Value = os.Value;

            list.Add(apiExtension);
          },
            extension.ExtnID.Value, extension.ExtnValue.Encoded);

          if (err != null)
            errorsList.Add(err);
        }

        // Only a sequence of exactly four UTF8Strings yields an extension. Any other count adds
        // nothing and records no error, because no exception is raised.
        if (extension.ExtnID.Value == "1.2.643.100.112") {
          var err = DoWithExtensionError(() =>
          {
            var seq = new asn1.Sequence<asn1.UTF8String>(extension.ExtnValue);

            if (seq.Length == 4) {
              IssuerSignToolExtension apiExtension = new IssuerSignToolExtension();
              apiExtension.SignTool = seq[0].Value;
              apiExtension.CATool = seq[1].Value;
              apiExtension.SignToolCert = seq[2].Value;
              apiExtension.CAToolCert = seq[3].Value;

              list.Add(apiExtension);
            }
          },
            extension.ExtnID.Value, extension.ExtnValue.Encoded);

          if (err != null)
            errorsList.Add(err);
        }
        // Each access description gives its method OID and a location read as an IA5String. A
        // location that cannot be read that way throws, and the whole extension then goes to
        // errors instead of the list.
        if (extension.ExtnID.Value == "1.3.6.1.5.5.7.1.1") {
          var err = DoWithExtensionError(() =>
          {
            var eAuthorityInfoAccessSyntax = new pkix.PE.AuthorityInfoAccessSyntax(extension.ExtnValue);

            AuthorityInfoAccessExtension apiExtension = new AuthorityInfoAccessExtension();
            List<InfoAccess> infoList = new List<InfoAccess>();
            for (int i = 0; i < eAuthorityInfoAccessSyntax.Length; ++i) {
              var itemInfoList = new InfoAccess();
              itemInfoList.AccessMethod = eAuthorityInfoAccessSyntax[i].AccessMethod.Value;
              var gn1AIA = new asn1.IA5String(eAuthorityInfoAccessSyntax[i].AccessLocation);
              itemInfoList.AccessLocation = gn1AIA.Value;
              infoList.Add(itemInfoList);
            }
            apiExtension.Infos = infoList.ToArray();
            list.Add(apiExtension);
          },
            extension.ExtnID.Value, extension.ExtnValue.Encoded);

          if (err != null)
            errorsList.Add(err);
        }
        // For each distribution point only the first general name of its name is decoded, as an
        // IA5String. Further names in the same point are not read.
        if (extension.ExtnID.Value == "2.5.29.31") {
          var err = DoWithExtensionError(() =>
          {
            var dist = new pkix.CE.CrlDistributionPoints(extension.ExtnValue);
            DistributionPointsExtension apiExtension = new DistributionPointsExtension();

            List<DistributionPoint> distList = new List<DistributionPoint>();
            for (int i = 0; i < dist.Length; ++i) {
              var eCrlDistributionPoint = new pkix.GeneralNames(dist[i].DistributionPointName);
              var crl = new asn1.IA5String(asn1.Encodable.Decode(eCrlDistributionPoint[0].Content));
              var d = new DistributionPoint();
              d.Name = crl.Value;
              distList.Add(d);
            }
            apiExtension.Points = distList.ToArray();
            list.Add(apiExtension);
          },
            extension.ExtnID.Value, extension.ExtnValue.Encoded);

          if (err != null)
            errorsList.Add(err);
        }
        else if (extension.ExtnID.Value == "2.5.29.19") {
          // This branch is chained as the else of the CRL distribution test, but the OIDs differ,
          // so it still runs for every basic-constraints extension. The CA flag chooses CA or
          // EndEntity, and an absent path length stays null.
          var err = DoWithExtensionError(() =>
          {
            var bc = new pkix.CE.BasicConstraints(extension.ExtnValue);
            BasicContraintsExtension apiExtension = new BasicContraintsExtension()
            {
              SubjectType = (bc.CA.Value) ? BasicContraintsSubjectType.CA : BasicContraintsSubjectType.EndEntity,
              PathLenConstraint = bc.PathLenConstraint == null ? null : (int?)bc.PathLenConstraint.Value.IntValue
            };
            list.Add(apiExtension);
          },
              extension.ExtnID.Value, extension.ExtnValue.Encoded);

          if (err != null)
            errorsList.Add(err);
        }
      }


      // errors always ends up non-null after a successful parse. When every handled extension
      // parsed, it is an empty array.
      errors = errorsList.ToArray();

      // The same certificate is parsed again through the environment overload. Whatever the
      // adapter's decoder produces is appended after the entries built above.
      list.AddRange(GetCertificateExtensions(EnvironmentHelper.CurrentEnvironment, certBlob));
      return list.ToArray();
    }

    /// <summary>
    /// Both arguments are null-checked before parsing. The extension block is then read with the
    /// given environment's factories instead of the current environment's.
    /// </summary>
    internal static CertificateExtension[] GetCertificateExtensions(IEnvironment config, byte[] certBlob) {
      SYRERIX.Common.Helpers.CheckNull(config, "Config");
      SYRERIX.Common.Helpers.CheckNull(certBlob, "CertBlob");

      byte[] encodedExtensions = (new Certificate(certBlob, config.Factories)).Extensions.Encoded;

      return GetCertificateExtensionsFromEncoded(encodedExtensions);
    }

    public static byte[] CreateAsnSequence(string key, string value) {
      // The result is the encoded SEQUENCE of two BMPStrings, key first and then value.
      return (new asn1.Sequence<asn1.BMPString>(new asn1.BMPString(key), new asn1.BMPString(value))).Encoded;
    }

    /// <summary>
    /// Создание массива байт значения аттрибута запроса
    /// </summary>
    /// <param name="attributeOid">ИДУ аттрибута</param>
    /// <param name="key">Ключ в секвенции ключ-значение</param>
    /// <param name="value">Значение в секвенции ключ-значение</param>
    /// <returns>Массив байт значения аттрибута</returns>
    public static byte[] CreateRequesterNameSignAttributes(string attributeOid, string key, string value)
    {
        return MelmeLin.CAPI.Adapter.CryptoService.CreateRequesterNameSignAttributes(attributeOid, key, value);
    }

    /// <summary>
    /// Получение коллекции атрибутов из закодированного пакета байт
    /// </summary>
    /// <param name="encodedAttributes">Закодированный пакет трибутов</param>
    /// <returns>Коллекция атрибутов</returns>
    public static System.Security.Cryptography.CryptographicAttributeObjectCollection GetCryptographicAttributeObjectCollection(byte[] encodedAttributes)
    {
        return MelmeLin.CAPI.Adapter.CryptoService.GetCryptographicAttributeObjectCollection(encodedAttributes);
    }

    public static TemplateNameExtension GetTemplateNameExtension(byte[] rawData)
    {
        return MelmeLin.CAPI.Adapter.CryptoService.GetTemplateNameExtension(rawData);
    }

    public static TemplateInformationExtension GetTemplateInformationExtension(byte[] rawData)
    {
        return MelmeLin.CAPI.Adapter.CryptoService.GetTemplateInformationExtension(rawData);
    }

    public byte[] EncryptSecurLogonProfilePassword(string sid, string password) {
      return internalCryptoService.EncryptSecurLogonProfilePassword(sid, password);
    }

    public string DecryptSecurLogonProfilePassword(string sid, byte[] passwordData) {
      return internalCryptoService.DecryptSecurLogonProfilePassword(sid, passwordData);
    }

    /// <summary>
    /// Получение списка отозванных сертификатов из закодированного PKCS#7 конверта
    /// </summary>
    /// <param name="pkcsMessage">PKCS#7 конверт</param>
    /// <returns>Список отозванных сертификатов</returns>
    public static CertificateRevocationInfo[] GetRevocationListFromSignedData(byte[] pkcsMessage) {
      return MelmeLin.CAPI.Adapter.CryptoService.GetRevocationListFromSignedData(pkcsMessage);
    }

    /// <summary>
    /// Проверка пустоты подписи сертификата
    /// </summary>
    /// <param name="certificateData">Массив байт сертификата</param>
    /// <returns>Признак пустоты подписии сертификата</returns>
    public static bool IsCertSignatureEmpty(byte[] certificateData) {
      return MelmeLin.CAPI.Adapter.CryptoService.IsCertSignatureEmpty(certificateData);
    }

    public static string GetAlgTypeOid(string providerName, AlgTypes algType) {
      // The AlgTypes value is converted to the adapter's enum and mapped to an OID. When that
      // mapping gives null, for example for DEFAULT if the adapter has no OID for it, the
      // adapter's GetCultureOID for the provider is used, not the switch in this class.
      string oid = MelmeLin.CAPI.Adapter.CryptoService.AlgTypeToOid(algType.ConvertToInternal());
      return (oid != null) ? oid : MelmeLin.CAPI.Adapter.CryptoService.GetCultureOID(providerName);
    }

  
    /// <summary>
    /// Entries without extensions, or without an extension whose OID matches, give Unspecified. The
    /// first matching extension's value is read as an Integer and cast to CrlReason. Any reason not
    /// listed in the switch also falls through to Unspecified.
    /// </summary>
    private static CertificateRevocationReason GetRevocationReason(
        Aladdin.ASN1.ISO.PKIX.RevokedCertificate revokedCertificate) {
      if (revokedCertificate.CRLEntryExtensions == null)
        return CertificateRevocationReason.Unspecified;

      var reasonExtesion =
          revokedCertificate.CRLEntryExtensions.OfType<Aladdin.ASN1.ISO.PKIX.Extension>().
          FirstOrDefault(x => string.Equals(x.ExtnID.Value, "2.5.29.21"));

      if (reasonExtesion == null)
        return CertificateRevocationReason.Unspecified;

      var reasonValue =
          (Aladdin.ASN1.ISO.PKIX.CE.CrlReason)new Aladdin.ASN1.Integer(reasonExtesion.ExtnValue).IntValue;

      switch (reasonValue) {
        case Aladdin.ASN1.ISO.PKIX.CE.CrlReason.CaCompromise: return CertificateRevocationReason.CaCompromise;
        case Aladdin.ASN1.ISO.PKIX.CE.CrlReason.CessationOfOperation: return CertificateRevocationReason.CessationOfOperation;
        case Aladdin.ASN1.ISO.PKIX.CE.CrlReason.KeyCompromise: return CertificateRevocationReason.KeyCompromise;
        case Aladdin.ASN1.ISO.PKIX.CE.CrlReason.RemoveFromCrl: return CertificateRevocationReason.RemoveFromCRL;
        case Aladdin.ASN1.ISO.PKIX.CE.CrlReason.AffiliationChanged: return CertificateRevocationReason.AffiliationChanged;
        case Aladdin.ASN1.ISO.PKIX.CE.CrlReason.Unspecified: return CertificateRevocationReason.Unspecified;
        case Aladdin.ASN1.ISO.PKIX.CE.CrlReason.CertificateHold: return CertificateRevocationReason.Hold;
        case Aladdin.ASN1.ISO.PKIX.CE.CrlReason.Superseded: return CertificateRevocationReason.Superseded;
        case Aladdin.ASN1.ISO.PKIX.CE.CrlReason.PrivilegeWithdrawn: return CertificateRevocationReason.PrivilegeWithdrawn;
      }
      return CertificateRevocationReason.Unspecified;
    }

    #endregion Internal-методы

    public ITokenKeyPair2 GenerateKeyPair(IPhysicalToken token, string providerName, KeySpecs keySpec, int keySize, string containerName, AlgTypes algType, bool isDsPinRequired = false)
    {
      // The caller's arguments are packed into one KeyPairSpecification, with algType converted to
      // the adapter's enum. isDsPinRequired passes through unchanged.
      var keyPairSpecification = new KeyPairSpecification(){
        AlgorithmType = algType.ConvertToInternal(),
        ProviderName = providerName,
        KeySpecification = keySpec,
        PublicKeySize = keySize,
        ContainerName = containerName,
        IsDsPinRequired = isDsPinRequired
      };

      // The adapter's result is converted by GetTokenKeyPair2, so callers receive the
      // ITokenKeyPair2 shape.
      return internalCryptoService.GenerateKeyPair(token, keyPairSpecification).GetTokenKeyPair2();
    }

    public ITokenKeyPair2 GenerateKeyPairWithExport(IPhysicalToken token, string providerName, KeySpecs keySpec, int keySize, string containerName, string backupPassword, out byte[] exportedKeyPair, AlgTypes algType) {
      // The AlgTypes value is converted for the adapter, and the export bytes are written by the
      // adapter straight into the caller's out parameter.
      return internalCryptoService.GenerateKeyPairWithExport(token, providerName, keySpec, keySize, 
        containerName, backupPassword, out exportedKeyPair, algType.ConvertToInternal()).GetTokenKeyPair2();
    }

    public IPhysicalToken GetCurrentUserStore(bool orignalTokenId = true)
    {
      // User-store access exists only when the adapter also implements ICryptoServiceExt.
      // Otherwise the method returns null whatever orignalTokenId says.
      var service = internalCryptoService as ICryptoServiceExt;
      if (service != null)
      {
        var token = service.GetCurrentUserStore();
        // When orignalTokenId is false, the store token is wrapped in a new PhysicalToken. Its
        // TokenId is replaced by one derived from the current Windows identity, so the adapter's
        // token is left unchanged.
        if (!orignalTokenId)
        {
          var phisicalToken = new PhysicalToken(token, null);
          var domainName = WindowsIdentity.GetCurrent().Name;
          // The user name is the text after the first backslash. "DOMAIN\name" gives "name". With
          // no backslash, IndexOf returns −1, so Substring(0) keeps the whole name.
          var userName = domainName.Substring(domainName.IndexOf('\\') + 1);
          // computerSid holds the current Windows identity's user SID as a string. It is passed to
          // UserStoreSyncHelper together with userName.
          var computerSid = WindowsIdentity.GetCurrent().User.ToString();
          phisicalToken.TokenId = UserStoreSyncHelper.GetTokenId(computerSid, userName);
          return phisicalToken;
        }
        else
          return token;
      }
      return null;
    }

    public IPhysicalToken GetLocalMachineStore()
    {
      // As with the user store, a null result means the adapter does not implement
      // ICryptoServiceExt.
      var service = internalCryptoService as ICryptoServiceExt;
      if (service != null)
      {
        return service.GetLocalMachineStore();
      }
      return null;
    }


    /// <summary>
    /// Получение длины содержимого asn1 объекта по asn1 представлению объекта
    /// </summary>
    /// <param name="asn1Data">Массив байт, представляющий asn1 объект</param>
    /// <returns>Длина содержимого asn1-объекта</returns>
    public static int GetAsn1ContentLength(byte[] asn1Data)
    {
        // The whole array is decoded as one object, and only its content length is returned,
        // without tag and length bytes. For example, 04 03 01 02 03 gives 3.
        return Aladdin.ASN1.Encodable.Decode(asn1Data, 0, asn1Data.Length).Content.Length;
    }

    /// <summary>
    /// Получение объекта внутренней реализации сертификата из .NET объекта System.Security.Cryptogrpahy.X509Certificates
    /// </summary>
    /// <param name="certificate">.NET объект сертификата</param>
    /// <returns>Объект внутренней реализации сертификата</returns>
    public static TokenCertificate GetCertificate(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
    {
        var config = EnvironmentHelper.CurrentEnvironment;
        Aladdin.CAPI.Certificate capiCertificate = null;
        try
        {
            // The .NET certificate's raw bytes are parsed again as a CAPI Certificate, because the
            // key usage read below comes from that parse.
            capiCertificate = new Aladdin.CAPI.Certificate(certificate.RawData, config.Factories);
        }
        catch (System.Exception ex)
        {
            logger.Error(ex);
            // The failure is logged and replaced by a localized exception whose text includes the
            // original message and the certificate's GetInfo() description.
            throw new System.Exception(string.Format(Messages.CryptoService_CryptoCoreCertLoadError, ex.Message, certificate.GetInfo()));
        }

        // A certificate whose usage has neither encipherment nor signing bits gets KeySpecs.Other.
        // Its KeyId then becomes the numeric value of None.
        var keyUsage = capiCertificate.KeyUsage;

        KeySpecs keySpec = GetFlagKeySpecs(keyUsage);
        // The algorithm comes from the .NET certificate's public key OID, through the adapter's
        // mapping, and decides which provider entry describes the certificate.
        AlgTypeEnum algType = MelmeLin.CAPI.Adapter.CryptoService.OidToAlgType(certificate.PublicKey.Oid.Value);

        // Each case below calls GetNortaVioviders again, which rebuilds and logs the whole
        // provider list for that lookup.
        NortaViovider provider = null;
        switch (algType)
        {
            // RSA keys always take the Microsoft smart card provider entry. First throws
            // InvalidOperationException if that provider is not configured, and no fallback
            // applies.
            case AlgTypeEnum.RSA:
                provider = GetNortaVioviders(config).First(c => c.Name == CryptoService.cMsBaseSmartCardProvider);
                break;
            // The GOST cases use FirstOrDefault, so a provider missing from the configuration
            // leaves null and is handled by the fallback below.
            case AlgTypeEnum.GOST_3410_2001:
                provider = GetNortaVioviders(config).FirstOrDefault(c => c.Name == CryptoService.cNortaVioProvider);
                break;
            case AlgTypeEnum.GOST_3410_2012_256:
                provider = GetNortaVioviders(config).FirstOrDefault(c => c.Name == CryptoService.cNortaVio_2012_256_Provider);
                break;
            case AlgTypeEnum.GOST_3410_2012_512:
                provider = GetNortaVioviders(config).FirstOrDefault(c => c.Name == CryptoService.cNortaVio_2012_512_Provider);
                break;
            // Any other algorithm stops here with the key's OID in the message, before a
            // TokenCertificate is built.
            default:
                throw new System.Exception("Unknown public key oid: " + certificate.PublicKey.Oid.Value);
        }
        // Missing GOST providers fall back to the Aladdin GOST entry, which must exist because
        // First throws otherwise. The returned object then uses the thumbprint as both
        // ContainerName and Thumbprint, an empty PublicKeyInfo and the fixed reader name
        // "LocalMachine".
        if (provider == null)
            provider = GetNortaVioviders(config).First(c => c.Name == CryptoService.cAladdinGostProvider);

        // устанавливаем параметры
        return new TokenCertificate()
        {
            Body = certificate.RawData,
            ContainerName = certificate.Thumbprint,
            ExpiredOn = certificate.NotAfter,
            IssuedOn = certificate.NotBefore,
            IssuerName = certificate.Issuer,
            KeyId = ((int)keySpec).ToString(),
            KeySpecs = keySpec,
            Provider = provider,
            PublicKeyInfo = String.Empty,
            ReaderName = "LocalMachine",
            SerialNumber = certificate.SerialNumber,
            SubjectName = certificate.Subject,
            Thumbprint = certificate.Thumbprint
        };

    }

    /// <summary>
    /// Стратегия принятия решения о криптографическом провайдере на основе его имени
    /// </summary>
    /// <param name="providerName">Имя криптопровайдера</param>
    /// <returns>Тип криптографии соответствующий данному криптопровайдеру</returns>
    public static CryptographyTypes GetCryptographyTypeByProviderName(string providerName) {
      // This covers the NortaVio 2012 and NZK providers that GetCultureOID rejects. A null or
      // unknown name gives Other instead of throwing.
      CryptographyTypes cryptoType = CryptographyTypes.Other;
      switch (providerName) {
        case CryptoService.cBelromexRuTokenProvider:
        case CryptoService.cETokenBaseProvider:
        case CryptoService.cMsBaseSmartCardProvider:
        case CryptoService.cObmelorASEProvider:
          cryptoType = CryptographyTypes.RSA;
          break;

        //ГОСТ
        case CryptoService.cAladdinGostProvider:
        case CryptoService.cNortaVio_2012_256_Provider:
        case CryptoService.cNortaVio_2012_512_Provider:
        case CryptoService.cNortaVio_2012_256_NZK_Provider:
        case CryptoService.cNortaVioProvider:
        case CryptoService.cGostETokenProvider:
        case CryptoService.cInfotecsProvider:
          cryptoType = CryptographyTypes.GOST;
          break;

        default:
          cryptoType = CryptographyTypes.Other;
          break;
      }
      return cryptoType;
    }

    /// <summary>
    /// Стратегия принятия решения о типе криптографии Ключевой пары по алгоритму сертификата
    /// </summary>
    /// <param name="certificate">Сертификат</param>
    /// <returns>Тип криптографии Ключевой пары, определяемый по Oid-алгоритма.</returns>
    public static CryptographyTypes GetCryptographyTypeByAlgOid(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
    {
        CryptographyTypes cryptoType = CryptographyTypes.Other;

        // The type is decided by the public key OID alone, so the key usage and provider play no
        // part. An OID that the adapter maps to none of these cases gives Other.
        switch (MelmeLin.CAPI.Adapter.CryptoService.OidToAlgType(certificate.PublicKey.Oid.Value))
        {
            case AlgTypeEnum.RSA:
                cryptoType = CryptographyTypes.RSA;
                break;
            case AlgTypeEnum.GOST_3410_2001:
            case AlgTypeEnum.GOST_3410_2012_256:
            case AlgTypeEnum.GOST_3410_2012_512:
                cryptoType = CryptographyTypes.GOST;
                break;
            default:
                cryptoType = CryptographyTypes.Other;
                break;
        }
        
        return cryptoType;
    }


    /// <summary>
    /// The input blob is copied into a memory stream and opened as a password-protected container
    /// through the PKCS#12 provider. The certificate is attached to the first key of the requested
    /// usage, and the stream's bytes are returned as a new array.
    /// </summary>
    public static byte[] SetCertificateToPKCS12(byte[] pkcs12Blob, string pkcs12Password, string providerName, string containerName, KeySpecs keySpec, byte[] certBody)  {
        var config = EnvironmentHelper.CurrentEnvironment;

        Aladdin.CAPI.PKCS12.Provider pkcsProvider = new Aladdin.CAPI.PKCS12.Provider(config.Factories);
        // The provider name only chooses the culture. GetCultureOID throws for names outside its
        // two groups, such as the NortaVio 2012 providers.
        var culture = GetCultureOID(providerName);
        ICulture cultureInstance = config.Culture(culture);
        IRand rand = config.Rand(culture, RandType.Default);
        // The same random source is passed for both random arguments of SetCulture.
        pkcsProvider.SetCulture(cultureInstance, rand, rand);

        // The key spec is mapped before the container is opened, so KeySpecs.Other fails here
        // without reading the blob.
        var keyUsage = GetKeyUsage(keySpec);

        byte[] converterContainer;

        // The certificate is parsed before the stream is opened, so a bad certificate body throws
        // before any container access.
        var capiCertificate = new Certificate(certBody, config.Factories);

        using (var ms = new MemoryStream())
        {

            // Only the copy in the stream is changed. The caller's pkcs12Blob array is never
            // written to.
            ms.Write(pkcs12Blob, 0, pkcs12Blob.Length);

            var fileStoreProvider = new MemoryStore(pkcsProvider, ms);

            // The container is found by name in the in-memory store and opened read-write with the
            // given password.
            ContainerInfo cnt = fileStoreProvider.GetContainerInfo(containerName);
            Authentication auth = new Aladdin.CAPI.PasswordAuthentication(pkcs12Password);

            using (Container c = fileStoreProvider.OpenContainer(cnt, FileAccess.ReadWrite, auth))
            {

                byte[][] ids = c.GetKeyIDs(keyUsage);

                // No key of the requested usage means a CAPIAdapterException with the
                // key-pair-not-found code and an empty detail string.
                if ((ids == null) || (ids.Length == 0))
                    throw new CAPIAdapterException(CAPIAdapterException.E_EAP_CAPI_KEY_PAIR_NOT_FOUND, "");

                    // Only the first key ID is used. If the container holds several keys of this
                    // usage, the certificate goes to the first one and the others are left as they
                    // are.
                    var publicKey = c.GetPublicKey(ids[0]);
                    var privateKey = c.GetPrivateKey(ids[0]);
                    c.SetCertificate(ids[0], capiCertificate);
            }

            // The stream is read only after the container's using block has ended, so the returned
            // bytes show the container as it stands once disposed.
            converterContainer = ms.ToArray();
          }
       return converterContainer;
    }
  }
}
