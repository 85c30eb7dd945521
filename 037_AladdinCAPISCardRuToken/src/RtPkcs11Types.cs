/*
 * Interop structures passed to and from the native PKCS#11 extension functions. They are laid out
 * sequentially with 1-byte packing so that field offsets match the native definitions, with each
 * CK_ULONG mapped to a 32-bit field. One structure carries formatting parameters into
 * initialisation; the other receives extended token information.
 */
using System;
using System.Runtime.InteropServices;

namespace Aladdin.CAPI.SCard.RuToken
{
    ///////////////////////////////////////////////////////////////////////////
    // Параметры форматирования C_EX_InitToken (rtpkcs11t.h). Поля CK_ULONG
    // объявлены UInt32, как в делегатах CBaseRtPkcs11Module
    ///////////////////////////////////////////////////////////////////////////
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CK_RUTOKEN_INIT_PARAM
    {
        /// <summary>
        /// Size of the structure in bytes, which the native side reads to identify the layout.
        /// </summary>
        public UInt32 ulSizeofThisStructure;
        public UInt32 UseRepairMode;
        /// <summary>
        /// Pointers to PIN bytes; the caller must keep the memory fixed and valid for the whole
        /// native call, with lengths given in the fields that follow.
        /// </summary>
        public IntPtr pNewAdminPin;
        public UInt32 ulNewAdminPinLen;
        public IntPtr pNewUserPin;
        public UInt32 ulNewUserPinLen;
        public UInt32 ChangeUserPINPolicy;
        public UInt32 ulMinAdminPinLen;
        public UInt32 ulMinUserPinLen;
        public UInt32 ulMaxAdminRetryCount;
        public UInt32 ulMaxUserRetryCount;
        /// <summary>
        /// Pointer to label bytes, whose length goes in ulLabelLen.
        /// </summary>
        public IntPtr pTokenLabel;
        public UInt32 ulLabelLen;
    }

    ///////////////////////////////////////////////////////////////////////////
    // Расширенная информация о токене C_EX_GetTokenInfoExtended (rtpkcs11t.h)
    ///////////////////////////////////////////////////////////////////////////
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CK_TOKEN_INFO_EXTENDED
    {
        /// <summary>
        /// Filled with the structure's size so the native side knows how much it may write.
        /// </summary>
        public UInt32 ulSizeofThisStructure;
        public UInt32 ulTokenType;
        public UInt32 ulProtocolNumber;
        public UInt32 ulMicrocodeNumber;
        public UInt32 ulOrderNumber;
        public UInt32 flags;
        public UInt32 ulMaxAdminPinLen;
        public UInt32 ulMinAdminPinLen;
        public UInt32 ulMaxUserPinLen;
        public UInt32 ulMinUserPinLen;
        public UInt32 ulMaxAdminRetryCount;
        public UInt32 ulAdminRetryCountLeft;
        public UInt32 ulMaxUserRetryCount;
        public UInt32 ulUserRetryCountLeft;
        /// <summary>
        /// Marshalled inline as exactly 8 bytes, the source of hardwareId in the info service.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] serialNumber;
        public UInt32 ulTotalMemory;
        public UInt32 ulFreeMemory;
        /// <summary>
        /// ATR is held inline as a fixed 64-byte buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] ATR;
        public UInt32 ulATRLen;
        /// <summary>
        /// The token class is decoded into TokenType by the info service's switch.
        /// </summary>
        public UInt32 ulTokenClass;
        public UInt32 ulBatteryVoltage;
        public UInt32 ulBodyColor;
        public UInt32 ulFirmwareChecksum;
    }
}
