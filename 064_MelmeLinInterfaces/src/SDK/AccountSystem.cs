// Written for this build: the account system SDK types that the manager contracts name and no file holds
// (MelmeLin.SDK.AccountSystem); the callers use no member of them.
using System.Runtime.Serialization;

namespace MelmeLin.SDK.AccountSystem
{
    /// <summary>
    /// A user account property that an account system type supports.
    /// </summary>
    [DataContract]
    public class SupportedAccountProperty
    {
    }

    /// <summary>
    /// A connected account system.
    /// </summary>
    public interface IAccountSystem
    {
    }
}
