using System.ComponentModel;
using MelmeLin.Client.UI.Extensibility;
using Microsoft.Win32;

namespace MelmeLin.Common.RegistrySettingsStorage
{
  /// <summary>
  /// Хранилище настроек в реестре: компонент - подраздел пути, свойство - значение в нём.
  /// </summary>
  public abstract class RegistrySettingsStorage : ISettingsStorageNonComponent, ISettingsStorage
  {
    private readonly RegistryKey _root;
    private readonly string _regPath;

    protected RegistrySettingsStorage(RegistryKey root, string path)
    {
      Helpers.CheckNull(root, "Root");
      Helpers.CheckNull(path, "Path");
      _root = root;
      _regPath = path;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public object this[string Component, string Property, object Default]
    {
      get
      {
        using (RegistryKey key = _root.OpenSubKey(_regPath + "\\" + Component))
        {
          return key == null ? Default : key.GetValue(Property, Default);
        }
      }
    }

    public object this[string Component, string Property]
    {
      get { return this[Component, Property, null]; }
      set
      {
        using (RegistryKey key = _root.CreateSubKey(_regPath + "\\" + Component))
        {
          if (value == null)
            key.DeleteValue(Property, false);
          else
            key.SetValue(Property, value);
        }
        if (PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs(Property));
      }
    }
  }
}
