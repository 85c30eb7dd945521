/*
 * Defines the "token" configuration section and its element types. It covers applets, applet
 * provider classes, token and reader identification, biometric services and scenario plugins.
 * Loading follows the same path as the crypto section: GetFileSection maps a file, and GetSection
 * returns the typed section or throws SectionNotFoundException. Token and reader identification
 * share the ConfigTokenIdentity shape. In it, a model stores names of a verifier, a unique
 * collector and a feature reader, the same kind of name that keys the sibling collections. The
 * "class" and "name" attributes hold type names; BiometricProvider, for example, instantiates its
 * services from BiometricServices.
 */
using System;
using System.Configuration;

namespace Aladdin.CAPI.Environment
{
    ////////////////////////////////////////////////////////////////////////////
    // Секция токенного окружения:
    //
    // <configSections>
    //   <section name="token" type="Aladdin.CAPI.Environment.TokenSection, Aladdin.CAPI.Environment"/>
    // </configSections>
    // <token>
    //   <applets><applet name="..." displayName="..." id="..."><providers/><limits/></applet></applets>
    //   <services><service class="..."/></services>
    //   <tokenIdentity> ... </tokenIdentity>
    //   <readerIdentity> ... </readerIdentity>
    //   <biometricServices><service name="..."/></biometricServices>
    //   <plugins><scenario id="..." lib="..." version="..."/></plugins>
    // </token>
    ////////////////////////////////////////////////////////////////////////////
    public class TokenSection : ConfigurationSection
    {
        // имя секции
        public const string SectionName = "token";

        // получить секцию из файла
        public static TokenSection GetFileSection(string file)
        {
            // Mapping ExeConfigFilename lets any path be read as an exe configuration instead of
            // the application's own file.
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = file;

            // ConfigurationUserLevel.None opens the mapped file without per-user configuration
            // files.
            return GetSection(ConfigurationManager.OpenMappedExeConfiguration(
                fileMap, ConfigurationUserLevel.None));
        }
        // получить секцию из конфигурации
        public static TokenSection GetSection(Configuration config)
        {
            // The "as" cast turns both a missing section and a section of another type into null,
            // and both cases end in the exception below.
            TokenSection section = config.GetSection(SectionName) as TokenSection;

            // The position argument is 0 because no particular element is at fault.
            if (section == null) throw new SectionNotFoundException(
                new ConfigurationErrorsException(SectionName, config.FilePath, 0));

            return section;
        }

        // токенные аплеты
        [ConfigurationProperty("applets", IsDefaultCollection = false, IsRequired = false)]
        [ConfigurationCollection(typeof(ConfigTokenAppletCollection), AddItemName = "applet")]
        public ConfigTokenAppletCollection TokenApplets { get { return (ConfigTokenAppletCollection)this["applets"]; } }

        // провайдеры аплетов
        [ConfigurationProperty("services", IsDefaultCollection = false, IsRequired = false)]
        [ConfigurationCollection(typeof(ConfigTokenServiceCollection), AddItemName = "service")]
        public ConfigTokenServiceCollection TokenServices { get { return (ConfigTokenServiceCollection)this["services"]; } }

        // идентификация моделей токенов
        [ConfigurationProperty("tokenIdentity", IsRequired = false)]
        public ConfigTokenIdentity TokenIdentity { get { return (ConfigTokenIdentity)this["tokenIdentity"]; } }

        // идентификация моделей считывателей
        [ConfigurationProperty("readerIdentity", IsRequired = false)]
        public ConfigTokenIdentity ReaderIdentity { get { return (ConfigTokenIdentity)this["readerIdentity"]; } }

        // биометрические сервисы
        [ConfigurationProperty("biometricServices", IsDefaultCollection = false, IsRequired = false)]
        [ConfigurationCollection(typeof(ConfigBiometricServicesCollection), AddItemName = "service")]
        public ConfigBiometricServicesCollection BiometricServices { get { return (ConfigBiometricServicesCollection)this["biometricServices"]; } }

        // сценарии
        [ConfigurationProperty("plugins", IsDefaultCollection = false, IsRequired = false)]
        [ConfigurationCollection(typeof(ConfigPluginScenariousCollection), AddItemName = "scenario")]
        public ConfigPluginScenariousCollection Plugins { get { return (ConfigPluginScenariousCollection)this["plugins"]; } }
    }

