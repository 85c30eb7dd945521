using System;
using System.Runtime.Serialization;

namespace MelmeLin.Common.Crypto
{
  /// <summary>
  /// Назначение ключа (расширение 2.5.29.15). Биты совпадают с битами расширения, так что
  /// раскодированная маска приводится к этому типу напрямую.
  /// </summary>
  [Flags]
  [DataContract]
  public enum KeyUsage
  {
    [EnumMember] None = 0x0000,
    [EnumMember] DigitalSignature = 0x0001,
    [EnumMember] NonRepudiation = 0x0002,
    [EnumMember] KeyEncipherment = 0x0004,
    [EnumMember] DataEncipherment = 0x0008,
    [EnumMember] KeyAgreement = 0x0010,
    [EnumMember] KeyCertificateSigning = 0x0020,
    [EnumMember] CrlSigning = 0x0040,
    [EnumMember] EncipherOnly = 0x0080,
    [EnumMember] DecipherOnly = 0x0100
  }
}
