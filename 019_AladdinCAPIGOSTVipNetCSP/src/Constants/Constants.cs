/*
 * Supplies the numeric codes and fixed-layout structures used to talk to a native GOST
 * cryptographic provider: blob kinds, cipher modes, key, hash and provider parameter codes,
 * algorithm identifiers, flag sets, and buffer sizes. Most enums use int storage, so each value
 * fits a 32-bit native argument. The Pack = 1 structs describe key blob headers byte for byte and
 * nest inside each other: BLOBHEADER opens both the public key header and the simple blob header.
 */
using System;
using System.Runtime.InteropServices;

using System.Security;
using System.Diagnostics.CodeAnalysis;

namespace Aladdin.CAPI.GOST.VipNet.CSP.Constants
{
    /// <summary>
    /// Вид блока
    /// </summary>
    [SuppressMessage("Microsoft.Naming",
        "CA1707:IdentifiersShouldNotContainUnderscores")]
    public enum BlobType : int
    {
        /// <summary>
        /// The values are not contiguous (2 to 5 are not defined), so casting an arbitrary integer
        /// to BlobType can give an unnamed value.
        /// </summary>
        SIMPLEBLOB = 1,
        PUBLICKEYBLOB = 6,
        PRIVATEKEYBLOB = 7,
        PLAINTEXTKEYBLOB = 8,
        OPAQUEKEYBLOB = 9,
        PUBLICKEYBLOBEX = 10,
        SYMMETRICWRAPKEYBLOB = 11,
    };

    /// <summary>
    /// Режим работы блочного шифра
    /// </summary>
    public enum CipherMode : int
    {
        CRYPT_MODE_CBC = 1,
        CRYPT_MODE_ECB = 2,
        CRYPT_MODE_OFB = 3,
        CRYPT_MODE_CFB = 4,
        CRYPT_MODE_CTS = 5,
    };

    /// <summary>
    /// Тип ключа
    /// </summary>
    public enum KeyType : int
    {
        AT_KEYEXCHANGE = 1,
        AT_SIGNATURE = 2,
    };

    public enum ProviderParam : int
    {
        PP_HASHOID = 92,
        PP_CIPHEROID = 93,
        PP_SIGNATUREOID = 94,
        PP_DHOID = 95,
        PP_CONTAINER_DEFAULT = 135,
        PP_VERIFYPASS_FLAG = 1,
        PP_SIGNATURE_PIN = 33,
    };

    /// <summary>
    /// Определения криптоалгоритмов и параметров
    /// </summary>
    public struct ProvidersDefs
    {
        /// <summary>
        /// These are const, so their values are copied into every assembly that uses them when it
        /// is compiled; changing one needs those callers rebuilt.
        /// </summary>
        public const uint VPN_PROV_TYPE = 2;
        public const uint VPN_PROV_12_256_TYPE = 77;
        public const uint VPN_PROV_12_512_TYPE = 78;

        /// <summary>
        /// Declared as byte so it can go straight into BLOBHEADER.bVersion without a cast.
        /// </summary>
        public const byte BLOB_VERSION = 0x10;
        /// <summary>
        /// The uint magic values match the uint Magic and m_Magic fields of CRYPT_PUBKEYPARAM and
        /// CRYPT_SIMPLEBLOB_HEADER.
        /// </summary>
        public const uint GR3410_1_MAGIC = 0x3147414D;
        public const uint G3410_MAGIC = 0x53435449;
        public const uint G28147_MAGIC = 0x374A51FD;
    } // ProvidersDefs

    /// <summary>
    /// Режимы наложения масок
    /// </summary>
    public enum MixMode : int
    {
        MODE_ON = 1,
        /// <summary>
        /// As 0, MODE_OFF is also default(MixMode), so an unset MixMode field reads as off.
        /// </summary>
        MODE_OFF = 0
    };

    /// <summary>
    /// Идентификаторы алгоритмов
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1727:UsePascalCaseForEnumValues")]
    public enum AlgId : int
    {
        /// <summary>
        /// Several obsolete members share values with current ones: CPCSP_ENCRYPT_ID with
        /// CALG_G28147 (26142), ELLIP_SIGN_ID with CALG_GR3410EL (11811), CPCSP_DH_EL_ID with
        /// CALG_DH_EL_SF (43556), so a number read back cannot tell which name was meant.
        /// </summary>
        [Obsolete]
        CALG_DH_EL_EPHEM = 43557,

