/*
 * Selects which crypto device wizard runs: import or export, of licenses or packages.
 */
namespace MelmeLin.Common.UI.Wizards.CryptoDevices
{
    public enum CryptoDeviceWizardType
    {
        ImportLicenses,
        ExportLicenses,
        ImportPackages,
        ExportPackages,
    }
}
