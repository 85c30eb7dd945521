/*
 * Plays both sides of the STS challenge. The server is built from two self-signed PKCS#12
 * containers made by CryptoService, one for itself and one for the token. Answer does the token's
 * part with the library directly: it decrypts the server's CMS envelope and signs the combined
 * random. Open is the only way the containers are read, and it always takes the first
 * digital-signature key.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Aladdin.CAPI;
using Aladdin.CAPI.Environment;
using MelmeLin.CAPI.Adapter.TokenAuthentication;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens.Authentication;
using Xunit;

namespace MelmeLin.CAPI.Adapter.Tests
{
    public class StsTests
    {
        [Fact]
        public void ServerVerifiesTheTokenAnswerAndRefusesAWrongOne()
        {
            // the token's authenticator key and certificate, and the server's certificate, from the adapter's self-signed containers
            byte[] token = new CryptoService().CreateSelfsignedCertificate("Authenticator", null);
            // The token container's certificate, read through Open, becomes the authenticator,
            // together with the provider constant CryptoService defines.
            var server = new StsServerTokenAuthentication(
                new X509Certificate2(new CryptoService().CreateSelfsignedCertificate("STS", null), string.Empty, X509KeyStorageFlags.Exportable),
                new StsAuthenticatorInfo { Authenticator = Open(token, (c, id) => c.GetCertificate(id).Encoded), Provider = CryptoService.cMsEnhancedRsaProvider });

            StsGetRandomResult random = server.GenerateEncryptRandom();
            // The private key and certificate are used inside Open's callback because the
            // container is disposed when Open returns.
            StsRandomClientResponse answer = Open(token, (c, id) => Answer(random, c.GetPrivateKey(id), c.GetCertificate(id)));
            Assert.True(server.VerifyRandom(answer));

            // an answer for another random, or one not signed by the token's key, is refused
            answer.Random = new StsRandom(new byte[32], new byte[32]);
            Assert.Throws<StsTokenAuthenticationException>(() => server.VerifyRandom(answer));
        }

        static T Open<T>(byte[] container, Func<Container, byte[], T> action)
        {
            var provider = new Aladdin.CAPI.PKCS12.Provider(TALEnvironment.Instance.Factories);
            // The culture and random sources are set before the store opens anything.
            provider.SetCulture(Aladdin.CAPI.ANSI.Culture.Instance, Rand.Instance, Rand.Instance);
            var store = new MemoryStore(provider, new MemoryStream(container));
            // The containers are sealed with an empty password, and read access is all that is
            // needed.
            using (var c = store.OpenContainer(store.GetContainerInfo(null), FileAccess.Read, new PasswordAuthentication(string.Empty)))
                return action(c, c.GetKeyIDs(KeyUsage.digitalSignature)[0]);
        }

        // what the token does: decrypt the random, add its own, sign the text of both
        static StsRandomClientResponse Answer(StsGetRandomResult random, IPrivateKey key, Certificate certificate)
        {
            IEnvironment env = TALEnvironment.Instance;
            var content = new ContentInfo(Encodable.Decode(Convert.FromBase64String(random.EncryptRandomStr)));
            string type;
            // Decrypt yields the server's random. The content type comes out through type and is
            // not used.
            byte[] value = CMS.Decrypt(env.Factories, key, certificate, new EnvelopedData(content.Inner), out type);
            // The token's own half is 32 zero bytes, paired with the decrypted value.
            var response = new StsRandomClientResponse(random) { Random = new StsRandom(value, new byte[32]) };
            // Signature parameters come from the culture for the key's algorithm OID, so this code
            // follows whatever key type the container holds.
            var parameters = env.Culture(key.KeyFactory.Oid).SignParameters(key.KeyFactory.Oid, Rand.Instance);
            var sign = (ISignData)env.Factories.CreateAlgorithm(parameters, typeof(ISignData));
            // The signed bytes are the UTF-8 text of Random.ToString(), so the signature depends
            // on that text form.
            byte[] data = Encoding.UTF8.GetBytes(response.Random.ToString());
            response.ClientSign = Convert.ToBase64String(Crypto.SignData(sign, key, Rand.Instance, data, 0, data.Length));
            return response;
        }
    }
}
