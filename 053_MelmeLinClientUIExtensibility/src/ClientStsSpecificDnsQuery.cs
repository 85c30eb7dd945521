/*
 * Supplies STS query settings from the machine-wide registry: each parameter is read from the
 * TransportManager section of a Default subkey under the client's settings path in HKLM.
 */
using MelmeLin.Common;
using log4net;

namespace MelmeLin.Client.UI.Extensibility
{
    internal class ClientStsSpecificDnsQuery : StsSpecificDnsQuery
    {
        private RegistrySettingsStorageHKLM _storage;

        public ClientStsSpecificDnsQuery(ILog logger) :
            base(logger)
        {
            _storage = new RegistrySettingsStorageHKLM(Config.RegistrySettingsPath + "\\Default");
        }

        protected override string GetConfigParam(string name, string defaultValue)
        {
            try
            {
                // A missing or non-string value falls back to the default, and a read exception is
                // logged and also yields the default.
                return (_storage["TransportManager", name, defaultValue] as string) 
                       ?? defaultValue;
            }
            catch (System.Exception ex)
            {
                Log("Get config param '{0}' Exception: {1} {2}", name, ex.Message, ex.StackTrace);
                return defaultValue;
            }
        }

        protected override void OnMandatoryParams(System.Collections.Generic.List<string> names)
        {
        }
    }
}
