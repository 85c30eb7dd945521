/*
 * Lists three serializable applet clear choices, fixed at 0 to 2, with display names supplied by
 * the localized type converter.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Actions.Cleanup
{
  [DataContract]
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum AppletClearActionType
  {
    [EnumMember]
    Ignore = 0,

    [EnumMember]
    InitWithDefaultSettings = 1,

    [EnumMember]
    InitWithProfile = 2
  }
}
