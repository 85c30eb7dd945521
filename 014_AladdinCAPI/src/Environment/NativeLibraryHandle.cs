/*
 * Loads a native library with LoadLibraryEx and holds the module in a SafeHandle, so FreeLibrary
 * is called when the handle is disposed or finalized. A failed load throws Win32Exception carrying
 * the system error code. The Handle property exposes the raw module handle.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Aladdin.CAPI.Environment
{
    ////////////////////////////////////////////////////////////////////////////
    // Описатель загруженной библиотеки сценария (LoadLibraryEx / FreeLibrary)
    ////////////////////////////////////////////////////////////////////////////
    public class NativeLibraryHandle : SafeHandle
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, LoadLibraryFlags dwFlags);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// The handle starts as IntPtr.Zero, and ownsHandle is true, so ReleaseHandle runs for any
        /// successful load.
        /// </summary>
        public NativeLibraryHandle(string path, LoadLibraryFlags flags) : base(IntPtr.Zero, true)
        {
            SetHandle(LoadLibraryEx(path, IntPtr.Zero, flags));

            // The last Win32 error is available here only because the import declares SetLastError
            // = true.
            if (IsInvalid) throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        // описатель модуля
        public IntPtr Handle { get { return handle; } }

        /// <summary>
        /// A zero module handle is exactly what LoadLibraryEx returns on failure.
        /// </summary>
        public override bool IsInvalid { get { return handle == IntPtr.Zero; } }

        protected override bool ReleaseHandle() { return FreeLibrary(handle); }
    }
}
