using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
  /// <summary>
  /// The values are positional. None is 0, LabelOnly 1, End 2, PIN 3 and PINAndLabel 4. Moving End
  /// would renumber PIN and PINAndLabel.
  /// </summary>
  [DataContract]
  public enum SetAppletEnrollParamType
  {
    /// <summary>Нет ответа</summary>
    [EnumMember]
    None,

    /// <summary>Новая метка апплета</summary>
    [EnumMember]
    LabelOnly,

    [EnumMember]
    End,

    /// <summary>Установка PIN-кода апплета</summary>
    [EnumMember]
    PIN,

    [EnumMember]
    PINAndLabel,

    // Named by the enroll wizards (056): the applet parameters page shows these; the enroll
    // manager names the same decisions by what it does to the applet.
    [EnumMember] Enroll,
    [EnumMember] EnrollWithoutPassword,
    [EnumMember] EditOnly,
    [EnumMember] EditPIN,
    [EnumMember] PINCodesOnly,
    Create = EditOnly,
    InitAndCreate = EditPIN,
    CreateNoAdmin = EnrollWithoutPassword,
    InitAndCreateNoAdmin = Enroll
  }

  /// <summary>
  /// Unknown is the value 0 and the default. Later stages are positional from 1.
  /// </summary>
  public enum EnrollInternalStage
  {
    Unknown = 0,
    GetEnrollContext,
    Initialize,
    EnrollFingerprints,
    Format,
    SetLabel,
    Finish,
    ResetPin,
    CreateAuthenticator,
  }
}
