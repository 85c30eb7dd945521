/*
 * Main token service contract. It lists connected tokens, models, supported applets and
 * fingerprint readers, and it initializes applets. It opens plain, user, admin and challenge-based
 * sessions, changes PINs and enrolls fingerprints. It also manages files, data objects and
 * SecurLogon profiles on a token. Most operations take a token ID and applet ID or an opened
 * ITokenSession, while the directory and file methods take a serial. OnAuthRequired uses the same
 * AuthDelegate as ICryptoService.
 */
using MelmeLin.Common.Bio;
using MelmeLin.Common.Crypto;
using System;

namespace MelmeLin.Common.Tokens
{
  public interface ITokenService
  {
    ITemplateBuilder TemplateBuilder { get; }
    event AuthDelegate OnAuthRequired;

    IFingerPrintReader[] EnumerateFingerPrintReaders();

    /// <summary>
    /// includeUnknownModels defaults to false.
    /// </summary>
    IPhysicalToken[] GetConnectedTokens(bool includeUnknownModels = false);
    IAppletType[] GetSupportedApplets();
    ITokenModel[] GetTokenModels();

    void InitApplet(string tokenId, string appletId, IAppletInitParam[] initParams);
    /// <summary>
    /// Reports progress through an Action&lt;bool, string&gt; callback and returns nothing.
    /// </summary>
    void InitAppletAsync(string tokenId, string appletId, IAppletInitParam[] initParams, Action<bool, string> progressCallback);

    bool IsTokenLocked(string tokenId, string appletId);

    ITokenSession OpenSession(string tokenId, string appletId);
    /// <summary>
    /// Takes an existing session plus the user PIN.
    /// </summary>
    ITokenSession OpenUserSession(ITokenSession session, string userPin);
    ITokenSession OpenUserSession(string tokenId, string appletId, string userPin);
    ITokenSession OpenAdminSession(string tokenId, string appletId, string adminPin);
    /// <summary>
    /// Takes an OnResponse callback instead of an admin PIN; GenerateResponse below takes a
    /// challenge, an admin PIN and an applet ID and returns a string.
    /// </summary>
    ITokenSession OpenAdminSessionCR(string tokenId, string appletId, OnResponse GetResponse);

    void ChangeUserPin(ITokenSession session, string newUserPin);
    string GenerateResponse(string challenge, string adminPin, string appletId);

    void EnrollFingerprints(ITokenSession session, IEnrollTemplate[] templates);

    ITokenApplet[] GetTokenApplets(ITokenSession session);

    ITokenFile[] EnumerateFiles(IPhysicalToken token);
    /// <summary>
    /// The serial-based file methods that need access take a Func&lt;TokenAuthType, string&gt; that
    /// maps an access type to a string.
    /// </summary>
    ITokenDir[] EnumerateDirectories(string serial);
    ITokenFile[] EnumerateFiles(string serial, ITokenDir directory);
    byte[] ReadFile(string serial, ITokenFile file, Func<TokenAuthType, string> passwordCallback);
    void CreateDirectory(string serial, ITokenDir parentDir, string dirName, TokenAuthType readAccess, TokenAuthType writeAccess,
      Func<TokenAuthType, string> passwordCallback);

    void CreateFile(string serial, ITokenDir parentDir, string fileName, byte[] fileContent, TokenAuthType readAccess, TokenAuthType writeAccess,
      Func<TokenAuthType, string> passwordCallback);

    void DeleteFile(string serial, ITokenFile file, Func<TokenAuthType, string> passwordCallback);
    void DeleteDirectory(string serial, ITokenDir dir, Func<TokenAuthType, string> passwordCallback);


    /// <summary>
    /// These overloads take an IPhysicalToken and no password callback.
    /// </summary>
    ITokenFile CreateFile(IPhysicalToken token, string fileName, byte[] fileContent);
    void DeleteFile(IPhysicalToken token, ITokenFile file);

    void SetLabel(string tokenId, string appletId, string newLabel);

    void EnforceUserPinChange(string tokenId, string appletId, string userPin, bool enforceFlag);

    void CheckUserAuthentication(string tokenId, string appletId);

    IProvider[] GetAvailableProviders(string appletId);

    TokenDataObject[] EnumerateDataObjects(IPhysicalToken token, string appletId, TokenDataObjectSearch search);
    TokenDataObject CreateDataObject(IPhysicalToken token, string appletId, string application, string label, byte[] value, bool @private, bool modifiable, bool persistAtToken);
    void DeleteDataObject(IPhysicalToken token, string appletId, TokenDataObjectSearch search);
    TokenDataObject ModifyDataObject(IPhysicalToken token, string appletId, TokenDataObjectSearch search, byte[] newValue);
    IAppletType[] GetSecurLogonSupportedApplets();
    ITokenApplet GetSecurLogonPriorityApplet(IPhysicalToken token);
    /// <summary>
    /// includePrivateData defaults to false and appletId to null.
    /// </summary>
    TokenSecurLogonProfile[] EnumerateSecurLogonObject(IPhysicalToken token, bool includePrivateData = false, string appletId = null);
    /// <summary>
    /// encryptPassword is already a byte array; ICryptoService.EncryptSecurLogonProfilePassword
    /// returns bytes from a sid and a password.
    /// </summary>
    TokenSecurLogonProfile CreateSecurLogonObject(IPhysicalToken token, string sid, string userName, string domain, bool isDefault, int profileType, byte[] encryptPassword, string appletId = null);
    void DeleteSecurLogonObject(IPhysicalToken token, TokenSecurLogonProfile tokenSecurLogonProfile, string appletId = null);
    TokenSecurLogonProfile UpdateSecurLogonObject(IPhysicalToken token, TokenSecurLogonProfile tokenSecurLogonProfile, string appletId = null);

    void ChangeAdminPin(ITokenSession session, string newAdminPin);
    string GetPriorityApplet(string[] appletIds, string providerName);
    
  }
}
