/*
 * Carries Env.Text through the three CMS content types the culture helpers build: EnvelopedData to
 * a self-signed certificate, password-based EncryptedData and SignedData. The key pair and
 * certificate made at the start serve all three. Each Decrypt fills dataType with the inner
 * content type, and its value is never checked. The Culture.Encrypt overload given a certificate
 * uses key transport to that certificate, and the one given a password key uses the culture's
 * password algorithm.
 */
using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO.PKCS;
using Aladdin.ASN1.ISO.PKCS.PKCS7;
using Xunit;

namespace Aladdin.CAPI.Tests
{
    public class CmsTests
    {
        [Fact]
        public void CultureMessagesRoundTripThroughCms()
        {
            IPublicKey publicKey; IPrivateKey privateKey;
            Crypto.GenerateKeyPair(Env.Factory, Rand.Instance, Env.Culture.KeyParameters("1.2.840.113549.1.1.1",
                KeyUsage.keyEncipherment), KeyUsage.keyEncipherment, out publicKey, out privateKey);
            // The certificate holds both keyEncipherment and digitalSignature, so one certificate
            // serves as the envelope recipient and as the signer.
            Certificate certificate = PKI.CreateSelfSignedCertificate(Env.Factory, Rand.Instance, Math.BigInteger.ValueOf(1),
                PKI.EncodeDistinguishedName("CN=CMS"), publicKey, DateTime.UtcNow, DateTime.UtcNow.AddDays(1),
                KeyUsage.keyEncipherment | KeyUsage.digitalSignature, null, Env.Id("1.2.840.113549.1.1.5"), privateKey);
            string dataType;

            // EnvelopedData for the certificate (RSA key transport, culture cipher)
            ContentInfo enveloped = Culture.Encrypt(Env.Factory, Env.Culture, Rand.Instance, certificate, "1.2.840.113549.1.7.1", Env.Text, null);
            Assert.Equal(Env.Text, CMS.Decrypt(Env.Factory, privateKey, certificate, new EnvelopedData(enveloped.Inner), out dataType));
            // The list holds only this certificate, so index 0 means the recipient info in the
            // envelope matched it.
            Assert.Equal(0, CMS.FindCertificate(new[] { certificate }, new EnvelopedData(enveloped.Inner)));

            // EncryptedData under the culture's password algorithm (PKCS#12 PBE)
            IKey password = Env.Culture.EncodePassword("secret");
            ContentInfo encrypted = Culture.Encrypt(Env.Factory, Env.Culture, Rand.Instance, password, "1.2.840.113549.1.7.1", Env.Text, null);
            Assert.Equal(Env.Text, CMS.Decrypt(Env.Factory, password, new EncryptedData(encrypted.Inner).EncryptedContentInfo, out dataType));

            // SignedData: verifies, and fails once the content changes
            ContentInfo signed = Culture.SignData(Env.Factory, Env.Culture, Rand.Instance, privateKey, certificate, "1.2.840.113549.1.7.1", Env.Text);
            // VerifySign returns nothing; it passes by not throwing.
            CMS.VerifySign(Env.Factory, certificate, new SignedData(signed.Inner));
            // The plaintext is located by finding its hex inside the hex of the whole encoding,
            // and halving the character index gives the byte index. A match starting at character
            // 120, for example, gives byte 60.
            byte[] encoded = signed.Encoded; int index = Env.Hex(encoded).IndexOf(Env.Hex(Env.Text)) / 2;
            // Toggling one bit of the embedded content keeps the structure decodable, so the
            // failure must come from the signature check and not from parsing.
            encoded[index] ^= 1;
            var changed = new SignedData(new ContentInfo(Encodable.Decode(encoded)).Inner);
            Assert.Throws<InvalidSignatureException>(() => CMS.VerifySign(Env.Factory, certificate, changed));
        }
    }
}
