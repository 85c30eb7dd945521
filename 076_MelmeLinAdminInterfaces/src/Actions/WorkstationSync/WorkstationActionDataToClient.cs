/*
 * Action data sent to a client for workstation sync. The constructor presets ActionType to
 * WorkstationSync.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.WorkstationSync {
    [DataContract]
    public class WorkstationActionDataToClient : ActionDataToClient {
        public WorkstationActionDataToClient() {
            ActionType = ActionType.WorkstationSync;
        }

        /// <summary>
        /// Builds a reply from server-bound data by copying its Context and its ActionType, which
        /// overwrites the preset value. The reply starts with an empty command array rather than
        /// null.
        /// </summary>
        public static WorkstationActionDataToClient FromDataToServer(WorkstationActionDataToServer dataToServer) {
            var actionData = new WorkstationActionDataToClient();
            actionData.ActionType = dataToServer.ActionType;
            actionData.Context = dataToServer.Context;
            actionData.Commands = new WorkstationCommand[] { };
            return actionData;
        }
    }
}
