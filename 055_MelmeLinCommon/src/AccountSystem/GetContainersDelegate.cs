namespace MelmeLin.Common.AccountSystem
{
    /// <summary>
    /// Делегат метода, возвращающего дочерние контейнеры
    /// </summary>
    /// <param name="parentId">идентификатор родительского контейнера</param>
    /// <returns>дочерние контейнеры</returns>
    public delegate Container[] GetContainersDelegate(string parentId);
}
