/*
 * Wraps raw bcrypt and ncrypt handles in small structs that can be freed explicitly, and adds
 * Unicode string helpers for handle properties. Each Destroy frees the native object (and for
 * some, an unmanaged buffer) when allowed, then zeroes the stored fields. Key handles carry a flag
 * that marks a copy as non-owning, in which case Destroy only clears fields. Since these are
 * structs, clearing affects only the variable or field it is called on; other copies keep the old
 * values.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Cryptography;

namespace Aladdin.CAPI.CNG
{
	public partial class Handle
	{
        // получить параметр
        public static string GetParamS(IHandle handle, string param, uint flags)
        {
            // Parameter strings are read as UTF-16 with a two-byte terminator. Dropping the last 2
            // bytes removes it, so 6 bytes holding "AB" plus the terminator become 4 bytes that
            // decode to "AB".
            byte[] data = GetParam(handle, param, 0);
            Array.Resize(ref data, (data.Length - 2));
            return Encoding.Unicode.GetString(data);
        }
        // установить параметр
        public static void SetParam(IHandle handle, string param, string value, uint flags)
        {
            // A string is encoded as UTF-16 and given a two-byte zero terminator, so "AB" is sent
            // as 6 bytes. A null value instead passes IntPtr.Zero with size 0.
            byte[] data = null;
            // для ограничения нулем
            if (value != null)
            {
                // закодировать значение в Unicode
                data = Encoding.Unicode.GetBytes(value);
                // увеличить массив для завершения нулем
                Array.Resize<byte>(ref data, (data.Length+2));
                // проверить завершение нулем
                data[data.Length-2] = 0; data[data.Length-1] = 0;
                // установить параметр
                Handle.SetParam(handle, param, data, flags);
            }
            // для удаления параметра
            else handle.SetParam(param, IntPtr.Zero, 0, flags);
        }
	}

    ///////////////////////////////////////////////////////////////////////////
    // Дескрипторы
    ///////////////////////////////////////////////////////////////////////////
    public partial struct BHashHandle : IHandle
    {
        /// <summary>
        /// The hash handle also tracks an unmanaged buffer freed with FreeHGlobal, so that buffer
        /// must come from AllocHGlobal or be zero.
        /// </summary>
        [DllImport("bcrypt.dll")]
        private static extern void BCryptDestroyHash(
            IntPtr hHash
        );
        // конструктор
        public BHashHandle(IntPtr hObject, IntPtr ptrObj)
        {
            this.hObject = hObject; this.ptrObj = ptrObj;
        }
        // разрушить дескриптор объекта
        public void Destroy()
        {
            // The hash object is destroyed before its buffer is freed. Both fields are zeroed, so
            // a repeat call on the same storage does nothing.
            IntPtr handle = hObject;
            if (handle != IntPtr.Zero)
                BCryptDestroyHash(handle);
            hObject = IntPtr.Zero;
            if (ptrObj != IntPtr.Zero)
                Marshal.FreeHGlobal(ptrObj);
            ptrObj = IntPtr.Zero;
        }
        // нулевой дескриптор объекта
        public static readonly BHashHandle Zero
            = new BHashHandle(IntPtr.Zero, IntPtr.Zero);
        // неявные преобразования
        public static implicit operator IntPtr(BHashHandle handle)
        {
            return handle.hObject;
        }
        // дескриптор и указатель на объект
        private IntPtr hObject, ptrObj;
    }

    public partial struct BKeyHandle : IHandle
    {
        [DllImport("bcrypt.dll")]
        private static extern void BCryptDestroyKey(
            IntPtr hKey
        );
        // конструктор
        public BKeyHandle(
            IntPtr hObject, IntPtr ptrObj, int fDestroy)
        {
            // fDestroy 0 makes this value non-owning, as in Zero.
            this.hObject = hObject; this.ptrObj = ptrObj; this.fDestroy = fDestroy;
        }
        // разрушить дескриптор объекта
        public void Destroy()
        {
            // A non-owning handle skips both BCryptDestroyKey and freeing the buffer, but its
            // fields are still cleared.
            if (fDestroy != 0)
            {
                IntPtr handle = hObject;
                if (handle != IntPtr.Zero)
                    BCryptDestroyKey(handle);
            }
            hObject = IntPtr.Zero;
            if (fDestroy != 0 && ptrObj != IntPtr.Zero)
                Marshal.FreeHGlobal(ptrObj);
            ptrObj = IntPtr.Zero;
        }
        // нулевой дескриптор объекта
        public static readonly BKeyHandle Zero
            = new BKeyHandle(IntPtr.Zero, IntPtr.Zero, 0);
        // дескриптор и указатель на объект
        private IntPtr hObject, ptrObj;
        // неявные преобразования
        public static implicit operator IntPtr(BKeyHandle handle)
        {
           // Lets the handle be passed where an IntPtr is expected.
           return handle.hObject;
        }
        // флаг разрушения
        private int fDestroy;
    }

    public partial struct NKeyHandle : IHandle
    {
        [DllImport("ncrypt.dll")]
        private static extern void NCryptFreeObject(
            UIntPtr hObject
        );
        // конструктор
        public NKeyHandle(ulong hObject, int fDestroy)
        {
            // A handle with fDestroy 0 is a view that never frees the ncrypt object.
            this.hObject = hObject; this.fDestroy = fDestroy;
        }
        // разрушить дескриптор объекта
        public void Destroy()
        {
            // Only an owning, nonzero handle reaches NCryptFreeObject. The field is cleared either
            // way.
            if (fDestroy != 0)
            {
                ulong handle = hObject;
                if (handle != 0)
                    NCryptFreeObject((UIntPtr)handle);
            }
            hObject = 0;
        }
        // нулевой дескриптор объекта
        public static readonly NKeyHandle Zero
            = new NKeyHandle(0, 0);
        // неявные преобразования
        public static implicit operator ulong(NKeyHandle handle)
        {
            // Exposes the raw ncrypt value, for example to pass it to native calls.
            return handle.hObject;
        }
        // дескриптор объекта и флаг разрушения
        private ulong hObject; private int fDestroy;
    }

    public partial struct BProviderHandle : IHandle
    {
        /// <summary>
        /// The algorithm provider is closed with flags 0, and Destroy always owns it.
        /// </summary>
        [DllImport("bcrypt.dll")]
        private static extern void BCryptCloseAlgorithmProvider(
            IntPtr hAlgorithm, uint dwFlags
        );
        // конструктор
        public BProviderHandle(IntPtr hObject)
        {
            this.hObject = hObject;
        }
        // разрушить дескриптор объекта
        public void Destroy()
        {
            // A zero handle is skipped, and clearing makes a second Destroy on the same storage
            // harmless.
            IntPtr handle = hObject;
            if (handle != IntPtr.Zero)
                BCryptCloseAlgorithmProvider(handle, 0);
            hObject = IntPtr.Zero;
        }
        // нулевой дескриптор объекта
        public static readonly BProviderHandle Zero
            = new BProviderHandle(IntPtr.Zero);
        // неявные преобразования
        public static implicit operator IntPtr(BProviderHandle handle)
        {
            return handle.hObject;
        }
        // дескриптор объекта
        private IntPtr hObject; 
    }

	public partial struct NProviderHandle : IHandle
	{
        /// <summary>
        /// A provider handle is always owning: Destroy frees any nonzero value.
        /// </summary>
        [DllImport("ncrypt.dll")]
        private static extern void NCryptFreeObject(
            UIntPtr hObject
        );
        // конструктор
        public NProviderHandle(ulong hObject)
        {
            this.hObject = hObject;
        }
        // разрушить дескриптор объекта
        public void Destroy()
        {
            ulong handle = hObject;
            if (handle != 0)
            NCryptFreeObject((UIntPtr)handle);
            hObject = 0;
        }
        // нулевой дескриптор объекта
        public static readonly NProviderHandle Zero
            = new NProviderHandle(0);
        // имя провайдера
        public string Name
        {
            // Reads the provider's "Name" property as a terminator-stripped Unicode string.
            get { return Handle.GetParamS(this, "Name", 0); }
        }
        // неявные преобразования
        public static implicit operator ulong(NProviderHandle handle)
        {
            return handle.hObject;
        }
        // дескриптор объекта
        private ulong hObject;
	}
}
