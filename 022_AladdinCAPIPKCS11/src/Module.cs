namespace Aladdin.CAPI.PKCS11
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Aladdin.CAPI;
    using Aladdin.CAPI.AppConfig;
    using Aladdin.CAPI.AppConfig.Pkcs11;

    /// <summary>
    /// Management module, through which interaction takes place using the PKCS #11.
    /// </summary>
    public partial class Module : IDisposable
    {
        /// <summary>
        /// Connects the module using the specified handle.
        /// </summary>
        /// <param name="hModule">The handle specifying the module.</param>
        public unsafe Module(HINSTANCE__* hModule)
        {
            Init (hModule);
        }

        /// <summary>
        /// Initializes a new instance using the specified parameters.
        /// </summary>
        public Module()
        {}

        /// <summary>
        /// Gets the file path in which the module was retrieved. If the module is any PKCS #11 driver is not connected, or failed to get any information, the method returns an empty string.
        /// </summary>
        public string Path
        {
            get { return path; }
        }

        /// <summary>
        /// Returns module name.
        /// </summary>
        public string ModuleName
        {
            get { return m_module_file_name; }
        }

        /// <summary>
        /// Gets information about the module. Method returns null until the connection module.
        /// </summary>
        public Info Info
        {
            get { return info; }
        }

        /// <summary>
        /// Gets the path to the file of PKCS #11 module.
        /// </summary>
        /// <param name="module_name">The module name.</param>
        /// <returns>
        /// The path to the file of PKCS #11 module.
        /// </returns>
        private string GetPkcs11ModulePath (String module_name)
        {
            string local_path = null;
            string system_path = null;
            FileVersionInfo local_fvi = null;
            FileVersionInfo system_fvi = null;

            // Only a bare file name is accepted, so the driver is looked up in just the system and
            // assembly folders.
            if (module_name.Contains("\\"))
                throw new ArgumentException(
                    String.Format(Localizator.GetString("E_UNCORRECT_FILE_NAME"), module_name));

            system_path = String.Format("{0}\\{1}", Environment.SystemDirectory, module_name);

            // This uses the folder of the assembly holding this type, not the process working
            // directory.
            FileInfo fi = new FileInfo(Assembly.GetAssembly(GetType()).Location);
            local_path = String.Format("{0}\\{1}", fi.DirectoryName, module_name);

            if (File.Exists(system_path))
                system_fvi = FileVersionInfo.GetVersionInfo(system_path);

            if (File.Exists(local_path))
                local_fvi = FileVersionInfo.GetVersionInfo(local_path);

            // Neither folder holds the file. When only one does, that copy is used with no version
            // check.
            if (system_fvi == null && local_fvi == null)
                throw new FileNotFoundException(
                    String.Format(Localizator.GetString("E_FILES_NOT_FOUND"), system_path, local_path));

            if (local_fvi == null)
                return system_path;

            if (system_fvi == null)
                return local_path;

            // The local copy wins only when its file version is numerically strictly greater than
            // the system one, so equal versions resolve to the system folder.
            System.Version local_ver = new System.Version(local_fvi.FileMajorPart, local_fvi.FileMinorPart,
                local_fvi.FileBuildPart, local_fvi.FilePrivatePart);
            System.Version system_ver = new System.Version(system_fvi.FileMajorPart, system_fvi.FileMinorPart,
                system_fvi.FileBuildPart, system_fvi.FilePrivatePart);
            return (local_ver.CompareTo(system_ver) > 0) ? local_path : system_path;
        }

        /// <summary>
        /// Gets the local path to PKCS #11.
        /// </summary>
        /// <param name="module_name">The PKCS #11 module name.</param>
        /// <returns>The local path to PKCS #11.</returns>
        private string GetLocalPath(String module_name)
        {
            if (module_name.Contains("\\"))
                throw new ArgumentException(
                    String.Format(Localizator.GetString("E_UNCORRECT_FILE_NAME"), module_name));

            FileInfo fi = new FileInfo(Assembly.GetAssembly(GetType()).Location);
            return String.Format("{0}\\{1}", fi.DirectoryName, module_name);            
        }

        /// <summary>
        /// Loads the PKCS #11 driver only from local directory.
        /// </summary>
        /// <param name="module_name">The PKCS #11 module name.</param>
        /// <returns>True is driver must be loaded only from local directory.</returns>
        private bool LoadOnlyFromLocalDir(String module_name)
        {
            bool load_only_from_local_dir = false;
            try
            {
                // The static config is first touched here, so a load failure arrives as
                // TypeInitializationException and is handled below.
                if (Pkcs11Config.Config != null)
                {
                    foreach(Pkcs11ConfData pkcs11_module in Pkcs11Config.Config.Pkcs11Modules)
                    {
                        // Names are matched with case-sensitive Equals, and the first matching
                        // entry decides. With no match the result stays false.
                        if (module_name.Equals(pkcs11_module.Name))
                        {
                            load_only_from_local_dir = pkcs11_module.LocalDirOnly;
                            break;
                        }
                    } 
                }
            } 
            catch (TypeInitializationException ex)
            {
                // A missing config file or section leaves the default false. Any other inner
                // exception, including a format error, is rethrown.
                if (!typeof(ConfFormatException).IsAssignableFrom(ex.InnerException.GetType()) 
                    && typeof(ConfFileOrSectionNotFoundException).IsAssignableFrom(ex.InnerException.GetType()))
                    return load_only_from_local_dir;

                throw ex.InnerException;
            }

            return load_only_from_local_dir;
        }

        /// <summary>
        /// Gets the delegate for the specified function PKCS #11.
        /// </summary>
        public unsafe T LoadFunction<T>() where T : Delegate
        {
            // The export is looked up by the delegate type's name, so each delegate type must be
            // named exactly like the driver function it wraps.
            IntPtr pfunc = GetProcAddress((IntPtr)hModule, typeof(T).Name);
            // SetLastError on the import makes GetLastWin32Error report the failure of this
            // lookup.
            if (pfunc == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error());
            return (T) Marshal.GetDelegateForFunctionPointer(pfunc, typeof(T));
        }

        /// <summary>
        /// Gets the identifier of the slot for the reader's name.
        /// </summary>
        /// <param name="reader_name">The reader name.</param>
        /// <returns>The slot identifier.</returns>
        public uint GetSlotIdByReaderName(string reader_name)
        {
            uint[] slotList = this.GetSlotList(true);

            for (int i = 0; i < slotList.Length; i++)
            {
                uint slotId = slotList[i];

                SlotInfo slotInfo = GetSlotInfo(slotId);
                // This is an exact, case-sensitive match on the slot description, and the first
                // matching slot in list order is returned.
                if (slotInfo.SlotDescription == reader_name)
                    return slotId;
            }

            // This is reached when no listed slot matches, including when the list is empty.
            throw new ObjectNotFoundException(
                String.Format(Localizator.GetString("E_COULD_NOT_FIND_SLOT_BY_READER_NAME"), reader_name));
        }

        #region Win32

        /// <summary>
        /// GetProcAddress exists only in an ANSI form, hence ExactSpelling with CharSet.Ansi.
        /// </summary>
        [DllImport ("KERNEL32.DLL", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern IntPtr GetProcAddress (IntPtr hModule, String lpProcName);               

        #endregion

        #region IDisposable

        protected bool _finalize = false;
        private string m_module_file_name = string.Empty;
        private string path = string.Empty;
        private unsafe HINSTANCE__* hModule = null;
        private unsafe CK_FUNCTION_LIST* funcList = null;
        private Info info = null;

        /// <summary>
        /// Освобождает ресурсы, используемые модулем.
        /// </summary>
        /// <param name="disposed">true для освобождения ресурсов модуля; при false ничего не освобождается.</param>
        protected virtual void Dispose (bool disposed)
        {
            // With false nothing is released, so the native library stays loaded.
            if (disposed)
            {
                ReleaseModule ();
            }
        }

        /// <summary>
        /// Освобождает все ресурсы, используемые данным экземпляром класса Module.
        /// </summary>
        public void Dispose ()
        {
            Dispose (true);
            // ReleaseModule has already run, so finalization is skipped.
            GC.SuppressFinalize (this);
        }
        #endregion
    }
}
