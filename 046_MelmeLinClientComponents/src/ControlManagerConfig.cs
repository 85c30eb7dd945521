/*
 * Supplies ControlManager's listen address from the config manager under the component's name,
 * passing a local named-pipe address as the indexer's third argument, and writes changes back
 * under the same key.
 */
using SYRERIX.Common.Host;
using SYRERIX.Common.Host.Interfaces;
using MelmeLin.Client.Interfaces;

namespace MelmeLin.Client.Components
{
    internal class ControlManagerConfig : IControlManagerConfig, IComponentConfig
    {
        public static string cCfgAddress = "Address";

        private const string cAddress = "net.pipe://localhost/EAPClient/";

        private readonly IConfigManager m_ConfigManager;

        public ControlManagerConfig(IConfigManager configManager)
        {
            m_ConfigManager = configManager;
        }

        public string Address
        {
            get { return (string)m_ConfigManager[Name, cCfgAddress, cAddress]; }
            set { m_ConfigManager[Name, cCfgAddress] = value; }
        }

        public string Name
        {
            // Sharing the component's name keeps this config's section and the component tied
            // together.
            get { return ControlManager.c_Name; }
        }
    }
}
