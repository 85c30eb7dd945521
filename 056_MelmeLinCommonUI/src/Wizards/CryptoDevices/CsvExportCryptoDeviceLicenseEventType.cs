namespace MelmeLin.Common.UI.Wizards.CryptoDevices
{
	/// <summary>
	/// Тип события процесса экспорта лицензий устройств в CSV
	/// </summary>
	public enum CsvExportCryptoDeviceLicenseEventType
	{
		/// <summary>
		/// Лицензии успешно экспортированы в файл
		/// </summary>
		Exported,

		/// <summary>
		/// Операция экспорта лицензий была пропущена
		/// </summary>
		Skipped,

		/// <summary>
		/// Лицензии успешно удалены
		/// </summary>
		Deleted,

		/// <summary>
		/// Удаление лицензий не настоящестлось по причине возникновения ошибки
		/// </summary>
		DeleteError,

		/// <summary>
		/// Ошибка при обработке лицензий
		/// </summary>
		Error,
	}
}
