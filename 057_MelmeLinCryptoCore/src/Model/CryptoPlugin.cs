using System;
using MelmeLin.Common;
using MelmeLin.Cryptography;


namespace MelmeLin.CryptoCore.Model
{
    /// <summary>
    /// Криптографический плагин
    /// </summary>
    public class CryptoPlugin : IDisposable
    {
        /// <summary>
        /// Нативный плагин
        /// </summary>
        private readonly MelmeLin.Cryptography.CryptoPlugin internalCryptoPlugin;

        /// <summary>
        /// Идентификатор плагина для RSA
        /// </summary>
        public static readonly Guid RSA_PLUGIN_ID = Cryptography.CryptoPlugin.RSA_PLUGIN_ID;


        /// <summary>
        /// Идентификатор плагина для NortaVio
        /// </summary>
        public static readonly Guid NORTAVIO_PLUGIN_ID = Cryptography.CryptoPlugin.NORTAVIO_PLUGIN_ID;


        /// <summary>
        /// Идентификатор плагина для InfoTeKC
        /// </summary>
        public static readonly Guid INFOTECS_PLUGIN_ID = Cryptography.CryptoPlugin.INFOTECS_PLUGIN_ID;


        /// <summary>
        /// Идентификатор плагина для SignalCom
        /// </summary>
        public static readonly Guid SIGNAL_COM_PLUGIN_ID = Cryptography.CryptoPlugin.SIGNAL_COM_PLUGIN_ID;


        /// <summary>
        /// Путь для информации о плагинах в реестре
        /// </summary>
        public static readonly string PLUGINS_REG_PATH = Cryptography.CryptoPlugin.PLUGINS_REG_PATH;


        /// <summary>
        /// Название контейнера для пути файла плагина в ключе плагина в реестре
        /// </summary>
        public static readonly string PLUGIN_FILE_KEY_NAME = Cryptography.CryptoPlugin.PLUGIN_FILE_KEY_NAME;
        #region Constructors

        /// <summary>
        /// Создает <see cref="CryptoPlugin"/> на основе нативного плагина
        /// </summary>
        /// <param name="plugin">
        /// Нативный плагин
        /// </param>
        internal CryptoPlugin(MelmeLin.Cryptography.CryptoPlugin plugin)
        {
            // Wraps an existing native plugin and takes ownership of it: Dispose of this wrapper
            // disposes it.
            internalCryptoPlugin = plugin;
        }


        /// <summary>
        /// Создает <see cref="CryptoPlugin"/> с заданными параметрами
        /// </summary>
        /// <param name="path">
        /// Путь к файлу криптоплагина
        /// </param>
        /// <param name="resFilePath">
        /// Путь к файлу ресурсов плагина
        /// </param>
        /// <param name="categoryPrefix">
        /// Префикс категории плагина
        /// </param>
        /// <param name="instanceName">
        /// Имя экземпляра плагина
        /// </param>
        /// <param name="pluginId">
        /// Идентификатор плагина
        /// </param>
        public CryptoPlugin(string path, string resFilePath, string categoryPrefix, string instanceName, Guid pluginId)
        {
            // Creates and owns a new native plugin; all arguments are passed through unchanged and
            // validated, if at all, by the native constructor.
            internalCryptoPlugin = new MelmeLin.Cryptography.CryptoPlugin(path, resFilePath, categoryPrefix, instanceName, pluginId);
        }

        #endregion


        #region Properties

        /// <summary>
        /// Нативный плагин
        /// </summary>
        internal MelmeLin.Cryptography.CryptoPlugin NativeCryptoPlugin
        {
            get
            {
                return internalCryptoPlugin;
            }
        }


        /// <summary>
        /// Версия плагина
        /// </summary>
        public Version Version
        {
            get
            {
                // Every property reads through to the native plugin on each call, with no caching
                // here.
                return internalCryptoPlugin.Version;
            }
        }


        /// <summary>
        /// Идентификатор плагина
        /// </summary>
        public Guid PluginID
        {
            get
            {
                return internalCryptoPlugin.PluginID;
            }
        }


        /// <summary>
        /// Путь к файлу криптоплагина
        /// </summary>
        public string PluginPath
        {
            get
            {
                return internalCryptoPlugin.PluginPath;
            }
        }


