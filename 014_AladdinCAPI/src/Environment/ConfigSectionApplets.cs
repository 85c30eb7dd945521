/*
 * Describes token applets in the application configuration. Each applet has a key name, a display
 * name that is localized when read, a required GUID id, an optional collection of providers and a
 * required collection of limits given as name/value pairs. Both collection classes use each
 * element's Name as its key and create new entries through the element constructor that takes a
 * name, so keys stay unique within a collection.
 */
using System;
using System.Configuration;
using System.Text;
using Aladdin.Logging;

namespace Aladdin.CAPI.Environment
{
    ///////////////////////////////////////////////////////////////////////////
    // Элемент для работы с коллекцией провайдеров токенных аплетов
	//
	[DebugAspect]
    public class ConfigTokenAppletProviderCollection : ConfigCollectionBase<ConfigTokenAppletProvider>
    {
        // обработка событий: получение имени элемента
        protected override object GetElementKey(ConfigurationElement element) 
			{ return ((ConfigTokenAppletProvider)element).Name; }
        // обработка событий: создание нового элемента
        protected override ConfigurationElement CreateNewElement(string name)
			{ return new ConfigTokenAppletProvider(name); }
	}

	///////////////////////////////////////////////////////////////////////
	// Ограничения для токенного аплета (количество контейнеров и т.д.)
	//
	[DebugAspect]
    public class ConfigAppletLimits : ConfigurationElement
    {
		// конструкторы
		public ConfigAppletLimits() {}
		/// <summary>
		/// Sets the key attribute directly because Name has no setter. This lets CreateNewElement
		/// produce an element that already carries its key.
		/// </summary>
		public ConfigAppletLimits(string name) { this["name"] = name; }

       // свойства
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name { get { return (string)this["name"]; } }
        /// <summary>
        /// The attribute text is converted to uint when the section loads, so the value must be a
        /// non-negative whole number that fits in 32 bits.
        /// </summary>
        [ConfigurationProperty("value", IsRequired = true, IsKey = false)]
        public uint Value { get { return (uint)this["value"]; } set { this["value"] = value; } }
	}

    // Элемент для работы с коллекцией ограничений для токенного аплета
	//
	[DebugAspect]
    public class ConfigAppletLimitsCollection : ConfigCollectionBase<ConfigAppletLimits>
    {
        // обработка событий: получение имени элемента
        protected override object GetElementKey(ConfigurationElement element) 
			{ return ((ConfigAppletLimits)element).Name; }
        // обработка событий: создание нового элемента
        protected override ConfigurationElement CreateNewElement(string name)
			{ return new ConfigAppletLimits(name); }
	}

	///////////////////////////////////////////////////////////////////////
	// Описание токенного аплета
	//
	[DebugAspect]
    public class ConfigTokenApplet : ConfigurationElement
    {
		// конструкторы
        public ConfigTokenApplet(string name) { this["name"] = name; }
        /// <summary>
        /// Leaves name unset. It is filled from the attribute when the element is read from
        /// configuration.
        /// </summary>
        public ConfigTokenApplet() {}

        // свойства
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name { get { return (string)this["name"]; } }
        /// <summary>
        /// The getter passes the stored text through Localizator.GetString on every read, so
        /// callers receive the localized string rather than the raw attribute value.
        /// </summary>
        [ConfigurationProperty("displayName", IsRequired = true, IsKey = true)]
        public string DisplayName { get { return Localizator.GetString((string)this["displayName"]); } }
        /// <summary>
        /// Required. The attribute text must be in a form the configuration system can convert to a
        /// Guid.
        /// </summary>
        [ConfigurationProperty("id", IsRequired = true)]
        public Guid Id { get { return (Guid)this["id"]; } }
 
        // провайдеры
        [ConfigurationProperty("providers", IsDefaultCollection = false, IsRequired = false)]
        [ConfigurationCollection(typeof(ConfigTokenAppletProviderCollection), AddItemName = "provider")]
        public ConfigTokenAppletProviderCollection Providers 
			{ get { return (ConfigTokenAppletProviderCollection)this["providers"]; } }

        // ограничения
        [ConfigurationProperty("limits", IsDefaultCollection = false, IsRequired = true)]
        [ConfigurationCollection(typeof(ConfigTokenAppletProviderCollection), AddItemName = "add")]
        public ConfigAppletLimitsCollection Limits 
			{ get { return (ConfigAppletLimitsCollection)this["limits"]; } }
    }
}
