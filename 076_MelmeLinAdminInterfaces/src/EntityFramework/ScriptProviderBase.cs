using System.Collections.Generic;

namespace MelmeLin.Admin.Interfaces.EntityFramework
{
    /// <summary>
    /// Holds SQL scripts registered per component and key under a provider prefix
    /// </summary>
    public abstract class ScriptProviderBase
    {
        string m_ProviderPrefix;

        readonly Dictionary<string, string> m_Scripts = new Dictionary<string, string>();

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="providerPrefix">prefix of the script keys for this provider</param>
        public ScriptProviderBase(string providerPrefix)
        {
            this.m_ProviderPrefix = providerPrefix;
        }

        /// <summary>
        /// register script from code
        /// </summary>
        public void RegisterScript(string componentName, string key, string sql)
        {
            // The key is prefix_component_key, e.g. "P", "Jas", "Init" gives "P_Jas_Init".
            // Registering the same key again replaces the earlier script.
            this.m_Scripts[string.Format("{0}_{1}_{2}", this.m_ProviderPrefix, componentName, key)] = sql;
        }

        /// <summary>
        /// get script for key
        /// </summary>
        public string GetScript(string componentName, string key)
        {
            // An unregistered key throws KeyNotFoundException instead of returning null.
            return this.m_Scripts[string.Format("{0}_{1}_{2}", this.m_ProviderPrefix, componentName, key)];
        }
    }
}
