/*
 * Declares two structures laid out byte-for-byte for native interop: an initialisation record
 * passing a label, SO and user PINs, retry limits and extra data, with a PIN policy embedded
 * inline.
 */
using System;
using System.Runtime.InteropServices;

namespace Aladdin.CAPI.SCard.PKCS11
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _JC_PJ_INITIALIZATION_INFO
    {
        /// <summary>
        /// Marshalled inline as exactly 32 bytes rather than as a pointer.
        /// </summary>
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.U1)]
        public byte[] label;
        /// <summary>
        /// IntPtr is 4 or 8 bytes by process bitness, so with Pack = 1 the struct's total size and
        /// later offsets differ between 32-bit and 64-bit.
        /// </summary>
        public System.IntPtr soPin;
        public UInt32 ulSoPinLen;
        public UInt32 ulSoMaxTriesCount;
        public System.IntPtr userPin;
        public uint ulUserPinLen;
        public uint ulUserMaxTriesCount;
        /// <summary>
        /// A single byte; Pack = 1 places the next pointer directly after it with no padding.
        /// </summary>
        public System.Byte toBeChanged;
        public System.IntPtr askData;
        public uint askDataLen;
        /// <summary>
        /// Embedded by value, adding 44 bytes inline.
        /// </summary>
        public _JC_PJ_PINPOLICY pinPolicy;
        public UInt32 cachePolicy;
        public UInt32 auth2nd;
    }

    /// <summary>
    /// Eleven uint fields at offsets 0 to 40 in 4-byte steps fill exactly the declared Size of 44.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 44)]
    public struct _JC_PJ_PINPOLICY
    {
        [FieldOffsetAttribute(0)]
        public uint ulMinAge;
        [FieldOffsetAttribute(4)]
        public uint ulMaxAge;
        [FieldOffsetAttribute(8)]
        public uint ulWarningPeriod;
        [FieldOffsetAttribute(12)]
        public uint ulMinLen;
        [FieldOffsetAttribute(16)]
        public uint ulHistorySize;
        [FieldOffsetAttribute(20)]
        public uint ulMaxConsRepeat;
        [FieldOffsetAttribute(24)]
        public uint ComplexityReq;
        [FieldOffsetAttribute(28)]
        public uint Uppercase;
        [FieldOffsetAttribute(32)]
        public uint Lowercase;
        [FieldOffsetAttribute(36)]
        public uint Numerals;
        [FieldOffsetAttribute(40)]
        public uint SpecChar;
    }
}
