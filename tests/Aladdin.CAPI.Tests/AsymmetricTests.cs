/*
 * Exercises the asymmetric side of the library through the shared factory and culture in Env:
 * key-pair generation, encryption and key transport, signatures, key agreement, and the
 * certificate and request wrappers. Every algorithm is built from an AlgorithmIdentifier by
 * Env.Factory.CreateAlgorithm and cast to the role interface it is used through. Freshly generated
 * keys and Rand.Instance make most outputs random, so those tests assert only that a round trip
 * succeeds and that tampering fails. The fixed encodings are checked instead for exact decoding
 * and for verification of signatures made outside the library. No test depends on state left by
 * another.
 */
using System;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.ISO.PKIX;
using Aladdin.ASN1.ISO.PKCS.PKCS1;
using Xunit;

namespace Aladdin.CAPI.Tests
{
    public class AsymmetricTests
    {
        // openssl req -x509 -newkey rsa:1024 -subj "/CN=Test RSA/O=Example"
        //   -addext keyUsage=critical,digitalSignature,keyEncipherment -addext subjectKeyIdentifier=hash
        internal const string CertificateRSA = "MIICNjCCAZ+gAwIBAgIUfu6KWSMDqG93y3Yqg87HpWhdqgkwDQYJKoZIhvcNAQELBQAwJTERMA8GA1UEAwwIVGVzdCBSU0ExEDAOBgNVBAoMB0V4YW1wbGUwHhcNMjYxMjE0MDEzNTQ0WhcNMzYxMjExMDEzNTQ0WjAlMREwDwYDVQQDDAhUZXN0IFJTQTEQMA4GA1UECgwHRXhhbXBsZTCBnzANBgkqhkiG9w0BAQEFAAOBjQAwgYkCgYEA4sRkAg/DgeNOBSqtApIu++25cXWUh0xuhD9tAIZFSk+w43MdO/pUxKyJz5c9RgsJSUzPzRkBLGN1LHq/cjsn/gXhyzAgYCY07Cim64rciUEx8ZyQpKltyAgS6QVj8J3sMdiBm9VhOdLBmLNFhiEw3gAFjoqH491sO1ZgiClqKCMCAwEAAaNjMGEwHwYDVR0jBBgwFoAUYI+iirrctsqZNJ1smFXMGhwKbkcwDwYDVR0TAQH/BAUwAwEB/zAOBgNVHQ8BAf8EBAMCBaAwHQYDVR0OBBYEFGCPooq63LbKmTSdbJhVzBocCm5HMA0GCSqGSIb3DQEBCwUAA4GBAGtHelto/uVdzlMsczwtINVDBl0k1hHb9JQsihIkgcKPvXSQ+9lY62Y+S2UgMimONFkbEhoov5d7ucd7VpPCbqDUEo/Udgz4pZ1QIyzI4IpQJr6t+22NLFHL2NiiYp783lysD3Phx1GOZO0S6tLSFN2+p4cpD3JAhUZgr0MW+EJs";
        // openssl req -new (same key) -subj "/CN=Test Request" -addext keyUsage=critical,digitalSignature,nonRepudiation
        internal const string RequestRSA = "MIIBdzCB4QIBADAXMRUwEwYDVQQDDAxUZXN0IFJlcXVlc3QwgZ8wDQYJKoZIhvcNAQEBBQADgY0AMIGJAoGBAOLEZAIPw4HjTgUqrQKSLvvtuXF1lIdMboQ/bQCGRUpPsONzHTv6VMSsic+XPUYLCUlMz80ZASxjdSx6v3I7J/4F4cswIGAmNOwopuuK3IlBMfGckKSpbcgIEukFY/Cd7DHYgZvVYTnSwZizRYYhMN4ABY6Kh+PdbDtWYIgpaigjAgMBAAGgITAfBgkqhkiG9w0BCQ4xEjAQMA4GA1UdDwEB/wQEAwIGwDANBgkqhkiG9w0BAQsFAAOBgQAAFE5aVPakkdWDjSSEHEw5mYD/f2lFJ0fowXQHGrXg/XfST5piHYe8djc3x8sS0u2RbDHGxERVA7ZbHdlAQfFEDoez/lQlGCUvwEpZNobjjwRx4iZQsBIB7CEFafvUILoLb0Q4J6XViEHDCr9y91bgi+WAbSoYwY9tTQxCsA+6gA==";

