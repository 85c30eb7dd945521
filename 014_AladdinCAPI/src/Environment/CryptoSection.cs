/*
 * Defines the "crypto" configuration section with three parts: an optional PIN callback, algorithm
 * factories keyed by name, and cultures keyed by key OID. GetFileSection maps any file path as an
 * exe configuration and passes it to GetSection, which returns the typed section or throws
 * SectionNotFoundException. Each collection supplies its base class with two things: how to take
 * an element's key and how to build an element from a key. Every property reads its value through
 * the ConfigurationElement indexer under the same attribute name its ConfigurationProperty
 * declares.
 */
using System;
using System.Configuration;

namespace Aladdin.CAPI.Environment
{
    ////////////////////////////////////////////////////////////////////////////
    // Секция криптографического окружения:
    //
    // <configSections>
    //   <section name="crypto" type="Aladdin.CAPI.Environment.CryptoSection, Aladdin.CAPI.Environment"/>
    // </configSections>
    // <crypto>
    //   <pinCallback class="..." method="..."/>
    //   <factories><factory name="..." class="..."/></factories>
    //   <cultures><culture oid="..." class="..." rand="..."/></cultures>
    // </crypto>
    ////////////////////////////////////////////////////////////////////////////
    public class CryptoSection : ConfigurationSection
    {
        // имя секции
        public const string SectionName = "crypto";

        // получить секцию из файла
        public static CryptoSection GetFileSection(string file)
        {
            // Setting ExeConfigFilename lets an arbitrary path be read in place of the
            // application's own configuration file. ConfigurationUserLevel.None means no per-user
            // files are involved.
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = file;

            return GetSection(ConfigurationManager.OpenMappedExeConfiguration(
                fileMap, ConfigurationUserLevel.None));
        }
        // получить секцию из конфигурации
        public static CryptoSection GetSection(Configuration config)
        {
            // The "as" cast returns null in two cases: the section is absent, or it is declared
            // with a different type. Both cases end in the exception below.
            CryptoSection section = config.GetSection(SectionName) as CryptoSection;

            // The position passed is 0 because the error concerns the section as a whole rather
            // than a spot inside the file.
            if (section == null) throw new SectionNotFoundException(
                new ConfigurationErrorsException(SectionName, config.FilePath, 0));

            return section;
        }

        // функция обратного вызова для PIN-кода
        [ConfigurationProperty("pinCallback", IsRequired = false)]
        public ConfigPinCallback PinCallback { get { return (ConfigPinCallback)this["pinCallback"]; } }

        // фабрики алгоритмов
        [ConfigurationProperty("factories", IsDefaultCollection = false, IsRequired = false)]
        [ConfigurationCollection(typeof(ConfigFactoryCollection), AddItemName = "factory")]
        public ConfigFactoryCollection Factories { get { return (ConfigFactoryCollection)this["factories"]; } }

        // национальные культуры
        [ConfigurationProperty("cultures", IsDefaultCollection = false, IsRequired = false)]
        [ConfigurationCollection(typeof(ConfigCultureCollection), AddItemName = "culture")]
        public ConfigCultureCollection Cultures { get { return (ConfigCultureCollection)this["cultures"]; } }
    }

    ////////////////////////////////////////////////////////////////////////////
    // Фабрика алгоритмов
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigFactory : ConfigurationElement
    {
        /// <summary>
        /// Creates an element with no key set, so name stays empty until it is read from
        /// configuration.
        /// </summary>
        public ConfigFactory() {}
        /// <summary>
        /// Presets only the key. The required class attribute is still unset on an element built
        /// this way.
        /// </summary>
        public ConfigFactory(string name) { this["name"] = name; }

        // имя фабрики
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name { get { return (string)this["name"]; } }

        // имя класса фабрики
        [ConfigurationProperty("class", IsRequired = true)]
        public string Class { get { return (string)this["class"]; } }
    }

    public class ConfigFactoryCollection : ConfigCollectionBase<ConfigFactory>
    {
        /// <summary>
        /// Factories are identified by their name attribute, so the name is what distinguishes two
        /// factory entries.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
            { return ((ConfigFactory)element).Name; }
        /// <summary>
        /// The argument is the key value, which becomes the new element's name.
        /// </summary>
        protected override ConfigurationElement CreateNewElement(string name)
            { return new ConfigFactory(name); }
    }

    ////////////////////////////////////////////////////////////////////////////
    // Национальная культура (параметры алгоритмов для ключа)
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigCulture : ConfigurationElement
    {
        /// <summary>
        /// Creates an element with no OID set, so oid stays empty until it is read from
        /// configuration.
        /// </summary>
        public ConfigCulture() {}
        /// <summary>
        /// Presets only the key. The required class attribute and the optional rand attribute
        /// (default empty string) are not touched.
        /// </summary>
        public ConfigCulture(string oid) { this["oid"] = oid; }

        // идентификатор ключа
        [ConfigurationProperty("oid", IsKey = true, IsRequired = true)]
        public string OID { get { return (string)this["oid"]; } }

        // имя класса культуры
        [ConfigurationProperty("class", IsRequired = true)]
        public string Class { get { return (string)this["class"]; } }

        // имя провайдера генератора случайных данных
        [ConfigurationProperty("rand", IsRequired = false, DefaultValue = "")]
        public string Rand { get { return (string)this["rand"]; } }
    }

    /// <summary>
    /// Cultures are keyed by the OID string, so each key identifier maps to at most one culture
    /// class.
    /// </summary>
    public class ConfigCultureCollection : ConfigCollectionBase<ConfigCulture>
    {
        /// <summary>
        /// The element's key is its OID value exactly as written, with no normalization of the
        /// text.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
            { return ((ConfigCulture)element).OID; }
        /// <summary>
        /// The argument is the key value, which becomes the new culture's OID.
        /// </summary>
        protected override ConfigurationElement CreateNewElement(string oid)
            { return new ConfigCulture(oid); }
    }

    ////////////////////////////////////////////////////////////////////////////
    // Функция обратного вызова для PIN-кода: открытый статический метод
    // (ContainerInfo, PasswordFunction) указанного класса
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigPinCallback : ConfigurationElement
    {
        // имя класса
        [ConfigurationProperty("class", IsRequired = false, DefaultValue = "")]
        public string Class { get { return (string)this["class"]; } }

        // имя метода
        [ConfigurationProperty("method", IsRequired = false, DefaultValue = "")]
        public string Method { get { return (string)this["method"]; } }
    }
}
