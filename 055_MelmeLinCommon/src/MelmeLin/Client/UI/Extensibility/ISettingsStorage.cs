using System.ComponentModel;

namespace MelmeLin.Client.UI.Extensibility
{
    /// <summary>
    /// Хранилище настроек модулей пользовательского интерфейса
    /// </summary>
    public interface ISettingsStorage : INotifyPropertyChanged
    {
        /// <summary>
        /// Получение значения сохраняемого параметра
        /// </summary>
        /// <param name="Component">Название компонента</param>
        /// <param name="Property">Название свойства</param>
        /// <param name="Default">Значение по умолчанию</param>
        object this[string Component, string Property, object Default] { get; }

        /// <summary>
        /// Значение сохраняемого параметра
        /// </summary>
        /// <param name="Component">Название компонента</param>
        /// <param name="Property">Название свойства</param>
        object this[string Component, string Property] { get; set; }
        
    }
}
