using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{
	/// <summary>
	/// Команда-заглушка для синхронизации
	/// В случаях, когда не требуется выполение ни одной из команд EnumCertCommand|EnumDataObjectCommand|EnumSecurLogonDataCommand,
	/// Workstation должен выполнить дооперативизацию списка токенов.
	/// Для этого команда StubReadTokenCommand используется только для передачи управления Workstation.
	/// </summary>
	[DataContract]
	public class StubReadTokenCommand : ReadTokenCommandBase
	{
	}

	/// <summary>
	/// Результат выполения команды StubReadTokenCommand
	/// </summary>
	[DataContract]
	public class StubReadTokenCommandResult : ReadTokenCommandResultBase
	{
	}
}
