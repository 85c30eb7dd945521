namespace MelmeLin.Common.AccountSystem
{
    /// <summary>
    /// Параметры иерархического поиска в системе учетных записей
    /// </summary>
    public interface IAccountSystemHierarchySearchParam
    {
        /// <summary>
        /// Идентификатор системы учетных записей
        /// </summary>
        int AccountSystemId { get; set; }

        /// <summary>
        /// Идентификатор родительского контейнера
        /// </summary>
        string ParentObjectId { get; set; }

        /// <summary>
        /// Вывод всех дочерних объектов 
        /// </summary>
        bool ShowAllChildren { get; set; }
    }
}
