/*
 * Defines the serializable enums for token synchronization: bit flags that forbid kinds of change,
 * the kinds of item a sync report records, and the stages of a sync run. Every member of all three
 * carries EnumMember, so the data contract serializer can write any named value.
 */
using MelmeLin.Admin.Interfaces.Entities;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Actions.Sync
{

  [DataContract]
  [Flags]
  public enum SyncRestriction
  {
    [EnumMember]
    None = 0,
    [EnumMember]
    AddObjectToTokenForbid = 1,
    [EnumMember]
    RenewObjectForbid = 2,
    [EnumMember]
    CreateNewObjectForbid = 4,
    [EnumMember]
    DeleteObjectForbid = 8,
    [EnumMember]
    AddLegacyForbid = 16,
  }

  [DataContract]
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum ReportItemType
  {
    [EnumMember]
    NoAction = -2,
    [EnumMember]
    GeneralError = -1,
    [EnumMember]
    General = 0,
    [EnumMember]
    PreCreateError,
    [EnumMember]
    PostCreateError,
    [EnumMember]
    CreateError,
    [EnumMember]
    CreateDenied,

    [EnumMember]
    PreRenewError,
    [EnumMember]
    PostRenewError,
    [EnumMember]
    RenewError,
    [EnumMember]
    RenewDenied,

    [EnumMember]
    CreatePending,
    [EnumMember]
    RenewPending,

    [EnumMember]
    RestoreError,

    [EnumMember]
    Restored,
    [EnumMember]
    Issued,
    [EnumMember]
    Reissued,
    [EnumMember]
    NewLegacy,

    [EnumMember]
    Deleted,
    [EnumMember]
    DeleteError,
    [EnumMember]
    ExternalRevoked,
    [EnumMember]
    ExternalBlocked,
    [EnumMember]
    ExternalUnblocked,
    [EnumMember]
    NeedRenewal,
    [EnumMember]
    RevokeError,

    [EnumMember]
    Revoked,
    [EnumMember]
    HandleMissingError,
    [EnumMember]
    HandleRevokedError,
    [EnumMember]
    HandleInitialError,
    [EnumMember]
    HandleCreatedError,
    [EnumMember]
    HandleNeedRenewError,
    [EnumMember]
    HandleRenewedError,
    [EnumMember]
    CheckStateError,
    [EnumMember]
    DeletedFromDB,
    [EnumMember]
    TakenUnderControl,
    [EnumMember]
    NotTakenUnderControl,
    [EnumMember]
    Created,
    [EnumMember]
    Reserved,
    [EnumMember]
    TakenUnderControlAsReserved,
    [EnumMember]
    ProfileReassigned,
    [EnumMember]
    NotRestored,
    [EnumMember]
    TakenUnderControlAsExternal,
    [EnumMember]
    CreateDeniedByConnector,
    // Named by the token sync step (070): the server's token authenticator generation.
    [EnumMember]
    TokenAuthGenStarted,
    /// <summary>
    /// With CreateDeniedByConnector at 40, TokenAuthGenStarted is 41 and this member is 42.
    /// </summary>
    [EnumMember]
    TokenAuthGenFinished,
  }

  [DataContract]
  public enum SyncState
  {
    [EnumMember]
    ReadData = 1,
    [EnumMember]
    Process,
    [EnumMember]
    Finish,
  }
}
