/*
 * Checks how crypto plug-in lookup fails. With nothing installed, listing and path lookup come
 * back empty and GetCryptoPlugin throws the path-is-null error. With a registry entry whose
 * library cannot initialize, it throws the init-failed error and carries the failure code as its
 * first argument.
 */
using System;
using System.IO;
using MelmeLin.Common;
using MelmeLin.Cryptography;
using MelmeLin.Cryptography.Utils;
using Microsoft.Win32;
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
            // A null path here is what makes GetCryptoPlugin below throw the path error.
            Assert.Null(CryptoPluginUtils.GetCryptoPluginPath(CryptoPlugin.SIGNAL_COM_PLUGIN_ID));

            EAPException e = Assert.Throws<EAPException>(() => CryptoPluginUtils.GetCryptoPlugin(CryptoPlugin.SIGNAL_COM_PLUGIN_ID, "Test", "Test"));
            Assert.Equal(EAPException.E_EAP_CRYPTOGRAPHY_ERROR, e.ID);
            Assert.StartsWith("E_EAP_CRYPTO_PLUGIN_PATH_IS_NULL", e.Message);
        }

        [Fact]
        public void RegisteredPluginWithoutCryptoEngineFailsToInitialize()
        {
            Guid id = Guid.NewGuid();
            // Doubled braces in the format string are literal braces, giving
            // PLUGINS_REG_PATH\{guid}, one new key per run.
            string keyName = string.Format("{0}\\{{{1}}}", CryptoPlugin.PLUGINS_REG_PATH, id);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyName))
                key.SetValue(CryptoPlugin.PLUGIN_FILE_KEY_NAME, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libsdplugin.so"));
            try
            {
                EAPException e = Assert.Throws<EAPException>(() => CryptoPluginUtils.GetCryptoPlugin(id, "Test", "Test"));

                Assert.Equal(EAPException.E_EAP_CRYPTOGRAPHY_ERROR, e.ID);
                Assert.StartsWith("E_EAP_CRYPTO_PLUGIN_INIT_FAILED_CODE", e.Message);
                // unchecked lets the constant, which is above int.MaxValue, be cast to the
                // negative int held in Args[0].
                Assert.Equal(unchecked((int)0x80090006), e.Args[0]);
            }
            finally
            {
                // finally removes the key even when an assertion fails, so no stray plug-in entry
                // is left in the machine registry.
                Registry.LocalMachine.DeleteSubKeyTree(keyName);
            }
        }
    }
}
