/*
 * Builds a throwaway SoftHSM2 token for the PKCS#11 tests. The constructor writes a configuration
 * that names a fresh token directory and points SOFTHSM2_CONF at it before the module is loaded.
 * It then initialises a token on a free slot and, logged in as SO, sets the user PIN. As an xUnit
 * collection fixture, one instance is shared by every test in the "SoftHSM" collection and
 * disposed after them.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Aladdin.CAPI.PKCS11.Tests
{
    // A SoftHSM2 token of its own: configuration and token folder in a temporary folder, the token
    // initialised through the module (SO PIN, label, user PIN).
    public sealed class SoftHsm : IDisposable
    {
        public const string Module = "libsofthsm2.so", SoPin = "87654321", UserPin = "1234", Label = "test";
        public const uint CKF_RW_SESSION = 2, CKU_SO = 0, CKU_USER = 1;

        /// <summary>
        /// A GUID in "N" form makes each instance's folder unique, so token stores are never
        /// shared; Dispose deletes it recursively.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "softhsm-" + Guid.NewGuid().ToString("N"));
        public readonly Module Loaded;
        public readonly uint Slot;

        public SoftHsm()
        {
            // The tokens directory is created first so the tokendir named in the configuration
            // already exists.
            Directory.CreateDirectory(Path.Combine(Folder, "tokens"));
            File.WriteAllText(Path.Combine(Folder, "softhsm2.conf"),
                "directories.tokendir = " + Path.Combine(Folder, "tokens") + "\nobjectstore.backend = file\nlog.level = ERROR\n");
            // This sets a process-wide variable, and it must be set before the Module below is
            // constructed.
            System.Environment.SetEnvironmentVariable("SOFTHSM2_CONF", Path.Combine(Folder, "softhsm2.conf"));

            Loaded = new Module(Module);
            Slot = InitToken(Loaded, Label);
            uint session = Loaded.OpenSession(Slot, CKF_RW_SESSION);
            // The SO login on a read-write session is what lets InitPIN set the user PIN; closing
            // the session leaves no login behind.
            Loaded.Login(session, CKU_SO, SoPin); Loaded.InitPIN(session, UserPin); Loaded.CloseSession(session);
        }

        // the token on the free slot, initialised with the label
        public static uint InitToken(Module module, string label)
        {
            // This picks the first slot, token present or not, whose token-info flag bit 0x400 is
            // clear; First throws InvalidOperationException when no slot qualifies.
            uint free = module.GetSlotList(false).First(slot => (module.GetTokenInfo(slot).Flags & 0x400) == 0);
            module.InitToken(free, SoPin, label);
            // The initialised token's slot is looked up again by its label rather than reusing the
            // free slot number.
            return module.GetSlotList(true).First(slot => module.GetTokenInfo(slot).Label == label);
        }

        public void Dispose()
        {
            // The module is released before its token folder is deleted.
            Loaded.Dispose(); Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("SoftHSM")]
    public class SoftHsmCollection : ICollectionFixture<SoftHsm> {}
}
