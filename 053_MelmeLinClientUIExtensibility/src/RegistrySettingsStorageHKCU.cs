/*
 * Binds the base registry settings storage to the current user hive at the given path.
 */
using Microsoft.Win32;

namespace MelmeLin.Client.UI.Extensibility
{
	public class RegistrySettingsStorageHKCU : RegistrySettingsStorage
	{
		public RegistrySettingsStorageHKCU(string path)
			: base(Registry.CurrentUser, path)
		{
		}
	}
}
