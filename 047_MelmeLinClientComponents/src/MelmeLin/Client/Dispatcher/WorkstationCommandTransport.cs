/*
 * Implements the admin workstation-sync command transport by forwarding each command and its
 * timeout to the client dispatcher given at construction.
 */
using System;

namespace MelmeLin.Client.Dispatcher
{
    public class WorkstationCommandTransport : Admin.Interfaces.Actions.WorkstationSync.IWorkstationCommandTransport
    {
        Client.Interfaces.IDispatcher _dispatcher;

        public WorkstationCommandTransport(Client.Interfaces.IDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public Admin.Interfaces.Actions.WorkstationSync.WorkstationCommandResult ExecuteWorkstationCommand(Admin.Interfaces.Actions.WorkstationSync.WorkstationCommand command, TimeSpan timeout)
        {
            // Timeout and result handling are left entirely to the dispatcher; the result is
            // returned unchanged.
            return _dispatcher.ExecuteWorkstationCommand(command, timeout);
        }
    }
}
