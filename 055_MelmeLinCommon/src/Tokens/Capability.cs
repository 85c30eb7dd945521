using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace MelmeLin.Common.Tokens
{
  /// <summary>
  /// Flags are combined with |, e.g. Info | Auth = 0x0009. Test a single capability with &amp;,
  /// since None is 0.
  /// </summary>
  [Flags]
  public enum Capability : int
  {
    None                 = 0x0000,
    Info                 = 0x0001,
    FileSystem           = 0x0002,
    Init                 = 0x0004,

    Auth                 = 0x0008,
    BioAuth              = 0x0010,
    DataObject           = 0x0020,
    ContainerAuth        = 0x0040,
    ChallengeResponse    = 0x0080,
    ChangeUserCredentialsByAdmin = 0x0100,      // может сбрасывать и ставить ПИН пользователя
    AdminAuth            = 0x0200,              // можно логиниться в роли администратора
    DsPin                = 0x0400,              // поддерживает ДСПин
    Puk                  = 0x0800,              // поддерживает ПУК
    BioModeSupport = 0x1000, // поддерживает выбор режима биометрии
    BioUiParams = 0x2000, // отдаёт параметры интерфейса биометрии
    CertContainer = 0x8000, // хранит сертификаты в контейнерах
    ChangePinAllowed = 0x10000, // разрешена смена ПИН-кода
    ForcePinChangeAllowed = 0x20000, // может требовать смену ПИН-кода
    SecurLogon = 0x40000, // поддерживает SecurLogon
    SimplePassTool = 0x80000, // поддерживает хранение паролей
    SupportsCryptoFacility = 0x100000, // поддерживает СКЗИ
    X509 = 0x400000 // поддерживает сертификаты X.509
  }

  /// <summary>
  /// Values start at 1, so zero is not a case type.
  /// </summary>
  public enum CaseType
  {
    Classic = 1,
    XL = 2,
    Mini = 3,
    NG1 = 4,
    NG2_NoLCD = 5,
    NG2 = 6,
    SCard = 7,
    XL_flash = 8,
    Nano = 9,
    Micro_SD = 10,
    MicroUSB = 11,
    Reader = 12,
    JAS = 13
  }
}
