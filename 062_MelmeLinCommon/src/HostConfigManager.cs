/*
 * Loads an InstallHelperConfig from an XML file beside the executing assembly and builds registry
 * key patterns from it. The constructor loads it at once, so the getters read the cached
 * configInstance and RegistryPlatformName. Each pattern ends in a {0} slot for the caller, which
 * the WithInstance variants fill with the instance name before appending a new slot.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

using SYRERIX.Common.Host;
using MelmeLin.Common.Interfaces;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Common
{
    public class HostConfigManager : IHostConfigManager
    {
        private string RegistryPlatformName;
        private string cfgFileName;
        private InstallHelperConfig configInstance;

        [Trace]
        public HostConfigManager(string cfgFileName)
        {
            this.cfgFileName = cfgFileName;
            LoadConfiguration();
        }

        [Trace]
        public IHostConfigManager LoadConfiguration()
        {
            try
            {
                // Resolves the file against the assembly's folder rather than the working
                // directory, and unescaping turns URI escapes such as %20 back into path
                // characters.
                string strFullFile = Path.Combine(Path.GetDirectoryName(Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path)), cfgFileName);
                var serializer = new XmlSerializer(typeof(InstallHelperConfig));
                using (var stream = new FileStream(strFullFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    configInstance = serializer.Deserialize(stream) as InstallHelperConfig;
                }

                if (configInstance != null)
                {
                    string registryServiceType = configInstance.CustomParams.GetValueOrDefault("RegistryServiceType");
                    
                    // A service type of X gives the platform name "Enterprise Application Platform
                    // X".
                    RegistryPlatformName = string.Format("{0} {1}", "Enterprise Application Platform", registryServiceType);
                }
            }
            catch (Exception exp)
            {
                throw new EAPLocaleException(EAPLocaleException.E_EAP_HOST_READCONFIGURATION1, exp, cfgFileName);
            }

            // Checked outside the try, so this error carries no inner exception when
            // deserialization yields null.
            if (configInstance == null)
            {
                throw new EAPLocaleException(EAPLocaleException.E_EAP_HOST_READCONFIGURATION1, cfgFileName);
            }

            return this;
        }

        [Trace]
        public InstallHelperConfig GetConfig()
        {
            return configInstance;
        }

        [Trace]
        public string GetRegistryPlatformConfigRootPattern()
        {
            // Doubled braces survive formatting as a literal {0} slot.
            return string.Format(@"Software\Aladdin\{0}\{{0}}", RegistryPlatformName);
        }

        [Trace]
        public string GetRegistryPlatformConfigRootPatternWithInstance()
        {
            // An instance named Inst1 turns "...\{0}" into "...\Inst1\{0}".
            return string.Format(GetRegistryPlatformConfigRootPattern(), configInstance.HostConfig.InstanceName) + @"\{0}";
        }

        [Trace]
        public string GetRegistryApplicationConfigRootPattern()
        {
            string strApplicaitonname = configInstance.CustomParams.GetValueOrDefault("RegistryApplicationName");

            // Unlike the platform pattern, this one throws when the application name is absent or
            // empty.
            if (string.IsNullOrEmpty(strApplicaitonname))
            {
                throw new EAPLocaleException(EAPLocaleException.E_EAP_HOSTCFG_APPLICATIONNAME_MISSING);
            }
            
            return string.Format(@"Software\Aladdin\{0}\{1}\{{0}}", RegistryPlatformName, strApplicaitonname);
        }

        [Trace]
        public string GetRegistryApplicationConfigRootPatternWithInstance()
        {
            return string.Format(GetRegistryApplicationConfigRootPattern(), configInstance.HostConfig.InstanceName) + @"\{0}";
        }
    }
}
