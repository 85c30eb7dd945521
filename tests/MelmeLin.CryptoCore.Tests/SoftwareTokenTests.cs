/*
 * Exercises the in-memory crypto service against one stub physical token: key generation and
 * listing, certificate requests, binding a certificate to a key, CMS signing, and the STS random
 * challenge. The token is built once for the class from a temporary stub configuration. The
 * service is built anew for each test, so every test starts with no key pairs. Authenticator
 * creates the authenticator key pair and binds its self-signed certificate to it, and the signing
 * and STS tests use that certificate as their credential.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.CAPI;
using Aladdin.CAPI.Environment;
using TokenServiceStub = MelmeLin.CAPI.Adapter.SyncStub.TokenServiceStub;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Tokens.Authentication;
using MelmeLin.CryptoCore.SyncStub;
using MelmeLin.CryptoCore.TokenAuthentication;
using Xunit;

namespace MelmeLin.CryptoCore.Tests
{
    // 057's in-memory crypto service (the software token): key pairs live in software, the GOST
    // PKCS#11 provider of Env.TAL.Tests.config gives their culture and factory; its module
    // (OpenSC's, over pcscd without a reader) lists no token, so its random is software.
    public class SoftwareTokenTests
    {
        /// <summary>
        /// Provider name passed to every service call; the listing test also checks that a
        /// generated container reports this provider.
        /// </summary>
        const string Gost = CryptoService.cAladdinGostProvider;
        /// <summary>
        /// Static, so StubToken runs once and all tests share this token object; tests stay apart
        /// only through the per-instance service.
        /// </summary>
        static readonly IPhysicalToken Token = StubToken();
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets an empty service; the
        /// Assert.Single calls on key pairs below depend on this.
        /// </summary>
        readonly CryptoServiceInMemoryStub service = new CryptoServiceInMemoryStub();

        // the adapter's stub token service over a configuration of one token
        static IPhysicalToken StubToken()
        {
            // A fresh folder per run keeps this config apart from any other; the current directory
            // is saved so it can be put back.
            string dir = Path.Combine(Path.GetTempPath(), "stub-" + Guid.NewGuid().ToString("N")), saved = Environment.CurrentDirectory;
            Directory.CreateDirectory(dir);
            // The config file goes under the name the stub reads. It holds one TokenConfig, so
            // GetConnectedTokens yields one token, which index 0 picks.
            File.WriteAllText(Path.Combine(dir, TokenServiceStub.czConfigName), "<TokenServiceStubConfig><TokenConfigs><TokenConfig>" +
                "<TokenParams TokenId=\"0102\" ModelId=\"7D1C35B2-7C4E-4D2B-8E57-2F3C2A9C0E11\" /></TokenConfig></TokenConfigs></TokenServiceStubConfig>");
            // The directory is switched only while the stub is built and queried, and finally puts
            // it back even if that throws, so later code keeps its working directory.
            Environment.CurrentDirectory = dir;
            try { return new TokenServiceStub().GetConnectedTokens()[0]; }
            finally { Environment.CurrentDirectory = saved; }
        }

        // the authenticator key pair and its self-signed certificate, set on its container
        ITokenCertificate Authenticator()
        {
            byte[] body = service.CreateAuthenticator(Token, Gost);
            // Single throws unless the authenticator container holds exactly one key pair; its
            // KeyId ties the certificate to that key.
            string keyId = service.EnumerateKeyPairs(Token).Single(k => k.ContainerName == CryptoService.AuthenticatorContainerName).KeyId;
            // The certificate body goes in as Base64 text of the bytes CreateAuthenticator
            // returned.
            return service.SetCertificate(Token, Gost, CryptoService.AuthenticatorContainerName, KeySpecs.KeyExchange, keyId, false, Convert.ToBase64String(body));
        }

        [Fact]
        public void GeneratedKeyContainerIsListed()
        {
            ITokenKeyPair keyPair = service.GenerateKeyPair(Token, Gost, KeySpecs.Signature, 0, "Generated");
            // Assert.Single with a predicate requires exactly one container named "Generated" and
            // returns it, so its provider can be compared.
            Assert.Equal(Gost, Assert.Single(service.EnumerateContainers(Token, null), c => c.Name == "Generated").Provider.Name);
            // The fresh service holds only this key, so the listing must have exactly that one key
            // pair.
            Assert.Equal(keyPair.KeyId, Assert.Single(service.EnumerateKeyPairs(Token)).KeyId);
        }

        [Fact]
        public void CertificateRequestOfTheContainersKey()
        {
            // the authenticator's container: its certificate tells the key
            byte[] authenticator = service.CreateAuthenticator(Token, Gost);
            // No key id is given, so the request is built over the key that CreateAuthenticator
            // put in the authenticator container under KeyExchange.
            string request = service.CreateCertRequest(Token, Gost, CryptoService.AuthenticatorContainerName, KeySpecs.KeyExchange, null, "CN=Requested", new CertificateExtension[0]);
            Assert.Contains("Requested", CryptoService.GetRequestSubject(request));
            // Equal public keys show the request signs the container's existing key rather than a
            // newly made one.
            Assert.Equal(CryptoService.GetCertificatePublicKey(authenticator), CryptoService.GetRequestPublicKey(request));
            // A container named "Other" was never created, so building a request for it fails with
            // the adapter's request error.
            var error = Assert.Throws<CAPIAdapterException>(() => service.CreateCertRequest(Token, Gost, "Other", KeySpecs.Signature, null, "CN=Requested", new CertificateExtension[0]));
            Assert.Equal(CAPIAdapterException.E_EAP_CAPI_CREATE_CERT_REQUEST_ERROR, error.ID);
        }

        [Fact]
        public void CertificateSetWithoutKeyIdGoesToTheKeyOfItsSpec()
        {
            byte[] body = service.CreateAuthenticator(Token, Gost);
            // With a null key id, the certificate is matched to the container's key by its
            // KeyExchange spec.
            ITokenCertificate certificate = service.SetCertificate(Token, Gost, CryptoService.AuthenticatorContainerName, KeySpecs.KeyExchange, null, false, Convert.ToBase64String(body));
            Assert.Equal(Assert.Single(service.EnumerateKeyPairs(Token)).KeyId, certificate.KeyId);
        }

        [Fact]
        public void CmsSignedInTheContainerVerifies()
        {
            byte[] data = { 1, 2, 3 };
            ITokenCertificate certificate = Authenticator();
            // SignData returns encoded CMS bytes; they are decoded to ContentInfo, whose Inner
            // content is read as SignedData.
            var signed = new SignedData(new ContentInfo(Encodable.Decode(service.SignData(Token, certificate, data, null))).Inner);
            IFactory factory = TALEnvironment.Instance.Factories;
            // VerifySign reports failure by throwing, so reaching the next line means the
            // signature checked.
            CMS.VerifySign(factory, new Certificate(certificate.Body, factory), signed);
            // The signed data carries the content itself, so the payload can be read back from
            // EContent.
            Assert.Equal(data, signed.EncapContentInfo.EContent.Value);
            // A second service creates a different authenticator key, so checking the signature
            // against its certificate must throw.
            Assert.ThrowsAny<Exception>(() => CMS.VerifySign(factory, new Certificate(new CryptoServiceInMemoryStub().CreateAuthenticator(Token, Gost), factory), signed));
        }

        [Fact]
        public void ServerRandomIsDecryptedAndTheSignedAnswerVerified()
        {
            // the server seals its random to the authenticator's certificate (CMS EnvelopedData)
            var server = new StsServerTokenAuthentication(
                new X509Certificate2(new CryptoService().CreateSelfsignedCertificate("STS", null), string.Empty, X509KeyStorageFlags.Exportable),
                new StsAuthenticatorInfo { Authenticator = Authenticator().Body, Provider = Gost });
            // The server encrypts a random to the authenticator certificate; the client decrypts
            // it with the container key and signs its answer.
            StsGetRandomResult random = server.GenerateEncryptRandom();
            StsRandomClientResponse answer = service.CreateStsClientResponse(Token, random);
            Assert.True(server.VerifyRandom(answer));
            // an answer for another random is refused
            answer.Random = new StsRandom(new byte[32], new byte[32]);
            Assert.Throws<StsTokenAuthenticationException>(() => server.VerifyRandom(answer));
        }
    }
}