    ////////////////////////////////////////////////////////////////////////////
    // Коллекция токенных аплетов
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigTokenAppletCollection : ConfigCollectionBase<ConfigTokenApplet>
    {
        /// <summary>
        /// Applets are keyed by their Name attribute, so an applet is identified by its name.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
            { return ((ConfigTokenApplet)element).Name; }
        /// <summary>
        /// The argument is the key value. Only the applet's name is preset on the new element.
        /// </summary>
        protected override ConfigurationElement CreateNewElement(string name)
            { return new ConfigTokenApplet(name); }
    }

    ////////////////////////////////////////////////////////////////////////////
    // Провайдер аплетов (класс с конструктором от IEnvironment)
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigTokenService : ConfigurationElement
    {
        /// <summary>
        /// Leaves the class attribute unset until it is read from configuration.
        /// </summary>
        public ConfigTokenService() {}
        /// <summary>
        /// The class name is the key itself, so one element both identifies and describes a
        /// provider.
        /// </summary>
        public ConfigTokenService(string className) { this["class"] = className; }

        /// <summary>
        /// Class is this element's only attribute and also its key. Listing the same class under
        /// two entries therefore gives them the same key.
        /// </summary>
        [ConfigurationProperty("class", IsKey = true, IsRequired = true)]
        public string Class { get { return (string)this["class"]; } }
    }

    /// <summary>
    /// Applet providers are keyed by their class name.
    /// </summary>
    public class ConfigTokenServiceCollection : ConfigCollectionBase<ConfigTokenService>
    {
        /// <summary>
        /// The key is the Class string exactly as written, so two spellings of the same type count
        /// as different keys.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
            { return ((ConfigTokenService)element).Class; }
        /// <summary>
        /// The argument is the key, which becomes the class attribute.
        /// </summary>
        protected override ConfigurationElement CreateNewElement(string className)
            { return new ConfigTokenService(className); }
    }

    ////////////////////////////////////////////////////////////////////////////
    // Биометрический сервис (имя класса с конструктором от TokenEnvironment)
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigBiometricService : ConfigurationElement
    {
        /// <summary>
        /// Leaves the name unset until it is read from configuration.
        /// </summary>
        public ConfigBiometricService() {}
        /// <summary>
        /// Presets the name key, which is the element's only attribute.
        /// </summary>
        public ConfigBiometricService(string name) { this["name"] = name; }

        /// <summary>
        /// BiometricProvider passes this value to Type.GetType. A name without an assembly part,
        /// such as "Ns.Service" rather than "Ns.Service, Lib", only resolves from the calling
        /// assembly or mscorlib.
        /// </summary>
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name { get { return (string)this["name"]; } }
    }

    ////////////////////////////////////////////////////////////////////////////
    // Идентификация моделей
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigTokenIdentity : ConfigurationElement
    {
        // модели
        [ConfigurationProperty("models", IsDefaultCollection = false, IsRequired = false)]
        [ConfigurationCollection(typeof(ConfigTokenModelCollection), AddItemName = "model")]
        public ConfigTokenModelCollection Models { get { return (ConfigTokenModelCollection)this["models"]; } }

        // сборщики идентификационных данных
        [ConfigurationProperty("identityCollectors", IsDefaultCollection = false, IsRequired = false)]
        [ConfigurationCollection(typeof(ConfigTokenInfoCollectorCollection), AddItemName = "collector")]
        public ConfigTokenInfoCollectorCollection IdentityCollectors { get { return (ConfigTokenInfoCollectorCollection)this["identityCollectors"]; } }

        // верификаторы моделей
        [ConfigurationProperty("identityVerifiers", IsDefaultCollection = false, IsRequired = false)]
        [ConfigurationCollection(typeof(ConfigTokenVerifierCollection), AddItemName = "verifier")]
        public ConfigTokenVerifierCollection IdentityVerifiers { get { return (ConfigTokenVerifierCollection)this["identityVerifiers"]; } }

        // сборщики уникальных данных
        [ConfigurationProperty("uniqueCollectors", IsDefaultCollection = false, IsRequired = false)]
        [ConfigurationCollection(typeof(ConfigTokenUniqueCollectorCollection), AddItemName = "collector")]
        public ConfigTokenUniqueCollectorCollection UniqueCollectors { get { return (ConfigTokenUniqueCollectorCollection)this["uniqueCollectors"]; } }

        // считыватели характеристик
        [ConfigurationProperty("featureReaders", IsDefaultCollection = false, IsRequired = false)]
        [ConfigurationCollection(typeof(ConfigTokenFeatureReaderCollection), AddItemName = "reader")]
        public ConfigTokenFeatureReaderCollection FeatureReaders { get { return (ConfigTokenFeatureReaderCollection)this["featureReaders"]; } }
    }

