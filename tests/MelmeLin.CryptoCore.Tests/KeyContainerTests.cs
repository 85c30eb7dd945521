using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.CAPI;
using Aladdin.CAPI.Environment;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Tokens.Authentication;
using MelmeLin.CryptoCore.TokenAuthentication;
using Xunit;
using KeyUsage = Aladdin.CAPI.KeyUsage;

namespace MelmeLin.CryptoCore.Tests
{
    public class KeyContainerTests
    {
        static readonly CryptoService Service = new CryptoService();
        const string Rsa = CryptoService.cMsBaseSmartCardProvider;

        // the container's signature key and certificate, read as the PKCS#12 provider reads them
        static T Read<T>(byte[] pfx, string password, Func<Container, byte[], T> read)
        {
            var provider = new Aladdin.CAPI.PKCS12.Provider(TALEnvironment.Instance.Factories);
            provider.SetCulture(Aladdin.CAPI.ANSI.Culture.Instance, Rand.Instance, Rand.Instance);
            var store = new MemoryStore(provider, new MemoryStream(pfx));
            using (var container = store.OpenContainer(store.GetContainerInfo(null), FileAccess.Read, new PasswordAuthentication(password)))
                return read(container, container.GetKeyIDs(KeyUsage.digitalSignature)[0]);
        }

        // the self-signed container has an empty password; the PKCS#12 reading calls want one
        static byte[] WithPassword(byte[] pfx, string password)
        {
            var provider = new Aladdin.CAPI.PKCS12.Provider(TALEnvironment.Instance.Factories);
            provider.SetCulture(Aladdin.CAPI.ANSI.Culture.Instance, Rand.Instance, Rand.Instance);
            using (var result = new MemoryStream())
            {
                var store = new MemoryStore(provider, result);
                using (var to = store.CreateContainer(store.GetContainerInfo(null), new PasswordAuthentication(password)))
                    Read<object>(pfx, string.Empty, (from, id) => { to.SetCertificate(to.SetKeyPair(Rand.Instance, KeyUsage.digitalSignature,
                        KeyFlags.Exportable, from.GetPublicKey(id), from.GetPrivateKey(id)), from.GetCertificate(id)); return null; });
                return result.ToArray();
            }
        }

        [Fact]
        public void SelfSignedContainerTakesACertificateForItsKey()
        {
            byte[] pfx = Service.CreateSelfsignedCertificate("CryptoCore Test",
                new CertificateExtension[] { new EnhancedKeyUsageExtension { Oids = new[] { "1.3.6.1.5.5.7.3.2" } } });
            ITokenCertificate selfSigned = Service.GetCertificateFromPkcs12Container(WithPassword(pfx, "pass"), "pass");
            Assert.Equal("CryptoCore Test", CryptoService.GetCertificateSubjectDN(selfSigned.Body).Components.Single(c => c.Type == "2.5.4.3").Value);

            // a PKCS#10 request of the container's key names its subject and key
            var keys = Read(pfx, string.Empty, (c, id) => Tuple.Create(c.GetPublicKey(id), c.GetPrivateKey(id)));
            var culture = Aladdin.CAPI.ANSI.Culture.Instance;
            var sign = culture.SignParameters(keys.Item2.KeyFactory.Oid, Rand.Instance);
            string request = Convert.ToBase64String(PKI.CreateCertificationRequest(Rand.Instance,
                PKI.EncodeDistinguishedName("CN=Requested"), keys.Item1, keys.Item2, KeyUsage.digitalSignature, null, sign).Encoded);
            Assert.Contains("Requested", CryptoService.GetRequestSubject(request));
            Assert.Equal(CryptoService.GetCertificatePublicKey(selfSigned.Body), CryptoService.GetRequestPublicKey(request));

            // the certificate issued for it goes into the container beside its key
            byte[] issued = PKI.CreateCertificate(TALEnvironment.Instance.Factories, Rand.Instance, PKI.EncodeDistinguishedName("CN=Issuer"),
                Aladdin.Math.BigInteger.One, PKI.EncodeDistinguishedName("CN=Requested"), keys.Item1, KeyUsage.digitalSignature,
                DateTime.Now, DateTime.Now.AddDays(1), null, sign, keys.Item2).Encoded;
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
            byte[] keys = Service.ExportKeysBackupFromPkcs12Container(pfx, "pass", "backup");
            byte[] exported = Service.ExportCertificateBackup(keys, certificate.Body, KeySpecs.Signature, Rsa, "exported", "backup", "export");
            Assert.Equal(certificate.Body, Service.GetCertificateFromPkcs12Container(exported, "export").Body);
            Assert.ThrowsAny<Exception>(() => Service.ExportKeysBackupFromPkcs12Container(exported, "wrong", "backup2"));
        }

        [Fact]
        public void ServerRandomIsDecryptedAndTheSignedAnswerVerified()
        {
            // the software token's authenticator key and certificate; the server's certificate
            byte[] token = Service.CreateSelfsignedCertificate("Authenticator", null);
            var server = new StsServerTokenAuthentication(
                new X509Certificate2(Service.CreateSelfsignedCertificate("STS", null), string.Empty, X509KeyStorageFlags.Exportable),
                new StsAuthenticatorInfo { Authenticator = Read(token, string.Empty, (c, id) => c.GetCertificate(id).Encoded), Provider = Rsa });

            // the token decrypts the server's CMS EnvelopedData, adds its random and signs both
            StsGetRandomResult random = server.GenerateEncryptRandom();
            StsRandomClientResponse answer = Read(token, string.Empty, (c, id) =>
            {
                IEnvironment env = TALEnvironment.Instance;
                IPrivateKey key = c.GetPrivateKey(id);
                var content = new ContentInfo(Encodable.Decode(Convert.FromBase64String(random.EncryptRandomStr)));
                string type;
                byte[] value = CMS.Decrypt(env.Factories, key, c.GetCertificate(id), new EnvelopedData(content.Inner), out type);
                var response = new StsRandomClientResponse(random) { Random = new StsRandom(value, new byte[32]) };
                var sign = (ISignData)env.Factories.CreateAlgorithm(env.Culture(key.KeyFactory.Oid).SignParameters(key.KeyFactory.Oid, Rand.Instance), typeof(ISignData));
                byte[] data = Encoding.UTF8.GetBytes(response.Random.ToString());
                response.ClientSign = Convert.ToBase64String(Crypto.SignData(sign, key, Rand.Instance, data, 0, data.Length));
                return response;
            });
            Assert.True(server.VerifyRandom(answer));

            // an answer for another random is refused
            answer.Random = new StsRandom(new byte[32], new byte[32]);
            Assert.Throws<StsTokenAuthenticationException>(() => server.VerifyRandom(answer));
        }
    }
}
