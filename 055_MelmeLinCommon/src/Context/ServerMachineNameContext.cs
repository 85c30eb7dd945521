/*
 * Holds an optional context id with a string form, and gives each thread its own lazily created
 * ServerMachineNameContext.
 */
using MelmeLin.Common.Context;
using MelmeLin.Common.WCF.Extensions;


namespace MelmeLin.Common.Context
{
    public abstract class ContextContainerBase
    {
        public System.Guid? CurrentContextId
        {
            get;
            set;
        }

        public string CurrentContextIdStr
        {
            // An unset id gives an empty string rather than null.
            get { return (this.CurrentContextId == null ? string.Empty : this.CurrentContextId.ToString()); }
        }
    }
}


namespace MelmeLin.Common.Context
{
    public class ServerMachineNameContext : MachineNameContext
    {
        [System.ThreadStatic]
        private static ServerMachineNameContext _instance;

        public static ServerMachineNameContext Instance
        {
            // The field is per thread, so each thread builds its own instance on first read.
            get { return _instance ?? (_instance = new ServerMachineNameContext()); }
        }
    }
}