        [Obsolete] 
        CPCSP_HASH_ID = 32798,

        [Obsolete] 
        CPCSP_ENCRYPT_ID = 26142,

        [Obsolete] 
        CPCSP_IMITO_ID = 32799,

        [Obsolete] 
        ELLIP_SIGN_ID = 11811,

        [Obsolete] 
        CPCSP_DH_EL_ID = 43556,

        [Obsolete] 
        CALG_PRO_EXPORT = 26143,        // шифрование по NortaVio

        [Obsolete] 
        CALG_PRO12_EXPORT = 26145,      // шифрование по NortaVio 1.2

        [Obsolete] 
        CALG_SIMPLE_EXPORT = 26144,     // маскирование

        CALG_GR3410EL = 11811,
        CALG_DH_EL_SF = 43556,
        CALG_GR3411_2012_256 = 32801,
        CALG_GR3410_12_256 = 11849,
        CALG_DH_GR3410_12_256_SF = 43590,
        CALG_GR3411_2012_512 = 32802,
        CALG_GR3410_12_512 = 11837,
        CALG_DH_GR3410_12_512_SF = 43586,
        CALG_G28147 = 26142,
    };

    public enum HashParam : int
    {
        HP_HASHSTARTVECT = 8,
        HP_OID = 10,
        HP_HASHVAL = 2,
    };

    public struct DefsGost3410
    {
        /// <summary>
        /// GOST R 34.10 key size in bytes, 64.
        /// </summary>
        public const uint m_cKeySize = 64;
    } // DefsGost3410

    public struct DefsGost28147
    {
        /// <summary>
        /// GOST 28147 sizes in bytes: 32-byte key, 4-byte MAC, 8-byte block, 8-byte UKM.
        /// </summary>
        public const uint m_cKeySize = 32;
        public const uint m_cMacSize = 4;
        public const uint m_cBlockSize = 8;
        public const uint m_cUkmSize = 8;
    } // DefsGost28147

    public struct DefsGost3411
    {
        /// <summary>
        /// Hash result and hash block are both 32 bytes.
        /// </summary>
        public const uint m_cHashSize = 32;
        public const uint m_cBlockSize = 32;
    } // DefsGost3411

    /// <summary>
    /// Параметры ключа
    /// </summary>
    public enum KeyParam : int
    {
        KP_IV = 1,
        KP_SALT = 2,
        KP_PADDING = 3,
        KP_MODE = 4,
        KP_MODE_BITS = 5,
        KP_PERMISSIONS = 6,
        KP_ALGID = 7,
        KP_X = 14,
        KP_MIXMODE = 101,
        KP_OID = 102,
        KP_HASHOID = 103,
        KP_CIPHEROID = 104,
        KP_SIGNATUREOID = 105,
        KP_DHOID = 106,
        KP_CONTAINER = 107,
        KP_EXPORTID = 108,
        KP_KEY_USAGE_CNG = 210,
        KP_PREV_PRNG_STATE = 212,
        KP_EXPIRATION_DATE = 213,
    };

    public enum PaddingType : int
    {
        PKCS5_PADDING = 1,
        RANDOM_PADDING = 2,
        ZERO_PADDING = 3,
    };

    /// <summary>
    /// Параметры генерации ключа
    /// </summary>
    [SuppressMessage("Microsoft.Naming", 
        "CA1714:FlagsEnumsShouldHavePluralNames")]
    [Flags]
    public enum ProviderFlagsGenKey : int
    {
        CRYPT_EXPORTABLE = 0x00000001,
        CRYPT_USER_PROTECTED = 0x00000002,
        CRYPT_CREATE_SALT = 0x00000004,
        CRYPT_UPDATE_KEY = 0x00000008,

        /// <summary>
        /// CRYPT_NO_SALT and CRYPT_RECIPIENT are both 0x10, and CRYPT_PREGEN and CRYPT_INITIATOR
        /// are both 0x40, so the flag value alone cannot show which meaning was set.
        /// </summary>
        CRYPT_NO_SALT = 0x00000010,
        CRYPT_PREGEN = 0x00000040,
        CRYPT_RECIPIENT = 0x00000010,
        CRYPT_INITIATOR = 0x00000040,
        CRYPT_ONLINE = 0x00000080,

