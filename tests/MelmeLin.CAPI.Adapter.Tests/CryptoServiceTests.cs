/*
 * Tests the adapter's CryptoService on PKCS#12 data. WithPassword re-seals a self-signed
 * certificate container under a password. The service then reads the certificate and its
 * extensions, exports a key backup and a certificate backup, and reads the exported container
 * back. A second test checks the error code raised when a profile password is encrypted on a
 * machine without the needed provider.
 */
using System;
using System.IO;
using System.Linq;
using Aladdin.CAPI;
using Aladdin.CAPI.Environment;
using MelmeLin.Common.Crypto;
using Xunit;
using KeyUsage = MelmeLin.Common.Crypto.KeyUsage;

namespace MelmeLin.CAPI.Adapter.Tests
{
    public class CryptoServiceTests
    {
        static readonly CryptoService Service = new CryptoService();

        // the adapter's self-signed container has an empty password; the PKCS#12 calls want one
        static byte[] WithPassword(byte[] container, string password)
        {
            // The culture and both random sources are set before either store below uses the
            // provider.
            var provider = new Aladdin.CAPI.PKCS12.Provider(TALEnvironment.Instance.Factories);
            provider.SetCulture(Aladdin.CAPI.ANSI.Culture.Instance, Rand.Instance, Rand.Instance);
            using (var result = new MemoryStream())
            {
                // source reads the given bytes and target writes into result, which is read only
                // after both containers are disposed at the end of the using block.
                var source = new MemoryStore(provider, new MemoryStream(container));
                var target = new MemoryStore(provider, result);
                using (var from = source.OpenContainer(source.GetContainerInfo(null), FileAccess.Read, new PasswordAuthentication(string.Empty)))
                using (var to = target.CreateContainer(target.GetContainerInfo(null), new PasswordAuthentication(password)))
                {
                    // Only the first digital-signature key of the source container is copied.
                    byte[] id = from.GetKeyIDs(Aladdin.CAPI.KeyUsage.digitalSignature)[0];
                    // SetKeyPair returns the id the key pair gets in the new container, and the
                    // certificate is attached under that id rather than under the source id.
                    byte[] newId = to.SetKeyPair(Rand.Instance, Aladdin.CAPI.KeyUsage.digitalSignature, KeyFlags.Exportable, from.GetPublicKey(id), from.GetPrivateKey(id));
                    to.SetCertificate(newId, from.GetCertificate(id));
                }
                return result.ToArray();
            }
        }

        [Fact]
        public void Pkcs12ContainerKeyCertificateAndBackup()
        {
            // signature key pair and self-signed certificate with an extended key usage, in a PKCS#12 container
            byte[] pfx = WithPassword(Service.CreateSelfsignedCertificate("Adapter Test",
                new CertificateExtension[] { new EnhancedKeyUsageExtension { Oids = new[] { "1.3.6.1.5.5.7.3.2" } } }), "pass");

            // The password must be the one WithPassword sealed the container with.
            ITokenCertificate certificate = Service.GetCertificateFromPkcs12Container(pfx, "pass");
            Assert.Contains("Adapter Test", certificate.SubjectName);
            CertificateExtension[] extensions = Service.GetCertificateExtensions(certificate.Body);
            // Exactly one key usage extension is expected, holding DigitalSignature, and exactly
            // one extended key usage extension, holding only the OID that was requested.
            Assert.Equal(KeyUsage.DigitalSignature, Assert.Single(extensions.OfType<KeyUsageExtension>()).KeyUsage);
            Assert.Equal(new[] { "1.3.6.1.5.5.7.3.2" }, Assert.Single(extensions.OfType<EnhancedKeyUsageExtension>()).Oids);

            // backup of the key pair, exported with the certificate to a new PKCS#12 container and read back
            byte[] keys = Service.ExportKeysBackupFromPkcs12Container(pfx, "pass", "backup");
            // The keys were sealed with "backup" and the same password is passed here. The new
            // container is then opened with "export".
            byte[] exported = Service.ExportCertificateBackup(keys, certificate.Body, KeySpecs.Signature,
                CryptoService.cMsEnhancedRsaProvider, "exported", "backup", "export");
            Assert.Equal(certificate.Body, Service.GetCertificateFromPkcs12Container(exported, "export").Body);
            // Exporting keys again from the new container shows that the key pair made the round
            // trip, not only the certificate.
            Assert.NotEmpty(Service.ExportKeysBackupFromPkcs12Container(exported, "export", "backup2"));
            // the key pair is sealed under the export password
            Assert.ThrowsAny<Exception>(() => Service.ExportKeysBackupFromPkcs12Container(exported, "wrong", "backup2"));
        }
    
        [Fact]
        public void SecurLogonProfilePasswordGoesToCryptoApi()
        {
            // the profile password is RC4-sealed by CryptoAPI's Enhanced provider, which no machine here has
            var error = Assert.Throws<Aladdin.CAPI.CryptographicException>(() =>
                Service.EncryptSecurLogonProfilePassword("S-1-5-21-1004336348-1177238915-682003330-512", "Pa$$w0rd"));
            // ErrorCode is a signed int, so the hex constant is cast with unchecked to compare bit
            // for bit.
            Assert.Equal(unchecked((int)0x80090019), error.ErrorCode);
        }
    }
}
