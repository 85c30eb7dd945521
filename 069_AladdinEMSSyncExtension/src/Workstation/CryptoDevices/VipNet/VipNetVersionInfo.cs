/*
 * Pairs a ViPNet crypto-device type code with a major and minor version number, all set once in
 * the constructor and exposed read-only, so one instance describes one fixed supported version.
 */
namespace Aladdin.EMS.SyncExtension.Workstation.CryptoDevices.VipNet
{
    internal class VipNetVersionInfo
    {
        private readonly string cryptoDeviceTypeCode;
        private readonly int versionMajor;
        private readonly int versionMinor;

        public VipNetVersionInfo(string cryptoDeviceTypeCode, int versionMajor, int versionMinor)
        {
            this.cryptoDeviceTypeCode = cryptoDeviceTypeCode;
            this.versionMajor = versionMajor;
            this.versionMinor = versionMinor;
        }

        public string CryptoDeviceTypeCode
        {
            get { return cryptoDeviceTypeCode; }
        }

        public int VersionMajor
        {
            get { return versionMajor; }
        }

        public int VersionMinor
        {
            get { return versionMinor; }
        }
    }
}
