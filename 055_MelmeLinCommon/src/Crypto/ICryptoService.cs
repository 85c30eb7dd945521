/*
 * Defines crypto operations on a physical token. They enumerate certificates, key pairs and
 * containers, generate keys, build certificate requests and write issued certificates. They also
 * back up and import keys through PKCS#12 and password-protected blobs, sign data and protect
 * SecurLogon passwords. OnAuthRequired gives a subscriber the reader name, session, applet ID and
 * authenticator, and expects an IAuthResult back. ICryptoService2 adds algorithm-aware key
 * generation and returns the current-user and local-machine stores as IPhysicalToken.
 */
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Tokens.Authentication;

namespace MelmeLin.Common.Crypto
{
  public interface ICryptoService
  {
    event AuthDelegate OnAuthRequired;

    ITokenCertificate[] EnumerateCertificates(IPhysicalToken token);
    ITokenCertificate[] EnumerateCertificates(IPhysicalToken token, string providerName);
    ITokenCertificate[] EnumerateCertificates(IPhysicalToken token, ITokenKeyPair keyPair);

    NortaViovider[] GetNortaVioviders();

    ITokenKeyPair GenerateKeyPair(IPhysicalToken token, string providerName, KeySpecs keySpec, int keySize, string containerName);
    /// <summary>
    /// Like GenerateKeyPair, but it also returns the key pair through exportedKeyPair, with a
    /// backupPassword supplied for it.
    /// </summary>
    ITokenKeyPair GenerateKeyPairWithExport(IPhysicalToken token, string providerName, KeySpecs keySpec, int keySize, string containerName,
      string backupPassword, out byte[] exportedKeyPair);

    ITokenKeyPair[] EnumerateKeyPairs(IPhysicalToken token);
    ITokenKeyPair[] EnumerateKeyPairs(IPhysicalToken token, ITokenContainer container);
    ITokenContainer[] EnumerateContainers(IPhysicalToken token, NortaViovider nortaViovider);

    string CreateCertRequest(IPhysicalToken token, string providerName, string containerName, KeySpecs keySpec, string keyId, string subject,
      CertificateExtension[] extentions);
    /// <summary>
    /// Takes the same provider, container, key spec and key ID parameters as CreateCertRequest. It
    /// also takes a flag to mark the container as default and the certificate response as a string.
    /// </summary>
    ITokenCertificate SetCertificate(IPhysicalToken token, string providerName, string containerName, KeySpecs keySpec, string keyId,
      bool setDefaultContainer, string certResponse);
    ITokenCertificate ImportCertificateBackup(IPhysicalToken token, KeySpecs keySpec, byte[] keysBackup, byte[] certBody, string providerName,
      string containerName, string password, bool setDefaultContainer);

    void DeleteContainer(IPhysicalToken token, ITokenContainer container);
    void DeleteCertificate(IPhysicalToken token, ITokenCertificate certificate);
    void DeleteKeyPair(IPhysicalToken token, ITokenKeyPair keyPair);
    void ClearTokenContent(IPhysicalToken token);

    byte[] CreateSelfsignedCertificate(string subject, CertificateExtension[] extentions);
    /// <summary>
    /// extentions is optional and defaults to null.
    /// </summary>
    byte[] CreateAuthenticator(IPhysicalToken token, string providerName, CertificateExtension[] extentions = null);
    StsRandomClientResponse CreateStsClientResponse(IPhysicalToken token, StsGetRandomResult randomResult);
    CertificateExtension[] GetCertificateExtensions(byte[] certBlob);

    byte[] ExportCertificateBackup(byte[] keysBackup, byte[] certBody, KeySpecs keySpec, string providerName, string containerName,
      string backupPassword, string exportPassword);
    ITokenCertificate GetCertificateFromPkcs12Container(byte[] pkcs12Container, string containerPassword);
    byte[] ExportKeysBackupFromPkcs12Container(byte[] pkcs12Container, string containerPassword, string backupPassword);
    byte[] GetRandomData(string providerName, int size);
    void ImportPkcs12Container(IPhysicalToken token, byte[] pkcs12Container, string providerName, string containerName, string password,
      bool setDefaultContainer);

    StsAuthenticatorInfo GetAuthenticatorInfo(IPhysicalToken token);
    byte[] SignData(IPhysicalToken token, ITokenCertificate certificate, byte[] data, SignCryptographicObject signCryptographicObject);

    /// <summary>
    /// The encrypt method returns a byte array and the decrypt method takes one, and each also
    /// takes a sid.
    /// </summary>
    byte[] EncryptSecurLogonProfilePassword(string sid, string password);
    string DecryptSecurLogonProfilePassword(string sid, byte[] passwordData);

    byte[] GetCertificateBackupFromArchivedKey(CertificateInfo[] keyRecoveryCertificates, byte[] archivedKeyBlob, string targetCertificateThumbprint,
      string backupPassword);

    void ChangeContainerPin(IPhysicalToken token, ITokenContainer container, string currentPin, string newPin);
  }

  /// <summary>
  /// Extends ICryptoService with overloads that take an AlgTypes value and return ITokenKeyPair2,
  /// which exposes the algorithm.
  /// </summary>
  public interface ICryptoService2 : ICryptoService
  {
    /// <summary>
    /// Differs from the base GenerateKeyPair by the required algType; isDsPinRequired defaults to
    /// false.
    /// </summary>
    ITokenKeyPair2 GenerateKeyPair(IPhysicalToken token, string providerName, KeySpecs keySpec, int keySize, string containerName, AlgTypes algType,
      bool isDsPinRequired = false);
    /// <summary>
    /// Here algType follows the out parameter and has no default, so every call must supply it.
    /// </summary>
    ITokenKeyPair2 GenerateKeyPairWithExport(IPhysicalToken token, string providerName, KeySpecs keySpec, int keySize, string containerName,
      string backupPassword, out byte[] exportedKeyPair, AlgTypes algType);

    /// <summary>
    /// orignalTokenId defaults to true.
    /// </summary>
    IPhysicalToken GetCurrentUserStore(bool orignalTokenId = true);
    IPhysicalToken GetLocalMachineStore();
  }
}
