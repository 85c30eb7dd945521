using System.Runtime.Serialization;

namespace MelmeLin.Common.SmartList
{
  /// <summary>
  /// Условие фильтра списка: свойство, предикат и значения.
  /// </summary>
  [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.LINQ")]
  [KnownType(typeof(EqualFilterParameter))]
  public class FilterParameter
  {
    [DataMember]
    public string PropertyName { get; set; }

    [DataMember]
    public string Predicate { get; set; }

    [DataMember]
    public object[] Values { get; set; }
  }

  /// <summary>
  /// Фильтр на равенство свойства одному значению.
  /// </summary>
  [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.LINQ")]
  public class EqualFilterParameter : FilterParameter
  {
    public EqualFilterParameter(string propertyName, object value)
    {
      PropertyName = propertyName;
      Values = new[] { value };
    }
  }

  /// <summary>
  /// Сортировка страницы списка по одному свойству.
  /// </summary>
  [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SYRERIX.Common.LINQ")]
  public class SortParameter
  {
    public SortParameter(string propertyId, bool asc)
    {
      PropertyId = propertyId;
      Asc = asc;
    }

    [DataMember]
    public string PropertyId { get; set; }

    [DataMember]
    public bool Asc { get; set; }
  }
}
