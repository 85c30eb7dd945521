using System.Runtime.Serialization;
using System.ComponentModel;
using MelmeLin.Common.Localization;

namespace MelmeLin.Common.Tokens
{
  [DataContract]
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum AuthFactorType
  {
    [EnumMember] Unknown,
    [EnumMember] Pin,
    /// <summary>
    /// Bio is fixed at 3, so 2 is unused. PinOrBio follows as 4 and PinAndBio as 5.
    /// </summary>
    [EnumMember] Bio = 3,
    [EnumMember] PinOrBio,
    [EnumMember] PinAndBio
  }

  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum CRConnectionMode
  {
    Online,
    ByPhone
  }
}
