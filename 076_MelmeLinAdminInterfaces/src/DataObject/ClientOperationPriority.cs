namespace MelmeLin.Admin.Interfaces.DataObject
{
	/// <summary>
	/// Приоритет клиентской операции
	/// </summary>
	public enum ClientOperationPriority
	{
		// приоритет по умолчанию
		Default = 1
	}
}
