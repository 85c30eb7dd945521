/*
 * Exercises the PKCS#11 module wrapper against the token supplied by the shared SoftHsm fixture.
 * It loads the configured module, lists slots, and reads slot and token info. It also initializes
 * another token and its user PIN, changes a PIN, and checks a failed login. Tests using the
 * fixture's loaded module open their own sessions and close them in finally, and any PIN they
 * change is set back.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Aladdin.CAPI.PKCS11.Tests
{
    // 022: the module as the configuration names it, on the SoftHSM2 token
    [Collection("SoftHSM")]
    public class ModuleTests
    {
        private readonly SoftHsm hsm;
        public ModuleTests(SoftHsm hsm) { this.hsm = hsm; }

        [Fact]
        public void ModuleFromConfigListsSlotsAndReadsTokenInfo()
        {
            // A separate Module instance is created and disposed here, apart from hsm.Loaded,
            // which the other tests share.
            using (Module module = new Module(SoftHsm.Module))
            {
                // LocalDirOnly: the copy beside the assembly
                Assert.Equal(Path.Combine(Path.GetDirectoryName(typeof(Module).Assembly.Location), SoftHsm.Module),
                    module.Path.Replace('\\', '/'));
                Assert.Equal("SoftHSM", module.Info.ManufacturerID);

                Assert.Contains(hsm.Slot, module.GetSlotList(true));
                SlotInfo slot = module.GetSlotInfo(hsm.Slot);
                // The lowest bit of the slot flags must be set for the fixture's slot.
                Assert.NotEqual(0u, slot.Flags & 1);
                // Reader-name lookup must round-trip through the slot description, and an unknown
                // name must throw ObjectNotFoundException.
                Assert.Equal(hsm.Slot, module.GetSlotIdByReaderName(slot.SlotDescription));
                Assert.Throws<ObjectNotFoundException>(() => module.GetSlotIdByReaderName("no reader"));

                TokenInfo token = module.GetTokenInfo(hsm.Slot);
                Assert.Equal(SoftHsm.Label, token.Label);
                Assert.Equal("SoftHSM v2", token.ID.Model);
                Assert.False(token.UserPinLocked);
            }
        }

        [Fact]
        public void InitTokenThenSecurityOfficerInitsUserPin()
        {
            Module module = hsm.Loaded;
            // Returns the slot of a token initialized with the label fresh; its flags must have
            // bit 0x400 set.
            uint slot = SoftHsm.InitToken(module, "fresh");
            Assert.NotEqual(0u, module.GetTokenInfo(slot).Flags & 0x400);

            uint session = module.OpenSession(slot, SoftHsm.CKF_RW_SESSION);
            try
            {
                // The security officer sets the user PIN, then logs out so the same session can
                // log in as user with the new PIN. The session state and token flag are checked
                // afterwards.
                module.Login(session, SoftHsm.CKU_SO, SoftHsm.SoPin);
                module.InitPIN(session, "5678");
                module.Logout(session);

                module.Login(session, SoftHsm.CKU_USER, "5678");
                Assert.Equal(3u, module.GetSessionInfo(session).State);
                Assert.NotEqual(0u, module.GetTokenInfo(slot).Flags & 0x8);
            }
            finally { module.CloseSession(session); }
        }

        [Fact]
        public void UserLogsInChangesPinAndLogsOut()
        {
            Module module = hsm.Loaded;
            uint session = module.OpenSession(hsm.Slot, SoftHsm.CKF_RW_SESSION);
            try
            {
                module.Login(session, SoftHsm.CKU_USER, SoftHsm.UserPin);
                module.SetPIN(session, SoftHsm.UserPin, "4321");
                module.Logout(session);
                // After logout the session state must read 2.
                Assert.Equal(2u, module.GetSessionInfo(session).State);

                module.Login(session, SoftHsm.CKU_USER, "4321");
                // The PIN is changed back before logout, so the shared token keeps the fixture's
                // user PIN.
                module.SetPIN(session, "4321", SoftHsm.UserPin);
                module.Logout(session);
            }
            finally { module.CloseSession(session); }
        }

        [Fact]
        public void WrongPinIsPinIncorrect()
        {
            Module module = hsm.Loaded;
            uint session = module.OpenSession(hsm.Slot, SoftHsm.CKF_RW_SESSION);
            try
            {
                // A wrong PIN must surface as a PKCS11Exception carrying error code 0xA0, not as
                // another exception type.
                PKCS11Exception e = Assert.Throws<PKCS11Exception>(() => module.Login(session, SoftHsm.CKU_USER, "0000"));
                Assert.Equal(0xA0, e.ErrorCode);
            }
            finally { module.CloseSession(session); }
        }
    }
}
