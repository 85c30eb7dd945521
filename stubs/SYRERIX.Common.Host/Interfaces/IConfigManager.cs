// Stand-in for the SYRERIX.Common.Host.Interfaces configuration contracts (SYRERIX framework, not in
// the tree): settings per component and property, kept in a settings storage.
using System.ComponentModel;

namespace SYRERIX.Common.Host.Interfaces
{
    public interface ISettingsStorage : INotifyPropertyChanged
    {
        /// <summary>The stored value, or defaultValue when none is stored.</summary>
        object this[string component, string property, object defaultValue] { get; }

        /// <summary>The stored value (null when none is stored); setting null removes it.</summary>
        object this[string component, string property] { get; set; }
    }

    public interface IConfigManager
    {
        /// <summary>The value, or defaultValue when none is stored.</summary>
        object this[string component, string property, object defaultValue] { get; }

        /// <summary>The value; reading a value that is not stored throws.</summary>
        object this[string component, string property] { get; set; }

        /// <summary>Registers a component's settings and the storage that holds them.</summary>
        void AddConfig(IComponentConfig config, ISettingsStorage storage);

        /// <summary>The registered settings of a component, or null.</summary>
        IComponentConfig GetConfig(string name);
    }
}
