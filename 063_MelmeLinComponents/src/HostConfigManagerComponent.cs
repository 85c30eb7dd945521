/*
 * Exposes a host configuration manager as a named component that can be started. The constructor
 * builds one Common.HostConfigManager from the given file name, and OnStart has it load the
 * configuration. Every IHostConfigManager method forwards to that same inner instance and returns
 * its result unchanged. The component holds no configuration of its own, so what the getters
 * return depends on whether loading has run, either through OnStart or through an explicit
 * LoadConfiguration call.
 */
using SYRERIX.Common.Host;
using MelmeLin.Common.Interfaces;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Components
{
    /// <summary>
    /// HostConfigManagerComponent
    /// </summary>
    public class HostConfigManagerComponent : UnboundComponentWithEvents, IHostConfigManager
    {
        #region Construction
        /// <summary>
        /// Runs once before the type is first used, so c_Name already holds the class name
        /// "HostConfigManagerComponent" before any Name read.
        /// </summary>
        [Trace]
        static HostConfigManagerComponent()
        {
            c_Name = typeof(HostConfigManagerComponent).Name;
        }

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="cfgFileName">cfgFileName</param>
        [Trace]
        public HostConfigManagerComponent(string cfgFileName)
        {
            // The file name is passed straight to the inner manager, and this component keeps no
            // copy of it.
            hostConfigManager = new Common.HostConfigManager(cfgFileName);
        }
        #endregion

        #region  UnboundComponentWithEvents Members
        /// <summary>
        /// OnStart
        /// </summary>
        [Trace]
        public override void OnStart()
        {
            // The return value is discarded, because only the loading done inside the inner
            // manager matters here.
            hostConfigManager.LoadConfiguration();
        }
        public static string c_Name;

        /// <summary>
        /// Name
        /// </summary>
        [Trace]
        public override string Name
        {
            get
            {
                // Returns the static value, so every instance reports the same name.
                return c_Name;
            }
        }
        #endregion

        #region IHostConfigManager Members

        /// <summary>
        /// InstallHelperConfig
        /// </summary>
        /// <returns></returns>
        [Trace]
        public InstallHelperConfig GetConfig()
        {
            return hostConfigManager.GetConfig();
        }

        /// <summary>
        /// LoadConfiguration
        /// </summary>
        /// <returns></returns>
        [Trace]
        public IHostConfigManager LoadConfiguration()
        {
            // The returned object comes from the inner manager, not from this component, so calls
            // chained on it act on the inner instance.
            return hostConfigManager.LoadConfiguration();
        }

        /// <summary>
        /// RegistryPlatformConfigRootPattern
        /// </summary>
        /// <returns></returns>
        [Trace]
        public string GetRegistryPlatformConfigRootPattern()
        {
            return hostConfigManager.GetRegistryPlatformConfigRootPattern();
        }

        /// <summary>
        /// RegistryPlatformConfigRootPatternWithInstance
        /// </summary>
        /// <returns></returns>
        [Trace]
        public string GetRegistryPlatformConfigRootPatternWithInstance()
        {
            return hostConfigManager.GetRegistryPlatformConfigRootPatternWithInstance();
        }

        /// <summary>
        /// RegistryApplicationConfigRootPattern
        /// </summary>
        /// <returns></returns>
        [Trace]
        public string GetRegistryApplicationConfigRootPattern()
        {
            return hostConfigManager.GetRegistryApplicationConfigRootPattern();
        }

        /// <summary>
        /// RegistryApplicationConfigRootPatternWithInstance
        /// </summary>
        /// <returns></returns>
        [Trace]
        public string GetRegistryApplicationConfigRootPatternWithInstance()
        {
            return hostConfigManager.GetRegistryApplicationConfigRootPatternWithInstance();
        }

        /// <summary>
        /// Set only in the constructor and used by every forwarding member.
        /// </summary>
        private Common.HostConfigManager hostConfigManager;
        #endregion
    }
}
