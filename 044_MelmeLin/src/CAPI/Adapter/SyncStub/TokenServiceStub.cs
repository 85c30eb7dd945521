/*
 * Stands in for a token service by loading a fixed set of physical tokens from configuration and
 * keeping data objects and file entries in memory. Tokens come either from TokenConfig entries
 * passed in or from an XML file deserialized into TokenServiceStubConfig. Both paths run
 * GetTokensFromConfig, which resolves each entry's model and applets against a wrapped
 * TokenService. Model, applet, provider and priority-applet queries are forwarded to that wrapped
 * service. Data objects and files live in two lists that each serve as their own lock, so
 * concurrent callers see consistent contents for the life of the instance.
 */
using SYRERIX.Common.Tracing;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace MelmeLin.CAPI.Adapter.SyncStub
{
    [TraceAttribute]
    public class TokenServiceStub : ServiceBase, ITokenService
    {
        /// <summary>
        /// Read by the parameterless constructor; it is given as a bare file name, not a full path.
        /// </summary>
        public const string czConfigName = @"TokenServiceStubConfig.xml";
        /// <summary>
        /// Prefix for generated reader names. GetReaderName appends a running counter, giving
        /// StubReader0, StubReader1 and so on.
        /// </summary>
        public const string czReaderName = "StubReader";

        private readonly static ILog logger = LogManager.GetLogger(typeof (TokenServiceStub));

        /// <summary>
        /// Built once in a constructor and handed out as is by GetConnectedTokens; stays empty when
        /// the config has no TokenConfigs.
        /// </summary>
        private IPhysicalToken[] m_Tokens = new IPhysicalToken[0];
        /// <summary>
        /// Holds the data objects of all tokens together, each tagged with its token id. The list
        /// itself is the lock for every read and write.
        /// </summary>
        private List<InternalDataObject> m_DataObjects = new List<InternalDataObject>();
        /// <summary>
        /// File entries shared across all tokens; the list itself is the lock object for every
        /// access.
        /// </summary>
        private List<ITokenFile> m_TokenFiles = new List<ITokenFile>(); 
        /// <summary>
        /// Source of token models, supported applets, providers and priority applets.
        /// </summary>
        private ITokenService m_TokenService;
        /// <summary>
        /// Starts at zero and rises by one for each token built, so each loaded token gets its own
        /// reader name. It is used only while a constructor runs.
        /// </summary>
        private int m_ReaderCounter;


        /// <summary>
        /// Builds tokens from configs supplied by the caller. Any failure is logged and rethrown,
        /// so no partly built instance is returned; this includes an unknown model or applet id, or
        /// a null array that makes the foreach throw.
        /// </summary>
        public TokenServiceStub(TokenService tokenService, TokenConfig[] tokenConfigs)
        {
            try
            {
                // Assigned before GetTokensFromConfig runs, because that method looks up models
                // and applets through this field.
                m_TokenService = tokenService;
                m_Tokens = GetTokensFromConfig(tokenConfigs);
            }
            catch (Exception e)
            {
                logger.Error("Error at TokenServiceStub by objects ctor", e);
                throw;
            }
        }

        /// <summary>
        /// Loads token definitions from czConfigName. A missing file, malformed XML or a failed
        /// deserialization is logged and rethrown.
        /// </summary>
        public TokenServiceStub()
        {
            try
            {
                m_TokenService = new TokenService();
                // A DOCTYPE in the file makes loading fail with XmlException, and with a null
                // resolver no external resources are fetched while reading.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                XElement element;
                using (var configReader = XmlReader.Create(czConfigName, readerSettings))
                {
                    element = XElement.Load(configReader);
                }
                // XmlSerializer expects a root element named TokenServiceStubConfig. Entries sit
                // under TokenConfigs/TokenConfig, each with a TokenParams element and optional
                // Applets/AppletParams children.
                var tokenServiceStubConfig = (TokenServiceStubConfig)new XmlSerializer(typeof(TokenServiceStubConfig)).Deserialize(element.CreateReader());

                // A file without TokenConfigs leaves m_Tokens as the empty array from its field
                // initializer.
                if (tokenServiceStubConfig.TokenConfigs != null)
                    m_Tokens = GetTokensFromConfig(tokenServiceStubConfig.TokenConfigs);
            }
            catch (Exception e)
            {
                logger.Error("Error at TokenServiceStub by config ctor", e);
                throw;
            }
        }


        /// <summary>
        /// Turns each config entry into a PhysicalToken, keeping input order. Entries whose ModelId
        /// is null or empty are skipped without error, and an empty array yields an empty result.
        /// Reader names go only to entries that produce a token.
        /// </summary>
        private IPhysicalToken[] GetTokensFromConfig(TokenConfig[] tokenConfigs)
        {
            var result = new List<IPhysicalToken>();
            foreach (var tokenConfig in tokenConfigs)
            {
                if (!String.IsNullOrEmpty(tokenConfig.TokenParams.ModelId))
                {
                    // Model lookup is an exact, case-sensitive match on Id, taking the first model
                    // the wrapped service returns. The model list is fetched again for every
                    // entry.
                    var tokenModel = m_TokenService.GetTokenModels().FirstOrDefault(m => m.Id == tokenConfig.TokenParams.ModelId);
                    // Throws a plain Exception, which the calling constructor logs and rethrows,
                    // so one bad ModelId fails the whole load.
                    if (tokenModel == null) throw new Exception("TokenModel is not found");

                    var physicalToken = new Model.PhysicalToken();
                    physicalToken.TokenId = tokenConfig.TokenParams.TokenId;
                    physicalToken.ModelId = tokenModel.Id;
                    physicalToken.ModelName = tokenModel.Name;
                    physicalToken.ReaderName = GetReaderName();
                    physicalToken.TokenType = tokenModel.TokenType;
                    // Stamped with the current time, so each token's date is the moment the
                    // instance was constructed.
                    physicalToken.ManufactureDate = DateTime.Now;

                    if (tokenConfig.Applets != null)
                    {
                        var appletsList = new List<ITokenApplet>();
                        foreach (var appletParams in tokenConfig.Applets)
                        {
                            // Applet ids are matched exactly against the wrapped service's
                            // supported applets. An unknown id aborts the load the same way an
                            // unknown model does.
                            var appletType = m_TokenService.GetSupportedApplets().FirstOrDefault(a => a.Id == appletParams.AppletId);
                            if (appletType == null) throw new Exception("AppletType is not found");

                            var model = new Model.TokenApplet();
                            model.AppletId = appletType.Id;
                            model.Capabilities = appletType.Capabilities;
                            // Every configured applet is marked initialized; the config has no
                            // setting for this.
                            model.IsInitialized = true;
                            model.Label = appletParams.Label;
                            // Free and total memory both take the model's full Memory, so a stub
                            // applet shows no memory in use. For example, a model with Memory
                            // 65536 gives 65536 free of 65536.
                            model.MemoryFree = tokenModel.Memory;
                            model.MemoryTotal = tokenModel.Memory;
                            model.Name = appletType.Name;
                            model.SerialNumber = appletParams.SerialNumber;
                            model.Version = appletParams.Version;
                            appletsList.Add(model);
                        }
                        // Assigned before the default provider lookup below, so the token passed
                        // to it already carries its applets.
                        physicalToken.Applets = appletsList.ToArray();
                        // Only reached when the entry lists applets; otherwise Applets and
                        // DefaultNortaViovider stay unset.
                        physicalToken.DefaultNortaViovider = CryptoServiceInMemoryStub.GetTokenDefaultProvider(Config, physicalToken);
                    }

                    result.Add(physicalToken);
                }
            }
            return result.ToArray();
        }

        public ITokenApplet[] GetTokenApplets(ITokenSession session)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the prefix with the current counter value, then advances the counter; two tokens
        /// get StubReader0 and StubReader1.
        /// </summary>
        private string GetReaderName()
        {
            var readerName = string.Format("{0}{1}", czReaderName, m_ReaderCounter);
            m_ReaderCounter++;
            return readerName;
        }

        public ITemplateBuilder TemplateBuilder { get; private set; }


        #region ITokenService Members

        protected override IAuthResult GetAuthData(string readerName, ITokenSession session, string appletId, IAuthenticator authenticator)
        {
            throw new NotImplementedException();
        }

        protected override bool IsAuthRequired
        {
            get { throw new NotImplementedException(); }
        }

        public event AuthDelegate OnAuthRequired;

        public IFingerPrintReader[] EnumerateFingerPrintReaders()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the same array instance built at construction, whatever includeUnknownModels
        /// says. Elements a caller replaces in it are seen by later callers.
        /// </summary>
        public IPhysicalToken[] GetConnectedTokens(bool includeUnknownModels = false)
        {
            return m_Tokens;
        }

        public IAppletType[] GetSupportedApplets()
        {
            // Forwarded unchanged to the wrapped service, as are GetTokenModels,
            // GetAvailableProviders and GetPriorityApplet.
            return m_TokenService.GetSupportedApplets();
        }

        public ITokenModel[] GetTokenModels()
        {
            return m_TokenService.GetTokenModels();
        }

        public void InitApplet(string tokenId, string appletId, IAppletInitParam[] initParams)
        {
            throw new NotImplementedException();
        }

        public void InitAppletAsync(string tokenId, string appletId, IAppletInitParam[] initParams, Action<bool, string> progressCallback)
        {
            throw new NotImplementedException();
        }

        public bool IsTokenLocked(string tokenId, string appletId)
        {
            throw new NotImplementedException();
        }

        public ITokenSession OpenSession(string tokenId, string appletId)
        {
            throw new NotImplementedException();
        }

        public ITokenSession OpenUserSession(ITokenSession session, string userPin)
        {
            throw new NotImplementedException();
        }

        public ITokenSession OpenUserSession(string tokenId, string appletId, string userPin)
        {
            throw new NotImplementedException();
        }

        public ITokenSession OpenAdminSession(string tokenId, string appletId, string adminPin)
        {
            throw new NotImplementedException();
        }

        public ITokenSession OpenReadSession(string tokenId)
        {
            throw new NotImplementedException();
        }

        public ITokenSession OpenAdminSessionCR(string tokenId, string appletId, OnResponse GetResponse)
        {
            throw new NotImplementedException();
        }

        public void ChangeUserPin(ITokenSession session, string newUserPin)
        {
            throw new NotImplementedException();
        }

        public void ChangeUserPin(string tokenId, string appletId, string newUserPin)
        {
            throw new NotImplementedException();
        }

        public string GenerateResponse(string challenge, string adminPin, string appletId)
        {
            throw new NotImplementedException();
        }

        public IFingerInfo[] GetEnrolledFingers(string serial)
        {
            throw new NotImplementedException();
        }

        public void EnrollFingerprints(ITokenSession session, IEnrollTemplate[] templates)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Ignores token and returns a copy of every recorded file entry. The copy is taken under
        /// the lock, so later adds and deletes do not change the returned array.
        /// </summary>
        public ITokenFile[] EnumerateFiles(IPhysicalToken token)
        {
            lock (m_TokenFiles)
            {
                return m_TokenFiles.ToArray();
            }
        }

        public ITokenDir[] EnumerateDirectories(string serial)
        {
            throw new NotImplementedException();
        }

        public ITokenFile[] EnumerateFiles(string serial, ITokenDir directory)
        {
            throw new NotImplementedException();
        }

        public byte[] ReadFile(string serial, ITokenFile file, Func<TokenAuthType, string> passwordCallback)
        {
            throw new NotImplementedException();
        }

        public void CreateDirectory(string serial, ITokenDir parentDir, string dirName, TokenAuthType readAccess, TokenAuthType writeAccess, Func<TokenAuthType, string> passwordCallback)
        {
            throw new NotImplementedException();
        }

        public void CreateFile(string serial, ITokenDir parentDir, string fileName, byte[] fileContent, TokenAuthType readAccess, TokenAuthType writeAccess, Func<TokenAuthType, string> passwordCallback)
        {
            throw new NotImplementedException();
        }

        public void DeleteFile(string serial, ITokenFile file, Func<TokenAuthType, string> passwordCallback)
        {
            throw new NotImplementedException();
        }

        public void DeleteDirectory(string serial, ITokenDir dir, Func<TokenAuthType, string> passwordCallback)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Records only the file name in a new TokenFile, and the token and fileContent do not
        /// reach the stored entry. Repeating a name adds a second entry rather than replacing the
        /// first.
        /// </summary>
        public ITokenFile CreateFile(IPhysicalToken token, string fileName, byte[] fileContent)
        {
            lock (m_TokenFiles)
            {
                ITokenFile file = new TokenFile { FileName = fileName};
                m_TokenFiles.Add(file);
                return file;
            }
        }

        /// <summary>
        /// Removes at most one entry: the first whose FileName equals the given name by ordinal,
        /// case-sensitive comparison. With two entries named a.txt, one call leaves one behind;
        /// with no match the list stays as it was.
        /// </summary>
        public void DeleteFile(IPhysicalToken token, ITokenFile file)
        {
            lock (m_TokenFiles)
            {
                var fileForDelete = m_TokenFiles.FirstOrDefault(f => f.FileName.Equals(file.FileName));
                if (file != null)
                    m_TokenFiles.Remove(fileForDelete);
            }
        }
        public void SetLabel(string tokenId, string appletId, string newLabel)
        {
            throw new NotImplementedException();
        }

        public void EnforceUserPinChange(string tokenId, string appletId, string userPin, bool enforceFlag)
        {
            throw new NotImplementedException();
        }

        public void CheckUserAuthentication(string tokenId, string appletId)
        {
            throw new NotImplementedException();
        }

        public IProvider[] GetAvailableProviders(string appletId)
        {
            return m_TokenService.GetAvailableProviders(appletId);
        }

        /// <summary>
        /// Matches on token id alone, ignoring case; appletId and search do not narrow the result.
        /// The returned objects are the stored instances, so changing their fields changes the
        /// stored data.
        /// </summary>
        public TokenDataObject[] EnumerateDataObjects(IPhysicalToken token, string appletId, TokenDataObjectSearch search)
        {
            lock (m_DataObjects)
            {
                return m_DataObjects.Where(d => d.TokenId.Equals(token.TokenId, StringComparison.InvariantCultureIgnoreCase)).Select(d => d.DataObject).ToArray();
            }
        }

        /// <summary>
        /// Key is token id (ignoring case) plus application and label (case-sensitive). If token T1
        /// holds application A with label L, a request for t1/A/L throws, while T1/A/l succeeds.
        /// appletId is not part of the key, and the value array is stored without copying.
        /// </summary>
        public TokenDataObject CreateDataObject(IPhysicalToken token, string appletId, string application, string label, byte[] value, bool @private, bool modifiable, bool persistAtToken)
        {
            lock (m_DataObjects)
            {
                // The duplicate check and the Add below run under one lock, so two concurrent
                // creates with the same key cannot both pass.
                if (m_DataObjects.Where(d => d.TokenId.Equals(token.TokenId, StringComparison.InvariantCultureIgnoreCase) && 
                    d.DataObject.Application.Equals(application) && d.DataObject.Label.Equals(label)).ToArray().Length != 0)
                        throw new Exception("Object already exists");
                
                var internalDataObject = new InternalDataObject
                                             {
                                                 TokenId = token.TokenId,
                                                 DataObject = new TokenDataObject
                                                                  {
                                                                      Application = application,
                                                                      Label = label,
                                                                      Modifiable = modifiable,
                                                                      Private = @private,
                                                                      Token = persistAtToken,
                                                                      Value = value
                                                                  }
                                             };

                m_DataObjects.Add(internalDataObject);
                return internalDataObject.DataObject;
            }
        }

        /// <summary>
        /// Removes every object that matches the token id (ignoring case), application and label.
        /// Zero matches is not an error and shows only as a logged count of 0.
        /// </summary>
        public void DeleteDataObject(IPhysicalToken token, string appletId, TokenDataObjectSearch search)
        {
            lock (m_DataObjects)
            {
                var count = m_DataObjects.RemoveAll(d => d.TokenId.Equals(token.TokenId, StringComparison.InvariantCultureIgnoreCase) &&
                    d.DataObject.Application.Equals(search.Application) && d.DataObject.Label.Equals(search.Label));
                logger.DebugFormat("Removed DataObjects count: '{0}'", count);
            }
        }

        /// <summary>
        /// Replaces the value of the single matching object in place and returns that same
        /// instance. Checks run in order: no match, more than one match, then not modifiable. Each
        /// throws a plain Exception and leaves the data untouched.
        /// </summary>
        public TokenDataObject ModifyDataObject(IPhysicalToken token, string appletId, TokenDataObjectSearch search, byte[] newValue)
        {
            lock (m_DataObjects)
            {
                var objects = m_DataObjects.Where(d => d.TokenId.Equals(token.TokenId, StringComparison.InvariantCultureIgnoreCase) &&
                    d.DataObject.Application.Equals(search.Application) && d.DataObject.Label.Equals(search.Label)).ToArray();
                if (objects.Length == 0)
                    throw new Exception("Object doesn't exist");
                // CreateDataObject refuses duplicate keys, but stored instances are handed out.
                // This case can therefore arise when a caller changes Application or Label on an
                // object returned earlier.
                if (objects.Length > 1)
                    throw new Exception("More than one object exists");
                if (!objects[0].DataObject.Modifiable)
                    throw new Exception("Object is not modifiable");

                objects[0].DataObject.Value = newValue;
                return objects[0].DataObject;
            }
        }

        public IAppletType[] GetSecurLogonSupportedApplets()
        {
            throw new NotImplementedException();
        }

        public ITokenApplet GetSecurLogonPriorityApplet(IPhysicalToken token)
        {
            throw new NotImplementedException();
        }

        public TokenSecurLogonProfile[] EnumerateSecurLogonObject(IPhysicalToken token , bool privateData = false , string appletId = null)
        {
            throw new NotImplementedException();
        }

        public void ChangeAdminPin(ITokenSession session, string newAdminPin)
        {
            throw new NotImplementedException();
        }

        public string GetPriorityApplet(string[] appletIds, string providerName)
        {
            return m_TokenService.GetPriorityApplet(appletIds, providerName);
        }

        public TokenSecurLogonProfile CreateSecurLogonObject(IPhysicalToken token, string sid, string userName, string domain, bool isDefault, int profileType, byte[] encryptPassword, string appletId = null)
        {
            throw new NotImplementedException();
        }

        public void DeleteSecurLogonObject(IPhysicalToken token, TokenSecurLogonProfile tokenSecurLogonProfile, string appletId = null)
        {
            throw new NotImplementedException();
        }

        public TokenSecurLogonProfile UpdateSecurLogonObject(IPhysicalToken token, TokenSecurLogonProfile tokenSecurLogonProfile, string appletId = null)
        {
            throw new NotImplementedException();
        }

        public byte[] EncryptSecurLogonProfilePassword(string sid, string key, string password)
        {
            throw new NotImplementedException();
        }

        public string DecryptSecurLogonProfilePassword(string sid, string key, byte[] passwordData)
        {
            throw new NotImplementedException();
        }

        #endregion
    }


    /// <summary>
    /// Root type for the XML file read by the parameterless constructor. TokenConfigs may be
    /// absent, and then no tokens are loaded.
    /// </summary>
    public class TokenServiceStubConfig
    {
        public TokenConfig[] TokenConfigs;
    }

    /// <summary>
    /// TokenParams is required for each entry. GetTokensFromConfig does not read
    /// SupportNortaVioviders.
    /// </summary>
    public class TokenConfig
    {
        public TokenParams TokenParams;
        public AppletParams[] Applets;
        public SupportNortaViovider[] SupportNortaVioviders;
    }

    /// <summary>
    /// Both values come from XML attributes. ModelId must equal a model's Id exactly, and the
    /// token's UniqueTokenID becomes that ModelId followed by TokenId.
    /// </summary>
    public class TokenParams
    {
        [XmlAttribute]
        public string TokenId;
        [XmlAttribute]
        public string ModelId;        
    }

    /// <summary>
    /// Attributes of one applet entry. AppletId must match a supported applet's Id exactly, while
    /// Label, SerialNumber and Version are copied onto the built applet unchanged.
    /// </summary>
    public class AppletParams
    {
        [XmlAttribute]
        public string AppletId;
        [XmlAttribute]
        public string Label;
        [XmlAttribute]
        public string SerialNumber;
        [XmlAttribute]
        public string Version;
    }

    public class SupportNortaViovider
    {
        [XmlAttribute]
        public string Name;
    }
}
