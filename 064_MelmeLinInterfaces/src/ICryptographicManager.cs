using MelmeLin.Admin.Interfaces.Crypto;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Common;
using System;
using System.Collections.Generic;

namespace MelmeLin.Interfaces
{
  /// <summary>
  /// Service definition for a cryptographic processing.
  /// </summary>
  public interface ICryptographicManager
  {
    #region Export API
    /// <summary>
    /// Retrives information about supported cryptographic plugins and their settings.
    /// </summary>
    /// <returns>A set of cryptographic plugins information records</returns>
    CryptoPluginInfo[] GetCryptoPluginsInfo();
    #endregion

    #region Managing master key API
    /// <summary>
    /// Returns status of a first cryptographic storage initialization.
    /// </summary>
    CryptoStorageStatusType CryptoStorageStatus { get; }

    /// <summary>
    /// Initializes global cryptographic storage using specified smart card.
    /// </summary>
    /// <param name="Handle">
    /// A handle to a smart card service.
    /// </param>
    void MountGlobalCryptoStorage(UInt64 Handle);

    /// <summary>
    /// Release all cryptographic plugins.
    /// </summary>
    void UnMountCryptoStorage();

    /// <summary>
    /// Invokes a method of a master key cryptographic plugin 
    /// to operate with a protected object.
    /// </summary>
    /// <param name="MethodId">A method identifier</param>
    /// <param name="DataIn">An input data</param>
    /// <param name="DataOut">An output data</param>
    /// <returns>An HRESULT value</returns>
    int Invoke(int MethodId, byte[] DataIn, out byte[] DataOut);

    /// <summary>
    /// Prepares mounting of the global storage from an operator certificate and the sub-key blobs
    /// of the given master key; the crypto settings supply the plugins the sub-keys are bound to.
    /// </summary>
    void PreMountAction(byte[] CertBlob, int MasterKeyId, Guid certProviderId, List<byte[]> subKeysBlob, CompositeMasterKeyData masterKeyData, CryptoSetting[] masterKeyCryptoSettings);

    /// <summary>
    /// Mounts the second storage used while a master key is being changed, alongside the global
    /// one, so data can be read with the old key and written with the new.
    /// </summary>
    void MountChangeCryptoStorage(UInt64 Handle);

    /// <summary>
    /// Status of the change storage, reported separately from CryptoStorageStatus so the two mounts
    /// can be checked independently.
    /// </summary>
    CryptoStorageStatusType ChangeCryptoStorageStatus { get; }

    /// <summary>
    /// Produces a new master key split into sub-keys, one per supplied crypto setting; the key
    /// records and their data come back as paired out arrays.
    /// </summary>
    void GenerateMasterKey(CryptoSetting[] cryptoSettings, out SubMasterKey[] subMasterKeys, out SubMasterKeyData[] subMasterKeysData);

    /// <summary>
    /// Create an operator cryptographic copy of master key.
    /// </summary>
    /// <param name="CertBlob">A certificate blob containing public key information</param>
    /// <param name="certProviderId">A certificate provider identifier</param>
    /// <param name="cryptoSetting">Current or new master key cryptographic plugin setting</param>
    /// <param name="subMasterKeysData">Current or new sub-master keys data</param>
    /// <param name="KeyBlob">Operator cryptographic copy of master key</param>
    void GenerateMasterKeyCryptoCopy(byte[] CertBlob, Guid certProviderId, CryptoSetting cryptoSetting, SubMasterKeyData[] subMasterKeysData, out byte[] KeyBlob);

    /// <summary>
    /// Creates an operator cryptographic copy of current master key to encrypt and export
    /// service state and configuration objects (operators, applications, etc.).
    /// </summary>
    /// <param name="CertBlob">A certificate blob containing public key information</param>
    /// <param name="certProviderId">A certificate provider identifier</param>
    /// <param name="cryptoSetting">A current master key cryptographic plugin setting</param>
    /// <param name="MasterKeyId">A current master key identifier</param>
    /// <param name="KeyBlob">An authentication cryptographic copy of master key</param>
    void GenerateMasterKeyCryptoCopy(byte[] CertBlob, System.Guid certProviderId, CryptoSetting cryptoSetting, int MasterKeyId, out byte[] KeyBlob);

    /// <summary>
    /// Re-encrypts a data object protected by current master key with a new master key settings.
    /// </summary>
    /// <param name="oldData">Encrypted old data object</param>
    /// <param name="oldCryptoSetting">Current master key cryptographic facility setting</param>
    /// <param name="newCryptoSetting">New master key cryptographic facility setting</param>
    /// <param name="newData">Re-encrypted data object</param>
    void RecryptDataByMasterKey(byte[] oldData, CryptoSetting oldCryptoSetting, CryptoSetting newCryptoSetting, out byte[] newData);

