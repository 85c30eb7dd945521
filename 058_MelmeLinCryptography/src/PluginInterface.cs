using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Aladdin.ASDCPI
{
    /// <summary>
    /// Data handed across the plug-in interface: its length and its bytes. A blob that the plug-in
    /// returns stays the plug-in's and is given back to it with SDFreeBlob.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct SDP_BLOB
    {
        public uint cbData;
        public byte* pbData;
    }

    /// <summary>
    /// Answer of the host to a plug-in's call of the server (InvokeDelegate): the server's code and
    /// data. The host allocates it with the process heap (LocalAlloc / malloc); the plug-in frees it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct InvokeResult
    {
        public int Result;
        public SDP_BLOB DataOut;
    }

    /// <summary>
    /// Every export of a crypto plug-in has this form: the object it acts on, a second object or
    /// value, data in, data out, object out. It returns SDPResult.OK or an error code.
    /// </summary>
    internal unsafe delegate int SDPFunction(IntPtr self, IntPtr arg, SDP_BLOB* dataIn, SDP_BLOB* dataOut, IntPtr* objOut);

    /// <summary>
    /// Codes of the plug-in interface.
    /// </summary>
    internal static class SDPResult
    {
        public const int OK = 0;
        // the plug-in has no such function
        public const int NotSupported = 1;
        // no more items to enumerate
        public const int NoMoreItems = 2;
        // the certificate can't be used by the plug-in
        public const int InvalidCertificate = 3;
        // the user cancelled the PIN dialog
        public const int PinCancelled = 4;
    }

    /// <summary>
    /// A crypto plug-in library loaded into the process (LoadLibrary on Windows, dlopen elsewhere)
    /// and its exports.
    /// </summary>
    internal sealed class PluginModule : IDisposable
    {
        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string path);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr module, string name);
        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr module);
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string path, int mode);
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlsym(IntPtr module, string name);
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlerror();
        [DllImport("libdl.so.2")]
        private static extern int dlclose(IntPtr module);

        private static readonly bool Windows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        private IntPtr m_Module;
        private readonly Dictionary<string, SDPFunction> m_Functions = new Dictionary<string, SDPFunction>();

        public PluginModule(string path)
        {
            if (Windows)
            {
                m_Module = LoadLibrary(path);
                if (m_Module == IntPtr.Zero) throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }
            else
            {
                // RTLD_NOW
                m_Module = dlopen(path.Replace('\\', '/'), 2);
                if (m_Module == IntPtr.Zero) throw new DllNotFoundException(Marshal.PtrToStringAnsi(dlerror()));
            }
        }

        private SDPFunction GetFunction(string name)
        {
            lock (m_Functions)
            {
                SDPFunction function;
                if (!m_Functions.TryGetValue(name, out function))
                {
                    IntPtr address = Windows ? GetProcAddress(m_Module, name) : dlsym(m_Module, name);
                    function = address == IntPtr.Zero ? null : (SDPFunction)Marshal.GetDelegateForFunctionPointer(address, typeof(SDPFunction));
                    m_Functions[name] = function;
                }
                return function;
            }
        }

        /// <summary>
        /// Calls the export; the returned blob is copied and given back to the plug-in.
        /// </summary>
        public unsafe int Call(string name, IntPtr self, IntPtr arg, byte[] dataIn, out byte[] dataOut, out IntPtr objOut)
        {
            dataOut = null; objOut = IntPtr.Zero;
            SDPFunction function = GetFunction(name);
            if (function == null) return SDPResult.NotSupported;

            SDP_BLOB blobOut = new SDP_BLOB();
            IntPtr obj = IntPtr.Zero;
            int result;
            fixed (byte* data = dataIn)
            {
                SDP_BLOB blobIn = new SDP_BLOB { cbData = dataIn == null ? 0 : (uint)dataIn.Length, pbData = data };
                result = function(self, arg, dataIn == null ? null : &blobIn, &blobOut, &obj);
            }
            if (blobOut.pbData != null)
            {
                dataOut = new byte[blobOut.cbData];
                Marshal.Copy((IntPtr)blobOut.pbData, dataOut, 0, dataOut.Length);
                SDPFunction free = GetFunction("SDFreeBlob");
                if (free != null) free(IntPtr.Zero, IntPtr.Zero, &blobOut, null, null);
            }
            objOut = obj;
            return result;
        }

        /// <summary>
        /// Releases an object the plug-in made.
        /// </summary>
        public void Release(IntPtr obj)
        {
            if (obj == IntPtr.Zero || m_Module == IntPtr.Zero) return;
            byte[] dataOut; IntPtr objOut;
            Call("SDRelease", obj, IntPtr.Zero, null, out dataOut, out objOut);
        }

        public void Dispose()
        {
            if (m_Module == IntPtr.Zero) return;
            if (Windows) FreeLibrary(m_Module); else dlclose(m_Module);
            m_Module = IntPtr.Zero;
        }

        // strings cross the interface as UTF-16
        public static byte[] ToData(string value)
        {
            return value == null ? null : Encoding.Unicode.GetBytes(value);
        }

        public static string ToText(byte[] data)
        {
            return data == null ? string.Empty : Encoding.Unicode.GetString(data).TrimEnd('\0');
        }
    }
}
