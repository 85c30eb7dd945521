// Stand-in for SYRERIX.Common.Host.Components.ConfigManager (SYRERIX framework, not in the tree):
// component settings by component and property name, kept in the storage registered for the
// component (AddConfig) or else in the default storage.
using System.Collections.Generic;
using SYRERIX.Common.Host.Interfaces;

namespace SYRERIX.Common.Host.Components
{
    public class ConfigManager : IConfigManager
    {
        private readonly ISettingsStorage m_DefaultStorage;
        private readonly Dictionary<string, IComponentConfig> m_Configs = new Dictionary<string, IComponentConfig>();
        private readonly Dictionary<string, ISettingsStorage> m_Storages = new Dictionary<string, ISettingsStorage>();

        public ConfigManager(ISettingsStorage defaultStorage)
        {
            Helpers.CheckNull(defaultStorage, "defaultStorage");
            m_DefaultStorage = defaultStorage;
        }

        public void AddConfig(IComponentConfig config, ISettingsStorage storage)
        {
            Helpers.CheckNull(config, "config");
            lock (m_Configs)
            {
                m_Configs[config.Name] = config;
                m_Storages[config.Name] = storage ?? m_DefaultStorage;
            }
        }

        public IComponentConfig GetConfig(string name)
        {
            lock (m_Configs)
            {
                IComponentConfig config;
                return name != null && m_Configs.TryGetValue(name, out config) ? config : null;
            }
        }

        private ISettingsStorage StorageOf(string component)
        {
            lock (m_Configs)
            {
                ISettingsStorage storage;
                return component != null && m_Storages.TryGetValue(component, out storage) ? storage : m_DefaultStorage;
            }
        }

        public object this[string component, string property, object defaultValue]
        {
            get { return StorageOf(component)[component, property, defaultValue]; }
        }

        public object this[string component, string property]
        {
            get
            {
                object value = StorageOf(component)[component, property];
                if (value == null)
                    throw new KeyNotFoundException(string.Format(
                        "Configuration parameter '{0}\\{1}' is not set.", component, property));
                return value;
            }
            set { StorageOf(component)[component, property] = value; }
        }
    }
}
