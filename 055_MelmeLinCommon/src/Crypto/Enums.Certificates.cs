/*
 * Serializable enums for certificate handling: revocation reasons, subject alternative name kinds,
 * how a container name is chosen, and where a certificate is stored. Each member of the three
 * [DataContract] enums carries [EnumMember], so data contract serialization writes it by its
 * member name.
 */
using System.Runtime.Serialization;
using MelmeLin.Common.Localization;

namespace MelmeLin.Common.Crypto
{
  [DataContract]
  public enum CertificateRevocationReason
  {
    [EnumMember] KeyCompromise,
    [EnumMember] CaCompromise,
    [EnumMember] AffiliationChanged,
    [EnumMember] Superseded,
    [EnumMember] CessationOfOperation,
    [EnumMember] Hold,
    [EnumMember] RemoveFromCRL,
    [EnumMember] PrivilegeWithdrawn,
    [EnumMember] AaCompromise,
    [EnumMember] Unspecified,
  }

  [DataContract]
  public enum AlternativeNameType
  {
    [EnumMember] OtherName,
    [EnumMember] RFC822Name,
    [EnumMember] DNSName,
    [EnumMember] X400Address,
    [EnumMember] DirectoryName,
    [EnumMember] EdiPartyName,
    [EnumMember] URI,
    [EnumMember] IPAddress,
    [EnumMember] RegisteredID,
    [EnumMember] GUID,
    [EnumMember] UPN,
    /// <summary>
    /// Идентификатор пользователя (записывается как OtherName).
    /// </summary>
    [EnumMember] UserID
  }

  [DataContract]
  public enum ContainerNameTypes
  {
    [EnumMember] RandomName,
    [EnumMember] ProfileName,
    [EnumMember] ExistingContainerName,
    [EnumMember] CustomName
  }

  /// <summary>
  /// Values start at 1, so default(CertificateLocationStore), which is 0, matches no named member.
  /// </summary>
  public enum CertificateLocationStore
  {
    CurrentUser = 1,
    Token = 2
  }
}
