namespace MelmeLin.Common.UI.Wizards.CryptoDevices
{
	/// <summary>
	/// Тип события процесса импорта лицензий устройств из CSV файлов
	/// </summary>
	public enum CsvImportCryptoDeviceLicenseEventType
	{
		/// <summary>
		/// Лицензия успешно зарегистрированна
		/// </summary>
		Registered,

		/// <summary>
		/// Лицензия успешно обновлена
		/// </summary>
		Updated,

		/// <summary>
		/// Лицензия пропущена
		/// </summary>
		Skipped,

		/// <summary>
		/// При обработке лицензии возникла ошибка
		/// </summary>
		Error,
	}
}
