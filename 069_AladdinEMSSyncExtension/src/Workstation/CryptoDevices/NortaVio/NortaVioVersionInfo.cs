/*
 * Holds three strings per NortaVio version: the type code matched case-insensitively against
 * requests, the product id inserted into the Installer registry path, and the MSI GUID passed to
 * the COM expiry lookup.
 */
namespace Aladdin.EMS.SyncExtension.Workstation.CryptoDevices.NortaVio
{
    /// <summary>
    /// Immutable identifiers for one NortaVio CSP version.
    /// </summary>
    internal class NortaVioVersionInfo
    {
        private readonly string cryptoDeviceTypeCode;
        private readonly string productId;
        private readonly string msiProductGuid;

        /// <summary>
        /// Values are stored exactly as given, with no validation or normalisation.
        /// </summary>
        public NortaVioVersionInfo(string cryptoDeviceTypeCode, string productId, string msiProductGuid)
        {
            this.cryptoDeviceTypeCode = cryptoDeviceTypeCode;
            this.productId = productId;
            this.msiProductGuid = msiProductGuid;
        }

        public string CryptoDeviceTypeCode
        {
            get { return cryptoDeviceTypeCode; }
        }

        public string ProductId
        {
            get { return productId; }
        }

        public string MsiProductGuid
        {
            get { return msiProductGuid; }
        }
    }
}