    ////////////////////////////////////////////////////////////////////////////
    // Именованный класс сборщика (конструктор от TokenEnvironment)
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigTokenInfoCollector : ConfigurationElement
    {
        /// <summary>
        /// Leaves name and class unset until they are read from configuration.
        /// </summary>
        public ConfigTokenInfoCollector() {}
        /// <summary>
        /// Presets only the name key. The required class attribute stays unset on an element built
        /// this way.
        /// </summary>
        public ConfigTokenInfoCollector(string name) { this["name"] = name; }

        /// <summary>
        /// A model refers to a collector by this name, through its uniqueCollector or featureReader
        /// attribute.
        /// </summary>
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name { get { return (string)this["name"]; } }

        /// <summary>
        /// Holds the type name of the collector itself; the name attribute is only its label.
        /// </summary>
        [ConfigurationProperty("class", IsRequired = true)]
        public string Class { get { return (string)this["class"]; } }
    }

    /// <summary>
    /// Collectors are keyed by Name, so each name selects a single collector class.
    /// </summary>
    public class ConfigTokenInfoCollectorCollection : ConfigCollectionBase<ConfigTokenInfoCollector>
    {
        /// <summary>
        /// The key is the Name value exactly as written.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
            { return ((ConfigTokenInfoCollector)element).Name; }
        /// <summary>
        /// The argument is the key, which becomes the collector's name.
        /// </summary>
        protected override ConfigurationElement CreateNewElement(string name)
            { return new ConfigTokenInfoCollector(name); }
    }
    /// <summary>
    /// These empty subclasses keep the name-keyed behavior. Separate types let the unique
    /// collectors and the feature readers each bind their own collection type on
    /// ConfigTokenIdentity.
    /// </summary>
    public class ConfigTokenUniqueCollectorCollection : ConfigTokenInfoCollectorCollection {}
    /// <summary>
    /// Feature readers reuse the same element shape as info collectors: a name key and a class.
    /// </summary>
    public class ConfigTokenFeatureReaderCollection   : ConfigTokenInfoCollectorCollection {}

    ////////////////////////////////////////////////////////////////////////////
    // Верификатор модели (конструктор от строки приоритета)
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigTokenVerifier : ConfigurationElement
    {
        /// <summary>
        /// Leaves name, class and priority unset until they are read from configuration.
        /// </summary>
        public ConfigTokenVerifier() {}
        /// <summary>
        /// Presets only the name key.
        /// </summary>
        public ConfigTokenVerifier(string name) { this["name"] = name; }

        /// <summary>
        /// A model refers to a verifier by this name through its identifyMethodName attribute.
        /// </summary>
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name { get { return (string)this["name"]; } }

        /// <summary>
        /// Holds the type name of the verifier class.
        /// </summary>
        [ConfigurationProperty("class", IsRequired = true)]
        public string Class { get { return (string)this["class"]; } }

        /// <summary>
        /// Priority is kept as raw text; an omitted attribute gives an empty string, and nothing
        /// here parses it.
        /// </summary>
        [ConfigurationProperty("priority", IsRequired = false, DefaultValue = "")]
        public string Priority { get { return (string)this["priority"]; } }
    }

    /// <summary>
    /// Verifiers are keyed by Name, so each verifier name maps to one class and priority.
    /// </summary>
    public class ConfigTokenVerifierCollection : ConfigCollectionBase<ConfigTokenVerifier>
    {
        /// <summary>
        /// The key is the Name value exactly as written.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
            { return ((ConfigTokenVerifier)element).Name; }
        /// <summary>
        /// The argument is the key, which becomes the verifier's name.
        /// </summary>
        protected override ConfigurationElement CreateNewElement(string name)
            { return new ConfigTokenVerifier(name); }
    }