        /// <summary>
        /// A new identifier is built on every read, with NULL parameters supplied by Env.Id. It
        /// serves as the hash in both sets of PSS parameters below.
        /// </summary>
        static AlgorithmIdentifier Sha256 { get { return Env.Id("2.16.840.1.101.3.4.2.1"); } }

        /// <summary>
        /// The culture turns the key algorithm identifier and usage into key parameters, and the
        /// same usage is passed again to the generator, so the pair is made for exactly that usage.
        /// </summary>
        static void Generate(string oid, KeyUsage keyUsage, out IPublicKey publicKey, out IPrivateKey privateKey)
        {
            Crypto.GenerateKeyPair(Env.Factory, Rand.Instance,
                Env.Culture.KeyParameters(oid, keyUsage), keyUsage, out publicKey, out privateKey);
        }
        /// <summary>
        /// The signer and verifier come from the same identifier, so the signature format agrees.
        /// Env.Text is signed and verified, then one bit is altered and verification must return
        /// false rather than throw.
        /// </summary>
        static void SignAndVerify(AlgorithmIdentifier parameters, IPublicKey publicKey, IPrivateKey privateKey)
        {
            ISignData sign = (ISignData)Env.Factory.CreateAlgorithm(parameters, typeof(ISignData));
            IVerifyData verify = (IVerifyData)Env.Factory.CreateAlgorithm(parameters, typeof(IVerifyData));
            byte[] signature = Crypto.SignData(sign, privateKey, Rand.Instance, Env.Text, 0, Env.Text.Length);
            Assert.True(Crypto.VerifyData(verify, publicKey, Env.Text, 0, Env.Text.Length, signature));
            // For a 128-byte signature this toggles the lowest bit of byte 64, so the signature
            // differs from the valid one in exactly one bit.
            signature[signature.Length / 2] ^= 1;
            Assert.False(Crypto.VerifyData(verify, publicKey, Env.Text, 0, Env.Text.Length, signature));
        }

        [Fact]
        public void RsaEncryptionAndKeyTransportRoundTrip()
        {
            IPublicKey publicKey; IPrivateKey privateKey;
            // The key is made for keyEncipherment, which covers both the direct encryption loop
            // and the key transport after it.
            Generate("1.2.840.113549.1.1.1", KeyUsage.keyEncipherment, out publicKey, out privateKey);

            var sha1 = Env.Id("1.3.14.3.2.26");
            // The OAEP parameters use SHA-1 as the hash, a mask generation function over the same
            // SHA-1, and an empty octet string as the label source.
            var oaep = new RSAESOAEPParams(sha1, Env.Id("1.2.840.113549.1.1.8", sha1), new OctetString(new byte[0]));
            // Both schemes are tried: one identifier with NULL parameters and one carrying the
            // OAEP parameters. Encryption is randomized, so only the decrypted bytes are compared.
            foreach (var parameters in new[] { Env.Id("1.2.840.113549.1.1.1"), Env.Id("1.2.840.113549.1.1.7", oaep) })
            {
                var encryption = (IAsymmetricEncryption)Env.Factory.CreateAlgorithm(parameters, typeof(IAsymmetricEncryption));
                var decryption = (IAsymmetricDecryption)Env.Factory.CreateAlgorithm(parameters, typeof(IAsymmetricDecryption));
                byte[] encrypted = encryption.Encrypt(publicKey, Rand.Instance, Env.Text);
                Assert.Equal(Env.Text, decryption.Decrypt(privateKey, encrypted));
            }
            // A random 24-byte key is transported. Transmit returns the encrypted key and, through
            // transport, the identifier the receiver needs.
            IKey key = Crypto.GenerateKey(Rand.Instance, 24); AlgorithmIdentifier transport;
            byte[] encryptedKey = Env.Create<IKeyTransmit>("1.2.840.113549.1.1.1").Transmit(publicKey, Rand.Instance, key, out transport);
            // The receiver is built from the identifier Transmit returned, not from the one passed
            // in, so the test also checks that this identifier is enough to receive the key.
            IKeyRecieve recieve = (IKeyRecieve)Env.Factory.CreateAlgorithm(transport, typeof(IKeyRecieve));
            Assert.Equal(key.Value, recieve.Recieve(privateKey, transport, encryptedKey).Value);
        }

