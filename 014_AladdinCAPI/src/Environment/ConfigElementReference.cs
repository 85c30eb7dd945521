/*
 * Defines a configuration element whose only data is a required key attribute "name", and a
 * collection that keys its elements by that name.
 */
using System;
using System.Configuration;

namespace Aladdin.CAPI.Environment
{
    public class ConfigElementReference : ConfigurationElement
    {
        /// <summary>
        /// Stores the value in the element's property bag, so Name returns it without reading a
        /// file.
        /// </summary>
        public ConfigElementReference(String name)
        {
            this["name"] = name;
        }

        /// <summary>
        /// Lets the configuration system create the element before filling it from the file.
        /// </summary>
        public ConfigElementReference() { }

        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public String Name
        {
            // Yields null when the attribute holds no string.
            get { return this["name"] as String; }
        }
    }

    public class ConfigElementReferences : ConfigCollectionBase<ConfigElementReference>
    {
        public ConfigElementReferences() { }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ConfigElementReference)element).Name;
        }
        
        protected override ConfigurationElement CreateNewElement(string name)
        {
            return new ConfigElementReference(name);
        }
    }
}
