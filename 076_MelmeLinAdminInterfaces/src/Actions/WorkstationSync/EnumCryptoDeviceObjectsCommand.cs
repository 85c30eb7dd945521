using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
	/// <summary>
	/// Команда запроса списка установленных криптоустройств с лицензиями.
	/// </summary>
	[DataContract]
	public class EnumCryptoDeviceObjectsCommand : WorkstationCommand
    {
    }
}
