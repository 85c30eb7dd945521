/*
 * Reads host configuration files from the test output folder, both through the component and
 * through HostConfigManager directly. Checks the instance name, registry root patterns and custom
 * parameters, and the error IDs raised when the application name or the file itself is missing.
 */
using System;
using System.IO;
using MelmeLin.Common;
using MelmeLin.Components;
using Xunit;

namespace MelmeLin.Platform.Tests
{
    public class HostConfigManagerTests
    {
        [Fact]
        public void ComponentReadsTheShippedHostConfig()
        {
            var component = new HostConfigManagerComponent("ClientStsHostConfig.xml");
            // The getters below are read only after OnStart.
            component.OnStart();

            Assert.Equal("Default", component.GetConfig().HostConfig.InstanceName);
            // The {0} is left in the pattern to be filled by the caller.
            Assert.Equal(@"Software\Aladdin\Enterprise Application Platform Client\Default\{0}", component.GetRegistryPlatformConfigRootPatternWithInstance());
            Assert.NotNull(component.GetConfig().CustomParams.GetValueOrDefault("NotificationStorePath"));
        }

        [Fact]
        public void ApplicationPatternNeedsRegistryApplicationName()
        {
            // The shipped config has no RegistryApplicationName, so building the application
            // pattern throws.
            var e = Assert.Throws<EAPLocaleException>(() => new HostConfigManager("ClientStsHostConfig.xml").GetRegistryApplicationConfigRootPattern());
            Assert.Equal(EAPLocaleException.E_EAP_HOSTCFG_APPLICATIONNAME_MISSING, e.ID);

            // The config is written beside the tests so the relative name below finds it.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppHostConfig.xml"),
                "<InstallHelperConfig><HostConfig InstanceName=\"Second\" /><CustomParams>" +
                "<StringKeyValuePair Key=\"RegistryServiceType\" Value=\"Server\" />" +
                "<StringKeyValuePair Key=\"RegistryApplicationName\" Value=\"Agent\" /></CustomParams></InstallHelperConfig>");
            // Worked example: RegistryServiceType "Server" picks the Server root, then application
            // "Agent" and instance "Second" follow, with {0} at the end.
            Assert.Equal(@"Software\Aladdin\Enterprise Application Platform Server\Agent\Second\{0}",
                new HostConfigManager("AppHostConfig.xml").GetRegistryApplicationConfigRootPatternWithInstance());
        }

        [Fact]
        public void MissingConfigFileIsReportedWithItsName()
        {
            // The constructor reads the file at once, so a missing file fails here, with the file
            // error kept as inner exception.
            var e = Assert.Throws<EAPLocaleException>(() => new HostConfigManager("NoSuchHostConfig.xml"));

            Assert.Equal(EAPLocaleException.E_EAP_HOST_READCONFIGURATION1, e.ID);
            Assert.IsType<FileNotFoundException>(e.InnerException);
        }
    }
}