    /// <summary>
    /// Returns a certificate key validator, associated with a specified certificate provider.
    /// </summary>
    /// <param name="providerId">A certificate key validator identifier</param>
    /// <returns>A certificate key validator, associated with a specified certificate provider</returns>
    ICertificateKeyValidator GetKeyValidator(Guid providerId);

    /// <summary>
    /// Encrypt operator master key crypto copy with master key to export it.
    /// </summary>
    /// <param name="KeyBlob">master key crypto copy</param>
    /// <param name="KeyPluginId">operator crypto setting guid</param>
    byte[] ExportKeyData(byte[] KeyBlob, Guid KeyPluginId);

    /// <summary>
    /// Create crypto copy of new master key and export it garanted with old master key.
    /// </summary>
    /// <param name="NewKeyBlob">crypto copy of new master key</param>
    /// <param name="NewKeyPluginId">operator cryoto setting guid</param>
    /// <param name="OldKeyBlob">old master key</param>
    /// <param name="OldKeyPluginId">old master key crypto setting guid</param>
    byte[] ExportKeysData(byte[] NewKeyBlob, Guid NewKeyPluginId, byte[] OldKeyBlob, Guid OldKeyPluginId);

    /// <summary>
    /// Counterpart of PreMountAction for the change storage; the format flag tells how the old
    /// master key blob is laid out.
    /// </summary>
    void PreMountActionForChangeCryptoStorage(byte[] certBlob, int masterKeyId, Guid certProviderId, bool isOldMasterKeyFormat, List<byte[]> subKeysBlob, CryptoSetting[] masterKeyCryptoSettings);

    /// <summary>
    /// Loads the newly generated sub-keys into the change storage before data is re-encrypted with
    /// them.
    /// </summary>
    void LoadNewMasterKeysToChangeCryptoStorage(SubMasterKeyData[] subMasterKeysData);

    /// <summary>
    /// Releases only the change storage; the global storage stays mounted.
    /// </summary>
    void UnMountChangeCryptoStorage();

    /// <summary>
    /// Resolves which certificate provider handles the given certificate body.
    /// </summary>
    Guid GetCertificateProviderId(byte[] certificateBody);

    /// <summary>
    /// Imports an operator crypto copy of a master key protected by a password and returns the
    /// resulting key blob for the new provider.
    /// </summary>
    byte[] ImportMasterKey(byte[] KeyBlob, System.String Password, byte[] CertBlob, MasterKey MasterKey, SubMasterKey[] SubMasterKeys, Guid newProviderId, CryptoSetting[] masterKeyCryptoSettings);
    /// <summary>
    /// Loads the cryptographic plugins named by the master key settings, ahead of any mount that
    /// relies on them.
    /// </summary>
    void InitializeCryptoPlugins(CryptoSetting[] masterKeySettings);
    /// <summary>
    /// Releases the global storage mounted by MountGlobalCryptoStorage.
    /// </summary>
    void UnmountGlobalCryptoStorage();
    /// <summary>
    /// Mounts storage from sub-keys already held locally, without a smart card handle.
    /// </summary>
    void MountLocalCryptoStorage(int masterKeyId, SubMasterKey[] subMasterKeys, CryptoSetting[] masterKeyCryptoSettings);
    /// <summary>
    /// Raised when the global storage is mounted, unmounted or replaced, so that subscribers can
    /// drop state bound to the previous key.
    /// </summary>
    event Action OnGlobalCryptoStorageChanged;

    /// <summary>
    /// Sets the table and password the storage uses before it is mounted.
    /// </summary>
    void SetCryptoStorageParams(string tableName, string masterKeyPassword);
    /// <summary>
    /// Encrypts and decrypts with the mounted master key; the same crypto setting must be passed in
    /// both directions.
    /// </summary>
    byte[] EncryptDataByMasterKey(CryptoSetting cryptoSetting, byte[] plainBytes);
    byte[] DecryptDataByMasterKey(CryptoSetting cryptoSetting, byte[] cipherBytes);
    /// <summary>
    /// The password form takes a setting only on encryption, so the cipher data must carry what
    /// decryption needs.
    /// </summary>
    byte[] EncryptDataByPassword(CryptoSetting cryptoSetting, string password, byte[] plainBytes);
    byte[] DecryptDataByPassword(string password, byte[] cipherBytes);
  }
  #endregion
}
