namespace MelmeLin.Admin.Interfaces.DataObject
{
	/// <summary>
	/// Код возврата операции
	/// </summary>
	public enum ClientOperationResult
	{
		/// <summary>
		/// Zero is the default value, so an unset result reads as Unknown.
		/// </summary>
		Unknown = 0,
	}
}
