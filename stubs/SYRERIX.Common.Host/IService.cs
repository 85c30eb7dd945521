// Stand-in for SYRERIX.Common.Host.IService and IServiceConfig (SYRERIX framework, not in the tree):
// what a hosted service tells its components about itself.
using SYRERIX.Common.Host.Interfaces;

namespace SYRERIX.Common.Host
{
    public interface IServiceConfig : IComponentConfig
    {
        /// <summary>Persistent ID of this installation.</summary>
        string ID { get; set; }
    }

    public interface IService
    {
        string ServiceName { get; }
        string ServiceDisplayName { get; }
        bool Debug { get; }
        bool IsAutoStart { get; }
        IServiceConfig Config { get; }
    }
}
