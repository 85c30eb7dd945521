/*
 * Declares the enumerations used for key containers and the two byte-packed structures exchanged
 * with native code. The structures use sequential layout with Pack = 1, so fields follow each
 * other without padding and fixed arrays are inlined. This keeps the managed layout byte-for-byte
 * equal to the native one.
 */
using System;
using System.Runtime.InteropServices;

namespace MelmeLin.CAPI.Adapter.KeyContainer
{
    #region Перечисления

    public enum DeviceAssignmentEnum
    {
        USER = 0x00,
        ADMIN = 0x01,
    }

    public enum KeyContainerAssignmentEnum
    {
        DEVICE_MANAGEMENT = 0x00,
        UPDATE_ROM_DRIVE = 0x01,
    }

    public enum ContainerTypeEnum
    {
        MANAGE_ADMIN = 0x01,
        MANAGE_USER = 0x02,
        UPDATE_ROM_ADMIN = 0x03,
        UPDATE_ROM_USER = 0x04,
        LOCAL_AUTH_SERVER = 0x05,
        CONNECT_HID_DRIVE = 0x06
    }

    public enum CipherAlgEnum
    {
        GOST28147 = 0x00,
        TRUNCATED_GOST28147 = 0x01,
    }

    public enum KeyTypeEnum
    {
        MKM = 0x01,
        MKT = 0x02,
        MKS_ADMIN = 0x03,
        MKS_USER = 0x04,
        MK_SCSI = 0x05,
        ADMIN_KEY_SEC_ADMIN_TOKEN = 0x06,
        AUTHORIZATION_KEY = 0x07,
        AUTHENTICATION_KEY = 0x08,
        ENC_HID_DRIVE_KEY = 0x09,
        OFFLINE_KEY = 0x0A,
    }

    public enum MasterKeyTypeEnum
    {
        MKM = 0x01,
        MKT = 0x02,
        MKS = 0x03,
        MCIPF = 0x06,
    }

    #endregion

    #region Вспомогательные структуры

    /// <summary>
    /// Marshals to 49 bytes: a 1-byte type, an inline 32-byte value and two 8-byte times, with the
    /// Value array laid out as exactly 32 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct NativeKeyBlob
    {
        public Byte Type;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.U1)]
        public Byte[] Value;
        public UInt64 GenerationTime;
        public UInt64 ExpirationTime;
    }

    public enum MeasureTypeEnum
    {
        MEGABYTES = 0x00,
        GIGABYTES = 0x01,
    }

    /// <summary>
    /// Marshals to 564 bytes: five 1-byte flags, 32 reserved bytes, three 1-byte ids, an 8-byte
    /// size at offset 40, a 1-byte measure, two inline 255-byte names and five trailing 1-byte
    /// settings. Adding, removing or reordering fields shifts every later offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct NativeContainerTemplate
    {
        public Byte DeviceAssignment;
        public Byte AuditJournalAccess;
        public Byte OfflineHidDriveAccess;
        public Byte UpdateAccess;
        public Byte TokenPinPolicy;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.U1)]
        public Byte[] Reserved;
        public Byte AuthenticationKeyId;
        public Byte AuthorizationKeyId;
        public Byte KeyContainerAssignment;
        public UInt64 PublicRWDriveSize;
        public Byte PublicRWDriveMeasure;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255, ArraySubType = UnmanagedType.U1)]
        public Byte[] PublicRomIsoName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255, ArraySubType = UnmanagedType.U1)]
        public Byte[] HidRomIsoName;  
        public Byte CipherAlg;
        public Byte EventRegState;
        public Byte NsdJournalSettings;
        public Byte OperationsJournalSettings;
        public Byte SecureJournalSettings;
    }

    #endregion
}