        [Fact]
        public void RsaSignaturesRoundTrip()
        {
            IPublicKey publicKey; IPrivateKey privateKey;
            Generate("1.2.840.113549.1.1.1", KeyUsage.digitalSignature, out publicKey, out privateKey);

            SignAndVerify(Env.Id("1.2.840.113549.1.1.11"), publicKey, privateKey);
            // The PSS parameters are SHA-256 as the hash, a mask generation function over SHA-256,
            // a salt length of 32 and a trailer field of 1.
            SignAndVerify(Env.Id("1.2.840.113549.1.1.10", new RSASSAPSSParams(Sha256,
                Env.Id("1.2.840.113549.1.1.8", Sha256), new Integer(32), new Integer(1))), publicKey, privateKey);
        }

        [Fact]
        public void DsaSignaturesAndDiffieHellmanAgreement()
        {
            IPublicKey publicKey; IPrivateKey privateKey;
            Generate("1.2.840.10040.4.1", KeyUsage.digitalSignature, out publicKey, out privateKey);
            SignAndVerify(Env.Id("1.2.840.10040.4.3"), publicKey, privateKey);

            // Two independent key pairs from the same parameters let the sender and the recipient
            // each hold their own private key.
            IPublicKey senderPublic, recipientPublic; IPrivateKey senderPrivate, recipientPrivate;
            Generate("1.2.840.10046.2.1", KeyUsage.keyAgreement, out senderPublic, out senderPrivate);
            Generate("1.2.840.10046.2.1", KeyUsage.keyAgreement, out recipientPublic, out recipientPrivate);

            // ESDH and SSDH with CMS TDES key wrap
            foreach (string oid in new[] { "1.2.840.113549.1.9.16.3.5", "1.2.840.113549.1.9.16.3.10" })
            {
                // Each agreement scheme is created with the key-wrap identifier as its parameters,
                // so the agreed key is used to wrap the fixed key below.
                IKeyAgreement agreement = Env.Create<IKeyAgreement>(oid, Env.Id("1.2.840.113549.1.9.16.3.6"));
                IKey key = Env.Key("0123456789abcdeffedcba987654321089abcdef01234567"); // DES parity set
                byte[] random; SubjectPublicKeyInfo originator;
                // Generate returns the private key to agree with, a random value and the
                // originator public key info; Transmit then wraps key under the result of agreeing
                // with recipientPublic.
                IPrivateKey agreeKey = agreement.Generate(senderPrivate, recipientPublic, Rand.Instance, out random, out originator);
                byte[] wrapped = agreement.Transmit(agreeKey, recipientPublic, Rand.Instance, key, random);

                // For the first scheme the originator key is decoded from the info Generate
                // returned. For the scheme ending in ".10" it is replaced by the sender's own
                // public key, so Recieve must derive the same wrapping key from recipientPrivate
                // and that key.
                IPublicKey originatorKey = recipientPublic.KeyFactory.DecodePublicKey(originator.SubjectPublicKey);
                if (oid.EndsWith(".10")) originatorKey = senderPublic;
                Assert.Equal(key.Value, agreement.Recieve(recipientPrivate, originatorKey, random, wrapped).Value);
            }
        }

