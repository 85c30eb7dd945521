using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Базовый класс для команд, 
	/// предполагающих чтение информации с токена
	/// </summary>
	[DataContract]
	public class ReadTokenCommandBase : TokenCommand
	{
		/// <summary>
		/// A static field, not a constant, so it can be reassigned at runtime. It marks an unset
		/// identifier.
		/// </summary>
		public static int EmptyId = -1;

		/// <summary>
		/// Selects the connector that holds the token.
		/// </summary>
		[DataMember]
		public string ConnectorId { get; set; }

		/// <summary>
		/// This value is not included in ToString output.
		/// </summary>
		[DataMember]
		public int ProfileId { get; set; }

		/// <summary>
		/// Token identifier. It may be null, and ToString prints "null" for it.
		/// </summary>
		[DataMember]
		public string TokenId { get; set; }

		/// <summary>
		/// Имя класса. Используется при отладке
		/// </summary>
		[IgnoreDataMember]
		public override string Name
		{
			// Overrides Name to report the concrete command type.
			get { return GetType().Name; }
		}

		/// <summary>
		/// Информация о команде
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// A trailing ", " is left so that derived ToString methods can append their fields.
			return string.Format("Name: '{0}', ConnectorId: '{1}', TokenId: '{2}', ", Name, ConnectorId, TokenId ?? "null");
		}
	}

	/// <summary>
	/// Результат выполнения команд, предполагающих чтение информации с токена
	/// </summary>
	[DataContract]
	public class ReadTokenCommandResultBase : TokenCommandResult
	{
		/// <summary>
		/// Echoes the connector of the command.
		/// </summary>
		[DataMember]
		public string ConnectorId { get; set; }

		/// <summary>
		/// This value is not included in ToString output.
		/// </summary>
		[DataMember]
		public int ProfileId { get; set; }

		/// <summary>
		/// Echoes the token identifier.
		/// </summary>
		[DataMember]
		public string TokenId { get; set; }

		/// <summary>
		/// Имя класса. Используется при отладке
		/// </summary>
		[IgnoreDataMember]
		public override string Name
		{
			// Reports the concrete result type name.
			get { return GetType().Name; }
		}

		/// <summary>
		/// Информация о результата выполнения команды
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Same trailing-separator format as the command, for appending by subclasses.
			return string.Format("Name: '{0}', ConnectorId: '{1}', TokenId: '{2}', ", Name, ConnectorId, TokenId ?? "null");
		}
	}
}
