/*
 * Builds the sync-token base configuration from a registry path: the client's settings path with a
 * "\Default" subkey appended.
 */
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Client.UI.Extensibility;


namespace Aladdin.EMS.Client.UI.Extensions
{
    public class SyncTokenClientConfig : SyncTokenConfigBase
    {
        public SyncTokenClientConfig()
            :base(Config.RegistrySettingsPath + @"\Default")
        {
        }
    }
}
