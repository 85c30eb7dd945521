/*
 * Wraps a PKCS#11 library that is loaded at run time. The constructor resolves the path and loads
 * the library. Init looks up C_GetFunctionList by name and calls C_Initialize, keeping a shared
 * count per library handle so that only the last ReleaseModule calls C_Finalize. Every public
 * method fetches its native entry from the function table by index through Function<T> and
 * marshals its arguments: UIntPtr for CK_ULONG, UTF-8 byte arrays for PINs, and Template for
 * attribute lists and mechanisms. Check turns any code other than Error.OK into PKCS11Exception.
 * Outputs of variable length use the two-call pattern: a first call with a null buffer returns the
 * size, and a second call fills the buffer.
 */
namespace Aladdin.CAPI.PKCS11
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Функции PKCS #11, вызываемые через список функций модуля (C_GetFunctionList).
    /// </summary>
    public partial class Module
    {
        #region Функции модуля

        // Делегаты названы по функциям PKCS #11; функции с той же сигнатурой вызываются через них
        // (C_GetSlotInfo: C_GetTokenInfo, C_GetSessionInfo; C_CloseSession: C_CloseAllSessions,
        // C_Logout, C_FindObjectsFinal; C_GetAttributeValue: C_SetAttributeValue), C_Init/C_Update/
        // C_Final/C_Transform - общие для шифрования, хэширования и подписи.

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_GetFunctionList(ref IntPtr ppFunctionList);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_Initialize(IntPtr pInitArgs);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_Finalize(IntPtr pReserved);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_GetInfo(IntPtr pInfo);
        /// <summary>
        /// pulCount is both input and output: it passes in the capacity of pSlotList and receives
        /// the number of slots, or only the count when pSlotList is null.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_GetSlotList(byte tokenPresent, IntPtr pSlotList, ref UIntPtr pulCount);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_GetSlotInfo(UIntPtr slotID, IntPtr pInfo);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_GetMechanismList(UIntPtr slotID, IntPtr pMechanismList, ref UIntPtr pulCount);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_GetMechanismInfo(UIntPtr slotID, UIntPtr type, IntPtr pInfo);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_InitToken(UIntPtr slotID, byte[] pPin, UIntPtr ulPinLen, byte[] pLabel);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_InitPIN(UIntPtr hSession, byte[] pPin, UIntPtr ulPinLen);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_SetPIN(UIntPtr hSession, byte[] pOldPin, UIntPtr ulOldLen, byte[] pNewPin, UIntPtr ulNewLen);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_OpenSession(UIntPtr slotID, UIntPtr flags, IntPtr pApplication, IntPtr notify, ref UIntPtr phSession);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_CloseSession(UIntPtr hSession);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_Login(UIntPtr hSession, UIntPtr userType, byte[] pPin, UIntPtr ulPinLen);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_CreateObject(UIntPtr hSession, IntPtr pTemplate, UIntPtr ulCount, ref UIntPtr phObject);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_DestroyObject(UIntPtr hSession, UIntPtr hObject);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_GetObjectSize(UIntPtr hSession, UIntPtr hObject, ref UIntPtr pulSize);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_GetAttributeValue(UIntPtr hSession, UIntPtr hObject, IntPtr pTemplate, UIntPtr ulCount);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_FindObjectsInit(UIntPtr hSession, IntPtr pTemplate, UIntPtr ulCount);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_FindObjects(UIntPtr hSession, IntPtr phObject, UIntPtr ulMaxObjectCount, ref UIntPtr pulObjectCount);
        /// <summary>
        /// One delegate type serves every Init entry, since the encrypt, decrypt, digest, sign and
        /// verify initializers share this signature and differ only in their table index.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_Init(UIntPtr hSession, IntPtr pMechanism, UIntPtr hKey);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_Update(UIntPtr hSession, byte[] pPart, UIntPtr ulPartLen);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_Transform(UIntPtr hSession, byte[] pData, UIntPtr ulDataLen, byte[] pOut, ref UIntPtr pulOutLen);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_Final(UIntPtr hSession, byte[] pOut, ref UIntPtr pulOutLen);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_Verify(UIntPtr hSession, byte[] pData, UIntPtr ulDataLen, byte[] pSignature, UIntPtr ulSignatureLen);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_VerifyFinal(UIntPtr hSession, byte[] pSignature, UIntPtr ulSignatureLen);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_GenerateKey(UIntPtr hSession, IntPtr pMechanism, IntPtr pTemplate, UIntPtr ulCount, ref UIntPtr phKey);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_GenerateKeyPair(UIntPtr hSession, IntPtr pMechanism, IntPtr pPublicKeyTemplate, UIntPtr ulPublicKeyAttributeCount, IntPtr pPrivateKeyTemplate, UIntPtr ulPrivateKeyAttributeCount, ref UIntPtr phPublicKey, ref UIntPtr phPrivateKey);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_WrapKey(UIntPtr hSession, IntPtr pMechanism, UIntPtr hWrappingKey, UIntPtr hKey, byte[] pWrappedKey, ref UIntPtr pulWrappedKeyLen);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_UnwrapKey(UIntPtr hSession, IntPtr pMechanism, UIntPtr hUnwrappingKey, byte[] pWrappedKey, UIntPtr ulWrappedKeyLen, IntPtr pTemplate, UIntPtr ulAttributeCount, ref UIntPtr phKey);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_DeriveKey(UIntPtr hSession, IntPtr pMechanism, UIntPtr hBaseKey, IntPtr pTemplate, UIntPtr ulAttributeCount, ref UIntPtr phKey);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate UIntPtr C_Random(UIntPtr hSession, byte[] pData, UIntPtr ulLen);

        // номера функций в CK_FUNCTION_LIST
        private const int F_Initialize = 0, F_Finalize = 1, F_GetInfo = 2, F_GetSlotList = 4, F_GetSlotInfo = 5,
            F_GetTokenInfo = 6, F_GetMechanismList = 7, F_GetMechanismInfo = 8, F_InitToken = 9, F_InitPIN = 10,
            F_SetPIN = 11, F_OpenSession = 12, F_CloseSession = 13, F_CloseAllSessions = 14, F_GetSessionInfo = 15,
            F_Login = 18, F_Logout = 19, F_CreateObject = 20, F_DestroyObject = 22, F_GetObjectSize = 23,
            F_GetAttributeValue = 24, F_SetAttributeValue = 25, F_FindObjectsInit = 26, F_FindObjects = 27,
            F_FindObjectsFinal = 28, F_EncryptInit = 29, F_Encrypt = 30, F_EncryptUpdate = 31, F_EncryptFinal = 32,
            F_DecryptInit = 33, F_Decrypt = 34, F_DecryptUpdate = 35, F_DecryptFinal = 36, F_DigestInit = 37,
            F_Digest = 38, F_DigestUpdate = 39, F_DigestFinal = 41, F_SignInit = 42, F_Sign = 43, F_SignUpdate = 44,
            F_SignFinal = 45, F_VerifyInit = 48, F_Verify = 49, F_VerifyUpdate = 50, F_VerifyFinal = 51,
            F_GenerateKey = 58, F_GenerateKeyPair = 59, F_WrapKey = 60, F_UnwrapKey = 61, F_DeriveKey = 62,
            F_SeedRandom = 63, F_GenerateRandom = 64;

        // коды возврата, обрабатываемые модулем
        private const uint CKR_ATTRIBUTE_SENSITIVE = 0x11, CKR_ATTRIBUTE_TYPE_INVALID = 0x12,
            CKR_CRYPTOKI_ALREADY_INITIALIZED = 0x191;

        /// <summary>
        /// Число подключений к каждой библиотеке: C_Finalize вызывается при отключении последнего.
        /// </summary>
        private static readonly Dictionary<IntPtr, int> s_Initialized = new Dictionary<IntPtr, int>();

        // функция из списка функций модуля
        private unsafe T Function<T>(int index) where T : class
        {
            // funcList is null before Init has fetched the table and after ReleaseModule, so any
            // module call at those times fails here instead of reading freed memory.
            if (funcList == null) throw new InvalidOperationException();
            // The table starts with a two-byte version field, padded by Native.Align to a whole
            // pointer slot, followed by one pointer per function. For example, with 8-byte
            // pointers and the version padded to 8, F_Login (18) is read at offset 8 + 18 * 8 =
            // 152.
            int offset = Native.Align(2, IntPtr.Size) + index * IntPtr.Size;
            // The cast goes through object because C# allows converting to the type parameter T
            // here only from object.
            return (T)(object)Marshal.GetDelegateForFunctionPointer(Marshal.ReadIntPtr((IntPtr)funcList, offset), typeof(T));
        }
        // проверить код возврата
        private static void Check(UIntPtr rv)
        {
            // Native.Result narrows the native return value to uint, and any code other than
            // Error.OK is thrown as PKCS11Exception carrying that code.
            uint code = Native.Result(rv); if (code != Error.OK) throw new PKCS11Exception(code);
        }
        private static UIntPtr U(uint value) { return new UIntPtr(value); }
        private static UIntPtr U(int value) { return new UIntPtr((uint)value); }
        /// <summary>
        /// A null string stays null, so the native side receives a null pointer rather than an
        /// empty buffer.
        /// </summary>
        private static byte[] Utf8(string value) { return (value != null) ? Encoding.UTF8.GetBytes(value) : null; }
        /// <summary>
        /// Pairs with Utf8: a null array is passed with length 0.
        /// </summary>
        private static UIntPtr Len(byte[] value) { return U((value != null) ? value.Length : 0); }

        #endregion

        /// <summary>
        /// Загружает модуль PKCS #11. Полный путь используется как есть; имя файла ищется в
        /// системной папке и в папке сборки (или только в ней, если так указано в конфигурации).
        /// </summary>
        /// <param name="module_name">Имя файла или путь к модулю.</param>
        public unsafe Module(string module_name)
        {
            // A rooted path is used as given; otherwise the name resolves either to the assembly
            // folder only or through GetPkcs11ModulePath, depending on LoadOnlyFromLocalDir.
            string file = System.IO.Path.IsPathRooted(module_name) ? module_name :
                LoadOnlyFromLocalDir(module_name) ? GetLocalPath(module_name) : GetPkcs11ModulePath(module_name);

            // Keeps both the name as the caller gave it and the resolved path that was actually
            // loaded.
            m_module_file_name = module_name; path = file;

            Init ((HINSTANCE__*)Native.Load(file));
        }

        /// <summary>
        /// Получает список функций модуля и инициализирует его.
        /// </summary>
        private unsafe void Init(HINSTANCE__* hModule)
        {
            // The handle is stored before anything else can throw, so ReleaseModule, which checks
            // hModule, can still free the library when funcList is never set.
            this.hModule = hModule;

            // C_GetFunctionList is the only entry point looked up by name; every other function is
            // reached through the table it returns.
            IntPtr pfunc = GetProcAddress((IntPtr)hModule, "C_GetFunctionList");
            if (pfunc == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error());

            IntPtr list = IntPtr.Zero;
            // The delegate is built directly from the exported address, because Function<T> cannot
            // work until funcList is set on the next line.
            Check(((C_GetFunctionList)Marshal.GetDelegateForFunctionPointer(pfunc, typeof(C_GetFunctionList)))(ref list));
            funcList = (CK_FUNCTION_LIST*)list;

            // CK_C_INITIALIZE_ARGS: без функций синхронизации, с флагом CKF_OS_LOCKING_OK
            IntPtr args = Marshal.AllocHGlobal(8 * IntPtr.Size);
            // The argument block is freed in finally, whether or not C_Initialize succeeds.
            try
            {
                // All eight pointer slots are zeroed: the four mutex callbacks, the flags slot and
                // the reserved pointer.
                for (int i = 0; i < 8; i++) Marshal.WriteIntPtr(args, i * IntPtr.Size, IntPtr.Zero);
                // Flags sit in slot 4, after the four callback pointers; Native.WriteULong writes
                // a value of native CK_ULONG width.
                Native.WriteULong(args, 4 * IntPtr.Size, 0x00000002);

                // The lock keeps C_Initialize and the count update together, so two instances that
                // load the same library at once cannot both be counted as the first.
                lock (s_Initialized)
                {
                    uint code = Native.Result(Function<C_Initialize>(F_Initialize)(args));
                    // ALREADY_INITIALIZED is accepted, so a library that another instance or other
                    // code has already initialized can still be shared.
                    if (code != Error.OK && code != CKR_CRYPTOKI_ALREADY_INITIALIZED)
                        throw new PKCS11Exception(code);

                    // TryGetValue leaves count at 0 for a handle not yet seen, so the first
                    // connection stores 1.
                    int count; s_Initialized.TryGetValue((IntPtr)hModule, out count);
                    s_Initialized[(IntPtr)hModule] = count + 1;
                }
            }
            finally { Marshal.FreeHGlobal(args); }

            // Called only after C_Initialize, since PKCS#11 functions other than C_GetFunctionList
            // need an initialized library.
            info = GetInfo();
        }

        /// <summary>
        /// Отключает модуль: завершает работу с ним (для последнего подключения) и выгружает его.
        /// </summary>
        private unsafe void ReleaseModule()
        {
            // Returns at once when already released, so calling it twice does nothing.
            if (hModule == null) return;

            lock (s_Initialized)
            {
                int count;
                // A null funcList means C_Initialize was never reached, so there is no count to
                // decrease.
                if (funcList != null && s_Initialized.TryGetValue((IntPtr)hModule, out count))
                {
                    // For example, with two connections the count drops from 2 to 1 and the
                    // library stays initialized for the other connection.
                    if (count > 1) s_Initialized[(IntPtr)hModule] = count - 1;
                    else
                    {
                        s_Initialized.Remove((IntPtr)hModule);
                        // Only the last connection finalizes the library, after its entry has been
                        // removed from the map.
                        Function<C_Finalize>(F_Finalize)(IntPtr.Zero);
                    }
                }
            }
            // The library handle is freed on every release, not only the last one.
            Native.Free((IntPtr)hModule);

            // Clearing funcList makes any later module call fail in Function<T>.
            hModule = null; funcList = null; info = null;
        }

        // информация о модуле
        private Info GetInfo()
        {
            // 256 bytes is more than the CK_INFO layout read below needs.
            IntPtr ptr = Marshal.AllocHGlobal(256);
            try
            {
                // The fields are read in the CK_INFO order: version, 32-character manufacturer,
                // flags, 32-character description, library version.
                Check(Function<C_GetInfo>(F_GetInfo)(ptr));
                NativeReader reader = new NativeReader(ptr);

                Info value = new Info();
                value.CryptokiVersion = reader.Version(); value.ManufacturerID = reader.String(32);
                value.Flags = reader.ULong(); value.LibraryDescription = reader.String(32);
                value.LibraryVersion = reader.Version();
                return value;
            }
            finally { Marshal.FreeHGlobal(ptr); }
        }

        /// <summary>
        /// Возвращает список слотов (только со смарт-картой, если tokenPresent).
        /// </summary>
        public uint[] GetSlotList([MarshalAs(UnmanagedType.U1)] bool tokenPresent)
        {
            // The delegate is fetched once and reused for both calls on every pass of the retry
            // loop.
            C_GetSlotList function = Function<C_GetSlotList>(F_GetSlotList);
            while (true)
            {
                // The count is reset on each pass, because the previous pass overwrote it with the
                // number of slots.
                UIntPtr count = UIntPtr.Zero;
                // A null list pointer asks only for the number of slots.
                Check(function((byte)(tokenPresent ? 1 : 0), IntPtr.Zero, ref count));

                // Max(1, ...) keeps the allocation valid when there are no slots; for example, 3
                // slots with an 8-byte CK_ULONG take 24 bytes.
                IntPtr ptr = Marshal.AllocHGlobal(System.Math.Max(1, (int)(uint)count * Native.ULongSize));
                try
                {
                    // The second call fills the buffer and sets count to the number of entries
                    // actually written.
                    uint code = Native.Result(function((byte)(tokenPresent ? 1 : 0), ptr, ref count));
                    // CKR_BUFFER_TOO_SMALL: список изменился между вызовами
                    if (code == 0x150) continue; if (code != Error.OK) throw new PKCS11Exception(code);

                    // Exactly count entries are read, which may be fewer than were allocated if
                    // slots disappeared between the two calls.
                    return Native.ReadULongs(ptr, (int)(uint)count);
                }
                finally { Marshal.FreeHGlobal(ptr); }
            }
        }

        /// <summary>
        /// Возвращает информацию о слоте.
        /// </summary>
        public SlotInfo GetSlotInfo(uint slotID)
        {
            IntPtr ptr = Marshal.AllocHGlobal(256);
            try
            {
                // The fields are read in slot-info order: a 64-character description, a
                // 32-character manufacturer, flags, then the hardware and firmware versions.
                Check(Function<C_GetSlotInfo>(F_GetSlotInfo)(U(slotID), ptr));
                NativeReader reader = new NativeReader(ptr);

                SlotInfo value = new SlotInfo();
                value.SlotDescription = reader.String(64); value.ManufacturerID = reader.String(32);
                value.Flags = reader.ULong(); value.HardwareVersion = reader.Version();
                value.FirmwareVersion = reader.Version();
                return value;
            }
            finally { Marshal.FreeHGlobal(ptr); }
        }

        /// <summary>
        /// Возвращает информацию о смарт-карте в слоте.
        /// </summary>
        public TokenInfo GetTokenInfo(uint slotID)
        {
            // Token info is larger than slot info: four strings, eleven CK_ULONG fields, two
            // versions and a 16-character time, so the buffer is 512 bytes.
            IntPtr ptr = Marshal.AllocHGlobal(512);
            try
            {
                // C_GetTokenInfo has the same signature as C_GetSlotInfo, so it is called through
                // that delegate type at its own table index.
                Check(Function<C_GetSlotInfo>(F_GetTokenInfo)(U(slotID), ptr));
                NativeReader reader = new NativeReader(ptr);

                TokenInfo value = new TokenInfo();
                value.Label = reader.String(32); value.ManufacturerID = reader.String(32);
                // The serial number is kept as 16 raw bytes rather than decoded into a string.
                value.ID.Model = reader.String(16); value.ID.SerialNumber = reader.Bytes(16);
                value.Flags = reader.ULong(); value.MaxSessionCount = reader.ULong();
                value.SessionCount = reader.ULong(); value.MaxRwSessionCount = reader.ULong();
                value.RwSessionCount = reader.ULong(); value.MaxPinLen = reader.ULong();
                value.MinPinLen = reader.ULong(); value.TotalPublicMemory = reader.ULong();
                value.FreePublicMemory = reader.ULong(); value.TotalPrivateMemory = reader.ULong();
                value.FreePrivateMemory = reader.ULong(); value.HardwareVersion = reader.Version();
                value.FirmwareVersion = reader.Version(); value.UtcTime = reader.String(16);
                return value;
            }
            finally { Marshal.FreeHGlobal(ptr); }
        }

        /// <summary>
        /// Возвращает список алгоритмов (механизмов) смарт-карты.
        /// </summary>
        public uint[] GetAlgorithmList(uint slotID)
        {
            C_GetMechanismList function = Function<C_GetMechanismList>(F_GetMechanismList);

            // Unlike GetSlotList there is no retry loop: if the mechanism list grows between the
            // two calls, the second Check throws.
            UIntPtr count = UIntPtr.Zero; Check(function(U(slotID), IntPtr.Zero, ref count));

            // At least one byte is allocated, so a token with no mechanisms still gets a valid
            // pointer.
            IntPtr ptr = Marshal.AllocHGlobal(System.Math.Max(1, (int)(uint)count * Native.ULongSize));
            try
            {
                Check(function(U(slotID), ptr, ref count));
                return Native.ReadULongs(ptr, (int)(uint)count);
            }
            finally { Marshal.FreeHGlobal(ptr); }
        }

        /// <summary>
        /// Возвращает информацию об алгоритме (механизме) смарт-карты.
        /// </summary>
        public AlgorithmInfo GetAlgorithmInfo(uint slotID, uint type)
        {
            IntPtr ptr = Marshal.AllocHGlobal(64);
            try
            {
                Check(Function<C_GetMechanismInfo>(F_GetMechanismInfo)(U(slotID), U(type), ptr));
                NativeReader reader = new NativeReader(ptr);

                AlgorithmInfo value = new AlgorithmInfo();
                // The fields are read in mechanism-info order: minimum key size, maximum key size,
                // flags.
                value.MinKeySize = reader.ULong(); value.MaxKeySize = reader.ULong(); value.Flags = reader.ULong();
                return value;
            }
            finally { Marshal.FreeHGlobal(ptr); }
        }

        /// <summary>
        /// Инициализирует смарт-карту: задает PIN-код администратора и метку.
        /// </summary>
        public void InitToken(uint slotID, string soPin, string label)
        {
            // метка дополняется пробелами до 32 байтов
            byte[] pin = Utf8(soPin); byte[] name = Encoding.UTF8.GetBytes((label ?? String.Empty).PadRight(32));
            // PadRight counts characters, not bytes, so a label with multi-byte characters is cut
            // back to 32 bytes. For example, "Token" becomes 5 characters plus 27 spaces, which is
            // 32 bytes; a 4-character Cyrillic label becomes 8 bytes plus 28 spaces, 36 bytes,
            // which is cut to 32.
            Array.Resize(ref name, 32);

            // The label is passed without a length, because PKCS#11 reads exactly 32 bytes from
            // it.
            Check(Function<C_InitToken>(F_InitToken)(U(slotID), pin, Len(pin), name));
        }

        /// <summary>
        /// Задает PIN-код пользователя (в сеансе администратора).
        /// </summary>
        public void InitPIN(uint hSession, string pin)
        {
            // A null PIN is passed as a null pointer with length 0.
            byte[] value = Utf8(pin); Check(Function<C_InitPIN>(F_InitPIN)(U(hSession), value, Len(value)));
        }

        /// <summary>
        /// Меняет PIN-код пользователя, вошедшего в сеанс.
        /// </summary>
        public void SetPIN(uint hSession, string oldPin, string newPin)
        {
            byte[] oldValue = Utf8(oldPin); byte[] newValue = Utf8(newPin);

            // The old and new PINs are encoded separately, each with its own length; either one
            // may be null.
            Check(Function<C_SetPIN>(F_SetPIN)(U(hSession), oldValue, Len(oldValue), newValue, Len(newValue)));
        }

        /// <summary>
        /// Открывает сеанс со смарт-картой (сеанс всегда последовательный, CKF_SERIAL_SESSION).
        /// </summary>
        public uint OpenSession(uint slotID, uint flags)
        {
            UIntPtr hSession = UIntPtr.Zero;
            // Serial mode (0x4) is always added to the caller's flags, so passing only RW_SESSION
            // still opens a valid session.
            Check(Function<C_OpenSession>(F_OpenSession)(U(slotID), U(flags | 0x00000004), IntPtr.Zero, IntPtr.Zero, ref hSession));
            return (uint)hSession;
        }

        /// <summary>
        /// Закрывает сеанс.
        /// </summary>
        public void CloseSession(uint hSession)
        {
            Check(Function<C_CloseSession>(F_CloseSession)(U(hSession)));
        }

        /// <summary>
        /// Закрывает все сеансы со смарт-картой в слоте.
        /// </summary>
        public void CloseAllSessions(uint slotID)
        {
            // C_CloseAllSessions has the same signature as C_CloseSession but takes a slot ID in
            // place of a session handle.
            Check(Function<C_CloseSession>(F_CloseAllSessions)(U(slotID)));
        }

        /// <summary>
        /// Возвращает информацию о сеансе.
        /// </summary>
        public SessionInfo GetSessionInfo(uint hSession)
        {
            IntPtr ptr = Marshal.AllocHGlobal(64);
            try
            {
                // C_GetSessionInfo has the same signature as C_GetSlotInfo and fills four CK_ULONG
                // fields: slot, state, flags and device error.
                Check(Function<C_GetSlotInfo>(F_GetSessionInfo)(U(hSession), ptr));
                NativeReader reader = new NativeReader(ptr);

                SessionInfo value = new SessionInfo();
                value.SlotID = reader.ULong(); value.State = reader.ULong();
                value.Flags = reader.ULong(); value.DeviceError = reader.ULong();
                return value;
            }
            finally { Marshal.FreeHGlobal(ptr); }
        }

        /// <summary>
        /// Осуществляет вход в открытый сеанс.
        /// </summary>
        public virtual void Login(uint hSession, uint userType, byte[] pin)
        {
            // The PIN bytes are passed as given; a null array sends a null pointer with length 0.
            Check(Function<C_Login>(F_Login)(U(hSession), U(userType), pin, Len(pin)));
        }

        /// <summary>
        /// Осуществляет вход в открытый сеанс (PIN-код в кодировке UTF-8).
        /// </summary>
        public virtual void Login(uint hSession, uint userType, string pin)
        {
            // The string overload only encodes the PIN as UTF-8 before the same native call; both
            // overloads are virtual so a subclass can change either.
            byte[] value = Utf8(pin); Check(Function<C_Login>(F_Login)(U(hSession), U(userType), value, Len(value)));
        }

        /// <summary>
        /// Выходит из сеанса.
        /// </summary>
        public void Logout(uint hSession)
        {
            // C_Logout has the same signature as C_CloseSession.
            Check(Function<C_CloseSession>(F_Logout)(U(hSession)));
        }

        /// <summary>
        /// Создает объект по шаблону и возвращает его описатель.
        /// </summary>
        public uint CreateObject(uint hSession, IAttribute[] attributes)
        {
            // The using block frees the native template once C_CreateObject has returned.
            using (Template template = new Template(attributes))
            {
                UIntPtr hObject = UIntPtr.Zero;
                Check(Function<C_CreateObject>(F_CreateObject)(U(hSession), template.Pointer, template.Count, ref hObject));
                return (uint)hObject;
            }
        }

        /// <summary>
        /// Удаляет объект.
        /// </summary>
        public void DestroyObject(uint hSession, uint hObject)
        {
            Check(Function<C_DestroyObject>(F_DestroyObject)(U(hSession), U(hObject)));
        }

        /// <summary>
        /// Возвращает размер объекта в байтах.
        /// </summary>
        public uint GetObjectSize(uint hSession, uint hObject)
        {
            UIntPtr size = UIntPtr.Zero;
            Check(Function<C_GetObjectSize>(F_GetObjectSize)(U(hSession), U(hObject), ref size));
            return (uint)size;
        }

        /// <summary>
        /// Возвращает значения атрибутов объекта.
        /// </summary>
        public IAttribute[] GetAttributes(uint hSession, uint hObject, uint[] types)
        {
            // With no defaults, any failure to read any attribute throws.
            return GetSafeAttributes(hSession, hObject, types, null);
        }

        /// <summary>
        /// Возвращает значения атрибутов объекта; для атрибутов, которых у объекта нет или
        /// значение которых недоступно, возвращаются значения по умолчанию.
        /// </summary>
        public IAttribute[] GetSafeAttributes(uint hSession, uint hObject, uint[] types, byte[][] defaults)
        {
            // Each attribute value is read in two passes over the same template: the first gets
            // the lengths, the second the values.
            C_GetAttributeValue function = Function<C_GetAttributeValue>(F_GetAttributeValue);

            using (Template template = new Template(types))
            {
                // определить размеры значений
                uint code = Native.Result(function(U(hSession), U(hObject), template.Pointer, template.Count));
                // Sensitive or unknown attributes are tolerated only when defaults are given; any
                // other error, or any error at all without defaults, throws.
                if (code != Error.OK && (defaults == null ||
                    (code != CKR_ATTRIBUTE_SENSITIVE && code != CKR_ATTRIBUTE_TYPE_INVALID)))
                    throw new PKCS11Exception(code);

                // получить значения
                template.Allocate(); code = Native.Result(function(U(hSession), U(hObject), template.Pointer, template.Count));
                // The second pass has the same rule, because the same unreadable attributes fail
                // again once buffers are allocated.
                if (code != Error.OK && (defaults == null ||
                    (code != CKR_ATTRIBUTE_SENSITIVE && code != CKR_ATTRIBUTE_TYPE_INVALID)))
                    throw new PKCS11Exception(code);

                IAttribute[] attributes = new IAttribute[types.Length];
                for (int i = 0; i < types.Length; i++)
                {
                    // A null value marks an attribute that could not be read; the default at the
                    // same index replaces it, so defaults must line up with types.
                    byte[] value = template.Value(i); if (value == null && defaults != null) value = defaults[i];
                    attributes[i] = new Attribute(types[i], value);
                }
                return attributes;
            }
        }

        /// <summary>
        /// Изменяет значения атрибутов объекта.
        /// </summary>
        public void SetAttributes(uint hSession, uint hObject, IAttribute[] attributes)
        {
            using (Template template = new Template(attributes))
            {
                // C_SetAttributeValue has the same signature as C_GetAttributeValue and is called
                // at its own table index.
                Check(Function<C_GetAttributeValue>(F_SetAttributeValue)(U(hSession), U(hObject), template.Pointer, template.Count));
            }
        }

        /// <summary>
        /// Возвращает описатели объектов, подходящих под шаблон.
        /// </summary>
        public uint[] FindObjects(uint hSession, IAttribute[] attributes)
        {
            List<uint> objects = new List<uint>();
            using (Template template = new Template(attributes))
            {
                // The search template is only needed by C_FindObjectsInit, so it is freed before
                // the handles are read.
                Check(Function<C_FindObjectsInit>(F_FindObjectsInit)(U(hSession), template.Pointer, template.Count));
            }
            // Handles are read in batches of up to 64.
            IntPtr ptr = Marshal.AllocHGlobal(64 * Native.ULongSize);
            try
            {
                C_FindObjects function = Function<C_FindObjects>(F_FindObjects);
                while (true)
                {
                    UIntPtr count = UIntPtr.Zero; Check(function(U(hSession), ptr, U(64), ref count));
                    // A batch of zero handles means the search has returned everything.
                    if ((uint)count == 0) break;

                    objects.AddRange(Native.ReadULongs(ptr, (int)(uint)count));
                }
            }
            finally
            {
                // C_FindObjectsFinal runs after every search that got past C_FindObjectsInit, and
                // its result is not passed to Check, so an error from the search loop is not
                // replaced by another one.
                Marshal.FreeHGlobal(ptr); Function<C_CloseSession>(F_FindObjectsFinal)(U(hSession));
            }
            return objects.ToArray();
        }

        /// <summary>
        /// Генерирует ключ по механизму и шаблону.
        /// </summary>
        public uint GenerateKey(uint hSession, uint mechanism, byte[] parameter, IAttribute[] attributes)
        {
            using (Template mech = Template.Mechanism(mechanism, parameter))
            using (Template template = new Template(attributes))
            {
                UIntPtr hKey = UIntPtr.Zero;
                // The mechanism template carries the mechanism code and its parameter, while the
                // attribute template sets the properties of the new key.
                Check(Function<C_GenerateKey>(F_GenerateKey)(U(hSession), mech.Pointer, template.Pointer, template.Count, ref hKey));
                return (uint)hKey;
            }
        }

        /// <summary>
        /// Генерирует пару ключей; возвращает описатели открытого и личного ключей.
        /// </summary>
        public uint[] GenerateKeyPair(uint hSession, uint mechanism, byte[] parameter,
            IAttribute[] publicAttributes, IAttribute[] privateAttributes)
        {
            using (Template mech = Template.Mechanism(mechanism, parameter))
            using (Template publicTemplate = new Template(publicAttributes))
            using (Template privateTemplate = new Template(privateAttributes))
            {
                UIntPtr hPublicKey = UIntPtr.Zero; UIntPtr hPrivateKey = UIntPtr.Zero;
                Check(Function<C_GenerateKeyPair>(F_GenerateKeyPair)(U(hSession), mech.Pointer,
                    publicTemplate.Pointer, publicTemplate.Count, privateTemplate.Pointer, privateTemplate.Count,
                    ref hPublicKey, ref hPrivateKey));
                // The result always has two elements: the public key handle first, then the
                // private key handle.
                return new uint[] { (uint)hPublicKey, (uint)hPrivateKey };
            }
        }

        /// <summary>
        /// Зашифровывает ключ на ключе.
        /// </summary>
        public byte[] WrapKey(uint hSession, uint mechanism, byte[] parameter, uint hWrappingKey, uint hKey)
        {
            using (Template mech = Template.Mechanism(mechanism, parameter))
            {
                C_WrapKey function = Function<C_WrapKey>(F_WrapKey);

                // A null output buffer asks only for the length of the wrapped key.
                UIntPtr size = UIntPtr.Zero; Check(function(U(hSession), mech.Pointer, U(hWrappingKey), U(hKey), null, ref size));
                byte[] wrapped = new byte[(uint)size];
                Check(function(U(hSession), mech.Pointer, U(hWrappingKey), U(hKey), wrapped, ref size));
                // The array is trimmed to the length reported by the second call, which can be
                // shorter than the first estimate.
                Array.Resize(ref wrapped, (int)(uint)size); return wrapped;
            }
        }

        /// <summary>
        /// Расшифровывает ключ и создает объект ключа по шаблону.
        /// </summary>
        public uint UnwrapKey(uint hSession, uint mechanism, byte[] parameter, uint hUnwrappingKey,
            byte[] wrappedKey, IAttribute[] attributes)
        {
            using (Template mech = Template.Mechanism(mechanism, parameter))
            using (Template template = new Template(attributes))
            {
                UIntPtr hKey = UIntPtr.Zero;
                // The wrapped bytes are passed whole, with their length taken from the array; the
                // template sets the attributes of the recovered key object.
                Check(Function<C_UnwrapKey>(F_UnwrapKey)(U(hSession), mech.Pointer, U(hUnwrappingKey),
                    wrappedKey, Len(wrappedKey), template.Pointer, template.Count, ref hKey));
                return (uint)hKey;
            }
        }

        /// <summary>
        /// Вырабатывает ключ из базового ключа.
        /// </summary>
        public uint DeriveKey(uint hSession, uint mechanism, byte[] parameter, uint hBaseKey, IAttribute[] attributes)
        {
            using (Template mech = Template.Mechanism(mechanism, parameter))
            using (Template template = new Template(attributes))
            {
                UIntPtr hKey = UIntPtr.Zero;
                // The mechanism parameter carries the data the derivation needs, and the template
                // sets the attributes of the derived key.
                Check(Function<C_DeriveKey>(F_DeriveKey)(U(hSession), mech.Pointer, U(hBaseKey),
                    template.Pointer, template.Count, ref hKey));
                return (uint)hKey;
            }
        }

        #region Криптографические операции

        // инициализация операции
        private void OperationInit(int index, uint hSession, uint mechanism, byte[] parameter, uint hKey)
        {
            using (Template mech = Template.Mechanism(mechanism, parameter))
            {
                // The table index picks which operation starts; digest passes key handle 0.
                Check(Function<C_Init>(index)(U(hSession), mech.Pointer, U(hKey)));
            }
        }
        // часть данных
        private void OperationUpdate(int index, uint hSession, byte[] data, uint dataOff, uint dataLen)
        {
            // The slice is copied into a new array, because the native side reads from the start
            // of the array it receives.
            byte[] part = new byte[dataLen]; Array.Copy(data, dataOff, part, 0, dataLen);
            Check(Function<C_Update>(index)(U(hSession), part, U(dataLen)));
        }
        // результат операции в буфер (при buf == null - размер результата)
        private uint OperationFinal(int index, uint hSession, byte[] buf, uint bufOff)
        {
            C_Final function = Function<C_Final>(index);
            // The capacity is the space left after bufOff, or 0 for a size query.
            UIntPtr size = U((buf != null) ? (uint)buf.Length - bufOff : 0);
            // A null buffer asks only for the result size, and that size is returned without
            // writing anything.
            if (buf == null) { Check(function(U(hSession), null, ref size)); return (uint)size; }

            byte[] output = new byte[(uint)size]; Check(function(U(hSession), output, ref size));
            // For example, with a 64-byte buf and bufOff 32, up to 32 bytes are offered; a 32-byte
            // result is copied into buf[32..63] and 32 is returned.
            Array.Copy(output, 0, buf, bufOff, (uint)size); return (uint)size;
        }
        // преобразование части данных в буфер; возвращает размер результата
        private uint OperationTransform(int index, uint hSession, byte[] data, uint dataOff, uint dataLen, byte[] buf, uint bufOff)
        {
            C_Transform function = Function<C_Transform>(index);
            byte[] part = new byte[dataLen]; Array.Copy(data, dataOff, part, 0, dataLen);

            // Like OperationFinal: a null buf asks for the output size, and otherwise the space
            // after bufOff limits the output.
            UIntPtr size = U((buf != null) ? (uint)buf.Length - bufOff : 0);
            if (buf == null) { Check(function(U(hSession), part, U(dataLen), null, ref size)); return (uint)size; }

            byte[] output = new byte[(uint)size]; Check(function(U(hSession), part, U(dataLen), output, ref size));
            // Only the bytes that were actually produced are copied, and their count is returned
            // to the caller.
            Array.Copy(output, 0, buf, bufOff, (uint)size); return (uint)size;
        }

        /// <summary>
        /// Digest needs no key, so key handle 0 is passed to the shared initializer.
        /// </summary>
        public void DigestInit(uint hSession, uint mechanism, byte[] parameter) { OperationInit(F_DigestInit, hSession, mechanism, parameter, 0); }
        public void DigestUpdate(uint hSession, byte[] data, uint dataOff, uint dataLen) { OperationUpdate(F_DigestUpdate, hSession, data, dataOff, dataLen); }
        public uint DigestFinal(uint hSession, byte[] buf, uint bufOff) { return OperationFinal(F_DigestFinal, hSession, buf, bufOff); }
        /// <summary>
        /// A one-shot digest goes through OperationTransform because C_Digest takes input and
        /// output in one call.
        /// </summary>
        public uint Digest(uint hSession, byte[] data, uint dataOff, uint dataLen, byte[] buf, uint bufOff) { return OperationTransform(F_Digest, hSession, data, dataOff, dataLen, buf, bufOff); }

        public void EncryptInit(uint hSession, uint mechanism, byte[] parameter, uint hKey) { OperationInit(F_EncryptInit, hSession, mechanism, parameter, hKey); }
        public uint Encrypt(uint hSession, byte[] data, uint dataOff, uint dataLen, byte[] buf, uint bufOff) { return OperationTransform(F_Encrypt, hSession, data, dataOff, dataLen, buf, bufOff); }
        /// <summary>
        /// Encrypt and EncryptUpdate share the transform signature; an update may return fewer
        /// bytes than it was given, and the rest comes from EncryptFinal.
        /// </summary>
        public uint EncryptUpdate(uint hSession, byte[] data, uint dataOff, uint dataLen, byte[] buf, uint bufOff) { return OperationTransform(F_EncryptUpdate, hSession, data, dataOff, dataLen, buf, bufOff); }
        public uint EncryptFinal(uint hSession, byte[] buf, uint bufOff) { return OperationFinal(F_EncryptFinal, hSession, buf, bufOff); }

        public void DecryptInit(uint hSession, uint mechanism, byte[] parameter, uint hKey) { OperationInit(F_DecryptInit, hSession, mechanism, parameter, hKey); }
        public uint Decrypt(uint hSession, byte[] data, uint dataOff, uint dataLen, byte[] buf, uint bufOff) { return OperationTransform(F_Decrypt, hSession, data, dataOff, dataLen, buf, bufOff); }
        public uint DecryptUpdate(uint hSession, byte[] data, uint dataOff, uint dataLen, byte[] buf, uint bufOff) { return OperationTransform(F_DecryptUpdate, hSession, data, dataOff, dataLen, buf, bufOff); }
        public uint DecryptFinal(uint hSession, byte[] buf, uint bufOff) { return OperationFinal(F_DecryptFinal, hSession, buf, bufOff); }

        public void SignInit(uint hSession, uint mechanism, byte[] parameter, uint hKey) { OperationInit(F_SignInit, hSession, mechanism, parameter, hKey); }
        public uint Sign(uint hSession, byte[] data, uint dataOff, uint dataLen, byte[] buf, uint bufOff) { return OperationTransform(F_Sign, hSession, data, dataOff, dataLen, buf, bufOff); }
        /// <summary>
        /// A sign update produces no output, so it uses OperationUpdate, like DigestUpdate and
        /// VerifyUpdate.
        /// </summary>
        public void SignUpdate(uint hSession, byte[] data, uint dataOff, uint dataLen) { OperationUpdate(F_SignUpdate, hSession, data, dataOff, dataLen); }
        /// <summary>
        /// With a null buf this returns the signature length without finishing the operation.
        /// </summary>
        public uint SignFinal(uint hSession, byte[] buf, uint bufOff) { return OperationFinal(F_SignFinal, hSession, buf, bufOff); }

        public void VerifyInit(uint hSession, uint mechanism, byte[] parameter, uint hKey) { OperationInit(F_VerifyInit, hSession, mechanism, parameter, hKey); }
        public void VerifyUpdate(uint hSession, byte[] data, uint dataOff, uint dataLen) { OperationUpdate(F_VerifyUpdate, hSession, data, dataOff, dataLen); }

        /// <summary>
        /// Проверяет подпись данных (C_Verify); неверная подпись дает PKCS11Exception.
        /// </summary>
        public void Verify(uint hSession, byte[] data, uint dataOff, uint dataLen, byte[] signature)
        {
            byte[] part = new byte[dataLen]; Array.Copy(data, dataOff, part, 0, dataLen);
            // The signature is passed whole, with its length taken from the array.
            Check(Function<C_Verify>(F_Verify)(U(hSession), part, U(dataLen), signature, Len(signature)));
        }
        /// <summary>
        /// Завершает проверку подписи (C_VerifyFinal); неверная подпись дает PKCS11Exception.
        /// </summary>
        public void VerifyFinal(uint hSession, byte[] signature)
        {
            // A finished verification consumes the operation, so a new check needs VerifyInit
            // again.
            Check(Function<C_VerifyFinal>(F_VerifyFinal)(U(hSession), signature, Len(signature)));
        }

        /// <summary>
        /// Добавляет данные в генератор случайных чисел.
        /// </summary>
        public void SeedRandom(uint hSession, byte[] data, uint dataOff, uint dataLen)
        {
            byte[] part = new byte[dataLen]; Array.Copy(data, dataOff, part, 0, dataLen);
            // C_SeedRandom and C_GenerateRandom share a signature, so both use the C_Random
            // delegate type at their own table indexes.
            Check(Function<C_Random>(F_SeedRandom)(U(hSession), part, U(dataLen)));
        }
        /// <summary>
        /// Генерирует случайные данные.
        /// </summary>
        public void GenerateRandom(uint hSession, byte[] buf, uint bufOff, uint bufLen)
        {
            // Random bytes are generated into a temporary array and then copied to buf at bufOff.
            byte[] part = new byte[bufLen]; Check(Function<C_Random>(F_GenerateRandom)(U(hSession), part, U(bufLen)));
            Array.Copy(part, 0, buf, bufOff, bufLen);
        }

        #endregion
    }
}
