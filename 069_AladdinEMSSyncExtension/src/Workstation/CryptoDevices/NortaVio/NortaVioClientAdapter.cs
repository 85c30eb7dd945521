/*
 * Reports and edits licenses for several NortaVio CSP versions through the Windows Installer
 * registry properties stored under the S-1-5-18 products key. A static table maps each type code
 * to the product id used in the registry path and to the MSI product GUID passed to CpCspLicense.
 * GetInstalledCryptoObjects walks that table, skips versions without a Version value, reads the
 * install location and license number, hides trial numbers, and asks the COM object for the
 * expiry. InstallLicense and UninstallLicense look the version up by type code and write or blank
 * the ProductID value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using System.Resources;
using Microsoft.Win32;

namespace Aladdin.EMS.SyncExtension.Workstation.CryptoDevices.NortaVio
{
    public class NortaVioClientAdapter : IClientCryptoDeviceAdapter
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof (NortaVioClientAdapter));

        /// <summary>
        /// An expiry in this year is read as a license that never expires and is reported with
        /// ValidTo null.
        /// </summary>
        private const int InfiniteLicenseExpirationYear = 1899;

        /// <summary>
        /// One-based position in the dash-stripped license number, hence the index minus one in the
        /// check below.
        /// </summary>
        private const int LicenseTypeCharIndex = 9;

        private const char LicenseTrialChar = '3';

        private static readonly NortaVioVersionInfo CP_CSP_3_6 = new NortaVioVersionInfo(
            "CP_CSP_3_6",
            productId: "05480A45343B0B0429E4860F13549069",
            msiProductGuid: "{54A08450-B343-40B0-924E-68F031450996}");

        private static readonly NortaVioVersionInfo CP_CSP_3_9 = new NortaVioVersionInfo(
            "CP_CSP_3_9",
            productId: "68A52D936E5ACF24C9F8FE4A1C830BC8",
            msiProductGuid: "{39D25A86-A5E6-42FC-9C8F-EFA4C138B08C}");

        private static readonly NortaVioVersionInfo CP_CSP_4_0 = new NortaVioVersionInfo(
            "CP_CSP_4_0",
            productId: "7AB5E7046046FB044ACD63458B5F481C",
            msiProductGuid: "{407E5BA7-6406-40BF-A4DC-3654B8F584C1}");

        private static readonly NortaVioVersionInfo CP_CSP_5_0 = new NortaVioVersionInfo(
            "CP_CSP_5_0",
            productId: "08F19F05793DC7340B8C2621D83E5BE5",
            msiProductGuid: "{50F91F80-D397-437C-B0C8-62128DE3B55E}");

        /// <summary>
        /// Order here sets the order of reported objects and which entry GetVersionInfo returns
        /// first.
        /// </summary>
        private static readonly NortaVioVersionInfo[] SupportedCryptoDevices =
        {
            CP_CSP_3_6, CP_CSP_3_9, CP_CSP_4_0, CP_CSP_5_0
        };

        /// <summary>
        /// When true, a failed expiry lookup is logged and the license is reported without an end
        /// date instead of aborting the whole scan.
        /// </summary>
        private readonly bool ignoreExpirationDateErrors;

        public NortaVioClientAdapter() : this(false)
        {
        }

        public NortaVioClientAdapter(bool ignoreExpirationDateErrors)
        {
            this.ignoreExpirationDateErrors = ignoreExpirationDateErrors;
        }

        public bool SupportsLicenseInstallation
        {
            get { return true; }
        }

        public bool SupportsLicenseRemoval
        {
            get { return true; }
        }

        public bool SupportsCryptoDevice(string cryptoDeviceTypeCode)
        {
            // Type codes are compared ordinally ignoring case.
            return SupportedCryptoDevices.Any(x => string.Equals(x.CryptoDeviceTypeCode, cryptoDeviceTypeCode, StringComparison.OrdinalIgnoreCase));
        }

        public InstalledCryptoObject[] GetInstalledCryptoObjects()
        {
            Log.Debug("Checking NortaVio CSP installation...");
            var installedCryptoObjects = new List<InstalledCryptoObject>();

            foreach (var supportedCryptoDevice in SupportedCryptoDevices)
            {
                var installedCryptoObject = new InstalledCryptoObject(); 

                var productRegKey = string.Format(
                    @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\{0}\InstallProperties",
                    supportedCryptoDevice.ProductId);
                // GetValue returns null when the key or value is missing. Such versions are
                // skipped and do not appear in the result.
                var productVersion = Registry.GetValue(productRegKey, "Version", null);
                if (productVersion == null)
                {
                    Log.DebugFormat("{0} is not installed", supportedCryptoDevice.CryptoDeviceTypeCode);
                    continue;
                }
                Log.DebugFormat("Found installation of {0}", supportedCryptoDevice.CryptoDeviceTypeCode);

                // Falls back to an empty string if the product key lacks InstallLocation.
                var installLocation = (string) Registry.GetValue(productRegKey, "InstallLocation", "");
                var licenseNumber = (string) Registry.GetValue(productRegKey, "ProductID", null);
                Log.DebugFormat("License Number: '{0}'", licenseNumber);
                if (!string.IsNullOrEmpty(licenseNumber))
                {
                    // попробуем определить тип лицензии: 2-боевая, 3-пробная
                    var licenseRawNumber = licenseNumber.Replace("-", "");
                    // For example "AAAAA-AAA3A" strips to "AAAAAAAA3A", whose ninth character is
                    // '3', so the number is dropped. The length check keeps index 8 in range.
                    if (licenseRawNumber.Length >= 9 && licenseRawNumber[LicenseTypeCharIndex - 1] == LicenseTrialChar)
                    {
                        // нет смысла сообщать информацию об инсталированной пробной лицензии, т.к. мы не сможем
                        // определить дату ее истечения
                        licenseNumber = null;
                    }
                }

                // A device entry is added for every installed version, even when the license
                // number was dropped or absent.
                installedCryptoObject.CryptoDevice = new InstalledCryptoDevice
                {
                    TypeCode = supportedCryptoDevice.CryptoDeviceTypeCode,
                    Number = licenseNumber,
                    InstallLocation = installLocation,
                    Description = "",
                    StartDate = null,
                    EndDate = null,
                    ReceivedFrom = null
                };

                // License details, and the COM expiry lookup, happen only when a usable number
                // remains.
                if (!string.IsNullOrEmpty(licenseNumber))
                {
                    DateTime? licExpirationDate = null;
                    try
                    {
                        // The COM wrapper is created per lookup and disposed as soon as the date
                        // is read.
                        using (var cpCspLicense = new CpCspLicense())
                        {
                            licExpirationDate = cpCspLicense.GetExpireDate(supportedCryptoDevice.MsiProductGuid);
                            if (licExpirationDate.Value.Year == InfiniteLicenseExpirationYear)
                            {
                                licExpirationDate = null;
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        if (ignoreExpirationDateErrors)
                        {
                            Log.Error("Couldn't get license expiration date, but ... whatever", exc);
                            licExpirationDate = null;
                        }
                        else
                        {
                            // The exception leaves the method, so objects already collected for
                            // earlier versions are not returned.
                            throw new Exception(Localization.Messages.NortaVioClientAdapter_GetExpirationDateError, exc);
                        }
                    }

                    installedCryptoObject.CryptoDeviceLicense = new InstalledCryptoDeviceLicense
                    {
                        SerialNumber = licenseNumber,
                        CryptoDeviceTypeCode = supportedCryptoDevice.CryptoDeviceTypeCode,
                        GrantedName = (string)Registry.GetValue(productRegKey, "RegOwner", null),
                        ValidFrom = null,
                        ValidTo = licExpirationDate,
                        IssuedDate = null
                    };
                }
                installedCryptoObjects.Add(installedCryptoObject);
            }

            return installedCryptoObjects.ToArray();
        }

        /// <summary>
        /// Throws ArgumentException for an unknown type code. Otherwise it writes the serial into
        /// ProductID without checking that the product is installed.
        /// </summary>
        public void InstallLicense(InstalledCryptoDeviceLicense license)
        {
            Log.Debug("Installing NortaVio license...");

            var cryptoDeviceInfo = GetVersionInfo(license.CryptoDeviceTypeCode);

            if (cryptoDeviceInfo == null)
            {
                throw new ArgumentException("Unsupported crypto device type: " + license.CryptoDeviceTypeCode);
            }

            var productRegKey = string.Format(
                    @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\{0}\InstallProperties",
                    cryptoDeviceInfo.ProductId);

            // Registry.SetValue creates the key if it does not exist.
            Registry.SetValue(productRegKey, "ProductID", license.SerialNumber);

            Log.Debug("NortaVio license installed successfully");
        }

        public void UninstallLicense(InstalledCryptoDeviceLicense license)
        {
            Log.Debug("Removed NortaVio license...");

            var cryptoDeviceInfo = GetVersionInfo(license.CryptoDeviceTypeCode);

            if (cryptoDeviceInfo == null)
            {
                throw new ArgumentException("Unsupported crypto device type: " + license.CryptoDeviceTypeCode);
            }

            var productRegKey = string.Format(
                    @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\{0}\InstallProperties",
                    cryptoDeviceInfo.ProductId);

            // ProductID is blanked, not deleted, so a later scan sees an empty number and reports
            // the device with no license.
            Registry.SetValue(productRegKey, "ProductID", "");

            Log.Debug("NortaVio license removed successfully");
        }

        /// <summary>
        /// Returns the first case-insensitive match from SupportedCryptoDevices, or null when none
        /// matches.
        /// </summary>
        private NortaVioVersionInfo GetVersionInfo(string cryptoDeviceTypeCode)
        {
            return SupportedCryptoDevices.FirstOrDefault(
                x => string.Equals(cryptoDeviceTypeCode, x.CryptoDeviceTypeCode, StringComparison.OrdinalIgnoreCase));
        }
    }
}
