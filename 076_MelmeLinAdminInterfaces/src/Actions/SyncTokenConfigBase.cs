/*
 * Reads two sync timeout settings from HKLM registry storage, under a path chosen by the derived
 * class, and falls back to fixed defaults. Each property goes to storage again on every access,
 * because nothing is cached.
 */
using MelmeLin.Common.RegistrySettingsStorage;


namespace MelmeLin.Admin.Interfaces.Actions {
	// Настройки синхронизации.
	public abstract class SyncTokenConfigBase : ISyncTokenConfig {
		// Ключ настроек синхронизации.
		private const string cSyncTokenConfigKey = @"SyncTokenSettings";
		// Значение времени, по истечении которого считать. что токен подключен.
		private const string cCheckSyncTimeout = @"CheckSyncTimeout";
		// Значение времени, по истечении которого считать. что токен больше не подключен.
		private const string cTotalSyncTimeout = @"TotalSyncTimeout";

		private const int cDefaultCheckSyncTimeoutValue = 120;
		private const int cDefaultTotalSyncTimeoutValue = 600;

		private readonly RegistrySettingsStorageHKLM m_SettingsStorage;


		/// <summary>
		/// The registry path comes from the subclass. The key and value names under it are fixed by
		/// the constants above.
		/// </summary>
		protected SyncTokenConfigBase(string registrySettingsPath) {
			m_SettingsStorage = new RegistrySettingsStorageHKLM(registrySettingsPath);
		}

		public int CheckSyncTimeout {
			get {
				int value = cDefaultCheckSyncTimeoutValue;
				value = (int)m_SettingsStorage[cSyncTokenConfigKey, cCheckSyncTimeout, cDefaultCheckSyncTimeoutValue];
				// Zero or negative stored values count as unset. For example, a stored 0 yields
				// 120.
				if (value <= 0) return cDefaultCheckSyncTimeoutValue;
				return value;
			}
		}

		public int TotalSyncTimeout {
			get {
				int value = cDefaultTotalSyncTimeoutValue;
				value = (int)m_SettingsStorage[cSyncTokenConfigKey, cTotalSyncTimeout, cDefaultTotalSyncTimeoutValue];
				// Same fallback as the check timeout. For example, a stored -5 yields 600.
				if (value <= 0) return cDefaultTotalSyncTimeoutValue;
				return value;
			}
		}
	}
}
