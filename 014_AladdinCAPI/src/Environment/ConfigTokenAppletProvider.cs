/*
 * Maps token applet providers to the algorithms they handle, as read from configuration. Each
 * provider is keyed by a required name, may carry an optional check string and an integer applet
 * priority, and must contain an algorithms list. The algorithm list is its own collection of
 * algorithm elements keyed by name. Both the provider and the algorithm elements can be built from
 * a name alone, which fills in their key attribute first. The remaining attributes come from the
 * configuration source.
 */
using System;
using System.Configuration;
using Aladdin.Logging;

namespace Aladdin.CAPI.Environment
{
    ////////////////////////////////////////////////////////////////////////////
    // TokenAppletProvider
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigTokenAppletProvider : ConfigurationElement
    {
        #region Заголовок

        // Создать заголовок
        public ConfigTokenAppletProvider() {}

        // Создать заголовок
        public ConfigTokenAppletProvider(string name){this["name"] = name;}

        #endregion
        #region Конфигурация

        // Имя
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name { get { return (string)this["name"]; } }

        // Доп конфигурация
        [ConfigurationProperty("check", IsRequired = false)]
        public string Check { get { return (string)this["check"]; } }

        // Приоритет трансляции
        [ConfigurationProperty("appletPriority", IsRequired = false, DefaultValue = 0)]
        public int AppletPriority { get { return (int)this["appletPriority"]; } }

        // Трансляция
        [ConfigurationProperty("algorithms", IsDefaultCollection = false, IsRequired = true), ConfigurationCollection(typeof(ConfigTokenAppletProviderCollection), AddItemName = "alg")]
        public ConfigProviderAlgCollection Algs { get { return (ConfigProviderAlgCollection)this["algorithms"]; } }

        #endregion

        // Получить представление
        public override string ToString() {
            // Shows the provider by its configured key name. The check, priority and algorithm
            // list do not appear, so two providers with the same name print alike.
            return Name;
        }
    }

    ////////////////////////////////////////////////////////////////////////////
    // Алгоритм
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigProviderAlg : ConfigurationElement
    {
        #region Заголовок

        // Создать заголовок
        public ConfigProviderAlg() {}

        // Создать заголовок
        public ConfigProviderAlg(string name){this["name"] = name;}

        #endregion
        #region Конфигурация

        // Имя
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name { get { return (string)this["name"]; } }
        #endregion

    }

    ////////////////////////////////////////////////////////////////////////////
    // Список алгоритмов
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigProviderAlgCollection : ConfigCollectionBase<ConfigProviderAlg>
    {
        #region Заголовок

        // Создать заголовок
        public ConfigProviderAlgCollection() { }

        #endregion
        #region Реализация ConfigCollectionBase<TElement>

        // Получить элемент
        protected override object GetElementKey(ConfigurationElement element) {
            // Algorithms are keyed by name, so within one provider's list each algorithm name
            // identifies a single entry. A non-algorithm element fails this cast.
            return ((ConfigProviderAlg)element).Name;
        }

        // Создать элемент
        protected override ConfigurationElement CreateNewElement(string name) {
            // Returns an algorithm element whose only attribute, the name, is already set. That
            // attribute is also its key, so the new element needs nothing else to be complete.
            return new ConfigProviderAlg(name);
        }

        #endregion
    }


}
