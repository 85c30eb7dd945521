/*
 * Declares the byte-exact layouts of parameter blocks handed to native scenario calls. Each struct
 * is marshaled field by field in declaration order with no padding (Pack = 1), so field order and
 * sizes here define the native layout.
 */
using System;
using System.Runtime.InteropServices;

namespace Aladdin.CAPI.SCard.SF
{
    // Параметры сценариев подключаемых библиотек (ExecuteScenario); поля в порядке заполнения в
    // FormatSF, ключи администратора по 32 байта, как в InitAppletsParameters

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GuidType
    {
        /// <summary>
        /// Inlined as exactly 16 bytes; a managed array of any other length fails when the struct
        /// is marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Byte[] data;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ChangeSoKeyParam
    {
        /// <summary>
        /// Old key first, new key second, so the two keys take 64 consecutive bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] oldSoKey;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] newSoKey;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct SetInfoParam
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] soKey;
        /// <summary>
        /// The Blob fields follow the key in this order; reordering them changes which value the
        /// native side reads for each one.
        /// </summary>
        public Blob fullName;
        public Blob militaryUnit;
        public Blob militaryRank;
        public Blob positionHeld;
        public Blob personalNumber;
        public Blob label;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DeinitParam
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] soKey;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DeinitLogSystemParam
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] soKey;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct WriteLogMessageParam
    {
        /// <summary>
        /// Inlined as exactly 6 bytes, ahead of the two Blob fields.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public Byte[] mac;
        public Blob userName;
        public Blob hostName;
        /// <summary>
        /// Unsigned 4-byte value placed directly after hostName, with no padding because of Pack =
        /// 1.
        /// </summary>
        public UInt32 eventCode;
    }
}
