using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
	/// <summary>
	/// Тип события процесса импорта токенов из XML файлов
	/// </summary>
	[TypeConverter(typeof(LocalizedEnumConverter))]
	public enum XmlImportTokenEventType
	{
		/// <summary>
		/// Токен успешно зарегистрирован
		/// </summary>
		Registered = 0,

		/// <summary>
		/// Токен успешно обновлён
		/// </summary>
		Updated = 1,

		/// <summary>
		/// Токен пропущен
		/// </summary>
		Skipped = 2,

		/// <summary>
		/// При обработке токена возникла ошибка
		/// </summary>
		Error = 3,
	}
}
