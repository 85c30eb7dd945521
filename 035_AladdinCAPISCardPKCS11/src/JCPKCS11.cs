/*
 * Defines the enums and fixed-layout structs that carry token, reader, PIN and log data between
 * managed code and unmanaged memory. There are no methods: the structs are filled or read by
 * marshaling, so field order, packing and offsets are what matter. Pack = 1 removes padding, and
 * explicit offsets place each field on an exact byte, so a field added, moved or resized shifts
 * every later byte. The flag and attribute enums hold the numeric codes used in that exchanged
 * data.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.Localization;
using System.Security;

namespace Aladdin.CAPI.SCard.PKCS11
{
    /// <summary>
    /// Values start at 1, so default(SfTokenTypeEnum), which is 0, matches no named member.
    /// </summary>
    public enum SfTokenTypeEnum
    {
        NotInitialized = 1, // Пользователь еще не инициализирован
        SO = 2,             // Администратор
        User = 3            // Пользователь
    }

    /// <summary>
    /// The Description text can be read through reflection or TypeDescriptor for display. Members
    /// after unknown take implicit values in declaration order (modelDataStore = 1, modelGost = 2 …
    /// model_eTokenProJava = 7), so inserting or reordering a member renumbers every member after
    /// it.
    /// </summary>
    public enum JcAppletEnum
    {
        [Description("Unknown applet type")]
        unknown = 0,

        [Description("JaCarta DS")]
        modelDataStore,

        [Description("eToken GOST")]
        modelGost,

        [Description("JaCarta GOST 2.0")]
        modelGost2,

        [Description("JaCarta Laser")]
        modelLaser,

        [Description("JaCarta Flash2")]
        modelSF,

        [Description("eToken")]
        model_eTokenPro,

        [Description("PRO")]
        model_eTokenProJava,
    }

    /// <summary>
    /// The three flag bytes sit at offsets 0, 1 and 2, and the int follows straight after them with
    /// no padding.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct _JC_PJ_CAPABILITIES
    {
        [FieldOffset(0)]
        public byte isFips;
        [FieldOffset(1)]
        public byte rsa2048support;
        [FieldOffset(2)]
        public byte hasSo;
        /// <summary>
        /// Offset 3 is not 4-aligned, so ulPinAge spans bytes 3 to 6; explicit layout allows this
        /// unaligned placement.
        /// </summary>
        [FieldOffset(3)]
        public int ulPinAge;
    }

    /// <summary>
    /// Each pointer is paired with a 32-bit count or size. Marshaling copies only the pointer
    /// values, not the memory behind them. IntPtr makes the size depend on bitness: 52 bytes in a
    /// 64-bit process (3×8 + 3×4 + 2×4 + 8) and 36 bytes in a 32-bit one.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JC_TOKEN_PROPERTIES
    {
        public IntPtr pAttr;
        public uint AttrSize;
        public IntPtr pJaCartaTag;
        public uint JaCartaTagSize;
        public IntPtr pSerialNumber;
        public uint SerialNumberSize;
        public uint ManufactureDate;
        public uint AppletCount;
        public IntPtr pApplets; // PJC_APPLET_VERSION
    };

    /// <summary>
    /// Size = 72 fixes the marshaled size above the fields' own total. In a 64-bit process the
    /// fields take 52 + 3×4 = 64 bytes, so 8 trailing bytes are added; in a 32-bit process, 36 + 12
    /// = 48 bytes become 72.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 72)]
    public struct JC_TOKEN_PROPERTIES_EX
    {
        public JC_TOKEN_PROPERTIES Properties;
        public uint TotalMemory;
        public uint CaseType;
        public uint Wearout;
    };

    /// <summary>
    /// The model name and serial are raw fixed-length byte arrays of 32 and 16 bytes, not strings,
    /// so they must be decoded with an encoding; the whole struct is 32 + 16 + 4 = 52 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JC_JCR_READER_PROPERTIES
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.U1)]
        public byte[] jcrModelName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.U1)]
        public byte[] jcrSerialNumber;
        public UInt32 jcrManufactureDate;
    };

    /// <summary>
    /// Three one-byte remaining-attempt counters fill exactly the declared 3 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 3)]
    public struct JC_PKI_PIN_INFO
    {
        [FieldOffset(0)]
        public byte UserPinRemains;
        [FieldOffset(1)]
        public byte UserBioPinRemains;
        [FieldOffset(2)]
        public byte AdminPinRemains;
    }

    /// <summary>
    /// Explicit offsets give this struct a packed 147-byte layout. Some regions are wider than the
    /// byte field that starts them: DSActivationPINValue covers bytes 80–95, DSDeactivationPINValue
    /// 97–112, StartDate 117–124, and NewAdminPin 131–146. Only the first byte of each region is a
    /// field here, so the other bytes are reachable only through the raw buffer.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 147)]
    public struct JC_PKI_PERSONALIZATION_INFO
    {
        [FieldOffset(0)]
        public byte IsPersonalized;
        /// <summary>
        /// MaxDFSize is a 4-byte uint at the unaligned offset 1, covering bytes 1–4; the next field
        /// therefore starts at 5.
        /// </summary>
        [FieldOffset(1)]
        public uint MaxDFSize;

        //Параметры пользовательского PIN-кода
        [FieldOffset(5)]
        public byte UserMaxAttempts;
        [FieldOffset(6)]
        public byte UserMaxUnblock;
        [FieldOffset(7)]
        public byte AdminMaxAttempts;
        [FieldOffset(8)]
        public byte AdminIsChalResp;

        //Пользовательский PIN-код произвольного формата
        [FieldOffset(9)]
        public UInt32 UserPinType;
        [FieldOffset(13)]
        public byte CardType;

        [FieldOffset(14)]
        public byte UserMinChars;
        [FieldOffset(15)]
        public byte UserMaxChars;
        [FieldOffset(16)]
        public byte UserMinAlphaChars;
        [FieldOffset(17)]
        public byte UserMinLowerChars;
        [FieldOffset(18)]
        public byte UserMinUpperChars;
        [FieldOffset(19)]
        public byte UserMinDigits;
        [FieldOffset(20)]
        public byte UserMinNonAlphaChars;
        [FieldOffset(21)]
        public byte UserPinHistorySize;

        //Параметры PIN-кода администратора
        [FieldOffset(22)]
        public byte AdminMinChars;
        [FieldOffset(23)]
        public byte AdminMaxChars;
        [FieldOffset(24)]
        public byte AdminMinAlphaChars;
        [FieldOffset(25)]
        public byte AdminMinLowerChars;
        [FieldOffset(26)]
        public byte AdminMinUpperChars;
        [FieldOffset(27)]
        public byte AdminMinDigits;
        [FieldOffset(28)]
        public byte AdminMinNonAlphaChars;

        //Дата устаревания пользовательского PIN-кода
        [FieldOffset(29)]
        public UInt32 UserPINValidForSeconds;
        [FieldOffset(33)]
        public UInt32 UserPINExpiresAfterDays;
        [FieldOffset(37)]
        public byte AllowCardWipe;

        //Биометрия
        [FieldOffset(38)]
        public byte BioImageQuality;
        /// <summary>
        /// BioPurpose covers bytes 39–42, so BioMaxFingers is at 43.
        /// </summary>
        [FieldOffset(39)]
        public UInt32 BioPurpose;
        [FieldOffset(43)]
        public byte BioMaxFingers;
        [FieldOffset(44)]
        public byte X931Use;
        [FieldOffset(45)]
        public byte BioMaxUnblock;
        [FieldOffset(46)]
        public byte UserMustChangeAfterUnlock;

        //Параметры пользовательского PIN-кода произвольного формата. Расширение от 25 февр 2015
        [FieldOffset(47)]
        public byte UserMaxRepeatingPin;
        [FieldOffset(48)]
        public byte UserMaxSequencePin;
        [FieldOffset(49)]
        public byte AdminMaxRepeatingPin;
        [FieldOffset(50)]
        public byte AdminMaxSequencePin;

        //DS Support
        [FieldOffset(51)]
        public byte DSSupport;
        [FieldOffset(52)]
        public byte MaxRSA1024Keys;
        [FieldOffset(53)]
        public byte MaxRSA2048Keys;

        //DS PIN policy
        [FieldOffset(54)]
        public byte DSPinMaxChars;
        [FieldOffset(55)]
        public byte DSPinMinChars;
        [FieldOffset(56)]
        public byte DSPinMinDigits;
        [FieldOffset(57)]
        public byte DSPinMinAlphaChars;
        [FieldOffset(58)]
        public byte DSPinMinNonAlphaChars;
        [FieldOffset(59)]
        public byte DSPinMinLowerChars;
        [FieldOffset(60)]
        public byte DSPinMinUpperChars;
        [FieldOffset(61)]
        public byte DSPinMinAlphabeticChars;
        [FieldOffset(62)]
        public byte DSPinMaxRepeatingPin;
        [FieldOffset(63)]
        public byte DSPinMaxSequencePin;
        [FieldOffset(64)]
        public byte DSPinMaxUnblock;
        [FieldOffset(65)]
        public byte DSPinMaxAttempts;

        //DS PUK policy
        [FieldOffset(66)]
        public byte DSPUKMaxChars;
        [FieldOffset(67)]
        public byte DSPUKMinChars;
        [FieldOffset(68)]
        public byte DSPUKMinDigits;
        [FieldOffset(69)]
        public byte DSPUKMinAlphaChars;
        [FieldOffset(70)]
        public byte DSPUKMinNonAlphaChars;
        [FieldOffset(71)]
        public byte DSPUKMinLowerChars;
        [FieldOffset(72)]
        public byte DSPUKMinUpperChars;
        [FieldOffset(73)]
        public byte DSPUKMinAlphabeticChars;
        [FieldOffset(74)]
        public byte DSPUKMaxRepeatingPin;
        [FieldOffset(75)]
        public byte DSPUKMaxSequencePin;
        [FieldOffset(76)]
        public byte DSPUKMaxUnblock;
        [FieldOffset(77)]
        public byte DSPUKMaxAttempts;

        //DS Other Params
        [FieldOffset(78)]
        public byte DSSynchronizationOption;
        [FieldOffset(79)]
        public byte DSVerificationPolicy;
        [FieldOffset(80)]
        public byte DSActivationPINValue;
        /// <summary>
        /// The length byte at 96 ends the 16-byte region that begins at DSActivationPINValue (80 +
        /// 16 = 96).
        /// </summary>
        [FieldOffset(96)]
        public byte DSActivationPINLen;
        [FieldOffset(97)]
        public byte DSDeactivationPINValue;
        [FieldOffset(113)]
        public byte DSDeactivationPINLen;

        [FieldOffset(114)]
        public byte UserPinAlways;
        [FieldOffset(115)]
        public byte BioType;
        [FieldOffset(116)]
        public byte UserMustChangeAfterFirstUse;
        [FieldOffset(117)]
        public byte StartDate;
        [FieldOffset(125)]
        public byte DefaultFinger;
        /// <summary>
        /// SecureMessagingMode covers bytes 126–129, so the admin PIN fields start at 130.
        /// </summary>
        [FieldOffset(126)]
        public UInt32 SecureMessagingMode;

        //Смена Администратроского PIN-кода при персонализации
        [FieldOffset(130)]
        public byte NewAdminPinLength;
        /// <summary>
        /// NewAdminPin starts a 16-byte region (131 + 16 = 147), which is where the declared Size
        /// comes from.
        /// </summary>
        [FieldOffset(131)]
        public byte NewAdminPin;
    }

    /// <summary>
    /// With Pack = 1, AuthType starts at offset 1, right after Enabled, and the struct is 5 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JC_PKI_BIO_SUPPORT_INFO
    {
        public byte Enabled;//!= 0, то поддержка есть 
        public UInt32 AuthType;//тип аутентификации(c.m. enum BioAuthTypeEx)
    }

    /// <summary>
    /// The single member has the same bit as Pkcs11FlagsEnum.CKF_TOKEN_INITIALIZED (0x400); test it
    /// with a bitwise AND against the flags word, not with equality.
    /// </summary>
    [Flags]
    public enum TokenInfoFlags
    {
        FLAG_CKF_TOKEN_INITIALIZED = 0x00000400,
    };

    /// <summary>
    /// The bit values are the PKCS#11 token-info flags, so a flags word is a bitwise OR of them.
    /// For example, 0x40D = CKF_RNG (0x1) | CKF_LOGIN_REQUIRED (0x4) | CKF_USER_PIN_INITIALIZED
    /// (0x8) | CKF_TOKEN_INITIALIZED (0x400). Bits from 0x10000 upward report PIN counter and lock
    /// states, and every value fits the enum's int base.
    /// </summary>
    [Flags]
    public enum Pkcs11FlagsEnum
    {
        CKF_RNG = 0x0001,
        CKF_WRITE_PROTECTED = 0x0002,
        CKF_LOGIN_REQUIRED = 0x0004,
        CKF_USER_PIN_INITIALIZED = 0x0008,
        CKF_RESTORE_KEY_NOT_NEEDED = 0x0020,
        CKF_CLOCK_ON_TOKEN = 0x0040,
        CKF_PROTECTED_AUTHENTICATION_PATH = 0x0100,
        CKF_DUAL_CRYPTO_OPERATIONS = 0x0200,
        CKF_TOKEN_INITIALIZED = 0x0400,
        CKF_SECONDARY_AUTHENTICATION = 0x0800,
        CKF_USER_PIN_COUNT_LOW = 0x00010000,
        CKF_USER_PIN_FINAL_TRY = 0x00020000,
        CKF_USER_PIN_LOCKED = 0x00040000,
        CKF_USER_PIN_TO_BE_CHANGED = 0x00080000,
        CKF_SO_PIN_COUNT_LOW = 0x00100000,
        CKF_SO_PIN_FINAL_TRY = 0x00200000,
        CKF_SO_PIN_LOCKED = 0x00400000,
        CKF_SO_PIN_TO_BE_CHANGED = 0x00800000,
        CKF_ERROR_STATE = 0x01000000
    };

    /// <summary>
    /// Three UInt32 counters at offsets 0, 4 and 8 fill the declared 12 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 12)]
    public struct JC_CT1_PIN_COUNTERS
    {
        [FieldOffset(0)]
        public UInt32 MaxPinErrors;
        [FieldOffset(4)]
        public UInt32 UserPinErrors;
        [FieldOffset(8)]
        public UInt32 AdminPinErrors;

    };

    /// <summary>
    /// Four UInt32 counters, a max and a current count for user and admin, fill the declared 16
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 16)]
    public struct JC_DS_PIN_COUNTERS
    {
        [FieldOffset(0)]
        public UInt32 UserMaxErrors;
        [FieldOffset(4)]
        public UInt32 UserPinErrors;
        [FieldOffset(8)]
        public UInt32 AdminMaxErrors;
        [FieldOffset(12)]
        public UInt32 AdminPinErrors;
    };

    public enum CT2PinTypeEnum
    {
        User = 1,
        DigitalSign = 2
    };

    /// <summary>
    /// Nested structs are inlined with no padding, so the packed size is 3 + 4 + 64 + 32 + 3×9 + 1
    /// + 1 + 2×9 + 4 = 154 bytes. Each ByValTStr uses one byte per character under the default Ansi
    /// charset, and its SizeConst includes the terminating null, so the strings hold at most 63 and
    /// 31 characters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JC_KT2_EXTENDED_INFO
    {
        public Byte Major;
        public Byte Minor;
        public Byte Release;

        public UInt32 UnlockCount;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String PersonalizationInfo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public String CheckSum;

        public JC_KT2_PIN_STATE UserPINState;
        public JC_KT2_PIN_STATE SignPINState;
        public JC_KT2_PIN_STATE PUKState;

        public Byte SULoginThrowSM;

        public Byte UserPUKEnabled;

        //Пользовательский PIN-код
        public JC_KT2_PIN_POLICY UserPinPolicy;

        //Пользовательский PIN-код для DS
        public JC_KT2_PIN_POLICY UserSignPinPolicy;

        public UInt32 SecureMessagingState;
    }

    /// <summary>
    /// With Pack = 1, the state byte is followed directly by two UInt32 counters, giving 9 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JC_KT2_PIN_STATE
    {
        public Byte State;

        public UInt32 MaxErrorCount;
        public UInt32 ErrorCount;
    }

    /// <summary>
    /// Five flag bytes come first, so MinPinLengthAddition starts at the unaligned offset 5 and the
    /// struct is 9 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JC_KT2_PIN_POLICY
    {
        public Byte UseUpperCaseLetters;
        public Byte UseLowerCaseLetters;
        public Byte UseDigits;
        public Byte UseSpecial;
        public Byte PinMustBeChanged;
        public UInt32 MinPinLengthAddition;
    }

    /// <summary>
    /// The values are consecutive codes with a uint base, not bit flags, so they must not be ORed
    /// together.
    /// </summary>
    public enum SfLogTypeEnum : uint
    {
        NSD = 0x00000001,
        CCID = 0x00000002,
        SECURE = 0x00000003,
    }

    /// <summary>
    /// Label holds at most 7 characters plus the null terminator. Each 5-byte JC_F2_LOG_SETTINGS
    /// appears once per SfLogTypeEnum member, in the same order, and the packed total is 1 + 8 +
    /// 3×5 + 4 + 16 = 44 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JC_F2_LOGGING_INFO
    {
        public Byte Enabled;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public String Label;

        public JC_F2_LOG_SETTINGS NSDSettings;
        public JC_F2_LOG_SETTINGS CCIDSettings;
        public JC_F2_LOG_SETTINGS SecureSettings;

        public UInt32 MountOnOverflow;

        public JC_F2_AUTO_UMOUNT_SETTINGS UMountSettings;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JC_F2_LOG_SETTINGS
    {
        public UInt32 MaxSize;

        public Byte LockPrivatePartitions;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JC_F2_AUTO_UMOUNT_SETTINGS
    {
        public UInt32 SetConfigAction;
        public UInt32 TimeoutCondition;
        public UInt32 ulReadWriteTimeout;
        public UInt32 ulMountTimeout;
    }

    /// <summary>
    /// The three sizes follow the same NSD, CCID, Secure order as SfLogTypeEnum.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JC_F2_LOG_SIZES
    {
        public UInt32 ulNSDSize;
        public UInt32 ulCCIDSize;
        public UInt32 ulSecureSize;
    }

    /// <summary>
    /// Eight UInt32 fields take 32 bytes and are followed by a raw 16-byte label, for 48 bytes in
    /// all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JC_F2_NSD_RECORD
    {
        public UInt32 ulIndex;

        public UInt32 ulUSBAddress;
        public UInt32 ulEnvironmentTime;
        public UInt32 ulEnvironmentID;
        public UInt32 ulTotalTime;
        public UInt32 ulInitLogTime;
        public UInt32 ulEventStatus;
        public UInt32 ulDeletedRecordsCount;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.U1)]
        public Byte[] EventLabel;
    }

    /// <summary>
    /// The fourteen leading UInt32 fields fill bytes 0–55. The two PIN states (74), the policy
    /// (83), the serial (99), the algorithm (103) and the flag byte (104) follow, so
    /// USBConnectionCount starts at the unaligned offset 104 and the struct is 116 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JC_F2_EXTENDED_INFO
    {
        public UInt32 Version;
        public UInt32 TotalMemory;
        public UInt32 PublicRWSize;
        public UInt32 PublicCDSize;
        public UInt32 PrivateCDSize;
        public UInt32 PublicISOSize;
        public UInt32 PrivateISOSize;
        public UInt32 LifeCycle;
        public UInt32 SuccessMountCount;
        public UInt32 ErrorMountCount;
        public UInt32 SuccessUmountCount;
        public UInt32 ErrorUmountCount;
        public UInt32 ClearCount;
        public UInt32 UnlockCount;
        public JC_F2_PIN_STATE UserPINState;
        public JC_F2_PIN_STATE PUKState;
        public JC_F2_PIN_POLICY UserPinPolicy;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.U1)]
        public byte[] SerialNumber;
        public UInt32 EncryptionAlgorithm;
        public byte HasPartitionKey;
        public UInt32 USBConnectionCount;
        public UInt32 TotalWorkTime;
        public UInt32 APDUCancelCount;
    }

    /// <summary>
    /// Same packed 9-byte shape as JC_KT2_PIN_STATE, with the first byte named Exists instead of
    /// State.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JC_F2_PIN_STATE
    {
        public Byte Exists;

        public UInt32 MaxErrorCount;

        public UInt32 ErrorCount;
    }

    /// <summary>
    /// Byte-for-byte the same layout as JC_KT2_PIN_POLICY, but a separate type, so values must be
    /// copied field by field to convert between the two.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JC_F2_PIN_POLICY
    {
        public Byte UseUpperCaseLetters;
        public Byte UseLowerCaseLetters;
        public Byte UseDigits;
        public Byte UseSpecial;
        public Byte PinMustBeChanged;
        public UInt32 MinPinLengthAddition;
    }

    /* Для работы с JaCarta Flash 2.0 нужна библиотека JCPKCS11-2(новая)
     * Пока она - часть JCPKCS11R2*/

    public struct EtPinPolicy
    {
        /// <summary>
        /// With no StructLayout attribute, the C# default sequential layout with natural alignment
        /// applies. Every field marshals as 4 bytes: the enums as their int or uint base, and the
        /// Boolean as a 4-byte BOOL. That makes 48 bytes, and the Boolean makes the struct
        /// non-blittable.
        /// </summary>
        public UInt32 MinPinAge;           /* Min Pin Age in days */
        public UInt32 MaxPinAge;           /* Max Pin Age in days */
        public UInt32 WarnPeriod;          /* Pin expiration warning period in days */
        public UInt32 MinPinLen;           /* Min Pin Length */
        public UInt32 HistorySize;         /* Number of remembered pins */
        public UInt32 MaxRepeated;         /* Max Count of repeated PIN Symbols */
        public PinPolicyRestrictionType Numbers;  /* Digits related restrictions */
        public PinPolicyRestrictionType UpperCase;/* Upper case letters related restrictions */
        public PinPolicyRestrictionType LowerCase;/* Lower case letters related restrictions */
        public PinPolicyRestrictionType Special;  /* Nonalphabetic characters related restrictions */
        public PinPolicyMixLevel MixLevel;/* Mix level, 0-2, where
						0: do not care how many symbol classes used
						1: at least two classes should be used
						2: all 4 classes should be used
					   */
        public Boolean MixChars;
        /* True if letters are to be checked for mixed case.
			 If MixChars = true (other than right case is required),
			 then corresponding case settings are checked another way.
			 If MixChars = false (any case),
			 then UpperCase and LowerCase values are checked.
		   */
    };

    /// <summary>
    /// NOT_USED = -1 needs the signed int base. A native unsigned 0xFFFFFFFF reinterpreted as int
    /// gives -1 and so maps to NOT_USED.
    /// </summary>
    public enum PinPolicyRestrictionType
    {
        DONOTCARE = 0,
        FORBIDDEN = 1,
        ENFORCE = 2,
        NOT_USED = -1,
    };

    /// <summary>
    /// The values skip 1, so a raw value of 1 cast to this enum matches no named member, and
    /// Enum.IsDefined returns false for it.
    /// </summary>
    public enum PinPolicyMixLevel : uint
    {
        DONOTCARE = 0, /* any j symbols types count is accepted */
        TWO = 2, /* at least two symbols types count are required */
        THREE = 3, /* 4 symbols types count are required */
    };

    /*
     * SF: Структура, описывающая объект данных
     */
    enum EnumPkcs11AttributeTypes
    {
        /// <summary>
        /// The numbers are the PKCS#11 attribute type codes written in decimal (Application 16 =
        /// 0x10, Value 17 = 0x11, ObjectId 18 = 0x12, Modifiable 368 = 0x170). They must stay exact
        /// because they are passed as attribute types.
        /// </summary>
        Class = 0,       /* Класс объекта */
        Token = 1,       /* Отображение объекта в интерфейсе файловой системы. Должен быть установлен в TRUE */
        Private = 2,     /* Видимость объекта */
        Label = 3,       /* Имя файла, отображаемое в интерфейсе файловой системы */
        Application = 16,/* Тэг, добавляющийся в конце имени файла отображаемого в интерфейсе файловой системы (label) */
        Value = 17,      /* Содержимое объекта */
        ObjectId = 18,   /* ID объекта */
        Modifiable = 368,/* Возможность перезаписи содержимого объекта */
    }
}
