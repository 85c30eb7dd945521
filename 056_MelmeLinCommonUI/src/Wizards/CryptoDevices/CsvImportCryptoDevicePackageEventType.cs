namespace MelmeLin.Common.UI.Wizards.CryptoDevices
{
	/// <summary>
	/// Тип события процесса импорта инсталляционных пакетов устройств из CSV файлов
	/// </summary>
	public enum CsvImportCryptoDevicePackageEventType
	{
		/// <summary>
		/// Инсталляционный пакет успешно зарегистрирован
		/// </summary>
		Registered,

		/// <summary>
		/// Инсталляционный пакет успешно обновлён
		/// </summary>
		Updated,

		/// <summary>
		/// Инсталляционный пакет пропущен
		/// </summary>
		Skipped,

		/// <summary>
		/// При обработке инсталляционного пакета возникла ошибка
		/// </summary>
		Error,
	}
}
