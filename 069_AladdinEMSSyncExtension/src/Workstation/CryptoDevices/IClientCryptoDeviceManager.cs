/*
 * Defines the contracts for crypto devices on the workstation. The manager lists all adapters or
 * finds one by device type code. Each adapter reports which device codes and license operations it
 * supports, lists installed crypto objects, and installs or removes licenses.
 */
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;

namespace Aladdin.EMS.SyncExtension.Workstation.CryptoDevices
{
    public interface IClientCryptoDeviceManager
    {
        IClientCryptoDeviceAdapter[] GetAllCryptoDeviceAdapters();
        IClientCryptoDeviceAdapter GetCryptoDeviceAdapterByCode(string cryptoDeviceTypeCode);
    }

    public interface IClientCryptoDeviceAdapter
    {
        bool SupportsLicenseInstallation { get; }
        bool SupportsLicenseRemoval { get; }

        bool SupportsCryptoDevice(string cryptoDeviceTypeCode);

        InstalledCryptoObject[] GetInstalledCryptoObjects();

        void InstallLicense(InstalledCryptoDeviceLicense license);
        void UninstallLicense(InstalledCryptoDeviceLicense license);
    }
}
