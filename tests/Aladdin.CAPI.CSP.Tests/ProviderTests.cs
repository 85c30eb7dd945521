using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Aladdin.CAPI.Environment;
using Xunit;

namespace Aladdin.CAPI.CSP.Tests
{
    // The CryptoAPI factories of the environment config: here no provider is installed.
    public class ProviderTests
    {
        static readonly string StoreConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Aladdin.CAPI.Store.config");

        const int NTE_PROV_TYPE_NOT_DEF = unchecked((int)0x80090017), NTE_KEYSET_NOT_DEF = unchecked((int)0x80090019);

        class Log : ILog
        {
            public readonly System.Collections.Generic.List<string> Lines = new System.Collections.Generic.List<string>();
            public void Write(string source, LogLevel level, string message) { Lines.Add(level + " " + message); }
        }

        [Fact]
        public void EachCspFactoryLoadsAndOpeningItsProviderFindsNoProvider()
        {
            var factories = CryptoSection.GetFileSection(StoreConfig).Factories.Cast<ConfigFactory>()
                .Where(factory => factory.Class.Contains(".ANSI.") && factory.Class.Contains(".CSP.")).ToArray();
            Assert.Equal(new[] { "Microsoft.CSP", "PRILEREN.CSP", "Belromex.CSP" }, factories.Select(factory => factory.Name));

            foreach (ConfigFactory factory in factories)
            {
                Type type = Type.GetType(factory.Class, true);
                var e = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(type));
                var error = Assert.IsAssignableFrom<System.Security.Cryptography.CryptographicException>(e.InnerException);
                // the Microsoft providers are opened by type only (AES, DSS); the token ones by name
                Assert.Equal(factory.Name == "Microsoft.CSP" ? NTE_PROV_TYPE_NOT_DEF : NTE_KEYSET_NOT_DEF, error.HResult);
            }
            // providers left half-built are finalized without touching handles they never got
            GC.Collect(); GC.WaitForPendingFinalizers();

            // the environment skips them and keeps the other factories
            var log = new Log(); var environment = new CryptoEnvironment(StoreConfig, log);
            Assert.DoesNotContain((Factories)environment.Factories, f => f.GetType().Namespace.EndsWith(".CSP"));
            foreach (ConfigFactory factory in factories)
                Assert.Contains(log.Lines, line => line.StartsWith("Warn Skipped loading crypto factory " + factory.Name));
        }
    }
}