        /// <summary>
        /// Путь к файлу ресурсов плагина
        /// </summary>
        public string ResFilePath
        {
            get
            {
                return internalCryptoPlugin.ResFilePath;
            }
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Создает объект для проверки сертификата и ключа контейнера с данным плагином
        /// </summary>
        /// <returns>
        /// Объект для проверки сертификата и ключа контейнера с данным плагином
        /// </returns>
        public ICertificateKeyValidator CreateKeyValidator()
        {
            return internalCryptoPlugin.CreateKeyValidator();
        }


        /// <summary>
        /// Создает клиентский крипто-провайдер
        /// </summary>
        /// <returns>
        /// Клиентский криптопровайдер
        /// </returns>
        public ClientNortaViovider CreateClientNortaViovider()
        {
            // Each call wraps a new native provider; the caller owns the returned wrapper and must
            // dispose it.
            return new ClientNortaViovider(internalCryptoPlugin.CreateClientNortaViovider());
        }


        /// <summary>
        /// Создает серверный крипто-провайдер
        /// </summary>
        /// <returns>
        /// Серверный криптопровайдер
        /// </returns>
        public ServerNortaViovider CreateServerNortaViovider()
        {
            // Each call wraps a new native provider; the caller owns the returned wrapper and must
            // dispose it.
            return new ServerNortaViovider(internalCryptoPlugin.CreateServerNortaViovider());
        }


        /// <summary>
        /// Сбрасывает ПИН-код
        /// </summary>
        public void ResetPIN()
        {
            internalCryptoPlugin.ResetPIN();
        }

        #endregion


        #region IDisposable Members

        /// <summary>
        /// Высвобождает все ресурсы, занятые данным классом
        /// </summary>
        public void Dispose()
        {
            // Disposes the owned native plugin; any provider or validator created from it earlier
            // has its own lifetime and is not disposed here.
            if (null != internalCryptoPlugin)
                internalCryptoPlugin.Dispose();
        }

        #endregion


        #region Exchange KeyData

        /// <summary>
        /// Упаковывает KeyData
        /// </summary>
        /// <param name="keyBlob">
        /// Данные ключа
        /// </param>
        /// <param name="PluginId">
        /// Id плагина, для которого экспортируется ключ
        /// </param>
        /// <returns>
        /// Упакованный KeyData
        /// </returns>
        public static byte[] ExportKeyData(byte[] keyBlob, Guid PluginId)
        {
            // Static pass-through; the packed format is defined entirely by the native plugin
            // class.
            return Cryptography.CryptoPlugin.ExportKeyData(keyBlob, PluginId);
        }


        /// <summary>
        /// Упаковывает KeyData для нового и старого ключей
        /// </summary>
        /// <param name="newKey">
        /// Новый ключ
        /// </param>
        /// <param name="newKeyPluginId">
        /// Идентификатор плагина для нового ключа
        /// </param>
        /// <param name="oldKey">
        /// Старый ключ
        /// </param>
        /// <param name="oldKeyPluginId">
        /// Идентификатор плагина для старого ключа
        /// </param>
        /// <returns>
        /// Упакованный KeyData
        /// </returns>
        public static byte[] ExportKeysData(byte[] newKey, Guid newKeyPluginId, byte[] oldKey, Guid oldKeyPluginId)
        {
            // Packs a new and an old key, each with its own plugin id, into one KeyData blob.
            return Cryptography.CryptoPlugin.ExportKeysData(newKey, newKeyPluginId, oldKey, oldKeyPluginId);
        }


        /// <summary>
        /// Извлекает из упакованного KeyData данные: ключ для сети, Id плагина для ключа,
        /// старый ключ для сети (если есть), Id плагина для старого ключа
        /// </summary>
        /// <param name="data">
        /// Упакованный KeyData
        /// </param>
        /// <param name="newKeyBlob">
        /// Данные ключа
        /// </param>
        /// <param name="newKeyPluginId">
        /// Идентификатор плагина для ключа
        /// </param>
        /// <param name="oldKeyBlob">
        /// Данные "старого" ключа
        /// </param>
        /// <param name="oldKeyPluginId">
        /// Идентификатор плагина для "старого" ключа
        /// </param>
        public static void ImportKeysData(byte[] data, out byte[] newKeyBlob, out Guid newKeyPluginId, out byte[] oldKeyBlob, out Guid oldKeyPluginId)
        {
            // Inverse of ExportKeysData; when the blob holds no old key, the contents of
            // oldKeyBlob and oldKeyPluginId are whatever the native call sets.
            MelmeLin.Cryptography.CryptoPlugin.ImportKeysData(data, out newKeyBlob, out newKeyPluginId, out oldKeyBlob, out oldKeyPluginId);
        }

        #endregion
    }
}
