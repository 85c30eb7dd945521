using System;
using MelmeLin.Common;
using MelmeLin.Cryptography;
using MelmeLin.Cryptography.Utils;
using Xunit;

namespace MelmeLin.Cryptography.Tests
{
    public class CryptoPluginTests
    {
        [Fact]
        public void NoPluginInTheFolderOrTheRegistryGivesNoProvider()
        {
            // The built-in plug-ins are looked for in the Plugins folder, others in the registry;
            // none is there.
            Assert.Empty(CryptoPluginUtils.GetCryptoPluginsInfo("Test"));
            Assert.Null(CryptoPluginUtils.GetCryptoPluginPath(CryptoPlugin.SIGNAL_COM_PLUGIN_ID));

            EAPException e = Assert.Throws<EAPException>(() => CryptoPluginUtils.GetCryptoPlugin(CryptoPlugin.SIGNAL_COM_PLUGIN_ID, "Test", "Test"));
            Assert.Equal(EAPException.E_EAP_CRYPTOGRAPHY_ERROR, e.ID);
            Assert.StartsWith("E_EAP_CRYPTO_PLUGIN_PATH_IS_NULL", e.Message);
        }
    }
}
