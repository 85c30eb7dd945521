using System.Runtime.Serialization;

// Типы, используемые для обмена между Клиентом и Сервером
namespace MelmeLin.Client.Interfaces
{
	// Клиентское приложение
	//-------------------------------------------------------------------------------

	// Статус объекта
	[DataContract]
	public enum EObjectStatus
	{
		/// <summary>
		/// Values are part of the data contract sent between client and server; changing a number
		/// breaks exchange with peers that still use it.
		/// </summary>
		[EnumMember] Unknown        = 0,
		[EnumMember] Registered     = 1, // Покана иб
		[EnumMember] NotRegistered  = 2, // Не из списка
		[EnumMember] Blocked        = 3  // Заблокирована	
	}
	
	// Режимы функционирования
	[DataContract]
	public enum EClientMode
	{
		/// <summary>
		/// There is no zero member, so a default value of this enum matches no named mode.
		/// </summary>
		[EnumMember] Autonomous		= 1, // Автономный режим
		[EnumMember] Licensed		= 2, // Лицензированный режим
		[EnumMember] NotLicensed	= 3, // Нелицензированный режим		
	}
	
	/// <summary>
	/// Numbers are serialized over WCF; add new states at the end rather than renumbering.
	/// </summary>
	[DataContract]
	public enum EConnectionState
	{
		[EnumMember] Unknown = 0,                 // Неизвестное состояние
		[EnumMember] Connected = 1,               // Подключено
		[EnumMember] ClientServiceNotConnected = 2, // Нет подключения к клиентской Службе
		[EnumMember] ServerNotConnected = 3,      // Нет подключения к серверу приложений
		[EnumMember] WorkstationNotAuthorized = 4,  // Новая рабочая станция не авторизована на сервере
		[EnumMember] UserNotAuthorized = 5,       // Пользователь с заданным Иб идентификатором не авторизован на сервере		
		[EnumMember] ServerNotRunning = 6,			// Сервер не запущен или недоступен
		/// <summary>
		/// Signals that client and server versions do not match.
		/// </summary>
		[EnumMember] ClientVersionError = 7		// Ошибка версий.
	}	
}
