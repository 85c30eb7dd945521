/*
 * Reads the PKCS#11 section through Pkcs11Config.Config and checks the module names and
 * LocalDirOnly flags in their configured order, and the AlwaysUseForEtokenProJava value.
 */
using System.Linq;
using Aladdin.CAPI.AppConfig.Pkcs11;
using Xunit;

namespace Aladdin.CAPI.Environment.Tests
{
    // 008: the PKCS#11 module list from the host's app.config (this test assembly's App.config)
    public class Pkcs11ConfigTests
    {
        [Fact]
        public void ModuleListIsReadFromAppConfig()
        {
            Pkcs11ConfSection config = Pkcs11Config.Config;

            // Cast is needed to query the module collection with LINQ.
            Assert.Equal(new[] { "libsofthsm2.so", "etPKCS11.dll" }, config.Pkcs11Modules.Cast<Pkcs11ConfData>().Select(module => module.Name));
            Assert.Equal(new[] { false, true }, config.Pkcs11Modules.Cast<Pkcs11ConfData>().Select(module => module.LocalDirOnly));
            Assert.Equal("yes", config.AlwaysUseForEtokenProJava);
        }
    }
}
