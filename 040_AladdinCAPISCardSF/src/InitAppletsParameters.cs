/*
 * Declares the fixed-layout structures, enums and interfaces used to marshal token, journal and
 * image parameters. Every struct uses sequential layout with Pack = 1, so fields sit back to back
 * without padding. Keys are marshalled as inline byte arrays and strings as inline character
 * buffers. SecureLogEventTypeEnum re-exposes the journal event codes publicly, and SfPluginErrors
 * numbers its result codes implicitly from zero. IJournalService.Open<T> hands out disposable
 * IJournal<T> readers for events of a given type.
 */
using System;
using System.Runtime.InteropServices;
using Aladdin.Logging;

namespace Aladdin.CAPI.SCard.SF
{
    /// <summary>
    /// Pointer and length pair; with no padding its size is IntPtr.Size + 4, which is 12 bytes in a
    /// 64-bit process and 8 in a 32-bit one.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Blob
    {
        public IntPtr ptr;
        public uint size;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DeviceHandle
    {
        /// <summary>
        /// No CharSet is given, so the default ANSI marshalling applies and this is a 260-byte
        /// inline buffer. Longer names are truncated to 259 characters plus the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst =260)]
        public string ReaderName;
        /// <summary>
        /// The whole struct is 264 bytes, and that block is what other structs embed by value.
        /// </summary>
        public uint ReaderHandle;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DeviceId
    {
        /// <summary>
        /// Holds only the pointer, so whoever allocated the name buffer must keep it valid while
        /// this value is in use.
        /// </summary>
        public Blob readerName;
    };

    /// <summary>
    /// Implementations are disposable, so callers should dispose each journal returned by
    /// IJournalService.Open.
    /// </summary>
    public interface IJournal<T> : IDisposable where T : EventBase
    {
        void     Clear();
        T[]      Read (uint startOffset, uint count, out uint endOffset);  
        uint     GetSize();
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct InitAppletsParameters
    {
        /// <summary>
        /// An inline 32-byte field; a managed array shorter than 32 elements cannot be marshalled
        /// into it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] SoKey;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] 
        public Byte[] MKT;
        
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] 
        public Byte[] MKM;
        
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] 
        public String Ct2UserPin;
        
        /// <summary>
        /// A Boolean without MarshalAs marshals as a 4-byte BOOL, so these five flags take 20 bytes
        /// (offsets 128 to 147).
        /// </summary>
        public Boolean Ct2PasPolicyUpperCase;
        
        public Boolean Ct2PasPolicyLowerCase;
        
        public Boolean Ct2PasPolicyNumDigits;
        
        public Boolean Ct2PasPolicySpecChars;
        
        public Boolean Ct2PasPolicyChangeReq;
        
        /// <summary>
        /// With Pack = 1, CryptoType follows at offset 149 with no alignment, giving a 153-byte
        /// struct.
        /// </summary>
        public Byte Ct2PasPolicyLenIncrease;
        
        public Int32 CryptoType;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct InitLogSystemParameters
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] SoKey;
        /// <summary>
        /// Six single-byte fields follow the key at offsets 32 to 37, then two 4-byte times at 38
        /// and 42, for a 46-byte total.
        /// </summary>
        public Byte NSDBlockable;
        public Byte CCIDBlockable;
        public Byte SecureBlockable;
        public Byte NSDSize;
        public Byte CCIDSize;
        public Byte SecureSize;
        public UInt32 EnvoronmentTime;
        public UInt32 InitTime;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct InitUserTokenParameters
    {
        /// <summary>
        /// Embedded inline as 264 bytes, so the user key starts at offset 264. The flags occupy 392
        /// to 411, CryptoType sits at 413 and the index at 417, for 418 bytes in total.
        /// </summary>
        public DeviceHandle AdminTokenHandle;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] UserTokenSoKey;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] AdminTokenSoKey;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public String UserTokenCt2UserPin;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public String AdminTokenCt2UserPin;
        public Boolean UserTokenCt2PasPolicyUpperCase;
        public Boolean UserTokenCt2PasPolicyLowerCase;
        public Boolean UserTokenCt2PasPolicyNumDigits;
        public Boolean UserTokenCt2PasPolicySpecChars;
        public Boolean UserTokenCt2PasPolicyChangeReq;
        public Byte UserTokenCt2PasPolicyLenIncrease;
        public Int32 UserTokenCryptoType;
        public Byte AdminTokenMasterKeySetIndex;
    }

    /// <summary>
    /// Every value leaves the top byte zero, so the casts to int in SecureLogEventTypeEnum stay
    /// positive and keep the same number.
    /// </summary>
    internal enum JournalsEvents : uint
    {
        EVENT_MOUNT_ADMIN       = 0x004c4d41,
        EVENT_MOUNT_OFFLINE     = 0x004c4d4f,
        EVENT_MOUNT_SERVER      = 0x004c4d53,

        EVENT_INIT_USER         = 0x004c4955,
        EVENT_UPDATE_USER       = 0x004c5555,
        EVENT_INIT_ADMIN        = 0x004c4941,
        EVENT_UPDATE_ADMIN      = 0x004c5541,

        EVENT_CLEAR_JOURNALS    = 0x00434c4a,
        EVENT_READ_JOURNALS     = 0x0052444a,

        EVENT_DEL_MKM           = 0x00444b4d,
        EVENT_ADD_MKM           = 0x00414b4d,
        EVENT_CHANGE_PIN        = 0x0043504e,

        EVENT_CLEAR_SEC_JOUR    = 0x00434c49,

        EVENT_AUTH_USER         = 0x00415555,
        EVENT_UMOUNT_DISK       = 0x004c554d,
        
        EVENT_UNBLOCK_PIN       = 0x0055504e,
        EVENT_ERASE_SD          = 0x00455253,
    
        EVENT_INTR_APDU         = 0x00495443,
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct MarkSFParameters
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] SoKey;
        /// <summary>
        /// The three sizes are 8 bytes each, at offsets 32, 40 and 48, making the struct 56 bytes.
        /// </summary>
        public UInt64 OpenRWSize;
        public UInt64 OpenCDROMSize;
        public UInt64 HiddenCDROMSize;
    }

    /// <summary>
    /// Carries every JournalsEvents value except EVENT_CLEAR_JOURNALS under identical numbers, so a
    /// raw journal code can be cast straight to this type.
    /// </summary>
    public enum SecureLogEventTypeEnum : int
    {
        LMA = (int)JournalsEvents.EVENT_MOUNT_ADMIN    ,
        LMO = (int)JournalsEvents.EVENT_MOUNT_OFFLINE  ,
        LMS = (int)JournalsEvents.EVENT_MOUNT_SERVER   ,
        
        LIU = (int)JournalsEvents.EVENT_INIT_USER      , 
        LUU = (int)JournalsEvents.EVENT_UPDATE_USER    , 
        LIA = (int)JournalsEvents.EVENT_INIT_ADMIN     , 
        LUA = (int)JournalsEvents.EVENT_UPDATE_ADMIN   ,
        
        RDJ = (int)JournalsEvents.EVENT_READ_JOURNALS  , 
        
        DKM = (int)JournalsEvents.EVENT_DEL_MKM        , 
        AKM = (int)JournalsEvents.EVENT_ADD_MKM        ,
        CPN = (int)JournalsEvents.EVENT_CHANGE_PIN     , 

        CLI = (int)JournalsEvents.EVENT_CLEAR_SEC_JOUR , 

        AUU = (int)JournalsEvents.EVENT_AUTH_USER      , 
        LUM = (int)JournalsEvents.EVENT_UMOUNT_DISK    , 
    
        UPN = (int)JournalsEvents.EVENT_UNBLOCK_PIN    , 
        ERS = (int)JournalsEvents.EVENT_ERASE_SD       ,

        ITC = (int)JournalsEvents.EVENT_INTR_APDU      ,
    };

    /// <summary>
    /// The codes are assigned implicitly from 0 in declaration order (ERR_WRITE_ISO is 12), so
    /// inserting or reordering a member shifts every later code.
    /// </summary>
    internal enum SfPluginErrors : uint
    {
        ERR_SUCCESS = 0, // Успешное завершение операции
        ERR_BAD_ARGUMENT, // Ошибка в аргументе
        ERR_INTERNAL, // Внутренняя ошибка
        ERR_CHANGE_SO_KEY_SCENARIO, // Ошибка в сценарии смены ключа ОП токена
        ERR_SET_INFO_SCENARIO, // Ошибка в сценарии инициализации апплетов
        ERR_DEINIT_SCENARIO, // Ошибка в сценарии деинициализации апплетов
        ERR_DEINIT_LOG_SYSTEM_SCENARIO, // Ошибка в сценарии деинициализации журналов
        ERR_WRITE_LOG_SCENARIO, // Ошибка в сценарии записи журналов
        ERR_INIT_LOG_SYSTEM, // Ошибка при инициализации подсистемы журналов
        ERR_MARK_LAYOUT, // Ошибка при разметке образа SF
        ERR_INIT_ADMIN_TOKEN, // Ошибка при инициализации токена администратора
        ERR_INIT_USER_TOKEN, // Ошибка при инициализации токена пользователя
        ERR_WRITE_ISO, // Ошибка при записи ISO
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct WriteISOAdminParameters
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] SoKey;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public String OpenISOPath;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public String HiddenISOPath;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct WriteISOUserParameters
    {
        /// <summary>
        /// The layout is 264 + 32 + 32 + 260 + 260 = 848 bytes, and field order must stay as
        /// declared for those offsets to hold.
        /// </summary>
        public DeviceHandle AdminTokenHandle;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] UserTokenSoKey;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] AdminTokenSoKey;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public String OpenISOPath;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public String HiddenISOPath;
    }

    public interface IJournalService : IAppletService
    {
        /// <summary>
        /// Yields a journal typed by its event class, constrained to EventBase.
        /// </summary>
        IJournal<T> Open<T>() where T : EventBase;
    }
}
