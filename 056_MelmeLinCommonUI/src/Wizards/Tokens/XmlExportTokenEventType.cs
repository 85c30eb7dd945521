namespace MelmeLin.Common.UI.Wizards.Tokens
{
	/// <summary>
	/// Тип события процесса экспорта токенов в XML
	/// </summary>
	public enum XmlExportTokenEventType
	{
		/// <summary>
		/// Токены успешно экспортированы в файл
		/// </summary>
		Exported,

		/// <summary>
		/// Операция экспорта токенов была пропущена
		/// </summary>
		Skipped,

		/// <summary>
		/// Токены успешно удалены
		/// </summary>
		Deleted,

		/// <summary>
		/// Удаление токенов не настоящестлось по причине возникновения ошибки
		/// </summary>
		DeleteError,

		/// <summary>
		/// Ошибка при обработке токенов
		/// </summary>
		Error,
	}
}
