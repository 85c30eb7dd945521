/*
 * Reads the "Pkcs11ConfigSection" section from the application configuration once, on first use of
 * Pkcs11Config, and exposes it as a typed Pkcs11ConfSection. Any failure is thrown from the static
 * constructor, so callers see it wrapped in TypeInitializationException.
 */
using System.Configuration;
using Aladdin.Logging;


namespace Aladdin.CAPI.AppConfig.Pkcs11
{
    public static class Pkcs11Config
    {
        [DebugAspect]
        static Pkcs11Config()
        {
            try
            {
                Config = null;
                try
                {
                    // The "as" cast yields null for a section of another type, so the check below
                    // rejects that case as well as a missing section.
                    Config = ConfigurationManager.GetSection("Pkcs11ConfigSection") as Pkcs11ConfSection;
                }
                catch(ConfigurationErrorsException x)
                {
                    throw new ConfFormatException(x);
                }

                if (Config == null)
                    throw new ConfFileOrSectionNotFoundException();
            }
            finally
            {
            }
        }

        public static Pkcs11ConfSection Config { get; internal set; }
    }


    public class Pkcs11ConfSection : ConfigurationSection
    {
        [DebugAspect]
        public Pkcs11ConfSection()
        {
        }


        [ConfigurationProperty("Pkcs11Modules", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(Pkcs11ConfDataCollection), AddItemName = "add", ClearItemsName = "clear", RemoveItemName = "remove")]
        public Pkcs11ConfDataCollection Pkcs11Modules
        {
            get { return (Pkcs11ConfDataCollection) this["Pkcs11Modules"]; }
        }

        /// <summary>
        /// Optional; when absent it reads back as "auto".
        /// </summary>
        [ConfigurationProperty("AlwaysUseForEtokenProJava", IsRequired = false, DefaultValue = "auto", IsKey = false)]
        public string AlwaysUseForEtokenProJava
        {
            [DebugAspect]
            get { return (string)this["AlwaysUseForEtokenProJava"]; }
            [DebugAspect]
            set { this["AlwaysUseForEtokenProJava"] = value; }
        }
    }
}
