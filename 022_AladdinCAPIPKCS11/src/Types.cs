using System;
using System.Runtime.InteropServices;

namespace Aladdin.CAPI.PKCS11
{
    /// <summary>
    /// Атрибут объекта PKCS #11 (CK_ATTRIBUTE).
    /// </summary>
    public interface IAttribute
    {
        /// <summary>
        /// Тип атрибута (CKA_*).
        /// </summary>
        uint Type { get; }

        /// <summary>
        /// Значение атрибута; null, если значение не задано.
        /// </summary>
        byte[] Value { get; }
    }

    /// <summary>
    /// Атрибут объекта PKCS #11.
    /// </summary>
    public class Attribute : IAttribute
    {
        private uint type; private byte[] value;

        /// <summary>
        /// Атрибут с двоичным значением.
        /// </summary>
        public Attribute(uint type, byte[] value) { this.type = type; this.value = value; }

        /// <summary>
        /// Атрибут типа CK_BBOOL (1 байт).
        /// </summary>
        public Attribute(uint type, byte value) : this(type, new byte[] { value }) {}

        /// <summary>
        /// Атрибут типа CK_BBOOL.
        /// </summary>
        public Attribute(uint type, [MarshalAs(UnmanagedType.U1)] bool value) : this(type, (byte)(value ? 1 : 0)) {}

        /// <summary>
        /// Атрибут типа CK_ULONG в размере и порядке байтов платформы.
        /// </summary>
        public Attribute(uint type, uint value) : this(type, Native.ULongBytes(value)) {}

        /// <summary>
        /// Объединяет шаблоны; атрибут второго шаблона заменяет атрибут того же типа первого.
        /// </summary>
        public static IAttribute[] Join(IAttribute[] attributes, IAttribute[] additional)
        {
            System.Collections.Generic.List<IAttribute> list = new System.Collections.Generic.List<IAttribute>(attributes ?? new IAttribute[0]);
            foreach (IAttribute attribute in additional ?? new IAttribute[0])
            {
                list.RemoveAll(a => a.Type == attribute.Type); list.Add(attribute);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Тип атрибута.
        /// </summary>
        public uint Type { get { return type; } }

        /// <summary>
        /// Значение атрибута.
        /// </summary>
        public byte[] Value { get { return value; } }
    }

    /// <summary>
    /// Версия (CK_VERSION).
    /// </summary>
    public struct Version
    {
        public byte Major; public byte Minor;
    }

    /// <summary>
    /// Информация о модуле (CK_INFO).
    /// </summary>
    public class Info
    {
        public Version CryptokiVersion; public string ManufacturerID;
        public uint Flags; public string LibraryDescription; public Version LibraryVersion;
    }

    /// <summary>
    /// Информация о слоте (CK_SLOT_INFO).
    /// </summary>
    public struct SlotInfo
    {
        public string SlotDescription; public string ManufacturerID; public uint Flags;
        public Version HardwareVersion; public Version FirmwareVersion;
    }

    /// <summary>
    /// Идентификация смарт-карты: модель и серийный номер.
    /// </summary>
    public struct TokenID
    {
        public string Model; public byte[] SerialNumber;
    }

    /// <summary>
    /// Информация о смарт-карте (CK_TOKEN_INFO).
    /// </summary>
    public struct TokenInfo
    {
        public string Label; public string ManufacturerID; public TokenID ID; public uint Flags;
        public uint MaxSessionCount; public uint SessionCount; public uint MaxRwSessionCount; public uint RwSessionCount;
        public uint MaxPinLen; public uint MinPinLen; public uint TotalPublicMemory; public uint FreePublicMemory;
        public uint TotalPrivateMemory; public uint FreePrivateMemory;
        public Version HardwareVersion; public Version FirmwareVersion; public string UtcTime;

        /// <summary>
        /// PIN-код пользователя заблокирован (CKF_USER_PIN_LOCKED).
        /// </summary>
        public bool UserPinLocked { get { return (Flags & 0x00040000) != 0; } }

        /// <summary>
        /// PIN-код администратора заблокирован (CKF_SO_PIN_LOCKED).
        /// </summary>
        public bool SoPinLocked { get { return (Flags & 0x00400000) != 0; } }

        /// <summary>
        /// PIN-код пользователя требует смены (CKF_USER_PIN_TO_BE_CHANGED).
        /// </summary>
        public bool UserPinToBeChange { get { return (Flags & 0x00080000) != 0; } }
    }

    /// <summary>
    /// Информация о сеансе (CK_SESSION_INFO).
    /// </summary>
    public struct SessionInfo
    {
        public uint SlotID; public uint State; public uint Flags; public uint DeviceError;
    }

    /// <summary>
    /// Информация об алгоритме (CK_MECHANISM_INFO).
    /// </summary>
    public struct AlgorithmInfo
    {
        public uint MinKeySize; public uint MaxKeySize; public uint Flags;
    }

    /// <summary>
    /// Тип пользователя (CK_USER_TYPE).
    /// </summary>
    public enum UserType : uint
    {
        SecurityOfficer = 0, User = 1, ContextSpecific = 2,
        /// <summary>
        /// Сервисный пользователь: тип производителя (CKU_VENDOR_DEFINED + 1); стандартный модуль
        /// отвечает CKR_USER_TYPE_INVALID.
        /// </summary>
        Maintenance = 0x80000001
    }

    /// <summary>
    /// Коды возврата функций модуля.
    /// </summary>
    public static class Error
    {
        /// <summary>
        /// Успешное выполнение (CKR_OK).
        /// </summary>
        public const UInt32 OK = 0;
    }

    /// <summary>
    /// Ошибка, возвращенная модулем PKCS #11; ErrorCode содержит код CKR_*.
    /// </summary>
    [Serializable]
    public class PKCS11Exception : ExternalException
    {
        public PKCS11Exception(uint code) : this(code, String.Format("PKCS #11: 0x{0:X8}", code)) {}

        public PKCS11Exception(uint code, string message) : base(message, unchecked((int)code)) {}

        protected PKCS11Exception(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }
}
