/*
 * Defines one configuration entry with two attributes, Name and LocalDirOnly. Both are stored
 * through the base indexer under their attribute names. The empty constructor lets the
 * configuration system create entries while loading, and the other constructor builds filled
 * entries in code.
 */
using System.Configuration;

using Aladdin.Logging;

namespace Aladdin.CAPI.AppConfig.Pkcs11
{
    public class Pkcs11ConfData : ConfigurationElement
    {
        [DebugAspect]
        public Pkcs11ConfData()
        {
        }

        [DebugAspect]
        public Pkcs11ConfData(string name, bool localDirOnly)
        {
            Name = name;

            LocalDirOnly = localDirOnly;
        }

        /// <summary>
        /// IsKey marks Name as the entry's identity, and the collection uses it as the element key.
        /// </summary>
        [ConfigurationProperty("Name", DefaultValue = "", IsRequired = true, IsKey = true)]
        public string Name
        {
            get
            {
                return (string)this["Name"];
            }
            set
            {
                this["Name"] = value;
            }
        }

        [ConfigurationProperty("LocalDirOnly", DefaultValue = false, IsRequired = true, IsKey = false)]
        public bool LocalDirOnly
        {
            get
            {
                return (bool)this["LocalDirOnly"];
            }
            set
            {
                this["LocalDirOnly"] = value;
            }
        }
	}
}
