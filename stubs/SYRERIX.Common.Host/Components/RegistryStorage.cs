// Stand-in for the SYRERIX host's registry settings storage (SYRERIX framework, not in the tree):
// each component is a subkey of the base path, each property a value in it. Under Mono the
// registry is Mono's file-backed emulation.
using System.ComponentModel;
using Microsoft.Win32;
using SYRERIX.Common.Host.Interfaces;

namespace SYRERIX.Common.Host.Components
{
    public class RegistryStorage : ISettingsStorage
    {
        private readonly RegistryKey m_Root;
        private readonly string m_Path;

        public RegistryStorage(RegistryKey root, string path)
        {
            Helpers.CheckNull(root, "root");
            Helpers.CheckNullOrEmpty(path, "path");
            m_Root = root;
            m_Path = path;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object this[string component, string property, object defaultValue]
        {
            get
            {
                using (RegistryKey key = m_Root.OpenSubKey(m_Path + "\\" + component))
                {
                    return key == null ? defaultValue : key.GetValue(property, defaultValue);
                }
            }
        }

        public object this[string component, string property]
        {
            get { return this[component, property, null]; }
            set
            {
                using (RegistryKey key = m_Root.CreateSubKey(m_Path + "\\" + component))
                {
                    if (value == null)
                        key.DeleteValue(property, false);
                    else
                        key.SetValue(property, value);
                }
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
