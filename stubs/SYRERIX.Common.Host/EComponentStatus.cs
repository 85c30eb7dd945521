// Stand-in for SYRERIX.Common.Host.EComponentStatus (SYRERIX framework, not in the tree): the state of a
// component or of the whole service. The names used by different parts of the client for one state
// are aliases with one value; only the ces* names and Stopped/Error cross the wire.
using System.Runtime.Serialization;

namespace SYRERIX.Common.Host
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.Host")]
    public enum EComponentStatus
    {
        [EnumMember]
        cesConstructed = 0,
        [EnumMember]
        cesInitialized = 1,
        [EnumMember]
        cesStarting = 2,
        [EnumMember]
        cesStarted = 3,
        [EnumMember]
        cesPaused = 4,
        [EnumMember]
        Stopped = 5,
        [EnumMember]
        Error = 6,

        STOPPED = Stopped,
        Starting = cesStarting,
        Running = cesStarted,
        /// <summary>The service runs with all its components.</summary>
        AllWsOk = cesStarted,
        Paused = cesPaused
    }
}