        [Fact]
        public void SignaturesMadeByOpensslVerify()
        {
            // The RSA public key is taken from the certificate constant, so the certificate
            // decoding is exercised here too.
            IPublicKey rsa = new Certificate(Convert.FromBase64String(CertificateRSA), Env.Factory).PublicKey;
            // openssl dgst -sha256 -sign; and with -sigopt rsa_padding_mode:pss -sigopt rsa_pss_saltlen:32
            byte[] v15 = Convert.FromBase64String("j2wTgvKpH/22MYwgPVm7g1MtdlY8jxoLUZTTl/bj1VZTakLODi5f/k9lHInMqfFhX+RESEq2Mf0Eo7bXAZUnRgOFJnhjFUevSyzc1yeihoISqQZrd26NbqQn/4UZBvWVNcSIzm1WDZsJLRzPhEGZoq6d99pNDjy9qlm4XpLmwNI=");
            byte[] pss = Convert.FromBase64String("BpdfdXIzT4pl1S32LldNyH/P8ZmplQkX6ssNCDh7/hj4V8EXqEQbgpryDPwsFIWSIuUTrrF3uKlwlshGe+WXWfc4DuVnbuLPILumFvPp0osnB02/t+MsKfuLf65EeMskKX0i2XeyeX+g9qe1IJw4T0WstXW1FuG+5wOraeSA3Mk=");
            // openssl genpkey DSA 1024/160, dgst -sha1 -sign
            IPublicKey dsa = PKI.DecodePublicKey(Env.Factory, new SubjectPublicKeyInfo(Encodable.Decode(Convert.FromBase64String(
                "MIIBtjCCASsGByqGSM44BAEwggEeAoGBAOvCDxaKQ5nXdDe0MNmuSZU0acLcDv7xDEsVIGZ/fjQSElkHrl+je65VlhLgOOnqQw4WFGi5IkpPYyxlCm7RmvVZWpB/bF7w927WtHI/47lsxXElvM7JrMt1887N2OnpDmFiVyO5QCHgEC4LXrg2xXTGhSg1iTUZY92FF+ftE9WxAhUAhlCMJ0cK6cVEAcrxa7f0xRThYWkCgYA5Sd+vncrdQXPkWPI+BRdcE8lFPlYLWF+QpFzJIdKjgZepySoJOy8NxT/7TNU+SgvgFP1eCpPTyBsOL1Pka4VvEd5cteaYAJPUVcEicXKsmI51gXax9J6nGYmwa7BIJmyZ9XbsKoOwExHLaK5zplFogZ8uhWrLCpcD4pbYWbGAlwOBhAACgYAKQ1A/wkmfAnT+geeiNsiIf4kX9ovXpK4W86/yixBMYot1nq2OVfC63VNP5kmbBxp8xVXfAGHlvnh6P5tJ8IGpFTx1b0ElLg0sWUIZ5WhiBkTiSztUgjXEJJH2El2HVKCNGGCb/+akhY91/h4WQrDyt6uehiizoAUTdLtVeshsZA==")))); 
            byte[] dss = Convert.FromBase64String("MCwCFDgWAlShi7Cm9e8NfLVamhBd/iG2AhQd1tAeR04ff1WbbxZGaYIRGm8HTw==");

            // Each row holds a verification identifier, a public key and a signature over Env.Text
            // made outside the library; every row must verify.
            var table = new[] {
                Tuple.Create(Env.Id("1.2.840.113549.1.1.11"), rsa, v15),
                Tuple.Create(Env.Id("1.2.840.113549.1.1.10", new RSASSAPSSParams(Sha256,
                    Env.Id("1.2.840.113549.1.1.8", Sha256), new Integer(32), new Integer(1))), rsa, pss),
                Tuple.Create(Env.Id("1.2.840.10040.4.3"), dsa, dss),
            };
            foreach (var row in table)
            {
                IVerifyData verify = (IVerifyData)Env.Factory.CreateAlgorithm(row.Item1, typeof(IVerifyData));
                // The algorithm OID is passed as the assertion message, so a failure names the row
                // that broke.
                Assert.True(Crypto.VerifyData(verify, row.Item2, Env.Text, 0, Env.Text.Length, row.Item3), row.Item1.Algorithm.Value);
            }
        }

