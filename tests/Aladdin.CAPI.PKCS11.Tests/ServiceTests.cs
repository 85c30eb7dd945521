/*
 * Tests the applet-level session and object services, plus some raw module calls, against the
 * shared test token. OpenSession builds an AppSessionService for the configured module and opens
 * it on a SlotReader named after the token's slot description. AppObjectService then works through
 * that session. Tests create, find, read, rename and destroy a data object, generate an RSA pair
 * to sign and verify, check the reader-less authenticators, and probe JcModule on a token that
 * carries none of its applets.
 */
using System;
using System.Linq;
using System.Text;
using Aladdin.CAPI.SCard.PKCS11;
using Xunit;

namespace Aladdin.CAPI.PKCS11.Tests
{
    // 035: applet session and object services over the module the configuration names; the
    // session's reader is the one whose name is the token's slot description
    [Collection("SoftHSM")]
    public class ServiceTests
    {
        // the reader a card system would hand over for the token's slot
        private class SlotReader : IReaderSession, IReader
        {
            /// <summary>
            /// Only the name is used: there is no card, locking does nothing, and sending any
            /// command or control code throws NotSupportedException.
            /// </summary>
            public SlotReader(string name) { Name = name; }
            public string Name { get; private set; }
            public IReader Reader { get { return this; } }
            public ICard GetCard() { return null; }
            public void Lock() {} public void Unlock() {} public bool IsLocked() { return false; }
            public byte[] SendControl(int code, byte[] data, int max) { throw new NotSupportedException(); }
            public byte[] SendCommand(byte[] data, int max) { throw new NotSupportedException(); }
        }

        private readonly SoftHsm hsm;
        public ServiceTests(SoftHsm hsm) { this.hsm = hsm; }

        private AppSessionService OpenSession()
        {
            // The second argument is null; the reader name comes from the slot description read
            // through the fixture's loaded module.
            AppSessionService sessions = new AppSessionService(SoftHsm.Module, null);
            string reader = hsm.Loaded.GetSlotInfo(hsm.Slot).SlotDescription;
            sessions.OpenSession(new SlotReader(reader));
            return sessions;
        }

        [Fact]
        public void DataObjectIsCreatedFoundReadAndDeleted()
        {
            AppSessionService sessions = OpenSession();
            AppObjectService objects = new AppObjectService(SoftHsm.Module, sessions);

            // Token=true makes the object persistent. CreateObject must set data.Handle, which is
            // compared with the search result below.
            DataObject data = new DataObject { Token = true, Private = false, Modifiable = true,
                Label = "data", Application = "tests", Value = new byte[] { 1, 2, 3 } };
            objects.CreateObject(data);

            // Single requires exactly one object whose class and label match the template.
            IPkcs11Object found = objects.FindObjects(new DataObject { Label = "data" },
                AttributesEnum.CKA_CLASS, AttributesEnum.CKA_LABEL).Single();
            Assert.Equal(data.Handle, found.Handle);

            // A fresh DataObject bound to the found handle is filled by GetAttributeValue.
            DataObject read = new DataObject(new Pkcs11Object(found.Handle));
            objects.GetAttributeValue(read);
            Assert.Equal("tests", read.Application);
            Assert.Equal(new byte[] { 1, 2, 3 }, read.Value);
            Assert.True(read.Token);

            // Only the label attribute is written, so searching by the old label must then find
            // nothing.
            read.Label = "renamed"; objects.SetAttributeValue(read, AttributesEnum.CKA_LABEL);
            Assert.Empty(objects.FindObjects(new DataObject { Label = "data" }, AttributesEnum.CKA_CLASS, AttributesEnum.CKA_LABEL));

            // After destruction, the new label must find nothing either.
            objects.DestroyObject(read);
            Assert.Empty(objects.FindObjects(new DataObject { Label = "renamed" }, AttributesEnum.CKA_CLASS, AttributesEnum.CKA_LABEL));
            sessions.CloseSession();
        }

        [Fact]
        public void RsaKeyPairSignsAndVerifies()
        {
            AppSessionService sessions = OpenSession();
            // Logs in on the service's raw session handle, so the module calls below run in that
            // session; finally closes it through the service.
            Module module = hsm.Loaded; uint session = sessions.Pkcs11Session;
            module.Login(session, SoftHsm.CKU_USER, SoftHsm.UserPin);
            try
            {
                // CKM_RSA_PKCS_KEY_PAIR_GEN; CKA_MODULUS_BITS, CKA_PUBLIC_EXPONENT, CKA_VERIFY / CKA_SIGN
                uint[] keys = module.GenerateKeyPair(session, 0x0, null,
                    new IAttribute[] { new Attribute(0x121, 1024u), new Attribute(0x122, new byte[] { 1, 0, 1 }), new Attribute(0x10A, (byte)1) },
                    new IAttribute[] { new Attribute(0x108, (byte)1) });
                byte[] data = Encoding.ASCII.GetBytes("data to sign");

                // CKM_SHA256_RSA_PKCS
                module.SignInit(session, 0x40, null, keys[1]);
                // The first Sign call with a null output returns only the needed length; the
                // second fills the array. A 1024-bit key gives 128 bytes.
                byte[] signature = new byte[module.Sign(session, data, 0, (uint)data.Length, null, 0)];
                module.Sign(session, data, 0, (uint)data.Length, signature, 0);
                Assert.Equal(128, signature.Length);

                module.VerifyInit(session, 0x40, null, keys[0]);
                module.Verify(session, data, 0, (uint)data.Length, signature);

                // Flipping one bit of the signature and re-initializing verification must make
                // Verify throw with the error code named below.
                signature[0] ^= 1; module.VerifyInit(session, 0x40, null, keys[0]);
                // CKR_SIGNATURE_INVALID
                Assert.Equal(0xC0, Assert.Throws<PKCS11Exception>(() => module.Verify(session, data, 0, (uint)data.Length, signature)).ErrorCode);
            }
            finally { sessions.CloseSession(); }
        }
    
        [Fact]
        public void AuthWithoutReaderOffersBothLoginsAndResets()
        {
            // Built from the module path alone, without a reader. Every returned authenticator
            // must be non-null, and AuthReset must not throw.
            CPkcs11Auth auth = new CPkcs11Auth(SoftHsm.Module);
            Assert.All(auth.GetAuthenticators(), Assert.NotNull);
            auth.AuthReset();
        }

        [Fact]
        public void JaCartaSlotCacheFindsNoJaCartaAppletOnAnotherToken()
        {
            // JcModule is disposed at the end; the test token's slot is found by its label.
            using (JcModule module = new JcModule())
            {
                uint slot = module.GetSlotList(true).First(id => module.GetTokenInfo(id).Label == SoftHsm.Label);
                string reader = module.GetSlotInfo(slot).SlotDescription;

                // Neither applet model may be found on the test token's reader: SlotExists returns
                // false, and FindModelSlot throws ObjectNotFoundException.
                Assert.False(module.SlotExists(reader, JcAppletEnum.modelGost2));
                Assert.Throws<ObjectNotFoundException>(() => module.FindModelSlot(reader, JcAppletEnum.modelLaser));
                // the vendor's exports are absent from a standard module
                Assert.Throws<System.ComponentModel.Win32Exception>(() => module.GetReaderProperties(reader));
            }
        }
    }
}
