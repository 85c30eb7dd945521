namespace MelmeLin.Common.UI.Wizards.CryptoDevices
{
	/// <summary>
	/// Тип события процесса экспорта инсталяционных пакетов устройств в CSV
	/// </summary>
	public enum CsvExportCryptoDevicePackageEventType
	{
		/// <summary>
		/// Пакеты успешно экспортированы в файл
		/// </summary>
		Exported,

		/// <summary>
		/// Операция экспорта пакетов была пропущена
		/// </summary>
		Skipped,

		/// <summary>
		/// Пакеты успешно удалены
		/// </summary>
		Deleted,

		/// <summary>
		/// Удаление пакетов не настоящестлось по причине возникновения ошибки
		/// </summary>
		DeleteError,

		/// <summary>
		/// Ошибка при обработке пакетов
		/// </summary>
		Error,
	}
}
