/*
 * Lays out PKCS #11 data in unmanaged memory for the running platform and loads the module
 * library. Native picks the CK_ULONG width and the packing once, from the path separator. Every
 * offset in NativeReader and Template goes through its Align, ReadULong and WriteULong, so both
 * follow the same layout. NativeReader walks a structure that the module has filled, field by
 * field, and aligns only before CK_ULONG fields. Template owns an attribute array and every value
 * buffer it allocates, and frees them all in Dispose, so it must be disposed only after the module
 * call that used it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Aladdin.CAPI.PKCS11
{
    /// <summary>
    /// Описатель загруженной библиотеки (HINSTANCE Windows, описатель dlopen в Unix).
    /// </summary>
    public struct HINSTANCE__ {}

    /// <summary>
    /// Список функций модуля PKCS #11 (CK_FUNCTION_LIST); читается через Native.Function.
    /// </summary>
    public struct CK_FUNCTION_LIST {}

    /// <summary>
    /// Размещение структур PKCS #11 в памяти платформы: в Windows CK_ULONG 32-битный и структуры
    /// упакованы по 1 байту, в Unix CK_ULONG - unsigned long и выравнивание естественное.
    /// </summary>
    internal static class Native
    {
        /// <summary>
        /// A backslash separator marks Windows, where structures are packed and CK_ULONG is 4
        /// bytes; every other platform gets natural alignment.
        /// </summary>
        public static readonly bool Packed = Path.DirectorySeparatorChar == '\\';
        /// <summary>
        /// This is 4 on Windows even in a 64-bit process, and the pointer size elsewhere (8 on
        /// 64-bit Unix).
        /// </summary>
        public static readonly int ULongSize = Packed ? 4 : IntPtr.Size;
        /// <summary>
        /// All bits are set in a CK_ULONG of the current width, the value a module writes for
        /// information it cannot return; Template.Allocate and Value compare lengths against it.
        /// </summary>
        public static readonly ulong Unavailable = ULongSize == 4 ? 0xFFFFFFFFUL : UInt64.MaxValue;

        // смещение поля с учетом выравнивания
        public static int Align(int offset, int size)
        {
            // Rounds offset up to a multiple of size, which must be positive: offset 4 with size 8
            // gives (4+7)/8*8 = 8, and offset 8 stays 8. Packed layouts never pad.
            return Packed ? offset : (offset + size - 1) / size * size;
        }
        // значение CK_ULONG в памяти
        public static ulong ReadULong(IntPtr ptr, int offset)
        {
            // The 4-byte read is cast through uint so the value is zero-extended: 0xFFFFFFFF stays
            // 0xFFFFFFFF and compares equal to Unavailable.
            return (ULongSize == 4) ? (uint)Marshal.ReadInt32(ptr, offset) : (ulong)Marshal.ReadInt64(ptr, offset);
        }
        public static void WriteULong(IntPtr ptr, int offset, ulong value)
        {
            // When CK_ULONG is 4 bytes, only the low 32 bits are stored.
            if (ULongSize == 4) Marshal.WriteInt32(ptr, offset, unchecked((int)value));
            else Marshal.WriteInt64(ptr, offset, unchecked((long)value));
        }
        // кодирование CK_ULONG
        public static byte[] ULongBytes(uint value)
        {
            // Encodes in machine byte order as 4 or 8 bytes, the size of a CK_ULONG mechanism
            // parameter.
            return (ULongSize == 4) ? BitConverter.GetBytes(value) : BitConverter.GetBytes((ulong)value);
        }
        // массив CK_ULONG
        public static uint[] ReadULongs(IntPtr ptr, int count)
        {
            uint[] values = new uint[count];
            // Elements are contiguous at ULongSize steps, and each is truncated to 32 bits.
            for (int i = 0; i < count; i++) values[i] = (uint)ReadULong(ptr, i * ULongSize);
            return values;
        }
        // CK_RV, из которого в Windows x64 берутся младшие 32 бита
        public static uint Result(UIntPtr rv)
        {
            // Both branches keep only the low 32 bits: with a 4-byte CK_ULONG the mask drops the
            // upper half, and with an 8-byte one the uint cast does. For example, rv 0xA0 gives
            // 0xA0.
            return (uint)((ulong)rv & Unavailable);
        }

        [DllImport("KERNEL32.DLL", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(String path);
        [DllImport("KERNEL32.DLL", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(String path, int mode);
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlerror();
        [DllImport("libdl.so.2")]
        private static extern int dlclose(IntPtr handle);

        // загрузить библиотеку
        public static IntPtr Load(string path)
        {
            // Windows loads through LoadLibraryW and reports failure as Win32Exception with the
            // last error code; Unix uses dlopen with backslashes turned into slashes and reports
            // the dlerror text.
            if (Packed)
            {
                IntPtr hModule = LoadLibrary(path);
                if (hModule == IntPtr.Zero) throw new Win32Exception(Marshal.GetLastWin32Error());
                return hModule;
            }
            // RTLD_NOW
            IntPtr handle = dlopen(path.Replace('\\', '/'), 2);
            if (handle == IntPtr.Zero) throw new DllNotFoundException(Marshal.PtrToStringAnsi(dlerror()));
            return handle;
        }
        // выгрузить библиотеку
        public static void Free(IntPtr hModule)
        {
            // The return values of FreeLibrary and dlclose are ignored.
            if (Packed) FreeLibrary(hModule); else dlclose(hModule);
        }
    }

    /// <summary>
    /// Последовательное чтение полей структуры PKCS #11.
    /// </summary>
    internal class NativeReader
    {
        /// <summary>
        /// offset is the read position relative to ptr, and each read advances it by the bytes
        /// consumed.
        /// </summary>
        private IntPtr ptr; private int offset;

        public NativeReader(IntPtr ptr) { this.ptr = ptr; }

        public byte[] Bytes(int count)
        {
            byte[] value = new byte[count]; Marshal.Copy(ptr + offset, value, 0, count);
            offset += count; return value;
        }
        // строка, дополненная пробелами
        public string String(int count)
        {
            // PKCS #11 text fields are fixed length and padded with blanks, so trailing spaces and
            // NULs are dropped after UTF-8 decoding.
            return Encoding.UTF8.GetString(Bytes(count)).TrimEnd(' ', '\0');
        }
        public Version Version()
        {
            // CK_VERSION is two bytes, major then minor, and needs no alignment.
            byte[] value = Bytes(2); return new Version { Major = value[0], Minor = value[1] };
        }
        public uint ULong()
        {
            // Pads before the field: offset 34 becomes (34+7)/8*8 = 40 on 64-bit Unix, while
            // packed layouts read at 34.
            offset = Native.Align(offset, Native.ULongSize);
            ulong value = Native.ReadULong(ptr, offset); offset += Native.ULongSize;
            // Only the low 32 bits are returned.
            return (uint)value;
        }
    }

    /// <summary>
    /// Массив CK_ATTRIBUTE в неуправляемой памяти. CK_MECHANISM размещается так же и
    /// передается как шаблон из одного элемента.
    /// </summary>
    internal class Template : IDisposable
    {
        /// <summary>
        /// These are the offsets of pValue and ulValueLen within one CK_ATTRIBUTE, and the element
        /// size: 4, 12 and 16 on 64-bit Windows; 8, 16 and 24 on 64-bit Unix; 4, 8 and 12 on 32-bit
        /// Windows.
        /// </summary>
        private static readonly int ptrOffset = Native.Align(Native.ULongSize, IntPtr.Size);
        private static readonly int lenOffset = Native.Align(ptrOffset + IntPtr.Size, Native.ULongSize);
        private static readonly int stride = Native.Align(lenOffset + Native.ULongSize, System.Math.Max(IntPtr.Size, Native.ULongSize));

        /// <summary>
        /// buffers holds every value block allocated by Set and Allocate so that Dispose can free
        /// them, including blocks whose pointers Allocate later replaced.
        /// </summary>
        private IntPtr ptr; private int count; private List<IntPtr> buffers = new List<IntPtr>();

        // шаблон из типов без значений
        public Template(uint[] types)
        {
            // At least one byte is allocated, so ptr is never zero for an empty template; Pointer
            // still reports zero in that case.
            count = types.Length; ptr = Marshal.AllocHGlobal(System.Math.Max(1, count * stride));
            for (int i = 0; i < count; i++) Set(i, types[i], null);
        }
        // шаблон из атрибутов
        public Template(IAttribute[] attributes)
        {
            // A null attribute array is treated as empty.
            count = (attributes != null) ? attributes.Length : 0; ptr = Marshal.AllocHGlobal(System.Math.Max(1, count * stride));
            for (int i = 0; i < count; i++) Set(i, attributes[i].Type, attributes[i].Value);
        }
        // механизм с параметром
        public static Template Mechanism(uint type, byte[] parameter)
        {
            return new Template(new IAttribute[] { new Attribute(type, parameter) });
        }
        /// <summary>
        /// For an empty template the module receives a null pointer together with a zero count.
        /// </summary>
        public IntPtr Pointer { get { return (count > 0) ? ptr : IntPtr.Zero; } }
        public UIntPtr Count { get { return new UIntPtr((uint)count); } }

        // установить элемент
        private void Set(int i, uint type, byte[] value)
        {
            IntPtr buffer = IntPtr.Zero;
            if (value != null)
            {
                // A value of length zero still gets a one-byte block, so its pointer is non-null
                // while its length is 0.
                buffer = Marshal.AllocHGlobal(System.Math.Max(1, value.Length)); buffers.Add(buffer);
                Marshal.Copy(value, 0, buffer, value.Length);
            }
            Native.WriteULong(ptr, i * stride, type);
            Marshal.WriteIntPtr(ptr, i * stride + ptrOffset, buffer);
            // A null value leaves the pointer zero and the length 0, the form used to ask the
            // module for value lengths first.
            Native.WriteULong(ptr, i * stride + lenOffset, (value != null) ? (ulong)value.Length : 0);
        }
        // длина значения элемента
        public ulong Length(int i) { return Native.ReadULong(ptr, i * stride + lenOffset); }

        // выделить буферы под значения известной длины
        public void Allocate()
        {
            for (int i = 0; i < count; i++)
            {
                // Meant to run after the module has written lengths into a template built from
                // types; attributes reported as unavailable keep their existing pointer.
                ulong length = Length(i); if (length == Native.Unavailable) continue;
                // The length is narrowed to int for the allocation.
                IntPtr buffer = Marshal.AllocHGlobal(System.Math.Max(1, (int)length)); buffers.Add(buffer);
                Marshal.WriteIntPtr(ptr, i * stride + ptrOffset, buffer);
            }
        }
        // значение элемента (null, если недоступно)
        public byte[] Value(int i)
        {
            ulong length = Length(i); IntPtr buffer = Marshal.ReadIntPtr(ptr, i * stride + ptrOffset);
            // An unavailable length or a missing buffer both yield null; a zero length with a
            // buffer yields an empty array.
            if (length == Native.Unavailable || buffer == IntPtr.Zero) return null;
            byte[] value = new byte[length]; Marshal.Copy(buffer, value, 0, (int)length); return value;
        }
        // тип элемента
        public uint Type(int i) { return (uint)Native.ReadULong(ptr, i * stride); }

        public void Dispose()
        {
            foreach (IntPtr buffer in buffers) Marshal.FreeHGlobal(buffer);
            // ptr is zeroed and the list is cleared, so a second Dispose frees nothing.
            buffers.Clear(); if (ptr != IntPtr.Zero) Marshal.FreeHGlobal(ptr); ptr = IntPtr.Zero;
        }
    }
}
