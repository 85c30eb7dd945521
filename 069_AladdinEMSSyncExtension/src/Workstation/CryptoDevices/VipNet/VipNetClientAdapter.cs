/*
 * Reports the locally installed CSP as at most one crypto object, and refuses license installation
 * and removal. It reads the major and minor version from the machine-wide registry and matches
 * them exactly against the three supported entries, returning an empty array when the product is
 * absent or its version is not listed. It then locates the registration file under a program-data
 * folder taken from the registry or a default path, and parses it for a serial number and dates.
 * The device is reported even without registration data, but a license object is built only when a
 * non-blank serial number was parsed.
 */
using System;
using System.IO;
using System.Linq;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using log4net;
using Microsoft.Win32;

namespace Aladdin.EMS.SyncExtension.Workstation.CryptoDevices.VipNet
{
    public class VipNetClientAdapter : IClientCryptoDeviceAdapter
    {
        #region Fae

        private static readonly ILog Log = LogManager.GetLogger(typeof(VipNetClientAdapter));

        #endregion

        #region IClientCryptoDeviceAdapter

        public bool SupportsLicenseInstallation
        {
            get
            {
                return false;
            }
        }

        public bool SupportsLicenseRemoval
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The comparison ignores case, so "vipnet_csp_4_2" matches the 4.2 entry; a null code
        /// equals no entry and yields false.
        /// </summary>
        public bool SupportsCryptoDevice(string cryptoDeviceTypeCode)
        {
            return SupportedCryptoDevices.Any(x => string.Equals(x.CryptoDeviceTypeCode, cryptoDeviceTypeCode, StringComparison.OrdinalIgnoreCase));
        }

        public InstalledCryptoObject[] GetInstalledCryptoObjects()
        {
            Log.Debug("Checking ViPNet CSP installation...");
            var vipnetRegistryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Infotecs\Setup\Products\InfoTeCS-CSP", false);
            if (vipnetRegistryKey == null)
            {
                Log.Debug("VipNet CSP is not installed");
                return new InstalledCryptoObject[0];
            }

            // A missing registry value comes back as null and stays null after the cast, which
            // GetVersionInfo then treats as unsupported.
            var versionMajor = (int?)vipnetRegistryKey.GetValue(@"VersionMajor");
            var versionMinor = (int?)vipnetRegistryKey.GetValue(@"VersionMinor");
            Log.DebugFormat("Found installation with version '{0}.{1}'", versionMajor, versionMinor);

            // For example, 4 and 2 select the 4.2 entry, while 4.1 or a missing minor value give
            // null and an empty result.
            var versionInfo = GetVersionInfo(versionMajor, versionMinor);
            if (versionInfo == null)
            {
                Log.Debug("Installed ViPNet CSP version is not supported");
                return new InstalledCryptoObject[0];
            }

            Log.Debug("Checking ViPNet CSP registration information...");
            string programDataPath = null;
            var vipnetProgramDataRegistryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Infotecs\ViPNet CSP", false);
            if (vipnetProgramDataRegistryKey != null)
            {
                programDataPath = (string)vipnetProgramDataRegistryKey.GetValue(@"ProgrammDataPath");
            }

            // Falls back to the fixed default folder both when the registry key is absent and when
            // its value is null or empty.
            if (string.IsNullOrEmpty(programDataPath))
            {
                programDataPath = @"C:\ProgramData\InfoTeCS\ViPNet CSP\";
                Log.Debug("Couldn't find registry key for the ProgramData path, using default path");
            }

            var regInfoPath = Path.Combine(programDataPath, @"reginfo.txt");
            Log.DebugFormat("Checking registration information in the file '{0}'", regInfoPath);

            // regInfo stays null when the file or its folder is missing, and the device is then
            // still reported with a null Number and no license; any other exception from the
            // parser is not caught here and propagates to the caller.
            VipNetRegInfo regInfo = null;
            try
            {
                var vipNetRegInfoParser = new VipNetRegInfoParser();
                regInfo = vipNetRegInfoParser.Parse(regInfoPath);
                Log.DebugFormat("Registration information parsed successfully: " + regInfo);
            }
            catch (FileNotFoundException)
            {
                Log.Debug("Couldn't find find file with the registration info");
            }
            catch (DirectoryNotFoundException)
            {
                Log.Debug("Couldn't find the folder with the registration info");
            }

            var cryptoDevice = new InstalledCryptoDevice
            {
                TypeCode = versionInfo.CryptoDeviceTypeCode,
                Number = regInfo != null ? regInfo.SerialNumber : null,
                InstallLocation = "",
                Description = "",
                StartDate = null,
                EndDate = null,
                ReceivedFrom = null
            };

            InstalledCryptoDeviceLicense license = null;
            // A license needs parsed registration data with a non-blank serial number; the
            // registration Date serves both as the license start and as its issue date.
            if (regInfo != null && !string.IsNullOrWhiteSpace(regInfo.SerialNumber))
            {
                license = new InstalledCryptoDeviceLicense
                {
                    CryptoDeviceTypeCode = versionInfo.CryptoDeviceTypeCode,
                    SerialNumber = regInfo.SerialNumber,
                    ValidFrom = regInfo.Date,
                    ValidTo = regInfo.ExpirationDate,
                    IssuedDate = regInfo.Date,
                    IssuedName = "",
                    GrantedName = ""
                };
            }

            return new[] { new InstalledCryptoObject(cryptoDevice, license) };
        }

        /// <summary>
        /// The adapter reports SupportsLicenseInstallation as false, so callers are expected to
        /// check that flag first; calling this method anyway throws NotSupportedException.
        /// </summary>
        public void InstallLicense(InstalledCryptoDeviceLicense license)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The same holds for removal: SupportsLicenseRemoval is false, and this method throws
        /// NotSupportedException.
        /// </summary>
        public void UninstallLicense(InstalledCryptoDeviceLicense license)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Util

        /// <summary>
        /// Compares nullable ints, so a null major or minor value never equals an entry's number
        /// and the method returns null.
        /// </summary>
        private VipNetVersionInfo GetVersionInfo(int? versionMajor, int? versionMinor)
        {
            return SupportedCryptoDevices.FirstOrDefault(x => x.VersionMajor == versionMajor && x.VersionMinor == versionMinor);
        }

        #endregion

        #region Supported devices

        /// <summary>
        /// Static fields are initialized in textual order, so these three entries must stay above
        /// SupportedCryptoDevices; declared after it, they would still be null when the array is
        /// built.
        /// </summary>
        private static readonly VipNetVersionInfo VIPNET_CSP_4_0 = new VipNetVersionInfo(@"VIPNET_CSP_4_0", 4, 0);

        private static readonly VipNetVersionInfo VIPNET_CSP_4_2 = new VipNetVersionInfo(@"VIPNET_CSP_4_2", 4, 2);

        private static readonly VipNetVersionInfo VIPNET_CSP_4_4 = new VipNetVersionInfo(@"VIPNET_CSP_4_4", 4, 4);

        /// <summary>
        /// This one list serves both the type-code check in SupportsCryptoDevice and the version
        /// lookup in GetVersionInfo, so adding an entry here enables both.
        /// </summary>
        private static readonly VipNetVersionInfo[] SupportedCryptoDevices =
        {
            VIPNET_CSP_4_0,
            VIPNET_CSP_4_2,
            VIPNET_CSP_4_4
        };

        #endregion
    }
}
