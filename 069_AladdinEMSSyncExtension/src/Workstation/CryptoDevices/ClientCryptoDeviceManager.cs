/*
 * Looks up client crypto-device adapters through the extension manager given at construction,
 * querying it on every call instead of caching, so adapters registered after this object is built
 * are still seen.
 */
using MelmeLin.Common.Interfaces;
using log4net;
using System.Linq;

namespace Aladdin.EMS.SyncExtension.Workstation.CryptoDevices
{
    public class ClientCryptoDeviceManager : IClientCryptoDeviceManager
    {
        #region Fae

        private static readonly ILog Log = LogManager.GetLogger(typeof(ClientCryptoDeviceManager));

        #endregion

        private readonly IExtensionManager _extensionManager;

        public ClientCryptoDeviceManager(IExtensionManager extensionManager)
        {
            _extensionManager = extensionManager;
        }

        #region IClientCryptoDeviceManager

        public IClientCryptoDeviceAdapter[] GetAllCryptoDeviceAdapters()
        {
            return _extensionManager.GetExtensions<IClientCryptoDeviceAdapter>().ToArray();
        }

        /// <summary>
        /// Returns the first adapter whose SupportsCryptoDevice accepts the code, in the order the
        /// extension manager yields them, or null when none does.
        /// </summary>
        public IClientCryptoDeviceAdapter GetCryptoDeviceAdapterByCode(string cryptoDeviceTypeCode)
        {
            return GetAllCryptoDeviceAdapters().FirstOrDefault(x => x.SupportsCryptoDevice(cryptoDeviceTypeCode));
        }

        #endregion
    }
}
