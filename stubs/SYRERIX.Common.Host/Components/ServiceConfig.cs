// Stand-in for SYRERIX.Common.Host.Components.ServiceConfig (SYRERIX framework, not in the tree): the
// settings of the service itself, read and written through the config manager.
using System;
using SYRERIX.Common.Host.Interfaces;

namespace SYRERIX.Common.Host.Components
{
    public class ServiceConfig : IServiceConfig
    {
        public const string cCfgID = "ID";
        public const string cCfgOnBatteryAction = "OnBatteryAction";
        public const string cCfgEnableSuspend = "EnableSuspend";

        private readonly IConfigManager m_ConfigManager;

        public ServiceConfig(IConfigManager configManager)
        {
            Helpers.CheckNull(configManager, "configManager");
            m_ConfigManager = configManager;
        }

        public virtual string Name
        {
            get { return "Service"; }
        }

        /// <summary>Persistent ID of this installation; empty until it is set.</summary>
        public string ID
        {
            get { return Convert.ToString(m_ConfigManager[Name, cCfgID, string.Empty]); }
            set { m_ConfigManager[Name, cCfgID] = value; }
        }

        /// <summary>What the service does when the computer goes on battery.</summary>
        public EOnPowerEventBehaviour OnBatteryAction
        {
            get
            {
                object value = m_ConfigManager[Name, cCfgOnBatteryAction, null];
                EOnPowerEventBehaviour result;
                if (value is int)
                    return (EOnPowerEventBehaviour)(int)value;
                if (value != null && Enum.TryParse(value.ToString(), true, out result))
                    return result;
                return EOnPowerEventBehaviour.epebContinue;
            }
            set { m_ConfigManager[Name, cCfgOnBatteryAction] = value.ToString(); }
        }

        /// <summary>Whether the computer may suspend while the service runs.</summary>
        public bool EnableSuspend
        {
            get
            {
                object value = m_ConfigManager[Name, cCfgEnableSuspend, null];
                bool result;
                if (value is int)
                    return (int)value != 0;
                if (value != null && bool.TryParse(value.ToString(), out result))
                    return result;
                return true;
            }
            set { m_ConfigManager[Name, cCfgEnableSuspend] = value.ToString(); }
        }
    }
}
