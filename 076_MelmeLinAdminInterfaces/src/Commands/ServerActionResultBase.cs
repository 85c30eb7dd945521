/*
 * Empty data-contract base type from which server action result classes derive.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Commands
{
	[DataContract]
	public abstract class ServerActionResultBase
	{
	}
}
