/*
 * Data-contract base for server action arguments, each naming its operation.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Commands
{
	[DataContract]
	public abstract class ServerActionArgsBase
	{
		public abstract string OperationName { get; }
	}
}
