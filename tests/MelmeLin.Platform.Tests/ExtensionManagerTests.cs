/*
 * Loads extension plug-ins for one named extension point inside ProgramHost and reports what was
 * found as a string the test compares. It checks the modules and registrars for "ServerHost", a
 * type resolver and an enum mapping that the registrars fill in, matching of the point name
 * regardless of case, and that a file that is not an assembly aborts loading.
 */
using System;
using System.IO;
using System.Linq;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common;
using MelmeLin.Common.Localization;
using MelmeLin.Common.WCF;
using SYRERIX.Common;
using Xunit;

namespace MelmeLin.Platform.Tests
{
    public class ExtensionManagerTests
    {
        [Fact]
        public void ServerHostLoadsTheLocalizationPluginAndResolvesItsRegistrations()
        {
            ProgramHost.Run(LoadServerHost);

            // The result reads: file:registrars, then whether the resolver's types include
            // UserAccountPropertyMetadata, then the name of the mapped enum type.
            Assert.Equal("MelmeLin.LocalizationExtension.dll:MelmeLin.LocalizationExtension.AccountSystem.AccountSystemTypeResolverExtensionRegistrar,MelmeLin.LocalizationExtension.PlatformLocalization|True|AlertMessageType", ProgramHost.Result);
        }

        private static void LoadServerHost()
        {
            var manager = new ExtensionManager("ServerHost");
            // Registrars are sorted so the joined text does not depend on load order.
            var modules = manager.GetLoadedModulesInfo().Select(m => m.File + ":" + string.Join(",", m.Registrars.OrderBy(r => r)));
            var resolver = manager.GetExtension<IKnownTypeResolver>("ACCOUNT_SYSTEM_TYPE_RESOLVER");
            // This global mapping is read right after the manager is built; the expected name
            // shows loading the plug-ins filled it in.
            var alertMessages = Object2EnumMapper.GlobalInstance.GetEnumTypeOrNull(new EnumMapKey(typeof(Alert), EventCategoriesMap.TOKEN));
            ProgramHost.Return(string.Join(";", modules) + "|" + resolver.GetTypes().Contains(typeof(UserAccountPropertyMetadata)) + "|" + alertMessages.Name);
        }

        [Fact]
        public void ExtensionPointIsMatchedIgnoringCaseAndOtherPointsAreSkipped()
        {
            ProgramHost.Run(LoadClientUI);

            // Only the localization registrar loads here, and True means no account-system
            // resolver was found.
            Assert.Equal("MelmeLin.LocalizationExtension.PlatformLocalization|True", ProgramHost.Result);
        }

        private static void LoadClientUI()
        {
            // The lower-case name still picks the plug-ins declared for "ClientUI".
            var manager = new ExtensionManager("clientui");
            var registrars = manager.GetLoadedModulesInfo().SelectMany(m => m.Registrars);
            ProgramHost.Return(string.Join(",", registrars) + "|" + (manager.GetExtension<IKnownTypeResolver>("ACCOUNT_SYSTEM_TYPE_RESOLVER") == null));
        }

        [Fact]
        public void FileThatIsNoAssemblyStopsTheScan()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BrokenExtensions");
            Directory.CreateDirectory(folder);
            // A text file with a .dll name is what the scan reaches and fails on.
            File.WriteAllText(Path.Combine(folder, "NotAnAssembly.dll"), "not an assembly");

            // The failure is raised in the separate host and comes back through ProgramHost.Run as
            // a remote exception.
            Assert.Throws<SYRERIXRemoteException>(() => ProgramHost.Run(LoadBrokenFolder));
        }

        private static void LoadBrokenFolder()
        {
            new ExtensionManager("ClientUI", "BrokenExtensions");
        }
    }
}
