namespace MelmeLin.Common.SmartList
{
  /// <summary>
  /// Корневой интерфейс параметров поиска в списках объектов.
  /// </summary>
  public interface IEmptySearchParam
  {
  }
}
