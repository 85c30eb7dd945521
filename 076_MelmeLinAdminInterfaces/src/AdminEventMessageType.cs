/*
 * Numbers every administrative event type as an int, in bands by area. General and role events
 * start at 100000, account systems at 100030, users and certificates at 100100, workstations at
 * 100200, notifications and templates at 100300, maintenance plans at 100501, master keys at
 * 100600, unauthorized-user events at 100700, licenses at 100800, profiles at 100900, tokens at
 * 101000, crypto devices at 200001, and card readers and OTP tokens at 30301. Members carry
 * IgnoreNotification, UserNotification, UseEnterpriseLicense or UseLicenseFeature markers, and
 * many carry none. Display text comes from the localized type converter.
 */
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common;
using MelmeLin.Common.Localization;
using System.ComponentModel;

namespace MelmeLin.Admin.Interfaces
{
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum AdminEventMessageType : int
  {
    [IgnoreNotification]
    PlainText = 100000,
    [IgnoreNotification]
    None,
    [IgnoreNotification]
    MessageError,

    [IgnoreNotification]
    LinkUserRole,
    [UserNotification]
    UnlinkUserRole,
    [UserNotification]
    UpdateUserRole,
    [IgnoreNotification]
    UpdateUserRoleError,
    [IgnoreNotification]
    UpdateRoleUsers,
    [IgnoreNotification]
    UpdateRoleUsersError,
    [IgnoreNotification]
    LinkGroupRole,
    [IgnoreNotification]
    UnlinkGroupRole,
    [UserNotification]
    UpdateUserRoleExcludeOnly,
    [UserNotification]
    UpdateUserRoleIncludeOnly,
    /// <summary>
    /// From here, members without an attribute, such as this one at 100013, carry neither
    /// notification marker.
    /// </summary>
    UpdateUserRoleExcludeOnlyError,
    UpdateUserRoleIncludeOnlyError,
    UpdateRoleUsersExcludeOnly,
    UpdateRoleUsersIncludeOnly,
    UpdateRoleUsersExcludeOnlyError,
    UpdateRoleUsersIncludeOnlyError,

    CreateGlobalGroup,
    [IgnoreNotification]
    DeleteGlobalGroup,
    [IgnoreNotification]
    LinkGlobalGroupRole,
    [IgnoreNotification]
    UnlinkGlobalGroupRole,
    [IgnoreNotification]
    LinkAccountGlobalGroup,
    [IgnoreNotification]
    UnlinkAccountGlobalGroup,
    [IgnoreNotification]
    UpdateGlobalGroup,

    /// <summary>
    /// Numbering restarts at 100030, leaving 100026 to 100029 unused. DeleteAccountSystemAndBinding
    /// is 100034.
    /// </summary>
    RegisterAccountSystem = 100030,
    UpdateAccountSystem,
    DeleteAccountSystem,
    DeleteAccountSystemBinding,
    DeleteAccountSystemAndBinding,

    /// <summary>
    /// Opens the user band. RegisterUserCertificate is 100101, RegisterUser is 100104, DeleteUser
    /// is 100105 and LockUser is 100106.
    /// </summary>
    RegisterOperatorCertificate = 100100,
    [IgnoreNotification]
    RegisterUserCertificate,
    DeleteOperatorCertificate,
    [IgnoreNotification]
    DeleteUserCertificate,

    [UserNotification]
    RegisterUser,
    [UserNotification]
    DeleteUser,
    [UserNotification]
    LockUser,
    /// <summary>
    /// Explicit values interleave with implicit ones here, so file order is not numeric order.
    /// ForceSmartCardLogon takes 100111, between UpdateRole (100110) and AttachRole (100112).
    /// DisableSmartCardLogon takes 100125 and is followed by ResetPassword at 100126 and
    /// ChangePassword at 100127.
    /// </summary>
    [UserNotification]
    ForceSmartCardLogon = 100111,
    [UserNotification]
    DisableSmartCardLogon = 100125,
    [UserNotification]
    ResetPassword,
    [UserNotification]
    ChangePassword,
    /// <summary>
    /// Numbering steps back to 100107, so the next three continue from there: CreateRole is 100108,
    /// DeleteRole is 100109 and UpdateRole is 100110. C# allows duplicate enum values without
    /// error, so changing this value can silently make these events collide with others.
    /// </summary>
    [UserNotification]
    UnLockUser = 100107,

    CreateRole,
    DeleteRole,
    UpdateRole,

    AttachRole = 100112,
    DetachRole,

    /// <summary>
    /// DelegateControl is 100114. CancelDelegateControl is pinned to 100117 so that LinkUserAccount
    /// (100115) and UnlinkUserAccount (100116) fit between them. The run that follows ends at
    /// UpdateDelegateControlUsersIncludeOnlyError, 100124.
    /// </summary>
    DelegateControl = 100114,
    CancelDelegateControl = 100117,
    UpdateDelegateControl,
    [IgnoreNotification]
    UpdateDelegateControlUsers,
    [IgnoreNotification]
    UpdateDelegateControlUsersError,
    UpdateDelegateControlUsersExcludeOnly,
    UpdateDelegateControlUsersIncludeOnly,
    UpdateDelegateControlUsersExcludeOnlyError,
    UpdateDelegateControlUsersIncludeOnlyError,

    /// <summary>
    /// SetUserPassword through DisableTemporaryUserAccess take 100131 to 100134, leaving 100128 to
    /// 100130 unused.
    /// </summary>
    [UserNotification]
    SetUserPassword = 100131,
    [UserNotification]
    RejectUserPassword,
    [UserNotification]
    EnableTemporaryUserAccess,
    [UserNotification]
    DisableTemporaryUserAccess,
    [UserNotification]
    LinkUserAccount = 100115,
    [UserNotification]
    UnlinkUserAccount,
    /// <summary>
    /// RegisterWorkstation is 100200 and DeleteWorkstation is 100201. After LockWorkstation
    /// (100203) and UnLockWorkstation (100204), the two standalone workstation members take 100205
    /// and 100206 and carry the enterprise-license marker.
    /// </summary>
    RegisterWorkstation = 100200,
    DeleteWorkstation,
    [IgnoreNotification]
    RequestClientConfiguration = 1002002,
    LockWorkstation = 100203,
    UnLockWorkstation,
    [UseEnterpriseLicense]
    RegisterStandaloneWorkstation,
    [UseEnterpriseLicense]
    UpdateStandaloneWorkstation,

    /// <summary>
    /// Maintenance plan values run from 100501 to 100504, then skip 100505, with
    /// UpdateMaintenancePlanParams at 100506. Finished, failed and cancelled are pinned to 100508,
    /// 100509 and 100510.
    /// </summary>
    RunMaintenancePlan = 100501,
    CancelMaintenancePlan,
    [IgnoreNotification]
    CreateMaintenancePlan,
    DeleteMaintenancePlanFromQueue,
    [IgnoreNotification]
    UpdateMaintenancePlanParams = 100506,
    [IgnoreNotification]
    ForcedLogRotation = 100507,

    MaintenancePlanFinished = 100508,
    MaintenancePlanFailed = 100509,
    MaintenancePlanCancelled = 100510,

    /// <summary>
    /// Master key events run from 100600 to 100606. GetExportMasterKey is pinned to 100604, the
    /// value it would take anyway.
    /// </summary>
    SendMasterKeyHandle = 100600,
    UnmountCryptoStorage,
    ChangeMasterKey,
    CancelMasterKeyChange,
    GetExportMasterKey = 100604,
    ImportMasterKey,
    RevokeMasterKey,

    UserIsNotAuthorized = 100700,
    UserIsNotAuthorizedContainer,

    RegisterLicense = 100800,
    DeleteLicense,
    ReplaceLicense,

    /// <summary>
    /// Profile events count from 100900 up to UpdateProfileLink at 100916. The metadata members and
    /// the unknown-import members are marked IgnoreNotification.
    /// </summary>
    UpdateProfile = 100900,
    DeleteProfile,
    CreateProfile,
    [IgnoreNotification]
    CreateProfileMetadata,
    [IgnoreNotification]
    DeleteProfileMetadata,
    [IgnoreNotification]
    UpdateProfileMetadata,
    ImportProfile,
    ExportProfile,
    [IgnoreNotification]
    ImportProfileMetadata,
    [IgnoreNotification]
    ExportProfileMetadata,
    AttachProfile,
    DetachProfile,
    [IgnoreNotification]
    ImportProfileUnknown,
    [IgnoreNotification]
    ImportProfileMetadataUnknown,
    SwitchPropagateProfileEnable,
    SwitchPropagateProfileDisable,
    UpdateProfileLink,

    /// <summary>
    /// Token events are numbered out of file order. The model and registration members take 101000
    /// to 101003, ImportToken is pinned to 101021 and UnRegisterToken goes back to 101004. Every
    /// value from 101000 to 101029 appears exactly once, and DeleteCertificateObjectBackup stands
    /// apart at 101040.
    /// </summary>
    [IgnoreNotification]
    RegisterTokenModel = 101000,
    [IgnoreNotification]
    UnRegisterTokenModel,

    RegisterTokenOnline,
    [IgnoreNotification]
    RegisterTokenOffline,
    ImportToken = 101021,
    UnRegisterToken = 101004,

    [UserNotification]
    LinkTokenUser = 101007,
    [UserNotification]
    UnlinkTokenUser,

    [UserNotification]
    LockToken = 101005,
    [UserNotification]
    UnLockToken = 101006,

    [UserNotification]
    GenerateResponse = 101012,

    [UserNotification]
    RevokeToken = 101009,
    [UserNotification]
    ReturnToken = 101010,
    [UserNotification]
    EnrollToken = 101011,
    [UserNotification]
    RevokeTokenWithRestore = 101020,

    [UserNotification]
    EnrollTokenError = 101019,
    UpdateToken = 101018,

    [IgnoreNotification]
    FillToken = 101013,

    [UserNotification]
    PhysicalTokenUnlock = 101014,
    ExportCertificateObject = 101015,
    LinkTokenContainer = 101016,
    ExportToken = 101017,

    ImportCertificateObjectBackup = 101022,
    GetAppletAdminPin = 101023,
    SetAppletAdminPin = 101024,
    [UserNotification]
    ChangeUserPIN = 101025,
    [UserNotification]
    UnblockByPUK = 101026,
    [UserNotification]
    ChangeDSPIN = 101027,
    [UserNotification]
    SetDSPIN = 101028,
    [UserNotification]
    UnlockDSPINByPUK = 101029,
    DeleteCertificateObjectBackup = 101040,

    /// <summary>
    /// These notification, template and configuration members are pinned one by one to 100300 to
    /// 100313, even though they come after the token band in the file. The applet credential
    /// members take 101308 and 101309, and UpdateClientEventFilterConfig takes 101310.
    /// </summary>
    CreateNotificationTemplate = 100300,
    UpdateNotificationTemplate = 100301,
    DeleteNotificationTemplate = 100302,
    CreateNotificationRule = 100303,
    UpdateNotificationRule = 100304,
    DeleteNotificationRule = 100305,
    UpdateEmailNotificationTransportConfig = 100306,
    [UseEnterpriseLicense]
    UpdateStsConfig = 100307,
    CreatePrintTemplate = 100308,
    UpdatePrintTemplate = 100309,
    DeletePrintTemplate = 100310,
    UpdateSecurityProtocolConfig = 100311,
    UpdateSyslogNotificationTransportConfig = 100312,
    UpdateAppletTypeConfig = 100313,
    [UserNotification]
    AppletNeedChangeCredentialsOn = 101308,
    [UserNotification]
    AppletNeedChangeCredentialsOff = 101309,
    UpdateClientEventFilterConfig = 101310,

    /// <summary>
    /// Crypto device events start a band at 200001, and all of them carry the CryptoDevice feature
    /// marker. Device members run to DeleteCryptoDeviceType at 200013, packages take 201010 to
    /// 201016, and licenses take 202013 up to CreateAutoCryptoDeviceLicense at 202021.
    /// </summary>
    [UseLicenseFeature("CryptoDevice")]
    CreateCryptoDevice = 200001,
    [UseLicenseFeature("CryptoDevice")]
    AssignCryptoDeviceToUser,
    [UseLicenseFeature("CryptoDevice")]
    PublishCryptoDevice,
    [UseLicenseFeature("CryptoDevice")]
    RevokeCryptoDevice,
    [UseLicenseFeature("CryptoDevice")]
    ReturnCryptoDevice,
    [UseLicenseFeature("CryptoDevice")]
    DestroyCryptoDevice,
    [UseLicenseFeature("CryptoDevice")]
    DisableCryptoDevice,
    [UseLicenseFeature("CryptoDevice")]
    EnableCryptoDevice,
    [UseLicenseFeature("CryptoDevice")]
    UpdateCryptoDevice,
    [UseLicenseFeature("CryptoDevice")]
    DeleteCryptoDevice,
    [UseLicenseFeature("CryptoDevice")]
    CreateCryptoDeviceType,
    [UseLicenseFeature("CryptoDevice")]
    UpdateCryptoDeviceType,
    [UseLicenseFeature("CryptoDevice")]
    DeleteCryptoDeviceType,

    [UseLicenseFeature("CryptoDevice")]
    CreateCryptoDevicePackage = 201010,
    [UseLicenseFeature("CryptoDevice")]
    UpdateCryptoDevicePackage,
    [UseLicenseFeature("CryptoDevice")]
    DeleteCryptoDevicePackage,
    [UseLicenseFeature("CryptoDevice")]
    CloneCryptoDevicePackage,
    [UseLicenseFeature("CryptoDevice")]
    ExportCryptoDevicePackage,
    [UseLicenseFeature("CryptoDevice")]
    AttachCryptoDevicePackage,
    [UseLicenseFeature("CryptoDevice")]
    DetachCryptoDevicePackage,

    [UseLicenseFeature("CryptoDevice")]
    CreateCryptoDeviceLicense = 202013,
    [UseLicenseFeature("CryptoDevice")]
    UpdateCryptoDeviceLicense,
    [UseLicenseFeature("CryptoDevice")]
    DeleteCryptoDeviceLicense,
    [UseLicenseFeature("CryptoDevice")]
    AttachCryptoDeviceLicense,
    [UseLicenseFeature("CryptoDevice")]
    DetachCryptoDeviceLicense,
    [UseLicenseFeature("CryptoDevice")]
    ExportCryptoDeviceLicense,
    [UseLicenseFeature("CryptoDevice")]
    UpdateNormativeDocumentType,
    [UseLicenseFeature("CryptoDevice")]
    UpdateCryptoDeviceKeyDocument,
    [UseLicenseFeature("CryptoDevice")]
    CreateAutoCryptoDeviceLicense,

    /// <summary>
    /// ClearToken is 202030, and RefreshAccountSystemCachedContainers follows it at 202031 with no
    /// attribute.
    /// </summary>
    [UserNotification]
    ClearToken = 202030,

    RefreshAccountSystemCachedContainers,

    /// <summary>
    /// Card reader values restart far below the other bands, running from 30301 to ImportCardReader
    /// at 30307, so numeric order does not follow area.
    /// </summary>
    RegisterCardReader = 30301,
    [UserNotification]
    LinkCardReaderUser,
    LinkCardReaderContainer,
    [UserNotification]
    UnlinkCardReaderUser,
    UnRegisterCardReader,
    ExportCardReader,
    ImportCardReader,

    /// <summary>
    /// OTP, messaging and U2F token events take 30401 up to SyncOtpTokenCountersFailed at 30410,
    /// and each is marked with the OtpToken feature.
    /// </summary>
    [UseLicenseFeature("OtpToken")]
    UpdateOtpToken = 30401,
    [UseLicenseFeature("OtpToken")]
    UpdateOtpPin,
    [UseLicenseFeature("OtpToken")]
    SyncOtpTokenCounters,
    [UseLicenseFeature("OtpToken")]
    UpdateMessagingToken,
    [UseLicenseFeature("OtpToken")]
    UpdateMessagingTokenPin,
    [UseLicenseFeature("OtpToken")]
    UpdateU2fToken,
    [UseLicenseFeature("OtpToken")]
    DisableU2fToken,
    [UseLicenseFeature("OtpToken")]
    EnableU2fToken,
    [UseLicenseFeature("OtpToken")]
    DeleteU2fToken,
    [UseLicenseFeature("OtpToken")]
    SyncOtpTokenCountersFailed,
  }
}
