using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync
{
	/// <summary>
	/// Контейнер сообщений об изменении в системе токена для отправки на сервер
	/// </summary>
	[DataContract]
	public class WorkstationActionDataToServer : ActionDataToServer
	{
		/// <summary>
		/// Sets the action type so that a report built from scratch is routed as a workstation
		/// synchronization.
		/// </summary>
		public WorkstationActionDataToServer()
		{
			ActionType = ActionType.WorkstationSync;
		}

		public static WorkstationActionDataToServer FromDataToClient(WorkstationActionDataToClient dataToClient)
		{
			// Copies only the action type and context from the client message. Results start as an
			// empty array, not null, so readers can enumerate it at once (of the declared element
			// type: Mono's serializer refuses a covariant array).
			var retval = new WorkstationActionDataToServer
			             	{
			             		ActionType = dataToClient.ActionType,
			             		Context = dataToClient.Context,
			             		Results = new TokenCommandResult[0]
			             	};
			return retval;
		}
	}
}
