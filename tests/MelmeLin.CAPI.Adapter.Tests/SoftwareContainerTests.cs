/*
 * Drives CryptoServiceInMemoryStub against the first token of the stub token service. Key pairs
 * and certificates are created in named containers. Certificate requests and CMS signatures are
 * built from them and parsed back with the library's own ASN.1 and CMS types. An
 * StsServerTokenAuthentication instance checks the challenge-response exchange end to end. xUnit
 * builds a new class instance per test, so each test has its own service while the token is
 * shared; the Assert.Single checks depend on that.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.CAPI;
using Aladdin.CAPI.Environment;
using MelmeLin.CAPI.Adapter.SyncStub;
using MelmeLin.CAPI.Adapter.TokenAuthentication;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens;
using MelmeLin.Common.Tokens.Authentication;
using Xunit;

namespace MelmeLin.CAPI.Adapter.Tests
{
    // The adapter's in-memory crypto service on the stub token: key pairs live in software, the
    // provider (GOST over PKCS#11, named in Env.TAL.Tests.config) gives their culture and factory;
    // its module (OpenSC's, over pcscd without a reader) lists no token, so its random is software.
    public class SoftwareContainerTests
    {
        const string Gost = CryptoService.cAladdinGostProvider;
        /// <summary>
        /// The field is static, so every test uses the same stub token, read once from the
        /// configuration StubService writes.
        /// </summary>
        static readonly IPhysicalToken Token = TokenServiceTests.StubService().GetConnectedTokens()[0];
        readonly CryptoServiceInMemoryStub service = new CryptoServiceInMemoryStub();

        // a key pair and the certificate over it, set on the authenticator container
        ITokenCertificate Certificate()
        {
            // CreateAuthenticator returns the certificate body and leaves one key pair in the
            // authenticator container. Single would throw if there were none or more than one.
            byte[] body = service.CreateAuthenticator(Token, Gost);
            string keyId = service.EnumerateKeyPairs(Token).Single(k => k.ContainerName == CryptoService.AuthenticatorContainerName).KeyId;
            // The body is passed as Base64 text, and the key id found above binds it to that pair.
            return service.SetCertificate(Token, Gost, CryptoService.AuthenticatorContainerName, KeySpecs.KeyExchange, keyId, false, Convert.ToBase64String(body));
        }

        [Fact]
        public void CertificateRequestWithExtensions()
        {
            // This is a signature key pair in the container "Request", which the request below
            // must name again to find it.
            ITokenKeyPair keyPair = service.GenerateKeyPair(Token, Gost, KeySpecs.Signature, 0, "Request");
            var extensions = new CertificateExtension[] { new EnhancedKeyUsageExtension { Oids = new[] { "1.3.6.1.5.5.7.3.2" } } };
            var request = new Aladdin.CAPI.CertificateRequest(Convert.FromBase64String(
                service.CreateCertRequest(Token, Gost, "Request", KeySpecs.Signature, keyPair.KeyId, "CN=Request", extensions)));
            Assert.Equal("CN=Request", request.SubjectName);
            // A signature key spec is expected to show up as digital-signature key usage in the
            // request.
            Assert.Equal(Aladdin.CAPI.KeyUsage.digitalSignature, request.KeyUsage);
            // The extension list given to CreateCertRequest must reappear in the parsed request
            // under the OID looked up here.
            Assert.NotNull(request.Extensions["2.5.29.37"]);
            // no key pair in that container
            Assert.Throws<CAPIAdapterException>(() => service.CreateCertRequest(Token, Gost, "Other", KeySpecs.Signature, null, "CN=Request", extensions));
        }

        [Fact]
        public void CertificateSetOnTheContainer()
        {
            ITokenCertificate certificate = Certificate();
            Assert.Equal("CN=Authenticator", certificate.SubjectName);
            // The only certificate the service lists must be the one just set, matched by
            // thumbprint.
            Assert.Equal(certificate.Thumbprint, Assert.Single(service.EnumerateCertificates(Token, Gost)).Thumbprint);
            // A container with no key pair and a null key id gives CAPIAdapterException.
            Assert.Throws<CAPIAdapterException>(() => service.SetCertificate(Token, Gost, "Other", KeySpecs.KeyExchange, null, false, Convert.ToBase64String(certificate.Body)));
        }

        [Fact]
        public void CertificateSetWithoutKeyIdGoesToTheKeyOfItsSpec()
        {
            byte[] body = service.CreateAuthenticator(Token, Gost);
            ITokenCertificate certificate = service.SetCertificate(Token, Gost, CryptoService.AuthenticatorContainerName, KeySpecs.KeyExchange, null, false, Convert.ToBase64String(body));
            // With a null key id, the certificate is bound to the only key pair the service holds,
            // the one CreateAuthenticator made.
            Assert.Equal(Assert.Single(service.EnumerateKeyPairs(Token)).KeyId, certificate.KeyId);
        }

        [Fact]
        public void CmsSignedInTheContainerVerifies()
        {
            byte[] data = { 1, 2, 3 };
            ITokenCertificate certificate = Certificate();
            // SignData returns encoded bytes, which Decode, ContentInfo and Inner turn into a
            // SignedData.
            var signed = new SignedData(new ContentInfo(Encodable.Decode(service.SignData(Token, certificate, data, null))).Inner);
            IFactory factory = TALEnvironment.Instance.Factories;
            // The ThrowsAny below shows that VerifySign throws on a mismatch, so reaching the next
            // line means the signature matched this certificate.
            CMS.VerifySign(factory, new Certificate(certificate.Body, factory), signed);
            // The content is encapsulated, so the signed bytes come back unchanged.
            Assert.Equal(data, signed.EncapContentInfo.EContent.Value);
            // the signer is not the holder of another certificate
            Assert.ThrowsAny<Exception>(() => CMS.VerifySign(factory, new Certificate(new CryptoServiceInMemoryStub().CreateAuthenticator(Token, Gost), factory), signed));
        }

        [Fact]
        public void CmsToTheContainerIsDecryptedAndTheAnswerVerified()
        {
            // the server seals its random to the container's certificate as CMS EnvelopedData
            ITokenCertificate certificate = Certificate();
            // The server gets its own self-signed certificate, loaded with an empty password and
            // Exportable key storage, plus the container's authenticator certificate and provider.
            var server = new StsServerTokenAuthentication(
                new X509Certificate2(new CryptoService().CreateSelfsignedCertificate("STS", null), string.Empty, X509KeyStorageFlags.Exportable),
                new StsAuthenticatorInfo { Authenticator = certificate.Body, Provider = Gost });
            StsGetRandomResult random = server.GenerateEncryptRandom();
            var enveloped = new EnvelopedData(new ContentInfo(Encodable.Decode(Convert.FromBase64String(random.EncryptRandomStr))).Inner);
            // FindCertificate is expected to return index 0, the position of the container's
            // certificate in the one-element array, which marks it as the recipient.
            Assert.Equal(0, CMS.FindCertificate(new[] { new Certificate(certificate.Body, TALEnvironment.Instance.Factories) }, enveloped));
            // the container decrypts it and signs the answer, which the server verifies
            Assert.True(server.VerifyRandom(service.CreateStsClientResponse(Token, random)));
        }
    }
}
