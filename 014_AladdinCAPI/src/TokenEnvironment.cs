/*
 * Builds a token environment from configuration sections and answers lookups against it. It holds
 * applet configs, applet provider plugins created by reflection, token and reader model providers,
 * biometric providers and scenario library references. InitEnvironment must run first because it
 * creates the provider objects. ExtendEnvironment later casts those fields to concrete types and
 * adds to them. Applet configs and their provider lists are kept in two dictionaries keyed by
 * applet Guid, which the algorithm, supported-provider and priority lookups share. Scenario
 * libraries are resolved by id to a file beside this assembly, version-checked, then loaded as
 * native handles.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using System.Configuration;

using Aladdin.Logging;

namespace Aladdin.CAPI
{
    public class TokenEnvironment : ITokenEnvironment
    {
        /// <summary>
        /// Keeps the library path and expected version string of one plugin scenario config entry;
        /// stored in m_plugins under the plugin id.
        /// </summary>
        private class PluginRef
        {
            public string Path { get; private set; }
            public string Version { get; private set; }
            public PluginRef(Environment.ConfigPluginScenario configPlugin)
            {
                Path = configPlugin.Lib;
                Version = configPlugin.Version;
            }
        }

        //status log
        public readonly ILog Log;

        /// <summary>
        /// Parses a dotted version into unsigned parts, so "1.2.3" becomes [1, 2, 3]. A null
        /// string, an empty part, or a part that is non-numeric, negative or beyond the uint range
        /// is reported as WrongFileVersionException wrapping the original error.
        /// </summary>
        private class FileVersion : IEquatable<FileVersion>
        {
            private readonly List<uint> m_VersionParts = new List<uint>();

            public FileVersion(string ver)
            {
                try
                {
                    foreach (string part in ver.Split('.'))
                        m_VersionParts.Add(Convert.ToUInt32(part));
                }
                catch (Exception e)
                {
                    throw new Environment.WrongFileVersionException(Environment.Localization.Message.E_WRONG_FILE_VERSION_FORMAT, e);
                }
            }

            public bool Equals(FileVersion other)
            {
                int count = System.Math.Min(this.m_VersionParts.Count, other.m_VersionParts.Count);
                for (int i = 0; i < count; i++)
                {
                    if (this.m_VersionParts[i] != other.m_VersionParts[i])
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Per applet Guid, the provider configs gathered from every loaded section in config
        /// order; read by GetSupportedProvidersForApplet and GetAppletPriority.
        /// </summary>
        private Dictionary<Guid, List<Environment.ConfigTokenAppletProvider>> _appletSupportedProviders = new Dictionary<Guid, List<Environment.ConfigTokenAppletProvider>>();

        //applet ref
        private Dictionary<Guid, Environment.ConfigTokenApplet> m_applets = new Dictionary<Guid, Environment.ConfigTokenApplet>();

        //env objects
        private IAppletSelector m_token_services;
        private ITokenModelProvider m_token_models;
        private ITokenModelProvider m_reader_models;
        private IBiometricProvider m_biometric_prov;

        //environment instances
        private readonly IEnvironment m_tal_environment;

        //plugins
        private Dictionary<String, PluginRef> m_plugins = new Dictionary<string, PluginRef>(StringComparer.OrdinalIgnoreCase);

        #region Ctors and inits
        //ctor
        public TokenEnvironment(IEnvironment tal_environment)
        {
            // Log is taken from a shared instance; WriteLog still checks it for null before
            // writing.
            Log = Environment.Log4Net.Instance;
            m_tal_environment = tal_environment;
        }

        /// <summary>
        /// Reads the token section from the named configuration file and runs full initialization
        /// on it.
        /// </summary>
        public void InitEnvironment(string file)
        {
            InitEnvironment(Environment.TokenSection.GetFileSection(file));
        }

        public void InitEnvironment(Configuration config)
        {
            InitEnvironment(Environment.TokenSection.GetSection(config));
        }

        /// <summary>
        /// Stages run in a fixed order: applets, applet provider plugins, token models, reader
        /// models, biometric services, scenario refs. Each stage logs its failure and wraps it in a
        /// stage-specific exception; the outer catch rethrows unchanged. A failure partway leaves
        /// the fields set by earlier stages in place.
        /// </summary>
        private void InitEnvironment(Environment.TokenSection section)
        {
            try
            {
                WriteLog(LogLevel.Info, "{0} ctor", GetType());

                //load applets
                LoadApplets(section);

                //get section providers
                List<IAppletProvider> prov_list;
                // Each plugin that cannot be created is already wrapped in PluginLoadException
                // inside GetAppletProviders.
                prov_list = GetAppletProviders(section);

                WriteLog(LogLevel.Info, "Create joint token plugin");

                //token services
                m_token_services = new TokenServicesProvider(prov_list);

                //load models
                try
                {
                    WriteLog(LogLevel.Info, "Load model provider");
                    // The model provider receives this environment instance together with the
                    // token identity settings.
                    m_token_models = new TokenModelProvider(this, section.TokenIdentity);
                }
                catch (Exception e)
                {
                    WriteLog(LogLevel.Error, "Failed to create model provider");
                    throw new Environment.ModelProviderCreateException(e);
                }

                //load reader models
                try
                {
                    WriteLog(LogLevel.Info, "Load reader model provider");
                    m_reader_models = new TokenModelProvider(this, section.ReaderIdentity);
                }
                catch (Exception e)
                {
                    WriteLog(LogLevel.Error, "Failed to create reader model provider");
                    throw new Environment.ModelProviderCreateException(e);
                }

                //load bio services
                try
                {
                    WriteLog(LogLevel.Info, "Load biometric providers");
                    m_biometric_prov = new Environment.BiometricProvider(this,
                    section.BiometricServices);
                }
                catch (Exception e)
                {
                    WriteLog(LogLevel.Error, "Failed to create biometric provider");
                    throw new Environment.BiometricProviderCreateException(e);
                }

                //load scenario refs
                try
                {
                    // An entry whose id was already seen replaces the earlier one; m_plugins
                    // ignores case, so ids differing only in case collide.
                    foreach (Environment.ConfigPluginScenario plugin in section.Plugins)
                        m_plugins[plugin.Id] = new PluginRef(plugin);
                }
                catch (Exception e)
                {
                    WriteLog(LogLevel.Error, "Failed to load scenario ref");
                    throw new Environment.PluginLoadException(e);
                }
            }
            catch (Exception)
            {
                //forward
                throw;
            }
        }

        /// <summary>
        /// Merges another section into an environment that InitEnvironment has already set up. The
        /// as-casts give null if a field was never created or has another type, and the following
        /// Add call then throws. Applet ids already loaded by an earlier section are rejected by
        /// LoadApplets, which stops the merge before any providers are added.
        /// </summary>
        public void ExtendEnvironment(Configuration config)
        {

            try
            {
                Environment.TokenSection section = Environment.TokenSection.GetSection(config);

                //load applets
                LoadApplets(section);

                //get section providers
                try
                {
                    List<IAppletProvider> prov_list = GetAppletProviders(section);
                    (m_token_services as TokenServicesProvider).AddProviders(prov_list);
                }
                catch (Exception e)
                {
                    WriteLog(LogLevel.Error, "Failed to load applet providers");
                    throw new Environment.ModelProviderCreateException(e);
                }

                //load models
                try
                {
                    WriteLog(LogLevel.Info, "Load model provider");
                    (m_token_models as TokenModelProvider).AddModels(section.TokenIdentity);
                }
                catch (Exception e)
                {
                    WriteLog(LogLevel.Error, "Failed to create model provider");
                    throw new Environment.ModelProviderCreateException(e);
                }

                //load reader models
                try
                {
                    WriteLog(LogLevel.Info, "Load reader model provider");
                    (m_reader_models as TokenModelProvider).AddModels(section.ReaderIdentity);
                }
                catch (Exception e)
                {
                    WriteLog(LogLevel.Error, "Failed to create reader model provider");
                    throw new Environment.ModelProviderCreateException(e);
                }

                //load bio services
                try
                {
                    WriteLog(LogLevel.Info, "Load biometric providers");
                    (m_biometric_prov as Environment.BiometricProvider).AddServices(section.BiometricServices);
                }
                catch (Exception e)
                {
                    WriteLog(LogLevel.Error, "Failed to create biometric provider");
                    throw new Environment.BiometricProviderCreateException(e);
                }

                //load scenario refs
                try
                {
                    foreach (Environment.ConfigPluginScenario plugin in section.Plugins)
                        m_plugins[plugin.Id] = new PluginRef(plugin);
                }
                catch (Exception e)
                {
                    WriteLog(LogLevel.Error, "Failed to load scenario ref");
                    throw new Environment.PluginLoadException(e);
                }
            }
            catch (Exception)
            {
                //forward
                throw;
            }
        }

        //load applets
        private void LoadApplets(Environment.TokenSection section)
        {
            // Applets are processed one at a time; those registered before a failing applet stay
            // in both dictionaries.
            WriteLog(LogLevel.Info, "Load token applets");

            foreach (Environment.ConfigTokenApplet applet in section.TokenApplets)
            {
                try
                {
                    WriteLog(LogLevel.Info, "Load providers for TAL applet: {0}", applet.Name);

                    Guid id = applet.Id;

                    //check the Guid
                    if (m_applets.ContainsKey(id))
                        throw new Environment.WrongAppletIdException(string.Format(
                            Environment.Localization.Message.E_EQUALS_APP_ID,
                            m_applets[id].Name, applet.Name, id.ToString()));

                    //add config
                    m_applets[applet.Id] = applet;
                    // The provider list is created the first time an applet id is seen, then every
                    // provider of the applet is appended in config order.
                    if (!_appletSupportedProviders.ContainsKey(id))
                        _appletSupportedProviders.Add(id, new List<Environment.ConfigTokenAppletProvider>());

                    foreach (Environment.ConfigTokenAppletProvider prov in applet.Providers)
                        _appletSupportedProviders[id].Add(prov);
                }
                catch (Exception e)
                {
                    // Any failure for this applet, including a duplicate id, is wrapped in
                    // AppletProvLoadException.
                    WriteLog(LogLevel.Info,
                        "Failed to load providers for TAL applet");
                    throw new Environment.AppletProvLoadException(e);
                }
            }
        }

        //sections
        private List<IAppletProvider> GetAppletProviders(Environment.TokenSection section)
        {
            // Creates one provider per token service entry by class name; the first failure stops
            // the loop, so no partial list is returned.
            try
            {
                List<IAppletProvider> prov_list = new List<IAppletProvider>();
                WriteLog(LogLevel.Info, "Load token plugins");

                //load plugins
                foreach (Environment.ConfigTokenService plugin in section.TokenServices)
                {
                    try
                    {
                        WriteLog(LogLevel.Info, "Load TAL plugin: {0}", plugin.Class);
                        prov_list.Add(AddAppletProvider(plugin.Class));
                    }
                    catch (Exception e)
                    {
                        WriteLog(LogLevel.Error, "Failed to load TAL plugin");
                        throw new Environment.PluginLoadException(e);
                    }
                }

                return prov_list;
            }
            catch (Exception)
            {
                throw;
            }
        }

        //scenario library path from id
        public Environment.NativeLibraryHandle GetScenarioLibrary(Guid scenarioId)
        {
            // The Guid is formatted in its default hyphenated form and uppercased, and m_plugins
            // ignores case, so config ids in any case match. An unknown id throws
            // KeyNotFoundException from the indexer. The file version is checked before the
            // library is loaded, with no load flags.
            try
            {
                //get config
                PluginRef pluginRef = m_plugins[scenarioId.ToString().ToUpper()];

                //full paths
                string fullPath = GetFullPath(pluginRef.Path);

                //check dll
                CheckFileVersion(fullPath, new FileVersion(pluginRef.Version));

                //load using LoadLibraryEx
                return new Environment.NativeLibraryHandle(fullPath, Environment.LoadLibraryFlags.NONE);
            }
            catch (Exception)
            {
                //forward
                throw;
            }
        }

        //check
        private void CheckFileVersion(string fullPath, FileVersion expectedVersion)
        {
            // Missing files raise ObjectNotFoundException. The file's version resource is parsed
            // with FileVersion, so a file with no version string or non-numeric parts fails as
            // WrongFileVersionException, and matching uses the shared-prefix rule.
            try
            {
                if (!File.Exists(fullPath))
                    throw new ObjectNotFoundException(string.Format(
                        Environment.Localization.Message.E_FILE_NOT_FOUND, fullPath));

                FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(fullPath);
                FileVersion actualVersion = new FileVersion(fileInfo.FileVersion);

                if (!actualVersion.Equals(expectedVersion))
                    throw new Environment.WrongFileVersionException(
                        Environment.Localization.Message.E_WRONG_FILE_VERSION + " (" + fullPath + ")");
            }
            catch (Exception)
            {
                throw;
            }
        }

        //get full path by relative
        private string GetFullPath(string moduleName)
        {
            try
            {

                // GetType returns the runtime type, so for a subclass the directory is that of the
                // subclass's assembly.
                FileInfo tmp = new FileInfo(Assembly.
                    GetAssembly(GetType()).Location);
                // Joins directory and module with a backslash, e.g. directory "dir" and module
                // "x.dll" give "dir\x.dll". A module value that is itself absolute is still
                // prefixed.
                return String.Format(@"{0}\{1}", tmp.DirectoryName, moduleName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        //add TAL plugin with contructor
        private IAppletProvider AddAppletProvider(string className)
        {
            try
            {
                BindingFlags binding = BindingFlags.Public |
                    BindingFlags.Instance | BindingFlags.CreateInstance;

                // Passing true makes an unresolvable class name throw instead of returning null.
                Type type = Type.GetType(className, true);

                Type[] types = { typeof(IEnvironment) };

                //constructor
                ConstructorInfo ctor = type.GetConstructor(binding, null, types, null);

                if (ctor == null)
                    throw new TargetException();

                // The plugin receives the IEnvironment given to this object's constructor, not
                // this TokenEnvironment.
                return (IAppletProvider)ctor.Invoke(new object[] { m_tal_environment });
            }
            catch (Exception)
            {
                //forward
                throw;
            }
        }
        #endregion

        #region ITokenEnvironment Members
        /// <summary>
        /// This and the next three properties return null until InitEnvironment has finished the
        /// matching stage.
        /// </summary>
        public IAppletSelector TokenServices
        {
            get { return m_token_services; }
        }

        public ITokenModelProvider TokenModels
        {
            get { return m_token_models; }
        }

        public ITokenModelProvider ReaderModels
        {
            get { return m_reader_models; }
        }

        public IBiometricProvider BiometricServices
        {
            get { return m_biometric_prov; }
        }
        #endregion

        #region IEnvironment Members
        //get applet provider algorithms
        public string[] GetAppletProviderAlgorithms(Guid appletId, string provName)
        {
            // Collects algorithm names from every provider of the applet whose name matches
            // exactly. Several matching entries have their algorithms concatenated in config
            // order. An unknown applet throws KeyNotFoundException through GetAppletConfig, while
            // an unknown provider name yields an empty array.
            try
            {
                List<string> tmp = new List<string>();

                //select provider from config
                foreach (Environment.ConfigTokenAppletProvider prov in GetAppletConfig(appletId).Providers)
                    if (prov.Name == provName)
                        foreach (Environment.ConfigProviderAlg alg in prov.Algs)
                            tmp.Add(alg.Name);

                return tmp.ToArray();
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        // list of providers supported by the applet
        public string[] GetSupportedProvidersForApplet(Guid id)
        {
            // An applet id that was never loaded yields an empty array rather than an exception;
            // names come back in load order.
            List<string> result = new List<string>();

            if (_appletSupportedProviders.ContainsKey(id))
                _appletSupportedProviders[id].ForEach(delegate(Environment.ConfigTokenAppletProvider x) { result.Add(x.Name); });

            return result.ToArray();
        }

        /// <summary>
        /// Returns the live dictionary itself, so changes made through it affect GetAppletConfig
        /// and the algorithm lookups.
        /// </summary>
        public Dictionary<Guid, Environment.ConfigTokenApplet> Applets
        {
            get
            {
                return m_applets;
            }
        }

        #region ITokenEnvironment Members
        /// <summary>
        /// The message is formatted only when a log exists; a format string that does not match its
        /// arguments makes string.Format throw FormatException.
        /// </summary>
        public void WriteLog(string source, LogLevel level, string format, params object[] objs)
        {
            if (Log != null)
            {
                Log.Write(source, level, string.Format(format, objs));
            }
        }

        /// <summary>
        /// Uses the fixed source "EnvLogging" for all messages from this environment.
        /// </summary>
        public void WriteLog(LogLevel level, string format, params object[] objs)
        {
            WriteLog("EnvLogging", level, format, objs);
        }
        #endregion

        #region IKpTokenEnvironment Members
        /// <summary>
        /// Throws ArgumentException when the applet id or the provider name is unknown. Names are
        /// compared exactly, and when several providers share a name, Find returns the first one
        /// loaded.
        /// </summary>
        public virtual int GetAppletPriority(Guid appletID, string strCspName)
        {
            try
            {
                string name = strCspName;
                List<Environment.ConfigTokenAppletProvider> providers = null;

                if (!_appletSupportedProviders.ContainsKey(appletID))
                    throw new ArgumentException(string.Format(
                        Environment.Localization.Message.E_APPLET_ID_NOT_FOUND, appletID));

                providers = _appletSupportedProviders[appletID];

                if (!providers.Exists(delegate(Environment.ConfigTokenAppletProvider x) { return x.Name == name; }))
                    throw new ArgumentException(string.Format(
                        Environment.Localization.Message.E_CRYPT_PROV_NAME_NOT_FOUND, name));

                return providers.Find(delegate(Environment.ConfigTokenAppletProvider x) { return x.Name == name; }).AppletPriority;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an applet id that was never
        /// loaded.
        /// </summary>
        public Environment.ConfigTokenApplet GetAppletConfig(Guid applet_id)
        {
            try
            {
                return Applets[applet_id];
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
