/*
 * Finds the crypto plugins shipped beside this assembly, describes them, resolves a plugin file
 * path by ID, and matches certificates to plugins. GetCryptoPluginsInfo walks the fixed ID-to-file
 * table and loads each plugin from the Plugins subfolder, passing the shared resource file from
 * GetResFileName. GetAloritmsInfo then reports each plugin's name and algorithms after opening a
 * client session against the plugin's server provider. The certificate methods take plugin
 * instances that already exist and try them in array order, stopping at the first that accepts the
 * certificate or holds a matching thumbprint.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using MelmeLin.Admin.Interfaces.Crypto;
using MelmeLin.Common;
using MelmeLin.Cryptography.Utils.Localization;
using log4net;

namespace MelmeLin.Cryptography.Utils
{
    // the resources of this assembly, not MelmeLin.Cryptography.Messages
    using Messages = MelmeLin.Cryptography.Utils.Localization.Messages;

    /// <summary>
    /// Вспомогательные методы для работы с криптопровайдером
    /// </summary>
    public static class CryptoPluginUtils
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(CryptoPluginUtils).Name);

        /// <summary>
        /// Fixed table of plugin IDs and file names. GetCryptoPluginPath looks here first, and
        /// GetCryptoPluginsInfo enumerates it, expecting each file under a Plugins folder next to
        /// this assembly.
        /// </summary>
        private static Dictionary<Guid, string> supportPlugins = new Dictionary<Guid, string>()
        {
            { CryptoPlugin.RSA_PLUGIN_ID, "SDRSAPlgn.dll" },
            { CryptoPlugin.NORTAVIO_PLUGIN_ID, "SDCPPlgn2001.dll" },
            { CryptoPlugin.NORTAVIO_2012_256_PLUGIN_ID, "SDCPPlgn2012256.dll" },
            { CryptoPlugin.NORTAVIO_2012_512_PLUGIN_ID, "SDCPPlgn2012512.dll" },
            { CryptoPlugin.INFOTECS_PLUGIN_ID, "SDITPlgn.dll" },
        };

        /// <summary>
        /// Получение информации о плагине
        /// </summary>
        /// <param name="categoryPrefix">префикс информации об алгоритме (необходим для корректного отображения узла дерева алгоритмов в мастере конфигурации)</param>
        /// <returns></returns>
        public static CryptoPluginInfo[] GetCryptoPluginsInfo(string categoryPrefix)
        {
            List<CryptoPluginInfo> cryptoPluginInfos = new List<CryptoPluginInfo>();
            string directoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string resFilePath = GetResFileName();
            logger.DebugFormat("resFilePath: {0}", resFilePath);
            // A plugin whose path is blank or that fails with a cryptography error yields null and
            // is left out instead of stopping the scan. Any other exception from loading a plugin
            // ends the whole call.
            foreach (var plugin in supportPlugins)
            {
                string pluginPath = Path.Combine(directoryPath, "Plugins", plugin.Value);

                logger.DebugFormat("Loading plugin: {0}", pluginPath);
                var cpinfo = GetCryptoPluginInfoInternal(categoryPrefix, pluginPath, resFilePath, plugin.Key);
                if (cpinfo != null)
                {
                    logger.DebugFormat("Plugin '{0}' loaded", cpinfo.Name);
                    cryptoPluginInfos.Add(cpinfo);
                }
            }

            // When the Infotecs plugin loaded, the NortaVio plugin with NORTAVIO_PLUGIN_ID is
            // dropped from the result; the 2012 NortaVio plugins are kept.
            if (cryptoPluginInfos.Any(cpinfo => cpinfo.Id == CryptoPlugin.INFOTECS_PLUGIN_ID))
                cryptoPluginInfos = cryptoPluginInfos.Where(cpinfo => cpinfo.Id != CryptoPlugin.NORTAVIO_PLUGIN_ID).ToList();

            return cryptoPluginInfos.ToArray();
        }

        /// <summary>
        /// Gives the path of sdresru.dll in this assembly's directory, or null when that directory
        /// cannot be determined. Every plugin receives this path as its resource file.
        /// </summary>
        public static string GetResFileName()
        {
            string currentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            logger.DebugFormat("GetResFileName currentDir: {0}", currentDir);
            if(currentDir == null) return null;
            return Path.Combine(currentDir, "sdresru.dll");
        }

        /// <summary>
        /// The path is null for an ID that is neither in the table nor registered, and that null
        /// goes to the CryptoPlugin constructor as it is.
        /// </summary>
        public static CryptoPlugin GetCryptoPlugin(Guid id, string categoryPrefix, string instanceName)
        {
            string resFilePath = GetResFileName();
            return new CryptoPlugin(GetCryptoPluginPath(id), resFilePath, categoryPrefix, instanceName, id);
        }

        /// <summary>
        /// Получение пути к плагину
        /// </summary>
        /// <param name="pluginID">ID плагина</param>
        /// <returns></returns>
        public static string GetCryptoPluginPath(Guid pluginID)
        {
            // Table entries take priority, so an ID in the table never reaches the registry
            // lookup.
            if (supportPlugins.ContainsKey(pluginID))
                return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Plugins", supportPlugins[pluginID]);

            // The key name is PLUGINS_REG_PATH, a backslash, then the GUID in braces. For a
            // PLUGINS_REG_PATH of X the key is X\{guid}, with the GUID in its default hyphenated
            // form.
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(String.Format("{0}\\{{{1}}}", CryptoPlugin.PLUGINS_REG_PATH, pluginID)))
            {
                if (rk != null)
                {
                    string pluginFile = (string)rk.GetValue(CryptoPlugin.PLUGIN_FILE_KEY_NAME, null);
                    rk.Close();
                    if (pluginFile != null)
                        return pluginFile;
                }
            }

            // Null means the ID is unknown: there is no table entry, no registry key, or no
            // PLUGIN_FILE_KEY_NAME value under the key.
            return null;
        }

        /// <summary>
        /// Describes a plugin that is already constructed, taking its version and paths from the
        /// plugin itself. Unlike GetCryptoPluginInfoInternal it catches nothing, so a failure while
        /// listing algorithms reaches the caller.
        /// </summary>
        public static CryptoPluginInfo GetCryptoPluginInfo(CryptoPlugin plugin)
        {
            string pname;
            AlgorithmInfo[] alghoritmsInfo = GetAloritmsInfo(plugin, out pname);
            return new CryptoPluginInfo
            {
                Active = false,
                Id = plugin.PluginID,
                Name = pname,
                Algorithms = alghoritmsInfo,
                Version = plugin.Version,
                Path = plugin.PluginPath,
                ResourcePath = plugin.ResFilePath
            };
        }

        /// <summary>
        /// Opens a session between a new client provider and a new server provider, then reads the
        /// provider name and algorithm list inside it. Obsolete algorithms are dropped and the rest
        /// are sorted longest key first, so bit lengths 256, 512, 256 come out as 512, 256, 256.
        /// </summary>
        private static AlgorithmInfo[] GetAloritmsInfo(CryptoPlugin plugin, out string providerName)
        {
            AlgorithmInfo[] alghoritms = null;
            providerName = string.Empty;
            using (ClientNortaViovider cliProv = plugin.CreateClientNortaViovider())
            using (ServerNortaViovider srvProv = plugin.CreateServerNortaViovider())
            {
                cliProv.OpenSession(srvProv);

                providerName = cliProv.Name;

                using (var rs = cliProv.GetAlgorithms())
                {
                    alghoritms =
                        rs.Where(a => !a.IsObsolete)
                        .Select(a => new AlgorithmInfo()
                        {
                            DisplayName = a.DisplayName,
                            Name = a.Name,
                            KeyLength = (int)a.BitLength,
                            IsSysVolCipher = a.IsSysVolCipher
                        }
                        ).OrderByDescending(a => a.KeyLength).ToArray();
                }

                cliProv.CloseSession();
                return alghoritms;
            }
        }

        /// <summary>
        /// Loads the plugin under the instance name "Wizard" and disposes it once the description
        /// is built. The version is the file's product version string parsed as a Version, so a
        /// string that is not dotted numbers throws and propagates. A null or whitespace path
        /// returns null.
        /// </summary>
        private static CryptoPluginInfo GetCryptoPluginInfoInternal(string categoryPrefix, string path, string resFilePath, Guid pluginId)
        {
            CryptoPluginInfo cpinfo = null;
            if (path != null && path.Trim().Length != 0 )
            {
                try
                {
                    using (CryptoPlugin plugin = new CryptoPlugin(path, resFilePath, categoryPrefix, "Wizard", pluginId))
                    {
                        string pname;
                        AlgorithmInfo[] alghoritmsInfo = GetAloritmsInfo(plugin, out pname);
                        cpinfo = new CryptoPluginInfo
                        {
                            Active = false,
                            Id = pluginId,
                            Name = pname,
                            Algorithms = alghoritmsInfo,
                            Version = new Version(FileVersionInfo.GetVersionInfo(path).ProductVersion),
                            Path = path,
                            ResourcePath = resFilePath
                        };

                        logger.DebugFormat("Id:{0}", cpinfo.Id);
                        logger.DebugFormat("Name:{0}", cpinfo.Name);
                    }
                }
                catch (EAPException ex)
                {
                    // The returned cpinfo is null unless the error came after the description was
                    // built, and the caller skips null. Every other error code is rethrown.
                    if (ex.ID == EAPException.E_EAP_CRYPTOGRAPHY_ERROR)
                    {
                        return cpinfo;
                    }
                    else
                        throw;
                }
            }

            return cpinfo;
        }

        /// <summary>
        /// For each plugin in order, generates a key with the first listed algorithm, imports the
        /// certificate and exports the key to it. The first plugin whose export succeeds supplies
        /// the returned ID. An empty array, or no plugin accepting the certificate, ends in an
        /// EAPException with I_CRYPTO_CERT_INVALID_CSP.
        /// </summary>
        public static Guid GetCertificateProviderId(CryptoPlugin[] plugins, Byte[] certificateBody)
        {
            if (plugins == null)
                throw new ArgumentNullException("plugins");
            if (certificateBody == null)
                throw new ArgumentNullException("certificateBody");

            Guid certProvId = Guid.Empty;

            logger.DebugFormat("Got {0} crypto-plugins in method parameters", plugins.Length);
            foreach (CryptoPlugin plugin in plugins)
            {
                logger.DebugFormat("Current cryptoplugin ID == {0}", plugin.PluginID);
                using (ClientNortaViovider cProv = plugin.CreateClientNortaViovider())
                using (ServerNortaViovider sProv = plugin.CreateServerNortaViovider())
                {
                    cProv.OpenSession(sProv);
                    using (var algsCollect = cProv.GetAlgorithms())
                    {
                        // Only the first algorithm is tried. A plugin that lists none throws at
                        // once rather than letting the next plugin be tried.
                        Algorithm alg = algsCollect.FirstOrDefault();
                        if (alg == null)
                        {
                            throw new EAPException(Messages.I_CRYPTO_ANY_ALG_NOT_FOUND, EAPException.E_EAP_CRYPTOGRAPHIC_MANAGER_ERROR);
                        }

                        using (ClientKey key = alg.GenerateKey())
                        using (Certificate cert = cProv.ImportCertificate(certificateBody))
                        {
                            try
                            {
                                key.ExportKey(cert);
                            }
                            catch (EAPException ex)
                            {
                                logger.WarnFormat("key.ExportKey resulted in EAPException. Code={0}, Message={1}, StackTrace={2}:", ex.ID, ex.Message, ex.StackTrace);
                                // These two codes mean this plugin rejected the certificate, so
                                // the next plugin is tried. Leaving through continue still
                                // disposes the key, certificate and providers.
                                if (ex.ID == EAPException.E_EAP_CERTIFICATE_NOT_VALID ||
                                    ex.ID == EAPException.E_EAP_CRYPTOGRAPHY_ERROR )
                                {
                                    logger.Warn("But because exception code is E_EAP_CERTIFICATE_NOT_VALID or E_EAP_CRYPTOGRAPHY_ERROR we ignore it.");
                                    continue;
                                }
                                else
                                {
                                    logger.Warn("Re-throwing caught exception");
                                    throw;
                                }
                            }
                        }
                    }

                    cProv.CloseSession();
                }

                // This line is reached only after a successful export, so the current plugin is
                // the answer.
                certProvId = plugin.PluginID;
                break;
            }

            if (certProvId == Guid.Empty)
            {
                throw new EAPException(Messages.I_CRYPTO_CERT_INVALID_CSP, EAPException.E_EAP_CRYPTOGRAPHIC_MANAGER_ERROR);
            }

            return certProvId;
        }

        /// <summary>
        /// Searches each plugin's client provider, without opening a session, for a certificate
        /// whose Thumbprint equals the given string by ordinal, case-sensitive comparison. The
        /// first match fills certBlob and certProviderId. With no match the outputs stay null and
        /// Guid.Empty, and nothing is thrown.
        /// </summary>
        public static void GetCertificate(CryptoPlugin[] cryptoPlugins, string thumbprint, out byte[] certBlob, out Guid certProviderId)
        {
            if (cryptoPlugins == null)
                throw new ArgumentNullException("cryptoPlugins");
            if (String.IsNullOrEmpty(thumbprint))
                throw new ArgumentNullException("thumbprint");

            certBlob = null;
            certProviderId = Guid.Empty;

            foreach (var plugin in cryptoPlugins)
            {
                using (var clientProvider = plugin.CreateClientNortaViovider())
                {
                    var x509Cert = clientProvider.GetX509Certificates().Find(C => C.Thumbprint == thumbprint);
                    if (x509Cert != null)
                    {
                        certProviderId = plugin.PluginID;
                        certBlob = x509Cert.RawData;
                        break;
                    }
                }
            }
        }
    }
}
