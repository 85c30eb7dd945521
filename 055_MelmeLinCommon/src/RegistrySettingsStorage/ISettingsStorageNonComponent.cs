using System.ComponentModel;

namespace MelmeLin.Common.RegistrySettingsStorage
{
  /// <summary>
  /// Интерфейс представленя хранилища данных реестра.
  /// </summary>
  public interface ISettingsStorageNonComponent : INotifyPropertyChanged
  {
    /// <summary>
    /// Доступ на чтение к хранилищу реестра.
    /// </summary>
    object this[string Component, string Property, object Default] { get; }

    /// <summary>
    /// Доступ на запись/чтение к хранилищу реестра.
    /// </summary>
    object this[string Component, string Property] { get; set; }
  }
}
