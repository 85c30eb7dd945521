/*
 * Feeds configuration values to the StsSpecificDnsQuery base from the host config manager, looked
 * up under the component name given at construction. A read that yields null or throws falls back
 * to the caller's default, and a throw is also logged. Each mandatory name is read without a
 * default, and any exception from that read is dropped.
 */
using System;
using System.Collections.Generic;
using SYRERIX.Common.Host.Interfaces;
using log4net;

namespace MelmeLin.Client.Components
{
    /// <summary>
    /// Берём из конфигурации сервера
    /// </summary>
    internal class ServerStsSpecificDnsQuery : Common.StsSpecificDnsQuery
    {
        private IConfigManager _configManager;
        private string _componentName;

        public ServerStsSpecificDnsQuery(string componentName, IConfigManager configManager, ILog logger)
            : base(logger)
        {
            _configManager = configManager;
            _componentName = componentName;
        }

        protected override string GetConfigParam(string name, string defaultValue)
        {
            try
            {
                var timeout = _configManager[_componentName, name, defaultValue];
                // A non-null value is returned as its ToString() text, so a stored 30 comes back
                // as "30".
                return (timeout != null) ? timeout.ToString() : defaultValue;
            }
            catch (Exception e)
            {
                // Logs the message and stack trace, then returns the default instead of
                // rethrowing.
                Log("Get config param '{0}' Exception: {1} {2}", name, e.Message, e.StackTrace);
                return defaultValue;
            }
        }

        protected override void OnMandatoryParams(List<string> names)
        {
            foreach (string name in names)
            {
                try
                {
                    var timeout = _configManager[_componentName, name];
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
