/*
 * Binds the base registry settings storage to the local machine hive at the given path.
 */
using Microsoft.Win32;

namespace MelmeLin.Client.UI.Extensibility
{
	public class RegistrySettingsStorageHKLM : RegistrySettingsStorage
	{
		public RegistrySettingsStorageHKLM(string path)
			: base(Registry.LocalMachine, path)
		{
		}
	}
}
