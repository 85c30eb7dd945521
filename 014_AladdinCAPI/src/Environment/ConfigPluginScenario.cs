/*
 * Holds plugin scenario settings read from application configuration. A scenario has a required
 * key id (the operation type) and the library name and version that serve it; all three must be
 * present. The scenario collection keys entries by Id, and the constructor that takes an id sets
 * that key before the configuration system fills in the other attributes.
 */
using System;
using System.Configuration;
using Aladdin.Logging;


namespace Aladdin.CAPI.Environment
{
    ////////////////////////////////////////////////////////////////////////////
    // Конфигурация сценария плагина
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigPluginScenario : ConfigurationElement
    {
        #region Заголовок

        // Создать заголовок
        public ConfigPluginScenario() {
            
        }

        // Создать заголовок
        public ConfigPluginScenario(string id) { 
            // Writes the key straight into the property bag. This way the Id getter returns it
            // even before lib and version are loaded.
            this["id"] = id; 
        }

        #endregion
        #region Конфигурация

        // Идентификатор сценария (тип операции)
        [ConfigurationProperty("id", IsKey = true, IsRequired = true)]
        public string Id { get { return (string)this["id"]; } }

        // Имя библиотеки
        [ConfigurationProperty("lib", IsRequired = true)]
        public string Lib { get { return (string)this["lib"]; } }

        // Версия библиотеки
        [ConfigurationProperty("version", IsRequired = true)]
        public string Version { get { return (string)this["version"]; } }

        #endregion
    }

    ////////////////////////////////////////////////////////////////////////////
    // Коллекция сценариев
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigPluginScenariousCollection : ConfigCollectionBase<ConfigPluginScenario>
    {
        #region Заголовок

        // Создать заголовок
        public ConfigPluginScenariousCollection() { }

        #endregion
        #region Реализация ConfigCollectionBase<TElement>

        // Получить элемент
        protected override object GetElementKey(ConfigurationElement element) {
            // Id is the key. Two scenarios for the same operation type therefore collide, and
            // lookup by operation type finds the matching scenario.
            return ((ConfigPluginScenario)element).Id;
        }

        // Создать элемент
        protected override ConfigurationElement CreateNewElement(string id) {
            // Used when the collection needs a new element for a given key. The element comes back
            // with only its id set; lib and version stay empty until configuration data is read
            // into it.
            return new ConfigPluginScenario(id);
        }

        #endregion
    }
}
