using System;
using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces
{
  /// <summary>
  /// Type of message for logging.
  /// </summary>
  [TypeConverter(typeof(LocalizedEnumConverter))]
  [Flags]
  public enum EventType
  {
    /// <summary>
    /// Zero has no bits set. A HasFlag test with All is therefore always true, and a mask of All
    /// cannot be told apart from an unset mask.
    /// </summary>
    All = 0,

    /// <summary>
    /// Ќаправление Ч Information.
    /// </summary>
    Info = 1,

    /// <summary>
    /// Ќаправление Ч Warning.
    /// </summary>
    Warning = 2,

    /// <summary>
    /// Ќаправление Ч Error.
    /// </summary>
    Error = 4,

    /// <summary>
    /// Ќаправление Ч Fatal.
    /// </summary>
    Fatal = 8,
  }
}
