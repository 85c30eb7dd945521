/*
 * Describes one list column: the object property it shows, the server fields that sort it, its
 * caption, tooltip and value type. The shorter constructors all chain to the four-argument array
 * form. A single sortField becomes a one-element array, and a missing sortField falls back to the
 * property name. New instances start hidden (VisibleIndex -1), sortable, ascending and bound, and
 * the other flags start false.
 */
using System;

namespace MelmeLin.Common.SmartList
{
  /// <summary>
  /// Описание колонки списка: свойство объекта, поля сортировки, заголовок и тип значения.
  /// </summary>
  public class SortPropertyInfo
  {
    /// <summary>
    /// Uses propertyName as the only sort field as well: ("Name", "Title") sorts by "Name" and
    /// shows the caption "Title".
    /// </summary>
    public SortPropertyInfo(string propertyName, string caption)
      : this(propertyName, propertyName, caption, null)
    {
    }

    public SortPropertyInfo(string propertyName, string sortField, string caption)
      : this(propertyName, sortField, caption, null)
    {
    }

    public SortPropertyInfo(string propertyName, string sortField, string caption, Type propertyType)
      : this(propertyName, new[] { sortField }, caption, propertyType)
    {
    }

    public SortPropertyInfo(string propertyName, string sortField, string caption, string toolTip, Type propertyType)
      : this(propertyName, new[] { sortField }, caption, propertyType)
    {
      // ToolTip is set only here; every other constructor leaves it null.
      ToolTip = toolTip;
    }

    public SortPropertyInfo(string propertyName, string[] sortFields, string caption, Type propertyType)
    {
      PropertyName = propertyName;
      SortFields = sortFields;
      Caption = caption;
      PropertyType = propertyType;
      VisibleIndex = -1;
      AllowSort = true;
      Asc = true;
      IsBound = true;
    }

    /// <summary>Имя свойства объекта.</summary>
    public string PropertyName { get; private set; }

    /// <summary>Поля, по которым сортирует сервер.</summary>
    public string[] SortFields { get; private set; }

    public string Caption { get; private set; }

    /// <summary>Подсказка к заголовку колонки.</summary>
    public string ToolTip { get; private set; }

    public Type PropertyType { get; private set; }

    /// <summary>Позиция видимой колонки; -1 - колонка скрыта.</summary>
    public int VisibleIndex { get; set; }

    public bool DefaultSort { get; set; }

    public bool AllowSort { get; set; }

    public bool Asc { get; set; }

    public bool IsBound { get; set; }

    public bool IncludeStringSearch { get; set; }
  }
}