        [Fact]
        public void CertificateAndRequestWrappersDecode()
        {
            Certificate certificate = new Certificate(Convert.FromBase64String(CertificateRSA), Env.Factory);
            Assert.Equal(KeyUsage.digitalSignature | KeyUsage.keyEncipherment, certificate.KeyUsage);
            // The subject key identifier bytes are compared as lowercase hex.
            Assert.Equal("608fa28abadcb6ca99349d6c9855cc1a1c0a6e47", Env.Hex(certificate.SubjectKeyIdentifier.Value));
            // Encoding the decoded public key again must reproduce the certificate's
            // SubjectPublicKeyInfo exactly, so decode followed by encode loses nothing.
            Assert.Equal(certificate.PublicKeyInfo, PKI.EncodePublicKey(certificate.PublicKey));

            CertificateRequest request = new CertificateRequest(Convert.FromBase64String(RequestRSA));
            Assert.Equal(KeyUsage.digitalSignature | KeyUsage.nonRepudiation, request.KeyUsage);
            Assert.Equal("CN=Test Request", request.SubjectName);
            // The request carries the certificate's key, so the two public key infos must be
            // equal.
            Assert.Equal(certificate.PublicKeyInfo, request.PublicKeyInfo);
        }

        [Fact]
        public void SelfSignedCertificateAndRequestAreSignedWithTheKey()
        {
            IPublicKey publicKey; IPrivateKey privateKey;
            Generate("1.2.840.113549.1.1.1", KeyUsage.digitalSignature, out publicKey, out privateKey);
            // The subject is parsed from a string form of the name and is used both for the
            // certificate and for the request.
            IEncodable subject = PKI.EncodeDistinguishedName("CN=Self, O=Example");
            AlgorithmIdentifier signature = Env.Id("1.2.840.113549.1.1.11");

            // Serial 7, valid from now for one day, with the certificate's key usages. Issuer and
            // subject are the same name because the certificate is self-signed.
            Certificate certificate = PKI.CreateSelfSignedCertificate(Env.Factory, Rand.Instance, Math.BigInteger.ValueOf(7), subject,
                publicKey, DateTime.UtcNow, DateTime.UtcNow.AddDays(1), KeyUsage.digitalSignature | KeyUsage.certificateSignature, null, signature, privateKey);
            Assert.Equal(KeyUsage.digitalSignature | KeyUsage.certificateSignature, certificate.KeyUsage);
            Assert.Equal(certificate.SubjectName, certificate.IssuerName);

            // The raw encoding is decoded into the ASN.1 certificate structure, so the signature
            // can be checked independently of the wrapper.
            var decoded = new Aladdin.ASN1.ISO.PKIX.Certificate(Encodable.Decode(certificate.Encoded));
            byte[] tbs = decoded.TBSCertificate.Encoded;
            IVerifyData verify = (IVerifyData)Env.Factory.CreateAlgorithm(signature, typeof(IVerifyData));
            // Verifying the signature value over the encoded TBS bytes with publicKey shows the
            // certificate was signed by privateKey over exactly those bytes.
            Assert.True(Crypto.VerifyData(verify, publicKey, tbs, 0, tbs.Length, decoded.Signature.Value));

            CertificateRequest request = PKI.CreateCertificationRequest(Rand.Instance, subject, publicKey, privateKey,
                KeyUsage.keyEncipherment, null, signature);
            Assert.Equal(KeyUsage.keyEncipherment, request.KeyUsage);
            Assert.Equal(certificate.PublicKeyInfo, request.PublicKeyInfo);
        }
    }
}
