using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aladdin.CAPI.Environment;
using Xunit;

namespace Aladdin.CAPI.Environment.Tests
{
    // The crypto environment as the programs load it: from the shipped Aladdin.CAPI.Store.config.
    public class CryptoEnvironmentTests
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string StoreConfig = Path.Combine(Folder, "Aladdin.CAPI.Store.config");

        class Log : ILog
        {
            public readonly List<string> Lines = new List<string>();
            public void Write(string source, LogLevel level, string message) { Lines.Add(level + " " + message); }
        }

        // writes a config with the crypto section of the shipped file replaced by the given body
        static string Config(string body)
        {
            string path = Path.Combine(Path.GetTempPath(), "env-" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(path, "<configuration><configSections><section name=\"crypto\" " +
                "type=\"Aladdin.CAPI.Environment.CryptoSection, Aladdin.CAPI.Environment\" /></configSections>" + body + "</configuration>");
            return path;
        }

        [Fact]
        public void ShippedConfigLoadsFactoriesCulturesAndRandom()
        {
            var environment = new CryptoEnvironment(StoreConfig);

            Type[] factories = ((Factories)environment.Factories).Select(factory => factory.GetType()).ToArray();
            Assert.Equal(new[] { typeof(ANSI.Factory), typeof(GOST.NortaVio.Factory), typeof(STB.Elbezo.Factory) }, factories);

            Assert.IsType<ANSI.Culture>(environment.Culture("1.2.840.113549.1.1.1"));
            Assert.IsType<GOST.NortaVio.CultureGost2001>(environment.Culture("1.2.643.2.2.19"));
            Assert.IsType<STB.Elbezo.Culture>(environment.Culture("1.3.6.1.4.1.12656.1.33"));

            // no rand provider is named, so the built-in generator serves; an OID never loaded fails
            Assert.Same(Rand.Instance, environment.Rand("1.2.643.2.2.19", RandType.Enhanced));
            Assert.Throws<KeyNotFoundException>(() => environment.Rand("1.2.3", RandType.Default));
        }

        [Fact]
        public void UnknownClassesAndMissingSection()
        {
            // an unknown factory class is skipped with a warning; the others load
            var log = new Log();
            var environment = new CryptoEnvironment(Config("<crypto><factories>" +
                "<factory name=\"Missing\" class=\"Aladdin.CAPI.Missing.Factory, Aladdin.CAPI.Missing\" />" +
                "<factory name=\"ANSI\" class=\"Aladdin.CAPI.ANSI.Factory, Aladdin.CAPI.ANSI\" /></factories></crypto>"), log);
            Assert.IsType<ANSI.Factory>(((Factories)environment.Factories).Single());
            Assert.Contains(log.Lines, line => line.StartsWith("Warn Skipped loading crypto factory Missing"));

            // an unknown culture class stops the load
            var e = Assert.Throws<CultureLoadException>(() => new CryptoEnvironment(Config(
                "<crypto><cultures><culture oid=\"1.2.840.113549.1.1.1\" class=\"Aladdin.CAPI.Missing.Culture, Aladdin.CAPI.ANSI\" /></cultures></crypto>")));
            Assert.IsType<TypeLoadException>(e.InnerException);

            // a file without the crypto section
            string empty = Path.GetTempFileName(); File.WriteAllText(empty, "<configuration />");
            Assert.Throws<SectionNotFoundException>(() => new CryptoEnvironment(empty));
        }
    
        // a factory that asks for the PIN through the configured callback, as the token factories do
        public class PinFactory : Factory
        {
            public readonly PasswordCallback Callback;
            public PinFactory(PasswordCallback callback) { Callback = callback; }
            public override IKeyFactory GetKeyFactory(Aladdin.ASN1.ISO.AlgorithmIdentifier parameters) { return null; }

            public static object Pin(ContainerInfo info, PasswordFunction function) { return function("1234"); }
        }

        [Fact]
        public void PinCallbackIsHandedToFactories()
        {
            string factory = "<factories><factory name=\"Pin\" class=\"" + typeof(PinFactory).AssemblyQualifiedName + "\" /></factories>";
            string callback = "<pinCallback class=\"" + typeof(PinFactory).AssemblyQualifiedName + "\" method=\"{0}\" />";

            var environment = new CryptoEnvironment(Config("<crypto>" + string.Format(callback, "Pin") + factory + "</crypto>"));
            PinFactory pinFactory = (PinFactory)((Factories)environment.Factories).Single();
            Assert.Equal("1234", pinFactory.Callback(null, pin => pin));

            // no callback configured: the factory gets null; a method that is not there skips the factory
            Assert.Null(((PinFactory)((Factories)new CryptoEnvironment(Config("<crypto>" + factory + "</crypto>")).Factories).Single()).Callback);
            Assert.Empty((Factories)new CryptoEnvironment(Config("<crypto>" + string.Format(callback, "Missing") + factory + "</crypto>")).Factories);
        }
    }
}
