/*
 * Decodes a text key container through a native library. Parse turns the container string and its
 * PIN into ASCII bytes and pins them. It passes them, with a preallocated unmanaged key buffer, to
 * ParseContainer. It then converts the returned template and key blobs into a ContainerData stored
 * in Data. Native result codes become exceptions in ThrowError before any output is read.
 * ExtractContainerAdminPin is a separate static path that sends the container, PIN and token
 * serial to ExtractAdminPin and decodes a fixed-size buffer as the administrator PIN.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using MelmeLin.Common.Exceptions;

namespace MelmeLin.CAPI.Adapter.KeyContainer
{
    /// <summary>
    /// Класс, представляющий парсер контейнера.
    /// </summary>
    public class SfContainerParser
    {
        /// <summary>
        /// Возвращает данные из контейнера.
        /// </summary>
        public ContainerData Data { get; private set; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SfContainerParser"/>.
        /// </summary>
        public SfContainerParser()
        {
            // Data stays null until a Parse call completes.
            Data = null;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SfContainerParser"/> и производит разбор контейнера.
        /// </summary>
        /// <param name="contData">Контейнер.</param>
        /// <param name="contPin">PIN-код к контейнеру.</param>
        /// <param name="type">Тип контейнера.</param>
        public SfContainerParser(string contData, string contPin, ContainerTypeEnum type)
        {
            // Any exception from Parse leaves this constructor, so the caller never gets a parser
            // whose Data was left unset by a failed parse.
            Data = null;
            Parse(contData, contPin, type);
        }

        /// <summary>
        /// Result codes of ParseContainer, turned into exceptions by ThrowError.
        /// </summary>
        enum ErrorCodeEnum : uint
        {
            /// <summary>
            /// Ошибок нет.
            /// </summary>
            ERR_SUCCESS = 0,

            /// <summary>
            /// Некорректный аргумент функции.
            /// </summary>
            ERR_BAD_ARGUMENT = 0x1,

            /// <summary>
            /// Внутренняя ошибка.
            /// </summary>
            ERR_INTERNAL = 0x2,

            /// <summary>
            /// Ошибка формата контейнера.
            /// </summary>
            ERR_BAD_CONTAINER_FORMAT = 0x3
        }

        const uint ERR_SUCCESS = 0;

        /// <summary>
        /// Key type bytes as reported in each native key blob; ConvertKeyType maps each one to
        /// exactly one KeyTypeEnum value.
        /// </summary>
        const byte KEY_TYPE_MKM = 0x01;
        const byte KEY_TYPE_MKT = 0x02;
        const byte KEY_TYPE_MKS_ADMIN = 0x03;
        const byte KEY_TYPE_MKS_USER = 0x04;
        const byte KEY_TYPE_MK_SCSI = 0x05;
        const byte KEY_TYPE_ADMIN_KEY_SEC_ADMIN_TOKEN = 0x06;
        const byte KEY_TYPE_AUTHORIZATION_KEY  = 0x07;
        const byte KEY_TYPE_AUTHENTICATION_KEY = 0x08;
        const byte KEY_TYPE_ENC_HID_DRIVE_KEY = 0x09;
        const byte KEY_TYPE_OFFLINE_KEY = 0x0a;

        /// <summary>
        /// Производит разбор контейнера.
        /// </summary>
        /// <param name="contData">Контейнер.</param>
        /// <param name="contPin">PIN-код к контейнеру.</param>
        /// <param name="type">Тип контейнера.</param>
        public void Parse(string contData, string contPin, ContainerTypeEnum type)
        {
            // Both checks run before any pinning or allocation, so nothing needs freeing when they
            // throw.
            if (contData == null)
                throw new ArgumentNullException("contData");

            if (contPin == null)
                throw new ArgumentNullException("contPin");

            // remove '\r'
            contData = contData.Replace("\r\n", "\n");

            // This is only a placeholder; the native call fills the template through its out
            // argument.
            NativeContainerTemplate nativeTemplate = new NativeContainerTemplate();
            // Encoding.ASCII replaces any non-ASCII character with '?', so such characters in the
            // container or PIN reach native code changed.
            byte[] contArr = Encoding.ASCII.GetBytes(contData);
            byte[] contPinArr = Encoding.ASCII.GetBytes(contPin);
            // Default handles report IsAllocated as false, which lets the finally block free only
            // the handles that were actually pinned, even if the second Alloc throws.
            GCHandle contArrHandle = new GCHandle();
            GCHandle contPinArrHandle = new GCHandle();

            // An unknown container type throws here, before any unmanaged memory is taken.
            UInt32 objectCnt = GetKeyObjectCnt(type);

            // The buffer holds objectCnt blobs; for MANAGE_ADMIN that is 5 *
            // SizeOf(NativeKeyBlob). It is allocated outside the try, so a failed allocation has
            // nothing to free, while a successful one is always released in finally.
            IntPtr pKey = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeKeyBlob)) * (int)objectCnt);
            try
            {
                // Pinning stops the garbage collector from moving the arrays while native code
                // reads them through raw addresses.
                contArrHandle = GCHandle.Alloc(contArr, GCHandleType.Pinned);
                contPinArrHandle = GCHandle.Alloc(contPinArr, GCHandleType.Pinned);

                // input params
                IntPtr pContData = contArrHandle.AddrOfPinnedObject();
                UInt32 contDataSize = (UInt32)contArr.Length;
                // The container type is passed as its numeric enum value narrowed to a byte.
                byte contType = (byte)type;
                IntPtr pPin = contPinArrHandle.AddrOfPinnedObject();
                UInt32 pinSize = (UInt32)contPinArr.Length;

                // parse container template
                uint result = ParseContainer(pContData, contDataSize, contType,
                    pPin, pinSize, out nativeTemplate, pKey, out objectCnt);

                // check result
                ThrowError(result);

                // Runs only after ThrowError has accepted the result; the template constructor can
                // still reject the container through a journal settings byte out of range.
                ContainerTemplate template = new ContainerTemplate(nativeTemplate);
                // objectCnt now holds the count written back by the native call, not the capacity
                // computed earlier, so only the blobs it reported are read.
                NativeKeyBlob[] nativeKeys = ConvertPtrToStructArray<NativeKeyBlob>(pKey, objectCnt);

                // An unknown key type byte throws in ConvertKeyType, and a key type that appears
                // twice makes Dictionary.Add throw; in both cases Data is not updated.
                Dictionary<KeyTypeEnum, ContainerKey> keys = new Dictionary<KeyTypeEnum, ContainerKey>();
                foreach (var key in nativeKeys)
                    keys.Add(ConvertKeyType(key.Type), new ContainerKey(key));

                // Assigned last, so Data changes only when every step above has succeeded.
                Data = new ContainerData(template, keys);
            }
            finally
            {
                if (contArrHandle.IsAllocated) contArrHandle.Free();
                if (contPinArrHandle.IsAllocated) contPinArrHandle.Free();
                // Runs on every path, including the exceptions raised by ThrowError or the key
                // conversion.
                Marshal.FreeHGlobal(pKey);
            }
        }

        /// <summary>
        /// Only the bytes 0x01 to 0x0A are accepted; any other value raises ArgumentException.
        /// </summary>
        KeyTypeEnum ConvertKeyType(byte type)
        {
            KeyTypeEnum keyType;
            switch (type)
            {
                case KEY_TYPE_MKM:
                    keyType = KeyTypeEnum.MKM;
                    break;
                case KEY_TYPE_MKT:
                    keyType = KeyTypeEnum.MKT;
                    break;
                case KEY_TYPE_MKS_ADMIN:
                    keyType = KeyTypeEnum.MKS_ADMIN;
                    break;
                case KEY_TYPE_MKS_USER:
                    keyType = KeyTypeEnum.MKS_USER;
                    break;
                case KEY_TYPE_MK_SCSI:
                    keyType = KeyTypeEnum.MK_SCSI;
                    break;
                case KEY_TYPE_ADMIN_KEY_SEC_ADMIN_TOKEN:
                    keyType = KeyTypeEnum.ADMIN_KEY_SEC_ADMIN_TOKEN;
                    break;
                case KEY_TYPE_AUTHORIZATION_KEY:
                    keyType = KeyTypeEnum.AUTHORIZATION_KEY;
                    break;
                case KEY_TYPE_AUTHENTICATION_KEY:
                    keyType = KeyTypeEnum.AUTHENTICATION_KEY;
                    break;
                case KEY_TYPE_ENC_HID_DRIVE_KEY:
                    keyType = KeyTypeEnum.ENC_HID_DRIVE_KEY;
                    break;
                case KEY_TYPE_OFFLINE_KEY:
                    keyType = KeyTypeEnum.OFFLINE_KEY;
                    break;
                default:
                    throw new ArgumentException();
            }

            return keyType;
        }

        /// <summary>
        /// Reads cnt consecutive structures at a stride of Marshal.SizeOf(T): with cnt 3 and size
        /// s, it reads at offsets 0, s and 2s.
        /// </summary>
        T[] ConvertPtrToStructArray<T>(IntPtr ptr, UInt32 cnt)
        {
            List<T> result = new List<T>();

            result.Capacity = (int)cnt;

            // The address arithmetic uses Int64 so that 64-bit pointers are not truncated.
            Int64 ptrValue = ptr.ToInt64();
            for (int i = 0; i < cnt; i++)
            {
                // PtrToStructure builds a managed T from the unmanaged bytes, so the returned
                // array does not depend on the buffer that Parse frees afterwards.
                result.Add((T)Marshal.PtrToStructure(new IntPtr(ptrValue), typeof(T)));
                ptrValue += Marshal.SizeOf(typeof(T));
            }

            return result.ToArray();
        }  

        /// <summary>
        /// These counts size the key buffer that ParseContainer fills; MANAGE_USER and
        /// LOCAL_AUTH_SERVER both allow 3 keys.
        /// </summary>
        uint GetKeyObjectCnt(ContainerTypeEnum type)
        {
            UInt32 keyCnt = 0;
            switch(type)
            {
                case ContainerTypeEnum.MANAGE_ADMIN:
                    keyCnt = 5;
                    break;
                case ContainerTypeEnum.MANAGE_USER:
                    keyCnt = 3;
                    break;
                case ContainerTypeEnum.UPDATE_ROM_ADMIN:
                    keyCnt = 4;
                    break;
                case ContainerTypeEnum.UPDATE_ROM_USER:
                    keyCnt = 2;
                    break;
                case ContainerTypeEnum.LOCAL_AUTH_SERVER:
                    keyCnt = 3;
                    break;
                case ContainerTypeEnum.CONNECT_HID_DRIVE:
                    keyCnt = 1;
                    break;
                default:
                    throw new ArgumentException();
            }
            
            return keyCnt;
        }

        #region Container Parser Plugin
        /// <summary>
        /// Fills the template and up to the given number of key blobs, and returns a code that
        /// ThrowError checks.
        /// </summary>
        [DllImport("MelmeLin.SfContainerParser.dll", EntryPoint = "ParseContainer", CallingConvention = CallingConvention.Cdecl)]
        static extern uint ParseContainer(IntPtr pContData, uint contDataSize, byte contType, IntPtr pPin,
            uint pinSize, out NativeContainerTemplate pContTemplate, IntPtr keys, out uint pKeyCnt);
        #endregion

        /// <summary>
        /// Отделяет заголовок и конец ключа.
        /// </summary>
        /// <param name="blob"> ключ</param>
        /// <returns> ключ без заголовков </returns>
        private static string RemoveLimiters(string blob)
        {
            // The blob must be strictly longer than both markers together, so at least one
            // character remains between them.
            if (blob.Length <= m_cBeginBlob.Length + m_cEndBlob.Length)
                throw new ArgumentException();

            if (blob.Substring(0, m_cBeginBlob.Length) != m_cBeginBlob)
                throw new ArgumentException();

            blob = blob.Substring(m_cBeginBlob.Length, blob.Length - m_cBeginBlob.Length);

            if (blob.Substring(blob.Length - m_cEndBlob.Length, m_cEndBlob.Length) != m_cEndBlob)
                throw new ArgumentException();

            // For example, the begin marker, then "AB", then the end marker yields "AB".
            blob = blob.Substring(0, blob.Length - m_cEndBlob.Length);

            return blob;
        }

        /// <summary>
        /// Both markers include "\r\n" line endings, while Parse and ExtractContainerAdminPin
        /// convert "\r\n" to "\n" before calling native code.
        /// </summary>
        const string m_cBeginBlob = "-----BEGIN SOFTWARE TOKEN-----\r\n";
        const string m_cEndBlob = "\r\n-----END SOFTWARE TOKEN-----\r\n";

        /// <summary>
        /// Size in bytes of the buffer that ExtractAdminPin writes the administrator key into.
        /// </summary>
        const int m_cAdminPinSize = 64;

        #region Container Parser Plugin
        [DllImport("MelmeLin.SfContainerParser.dll", EntryPoint = "ExtractAdminPin", CallingConvention = CallingConvention.Cdecl)]
        static extern bool ExtractAdminPin(IntPtr containerData, uint containerDataSize, IntPtr containerPin, uint containerPinSize,
            IntPtr serialNumber, uint serialNumberSize, IntPtr adminKey, out uint adminKeySize, byte keyType);
        #endregion

        /// <summary>
        /// Получение PIN-кода администратора из контейнера.
        /// </summary>
        /// <param name="contDataStr">Блоб контейнера.</param>
        /// <param name="contPin">PIN-код контейнера.</param>
        /// <param name="tokenSerial">Серийный номер токена.</param>
        /// <param name="keyType">Тип мастер-ключа.</param>
        /// <returns>PIN-код администратора,</returns>
        public static string ExtractContainerAdminPin(string contDataStr, string contPin, string tokenSerial, MasterKeyTypeEnum keyType )
        {
            // All three arguments are checked before any pinning, so these throws leave nothing to
            // release.
            if (contDataStr == null)
                throw new ArgumentNullException("contDataStr");

            if (contPin == null)
                throw new ArgumentNullException("contPin");

            if (tokenSerial == null)
                throw new ArgumentNullException("tokenSerial");

            // remove '\r'
            contDataStr = contDataStr.Replace("\r\n", "\n");

            byte[] contData = Encoding.ASCII.GetBytes(contDataStr);

            // Starts as the buffer size; the native call overwrites it through its out argument.
            UInt32 adminKeySize = m_cAdminPinSize;

            byte[] containerPin = Encoding.ASCII.GetBytes(contPin);
            byte[] tokenSerialBytes = Encoding.ASCII.GetBytes(tokenSerial);
            byte[] adminKey = new byte[adminKeySize];

            GCHandle contDataHandle = new GCHandle();
            GCHandle contPinHandle = new GCHandle();
            GCHandle serialHandle = new GCHandle();
            GCHandle adminKeyHandle = new GCHandle();

            try
            {
                contDataHandle = GCHandle.Alloc(contData, GCHandleType.Pinned);
                contPinHandle = GCHandle.Alloc(containerPin, GCHandleType.Pinned);
                serialHandle = GCHandle.Alloc(tokenSerialBytes, GCHandleType.Pinned);
                adminKeyHandle = GCHandle.Alloc(adminKey, GCHandleType.Pinned);

                IntPtr pContData = contDataHandle.AddrOfPinnedObject();
                IntPtr pContPin = contPinHandle.AddrOfPinnedObject();
                IntPtr pSerial = serialHandle.AddrOfPinnedObject();
                IntPtr pAdminKey = adminKeyHandle.AddrOfPinnedObject();

                // The master key type is sent as its numeric enum value; a false result is
                // reported to the caller as ArgumentException.
                bool result = ExtractAdminPin(pContData, (uint)contData.Length, pContPin, (uint)containerPin.Length, 
                    pSerial, (uint)tokenSerialBytes.Length, pAdminKey, out adminKeySize, (byte)keyType);
                if (!result)
                {
                    throw new ArgumentException();
                }

                // The whole buffer of m_cAdminPinSize bytes is decoded as ASCII, including any
                // bytes the native call left as zero.
                return Encoding.ASCII.GetString(adminKey);
            }
            finally
            {
                // Each handle is freed only if its Alloc succeeded, so a failure partway through
                // pinning does not free unpinned handles.
                if (contDataHandle.IsAllocated) contDataHandle.Free();
                if (contPinHandle.IsAllocated) contPinHandle.Free();
                if (serialHandle.IsAllocated) serialHandle.Free();
                if (adminKeyHandle.IsAllocated) adminKeyHandle.Free();
            }
        }

        /// <summary>
        /// Returns only for ERR_SUCCESS; every other code ends the parse with an exception.
        /// </summary>
        private void ThrowError(uint code)
        {
            switch ((ErrorCodeEnum)code)
            {
                case ErrorCodeEnum.ERR_BAD_ARGUMENT:
                    throw new ArgumentException();
                case ErrorCodeEnum.ERR_BAD_CONTAINER_FORMAT:
                    throw new CAPIAdapterExceptionExt(CAPIAdapterExceptionExt.E_EAP_CAPI_BAD_CONTAINER);
                case ErrorCodeEnum.ERR_INTERNAL:
                // ERR_INTERNAL and any code outside the enum, for example 7, both raise the
                // internal parse error.
                default:
                    throw new CAPIAdapterExceptionExt(CAPIAdapterExceptionExt.E_EAP_CAPI_CONTAINER_PARSE_INTERNAL);
                case ErrorCodeEnum.ERR_SUCCESS:
                    return;
            }
        }
    }
}
