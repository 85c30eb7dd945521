using System.Runtime.Serialization;

namespace MelmeLin.Common.SDKBase
{
    /// <summary>
    /// Fault detail of the server contracts ([FaultContract(typeof(FaultInf))]).
    /// </summary>
    [DataContract]
    public class FaultInf
    {
    }
}
