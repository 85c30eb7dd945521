/*
 * Exposes a read-only ICommandContext for the component that implements it.
 */
using SYRERIX.Common.Host.Interfaces;

namespace MelmeLin.Interfaces
{
    public interface IComponentWithContext
    {
        ICommandContext Context
        { 
            get;
        }
    }
}
