/*
 * Tests the GOST and STB CryptoAPI provider factories, and the provider code paths that need no
 * provider handle. The factories named in the store config are created by reflection, and each
 * must fail with the CryptoAPI code that matches how it opens its provider. Public key blobs are
 * turned into SubjectPublicKeyInfo and back through static NortaVio methods, and through a VipNet
 * provider made without its constructor. Signatures are checked through small subclasses that
 * expose the protected encode and decode steps.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.CAPI.Environment;
using Xunit;
using NortaVioCsp = Aladdin.CAPI.GOST.NortaVio.CSP;
using VipNetCsp = Aladdin.CAPI.GOST.VipNet.CSP;

namespace Aladdin.CAPI.CSP.GOST.Tests
{
    // The GOST and STB CryptoAPI providers: here no provider is installed.
    public class GostCspTests
    {
        static readonly string StoreConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Aladdin.CAPI.Store.config");

        const int NTE_PROV_TYPE_NOT_DEF = unchecked((int)0x80090017), NTE_KEYSET_NOT_DEF = unchecked((int)0x80090019);

        [Fact]
        public void EachGostAndStbCspFactoryLoadsAndOpeningItsProviderFindsNoProvider()
        {
            // Factories are picked by class name: containing ".CSP." but not ".ANSI.". That leaves
            // three, in config order.
            var factories = CryptoSection.GetFileSection(StoreConfig).Factories.Cast<ConfigFactory>()
                .Where(factory => factory.Class.Contains(".CSP.") && !factory.Class.Contains(".ANSI.")).ToArray();
            Assert.Equal(new[] { "NortaVio.CSP", "VipNet.CSP", "Elbezo.CSP" }, factories.Select(factory => factory.Name));

            foreach (ConfigFactory factory in factories)
            {
                Type type = Type.GetType(factory.Class, true);
                var e = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(type));
                // IsAssignableFrom also accepts subclasses of CryptographicException.
                var error = Assert.IsAssignableFrom<System.Security.Cryptography.CryptographicException>(e.InnerException);
                // NortaVio providers are opened by name, VipNet (type 2) and Elbezo (type 420) by type
                Assert.Equal(factory.Name == "NortaVio.CSP" ? NTE_KEYSET_NOT_DEF : NTE_PROV_TYPE_NOT_DEF, error.HResult);
            }
            // Makes the finalizers of objects left by the failed constructors run now, within this
            // test.
            GC.Collect(); GC.WaitForPendingFinalizers();
        }

        [Fact]
        public void GostPublicKeyBlobsConvertToKeyInfoAndBack()
        {
            // PUBLICKEYBLOB: { 6, 0x20, 0, CALG_GR3410EL }, "MAG1", 512 bits, DER key parameters, key value
            byte[] parameters = new Sequence<ObjectIdentifier>(
                new ObjectIdentifier("1.2.643.2.2.35.1"), new ObjectIdentifier("1.2.643.2.2.30.1")).Encoded;
            // Bytes 1 to 64 are all different, so any reordering would show.
            byte[] value = Enumerable.Range(1, 64).Select(i => (byte)i).ToArray();
            // 6 and 0x20, two zeros, the algorithm id 0x2E23 little-endian as 23 2E 00 00, "MAG1",
            // then 512 as 00 02 00 00. The parameters and the key value follow.
            byte[] blob = new byte[] { 6, 0x20, 0, 0, 0x23, 0x2E, 0, 0, 0x4D, 0x41, 0x47, 0x31, 0, 2, 0, 0 }
                .Concat(parameters).Concat(value).ToArray();

            SubjectPublicKeyInfo info = NortaVioCsp.Provider.DecodePublicKeyBlob("1.2.643.2.2.19", blob);
            Assert.Equal("1.2.643.2.2.19", info.Algorithm.Algorithm.Value);
            Assert.Equal(parameters, info.Algorithm.Parameters.Encoded);
            // The key value sits as a DER OCTET STRING inside the BIT STRING.
            Assert.Equal(value, new OctetString(Encodable.Decode(info.SubjectPublicKey.Value)).Value);
            // Encoding back with the same algorithm id must rebuild the blob exactly.
            Assert.Equal(blob, NortaVioCsp.Provider.EncodePublicKeyBlob(0x2E23, info));

            // the VipNet provider writes the same layout with blob version 0x10 (its handle is not needed)
            var vipNet = (VipNetCsp.Provider)FormatterServices.GetUninitializedObject(typeof(VipNetCsp.Provider));
            byte[] vipNetBlob = vipNet.ConvertPublicKeyInfo(0x2E23, info);
            // Byte 1 is the blob version; once it is set to 0x20, the rest must match the NortaVio
            // blob.
            Assert.Equal(0x10, vipNetBlob[1]); vipNetBlob[1] = 0x20;
            Assert.Equal(blob, vipNetBlob);
        }

        /// <summary>
        /// Exposes the protected EncodeSignature, with null for both the base argument and the key
        /// factory.
        /// </summary>
        class NortaVioSignHash : NortaVioCsp.GOSTR3410.SignHash
        {
            public NortaVioSignHash() : base(null) {}
            public byte[] Encode(byte[] signature) { return EncodeSignature(null, signature); }
        }
        class VipNetVerifyHash : VipNetCsp.Crypto.Gost3410.VerifyHash
        {
            public VipNetVerifyHash() : base(null) {}
            public byte[] Decode(byte[] signature) { return DecodeSignature(null, signature); }
        }

        [Fact]
        public void GostCspSignaturesAreByteReversedCopies()
        {
            byte[] signature = Enumerable.Range(1, 64).Select(i => (byte)i).ToArray();
            byte[] reversed = signature.Reverse().ToArray();

            // The NortaVio encode and the VipNet decode both reverse the byte order.
            Assert.Equal(reversed, new NortaVioSignHash().Encode(signature));
            Assert.Equal(reversed, new VipNetVerifyHash().Decode(signature));
            // The input is unchanged, so each returns a reversed copy.
            Assert.Equal(1, signature[0]);
        }
    }
}