    ////////////////////////////////////////////////////////////////////////////
    // Модель токена
    ////////////////////////////////////////////////////////////////////////////
    public class ConfigTokenModel : ConfigurationElement
    {
        /// <summary>
        /// Leaves every attribute unset until read. FriendlyName is an exception to returning the
        /// stored text: on every read it passes that text through Localizator.GetString instead of
        /// returning it as is.
        /// </summary>
        public ConfigTokenModel() {}
        /// <summary>
        /// Presets only the name key. The required id, identifyMethodName and uniqueCollector
        /// attributes are still unset on an element built this way.
        /// </summary>
        public ConfigTokenModel(string name) { this["name"] = name; }

        /// <summary>
        /// Only Name is the key, so the collection does not treat two models with the same Id as
        /// the same entry.
        /// </summary>
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name { get { return (string)this["name"]; } }

        /// <summary>
        /// The configuration system converts the attribute text to a Guid when it is read, so the
        /// value must be in a valid Guid format.
        /// </summary>
        [ConfigurationProperty("id", IsRequired = true)]
        public Guid Id { get { return (Guid)this["id"]; } }

        // отображаемое имя (ключ локализации)
        [ConfigurationProperty("friendlyName", IsRequired = false, DefaultValue = "")]
        public string FriendlyName { get { return Localizator.GetString((string)this["friendlyName"]); } }

        /// <summary>
        /// Type, FormFactor, Color and Memory are free-form descriptive strings that default to an
        /// empty string. No validation happens here.
        /// </summary>
        [ConfigurationProperty("type", IsRequired = false, DefaultValue = "")]
        public string Type { get { return (string)this["type"]; } }

        /// <summary>
        /// The form factor is stored as written, with an empty string when the attribute is
        /// omitted.
        /// </summary>
        [ConfigurationProperty("formFactor", IsRequired = false, DefaultValue = "")]
        public string FormFactor { get { return (string)this["formFactor"]; } }

        /// <summary>
        /// The color is stored as written, with an empty string when the attribute is omitted.
        /// </summary>
        [ConfigurationProperty("color", IsRequired = false, DefaultValue = "")]
        public string Color { get { return (string)this["color"]; } }

        /// <summary>
        /// Memory is kept as text rather than a number, so no unit or range is enforced here.
        /// </summary>
        [ConfigurationProperty("memory", IsRequired = false, DefaultValue = "")]
        public string Memory { get { return (string)this["memory"]; } }

        // шестнадцатеричные ATR через запятую
        [ConfigurationProperty("atr", IsRequired = false, DefaultValue = "")]
        public string Atr { get { return (string)this["atr"]; } }

        // шестнадцатеричные маски ATR через запятую
        [ConfigurationProperty("atrMask", IsRequired = false, DefaultValue = "")]
        public string AtrMask { get { return (string)this["atrMask"]; } }

        // шестнадцатеричные специальные данные
        [ConfigurationProperty("specialId", IsRequired = false, DefaultValue = "")]
        public string SpecialId { get { return (string)this["specialId"]; } }

        // имя верификатора
        [ConfigurationProperty("identifyMethodName", IsRequired = true)]
        public string IdentifyMethodName { get { return (string)this["identifyMethodName"]; } }

        // имя сборщика уникальных данных
        [ConfigurationProperty("uniqueCollector", IsRequired = true)]
        public string UniqueCollector { get { return (string)this["uniqueCollector"]; } }

        // имя считывателя характеристик
        [ConfigurationProperty("featureReader", IsRequired = false, DefaultValue = "")]
        public string FeatureReader { get { return (string)this["featureReader"]; } }

        // установленные аплеты
        [ConfigurationProperty("installedApplets", IsDefaultCollection = false, IsRequired = false)]
        [ConfigurationCollection(typeof(ConfigElementReferences), AddItemName = "applet")]
        public ConfigElementReferences InstalledApplets { get { return (ConfigElementReferences)this["installedApplets"]; } }
    }

    /// <summary>
    /// Models are keyed by Name within one identity block. Token and reader identity each hold
    /// their own separate model collection.
    /// </summary>
    public class ConfigTokenModelCollection : ConfigCollectionBase<ConfigTokenModel>
    {
        /// <summary>
        /// The key is the Name value exactly as written.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
            { return ((ConfigTokenModel)element).Name; }
        /// <summary>
        /// The argument is the key, which becomes the model's name.
        /// </summary>
        protected override ConfigurationElement CreateNewElement(string name)
            { return new ConfigTokenModel(name); }
    }
}
