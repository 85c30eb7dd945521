/*
 * Builds one shared environment from configuration files found beside the executing assembly, then
 * serves crypto requests through a crypto environment and token and applet requests through a
 * token environment built from the same configuration. The static constructor loads Env.TAL.config
 * first, then applies each file matching Env.TAL.*.config as an extension of that same instance.
 * While an extension is applied, a temporary assembly resolver lets types named in it load from
 * the assembly's directory. Token services handed to callers are wrapped together with this
 * environment.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.Logging;
using Aladdin.CAPI.PBE;
using Aladdin.ASN1;



namespace Aladdin.CAPI.Environment
{
    public class TALEnvironment : IEnvironment, ICryptoEnvironment, ITokenEnvironment
    {
        /// <summary>
        /// Set once by the static constructor and never reassigned, so every caller of Instance
        /// shares the same configuration state.
        /// </summary>
        private static readonly TALEnvironment m_Instance;
        [PublicAspect]
        public static TALEnvironment Instance
        {
            get { return m_Instance; }
        }

        [PublicAspect]
        static TALEnvironment()
        {
            string location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string configFile = Path.Combine(location, "Env.TAL.config");
            // The base file is required. An exception thrown here comes out of the type
            // initializer, so any later use of the type fails as well.
            if (!File.Exists(configFile))
                throw new Exception();
            var ret = new TALEnvironment(configFile);
            // Extensions run after the base configuration and in enumeration order, which
            // Directory.EnumerateFiles does not guarantee to be sorted, so later files act on
            // whatever earlier ones left.
            foreach (var curFile in Directory.EnumerateFiles(location, "Env.TAL.*.config"))
                ret.ExtendEnvironment(curFile);
            m_Instance = ret;
        }

        private readonly ILog Log;

        [PublicAspect]
        private TALEnvironment(string file)
        {
            Log = Log4Net.Instance;
            Log.Write("EnvLogging", 
                LogLevel.Info, 
                string.Format(
                    "Loading config: {0}", 
                    file));
            var fileMap = new ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = file;
            var config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            // The token environment is built and initialised before m_CryptoEnvironment is
            // assigned, so crypto members of this instance are not yet usable while
            // InitEnvironment runs with this as its owner.
            m_token_environment = new TokenEnvironment(this);
            ((TokenEnvironment) m_token_environment).InitEnvironment(config);
            m_CryptoEnvironment = new CryptoEnvironment(config, Log);
        }

        [PublicAspect]
        private void ExtendEnvironment(string file)
        {
            Log.Write(
                "EnvLogging",
                LogLevel.Info,
                string.Format(
                    "Loading config: {0}",
                    file));
            var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = file };
            var config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            // Resolves any assembly the runtime cannot find by looking for a file with the same
            // simple name in this assembly's directory.
            ResolveEventHandler resolveEventHandler = (sender, args) =>
            {
                try
                {
                    string assemblyName = new AssemblyName(args.Name).Name + ".dll";
                    string assemblyPath = Path.Combine(
                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                        assemblyName);
                    return Assembly.LoadFrom(assemblyPath);
                }
                catch (Exception)
                {
                    // Returning null lets the runtime continue with its normal failure for an
                    // unresolved assembly instead of raising an exception from inside the handler.
                    return null;
                }

            };
            // The handler is attached only while the extension runs. The finally block removes it
            // even if either extension step throws.
            AppDomain.CurrentDomain.AssemblyResolve += resolveEventHandler;
            try
            {
                ((TokenEnvironment) m_token_environment).ExtendEnvironment(config);
                ((CryptoEnvironment) m_CryptoEnvironment).ExtendEnvironment(config);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= resolveEventHandler;
            }
        }

        /// <summary>
        /// Does the same as the file-based constructor but takes an already opened configuration
        /// and writes no load message.
        /// </summary>
        [PublicAspect]
        private TALEnvironment(Configuration config)
        {
            Log = Log4Net.Instance;
            m_token_environment = new TokenEnvironment(this);
            ((TokenEnvironment) m_token_environment).InitEnvironment(config);
            m_CryptoEnvironment = new CryptoEnvironment(config, Log);
        }

        // Environment для Crypto
        private ICryptoEnvironment m_CryptoEnvironment;
        public virtual IFactory Factories
        {
            get
            {
                return m_CryptoEnvironment.Factories;
            }
        }

        public virtual ICulture Culture(string oid)
        {
            return m_CryptoEnvironment.Culture(oid);
        }

        public virtual IRand Rand(string oid, RandType type)
        {
            return m_CryptoEnvironment.Rand(oid, type);
        }

        // Environment для Token
        private ITokenEnvironment m_token_environment;
        public virtual IAppletSelector TokenServices
        {
            get
            {
                // Each read creates a new wrapper around the token environment's services, so two
                // reads return two different objects.
                return new AppletProviderWrapper(this, m_token_environment.TokenServices);
            }
        }

        public virtual ITokenModelProvider TokenModels
        {
            get
            {
                return m_token_environment.TokenModels;
            }
        }

        public virtual ITokenModelProvider ReaderModels
        {
            get
            {
                return m_token_environment.ReaderModels;
            }
        }

        public virtual IBiometricProvider BiometricServices
        {
            get
            {
                return m_token_environment.BiometricServices;
            }
        }

        [PublicAspect]
        public virtual IProvider[] GetAvailableProviders(IAppletDescription applet)
        {
            // Keeps the applet's own order of provider names. Names without a factory entry are
            // skipped, and a name listed twice yields the same provider twice.
            var providers = new System.Collections.Generic.List<IProvider>();
            foreach (string prov in applet.SupportedProviders)
            {
                if (Factories.Providers.ContainsKey(prov))
                    providers.Add(Factories.Providers[prov]);
            }
            return providers.ToArray();
        }

        [PublicAspect]
        public virtual int GetAppletPriority(Guid appletID, string strCspName)
        {
            return m_token_environment.GetAppletPriority(appletID, strCspName);
        }

        [PublicAspect]
        public string[] GetSupportedProvidersForApplet(Guid id)
        {
            return m_token_environment.GetSupportedProvidersForApplet(id);
        }

        public System.Collections.Generic.Dictionary<Guid, ConfigTokenApplet> Applets
        {
            get { return m_token_environment.Applets; }
        }

        [PublicAspect]
        public ConfigTokenApplet GetAppletConfig(Guid applet_id)
        {
            return m_token_environment.GetAppletConfig(applet_id);
        }

        [PublicAspect]
        public string[] GetAppletProviderAlgorithms(Guid appletId, string provName)
        {
            return m_token_environment.GetAppletProviderAlgorithms(appletId, provName); 
        }

        [PublicAspect]
        public NativeLibraryHandle GetScenarioLibrary(Guid scenarioId)
        {
            return m_token_environment.GetScenarioLibrary(scenarioId);
        }

        public virtual IAppletProvider[] AppletProviders
        {
            get
            {
                // Each underlying provider is wrapped with this environment. If TokenServices does
                // not implement IEnumerable of IAppletProvider, the as cast gives null and Select
                // throws ArgumentNullException.
                return
                    (m_token_environment.TokenServices as System.Collections.Generic.IEnumerable<IAppletProvider>)
                        .Select(i => new AppletProviderWrapper(this, i))
                        .ToArray();
            }
        }
    }
}
