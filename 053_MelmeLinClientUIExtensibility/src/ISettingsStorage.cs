/*
 * Settings indexed by component and property name, plus a read-only overload with a default value.
 */
using System.ComponentModel;

namespace MelmeLin.Client.UI.Extensibility
{
    public interface ISettingsStorage : INotifyPropertyChanged
    {
        object this[string Component, string Property, object Default] { get; }

        object this[string Component, string Property] { get; set; }
    }
}
