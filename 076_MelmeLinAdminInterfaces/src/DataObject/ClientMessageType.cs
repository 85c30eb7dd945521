namespace MelmeLin.Admin.Interfaces.DataObject
{
	/// <summary>
    /// Допустимые типы сообщений в рамках сервера администрирования. 
	/// </summary>
	public enum ClientMessageType
	{
		// операция над объектом или связанной с объектом информации (поддерживает маску состояния)
		EXECUTE_OPERATION = 1,
		// оповещение об изменении кэша данных
		CACHE,
		// требование получить конфигурацию клиента
		GET_CONFIGURATION
	}
}
