// Stand-in for SYRERIX.Common.Host.Interfaces.ICommandContext and ICompaundService (SYRERIX framework,
// not in the tree): how hosted components find each other and the service that runs them.
namespace SYRERIX.Common.Host.Interfaces
{
    public interface ICompaundService
    {
        string InstanceName { get; }
        string EventLogName { get; }
        IComponent Host { get; }
        IService Service { get; }
        EComponentStatus Status { get; }
    }

    public interface ICommandContext : ICompaundService
    {
        /// <summary>The first registered object of type T (component or service object).</summary>
        T GetComponent<T>();

        /// <summary>The object registered under the name, or the component with that name.</summary>
        T GetComponent<T>(string name);

        /// <summary>The registered components, in registration order.</summary>
        IComponent[] GetComponents();
    }
}
