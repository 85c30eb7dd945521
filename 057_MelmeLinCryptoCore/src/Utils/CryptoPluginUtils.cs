/*
 * Exposes the same operations as Cryptography.Utils.CryptoPluginUtils through the CryptoCore model
 * types, and forwards every call to the static method of the same name there. Arguments given as
 * CryptoPlugin wrappers are unwrapped to their NativeCryptoPlugin before the call. A native plugin
 * coming back is wrapped in a new CryptoPlugin. No state is kept between calls, so the methods can
 * be called in any order.
 */
using System;
using System.Linq;
using MelmeLin.Admin.Interfaces.Crypto;
using MelmeLin.Cryptography.Utils;
using MelmeLin.CryptoCore.Model;
using log4net;

// ReSharper disable once CheckNamespace
namespace MelmeLin.CryptoCore.Utils
{
    #region CryptoPluginUtils

    public static class CryptoPluginUtils
    {
        #region Static fields

        private static readonly ILog Log = LogManager.GetLogger(typeof(CryptoPluginUtils));

        #endregion

        #region GetCryptoPluginsInfo

        public static CryptoPluginInfo[] GetCryptoPluginsInfo(string categoryPrefix)
        {
            // The underlying result is enumerated once here and copied into an array, so each call
            // returns its own array.
            return Cryptography.Utils.CryptoPluginUtils.GetCryptoPluginsInfo(categoryPrefix).ToArray();
        }

        #endregion

        #region GetResFileName

        public static string GetResFileName()
        {
            return Cryptography.Utils.CryptoPluginUtils.GetResFileName();
        }

        #endregion

        #region GetCryptoPlugin

        public static CryptoPlugin GetCryptoPlugin(Guid id, string categoryPrefix, string instanceName)
        {
            var cryptoPlugin = Cryptography.Utils.CryptoPluginUtils.GetCryptoPlugin(id, categoryPrefix, instanceName);
            // A null result passes through as null. Otherwise each call builds a new wrapper, so
            // two lookups of the same id give distinct CryptoPlugin objects.
            return cryptoPlugin == null ? null : new CryptoPlugin(cryptoPlugin);
        }

        #endregion

        #region GetCryptoPluginPath

        public static string GetCryptoPluginPath(Guid pluginID)
        {
            return Cryptography.Utils.CryptoPluginUtils.GetCryptoPluginPath(pluginID);
        }

        #endregion

        #region GetCryptoPluginInfo

        public static CryptoPluginInfo GetCryptoPluginInfo(CryptoPlugin plugin)
        {
            // The plugin argument must not be null, because reading NativeCryptoPlugin on null
            // throws NullReferenceException before the underlying call runs.
            return Cryptography.Utils.CryptoPluginUtils.GetCryptoPluginInfo(plugin.NativeCryptoPlugin);
        }

        #endregion

        #region GetCertificateProviderId

        /// <summary>
        /// Gets provider ID, which validates certificate.
        /// </summary>
        /// <param name="plugins">Services each of which provides access to external nortaviovider.</param>
        /// <param name="certificateBody">Certificate binary data.</param>
        public static Guid GetCertificateProviderId(CryptoPlugin[] plugins, byte[] certificateBody)
        {
            // Unwrapping keeps the input order, so index i of the native array matches plugins[i].
            // A null array or a null element throws here.
            var cryptoPlugins = plugins.Select(p => p.NativeCryptoPlugin).ToArray();
            return Cryptography.Utils.CryptoPluginUtils.GetCertificateProviderId(cryptoPlugins, certificateBody);
        }

        #endregion

        #region GetCertificate

        public static void GetCertificate(CryptoPlugin[] cryptoPlugins, string thumbprint, out byte[] certBlob, out Guid certProviderId)
        {
            var plugins = cryptoPlugins.Select(p => p.NativeCryptoPlugin).ToArray();
            // Both out parameters are set by the underlying call alone, and nothing is done with
            // them afterwards.
            Cryptography.Utils.CryptoPluginUtils.GetCertificate(plugins, thumbprint, out certBlob, out certProviderId);
        }

        #endregion
    }

    #endregion
}
