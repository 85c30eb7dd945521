using MelmeLin.Common.AccountSystem;

namespace MelmeLin.Common.UI.Controls.ContainerPicker
{
    public delegate void PathSelectedDelegate(string path);

    /// <summary>
    /// Интерфейс для выбора контейнеров в UI.
    /// </summary>
    public interface IContainerPicker
    {
        GetContainersDelegate GetContainers { set; }
        /// <summary>
        /// Генерируется, когда был выбран контейнер.
        /// </summary>
        event PathSelectedDelegate PathSelected;

        /// <summary>
        /// Возвращает путь до выбранного контейнера.
        /// </summary>
        string SelectedPath { get; }
    }
}
