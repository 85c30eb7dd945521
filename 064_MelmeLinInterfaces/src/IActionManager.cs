/*
 * Declares an action exchange: BeginAction returns ActionDataToClient, ProcessAction returns a
 * bool and hands back new client data through its out parameter, and FinishAction yields an
 * ActionType.
 */
using MelmeLin.Common;
using MelmeLin.Admin.Interfaces;

using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Accounts;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Interfaces
{
    public interface IActionManager
    {
        ActionDataToClient BeginAction(ActionParams actionParams, ActionBehaviourType actionBehaviourType);
        bool ProcessAction(ActionDataToServer dataToServer, out ActionDataToClient dataToClient);
        ActionType FinishAction(ActionDataToServer dataToServer);

        ServerActionResultBase ExecuteServerAction(string actionName, ServerActionArgsBase actionArgs);
    }
}
