/*
 * Exercises PKCS#12 key containers made by CryptoService. Read opens a container and hands its
 * first signature key to a callback. WithPassword copies a container's key pair and certificate
 * into a new container under a password, because the service's reading calls take one. The tests
 * create self-signed containers, bind an issued certificate to the signature key, refuse to bind
 * one to a missing key, and round-trip a keys backup into an exported container.
 */
using System;
using System.IO;
using System.Linq;
using Aladdin.CAPI;
using Aladdin.CAPI.Environment;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using Xunit;
using KeyUsage = Aladdin.CAPI.KeyUsage;

namespace MelmeLin.CryptoCore.Tests
{
    public class KeyContainerTests
    {
        /// <summary>
        /// One service instance is shared by every test.
        /// </summary>
        static readonly CryptoService Service = new CryptoService();
        /// <summary>
        /// Passed as the provider name to the static CryptoService calls.
        /// </summary>
        const string Rsa = CryptoService.cMsBaseSmartCardProvider;

        // the container's signature key and certificate, read as the PKCS#12 provider reads them
        static T Read<T>(byte[] pfx, string password, Func<Container, byte[], T> read)
        {
            // The provider needs its culture and random sources set before a store can open
            // containers.
            var provider = new Aladdin.CAPI.PKCS12.Provider(TALEnvironment.Instance.Factories);
            provider.SetCulture(Aladdin.CAPI.ANSI.Culture.Instance, Rand.Instance, Rand.Instance);
            var store = new MemoryStore(provider, new MemoryStream(pfx));
            // Uses the first key id with digital-signature usage. Indexing throws if the container
            // has none.
            using (var container = store.OpenContainer(store.GetContainerInfo(null), FileAccess.Read, new PasswordAuthentication(password)))
                return read(container, container.GetKeyIDs(KeyUsage.digitalSignature)[0]);
        }

        // the self-signed container has an empty password; the PKCS#12 reading calls want one
        static byte[] WithPassword(byte[] pfx, string password)
        {
            // A separate provider writes the new container into result.
            var provider = new Aladdin.CAPI.PKCS12.Provider(TALEnvironment.Instance.Factories);
            provider.SetCulture(Aladdin.CAPI.ANSI.Culture.Instance, Rand.Instance, Rand.Instance);
            using (var result = new MemoryStream())
            {
                var store = new MemoryStore(provider, result);
                using (var to = store.CreateContainer(store.GetContainerInfo(null), new PasswordAuthentication(password)))
                    Read<object>(pfx, string.Empty, (from, id) => { to.SetCertificate(to.SetKeyPair(Rand.Instance, KeyUsage.digitalSignature,
                        KeyFlags.Exportable, from.GetPublicKey(id), from.GetPrivateKey(id)), from.GetCertificate(id)); return null; });
                // The bytes are taken after the new container has been disposed, while the stream
                // is still open.
                return result.ToArray();
            }
        }

        [Fact]
        public void SelfSignedContainerTakesACertificateForItsKey()
        {
            // The certificate carries one enhanced key usage extension.
            byte[] pfx = Service.CreateSelfsignedCertificate("CryptoCore Test",
                new CertificateExtension[] { new EnhancedKeyUsageExtension { Oids = new[] { "1.3.6.1.5.5.7.3.2" } } });
            // Re-wrapped under "pass", because this call takes a password.
            ITokenCertificate selfSigned = Service.GetCertificateFromPkcs12Container(WithPassword(pfx, "pass"), "pass");
            // The subject component picked out here must hold the name given at creation.
            Assert.Equal("CryptoCore Test", CryptoService.GetCertificateSubjectDN(selfSigned.Body).Components.Single(c => c.Type == "2.5.4.3").Value);

            // a certificate issued for the container's key goes into the container beside it
            var keys = Read(pfx, string.Empty, (c, id) => Tuple.Create(c.GetPublicKey(id), c.GetPrivateKey(id)));
            // Signature parameters are chosen from the private key's algorithm OID.
            var sign = Aladdin.CAPI.ANSI.Culture.Instance.SignParameters(keys.Item2.KeyFactory.Oid, Rand.Instance);
            // Issued by "CN=Issuer" to "CN=Requested" for the container's own public key, with
            // serial one, valid for one day, and signed by the same private key.
            byte[] issued = PKI.CreateCertificate(TALEnvironment.Instance.Factories, Rand.Instance, PKI.EncodeDistinguishedName("CN=Issuer"),
                Aladdin.Math.BigInteger.One, PKI.EncodeDistinguishedName("CN=Requested"), keys.Item1, KeyUsage.digitalSignature,
                DateTime.Now, DateTime.Now.AddDays(1), null, sign, keys.Item2).Encoded;
            // Binds the issued certificate to the signature key; the original container bytes are
            // not reused.
            byte[] updated = CryptoService.SetCertificateToPKCS12(pfx, string.Empty, Rsa, null, KeySpecs.Signature, issued);
            Assert.Equal(issued, Read(updated, string.Empty, (c, id) => c.GetCertificate(id).Encoded));

            // no exchange key in it: nothing to bind the certificate to
            var error = Assert.Throws<CAPIAdapterException>(() => CryptoService.SetCertificateToPKCS12(pfx, string.Empty, Rsa, null, KeySpecs.KeyExchange, issued));
            Assert.Equal(CAPIAdapterException.E_EAP_CAPI_KEY_PAIR_NOT_FOUND, error.ID);
        }

        [Fact]
        public void KeyBackupExportsAndImportsWithItsCertificate()
        {
            byte[] pfx = WithPassword(Service.CreateSelfsignedCertificate("Backup Test", null), "pass");
            ITokenCertificate certificate = Service.GetCertificateFromPkcs12Container(pfx, "pass");
            // The backup is protected with "backup". The export below needs that password.
            byte[] keys = Service.ExportKeysBackupFromPkcs12Container(pfx, "pass", "backup");
            // Builds a new container protected with "export". The next line opens it with that
            // password and expects the same certificate body.
            byte[] exported = Service.ExportCertificateBackup(keys, certificate.Body, KeySpecs.Signature, Rsa, "exported", "backup", "export");
            Assert.Equal(certificate.Body, Service.GetCertificateFromPkcs12Container(exported, "export").Body);
            // Any exception is accepted when the password is wrong.
            Assert.ThrowsAny<Exception>(() => Service.ExportKeysBackupFromPkcs12Container(exported, "wrong", "backup2"));
        }
    }
}
