/*
 * Converts master-key records between in-memory objects and UTF-8 XML byte blobs, and uses crypto
 * providers to generate, wrap, unwrap and verify those keys. GenerateMasterKey makes one random
 * key per crypto setting. Each key yields a password-protected SubMasterKeyData and a SubMasterKey
 * control blob. CreateCompostiteMasterKeyData serializes each SubMasterKeyData and encrypts it
 * under a fresh intermediate key, which it stores exported to a certificate. The UnpackMasterKeys
 * overloads reverse this: they recover the intermediate key from a password or a server key
 * handle, decrypt and parse each sub-key, and import it into the provider it names.
 * CheckMasterKeys then tests each unpacked key against its control blob.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml;
using log4net;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using SYRERIX.Common;
using MelmeLin.Cryptography;
using MelmeLin.Common;
using MelmeLin.Admin.Interfaces;
using Project = MelmeLin.Admin.Interfaces.DataObject.Server;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Cryptography.Utils.Localization;
using MelmeLin.Common.Interfaces;

namespace MelmeLin.Cryptography.Utils
{
  // the resources of this assembly, not MelmeLin.Cryptography.Messages
  using Messages = MelmeLin.Cryptography.Utils.Localization.Messages;

  /// <summary>
  /// Класс, предоставляющий методы для работы с мастер-ключом
  /// </summary>
  public static class MasterKeyUtils
  {
    // имя узла SubMasterKeyData мастер-ключа из xml-документа
    private const string cSubMasterKeyData = "SubMasterKeyData";

    // имя узла KeyBlob для SubMasterKeyData из xml-документа
    private const string cKeyBlob = "KeyBlob";

    // имя узла Password для SubMasterKeyData из xml-документа
    private const string cPassword = "Password";

    // имя узла ProviderId для SubMasterKeyData из xml-документа
    private const string cProviderId = "ProviderId";

    // имя узла CompositeMasterKey у корня xml-документа
    private const string cCompositeMasterKey = "CompositeMasterKey";

    // имя узла Version
    private const string cVersion = "Version";

    // имя узла SubKeys для составного мастер-ключа из xml-документа
    private const string cSubKeys = "SubKeys";

    // имя узла SubKey для составного мастер-ключа из xml-документа
    private const string cSubKey = "SubKey";

    // имя узла IntermediateKey для составного мастер-ключа из xml-документа
    private const string cIntermediateKey = "IntermediateKey";

    // имя узла IntermediateKeyProviderId для составного мастер-ключа из xml-документа
    private const string cIntermediateKeyProviderId = "IntermediateKeyProviderId";

    // ILog для логгирования
    private static readonly ILog Logger = LogManager.GetLogger(typeof(MasterKeyUtils).Name);

    /// <summary>
    /// Конвертировать подмножество мастер-ключа в бинарное представление
    /// </summary>
    /// <param name="subMasterKeyData">Описывающий подмножество мастер-ключа экземпляр класса SubMasterKeyData</param>
    /// <returns>Бинарное представление ключа</returns>
    public static byte[] ToBinary(this SubMasterKeyData subMasterKeyData)
    {
      // The four XML conversion methods share one pattern: any exception inside is wrapped in an
      // EAPException with a method-specific message, so callers see one exception type. A null
      // subMasterKeyData surfaces here too, as the NullReferenceException raised by the property
      // reads.
      try
      {
        // A null KeyBlob or Password is written as an empty element, so all three elements always
        // exist. CreateSubMasterKeyDataFromBinary requires all three and finds them by name, not
        // by position.
        XElement docElement = new XElement(cSubMasterKeyData,
          new XElement(cKeyBlob, subMasterKeyData.KeyBlob != null ? Convert.ToBase64String(subMasterKeyData.KeyBlob) : string.Empty),
          new XElement(cPassword, subMasterKeyData.Password ?? string.Empty),
          new XElement(cProviderId, subMasterKeyData.ProviderId.ToString()));

        // сформируем представление документа в XE-сериализованном виде
        StringBuilder builder = new StringBuilder();

        // The writer must be disposed before builder.ToString(), because disposal flushes its
        // buffered output into the builder.
        using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(builder))
        {
          docElement.WriteTo(writer);
        }
        // The text is encoded as UTF-8 and the readers decode with UTF-8, so both sides must
        // change together.
        return Encoding.UTF8.GetBytes(builder.ToString());
      }
      catch (Exception ex)
      {
        // The original exception is kept as the inner exception, so the cause stays visible to
        // callers.
        EAPException eapex = new EAPException(Messages.I_CRYPTO_SUBMASTER_KEY_SERIALIZE_ERROR, EAPException.E_EAP_MASTER_KEY_UTILS_ERROR, ex);
        throw eapex;
      }
    }

    /// <summary>
    /// Создание подмножества мастер-ключа из бинарных данных
    /// </summary>
    /// <param name="binaryData">Бинарные данные с бинарным представлением мастер-ключа</param>
    /// <returns>Созданный экземпляр SubMasterKeyData</returns>
    public static SubMasterKeyData CreateSubMasterKeyDataFromBinary(byte[] binaryData)
    {
      try
      {
        // Properties are assigned only as matching elements are found, so an element that is
        // present but empty leaves the property unassigned.
        SubMasterKeyData subMasterKeyData = new SubMasterKeyData();

        // получаем xml-представление мастер-ключа
        string xmlMasterKey = Encoding.UTF8.GetString(binaryData);

        // Only the length of the decoded text is logged; the text itself holds the password and
        // key blob.
        Logger.Debug("SubMasterKeyData length=" + xmlMasterKey.Length);

        // распарсиваем
        XElement doc = XElement.Parse(xmlMasterKey);

        // KeyBlob
        XElement keyBlob = doc.Element(cKeyBlob);;

        // The KeyBlob element is mandatory but may be empty. This mirrors ToBinary, which writes
        // an empty element for a null blob, so a null blob round-trips without a Base64 error.
        if (keyBlob != null)
        {
          if (!string.IsNullOrEmpty(keyBlob.Value))
          {
            subMasterKeyData.KeyBlob = Convert.FromBase64String(keyBlob.Value);
          }
        }
        else
        {
          // This ArgumentException is caught by the general handler below and rethrown with the
          // CONSTRUCT_ERROR message.
          throw new ArgumentException("KeyBlob field is absent");
        }

        // Password
        XElement password = doc.Element(cPassword);

        if (password != null)
        {
          // The value is taken as-is, so a null Password serialized by ToBinary comes back as an
          // empty string rather than null.
          subMasterKeyData.Password = password.Value;
        }
        else
        {
          throw new ArgumentException("Password field is absent");
        }

        // ProviderId
        XElement providerId = doc.Element(cProviderId);

        if (providerId != null)
        {
          // new Guid throws FormatException on empty or malformed text; the general handler wraps
          // it.
          subMasterKeyData.ProviderId = new Guid(providerId.Value);
        }
        else
        {
          throw new ArgumentException("ProviderId field is absent");
        }

        return subMasterKeyData;
      }
      catch (XmlException ex)
      {
        // Malformed XML gets its own INVALID_DATA message. C# requires this more specific catch to
        // come before the catch of Exception.
        EAPException eapex = new EAPException(Messages.I_CRYPTO_SUBMASTER_KEY_INVALID_DATA, EAPException.E_EAP_MASTER_KEY_UTILS_ERROR, ex);
        throw eapex;
      }
      catch (Exception ex)
      {
        // Covers every other failure: the missing-element ArgumentExceptions, bad Base64, bad Guid
        // text, and a null binaryData rejected by Encoding.GetString.
        EAPException eapex = new EAPException(Messages.I_CRYPTO_SUBMASTER_KEY_CONSTRUCT_ERROR, EAPException.E_EAP_MASTER_KEY_UTILS_ERROR, ex);
        throw eapex;
      }

    }

    /// <summary>
    /// Конвертировать составного мастер-ключа в бинарное представление
    /// </summary>
    /// <param name="compositeMasterKeyData">Составного мастер-ключа</param>
    /// <returns>Бинарное представление ключа</returns>
    public static byte[] ToBinary(this CompositeMasterKeyData compositeMasterKeyData)
    {
      // Same layout rule as the sub-key serializer: every element is always written, using empty
      // text for null values.
      try
      {
        // Version is written through ToString, e.g. 3.2 becomes "3.2", which new Version parses
        // back. Each sub-key becomes one SubKey element, and a null entry becomes an empty
        // element. A null SubKeys collection makes Select throw, and that exception is wrapped
        // below.
        XElement docElement =
          new XElement(cCompositeMasterKey,
            new XElement(cVersion, compositeMasterKeyData.Version.ToString()),
            new XElement(cPassword, compositeMasterKeyData.Password ?? string.Empty),
            new XElement(cIntermediateKey, compositeMasterKeyData.IntermediateKeyBlob != null ? Convert.ToBase64String(compositeMasterKeyData.IntermediateKeyBlob) : string.Empty),
            new XElement(cIntermediateKeyProviderId, compositeMasterKeyData.IntermediateKeyProviderId.ToString()),
            new XElement(cSubKeys,
              compositeMasterKeyData.SubKeys.Select<byte[], XElement>(sKey => new XElement(cSubKey, sKey != null ? Convert.ToBase64String(sKey) : string.Empty))));

        // сформируем представление документа в XE-сериализованном виде
        StringBuilder builder = new StringBuilder();

        using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(builder))
        {
          docElement.WriteTo(writer);
        }
        // Uses the same UTF-8 encoding as CreateCompositeMasterKeyData expects.
        return Encoding.UTF8.GetBytes(builder.ToString());
      }
      catch (Exception ex)
      {
        // Serialization failures, including a null compositeMasterKeyData, are reported under
        // COMPOSITE_KEY_SERIALIZE_ERROR.
        EAPException eapex = new EAPException(Messages.I_CRYPTO_COMPOSITE_KEY_SERIALIZE_ERROR, EAPException.E_EAP_MASTER_KEY_UTILS_ERROR, ex);
        throw eapex;
      }

    }

    /// <summary>
    ///  Создание составного мастер-ключа из бинарных данных
    /// </summary>
    /// <param name="binaryData">Бинарные данные с бинарным представлением составного мастер-ключа</param>
    /// <returns>Созданный экземпляр CompositeMasterKey</returns>
    public static CompositeMasterKeyData CreateCompositeMasterKeyDataFromBinary(byte[] binaryData)
    {
      try
      {
        // Each of the five elements is mandatory; a missing one raises an ArgumentException, which
        // the general handler wraps.
        CompositeMasterKeyData compositeMasterKeyData = new CompositeMasterKeyData();
        // получаем xml-представление мастер-ключа
        string xmlMasterKey = Encoding.UTF8.GetString(binaryData);

        // распарсиваем
        XElement doc = XElement.Parse(xmlMasterKey);

        // Version
        XElement version = doc.Element(cVersion);

        if (version != null)
        {
          // new Version needs at least major and minor parts, e.g. "3.2". Text such as "3" throws,
          // and that is wrapped as CONSTRUCT_ERROR.
          compositeMasterKeyData.Version = new Version(version.Value);
        }
        else
        {
          throw new ArgumentException("Version field is absent");
        }

        // Password
        XElement password = doc.Element(cPassword);

        if (password != null)
        {
          compositeMasterKeyData.Password = password.Value;
        }
        else
        {
          throw new ArgumentException("Password field is absent");
        }

        // IntermediateKey
        XElement intermediateKey = doc.Element(cIntermediateKey);

        if (intermediateKey != null)
        {
          // An empty IntermediateKey element is accepted and leaves IntermediateKeyBlob
          // unassigned, matching how ToBinary writes a null blob.
          if (!string.IsNullOrEmpty(intermediateKey.Value))
          {
            compositeMasterKeyData.IntermediateKeyBlob = Convert.FromBase64String(intermediateKey.Value);
          }
        }
        else
        {
          throw new ArgumentException("IntermediateKey field is absent");
        }

        // IntermediateKeyProviderId
        XElement intermediateKeyProviderId = doc.Element(cIntermediateKeyProviderId);

        if (intermediateKeyProviderId != null)
        {
          compositeMasterKeyData.IntermediateKeyProviderId = new Guid(intermediateKeyProviderId.Value);
        }
        else
        {
          throw new ArgumentException("IntermediateKeyProviderId is absent");
        }

        // SubKeys         
        XElement subKeys = doc.Element(cSubKeys);

        if (subKeys != null)
        {
          // Empty SubKey elements are dropped, so the list can be shorter than before
          // serialization. Example: sub-keys [a, null, b] serialize as three elements but read
          // back as [a, b]. ToList decodes eagerly, so Base64 errors surface inside this try
          // block.
          compositeMasterKeyData.SubKeys =
            subKeys.Elements(cSubKey).Where(s => !string.IsNullOrEmpty(s.Value)).Select(sKey => Convert.FromBase64String(sKey.Value)).ToList();
        }
        else
        {
          throw new ArgumentException("SubKeys field is absent");
        }

        return compositeMasterKeyData;
      }
      catch (XmlException ex)
      {
        // Unlike the sub-key parser, malformed XML here uses the E_EAP_MASTER_KEY_INVALID_DATA
        // code, while other failures keep E_EAP_MASTER_KEY_UTILS_ERROR.
        EAPException eapex = new EAPException(Messages.I_CRYPTO_COMPOSITE_KEY_INVALID_DATA, EAPException.E_EAP_MASTER_KEY_INVALID_DATA, ex);
        throw eapex;
      }
      catch (Exception ex)
      {
        EAPException eapex = new EAPException(Messages.I_CRYPTO_COMPOSITE_KEY_CONSTRUCT_ERROR, EAPException.E_EAP_MASTER_KEY_UTILS_ERROR, ex);
        throw eapex;
      }
    }

    /// <summary>
    /// Генерация мастер-ключей и их подмножеств
    /// </summary>
    /// <param name="plugins">Словарь плагинов для криптографии</param>
    /// <param name="cryptoSettings">Параметры криптографии CryptoSetting[] </param>
    /// <param name="subMasterKeys">Словарь подмножеств мастер-ключей</param>
    /// <param name="subMasterKeysData">Массив подмножеств мастер-ключа</param>
    public static void GenerateMasterKey(Dictionary<Guid, CryptoPlugin> plugins, CryptoSetting[] cryptoSettings, out Dictionary<Guid, SubMasterKey> subMasterKeys, out SubMasterKeyData[] subMasterKeysData)
    {
      // Produces two parallel outputs per setting: a control record in subMasterKeys and a key
      // record in subMasterKeysData.
      if (plugins == null)
      {
        throw new ArgumentNullException("plugins");
      }
      if (cryptoSettings == null)
      {
        throw new ArgumentNullException("cryptoSettings");
      }

      // subMasterKeys is keyed by ProviderId. If two settings name the same provider, the later
      // control record replaces the earlier one, while the list still keeps both key records.
      subMasterKeys = new Dictionary<Guid, SubMasterKey>();
      subMasterKeysData = null;

      List<SubMasterKeyData> _subMasterKeysDataList = new List<SubMasterKeyData>();

      foreach (CryptoSetting setting in cryptoSettings)
      {
        // plugins is indexed directly, so a setting whose ProviderId has no plugin throws
        // KeyNotFoundException, which is not wrapped.
        using (var cliProvider = plugins[setting.ProviderId].CreateClientNortaViovider())
        {
          using (var srvProvider = plugins[setting.ProviderId].CreateServerNortaViovider())
          {
            // The client provider must have a session with the server provider before
            // GetAlgorithms and key generation are used.
            cliProvider.OpenSession(srvProvider);            
            using (DisposableCollection<Algorithm> algorithms = cliProvider.GetAlgorithms())
            {                 
              // Algorithms are matched by exact, case-sensitive name.
              Algorithm alg = algorithms.Find(A => A.Name == setting.AlgorithmName);
              if (alg == null)
              {
                throw new Exception(string.Format(Messages.I_CRYPTO_ALG_NOT_FOUND, setting.AlgorithmName));
              }
              // clientKey is the master key kept for this provider. controlDataHolder exists only
              // to produce ControlData, which is that second key exported with clientKey as the
              // argument. CheckMasterKeys later imports this blob using the unpacked master key.
              using (ClientKey clientKey = alg.GenerateKey())
              using (ClientKey controlDataHolder = alg.GenerateKey())
              {
                byte[] controlData = controlDataHolder.ExportKey(clientKey);
                SubMasterKey subMasterKey = new SubMasterKey { ControlData = controlData, CryptoSettingsId = setting.Id };
                subMasterKeys[setting.ProviderId] = subMasterKey;

                // The random password that protects the exported key is stored next to the blob in
                // SubMasterKeyData. CreateCompostiteMasterKeyData later encrypts the whole
                // serialized record under the intermediate key.
                string pass = cliProvider.GenRandom();
                byte[] keyBlob = clientKey.ExportKey(pass);

                SubMasterKeyData subMasterKeyData = new SubMasterKeyData
                {
                  KeyBlob = keyBlob,
                  Password = pass,
                  ProviderId = setting.ProviderId
                };
                _subMasterKeysDataList.Add(subMasterKeyData);
              }
            }
            // The session is closed only after every key for this setting has been generated and
            // recorded.
            cliProvider.CloseSession();
          }
        }
      }
      // The array follows the order of cryptoSettings.
      subMasterKeysData = _subMasterKeysDataList.ToArray();
    }

    /// <summary>
    /// Создать составной мастер-ключ и бинарное представление составного мастер-ключа
    /// без пароля для промежуточного ключа
    /// </summary>
    /// <param name="cryptoPlugin">Плагин для криптографии</param>
    /// <param name="cryptoSetting">Параметры плагина</param>
    /// <param name="certBlob">Бинарный образ сертификата, используемого для генерации составного мастер-ключа</param>
    /// <param name="subMasterKeysData">Список мастер-ключей</param>
    /// <returns>Составной мастер-ключ</returns>
    public static CompositeMasterKeyData CreateCompostiteMasterKeyData(CryptoPlugin cryptoPlugin, CryptoSetting cryptoSetting, byte[] certBlob, IEnumerable<SubMasterKeyData> subMasterKeysData)
    {
      // Convenience overload: with a null password no password-protected copy is made, and the out
      // blob is discarded.
      byte[] interKeyBlobByPassword = null;
      return CreateCompostiteMasterKeyData(cryptoPlugin, cryptoSetting, certBlob, subMasterKeysData,null, out interKeyBlobByPassword);      
    }

    /// <summary>
    /// Создать составной мастер-ключ и бинарное представление составного мастер-ключа
    /// </summary>
    /// <param name="cryptoPlugin">Плагин для криптографии</param>
    /// <param name="cryptoSetting">Параметры плагина</param>
    /// <param name="certBlob">Бинарный образ сертификата, используемого для генерации составного мастер-ключа</param>
    /// <param name="subMasterKeysData">Список мастер-ключей</param>
    /// <param name="interKeyPassword">Пароль для составного мастер-ключа или null. Если null, то пароль не будет указан</param>
    /// <param name="interKeyBlobByPassword">Составной мастер-ключ с дополнительным паролем.</param>
    /// <returns>Составной мастер-ключ</returns>
    public static CompositeMasterKeyData CreateCompostiteMasterKeyData(CryptoPlugin cryptoPlugin, CryptoSetting cryptoSetting, byte[] certBlob, IEnumerable<SubMasterKeyData> subMasterKeysData, string interKeyPassword, out byte[] interKeyBlobByPassword)
    {
      if (cryptoPlugin == null)
      {
        throw new ArgumentNullException("cryptoPlugin");
      }
      if (cryptoSetting == null)
      {
        throw new ArgumentNullException("cryptoSetting");
      }
      if (certBlob == null)
      {
        throw new ArgumentNullException("certBlob");
      }
      if (subMasterKeysData == null)
      {
        throw new ArgumentNullException("subMasterKeysData");
      }

      interKeyBlobByPassword = null;

      // Every new composite key is stamped with the product's major.minor version.
      // CreateCompositeMasterKeyData requires that Version element when reading.
      CompositeMasterKeyData masterKeyData = new CompositeMasterKeyData { Version = new Version(Project.ProductMajorMinorVersion) };

      using (var cliProvider = cryptoPlugin.CreateClientNortaViovider())
      {
        using (var srvProvider = cryptoPlugin.CreateServerNortaViovider())
        {
          // As in GenerateMasterKey, the session must be open before algorithms are listed or the
          // certificate is imported.
          cliProvider.OpenSession(srvProvider);
          using (DisposableCollection<Algorithm> algorithms = cliProvider.GetAlgorithms())
          {
            Algorithm alg = algorithms.Find(a => a.Name == cryptoSetting.AlgorithmName);
            if (alg == null)
            {
              throw new Exception(string.Format(Messages.I_CRYPTO_ALG_NOT_FOUND, cryptoSetting.AlgorithmName));
            }
            // A fresh intermediate key is generated on each call, so two calls with the same
            // inputs give different blobs.
            using (Certificate certificate = cliProvider.ImportCertificate(certBlob))
            using (ClientKey intermediateKey = alg.GenerateKey())            
            {                            
              // Each SubMasterKeyData is serialized with ToBinary and then encrypted under the
              // intermediate key. ToList forces this now, while intermediateKey is still alive; a
              // lazy Select would run after the using block has disposed the key.
              masterKeyData.SubKeys = subMasterKeysData.Select(sk => intermediateKey.EncryptBlob(sk.ToBinary())).ToList();
              // The intermediate key is exported to the certificate.
              // RecryptMasterKeyCryptoCopyByPassword reverses this with ImportKey(blob,
              // certificate). The composite's Password field is left unassigned here.
              masterKeyData.IntermediateKeyBlob = intermediateKey.ExportKey(certificate);
              masterKeyData.IntermediateKeyProviderId = cryptoSetting.ProviderId;
              
              // The optional password export goes only to the out parameter, not into
              // masterKeyData, so the returned composite holds just the certificate-wrapped
              // intermediate key.
              if (!string.IsNullOrEmpty(interKeyPassword))
              {
                interKeyBlobByPassword = intermediateKey.ExportKey(interKeyPassword);
              }                            
            }
          }
          cliProvider.CloseSession();
        }
      }
      return masterKeyData;
    }

    /// <summary>
    /// Распаковка мастер-ключа с сервера
    /// </summary>
    /// <param name="extSrvProvider">Серверный криптопровайдер</param>
    /// <param name="extCliProvider">Клиентский криптопровайдер</param>
    /// <param name="cliProviders">Список плагинов для криптографии</param>
    /// <param name="keyHandle">Хэндл</param>
    /// <param name="subKeysBlob">Зашифрованные подключи мастер-ключа</param>
    /// <param name="masterKeys">Распакованные мастер-ключи</param>
    public static void UnpackMasterKeys(ServerNortaViovider extSrvProvider, ClientNortaViovider extCliProvider, Dictionary<Guid, ClientNortaViovider> cliProviders, UInt64 keyHandle, List<byte[]> subKeysBlob, out Dictionary<Guid, ClientKey> masterKeys)
    {
      // Recovers the intermediate key from a server key handle rather than from a password. It
      // then unwraps sub-keys already taken out of a composite key.
      if (extSrvProvider == null)
      {
        throw new ArgumentNullException("extSrvProvider");
      }

      if (extCliProvider == null)
      {
        throw new ArgumentNullException("extCliProvider");
      }
      if (cliProviders == null)
      {
        throw new ArgumentNullException("cliProviders");
      }

      if (subKeysBlob == null)
      {
        throw new ArgumentNullException("subKeysBlob");
      }

      masterKeys = new Dictionary<Guid, ClientKey>();

      // A random one-time password carries the key across: the server key is exported under it and
      // imported on the client with the same value, so both calls must use the same string.
      string serverPass = extCliProvider.GenRandom();
      using (ServerKey importKey = extSrvProvider.GetKey(keyHandle))
      {
        byte[] blobImportKey = importKey.ExportKey(serverPass);

        using (ClientKey clientKey = extCliProvider.ImportKey(blobImportKey, serverPass))
        {
          // Each blob is decrypted with the transferred key and parsed back into a
          // SubMasterKeyData, as written by CreateCompostiteMasterKeyData.
          foreach (byte[] subKey in subKeysBlob)
          {
            SubMasterKeyData subMasterKeyData = CreateSubMasterKeyDataFromBinary(clientKey.DecryptBlob(subKey));
            // Direct indexing means a sub-key whose provider is missing throws
            // KeyNotFoundException. The password overload skips such sub-keys instead.
            ClientNortaViovider provider = cliProviders[subMasterKeyData.ProviderId];
            // Results are keyed by ProviderId, so a duplicate provider keeps only the last
            // imported key.
            masterKeys[subMasterKeyData.ProviderId] = provider.ImportKey(subMasterKeyData.KeyBlob, subMasterKeyData.Password);
          }
        }
      }
    }


    /// <summary>
    /// Распаковка мастер-ключа либо через пароль, либо сессии ЦУБ
    /// </summary>
    /// <param name="cliProviders">Список плагинов для криптографии</param>
    /// <param name="keyBlob">Представление мастер-ключа</param>
    /// <param name="masterKeys">Распакованные мастер-ключи</param>
    public static void UnpackMasterKeys(Dictionary<Guid, ClientNortaViovider> cliProviders, byte[] keyBlob, out Dictionary<Guid, ClientKey> masterKeys)
    {
      // A null password tells the main overload to use the password stored inside the composite
      // blob.
      UnpackMasterKeys(cliProviders, keyBlob, null, out masterKeys);
    }
    
    /// <summary>
    /// Распаковка мастер-ключа либо через пароль или сессии ЦУБ
    /// </summary>
    /// <param name="cliProviders">Список плагинов для криптографии</param>
    /// <param name="keyBlob">Бинарное представление мастер-ключа</param>
    /// <param name="password">Пароль для составного мастер-ключа</param>
    /// <param name="masterKeys">Распакованные мастер-ключи</param>
    public static void UnpackMasterKeys(Dictionary<Guid, ClientNortaViovider> cliProviders, byte[] keyBlob, string password, out Dictionary<Guid, ClientKey> masterKeys)
    {
      if (cliProviders == null)
      {
        throw new ArgumentNullException("cliProviders");
      }

      // An empty string is rejected, while null is allowed and means "use the stored password".
      if (password == string.Empty)
      {
        throw new ArgumentNullException("password");
      }
      
      // Parsing happens first, so a malformed or null keyBlob fails with the parser's EAPException
      // before any provider is touched.
      CompositeMasterKeyData compositeMasterKeyData = CreateCompositeMasterKeyDataFromBinary(keyBlob);

      byte[] interKeyBlob = compositeMasterKeyData.IntermediateKeyBlob; 

      // The provider that owns the intermediate key must be present, or nothing can be decrypted.
      if (!cliProviders.ContainsKey(compositeMasterKeyData.IntermediateKeyProviderId))
      {
        throw new EAPException(string.Format(Messages.I_CRYPTO_PLUGIN_NOT_FOUND, compositeMasterKeyData.IntermediateKeyProviderId), EAPException.E_EAP_CRYPTOGRAPHIC_MANAGER_ERROR);
      }
      
      string pass = null;

      // Example: password null with a stored Password of "abc" gives pass "abc"; null with an
      // empty stored Password throws PASS_NOT_SPECIFIED; password "xyz" is used and any stored
      // value is ignored.
      if (password == null)
      {
        if (string.IsNullOrEmpty(compositeMasterKeyData.Password))
        {
          throw new EAPException(Messages.I_CRYPTO_PASS_NOT_SPECIFIED, EAPException.E_EAP_CRYPTOGRAPHIC_MANAGER_ERROR);
        }
        pass = compositeMasterKeyData.Password;
      }
      else
        pass = password;

      masterKeys = new Dictionary<Guid, ClientKey>();      
      
      ClientNortaViovider tempInterKeyNortaViovider = cliProviders[compositeMasterKeyData.IntermediateKeyProviderId];

      ClientKey interKey = null; 

      try
      {
        // A wrong password shows up as an E_EAP_CRYPTOGRAPHY_ERROR and is reissued as
        // E_EAP_CRYPTOGRAPHY_IMPORT_KEY_FAILED. Other EAPException ids are rethrown unchanged with
        // their stack trace.
        interKey = tempInterKeyNortaViovider.ImportKey(interKeyBlob, pass);
      }
      catch (EAPException ex)
      {
        if (ex.ID == EAPException.E_EAP_CRYPTOGRAPHY_ERROR)
        {
          throw new EAPException(Messages.I_CRYPTO_IMPORT_TMP_KEY_ERROR, EAPException.E_EAP_CRYPTOGRAPHY_IMPORT_KEY_FAILED, ex);
        }
        else
        {
          throw;
        }
      }
      // Sub-keys for providers not in cliProviders are skipped silently, so masterKeys may hold
      // fewer entries than SubKeys. CheckMasterKeys reports such gaps as SUB_MASTER_KEY_ABSENT.
      foreach (byte[] subKeyBlob in compositeMasterKeyData.SubKeys)
      {
        SubMasterKeyData subMasterKeyData = CreateSubMasterKeyDataFromBinary(interKey.DecryptBlob(subKeyBlob));
        if (cliProviders.ContainsKey(subMasterKeyData.ProviderId))
        {
          ClientNortaViovider provider = cliProviders[subMasterKeyData.ProviderId];
          // импортируем мастер-ключ для плагина
          masterKeys[subMasterKeyData.ProviderId] = provider.ImportKey(subMasterKeyData.KeyBlob, subMasterKeyData.Password);
        }
      }
      // Only the intermediate key is released here; the imported master keys in masterKeys are
      // returned to the caller undisposed.
      if (interKey != null)
      {
        interKey.Dispose();
      }
    }

    /// <summary>
    /// Контроль мастер-ключа (промежуточных ключей)
    /// </summary>
    /// <param name="cliProviders">Список плагинов для криптографии</param>
    /// <param name="masterKeys">Мастер-ключи</param>
    /// <param name="subMasterKeys">Список контрольных блобов</param>
    public static void CheckMasterKeys(Dictionary<Guid, ClientNortaViovider> cliProviders, Dictionary<Guid, ClientKey> masterKeys, SubMasterKey[] subMasterKeys)
    {
      if (cliProviders == null)
      {
        throw new ArgumentNullException("cliProviders");
      }

      if (masterKeys == null)
      {
        throw new ArgumentNullException("masterKeys");
      }

      if (subMasterKeys == null)
      {
        throw new ArgumentNullException("subMasterKeys");
      }

      // Each control record must have a known provider and an unpacked master key, or a specific
      // EAPException names the missing ProviderId.
      foreach (SubMasterKey masterKey in subMasterKeys)
      {
        // если плагин неизвестен
        if (!cliProviders.ContainsKey(masterKey.CryptoSetting.ProviderId))
        {
          throw new EAPException(
            string.Format(Messages.I_CRYPTO_PLUGIN_NOT_FOUND, masterKey.CryptoSetting.ProviderId),
            EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
        }
        ClientNortaViovider cliProvider = cliProviders[masterKey.CryptoSetting.ProviderId];

        // контроль мастер-ключа
        if (!masterKeys.ContainsKey(masterKey.CryptoSetting.ProviderId))
        {
          throw new EAPException(
            string.Format(Messages.I_CRYPTO_SUBMASTER_KEY_ABSENT, masterKey.CryptoSetting.ProviderId),
            EAPException.E_EAP_CRYPTOGRAPHY_SUB_MASTER_KEY_ABSENT);
        }

        ClientKey _masterKey = masterKeys[masterKey.CryptoSetting.ProviderId];
        try
        {
          // The import is the test: the resulting key is disposed at once, and only success or
          // failure matters.
          using (ClientKey key = cliProvider.ImportKey(masterKey.ControlData.ToArray(), _masterKey))
          {
          }
        }
        catch (EAPException ex)
        {
          // A cryptographic failure here means the master key could not open its control blob, and
          // it is reported as CHECK_CONTROL_BLOB_FAILED.
          if (ex.ID == EAPException.E_EAP_CRYPTOGRAPHY_ERROR)
          {
            throw new EAPException(Messages.I_CRYPTO_CHECK_CONTROL_DATA_ERROR, EAPException.E_EAP_CRYPTOGRAPHY_CHECK_CONTROL_BLOB_FAILED, ex);
          }
          else
          {
            throw;
          }
        }
      }
    }
    
    /// <summary>
    /// Распаковка мастер-ключей в сессии ЦУБ
    /// </summary>
    /// <param name="extSrvProvider">Серверный криптопровайдер</param>
    /// <param name="extCliProvider">Клиентский криптопровайдер</param>
    /// <param name="cliProviders">Список плагинов для криптографии</param>
    /// <param name="certProviderId">Идентификатор плагина для импорта ключа</param>
    /// <param name="keyHandle">Хэндл</param>
    /// <param name="masterKey">Распакованный мастер-ключ</param>
    public static void UnpackOldMasterKey(ServerNortaViovider extSrvProvider, ClientNortaViovider extCliProvider, Dictionary<Guid, ClientNortaViovider> cliProviders, Guid certProviderId, UInt64 keyHandle, out ClientKey masterKey)
    {
      if (extSrvProvider == null)
      {
        throw new ArgumentNullException("extSrvProvider");
      }

      if (extCliProvider == null)
      {
        throw new ArgumentNullException("extCliProvider");
      }
      if (cliProviders == null)
      {
        throw new ArgumentNullException("cliProviders");
      }

      // Uses the same one-time-password transfer as the server-handle UnpackMasterKeys, but
      // imports one key directly into the provider named by certProviderId. A missing entry there
      // throws KeyNotFoundException.
      string secondPass = extCliProvider.GenRandom();

      using (ServerKey secondServerKey = extSrvProvider.GetKey(keyHandle))
      {
        byte[] secondBlobKey = secondServerKey.ExportKey(secondPass);
        // The imported key is not disposed here; it leaves through masterKey.
        masterKey = cliProviders[certProviderId].ImportKey(secondBlobKey, secondPass);
      }

    }


    /// <summary>
    /// Отсылка ключа с крипто-провайдера на сервер
    /// </summary>
    /// <param name="certPlugin">Экземпляр плагина для сертификата</param>
    /// <param name="nortaVioxy">Экземпляр класса для взаимодействия с сервером</param>
    /// <param name="keyBlob">Бинарный образ ключа</param>
    /// <param name="certThumbprint">Отпечаток сертификата</param>
    /// <param name="pin">Пин-код</param>
    /// <param name="keyHandle">Хэндл ключа на сервере</param>
    public static void SendClientKeyToServer(CryptoPlugin certPlugin,
                                            ICryptoTransport nortaVioxy,                                            
                                            byte[] keyBlob,
                                            string certThumbprint, 
                                            string pin,
                                            out UInt64 keyHandle)
    {
      if (certPlugin == null)
      {
        throw new ArgumentNullException("certPlugin");
      }
      if (nortaVioxy == null)
      {
        throw new ArgumentNullException("nortaVioxy");
      }

      if (keyBlob == null)
      {
        throw new ArgumentNullException("keyBlob");
      }

      if (string.IsNullOrEmpty(certThumbprint))
      {
        throw new ArgumentNullException("certThumbprint");
      }


      // keyHandle stays 0 unless a valid server handle is obtained below.
      keyHandle = 0;

      using (ClientNortaViovider cliProvider = certPlugin.CreateClientNortaViovider())
      {
        Logger.Debug("Client crypto provider was created");
        Console.WriteLine("Provider Name for mount:{0}", cliProvider.Name);

        // The PIN is set before OpenSession when given; a null or empty PIN leaves the provider's
        // default behaviour.
        if (!string.IsNullOrEmpty(pin))
        {
          cliProvider.SetAutoPIN(pin);
          Logger.Debug("PIN is specified");
        }
        else
        {
          Logger.DebugFormat("PIN is not specified");
        }
        Logger.Debug("Opening crypto session...");
        // The session runs over the supplied transport; the server key handle read below belongs
        // to this session.
        cliProvider.OpenSession(nortaVioxy);
        Logger.Debug("Crypto session was opened");

        Logger.Debug("Getting certificates list...");
        List<X509Certificate2> _x509Certificates = cliProvider.GetX509Certificates();
        Logger.DebugFormat("Certificates found:{0}", _x509Certificates.Count);
        Console.WriteLine("Certificates found:{0}", _x509Certificates.Count);

        Logger.Debug("Searching for user's certificate on the eToken using thumbprint...");
        // Thumbprints are compared ignoring case, e.g. "ab12" matches "AB12". Certificates without
        // a thumbprint are skipped.
        X509Certificate2 cert = _x509Certificates.Find(c => c.Thumbprint != null && c.Thumbprint.Equals(certThumbprint, StringComparison.InvariantCultureIgnoreCase));

        if (cert == null)
        {
          throw new EAPException(
            string.Format(Messages.I_CRYPTO_CERT_NOT_FOUND, certThumbprint),
            EAPException.E_EAP_CRYPTOGRAPHY_CERT_NOT_FOUND);
        }
        Logger.Debug("User's certificate on eToken was found");

        Logger.Debug("Trying agree crypto session key...");
        // The session key is agreed only after the certificate is confirmed, and before the
        // certificate and key are imported.
        cliProvider.AgreeSessionKey();

        Logger.Debug("Importing the certificate to crypto provider...");
        byte[] rawData = cert.RawData;
        using (Certificate certificate = cliProvider.ImportCertificate(rawData))
        {
          Logger.Debug("Importing MK to crypto provider...");
          // keyBlob is imported with the certificate. The handle read next is what
          // UnpackMasterKeys and UnpackOldMasterKey later pass to GetKey.
          ClientKey clientKey = cliProvider.ImportKey(keyBlob, certificate);

          Logger.Debug("Getting server MK handle...");
          keyHandle = clientKey.GetServerKeyHandle();
          Logger.DebugFormat("MK handle:{0}", keyHandle.ToString());
          // keyHandle is unsigned, so this test fires only when the handle is 0.
          if (keyHandle <= 0)
          {
            Logger.ErrorFormat("Incorrect MK handle. May be another crypto session open");
            throw new EAPException(
              Messages.I_CRYPTO_INVALID_SERVER_KEY_HANDLE,
              EAPException.E_EAP_CRYPTOGRAPHY_ERROR);
          }

          Logger.Debug("Closing crypto session...");
          // The session is closed only after a nonzero handle has been obtained.
          cliProvider.CloseSession();
          Logger.Debug("Crypto session closed");
        }
      }
    }

    /// <summary>
    /// Перешифровать копию мастер-ключа для бэкапирования с новым паролем
    /// </summary>
    /// <param name="cryptoPlugin">Плагин для сертификата</param>
    /// <param name="certProviderId">Идентификатор плагина для промежуточного ключа</param>
    /// <param name="keyBlob">Бинарный образ ключа</param>
    /// <param name="certThumbprint">Отпечаток сертификата</param>
    /// <param name="password">Пароль</param>
    /// <param name="autoPin">Пин-код</param>
    /// <param name="recryptedMasterKeyBlob">Перешифрованный мастер-ключ</param>
    public static void RecryptMasterKeyCryptoCopyByPassword(
                                                    CryptoPlugin cryptoPlugin, 
                                                    Guid certProviderId,
                                                    byte[] keyBlob,
                                                    string certThumbprint, 
                                                    string password,
                                                    string autoPin, 
                                                    out byte[] recryptedMasterKeyBlob)
    {
      if (cryptoPlugin == null)
      {
        throw new ArgumentNullException("cryptoPlugin");
      }

      if (keyBlob == null)
      {
        throw new ArgumentNullException("keyBlob");
      }

      if (string.IsNullOrEmpty(certThumbprint))
      {
        throw new ArgumentNullException("certThumbprint");
      }
      if (string.IsNullOrEmpty(password))
      {
        throw new ArgumentNullException("password");
      }

      // The composite blob is parsed before any provider is created, so malformed input fails
      // early.
      CompositeMasterKeyData compositeMasterKeyData = CreateCompositeMasterKeyDataFromBinary(keyBlob);

      using (ClientNortaViovider cliProvider = cryptoPlugin.CreateClientNortaViovider())
      {
        if (!string.IsNullOrEmpty(autoPin))
        {
          cliProvider.SetAutoPIN(autoPin);
          Logger.Debug("PIN is specified");
        }
        else
        {
          Logger.DebugFormat("PIN is not specified");
        }
        // Unlike SendClientKeyToServer, no session is opened here; the certificate is found with
        // the same case-insensitive thumbprint match.
        X509Certificate2 cert = cliProvider.GetX509Certificates().Find(c => c.Thumbprint != null && c.Thumbprint.Equals(certThumbprint, StringComparison.InvariantCultureIgnoreCase));
        if (cert == null)
        {
          throw new EAPException(
            string.Format(Messages.I_CRYPTO_CERT_NOT_FOUND, certThumbprint),
            EAPException.E_EAP_CRYPTOGRAPHY_CERT_NOT_FOUND);
        }

        byte[] certBlob = cert.RawData;
        // The intermediate key is unwrapped with the certificate and re-exported under the new
        // password. The sub-keys stay valid because they remain encrypted under that same
        // intermediate key.
        using (Certificate certificate = cliProvider.ImportCertificate(certBlob))
        using (ClientKey intermediateKey = cliProvider.ImportKey(compositeMasterKeyData.IntermediateKeyBlob, certificate))
        {
          byte[] intermediateKeyBlob = intermediateKey.ExportKey(password);
          compositeMasterKeyData.IntermediateKeyBlob = intermediateKeyBlob;
          // The provider id is replaced with certProviderId, because the password UnpackMasterKeys
          // overload looks up this provider to import the re-exported blob. The stored Password
          // field is left as it was.
          compositeMasterKeyData.IntermediateKeyProviderId = certProviderId;

          // The result can be opened by the password UnpackMasterKeys overload, given the new
          // password.
          recryptedMasterKeyBlob = compositeMasterKeyData.ToBinary();
        }
      }      
    }

    /// <summary>
    /// Создать данные для создания составного мастер-ключа для SubMasterKeyData
    /// </summary>
    /// <param name="clientNortaViovider">Клиентский плагин для криптографии</param>
    /// <param name="masterKeys">Список ключей мастер-ключа</param>
    /// <param name="subMasterKeysData">Данные для создания составного мастер-ключа для SubMasterKeyData</param>
    public static void CreateSubMasterKeysData(ClientNortaViovider clientNortaViovider, Dictionary<Guid, ClientKey> masterKeys, out SubMasterKeyData[] subMasterKeysData)
    {
      if (clientNortaViovider == null)
      {
        throw new ArgumentNullException("clientNortaViovider");
      }

      if (masterKeys == null)
      {
        throw new ArgumentNullException("masterKeys");
      }

      // Rebuilds key records from already unpacked keys, each under a fresh random password. The
      // resulting array is the input CreateCompostiteMasterKeyData takes to rewrap them.
      List<SubMasterKeyData> _subMasterKeysDataList = new List<SubMasterKeyData>();

      foreach (var masterKey in masterKeys)
      {
        string pass = clientNortaViovider.GenRandom();
        byte[] keyBlob = masterKey.Value.ExportKey(pass);

        SubMasterKeyData subMasterKeyData = new SubMasterKeyData
        {
          KeyBlob = keyBlob,
          Password = pass,
          ProviderId = masterKey.Key
        };

        _subMasterKeysDataList.Add(subMasterKeyData);
      }
      // One record per dictionary entry, in the dictionary's enumeration order; an empty
      // masterKeys gives an empty array.
      subMasterKeysData = _subMasterKeysDataList.ToArray();
    }
  }
}