        CRYPT_SF = 0x00000100,
        CRYPT_CREATE_IV = 0x00000200,

        CRYPT_KEK = 0x00000400,
        CRYPT_DATA_KEY = 0x00000800,

        CRYPT_VOLATILE = 0x00001000,
        CRYPT_SGCKEY = 0x00002000,      // Server Gated Crypto key
    };

    [SuppressMessage("Microsoft.Naming", 
        "CA1714:FlagsEnumsShouldHavePluralNames")]
    [Flags]
    public enum ProviderFlagsGenKeyPermissions : int
    {
        CRYPT_ENCRYPT = 0x0001,
        CRYPT_DECRYPT = 0x0002,
        CRYPT_EXPORT = 0x0004,

        CRYPT_EXPORT_KEY = 0x0040,
        CRYPT_IMPORT_KEY = 0x0080,
    };

    /// <summary>
    /// Параметры для AcquireContext
    /// </summary>
    [SuppressMessage("Microsoft.Naming", 
        "CA1714:FlagsEnumsShouldHavePluralNames")]
    [Flags]
    public enum ProviderFlagsAcquireCtx : int
    {
        /// <summary>
        /// 0xF0000000 is larger than int.MaxValue, so unchecked is needed to store it; it becomes a
        /// negative int with the same bit pattern.
        /// </summary>
        CRYPT_VERIFYCONTEXT = unchecked((int)0xF0000000),
        CRYPT_NEWKEYSET = 0x00000008,
        CRYPT_DELETEKEYSET = 0x00000010,
        CRYPT_MACHINE_KEYSET = 0x00000020,
        CRYPT_SILENT = 0x00000040,
        CRYPT_DEFAULT_CONTAINER_OPTIONAL = 0x00000080,
        /// <summary>
        /// Same bit as CRYPT_NEWKEYSET (0x8), so the two cannot be told apart once combined.
        /// </summary>
        CRYPT_UNIQUE = 0x00000008,      // = CRYPT_NEWKEYSET
    }; 

    /// <summary>
    /// With Pack = 1 and two uints, this struct is 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)] 
    public struct CRYPT_PUBKEYPARAM
    {
        public uint Magic;
        public uint BitLen;
    }; // CRYPT_PUBKEYPARAM

    /// <summary>
    /// No StructLayout attribute is given, so the C# default sequential layout applies. The two
    /// IntPtr fields make its size depend on the pointer width of the process.
    /// </summary>
    public struct ITCS_PUBKEY_STRUCT
    {
        private CRYPT_PUBKEY_INFO_HEADER m_Header;

        private IntPtr m_pbAddInfo;
        private IntPtr m_pbPublicKey;
    }; // ITCS_PUBKEY_STRUCT

    /// <summary>
    /// Made of an 8-byte BLOBHEADER followed by the 8-byte CRYPT_PUBKEYPARAM, 16 bytes in all. The
    /// field order must match the native blob.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)] 
    public struct CRYPT_PUBKEY_INFO_HEADER
    {
        public BLOBHEADER BlobHeader;
        public CRYPT_PUBKEYPARAM KeyParam;
    }; // CRYPT_PUBKEY_INFO_HEADER

    /// <summary>
    /// BLOBHEADER (8 bytes) followed by magic and algorithm id (4 bytes each), 16 bytes with no
    /// padding because of Pack = 1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)] 
    public struct CRYPT_SIMPLEBLOB_HEADER
    {
        public BLOBHEADER m_BlobHeader;
        public uint m_Magic;
        public uint m_EncryptKeyAlgId;
    }; // CRYPT_SIMPLEBLOB_HEADER

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("Microsoft.Design", "CA1028:EnumStorageShouldBeInt32")]

    [SuppressMessage("Microsoft.Design",
        "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", 
        Justification = "Serializable for low-level interop only")]
    public struct BLOBHEADER
    {
        /// <summary>
        /// Layout is 1 + 1 + 2 + 4 = 8 bytes. bType takes a BlobType value and aiKeyAlg an AlgId,
        /// both narrowed or cast from their enums.
        /// </summary>
        public byte bType;
        public byte bVersion;
        public ushort reserved;
        public uint aiKeyAlg;   // AlgID
    }; // BLOBHEADER
} // Aladdin.CAPI.GOST.VipNet.CSP.Constants
