namespace MelmeLin.Common.SmartList
{
  /// <summary>
  /// Adds filter conditions on top of the base search parameter.
  /// </summary>
  public interface IFilterSearchParam : IEmptySearchParam
  {
    FilterParameter[] FilterParameter { get; set; }
  }

  /// <summary>
  /// Параметр, содержащий поле для поиска в списке объектов, включая удаленные.
  /// </summary>
  public interface IIncludeDeletedSearchParam : IEmptySearchParam
  {
    /// <summary>
    /// Если установлено true, должны присутствовать как удаленные, так и недаленные записи. 
    /// </summary>
    bool IncludeDeleted { get; set; }
  }

  /// <summary>
  /// Параметр, содержащий поле для поиска в списке объектов.
  /// </summary>
  public interface ISearchTextParam : IEmptySearchParam
  {
    /// <summary>
    /// Строка поиска.
    /// </summary>
    string SearchString { get; set; }
  }

  /// <summary>
  /// интерфейс, в таком случае ListView в настоящий момент будет поддерживать DataSource и подгрузку данных по мере скроллирования вниз
  /// </summary>
  public interface IUseVirtualListView
  {
    /// <summary>
    /// This interface does not extend IEmptySearchParam, unlike the others here, so a parameter
    /// class implements it alongside one of them.
    /// </summary>
    bool UseVirtualListView {get; set;}
  }

  /// <summary>
  /// Параметр, содержащий поле для поиска в списке объектов и селекта определённых колонок.
  /// </summary>
  public interface IVisibleColumnsSearchParam : ISearchTextParam, IEmptySearchParam
  {
    /// <summary>
    /// Параметр для запроса выборки только определённых колонок
    /// </summary>
    string[] VisibleColumns {get; set;}
  }
}
