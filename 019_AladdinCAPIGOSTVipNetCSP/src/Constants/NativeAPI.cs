/*
 * Collects the CryptoAPI and GOST 28147-89 constants the provider needs as plain uint or int
 * values taken from the enums in the Constants namespace. It also declares the SIMPLEBLOB layout
 * used to marshal an encrypted key. Callers compare and pass these numbers instead of the enum
 * values.
 */
using System;
using System.Runtime.InteropServices;

using Aladdin.CAPI.GOST.VipNet.CSP.Constants;

namespace Aladdin.CAPI.GOST.VipNet.CSP
{
    /// <summary>
    /// Константы CryptoAPI
    /// </summary>
    public static class NativeAPI
    {
        public const uint AT_KEYEXCHANGE   = (uint)KeyType.AT_KEYEXCHANGE;
        public const uint CRYPT_EXPORTABLE = (uint)ProviderFlagsGenKey.CRYPT_EXPORTABLE;
        /// <summary>
        /// The HRESULT has its top bit set, so it fits an int only through an unchecked cast. The
        /// result is a negative value that matches error codes reported as int.
        /// </summary>
        public const int  NTE_BAD_TYPE     = unchecked((int)0x8009000A);
    }

    /// <summary>
    /// Флаги открытия контейнеров
    /// </summary>
    public static class VipNetProvider
    {
        public const uint CRYPT_NEWKEYSET      = (uint)ProviderFlagsAcquireCtx.CRYPT_NEWKEYSET;
        public const uint CRYPT_DELETEKEYSET   = (uint)ProviderFlagsAcquireCtx.CRYPT_DELETEKEYSET;
        public const uint CRYPT_MACHINE_KEYSET = (uint)ProviderFlagsAcquireCtx.CRYPT_MACHINE_KEYSET;
    }

    /// <summary>
    /// Константы ГОСТ 28147-89
    /// </summary>
    public static class GostConstants
    {
        public const uint SIMPLEBLOB             = (uint)BlobType.SIMPLEBLOB;
        public const uint KP_ALGID               = (uint)KeyParam.KP_ALGID;
        public const uint KP_IV                  = (uint)KeyParam.KP_IV;
        /// <summary>
        /// The S-box constant is bound to the KP_CIPHEROID key parameter.
        /// </summary>
        public const uint KP_SBOX                = (uint)KeyParam.KP_CIPHEROID;
        public const uint CALG_G28147            = (uint)AlgId.CALG_G28147;
        public const uint CRYPT_SIMPLEBLOB_MAGIC = ProvidersDefs.G28147_MAGIC;

        // синхропосылка, зашифрованный ключ и имитовставка
        public const int GOST28147_UKM_LENGTH = (int)DefsGost28147.m_cUkmSize;
        /// <summary>
        /// Sum of the UKM, key and MAC sizes, the three size-dependent parts of a SIMPLEBLOB after
        /// its header.
        /// </summary>
        public const int GOST28147_MAX_ENCRYPTED_KEY_SIZE = 
            (int)(DefsGost28147.m_cUkmSize + DefsGost28147.m_cKeySize + DefsGost28147.m_cMacSize);
    }
}

namespace Aladdin.CAPI.GOST.VipNet.CSP.Constants
{
    /// <summary>
    /// Заголовок, синхропосылка, зашифрованный ключ, имитовставка и параметры
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)] 
    public struct CRYPT_SIMPLEBLOB
    {
        /// <summary>
        /// Pack = 1 leaves no padding, so the header is followed directly by 8 + 32 + 4 + 1 = 45
        /// bytes of arrays. Each ByValArray field is marshalled inline at its SizeConst length.
        /// </summary>
        public CRYPT_SIMPLEBLOB_HEADER tSimpleBlobHeader;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]  public byte[] bSV;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public byte[] bEncryptedKey;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]  public byte[] bMacKey;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]  public byte[] bEncryptionParamSet;
    }
}
