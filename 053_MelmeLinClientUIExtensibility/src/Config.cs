/*
 * Static access point for client settings. STS and transport values are delegated to a
 * ClientStsSpecificDnsQuery that reads HKLM. Session and update-monitor values are read from and
 * written to the current user's registry under RegistrySettingsPath, in the SessionManager and
 * UpdateMonitor sections. Only the workstation name is cached; every session and update-monitor
 * property reads storage on each access, so registry changes show on the next read.
 */
using System.Linq;
using MelmeLin.Common;
using SYRERIX.Common;
using log4net;

namespace MelmeLin.Client.UI.Extensibility
{
    public static class Config
    {
        /// <summary>
        /// Static fields initialize in text order, and the ClientStsSpecificDnsQuery built below
        /// reads this path and receives Logger, so this field and Logger must stay declared before
        /// _stsSettings.
        /// </summary>
        public static string RegistrySettingsPath = @"Software\Aladdin\Enterprise Application Platform Client";
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Config));
        private static readonly RegistrySettingsStorageHKCU _settingsStorage = new RegistrySettingsStorageHKCU(RegistrySettingsPath);
        
        private const int DefaultUpdateMonitorWaitTimeout = 60;
        private static string _workstationFullName;

        private static ClientStsSpecificDnsQuery _stsSettings = new ClientStsSpecificDnsQuery(Logger);
        public static string WorkstationFullName
        {
            get
            {
                // Built on first read and kept for the process lifetime, with no locking, so
                // concurrent first reads may each build it with the same result; a domain member
                // PC01 in corp.example gives corp.example\PC01.
                return _workstationFullName ?? (_workstationFullName = GetWorkStationFullName());
            }
        }

        public static bool DisableCrlValidation
        {
            get
            {
                // These STS settings come from the HKLM-backed query object, not from the per-user
                // storage used by the session properties.
                return _stsSettings.IsDisableCrlValidation();
            }
        }

        public static bool EstablishSecurityContext
        {
            get
            {
                return _stsSettings.IsEstablishSecurityContext();
            }
        }

        public static bool UseLegacyEndpoint
        {
            get
            {
                return _stsSettings.IsUseLegacyEndpoint();
            }
        }

        public static SecurityProtocolType SecurityProtocol
        {
            get
            {
                return _stsSettings.SecurityProtocol;
            }
        }

        public static string BaseStsAddress
        {
            get
            {
                return _stsSettings.GetStsUrl();
            }
        }

        public static string ServiceAddressFederation
        {
            get
            {
                return _stsSettings.GetClientManagerFederationUrl();
            }
        }

        public static string ServiceAddressConnectivity
        {
            get
            {
                return _stsSettings.GetClientManagerConnectivityUrl();
            }
        }

        public static bool NeedReconfiguration
        {
            get
            {
                return _stsSettings.NeedReconfiguration;
            }
        }

        public static bool OpenSessionOnAppStart
        {
            get
            {
                // The stored value must be text bool.Parse accepts, such as True or false in any
                // case; the fallback text here is False. A non-string value becomes null through
                // the as cast and bool.Parse then throws.
                return bool.Parse((_settingsStorage["SessionManager", "OpenSessionOnAppStart", false.ToString()] as string));
            }
            set
            {
                _settingsStorage["SessionManager", "OpenSessionOnAppStart"] = value;
            }
        }

        public static bool OpenSessionOnResume
        {
            get
            {
                return bool.Parse((_settingsStorage["SessionManager", "OpenSessionOnResume", false.ToString()] as string));
            }
            set
            {
                _settingsStorage["SessionManager", "OpenSessionOnResume"] = value;
            }
        }

        public static bool OpenSessionOnDeviceConnected
        {
            get
            {
                return bool.Parse((_settingsStorage["SessionManager", "OpenSessionOnDeviceConnected", false.ToString()] as string));
            }
            set
            {
                _settingsStorage["SessionManager", "OpenSessionOnDeviceConnected"] = value;
            }
        }

        public static bool OpenSessionOnSwitchOnline
        {
            get
            {
                return bool.Parse((_settingsStorage["SessionManager", "OpenSessionOnSwitchOnline", false.ToString()] as string));
            }
            set
            {
                _settingsStorage["SessionManager", "OpenSessionOnSwitchOnline"] = value;
            }
        }

        public static bool CloseSessionOnDeviceDisconnected
        {
            get
            {
                // This is the only session flag whose fallback is true.
                return bool.Parse((_settingsStorage["SessionManager", "CloseSessionOnDeviceDisconnected", true.ToString()] as string));
            }
            set
            {
                _settingsStorage["SessionManager", "CloseSessionOnDeviceDisconnected"] = value;
            }
        }

        public static bool CloseSessionOnSwitchOffline
        {
            get
            {
                return bool.Parse((_settingsStorage["SessionManager", "CloseSessionOnSwitchOffline", false.ToString()] as string));
            }
            set
            {
                _settingsStorage["SessionManager", "CloseSessionOnSwitchOffline"] = value;
            }
        }

        public static bool RememberLastCredentials
        {
            get
            {
                // The stored key is RememberCredentials, not the property name.
                return bool.Parse((_settingsStorage["SessionManager", "RememberCredentials", false.ToString()] as string));
            }
            set
            {
                _settingsStorage["SessionManager", "RememberCredentials"] = value;
            }
        }
        
        public static string LastCredentialsType
        {
            get
            {
                // No fallback: a missing value returns null.
                return (_settingsStorage["SessionManager", "LastCredentialsType", null] as string);
            }
            set
            {
                _settingsStorage["SessionManager", "LastCredentialsType"] = value;
            }
        }

        public static string LastCredentialsData
        {
            get
            {
                var result = (_settingsStorage["SessionManager", "LastCredentialsData", null] as string);
                if (string.IsNullOrEmpty(result))
                    return string.Empty;

                // A value beginning with <Data> is returned unchanged as plain text. Anything else
                // is treated as Base64 DPAPI output for the current Windows user and decrypted,
                // which throws if it is not valid Base64 or cannot be unprotected.
                if (result.StartsWith("<Data>"))
                    return result;

                result = DpApiCryptography.DecryptString(result);

                return result;
            }
            set
            {
                // Nonempty values are written Base64-encoded and DPAPI-protected for the current
                // user; null or empty is written as string.Empty.
                _settingsStorage["SessionManager", "LastCredentialsData"] = DpApiCryptography.EncryptString(value);
            }
        }

        public static ELogonPriority? LogonPriority
        {
            get
            {
                var priority = _settingsStorage["SessionManager", "LogonPriority", null] as string;

                if (string.IsNullOrEmpty(priority)) 
                    return null;
                
                ELogonPriority logonPriority;
                // Parsing ignores case, and Enum.TryParse also accepts numeric text; any name that
                // fails to parse yields null instead of an exception.
                return System.Enum.TryParse(priority, true, out logonPriority) ? 
                            (logonPriority) : ((ELogonPriority?) null);
            }
        }

        public static int WaitAfterAppStartBeforeOpenSession
        {
            get
            {
                // Stored in seconds and converted to milliseconds: the fallback 10 becomes 10000.
                return (int)_settingsStorage["SessionManager", "WaitAfterAppStartBeforeOpenSession", 10] * 1000;
            }
        }

        public static int WaitAfterSwitchOnlineBeforeOpenSession
        {
            get
            {
                // The fallback 2 seconds becomes 2000 milliseconds.
                return (int)_settingsStorage["SessionManager", "WaitAfterSwitchOnlineBeforeOpenSession",2] * 1000;
            }
        }
        
        public static int UpdateMonitorWaitTimeout
        {
            get
            {
                // Returned as stored, with no unit conversion, unlike the two wait properties
                // above.
                return (int)_settingsStorage["UpdateMonitor", "UpdateMonitorWaitTimeout", DefaultUpdateMonitorWaitTimeout];
            }
        }
        
        public static int? UpdateNotificationInterval
        {
            get
            {
                // The as cast gives null both when the value is absent and when it is not a boxed
                // int.
                return _settingsStorage["UpdateMonitor", "UpdateNotificationInterval", null] as int?;
            }
        }

        private static string GetWorkStationFullName()
        {
            string rootName = GetRootName();

            return string.Format(@"{0}\{1}", rootName, System.Environment.MachineName);
        }

        private static string GetRootName()
        {
            try
            {
                // Takes the first Win32_ComputerSystem instance from WMI. A domain member yields
                // its domain name, otherwise the workgroup name; a null property yields empty. Any
                // failure is logged as a warning and also yields empty, making WorkstationFullName
                // \PC01.
                System.Management.ManagementObjectSearcher search = new System.Management.ManagementObjectSearcher(
                    new System.Management.SelectQuery("Win32_ComputerSystem"));
                System.Management.ManagementBaseObject computer =
                    search.Get().OfType<System.Management.ManagementBaseObject>().First();

                if (computer.Properties["partofdomain"].Value != null && (bool)computer.Properties["partofdomain"].Value)
                {
                    return computer.Properties["domain"].Value != null ? computer.Properties["domain"].Value.ToString() : string.Empty;
                }

                return computer.Properties["workgroup"].Value != null ? computer.Properties["workgroup"].Value.ToString() : string.Empty;
            }
            catch (System.Exception ex)
            {
                Logger.Warn("Error getting computer root name", ex);
                return string.Empty;
            }
        }
    }
}
