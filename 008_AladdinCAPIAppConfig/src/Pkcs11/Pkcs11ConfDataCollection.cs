/*
 * Holds an ordered list of Pkcs11ConfData entries, keyed by each entry's Name through
 * GetElementKey. When loading, the configuration system calls CreateNewElement and fills each new
 * entry from the file. Removal by entry or by string goes through the name key, and the indexer
 * and RemoveAt work by position.
 */
using System.Configuration;

using Aladdin.Logging;

namespace Aladdin.CAPI.AppConfig.Pkcs11
{
    public class Pkcs11ConfDataCollection : ConfigurationElementCollection
    {
        public Pkcs11ConfData this[int index]
        {
            get
            {
                return (Pkcs11ConfData)BaseGet(index);
            }
            // Removes any entry already at this position before inserting, so the new entry
            // replaces it rather than pushing it along.
            set
            {
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }

                BaseAdd(index, value);
            }
        }

        [DebugAspect]
        public void Add(Pkcs11ConfData pkcs11Config)
        {
            BaseAdd(pkcs11Config);
        }

        [DebugAspect]
        public void Clear()
        {
            BaseClear();
        }

        [DebugAspect]
        protected override ConfigurationElement CreateNewElement()
        {
            return new Pkcs11ConfData();
        }

        [DebugAspect]
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((Pkcs11ConfData)element).Name;
        }

        /// <summary>
        /// Only the Name is used for the lookup, so the stored entry with that name is removed even
        /// if it is a different object.
        /// </summary>
        [DebugAspect]
        public void Remove(Pkcs11ConfData pkcs11Config)
        {
            BaseRemove(pkcs11Config.Name);
        }

        [DebugAspect]
        public void RemoveAt(int index)
        {
            BaseRemoveAt(index);
        }
        
        [DebugAspect]
        public void Remove(string name)
        {
            BaseRemove(name);
        }

        [DebugAspect]
        public Pkcs11ConfDataCollection()
        {
        }
    }
}
